/*
 * Backs a WPF panel whose buttons and hyperlink pass work to the shared ConfigHost instance:
 * opening the menu folder, showing help, or loading a sample with one of four AlignMode values.
 * Most handlers send any exception to ErrorReporter along with the control, sender and event args,
 * then rethrow it so it still propagates. On load, the control fills in its version label. The web
 * help handler instead opens a composed target through the shell and shows any failure in a
 * message box.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Reflection;


namespace App.Dialogs
{
    public partial class SamplesControl : UserControl
    {
        public SamplesControl()
        {
            InitializeComponent();
        }

        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {
            try {
                ConfigHost.Instance.OpenMenuFolder();
            }
            catch ( Exception ex ) {
                ErrorReporter.ReportException( ex, this, sender, e );
                // A bare throw keeps the original stack trace after the report has been made.
                throw;
            }
        }

        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try {
                ConfigHost.Instance.ShowHelp();
            }
            catch ( Exception ex ) {
                ErrorReporter.ReportException( ex, this, sender, e );
                throw;
            }
        }

        private void btnDigitalMenuBoardSample_Click( object sender, RoutedEventArgs e ) {
            try {
                ConfigHost.Instance.LoadSample( AlignMode.End );
            }
            catch ( Exception ex ) {
                ErrorReporter.ReportException( ex, this, sender, e );
                throw;
            }

        }

        private void btnCompanyBlackboardSample_Click( object sender, RoutedEventArgs e ) {
            try {
                ConfigHost.Instance.LoadSample( AlignMode.Start );
            }
            catch ( Exception ex ) {
                ErrorReporter.ReportException( ex, this, sender, e );
                throw;
            }

        }

        private void btnHotelAndTourismSample_Click( object sender, RoutedEventArgs e ) {
            try {
                ConfigHost.Instance.LoadSample( AlignMode.Center );
            }
            catch ( Exception ex ) {
                ErrorReporter.ReportException( ex, this, sender, e );
                throw;
            }

        }

        private void UserControl_Loaded( object sender, RoutedEventArgs e ) {
            try {
                VersionLabel.Content = string.Format( VersionLabel.Content as string, Assembly.GetEntryAssembly().GetName().Version.ToString( 3 ) );
            }
            catch ( Exception ex ) {
                ErrorReporter.ReportException( ex, this, sender, e );
                throw;
            }
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            try {
                ConfigHost.Instance.LoadSample( AlignMode.Stretch );
            }
            catch ( Exception ex ) {
                ErrorReporter.ReportException( ex, this, sender, e );
                throw;
            }
        }

        private void btnWebHelp_Click(object sender, RoutedEventArgs e)
        {
            // A default suffix is used unless the current culture's lowercased two-letter language
            // code equals pooled entry 3416, in which case that entry becomes the suffix.
            var extension = PluginSupport.StringPool.ReadString(3411);
            CultureInfo cultureInfo = Thread.CurrentThread.CurrentCulture;
            if (cultureInfo.TwoLetterISOLanguageName.ToLower() == PluginSupport.StringPool.ReadString(3416)) {
                extension = PluginSupport.StringPool.ReadString(3416);
            }

            try
            {
                var process = new Process();
                process.StartInfo.FileName = PluginSupport.StringPool.ReadString(3421) + extension;
                // Shell execution lets the operating system open the composed name with its
                // associated handler instead of requiring an executable path.
                process.StartInfo.UseShellExecute = true;
                process.Start();
            }
            catch (Exception ex)
            {
                // Unlike the other handlers, failures here are shown to the user and swallowed
                // rather than reported and rethrown.
                MessageBox.Show(ex.Message, PluginSupport.StringPool.ReadString(3502), MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
        }
    }
}
