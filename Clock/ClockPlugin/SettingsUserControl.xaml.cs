/*
 * Builds the settings panel and makes the passed Settings object the data context that its XAML
 * bindings resolve against.
 */
using System.Windows.Controls;

namespace ClockPlugin
{
    /// <summary>
    /// Interaction logic for SettingsUserControl.xaml
    /// </summary>
    public partial class SettingsUserControl : UserControl
    {
        public SettingsUserControl(Settings settings)
        {
            InitializeComponent();
            // Set after InitializeComponent, so the loaded elements bind to this caller-supplied
            // instance.
            DataContext = settings;
        }
    }
}
