// Stand-in for the auto-complete text box: while the user types, a drop-down lists ItemsSource
// (shown through ItemTemplateSelector); clicking an entry or pressing Enter on it picks it: Value
// becomes the item and the text its name.
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Aviad.WPF.Controls
{
    public class AutoCompleteTextBox : TextBox
    {
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(AutoCompleteTextBox),
            new PropertyMetadata(null, (d, e) => ((AutoCompleteTextBox)d).suggestions.ItemsSource = (IEnumerable)e.NewValue));

        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(object), typeof(AutoCompleteTextBox),
            new PropertyMetadata(null, (d, e) => ((AutoCompleteTextBox)d).ShowValue()));

        private readonly ListBox suggestions = new ListBox { MaxHeight = 240 };
        private readonly Popup dropDown;
        private bool picking;

        public AutoCompleteTextBox()
        {
            dropDown = new Popup { Child = suggestions, PlacementTarget = this, Placement = PlacementMode.Bottom, StaysOpen = false };
            // In the logical tree, so the item templates find the resources of the page.
            AddLogicalChild(dropDown);
            suggestions.MouseUp += (s, e) => Pick(suggestions.SelectedItem);
            suggestions.KeyDown += (s, e) => { if (e.Key == Key.Enter) Pick(suggestions.SelectedItem); };
        }

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public DataTemplateSelector ItemTemplateSelector
        {
            get { return suggestions.ItemTemplateSelector; }
            set { suggestions.ItemTemplateSelector = value; }
        }

        /// <summary>
        /// The picked item; null while the text is typed freely.
        /// </summary>
        public object Value
        {
            get { return GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            if (!picking)
            {
                Value = null;
                dropDown.IsOpen = IsKeyboardFocusWithin && Text.Length > 0;
            }
            base.OnTextChanged(e);
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Down && dropDown.IsOpen)
            {
                suggestions.SelectedIndex = 0;
                (suggestions.ItemContainerGenerator.ContainerFromIndex(0) as UIElement)?.Focus();
                e.Handled = true;
            }
            base.OnPreviewKeyDown(e);
        }

        private void Pick(object item)
        {
            if (item == null)
                return;
            Value = item;
            dropDown.IsOpen = false;
            Focus();
        }

        private void ShowValue()
        {
            if (Value == null)
                return;
            picking = true;
            Text = Value.ToString();
            CaretIndex = Text.Length;
            picking = false;
        }
    }
}
