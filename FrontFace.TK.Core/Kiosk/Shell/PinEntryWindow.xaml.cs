using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Resources;
using branolix.m;
using Settings = branolix.m.Sdk.Settings;

namespace Kiosk.Shell
{
    /// <summary>
    /// Interaction logic for PinEntryWindow.xaml
    /// </summary>
    public partial class PinEntryWindow : System.Windows.Window
    {

        #region Variables

        public static int failedAttempts = 0;                            //Zähler für falsche Passworteingabe
        DispatcherTimer wrongPasswordTimer = new DispatcherTimer(DispatcherPriority.Background);
        #endregion //Variables

        // Constructor
        public PinEntryWindow()
        {
            this.InitializeComponent();
            wrongPasswordTimer.Interval = TimeSpan.FromMinutes(15);
            wrongPasswordTimer.Tick += wrongPasswordTimer_Tick;
            this.Loaded += PinEntryWindow_Loaded;
        }

        /// <summary>
        /// restart trying the PIN code
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void wrongPasswordTimer_Tick(object sender, EventArgs e)
        {
            wrongPasswordTimer.Stop();
            failedAttempts = 0;
        }

        void PinEntryWindow_Loaded(object sender, RoutedEventArgs e)
        {
            pinBox.Focus();
        }

        /// <summary>
        /// handle clicks on cancel button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// hande clicks on number buttons
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnNumber_Click(object sender, RoutedEventArgs e)
        {
            pinBox.Password += (sender as Button).Content;
        }

        /// <summary>
        /// delete one letter from password box
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            if (pinBox.Password.Length > 0)
                pinBox.Password = pinBox.Password.Substring(0, pinBox.Password.Length - 1);
        }

        /// <summary>
        /// handle clicks on OK button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            ResourceManager rm = null;
            if (pinBox.Password == Settings.Applications[LanguageResources.strCoreApplication].UserSettings[LanguageResources.strCoreApplication].GetValue<string>(LanguageResources.strPassword))
            {
                DialogResult = true;
            }
            else
            {
                failedAttempts++;
                if (failedAttempts >= 3)
                {
                    if (!wrongPasswordTimer.IsEnabled)
                    {
                        wrongPasswordTimer.Start();
                    }
                }
                rm = new ResourceManager("branolix.FrontFace.TK.Core.Properties.Resources", this.GetType().Assembly);
                MessageBox.Show(Window.GetWindow(this), rm.GetString("strWrongPIN"), rm.GetString("strError"), MessageBoxButton.OK, MessageBoxImage.Error);
                this.Close();
            }
        }

        /// <summary>
        /// start validation required when user hit return
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void passwordBox_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                btnOK_Click(null, null);
            }
        }

        public bool? ShowPinDialog()
        {
            if (failedAttempts < 3)
            {
                return this.ShowDialog();
            }
            return false;
        }
    }
}
