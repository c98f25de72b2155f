using System;
using System.IO;
using System.Security.Principal;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace LicenseKeyEditor
{
	/// <summary>
	/// Interaction logic for MainWindow.xaml
	/// </summary>
	public partial class MainWindow : Window
	{
		public MainWindow()
		{
			InitializeComponent();

            // Check if running as administrator
            if (!checkIfRunningAsAdmin())
            {
                MessageBox.Show(
                    LicenseKeyEditor.Properties.Resources.strNoAdmin,     // Message
                    LicenseKeyEditor.Properties.Resources.strError,       // Caption
                    MessageBoxButton.OK,                                  // Button
                    MessageBoxImage.Error                                 // Icon
                );

                // Shutdown only queues the exit, so the return is needed to skip loading the file;
                // the window is still constructed and may briefly show before the app ends.
                App.Current.Shutdown();
                return;
            }
            
            // Check if file exists. If so, load the license key.
            // Get the directory of the executable
            string appPath = GetAppPath();

            // Construct the full file path
            string filePath = System.IO.Path.Combine(appPath, "License.licx");

            if (System.IO.File.Exists(filePath))
            {
                // Trim drops a trailing newline or spaces left by a text editor, so the box shows
                // the bare key.
                string licenseKey = System.IO.File.ReadAllText(filePath).Trim();
                this.tbLicenseKey.Text = licenseKey;
            }
            else
            {
                // Show error, License-file not found
                MessageBox.Show(
                    LicenseKeyEditor.Properties.Resources.strLicenseFileNotFound, // Message
                    LicenseKeyEditor.Properties.Resources.strError,               // Caption
                    MessageBoxButton.OK,                                          // Button
                    MessageBoxImage.Error                                         // Icon
                );
            }

            // Give focus to License textbox and select all text
            this.tbLicenseKey.Focus();
            // With no file found the box is empty, so this only places the caret.
            this.tbLicenseKey.SelectAll();
        }


        /// <summary>
        /// Under UAC an administrator running without elevation gets a filtered token, so this
        /// returns false unless the process was started elevated.
        /// </summary>
        bool checkIfRunningAsAdmin()
        {
            var identity = WindowsIdentity.GetCurrent();
            var principal = new WindowsPrincipal(identity);
            return principal.IsInRole(WindowsBuiltInRole.Administrator);
        }


        /// <summary>
        /// The path comes from the entry assembly, not the working directory, so the licence file
        /// is found next to the executable however the program is launched.
        /// </summary>
        string GetAppPath()
        {
            // Get the entry assembly
            System.Reflection.Assembly executingAssembly = System.Reflection.Assembly.GetEntryAssembly();

            // Get the directory where the executable is located
            string appPath = System.IO.Path.GetDirectoryName(executingAssembly.Location);

            return appPath;
        }


        private void btnClose_Click(object sender, RoutedEventArgs e)
		{
            // Shutdown ends the whole application, not just this window, since it is the only one.
            App.Current.Shutdown();
        }


        /// <summary>
        /// A key made only of whitespace counts as empty and is refused, but a valid key is written
        /// untrimmed; the file is read back with Trim, so surrounding spaces do not survive a
        /// reload.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
		{
            // Get the directory of the executable
            string appPath = GetAppPath();

            // Construct the full file path
            string filePath = System.IO.Path.Combine(appPath, "License.licx");

            // Check if License key is not empty
            if (this.tbLicenseKey.Text.Trim() != string.Empty)
            {
				// Write the contents of the textbox to the file
				File.WriteAllText(filePath, tbLicenseKey.Text);

				// Show message that saved
				MessageBox.Show(
                    LicenseKeyEditor.Properties.Resources.strLicenseKeySavedDescription,    // Message
                    LicenseKeyEditor.Properties.Resources.strLicenseKeySaved,               // Caption
                    MessageBoxButton.OK,                                                    // Button
					MessageBoxImage.Information                                                       // Icon
				);

                // Exit app
                App.Current.Shutdown();
            }
            else
            {
                // License key is empty, show error message
                MessageBox.Show(
                    LicenseKeyEditor.Properties.Resources.strNoLicenseKeyEntered,   // Message
                    LicenseKeyEditor.Properties.Resources.strError,                 // Caption
                    MessageBoxButton.OK,                                            // Button
                    MessageBoxImage.Error                                           // Icon
                );
            }
        }
    }
}
