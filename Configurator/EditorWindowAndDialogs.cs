#pragma warning disable 1591

namespace App.Dialogs {
    
    
    /// <summary>
    /// EditorWindow
    /// </summary>
    public partial class EditorWindow : System.Windows.Window {

        public EditorWindow() {
            InitializeComponent();
        }

        private static EditorWindow instance = null;

        public static EditorWindow GetInstance()
        {
            if (instance == null) {
                instance = new EditorWindow();
            }
            
            return instance;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            instance = null;
        }
    }
}


namespace App.Dialogs {
    
    
    /// <summary>
    /// MessageDialog
    /// </summary>
    public partial class MessageDialog : System.Windows.Window {

        public MessageDialog() {
            InitializeComponent();
        }

        /// <summary>
        /// Holds the checked state of the check box.
        /// </summary>
        public bool? CheckBoxChecked {
            get {
                return this.optionCheckBox.IsChecked;
            }
        }

        private void btnOK_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void btnCancel_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        public bool? ShowMessageDialog(System.Windows.Window owner, string title, string message)
        {
            this.Owner = owner;
            this.Title = title;
            this.messageText.Text = message;
            return this.ShowDialog();
        }
    }
}


namespace App.Dialogs {
    
    
    /// <summary>
    /// InstallChoiceDialog
    /// </summary>
    public partial class InstallChoiceDialog : System.Windows.Window {
        
        private LoadState result;

        public InstallChoiceDialog() {
            InitializeComponent();
        }

        public LoadState Result {
            get {
                return this.result;
            }
            set {
                this.result = value;
            }
        }

        private void btnLocalInstallation_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Result = LoadState.Idle;
            this.DialogResult = true;
        }

        private void btnContentFolder_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Result = LoadState.Busy;
            this.DialogResult = true;
        }

        private void cbAdvancedOption_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            this.contentFolderButton.Visibility = System.Windows.Visibility.Visible;
        }

        private void cbAdvancedOption_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            this.contentFolderButton.Visibility = System.Windows.Visibility.Collapsed;
        }
    }
}

#pragma warning restore 1591
