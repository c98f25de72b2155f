/*
 * Modal WPF login window whose OK button closes it with a true result only when both user name and
 * password are non-empty, and otherwise shows an error box; Cancel closes it with false.
 */
using System.Resources;
using System.Windows;

namespace App.Dialogs
{
    public partial class LoginDialog : Window
    {
        private ResourceManager resourceManager;

        public LoginDialog(bool lockUserName = false)
        {
            InitializeComponent();
            // Created before the lockUserName branch and the OK handler, because both read their
            // localized strings from this manager.
            resourceManager = new ResourceManager(PluginSupport.StringPool.ReadString(92), GetType().Assembly);
            if (lockUserName)
            {
                Title = resourceManager.GetString(PluginSupport.StringPool.ReadString(1924));
                // Only the password stays editable; the user name keeps whatever text the box
                // already had.
                userNameTextBox.IsEnabled = false;
            }
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // A whitespace-only entry still passes this check.
            if (!string.IsNullOrEmpty(userNameTextBox.Text) && !string.IsNullOrEmpty(passwordTextBox.Text))
                DialogResult = true;
            else
                MessageBox.Show(Window.GetWindow(this), resourceManager.GetString(PluginSupport.StringPool.ReadString(1787)), resourceManager.GetString(PluginSupport.StringPool.ReadString(1816)), MessageBoxButton.OK, MessageBoxImage.Hand);
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
