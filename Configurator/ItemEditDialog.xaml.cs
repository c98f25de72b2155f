/*
 * Shows a modal window that either creates a new menu folder under RootPath or changes the
 * existing folder passed in, with a caption, an optional colour, a start.bmp icon and a
 * background.jpg picture. The constructor fills the controls and, in edit mode, previews the files
 * already in the folder. The six image button handlers record a source path in IconPath or
 * BackgroundPath and a DisplayMode that tells the OK handler what to do with it. The OK handler
 * checks the caption, writes to disk, and sets DialogResult to true only when no step threw.
 * RootPath must be set before OK is pressed, since the duplicate check and folder creation both
 * use it.
 */
using Microsoft.Win32;
using System;
using System.IO;
using System.Resources;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace App.Dialogs
{
    /// <summary>
    /// Interaktionslogik für ItemEditDialog.xaml
    /// </summary>
    public partial class ItemEditDialog : Window
    {
        #region private 

        /// <summary>
        /// Fixed at construction; chooses between the create branch and the edit branch of the OK
        /// handler.
        /// </summary>
        private bool m_editMode = false;
        /// <summary>
        /// Caption at open time. The OK handler skips the duplicate check while the typed name
        /// still equals it, so an unchanged caption does not clash with its own entry; in create
        /// mode it is empty, and an empty name is rejected first, so the check always runs there.
        /// </summary>
        private string m_caption = "";
        /// <summary>
        /// Folder of the entry being edited; every copy, delete and rename in edit mode targets it.
        /// </summary>
        private string m_folderPath = "";
        /// <summary>
        /// Built in the constructor and used for the title and every message text.
        /// </summary>
        private ResourceManager manager;
        #endregion
        /// <summary>
        /// c_editMode selects edit mode. In that mode c_folderPath is the entry's folder, where
        /// start.bmp and background.jpg are looked up and later replaced, deleted or renamed.
        /// topColor is preselected in both modes.
        /// </summary>
        public ItemEditDialog(Color topColor, ViewKind level, bool c_editMode = false, string c_caption = "", string c_folderPath = "", bool c_hasCustomColor = false)
        {
            InitializeComponent();
            m_editMode = c_editMode;
            m_caption = c_caption;
            m_folderPath = c_folderPath;
            // Preselected even when the checkbox stays off; only the checkbox decides whether the
            // colour is written on OK.
            colorPicker.SelectedColor = topColor;
            manager = new ResourceManager("Configurator.GuiStrings", this.GetType().Assembly);

            if (c_editMode)
            {
                this.Title = manager.GetString("guiRenInfoDlgTitle");
                // In edit mode the colour checkbox takes its state from c_hasCustomColor, not from
                // whether a colour is present.
                colorEnabledCheckBox.IsChecked = c_hasCustomColor;
                nameTextBox.Text = c_caption;

                #region Logo

                // When start.bmp exists, IconPath points at it and only the edit and remove
                // buttons stay visible; otherwise only the add button does. IconMode is not set
                // here, so OK leaves an existing file alone unless a button changes the mode.
                if (System.IO.File.Exists(Path.Combine(c_folderPath, "start.bmp")))
                {
                    this.IconPath = Path.Combine(c_folderPath, "start.bmp");
                    // A file that cannot be decoded leaves the preview empty, but IconPath stays
                    // set and the buttons below still treat the icon as present.
                    try
                    {
                        var bmp = new BitmapImage();
                        bmp.BeginInit();
                        // OnLoad decodes the whole image during EndInit, so the stream is closed
                        // right after, also when decoding fails, and the file is not held open.
                        // That lets OK overwrite or delete start.bmp later. Closing the stream
                        // earlier than EndInit would leave the image empty.
                        bmp.CacheOption = BitmapCacheOption.OnLoad;
                        using (var stream = new FileStream(this.IconPath, FileMode.Open, FileAccess.Read))
                        {
                            bmp.StreamSource = stream;
                            bmp.EndInit();
                        }
                        iconImage.Source = bmp;
                    }
                    catch { }
                    addIconButton.Visibility = System.Windows.Visibility.Hidden;
                }
                else
                {
                    editIconButton.Visibility = removeIconButton.Visibility = System.Windows.Visibility.Hidden;
                }

                #endregion

                #region Background

                // Same scheme as the icon, for background.jpg and BackgroundPath.
                if (System.IO.File.Exists(Path.Combine(c_folderPath, "background.jpg")))
                {
                    this.BackgroundPath = Path.Combine(c_folderPath, "background.jpg");
                    try
                    {
                        var bmp = new BitmapImage();
                        bmp.BeginInit();
                        bmp.CacheOption = BitmapCacheOption.OnLoad;
                        using (var stream = new FileStream(this.BackgroundPath, FileMode.Open, FileAccess.Read))
                        {
                            bmp.StreamSource = stream;
                            bmp.EndInit();
                        }
                        backgroundImage.Source = bmp;
                    }
                    catch { }
                    addBackgroundButton.Visibility = System.Windows.Visibility.Hidden;
                }
                else
                {
                    editBackgroundButton.Visibility = removeBackgroundButton.Visibility = System.Windows.Visibility.Hidden;
                }

                #endregion
            }

            // Image level locks name, colour and options; Video level locks the colour controls,
            // the name label, options and the background area, while the name text box stays
            // editable. Any other level leaves everything enabled.
            if (level == ViewKind.Image)
            {
                nameTextBox.IsEnabled = nameLabel.IsEnabled = colorEnabledCheckBox.IsEnabled = colorPicker.IsEnabled = optionsGrid.IsEnabled = false;
            }
            else if (level == ViewKind.Video)
            {
                colorEnabledCheckBox.IsEnabled = nameLabel.IsEnabled = colorPicker.IsEnabled = optionsGrid.IsEnabled = backgroundGrid.IsEnabled = false;
            }
        }

        /// <summary>
        /// Root path where the new menu will be made
        /// </summary>
        public string RootPath { get; set; }

        /// <summary>
        /// Source of the icon: the existing start.bmp in edit mode, a file the user picked, or
        /// empty after removal.
        /// </summary>
        public string IconPath { get; set; }
        public string BackgroundPath { get; set; }
        /// <summary>
        /// Read only by the edit branch of OK: Compact (added) and Expanded (replaced) both copy
        /// IconPath over start.bmp, Full (removed) deletes it, and any other value leaves the file
        /// as it is. BackgroundMode works the same way for background.jpg.
        /// </summary>
        public DisplayMode IconMode { get; set; }
        public DisplayMode BackgroundMode { get; set; }

        #region UI events

        /// <summary>
        /// Perform the menu insertion.
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            string name = nameTextBox.Text;

            // Empty name is checked first, then a clash under RootPath, where a non-empty result
            // from FindPath counts as a clash. Either error keeps the dialog open without touching
            // the disk.
            if (string.IsNullOrEmpty(name))
            {
                MessageBox.Show(Window.GetWindow(this), manager.GetString("guiRenInfoNoCaption"), manager.GetString("guiStringError"), MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            else if (name != m_caption && !string.IsNullOrEmpty(branolix.m.UI.MenuItem.FindPath(name, RootPath)))
            {
                MessageBox.Show(Window.GetWindow(this), manager.GetString("guiRanInfoExists"), manager.GetString("guiStringError"), MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            else
            {
                try
                {
                    if (!m_editMode)
                    {
                        string path = name;
                        if (colorEnabledCheckBox.IsChecked.GetValueOrDefault())
                        {
                            // The colour becomes the end of the folder name ("|" is not allowed in
                            // Windows folder names). For example, "Games" with red gives
                            // "Games#FFFF0000", because Color.ToString() yields #AARRGGBB.
                            path += colorPicker.SelectedColor.ToString();
                        }

                        // CreateDirectory does not fail when the folder already exists, so a name
                        // that matches an existing folder is reused.
                        path = System.IO.Path.Combine(RootPath, path);
                        System.IO.Directory.CreateDirectory(path);

                        // Only a non-empty path is copied; after removal IconPath is empty, so no
                        // start.bmp is written.
                        if (!string.IsNullOrEmpty(IconPath))
                            System.IO.File.Copy(IconPath, Path.Combine(path, "start.bmp"), true);

                        if (!string.IsNullOrEmpty(BackgroundPath))
                            System.IO.File.Copy(BackgroundPath, Path.Combine(path, "background.jpg"), true);
                    }
                    else
                    {
                        // The file steps all address m_folderPath, so they run before Rename is
                        // given that same path. File.Delete does nothing when start.bmp is already
                        // absent.
                        if (IconMode == DisplayMode.Compact || IconMode == DisplayMode.Expanded)
                            System.IO.File.Copy(IconPath, Path.Combine(m_folderPath, "start.bmp"), true);
                        else if (IconMode == DisplayMode.Full)
                            System.IO.File.Delete(Path.Combine(m_folderPath, "start.bmp"));

                        if (BackgroundMode == DisplayMode.Compact || BackgroundMode == DisplayMode.Expanded)
                            System.IO.File.Copy(BackgroundPath, Path.Combine(m_folderPath, "background.jpg"), true);
                        else if (BackgroundMode == DisplayMode.Full)
                            System.IO.File.Delete(Path.Combine(m_folderPath, "background.jpg"));

                        // The colour goes to Rename as a separate argument, empty when the
                        // checkbox is off; the returned value replaces name but is not read again
                        // here.
                        if (colorEnabledCheckBox.IsChecked.GetValueOrDefault())
                            name = branolix.m.UI.MenuItem.Rename(m_folderPath, null, name, colorPicker.SelectedColor.ToString());
                        else
                            name = branolix.m.UI.MenuItem.Rename(m_folderPath, null, name, string.Empty);
                    }

                    // Setting DialogResult on a window opened with ShowDialog closes it; reached
                    // only when nothing above threw.
                    DialogResult = true;
                }
                catch (Exception ex)
                {
                    // The dialog stays open, so the caller does not take a failed change as done.
                    MessageBox.Show(Window.GetWindow(this), ex.Message, manager.GetString("guiStringError"), MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
        }

        /// <summary>
        /// Cancel insertion of a new menu.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Closes without any disk change; picked files are only recorded in properties until
            // OK.
            DialogResult = false;
        }

        /// <summary>
        /// Shows a bitmap picker; cancelling leaves every field unchanged. On success the preview,
        /// IconPath, buttons and IconMode are updated.
        /// </summary>
        private void btnAddIcon_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "Bitmaps (*.bmp)|*.bmp";
            bool? result = openFileDialog.ShowDialog();

            if (result.HasValue && result.Value)
            {
                try
                {
                    var bmp = new BitmapImage();
                    bmp.BeginInit();
                    bmp.CacheOption = BitmapCacheOption.OnLoad;
                    using (var stream = new FileStream(openFileDialog.FileName, FileMode.Open, FileAccess.Read))
                    {
                        bmp.StreamSource = stream;
                        bmp.EndInit();
                    }
                    iconImage.Source = bmp;
                }
                catch { }
                // Set even when the preview failed to decode, so OK still copies the chosen file.
                IconPath = openFileDialog.FileName;
                addIconButton.Visibility = System.Windows.Visibility.Hidden;
                editIconButton.Visibility = removeIconButton.Visibility = System.Windows.Visibility.Visible;
                IconMode = DisplayMode.Compact;
            }
        }

        /// <summary>
        /// Same as adding, but records Expanded, which OK handles exactly like Compact.
        /// </summary>
        private void btnEditIcon_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "Bitmaps (*.bmp)|*.bmp";
            bool? result = openFileDialog.ShowDialog();

            if (result.HasValue && result.Value)
            {
                try
                {
                    var bmp = new BitmapImage();
                    bmp.BeginInit();
                    bmp.CacheOption = BitmapCacheOption.OnLoad;
                    using (var stream = new FileStream(openFileDialog.FileName, FileMode.Open, FileAccess.Read))
                    {
                        bmp.StreamSource = stream;
                        bmp.EndInit();
                    }
                    iconImage.Source = bmp;
                }
                catch { }
                IconPath = openFileDialog.FileName;
                addIconButton.Visibility = System.Windows.Visibility.Hidden;
                editIconButton.Visibility = removeIconButton.Visibility = System.Windows.Visibility.Visible;
                IconMode = DisplayMode.Expanded;
            }
        }

        /// <summary>
        /// Only marks the removal; in edit mode start.bmp is deleted on OK, and Cancel keeps it.
        /// </summary>
        private void btnRemoveIcon_Click(object sender, RoutedEventArgs e)
        {
            IconPath = string.Empty;
            addIconButton.Visibility = System.Windows.Visibility.Visible;
            editIconButton.Visibility = removeIconButton.Visibility = System.Windows.Visibility.Hidden;
            iconImage.Source = null;
            IconMode = DisplayMode.Full;
        }

        /// <summary>
        /// Background counterpart of adding an icon, limited to .jpg files and recording Compact.
        /// </summary>
        private void btnAddBackground_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "Jpeg (*.jpg)|*.jpg";
            bool? result = openFileDialog.ShowDialog();

            if (result.HasValue && result.Value)
            {
                try
                {
                    var bmp = new BitmapImage();
                    bmp.BeginInit();
                    bmp.CacheOption = BitmapCacheOption.OnLoad;
                    using (var stream = new FileStream(openFileDialog.FileName, FileMode.Open, FileAccess.Read))
                    {
                        bmp.StreamSource = stream;
                        bmp.EndInit();
                    }
                    backgroundImage.Source = bmp;
                }
                catch { }
                BackgroundPath = openFileDialog.FileName;
                addBackgroundButton.Visibility = System.Windows.Visibility.Hidden;
                editBackgroundButton.Visibility = removeBackgroundButton.Visibility = System.Windows.Visibility.Visible;
                BackgroundMode = DisplayMode.Compact;
            }
        }

        /// <summary>
        /// Background counterpart of replacing the icon; records Expanded.
        /// </summary>
        private void btnEditBackground_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "Jpeg (*.jpg)|*.jpg";
            bool? result = openFileDialog.ShowDialog();

            if (result.HasValue && result.Value)
            {
                try
                {
                    var bmp = new BitmapImage();
                    bmp.BeginInit();
                    bmp.CacheOption = BitmapCacheOption.OnLoad;
                    using (var stream = new FileStream(openFileDialog.FileName, FileMode.Open, FileAccess.Read))
                    {
                        bmp.StreamSource = stream;
                        bmp.EndInit();
                    }
                    backgroundImage.Source = bmp;
                }
                catch { }
                BackgroundPath = openFileDialog.FileName;
                addBackgroundButton.Visibility = System.Windows.Visibility.Hidden;
                editBackgroundButton.Visibility = removeBackgroundButton.Visibility = System.Windows.Visibility.Visible;
                BackgroundMode = DisplayMode.Expanded;
            }
        }

        /// <summary>
        /// Clears BackgroundPath and records Full, so OK deletes background.jpg in edit mode and
        /// copies none in create mode.
        /// </summary>
        private void btnRemoveBackground_Click(object sender, RoutedEventArgs e)
        {
            BackgroundPath = string.Empty;
            addBackgroundButton.Visibility = System.Windows.Visibility.Visible;
            editBackgroundButton.Visibility = removeBackgroundButton.Visibility = System.Windows.Visibility.Hidden;
            backgroundImage.Source = null;
            BackgroundMode = DisplayMode.Full;
        }

        #endregion
    }
}
