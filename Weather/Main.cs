using System.Windows;
using FrontFace.Plugin;
using WeatherPlugin.Properties;

[assembly: Plugin("Main", "Weather")]

namespace WeatherPlugin
{
    public class Main : FrontFace.Plugin.Plugin
    {
        MainUserControl _main;
        Settings _settings;

        public Main()
        {
            // Parameters holds the host's stored text; Load falls back to defaults if it is empty
            // or invalid.
            _settings = Settings.Load(Parameters);
            // Every property change re-serialises the whole settings object back into Parameters.
            _settings.PropertyChanged += (s, e) => Parameters = Settings.Save(_settings);
        }

        public override UIElement GetUserInterface()
        {
            // Created once and reused, so the display keeps its state across calls.
            if (_main == null)
                _main = new MainUserControl(_settings);
            return _main;
        }

        public override string GetDescription(bool detailed)
        {
            return detailed ? Resources.strDescriptionLong : Resources.strDescription;
        }

        public override UIElement GetSettingsUserInterface()
        {
            return new SettingsUserControl(_settings);
        }

    }
}
