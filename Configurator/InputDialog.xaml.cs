using System.Windows;

namespace App.Dialogs
{
    /// <summary>
    /// Asks for one line of text.
    /// </summary>
    public partial class InputDialog : Window
    {
        /// <summary>
        /// editMode only changes the title.
        /// </summary>
        public InputDialog(bool editMode)
        {
            InitializeComponent();
            if (editMode)
                Title = "Edit value";
            ValueTextBox.Focus();
        }

        public string Value
        {
            get { return ValueTextBox.Text; }
            set { ValueTextBox.Text = value; }
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
