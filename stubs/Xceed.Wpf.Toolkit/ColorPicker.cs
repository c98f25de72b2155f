// Stand-in for the WPF toolkit's ColorPicker: a drop-down of the named colours; SelectedColor is
// the picked colour (two-way by default).
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]

namespace Xceed.Wpf.Toolkit
{
    public class ColorPicker : ComboBox
    {
        public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register("SelectedColor", typeof(Color), typeof(ColorPicker),
            new FrameworkPropertyMetadata(Colors.Black, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((ColorPicker)d).Show((Color)e.NewValue)));

        public ColorPicker()
        {
            foreach (var property in typeof(Colors).GetProperties())
                Items.Add(Swatch((Color)property.GetValue(null), property.Name));
            SelectionChanged += (s, e) =>
            {
                if (SelectedItem is ComboBoxItem item)
                    SelectedColor = (Color)item.Tag;
            };
            Show(SelectedColor);
        }

        public Color SelectedColor
        {
            get { return (Color)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }

        private static ComboBoxItem Swatch(Color color, string name)
        {
            var panel = new StackPanel { Orientation = Orientation.Horizontal };
            panel.Children.Add(new Rectangle { Width = 16, Height = 16, Margin = new Thickness(0, 0, 4, 0), Fill = new SolidColorBrush(color), Stroke = Brushes.Gray });
            panel.Children.Add(new TextBlock { Text = name });
            return new ComboBoxItem { Content = panel, Tag = color };
        }

        // Selects the colour's entry; a colour that has no name gets an entry of its own.
        private void Show(Color color)
        {
            var item = Items.OfType<ComboBoxItem>().FirstOrDefault(i => (Color)i.Tag == color);
            if (item == null)
                Items.Add(item = Swatch(color, color.ToString()));
            SelectedItem = item;
        }
    }
}
