// Stand-in for the WPF toolkit's IntegerUpDown: a text box for a whole number; the Up and Down
// keys and the mouse wheel step it by one. Value is two-way by default.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Xceed.Wpf.Toolkit
{
    public class IntegerUpDown : TextBox
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(int?), typeof(IntegerUpDown),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((IntegerUpDown)d).Show()));

        public int? Value
        {
            get { return (int?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        private void Show()
        {
            string text = Value?.ToString() ?? "";
            if (Text != text)
                Text = text;
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            int value;
            if (int.TryParse(Text, out value))
                Value = value;
            else if (Text.Length == 0)
                Value = null;
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Up || e.Key == Key.Down)
            {
                Value = (Value ?? 0) + (e.Key == Key.Up ? 1 : -1);
                e.Handled = true;
            }
            base.OnPreviewKeyDown(e);
        }

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            Value = (Value ?? 0) + (e.Delta > 0 ? 1 : -1);
            e.Handled = true;
        }
    }
}
