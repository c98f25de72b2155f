/*
 * Converts between the SDK FilePath type and its path text for WPF bindings, unwrapping a FilePath
 * to its Path string for display and wrapping an edited string back into a new FilePath.
 */
using System;
using System.Windows;

namespace App.Dialogs
{
  [System.Windows.Data.ValueConversion(typeof(Object), typeof(String))]
  public class FilePathConverter : System.Windows.Data.IValueConverter
  {   
    #region IValueConverter Members

    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      branolix.m.Sdk.FilePath tValue = value as branolix.m.Sdk.FilePath;
      if (tValue != null)
      {
        return tValue.Path;
      }
      // Any other value, including null, passes through unchanged.
      return value;
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      if (value is String)
      {
        branolix.m.Sdk.FilePath tValue = new branolix.m.Sdk.FilePath();
        tValue.Path = value as String;
        return tValue;
      }
      
      // Non-string input, including null, is returned as is.
      return value;
    }
    #endregion
  }
}
