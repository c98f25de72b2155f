using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace branolix.Controls.WeatherChart
{
    /// <summary>
    /// A place of the weather service: its id and its name.
    /// </summary>
    public class LocationInfo
    {
        public string Location { get; set; }
        public string Name { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// The forecast of a location as a chart: one column per day with its weather and a bar from
    /// the lowest to the highest temperature. The weather service's address is the environment
    /// variable WEATHER_SERVICE_URL, else this machine's stand-in (stubs/WeatherService).
    /// </summary>
    public class WeatherChartControl : UserControl
    {
        public static string ServiceAddress = Environment.GetEnvironmentVariable("WEATHER_SERVICE_URL") ?? "http://localhost:8642/";

        private readonly TextBlock title = new TextBlock { FontSize = 28, Margin = new Thickness(10) };
        private readonly Grid days = new Grid { Margin = new Thickness(10) };

        public WeatherChartControl()
        {
            var panel = new DockPanel();
            DockPanel.SetDock(title, Dock.Top);
            panel.Children.Add(title);
            panel.Children.Add(days);
            Content = panel;
        }

        public string Title { get; set; }
        public Color BackgroundColor { get; set; }
        public Color TextColor { get; set; }
        public Color LightColor { get; set; }
        public bool UseMetricSystem { get; set; }
        public bool UseAnimations { get; set; }

        /// <summary>
        /// The service's places whose name holds the text; none when the service cannot be reached.
        /// </summary>
        public static List<LocationInfo> QueryLocation(string text)
        {
            try
            {
                return Lines(Ask("locations?q=" + Uri.EscapeDataString(text)))
                    .Select(fields => new LocationInfo { Location = fields[0], Name = fields[1] }).ToList();
            }
            catch (WebException)
            {
                return new List<LocationInfo>();
            }
        }

        public async void ShowForecast(string location)
        {
            Background = new SolidColorBrush(BackgroundColor);
            Foreground = new SolidColorBrush(TextColor);
            title.Text = Title;
            string forecast;
            try
            {
                using (var client = new WebClient())
                    forecast = await client.DownloadStringTaskAsync(ServiceAddress + "forecast?location=" + Uri.EscapeDataString(location ?? ""));
            }
            catch (WebException ex)
            {
                days.Children.Clear();
                title.Text = Title + " – " + ex.Message;
                return;
            }
            Draw(Lines(forecast).ToList());
        }

        private static string Ask(string query)
        {
            using (var client = new WebClient())
                return client.DownloadString(ServiceAddress + query);
        }

        private static IEnumerable<string[]> Lines(string answer)
        {
            return answer.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(line => line.Split('|'));
        }

        // Each day: "yyyy-MM-dd|min|max|condition", in degrees Celsius.
        private void Draw(List<string[]> forecast)
        {
            days.Children.Clear();
            days.ColumnDefinitions.Clear();
            if (forecast.Count == 0)
                return;
            var temperatures = forecast.Select(f => new[] { Convert(f[1]), Convert(f[2]) }).ToList();
            double lowest = temperatures.Min(t => t[0]), range = Math.Max(1, temperatures.Max(t => t[1]) - lowest);
            const double chartHeight = 200;

            for (int i = 0; i < forecast.Count; i++)
            {
                days.ColumnDefinitions.Add(new ColumnDefinition());
                var column = new StackPanel { VerticalAlignment = VerticalAlignment.Bottom };
                column.Children.Add(Text(DateTime.Parse(forecast[i][0], CultureInfo.InvariantCulture).ToString("ddd")));
                column.Children.Add(Text(forecast[i][3]));
                column.Children.Add(Text(string.Format("{0:0}° / {1:0}°{2}", temperatures[i][1], temperatures[i][0], UseMetricSystem ? "C" : "F")));
                var bar = new Rectangle { Width = 30, Fill = new SolidColorBrush(LightColor), Margin = new Thickness(0, 0, 0, (temperatures[i][0] - lowest) / range * chartHeight) };
                double height = Math.Max(4, (temperatures[i][1] - temperatures[i][0]) / range * chartHeight);
                if (UseAnimations)
                    bar.BeginAnimation(HeightProperty, new DoubleAnimation(0, height, TimeSpan.FromMilliseconds(600 + 150 * i)));
                else
                    bar.Height = height;
                column.Children.Add(new Border { Height = chartHeight + 10, Child = bar, VerticalAlignment = VerticalAlignment.Bottom });
                bar.VerticalAlignment = VerticalAlignment.Bottom;
                Grid.SetColumn(column, i);
                days.Children.Add(column);
            }
        }

        private double Convert(string celsius)
        {
            double value = double.Parse(celsius, CultureInfo.InvariantCulture);
            return UseMetricSystem ? value : value * 9 / 5 + 32;
        }

        private static TextBlock Text(string text)
        {
            return new TextBlock { Text = text, HorizontalAlignment = HorizontalAlignment.Center, Margin = new Thickness(2) };
        }
    }
}
