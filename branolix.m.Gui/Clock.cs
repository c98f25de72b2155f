using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace branolix.m.Gui.Controls
{
    /// <summary>
    /// Shows the current time with TimeFormat and the date with DateFormat below it, each only
    /// when its format is set, and ticks every second. Time is the current time, for bindings.
    /// </summary>
    public class Clock : UserControl
    {
        public static readonly DependencyProperty TimeProperty = DependencyProperty.Register("Time", typeof(DateTime), typeof(Clock), new PropertyMetadata(DateTime.Now));

        private readonly TextBlock timeText = new TextBlock { HorizontalAlignment = HorizontalAlignment.Center };
        private readonly TextBlock dateText = new TextBlock { HorizontalAlignment = HorizontalAlignment.Center };
        private readonly DispatcherTimer timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
        private string timeFormat;
        private string dateFormat;

        public Clock()
        {
            var panel = new StackPanel { VerticalAlignment = VerticalAlignment.Center };
            panel.Children.Add(timeText);
            panel.Children.Add(dateText);
            Content = panel;
            timer.Tick += (s, e) => Update();
            Loaded += (s, e) => { Update(); timer.Start(); };
            Unloaded += (s, e) => timer.Stop();
        }

        public DateTime Time
        {
            get { return (DateTime)GetValue(TimeProperty); }
            set { SetValue(TimeProperty, value); }
        }

        public string TimeFormat
        {
            get { return timeFormat; }
            set { timeFormat = value; Update(); }
        }

        public string DateFormat
        {
            get { return dateFormat; }
            set { dateFormat = value; Update(); }
        }

        private void Update()
        {
            Time = DateTime.Now;
            timeText.Text = string.IsNullOrEmpty(timeFormat) ? null : Time.ToString(timeFormat);
            dateText.Text = string.IsNullOrEmpty(dateFormat) ? null : Time.ToString(dateFormat);
            timeText.Visibility = timeText.Text == null ? Visibility.Collapsed : Visibility.Visible;
            dateText.Visibility = dateText.Text == null ? Visibility.Collapsed : Visibility.Visible;
        }
    }
}
