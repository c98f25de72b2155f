/*
 * A dialog for entering a URL that is read from and written to a small startup configuration file
 * holding a [General] section with a url= line. LoadUrlFromFile fills UrlBox from the first line
 * that starts with url and contains '='. SaveUrlToFile writes the section back, either to the
 * given file in edit mode or to the first free numbered name. File errors from either method are
 * shown in a message box rather than thrown, and OK returns true only for an absolute URI.
 */
using FrontFace.Plugin;
using System;
using System.IO;
using System.Resources;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace App.Dialogs
{
    /// <summary>
    /// Interaction logic for UrlEntryDialog.xaml
    /// </summary>
    public partial class UrlEntryDialog : Window
    {
        private bool editMode;

        /// <summary>
        /// editMode sets the title and decides whether SaveUrlToFile may overwrite the file.
        /// </summary>
        public UrlEntryDialog(bool editMode = false)
        {
            InitializeComponent();
            this.editMode = editMode;

            var rm = new ResourceManager("branolix.m.Configurator.Resources.Strings", this.GetType().Assembly);

            if (editMode)
            {
                this.Title = rm.GetString("EditStartupScreenDialogOfflineTitle");
            }
        }

        public void LoadUrlFromFile(string startupConfFile)
        {
            var rm = new ResourceManager("branolix.m.Configurator.Resources.Strings", this.GetType().Assembly);

            try
            {
                var lines = File.ReadAllLines(startupConfFile);
                foreach (var line in lines)
                {
                    if (line.ToLower().StartsWith("url"))
                    {
                        string[] tokens = line.Split("=".ToCharArray(), 2);
                        // A matching line without '=' yields one token and is skipped, so the
                        // search goes on to later lines.
                        if (tokens != null && tokens.Length == 2)
                        {
                            this.UrlBox.Text = tokens[1];
                            break;
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                MessageBox.Show(GetWindow(this), exception.Message, rm.GetString("ErrorTitle"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        public void SaveUrlToFile(string startupConfFile)
        {
            var rm = new ResourceManager("branolix.m.Configurator.Resources.Strings", this.GetType().Assembly);

            // The file always gets exactly these two lines, so anything else in an edited file is
            // replaced.
            string txt = "[General]" + Environment.NewLine +
                                "url=" + this.UrlBox.Text;
            try
            {
                // A new link never overwrites a file. If start.conf and start_1.conf
                // exist, the text goes to start_2.conf.
                if (!editMode)
                {
                    string tempFile = startupConfFile;
                    if (File.Exists(tempFile))
                    {
                        String dir = System.IO.Path.GetDirectoryName(tempFile);
                        String fn = System.IO.Path.GetFileNameWithoutExtension(tempFile);
                        int i = 1;
                        // The original extension is dropped and .conf is used: with start.conf
                        // taken, it tries start_1.conf, then start_2.conf, as i increases after
                        // each try.
                        while (File.Exists(tempFile))
                            tempFile = System.IO.Path.Combine(dir, String.Format("{0}_{1}.conf", fn, i++));
                    }
                    File.WriteAllText(tempFile, txt);
                }
                else
                {
                    File.WriteAllText(startupConfFile, txt);
                }

            }
            catch (Exception exception)
            {
                MessageBox.Show(GetWindow(this), exception.Message, rm.GetString("ErrorTitle"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            Uri uriResult;
            // Only absolute URIs pass, so text without a scheme, such as a bare host name, keeps
            // the dialog open with an error.
            bool result = Uri.TryCreate(UrlBox.Text, UriKind.Absolute, out uriResult)
                        && !String.IsNullOrEmpty(UrlBox.Text);

            if (!result)
            {
                var rm = new ResourceManager("branolix.m.Configurator.Resources.Strings", this.GetType().Assembly);

                MessageBox.Show(GetWindow(this), rm.GetString("ErrorNoUrl"), rm.GetString("ErrorTitle"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
            else
            {
                this.DialogResult = true;
            }
        }
    }

}
