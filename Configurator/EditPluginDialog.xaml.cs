/*
 * A dialog that lets the user pick one plugin from those found in the Plugins folder under
 * SingleInstanceApp.CoreDirectory and shows that plugin's settings UI. The caller sets
 * SelectedPlugin and Parameters, then calls ShowPluginPicker, which fills PluginList, preselects
 * the entry whose name matches and shows the dialog modally. Each new selection loads the plugin
 * with Parameters, puts its settings control in SettingsHost and records it in CurrentPlugin and
 * CurrentPluginInfo. The help window from EditorWindow.GetInstance follows the selection and is
 * closed with this dialog.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;
using System.Resources;
using FrontFace.Plugin;

namespace App.Dialogs
{
    /// <summary>
    /// Interaction logic for EditPluginDialog.xaml
    /// </summary>
    public partial class EditPluginDialog : Window
    {
        /// <summary>
        /// Holds whatever PluginLoader.LoadPlugin last returned, so it can be null after a load
        /// that yields no plugin.
        /// </summary>
        private Plugin currentPlugin;
        /// <summary>
        /// Updated only when a load returns a plugin, so after a null result it still describes the
        /// previously loaded plugin.
        /// </summary>
        private PluginInfo currentPluginInfo;

        /// <summary>
        /// Passed unchanged to every LoadPlugin call, so it must be set before any selection is
        /// made.
        /// </summary>
        private string parameters;
        /// <summary>
        /// Compared with PluginInfo.Name in ShowPluginPicker; when nothing matches, no entry is
        /// preselected.
        /// </summary>
        private string selectedPlugin;




        /// <summary>
        /// overwriteMode only swaps in the save-as title; otherwise the title from the XAML stays.
        /// </summary>
        public EditPluginDialog(bool overwriteMode)
        {
            var rm = new ResourceManager("branolix.m.Configurator.Resources.Strings", this.GetType().Assembly);

            InitializeComponent();
            if (overwriteMode)
            {
                this.Title = rm.GetString("DialogEditPluginSaveAsTitle");
            }
            this.Closing += EditPluginDialog_Closing;
        }
        /// <summary>
        /// Closes the help window together with this dialog, whether the dialog ends by OK, Cancel
        /// or the window frame.
        /// </summary>
        void EditPluginDialog_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            var helpWindow = EditorWindow.GetInstance();
            helpWindow.Close();
        }
        #region properties

        public Plugin CurrentPlugin
        {
            get { return currentPlugin; }
            set { this.currentPlugin = value; }
        }

        public PluginInfo CurrentPluginInfo
        {
            get { return currentPluginInfo; }
            set { this.currentPluginInfo = value; }
    }

        public string Parameters
        {
            get { return parameters; }
            set { this.parameters = value; }
        }

        public string SelectedPlugin
        {
            get { return selectedPlugin; }
            set { this.selectedPlugin = value; }
    }

            #endregion

        private void comboBoxPlugins_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var helpWindow = EditorWindow.GetInstance();
            var pluginInfo = this.PluginList.SelectedItem as PluginInfo;

            // The help window follows the selection even when it is null or the load below fails.
            helpWindow.DataContext = pluginInfo;

            if (pluginInfo != null)
            {
                try
                {
                    // If loading or building the settings UI throws, the message is shown and
                    // SettingsHost keeps the previous plugin's settings.
                    CurrentPlugin = PluginLoader.LoadPlugin(pluginInfo.FullPath, this.Parameters, Frameworks.FrontFaceForTouchKiosks);

                    // A null result is skipped silently: SettingsHost and CurrentPluginInfo keep
                    // their old values while CurrentPlugin becomes null.
                    if (CurrentPlugin != null)
                    {
                        this.SettingsHost.Content = CurrentPlugin.GetSettingsUserInterface();
                        CurrentPluginInfo = pluginInfo;
                    }
                }
                catch (Exception exception)
                {
                    var rm = new ResourceManager("branolix.m.Configurator.Resources.Strings", this.GetType().Assembly);

                    MessageBox.Show(GetWindow(this), exception.Message, rm.GetString("ErrorTitle"), MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        public bool? ShowPluginPicker()
        {
            var rm = new ResourceManager("branolix.m.Configurator.Resources.Strings", this.GetType().Assembly);

            var pluginDir = System.IO.Path.Combine(SingleInstanceApp.CoreDirectory, "Plugins");
            List<PluginInfo> plugins;
            // A missing folder is treated as an empty list and so ends in the no-plugin error
            // below.
            if (Directory.Exists(pluginDir))
            {
                plugins = PluginSearcher.FindPlugins(pluginDir);
            }
            else
            {
                plugins = new List<PluginInfo>();
            }

            // With no plugins, the dialog is closed and null is returned, so callers must tell
            // null apart from a false cancel.
            if (plugins.Count == 0)
            {
                MessageBox.Show(rm.GetString("ErrorNoPluginFound"), rm.GetString("ErrorTitle"), MessageBoxButton.OK, MessageBoxImage.Error);
                Close();
                return null;
            }

            this.PluginList.ItemsSource = plugins;

            // Takes the first plugin whose Name equals SelectedPlugin, or null when none does.
            this.PluginList.SelectedItem = plugins.Where(x => x.Name == this.SelectedPlugin).FirstOrDefault();

            // Blocks until OK or Cancel sets DialogResult or the window is closed.
            return base.ShowDialog();
        }
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // With nothing selected, OK shows an error and leaves the dialog open instead of
            // returning true.
            if (this.PluginList.SelectedItem == null)
            {
                var rm = new ResourceManager("branolix.m.Configurator.Resources.Strings", this.GetType().Assembly);

                MessageBox.Show(GetWindow(this), rm.GetString("ErrorNoPluginSelected"), rm.GetString("ErrorTitle"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
            else
            {
                this.DialogResult = true;
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            var helpWindow = EditorWindow.GetInstance();
            // Setting the owner each time keeps the help window tied to this dialog; its content
            // is the current selection, which may be null.
            helpWindow.Owner = GetWindow(this);
            helpWindow.DataContext = this.PluginList.SelectedItem;
            helpWindow.Show();
        }
    }
}
