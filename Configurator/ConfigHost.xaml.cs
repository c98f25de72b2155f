using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using branolix.m.Sdk;
using branolix.m.UI;
using Properties = branolix.FrontFace.TK.Configurator.Properties;

namespace App.Dialogs
{
    /// <summary>
    /// The configurator's main window: one tab per page (samples, user interface, menu, kiosk
    /// settings), the help text beside them. Save has each page save its part; closing finishes
    /// the pages and keeps the window's placement.
    /// </summary>
    public partial class ConfigHost : Window
    {
        /// <summary>
        /// The help text that the pages show.
        /// </summary>
        public class HostSettings : INotifyPropertyChanged
        {
            private string infoText;

            public string InfoText
            {
                get { return infoText; }
                set { infoText = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("InfoText")); }
            }

            public event PropertyChangedEventHandler PropertyChanged;
        }

        private readonly MenuEditorView menuEditor;

        public ConfigHost()
        {
            Instance = this;
            // The kiosk core's settings from the core folder: its defaults with the user's values.
            AppList = ApplicationsList.LoadAppSettings(Path.Combine(SingleInstanceApp.CoreDirectory, branolix.m.Sdk.Settings.DefaultsFileName), true, false);
            ApplicationsList.LoadAppSettings(AppList, Path.Combine(SingleInstanceApp.CoreDirectory, branolix.m.Sdk.Settings.UserFileName), false, true);
            InitializeComponent();

            AddPage("Start", new SamplesControl());
            AddPage("User interface", new UserInterfaceSelector(this));
            AddPage("Menu", menuEditor = new MenuEditorView(this));
            AddPage("Kiosk settings", new ApplicationSettingsView(AppList));

            SourceInitialized += (s, e) => WindowPlacementStore.RestorePlacement(new WindowInteropHelper(this).Handle, Properties.Settings.Default.WindowPlacement, this);
            Closing += ConfigHost_Closing;
        }

        public static ConfigHost Instance { get; private set; }

        public UIInfo SelectedUI { get; set; }

        public ApplicationsList AppList { get; private set; }

        public HostSettings Settings { get; } = new HostSettings();

        private System.Collections.Generic.IEnumerable<IBatchProcessor> BatchPages
        {
            get { return Pages.Items.Cast<TabItem>().Select(t => t.Content).OfType<IBatchProcessor>(); }
        }

        /// <summary>
        /// The menu's root folder, worked out as the Menu page does when it loads: a tab's page
        /// loads only when its tab is first shown.
        /// </summary>
        private string MenuRootPath
        {
            get { menuEditor.Content_Loaded(this, null); return menuEditor.RootPath; }
        }

        private void AddPage(string header, UserControl page)
        {
            Pages.Items.Add(new TabItem { Header = header, Content = page });
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            foreach (var page in BatchPages)
                page.Begin();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void ConfigHost_Closing(object sender, CancelEventArgs e)
        {
            foreach (var page in BatchPages)
                page.Finish();
            Properties.Settings.Default.WindowPlacement = WindowPlacementStore.SavePlacement(new WindowInteropHelper(this).Handle);
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Opens the menu's root folder in the file browser.
        /// </summary>
        public void OpenMenuFolder()
        {
            Process.Start(MenuRootPath);
        }

        public void ShowHelp()
        {
            HelpControl.IsExpanded = true;
        }

        /// <summary>
        /// Installs a sample menu (the folder Samples\{mode} beside the configurator) into the
        /// menu's root folder or into a folder that the user picks.
        /// </summary>
        public void LoadSample(AlignMode mode)
        {
            var choice = new InstallChoiceDialog { Owner = this };
            if (choice.ShowDialog() != true)
                return;

            string target = MenuRootPath;
            if (choice.Result == LoadState.Busy)
            {
                var folderDialog = new System.Windows.Forms.FolderBrowserDialog();
                if (folderDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                    return;
                target = folderDialog.SelectedPath;
            }

            // A folder that has a menu already: ask first, and on request remove that menu.
            if (Directory.EnumerateFileSystemEntries(target).Any())
            {
                var question = new MessageDialog();
                if (question.ShowMessageDialog(this, Title, "The folder " + target + " is not empty. Install the sample there?") != true)
                    return;
                if (question.CheckBoxChecked == true)
                    new ServiceDescriptor
                    {
                        Sources = Directory.GetFileSystemEntries(target),
                        Handle = new WindowInteropHelper(this).Handle,
                        Access = ServiceDescriptor.AccessLevel.High
                    }.TryPerform();
            }

            string sample = Path.Combine(SingleInstanceApp.AppDirectory, "Samples", mode.ToString());
            string[] entries = Directory.GetFileSystemEntries(sample);
            new ServiceDescriptor
            {
                Sources = entries,
                Targets = entries.Select(entry => Path.Combine(target, Path.GetFileName(entry))).ToArray(),
                Handle = new WindowInteropHelper(this).Handle,
                Access = ServiceDescriptor.AccessLevel.Standard
            }.TryPerform();
        }
    }
}
