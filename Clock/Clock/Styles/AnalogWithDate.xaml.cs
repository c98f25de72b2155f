/*
 * Converts a DateTime into rotation angles in degrees for analog clock hands, and into a weekday
 * name, for use in one-way XAML bindings. Each ConvertBack returns null. AnalogWithDate passes a
 * date format to its inner clock element once the XAML tree has been built.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Animation;
using branolix.m.Gui.Controls;

namespace Clock.Styles
{
    [ValueConversion(typeof(DateTime), typeof(int))]
    public class SecondsConverter : IValueConverter
    {
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Sixty seconds span 360 degrees, so each second is 6 degrees; 15 s gives 90.
            return ((DateTime)value).Second * 6;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

	[ValueConversion(typeof(DateTime), typeof(int))]
	public class MinutesConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return ((DateTime)value).Minute * 6;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return null;
		}
	}

	[ValueConversion(typeof(DateTime), typeof(int))]
	public class HoursConverter : IValueConverter
    {
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            DateTime time = (DateTime)value;
			// Each hour is 30 degrees and the hand advances half a degree per minute, using
			// integer division; 14:45 gives 420 + 22 = 442. Afternoon hours give values above 360,
			// which draw the same as the angle minus 360.
			return time.Hour * 30 + time.Minute / 2;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

	[ValueConversion(typeof(DateTime), typeof(string))]
	public class WeekdayConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			DateTime time = (DateTime)value;
			// Returns the enum name, such as Monday, whatever the culture argument is.
			return time.DayOfWeek.ToString();
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return null;
		}
	}

	/// <summary>
	/// Interaction logic for AnalogWithDate.xaml
	/// </summary>
	public partial class AnalogWithDate : UserControl 
    {
		public AnalogWithDate(string DateFormat)
        {
            InitializeComponent();
			// The clock field is created by InitializeComponent, so it can only be set after that
			// call.
			clock.DateFormat = DateFormat;
        }
    }
}
