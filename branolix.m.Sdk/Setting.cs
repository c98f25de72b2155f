using System.Collections.Generic;
using System.ComponentModel;

namespace branolix.m.Sdk
{
    /// <summary>
    /// A key and its value; a user setting falls back to the default setting of the same key.
    /// </summary>
    public class Setting : INotifyPropertyChanged
    {
        public string Key { get; set; }

        /// <summary>
        /// The group that the settings view shows the setting under.
        /// </summary>
        public string Group
        {
            get { return group ?? Default?.Group; }
            set { group = value; }
        }
        private string group;

        internal object Value { get; set; }
        internal Setting Default { get; set; }

        public object GetValue()
        {
            return Value ?? Default?.Value;
        }

        /// <summary>
        /// The user value, else the default value, else the argument.
        /// </summary>
        public T GetValue<T>(T defaultValue)
        {
            object value = GetValue();
            return value is T ? (T)value : defaultValue;
        }

        /// <summary>
        /// Sets the user value. A list or dictionary is stored as a copy, so a bound editor that
        /// changes the one it read and sets it again is handed a new value and shows the change.
        /// </summary>
        public void SetValue(object value)
        {
            if (value is List<string>)
                value = new List<string>((List<string>)value);
            else if (value is Dictionary<string, string>)
                value = new Dictionary<string, string>((Dictionary<string, string>)value);
            Value = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ConvertedValue)));
        }

        /// <summary>
        /// The value that bound editors show and change; a choice's editor sets the chosen name.
        /// </summary>
        public object ConvertedValue
        {
            get { return GetValue(); }
            set
            {
                var choice = GetValue() as EnumValue;
                SetValue(choice != null && value is string ? new EnumValue { Value = (string)value, Values = choice.Values } : value);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }

    /// <summary>
    /// A choice among named values; Values lists the allowed ones.
    /// </summary>
    public class EnumValue
    {
        public string Value { get; set; }
        public string[] Values { get; set; } = new string[0];

        public static implicit operator EnumValue(string value)
        {
            return new EnumValue { Value = value };
        }

        public override string ToString()
        {
            return Value;
        }
    }

    public class FilePath
    {
        public string Path { get; set; }

        public override string ToString()
        {
            return Path;
        }
    }
}
