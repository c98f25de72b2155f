/*
 * Maps a MenuItem to its display text for WPF bindings. The item whose folder's last path segment
 * equals MenuItem.LANG_PATH shows the LANGUAGE resource string, other items show their Name, and
 * any other value passes through unchanged.
 */
using System;
using System.Text;
using System.Windows.Data;
using branolix.m.UI;
using System.IO;
using System.Resources;

namespace App.Dialogs
{
    public class LocalizedNameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is MenuItem)
            {
                var menuItem = (value as MenuItem);
                if (Path.GetFileName(menuItem.FolderPath) == MenuItem.LANG_PATH)
                {
                    // A new ResourceManager is built on each call, and GetString without a culture
                    // uses the current UI culture, not the culture argument.
                    ResourceManager rm = new ResourceManager("Configurator.Resources.Language", GetType().Assembly);
                    return rm.GetString("LANGUAGE");
                }
                else
                    return menuItem.Name;
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }
    }
}
