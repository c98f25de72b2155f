/*
 * Lists the user-interface executables found under a configured folder, preselects the one the
 * launcher settings currently point to, and shows that interface's editable settings. Changing the
 * combo selection loads the chosen interface's .ini, with its user.ini loaded into the same list,
 * and hands the user settings to the settings panel and to the host's selected UIInfo. Begin later
 * writes those settings back to user.ini. It also stores the chosen executable, as a path relative
 * to the core directory, in the launcher ini. _uiSettings and _launcherSettings are shared between
 * the selection handler and Begin, so Begin writes whatever the last selection loaded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using branolix.m.Sdk;
using branolix.m.UI;

using Properties = branolix.FrontFace.TK.Configurator.Properties;

namespace App.Dialogs
{
    /// <summary>
    /// Interaktionslogik für UserInterfaceSelector.xaml
    /// </summary>
    public partial class UserInterfaceSelector : UserControl, IBatchProcessor
    {
        private ConfigHost _host;
        /// <summary>
        /// Settings of the currently selected interface; null when it has no .ini or loading
        /// failed, in which case Begin skips writing user.ini.
        /// </summary>
        private ApplicationsList _uiSettings;
        /// <summary>
        /// Launcher ini loaded once in the constructor and rewritten by Begin; only its first entry
        /// is read or changed.
        /// </summary>
        private ApplicationsList _launcherSettings;

        #region Constructors and Destructors
        public UserInterfaceSelector(ConfigHost host)
        {
            InitializeComponent();
            _host = host;

            List<UIInfo> uiList = new List<UIInfo>();
            string uiPath = Properties.Settings.Default.UserInterfacesPath;
            // A relative folder setting is resolved against the core directory, then normalized so
            // the recursive scan gets an absolute path.
            if (Path.IsPathRooted(uiPath) == false || uiPath == ".") // not rooted, so is relative to frontface.exe
                uiPath = Path.Combine(SingleInstanceApp.CoreDirectory, uiPath);
            uiPath = Path.GetFullPath(uiPath);

            // Every .exe in all subfolders is tested, and only those for which IsUI returns a
            // UIInfo are offered in the combo.
            IEnumerable<string> files = Directory.EnumerateFiles(uiPath, "*.exe", SearchOption.AllDirectories);
            foreach (string file in files)
            {
                UIInfo uiInfo = UISearcher.IsUI(file);
                if (uiInfo != null)
                    uiList.Add(uiInfo);
            }

            UserInterfaceCombo.ItemsSource = uiList;

            _launcherSettings = ApplicationsList.LoadAppSettings(
                Path.Combine(SingleInstanceApp.CoreDirectory, "bin\\globtool.frontface.ini"), 
                true, 
                false);

            // The indexer requires the launcher ini to yield at least one entry.
            SettingsList defaultSetting = _launcherSettings[0].DefaultSettings;

            // The stored executable path is resolved the same way as the folder setting so it can
            // be compared with UIInfo.Path; if no listed entry has an identical path string, the
            // combo starts with no selection.
            string path = defaultSetting["ExecutablePath"].GetValue<string>("select");
            if (Path.IsPathRooted(path) == false || path.StartsWith("%")) // not rooted, so is relative to frontface.exe
                path = Path.Combine(SingleInstanceApp.CoreDirectory, path);
            path = Path.GetFullPath(path);
            // Select same user interface
            UserInterfaceCombo.SelectedItem = uiList.Where( x => x.Path == path).FirstOrDefault();

        }
        #endregion
 
        #region Event Handling

        #region comboBoxUserInterfaces_SelectionChanged
        private void comboBoxUserInterfaces_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UIInfo uiInfo = UserInterfaceCombo.SelectedItem as UIInfo;
            
            if (uiInfo != null)
            {
                _host.SelectedUI = uiInfo;

                // The base file is loaded first, then user.ini, if present, is loaded into the
                // same list.
                string applicationsListPath = Path.Combine(uiInfo.Directory, ".ini");
                string applicationsListUserPath = Path.Combine(uiInfo.Directory, "user.ini");
                // The previous interface's settings are never saved into this one's user.ini.
                _uiSettings = null;

                if (File.Exists(applicationsListPath) == true)
                {
                    try
                    {
                        _uiSettings = ApplicationsList.LoadAppSettings(applicationsListPath, true, false);
                        if (File.Exists(applicationsListUserPath) == true)
                            ApplicationsList.LoadAppSettings(_uiSettings, applicationsListUserPath, false, true);

                        SettingsPanel.BindSettings(_uiSettings[0].UserSettings);
                        // The panel and the host's selected UIInfo are both given the UserSettings
                        // of the first entry.
                        uiInfo.Settings = _uiSettings[0].UserSettings;

                        // The group is shown only when the interface exposes at least one user
                        // setting.
                        if (_uiSettings[0].UserSettings.Count > 0)
                            SettingsGroup.Visibility = System.Windows.Visibility.Visible;
                        else
                            SettingsGroup.Visibility = System.Windows.Visibility.Collapsed;
                    }
                    catch
                    {
                        // Any failure while loading or binding clears the settings, so Begin will
                        // not write a user.ini for this interface.
                        _uiSettings = null;
                        SettingsPanel.BindSettings(null);
                        SettingsGroup.Visibility = System.Windows.Visibility.Collapsed;
                    }
                }
                else
                {
                    SettingsPanel.BindSettings(null);
                    SettingsGroup.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
            else
            {
                SettingsPanel.BindSettings(null);
                SettingsGroup.Visibility = System.Windows.Visibility.Collapsed;
            }
        }
        #endregion

        #endregion

        #region IBatchProcessor Members

        public void Begin()
        {
            UIInfo uiInfo = UserInterfaceCombo.SelectedItem as UIInfo;
            if (uiInfo != null)
            {
                if (_uiSettings != null)
                {
                    string appsListUser = Path.Combine(uiInfo.Directory, "user.ini");
                    ApplicationsList.Save(_uiSettings, null, appsListUser, true, false);
                }

                string coreDir = SingleInstanceApp.CoreDirectory;
                // MakeRelativeUri treats a base without a trailing separator as a file and would
                // work from its parent folder, so a separator is appended.
                if (coreDir.EndsWith(Path.DirectorySeparatorChar.ToString()) == false)
                    coreDir = coreDir + Path.DirectorySeparatorChar;

                string relativeFilePath = Uri.UnescapeDataString(
                    new Uri(coreDir).MakeRelativeUri(new Uri(uiInfo.Path)).ToString().Replace('/', Path.DirectorySeparatorChar));

                _launcherSettings[0].DefaultSettings["ExecutablePath"].SetValue(relativeFilePath);
                ApplicationsList.Save(_launcherSettings, null, Path.Combine(SingleInstanceApp.CoreDirectory, "bin\\globtool.frontface.ini"), false, true);
            }
        }

        /// <summary>
        /// Nothing happens after the batch; all writing is done in Begin.
        /// </summary>
        public void Finish()
        {
        }

        #endregion
    }
}
