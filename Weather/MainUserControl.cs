using System.Windows.Controls;
using branolix.Controls.WeatherChart;

namespace WeatherPlugin
{
    /// <summary>
    /// The weather display: the forecast chart of the settings' location, redrawn whenever the
    /// shared settings change.
    /// </summary>
    public class MainUserControl : UserControl
    {
        private readonly Settings settings;
        private readonly WeatherChartControl chart = new WeatherChartControl();

        public MainUserControl(Settings settings)
        {
            this.settings = settings;
            Content = chart;
            settings.PropertyChanged += (s, e) => Show();
            Show();
        }

        private void Show()
        {
            chart.Title = string.IsNullOrEmpty(settings.LocationDisplayName) ? settings.LocationName : settings.LocationDisplayName;
            chart.BackgroundColor = settings.BackgroundColor;
            chart.TextColor = settings.TextColor;
            chart.LightColor = settings.LightColor;
            chart.UseMetricSystem = settings.UseMetricSystem;
            chart.UseAnimations = settings.UseAnimations;
            chart.ShowForecast(settings.Location);
        }
    }
}
