// Stand-in for the WPF toolkit's IntegerUpDown and DoubleUpDown: a text box for a number; the Up
// and Down keys step it by one. Value is two-way by default.
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Xceed.Wpf.Toolkit
{
    public abstract class NumericUpDown<T> : TextBox where T : struct
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(T?), typeof(NumericUpDown<T>),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((NumericUpDown<T>)d).Show()));

        public T? Value
        {
            get { return (T?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        protected abstract bool TryParse(string text, out T value);

        protected abstract T Step(T? value, int by);

        private void Show()
        {
            string text = Value.HasValue ? string.Format(CultureInfo.CurrentCulture, "{0}", Value.Value) : "";
            T shown;
            // Text that already reads as the value stays as typed (e.g. "2." while typing 2.5).
            if (!(TryParse(Text, out shown) && shown.Equals(Value)))
                Text = text;
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            T value;
            if (TryParse(Text, out value))
                Value = value;
            else if (Text.Length == 0)
                Value = null;
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Up || e.Key == Key.Down)
            {
                Value = Step(Value, e.Key == Key.Up ? 1 : -1);
                e.Handled = true;
            }
            base.OnPreviewKeyDown(e);
        }
    }

    public class IntegerUpDown : NumericUpDown<int>
    {
        protected override bool TryParse(string text, out int value)
        {
            return int.TryParse(text, NumberStyles.Integer, CultureInfo.CurrentCulture, out value);
        }

        protected override int Step(int? value, int by)
        {
            return (value ?? 0) + by;
        }
    }

    public class DoubleUpDown : NumericUpDown<double>
    {
        protected override bool TryParse(string text, out double value)
        {
            return double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out value);
        }

        protected override double Step(double? value, int by)
        {
            return (value ?? 0) + by;
        }
    }
}
