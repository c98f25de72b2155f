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

        public void SetValue(object value)
        {
            Value = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ConvertedValue)));
        }

        /// <summary>
        /// The value that bound editors show and change.
        /// </summary>
        public object ConvertedValue
        {
            get { return GetValue(); }
            set { SetValue(value); }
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
