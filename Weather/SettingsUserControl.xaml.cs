using System.Windows;
using System.Windows.Controls;
using branolix.Controls.WeatherChart;

namespace WeatherPlugin
{
    /// <summary>
    /// Interaction logic for SettingsUserControl.xaml
    /// </summary>
    public partial class SettingsUserControl : UserControl
    {
        Settings _settings;
        /// <summary>
        /// The same Settings instance is shared with Main, so edits here reach persistence through
        /// its PropertyChanged handler.
        /// </summary>
        public SettingsUserControl(Settings settings)
        {
            InitializeComponent();
            _settings = settings;
            this.DataContext = settings;
            // Seeds the autocomplete with the stored pair so the current place shows before any
            // search.
            locationTextBox.Value = new LocationInfo() { Location = settings.Location, Name = settings.LocationName };
        }

        private void textBoxLocation_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Only a picked LocationInfo updates the settings; free typed text or the "Wait"
            // string leaves the stored location unchanged.
            if (locationTextBox.Value is LocationInfo)
            {
                _settings.Location = ((LocationInfo)locationTextBox.Value).Location;
                _settings.LocationName = ((LocationInfo)locationTextBox.Value).Name;
            }
        }
    }
}
