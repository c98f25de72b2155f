/*
 * Builds the clock display from the settings as they stand at construction: it applies padding and
 * colours, then adds one of four clock controls, chosen by style and ShowDate.
 */
using System.Windows;
using System.Windows.Controls;
using Clock.Styles;

namespace ClockPlugin
{
    /// <summary>
    /// Interaction logic for MainUserControl.xaml
    /// </summary>
    public partial class MainUserControl : UserControl
    {
		public MainUserControl(Settings settings)
        {
			InitializeComponent();

			// A single value gives the same margin on all four sides.
			clockGrid.Margin = new Thickness(settings.Padding);
			this.Background = new System.Windows.Media.SolidColorBrush(settings.BackgroundColor);
			this.Foreground = new System.Windows.Media.SolidColorBrush(settings.ForegroundColor);

			// Any style other than Analog falls through to the digital controls.
			if (settings.Style == ClockStyle.Analog)
			{
				if (settings.ShowDate)
				{
					clockGrid.Children.Add(new AnalogWithDate(settings.DateFormat));
				}
				else
				{
					clockGrid.Children.Add(new Analog());
				}
			}
			else
			{
				if (settings.ShowDate)
				{
					clockGrid.Children.Add(new DigitalWithDate(settings.TimeFormat, settings.DateFormat));
				}
				else
				{
					clockGrid.Children.Add(new Digital(settings.TimeFormat));
				}
			}

		}
    }
}
