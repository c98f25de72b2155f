/*
 * Picks the foreground brush for a MenuItem in WPF bindings: gray when the last segment of its
 * FolderPath starts with a dot, and black otherwise or for any other value.
 */
using System;
using System.Windows.Data;
using branolix.m.UI;
using System.IO;
using System.Resources;
using System.Windows.Media;

namespace App.Dialogs
{
    public class MenuItemBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is MenuItem)
            {
                var menuItem = (value as MenuItem);
                // Only the final segment counts, so "a/.b" is gray but ".a/b" is black.
                if (Path.GetFileName(menuItem.FolderPath).StartsWith("."))
                    return Brushes.Gray;
                else
                    return Brushes.Black;
            }
            return Brushes.Black;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }
    }
}
