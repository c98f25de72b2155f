/*
 * Code-behind for a WPF user control that edits a menu kept as a folder tree on disk. A tree view
 * shows the menu folders, and a shell file list shows the contents of one folder. On Loaded, the
 * root folder is taken from the host's settings, created if missing, and given to both views; all
 * later actions rename, create or delete real folders and files under that root. Tree selection
 * moves the file list and sets which buttons are enabled. Item events raised by the tree, and the
 * batch-processor Finish call, lead into the same handlers and stop the tree's watching.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Jam.Shell;
using Properties = branolix.FrontFace.TK.Configurator.Properties;

namespace App.Dialogs
{
    /// <summary>
    /// Logik zu Interaction für MenuEditorView.xaml
    /// </summary>
    public partial class MenuEditorView : System.Windows.Controls.UserControl, IBatchProcessor
    {
        /// <summary>
        /// Supplies SelectedUI and AppList, whose settings give the root folder; set once in the
        /// constructor and never replaced.
        /// </summary>
        private ConfigHost host;
        /// <summary>
        /// Looks up localized captions, messages and filter labels by key for every message box and
        /// file dialog in this class.
        /// </summary>
        private System.Resources.ResourceManager manager;
        /// <summary>
        /// Absolute root of the menu folder tree once Content_Loaded has run; null or empty before
        /// that, and most handlers return early while it is.
        /// </summary>
        private string rootPath;

        /// <summary>
        /// MenuEditorView
        /// </summary>
        public MenuEditorView(ConfigHost host)
        {
            this.host = host;
            this.InitializeComponent();
            // Strings come from the embedded resource set in this control's own assembly, so
            // message boxes need this assignment to have run.
            this.manager = new System.Resources.ResourceManager("FrontFace.TK.Configurator.Localization", this.GetType().Assembly);
            // Settings of the selected UI are read on Loaded (or when the host asks for the root),
            // not in the constructor; until then RootPath is unset.
            this.Loaded += new System.Windows.RoutedEventHandler(Content_Loaded);
            ((System.Windows.Forms.ListView)(this.shellView.ShellListView)).SelectedIndexChanged += new System.EventHandler(ShellListView_SelectedIndexChanged);
        }

        /// <summary>
        /// Plain wrapper over rootPath with no checks; only Content_Loaded normalizes the value it
        /// stores.
        /// </summary>
        public string RootPath
        {
            get
            {
                return rootPath;
            }
            set
            {
                rootPath = value;
            }
        }

        /// <summary>
        /// Reads and writes go straight to the tree view's selection. The setter writes only when
        /// the value differs from the current one.
        /// </summary>
        public string SelectedPath
        {
            get
            {
                return this.menuTreeView.SelectedPath;
            }
            set
            {
                if (value != this.menuTreeView.SelectedPath)
                {
                    this.menuTreeView.SelectedPath = value;
                }
            }
        }

        /// <summary>
        /// Selektionsänderung im Dateilistview
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ShellListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Edit is offered only for exactly one selected file whose extension matches one of
            // three pooled strings. btnEditItem_Click branches on the same three strings, so the
            // two stay in step.
            if (this.shellView.ShellListView.SelectedFiles != null &&
                this.shellView.ShellListView.SelectedFiles.Count == 1)
            {
                string selectedFileType = System.IO.Path.GetExtension(this.shellView.ShellListView.SelectedFiles[0]);
                if (selectedFileType != null)
                {
                    // Only the file side is lower-cased; the pooled strings are compared as
                    // stored, so matching is case-insensitive only if they are lower-case.
                    if (selectedFileType.ToLower() == PluginSupport.StringPool.ReadString(3590) ||
                        selectedFileType.ToLower() == PluginSupport.StringPool.ReadString(3599) ||
                        selectedFileType.ToLower() == PluginSupport.StringPool.ReadString(3608))
                    {
                        this.EditItemButton.IsEnabled = true;
                        return;
                    }
                }
            }
            // Reached with no selection, with several files, or with any other extension.
            this.EditItemButton.IsEnabled = false;
        }

        /// <summary>
        /// Resolves the root in three steps: the selected UI's setting; if empty, the first app's
        /// user setting with a pooled default; then relative values, or the default itself, are
        /// anchored at the core directory. For example, a setting of "Menu" becomes the core
        /// directory plus "Menu", then a full path.
        /// </summary>
        internal void Content_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            if (this.host.SelectedUI != null)
            {
                RootPath = this.host.SelectedUI.Settings[PluginSupport.StringPool.ReadString(3625)].GetValue<string>(null);

                if (string.IsNullOrEmpty(RootPath))
                {
                    // Assumes AppList has at least one entry; the same pooled key is read here
                    // with a pooled default instead of null.
                    RootPath = host.AppList[0].UserSettings[PluginSupport.StringPool.ReadString(3625)].GetValue<string>(PluginSupport.StringPool.ReadString(3642));
                }

                // Relative values are resolved against the core directory rather than the
                // process's current directory.
                if (!System.IO.Path.IsPathRooted(this.RootPath) || this.RootPath == PluginSupport.StringPool.ReadString(3642))
                {
                    this.RootPath = System.IO.Path.Combine(SingleInstanceApp.CoreDirectory, this.RootPath);
                }
                // Normalizing here lets the plain string comparisons of SelectedPath against
                // RootPath elsewhere in this class work on full paths.
                this.RootPath = System.IO.Path.GetFullPath(this.RootPath);
            }

            // Without a selected UI there is no root yet; the page loads again when its tab is
            // shown after a UI has been chosen.
            if (string.IsNullOrEmpty(this.RootPath)) return;

            // The root is created on first use, so navigation and the tree always receive an
            // existing folder.
            if (!System.IO.Directory.Exists(this.RootPath))
            {
                System.IO.Directory.CreateDirectory(this.RootPath);
            }
            this.shellView.NavigateTo(RootPath);

            // Both views get the same absolute root, which the tree handlers below compare
            // SelectedPath against.
            this.menuTreeView.RootPath = RootPath;
        }

        /// <summary>
        /// Hinzufügen eines Untermenüs
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAddMenuItem_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Creates a submenu under the selected folder, or under the root when nothing is
            // selected; does nothing before a root is known.
            if (string.IsNullOrEmpty(this.RootPath)) return;

            string targetDirectory;
            if (!string.IsNullOrEmpty(SelectedPath))
            {
                targetDirectory = SelectedPath;
            }
            else
            {
                targetDirectory = this.RootPath;
            }

            // The new entry starts with the parent's background color; if GetItem gives null, the
            // action ends without a message.
            branolix.m.UI.MenuItem parent = branolix.m.UI.MenuItem.GetItem(targetDirectory, this.RootPath);
            if (parent == null) return;

            // Same argument order as the edit call in btnEditMenuItem_Click, but with false, an
            // empty name and path and no custom color, for a new entry.
            ItemEditDialog managementDialog = new ItemEditDialog(parent.BackgroundColor, ViewKind.Text, false, "", "", false);
            managementDialog.Owner = Window.GetWindow(this);
            managementDialog.RootPath = targetDirectory;

            // This repeats the choice made for targetDirectory, so the dialog's RootPath ends up
            // as that same folder either way.
            if (!string.IsNullOrEmpty(SelectedPath))
            {
                managementDialog.RootPath = SelectedPath;
            }
            else
            {
                managementDialog.RootPath = this.RootPath;
            }

            bool? result = managementDialog.ShowDialog();
            if (result == true)
            {
                // Only a confirmed dialog leads to RefreshItemsNames on the folder that received
                // the new entry.
                branolix.m.UI.MenuItem.RefreshItemsNames(managementDialog.RootPath);
            }
        }

        /// <summary>
        /// Löschen eines Untermenüs
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDeleteMenuItem_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Neither the root nor an empty selection can be deleted; any other folder, including
            // the language folder, is removed recursively after the user answers Yes.
            if (string.IsNullOrEmpty(this.RootPath)) return;

            if (this.SelectedPath != this.RootPath && !string.IsNullOrEmpty(this.SelectedPath))
            {             
                MessageBoxResult wizardResult = System.Windows.MessageBox.Show(Window.GetWindow(this), manager.GetString("SureToDeleteFolder"),
                                                                               manager.GetString("Query"),
                                                                               MessageBoxButton.YesNo,
                                                                               MessageBoxImage.Warning);
                if (wizardResult == MessageBoxResult.Yes)
                {
                    System.Exception deleteException = null;
                    try
                    {
                        // The tree's file watcher is stopped before the folder is removed.
                        menuTreeView.StopFileWatcher();
                        // Recursive delete takes all files and subfolders of the entry; a failure
                        // partway through can leave part of it already removed.
                        System.IO.Directory.Delete(this.SelectedPath, true);
                    }
                    catch (System.Exception exception)
                    {
                        deleteException = exception;
                        // Failures are only reported with their message; nothing is retried or
                        // undone.
                        System.Windows.MessageBox.Show(Window.GetWindow(this), deleteException.Message,
                                                           manager.GetString("Exception"),
                                                           MessageBoxButton.OK,
                                                           MessageBoxImage.Error);
                    }
                }

            }
        }

        /// <summary>
        /// Hinzufügen einer Datei
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAddItem_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Adds content to the folder shown in the shell list, which is not read from
            // SelectedPath. The TemplateEntry chosen in AddItemDialog picks the route: a file copy
            // for four kinds, a URL file for Presentation, a copied fixed file for Pdf, or a
            // plugin parameter file for Html.
            if (string.IsNullOrEmpty(this.shellView.ShellListView.Path)) return;

            AddItemDialog addItemDialog = new AddItemDialog();
            addItemDialog.Owner = Window.GetWindow(this);
            bool? wizardResult = addItemDialog.ShowDialog();
            if (wizardResult == true)
            {
                // Precondition: a confirmed dialog has a TemplateEntry selected in
                // lbTypeSelection, otherwise the cast gives null and reading Type throws.
                ContentKind contentKind = (addItemDialog.lbTypeSelection.SelectedItem as TemplateEntry).Type;

                // Lazily lists the folder's current files; used only to see whether it already
                // holds content.
                IEnumerable<string> availableFiles = System.IO.Directory.EnumerateFiles(this.shellView.ShellListView.Path, "*.*");

                // Both lists are plain strings searched with string.Contains, so an extension
                // counts as valid when it appears anywhere inside the pooled text.
                string validExtensions = PluginSupport.StringPool.ReadString(3732);
                string validImageExtensions = PluginSupport.StringPool.ReadString(3994);

                bool availableFileFound = false;
                if (contentKind == ContentKind.Unknown)
                {
                    // Unknown is checked against the image list and every other kind against the
                    // general list; files whose lower-cased name equals either of two pooled names
                    // are not counted.
                    availableFileFound = availableFiles.Where(file => validImageExtensions.Contains(System.IO.Path.GetExtension(file)) &&
                                                                      System.IO.Path.GetFileName(file).ToLower() != PluginSupport.StringPool.ReadString(2086) &&
                                                                      System.IO.Path.GetFileName(file).ToLower() != PluginSupport.StringPool.ReadString(2105)).Any();
                }
                else
                {
                    availableFileFound = availableFiles.Where(file => validExtensions.Contains(System.IO.Path.GetExtension(file)) &&
                                                                      System.IO.Path.GetFileName(file).ToLower() != PluginSupport.StringPool.ReadString(2086) &&
                                                                      System.IO.Path.GetFileName(file).ToLower() != PluginSupport.StringPool.ReadString(2105)).Any();
                }

                // An existing content file blocks any addition; the message offers OK and Cancel,
                // but its result is not read.
                if (availableFileFound)
                {
                    System.Windows.MessageBox.Show(Window.GetWindow(this), manager.GetString("FilesInFolder"),
                                                   manager.GetString("Info"),
                                                   MessageBoxButton.OKCancel,
                                                   MessageBoxImage.Information);
                }
                else if (contentKind == ContentKind.Xps ||
                         contentKind == ContentKind.Unknown ||
                         contentKind == ContentKind.Spreadsheet ||
                         contentKind == ContentKind.Document)
                {
                    // These four kinds go through an open-file dialog, each with its own
                    // remembered folder and filter.
                    string filter = string.Empty;
                    string lastFolder = string.Empty;

                    // Mapping as coded: Unknown uses the image folder, Document the video folder,
                    // Spreadsheet the XPS folder and Xps the HTML folder, each with the matching
                    // filter.
                    switch (contentKind)
                    {
                        case ContentKind.Unknown:
                            lastFolder = Properties.Settings.Default.LastUsedImageFolder;
                            // The pooled format string receives the localized type label and a
                            // second localized text whose key is itself pooled.
                            filter = string.Format(PluginSupport.StringPool.ReadString(4276), manager.GetString("ImageFile"), manager.GetString(PluginSupport.StringPool.ReadString(4376)));
                            break;
                        case ContentKind.Document:
                            lastFolder = Properties.Settings.Default.LastUsedVideoFolder;
                            filter = string.Format(PluginSupport.StringPool.ReadString(4399), manager.GetString("VideoFile"), manager.GetString(PluginSupport.StringPool.ReadString(4376)));
                            break;
                        case ContentKind.Spreadsheet:
                            lastFolder = Properties.Settings.Default.LastUsedXPSFolder;
                            filter = string.Format(PluginSupport.StringPool.ReadString(4558), manager.GetString("XPSFileAlt"), manager.GetString(PluginSupport.StringPool.ReadString(4376)));
                            break;
                        case ContentKind.Xps:
                            lastFolder = Properties.Settings.Default.LastUsedHTMLFolder;
                            filter = string.Format(PluginSupport.StringPool.ReadString(4616), manager.GetString("WebFile"), manager.GetString(PluginSupport.StringPool.ReadString(4376)));
                            break;
                        default:
                            break;
                    }

                    Microsoft.Win32.OpenFileDialog fileDialog = new Microsoft.Win32.OpenFileDialog();
                    // Several files can be picked and are copied in one operation.
                    fileDialog.Multiselect = true;
                    fileDialog.Filter = filter;

                    // A remembered folder that no longer exists is skipped, so the dialog opens at
                    // its default location.
                    if (!string.IsNullOrEmpty(lastFolder) && System.IO.Directory.Exists(lastFolder))
                    {
                        fileDialog.InitialDirectory = lastFolder;
                    }
                    if (fileDialog.ShowDialog() == true)
                    {
                        // The folder of the first picked file becomes the remembered folder for
                        // this kind in Properties.Settings.Default.
                        if (fileDialog.FileNames.Length > 0)
                        {
                            switch (contentKind)
                            {
                                case ContentKind.Unknown:
                                    Properties.Settings.Default.LastUsedImageFolder = System.IO.Path.GetDirectoryName(fileDialog.FileNames[0]);
                                    break;
                                case ContentKind.Document:
                                    Properties.Settings.Default.LastUsedVideoFolder = System.IO.Path.GetDirectoryName(fileDialog.FileNames[0]);
                                    break;
                                case ContentKind.Spreadsheet:
                                    Properties.Settings.Default.LastUsedXPSFolder = System.IO.Path.GetDirectoryName(fileDialog.FileNames[0]);
                                    break;
                                case ContentKind.Xps:
                                    Properties.Settings.Default.LastUsedHTMLFolder = System.IO.Path.GetDirectoryName(fileDialog.FileNames[0]);
                                    break;
                                default:
                                    break;
                            }
                        }

                        // Each chosen file keeps its name in the folder shown in the shell list,
                        // with Sources[i] paired with Targets[i]. Two files with the same name from
                        // different folders map to the same target.
                        string[] newFilenames = new string[fileDialog.FileNames.Length];
                        for (int i = 0; i < newFilenames.Length; i++)
                        {
                            newFilenames[i] = System.IO.Path.Combine(this.shellView.ShellListView.Path, System.IO.Path.GetFileName(fileDialog.FileNames[i]));
                        }

                        try
                        {
                            // One ServiceDescriptor carries all source and target pairs, the owner
                            // window handle and Standard access; TryPerform runs the copy, and any
                            // exception is shown as a message.
                            ServiceDescriptor shellOperation = new ServiceDescriptor();
                            shellOperation.Sources = fileDialog.FileNames;
                            shellOperation.Targets = newFilenames;
                            shellOperation.Handle = new System.Windows.Interop.WindowInteropHelper(Window.GetWindow(this)).Handle;
                            shellOperation.Access = ServiceDescriptor.AccessLevel.Standard;
                            shellOperation.TryPerform();
                        }
                        catch (System.Exception exception)
                        {
                            System.Windows.MessageBox.Show(Window.GetWindow(this), exception.Message,
                                                           manager.GetString("Exception"),
                                                           MessageBoxButton.OK,
                                                           MessageBoxImage.Error);
                        }


                    }
                }
                else if (contentKind == ContentKind.Presentation)
                {
                    // Presentation asks for a URL instead of a file; false is passed where the
                    // edit path passes true.
                    UrlEntryDialog urlDialog = new UrlEntryDialog(false);
                    urlDialog.Owner = Window.GetWindow(this);
                    bool? urlDialogResult = urlDialog.ShowDialog();
                    if (urlDialogResult == true)
                    {
                        // The URL is saved under a fixed file name in the folder shown in the
                        // shell list.
                        urlDialog.SaveUrlToFile(System.IO.Path.Combine(this.shellView.ShellListView.Path, PluginSupport.StringPool.ReadString(4712)));
                    }
                }
                else if (contentKind == ContentKind.Pdf)
                {
                    try
                    {
                        // The source is a fixed pooled name under the common application data
                        // folder; it is copied, not moved.
                        string sourceName = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), PluginSupport.StringPool.ReadString(4735));

                        // A missing source only shows a warning with the Query caption; nothing is
                        // copied.
                        if (!System.IO.File.Exists(sourceName))
                        {
                            System.Windows.MessageBox.Show(Window.GetWindow(this), manager.GetString("ModVariablesFileNotFound"),
                                                           manager.GetString("Query"),
                                                           MessageBoxButton.OK,
                                                           MessageBoxImage.Warning);
                        }
                        else
                        {

                            // Single-pair copy at Standard access with this window as owner,
                            // handled the same way as the file copy above.
                            ServiceDescriptor variablesShellOperation = new ServiceDescriptor();
                            variablesShellOperation.Sources = new string[] { sourceName };
                            // The target is a fixed name in the folder shown in the shell list.
                            variablesShellOperation.Targets = new string[] { System.IO.Path.Combine(this.shellView.ShellListView.Path, PluginSupport.StringPool.ReadString(4865)) };
                            variablesShellOperation.Handle = new System.Windows.Interop.WindowInteropHelper(Window.GetWindow(this)).Handle;
                            variablesShellOperation.Access = ServiceDescriptor.AccessLevel.Standard;
                            variablesShellOperation.TryPerform();
                        }
                    }
                    catch (System.Exception exception)
                    {
                        System.Windows.MessageBox.Show(Window.GetWindow(this), exception.Message,
                                                       manager.GetString("Exception"),
                                                       MessageBoxButton.OK,
                                                       MessageBoxImage.Error);
                    }
                }
                else if (contentKind == ContentKind.Html)
                {
                    // Html picks a plugin and writes its parameter text as the file's content.
                    EditPluginDialog pluginSettingsDialog = new EditPluginDialog(false);
                    pluginSettingsDialog.Owner = Window.GetWindow(this);
                    bool? pluginPickerResult = pluginSettingsDialog.ShowPluginPicker();
                    // The picker result and both the plugin and its info must be set; otherwise
                    // nothing is written.
                    if (pluginPickerResult == true && pluginSettingsDialog.CurrentPlugin != null && pluginSettingsDialog.CurrentPluginInfo != null)
                    {
                        // The file is named after the chosen plugin, with the extension that the
                        // presenters read. WriteAllText replaces an existing file of the same name.
                        string newPath = System.IO.Path.Combine(this.shellView.ShellListView.Path, string.Format("{0}.fpi", pluginSettingsDialog.CurrentPluginInfo.Name));
                        System.IO.File.WriteAllText(newPath, pluginSettingsDialog.CurrentPlugin.Parameters);
                    }
                }
            }
            
        }


        /// <summary>
        /// Löschen der ausgewählten Dateien
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDeleteItem_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Full paths are built from the shell list's Path and each selected name. They are
            // removed in one shell operation with High access and this window as owner.
            if (this.shellView.ShellListView.SelectedFiles != null)
            {
                string[] filenames = new string[this.shellView.ShellListView.SelectedFiles.Count];
                for (int i = 0; i < filenames.Length; i++)
                {
                    filenames[i] = System.IO.Path.Combine(this.shellView.ShellListView.Path, this.shellView.ShellListView.SelectedFiles[i]);
                }
                try
                {
                    ServiceDescriptor shellOperation = new ServiceDescriptor();
                    shellOperation.Sources = filenames;
                    shellOperation.Handle = new System.Windows.Interop.WindowInteropHelper(Window.GetWindow(this)).Handle;
                    shellOperation.Access = ServiceDescriptor.AccessLevel.High;
                    shellOperation.TryPerform();
                }
                catch (System.Exception exception)
                {
                    System.Windows.MessageBox.Show(Window.GetWindow(this), exception.Message,
                                                   manager.GetString("Exception"),
                                                   MessageBoxButton.OK,
                                                   MessageBoxImage.Error);
                }
            }
        }

        /// <summary>
        /// Bearbeiten eines Untermenüs
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnEditMenuItem_Click(object sender, System.Windows.RoutedEventArgs e)
        {

            // Entries are edited as Text by default, the root as Image and direct children of the
            // language folder as Video; the language folder itself returns without a dialog.
            ViewKind itemType = ViewKind.Text;

            if (!string.IsNullOrEmpty(this.SelectedPath))
            {
                string path = this.SelectedPath;
                if (path == this.RootPath)
                {
                    itemType = ViewKind.Image;
                }
                else
                {
                    // Normalized the same way as RootPath, so the string comparisons below compare
                    // full paths.
                    string languagePath = System.IO.Path.Combine(this.RootPath, branolix.m.UI.MenuItem.LANG_PATH);

                    languagePath = System.IO.Path.GetFullPath(languagePath);

                    if (path == languagePath)
                    {
                        return;
                    }

                    // Checks the entry's parent: for example, root\LANG_PATH\en gives Video, while
                    // root\LANG_PATH\en\sub stays Text.
                    if (System.IO.Directory.GetParent(path).FullName == languagePath)
                    {
                        itemType = ViewKind.Video;
                    }
                }
                branolix.m.UI.MenuItem currentSelectedItem = branolix.m.UI.MenuItem.GetItem(path, this.RootPath);
                // An unresolvable entry ends the action silently, as in the add handler.
                if (currentSelectedItem == null) return;

                string itemName = currentSelectedItem.Name;
                ItemEditDialog managementDialog = new ItemEditDialog(currentSelectedItem.BackgroundColor, 
                                                                     itemType,
                                                                     true,
                                                                     itemName,
                                                                     path,
                                                                     currentSelectedItem.HasCustomColor);
                managementDialog.Owner = Window.GetWindow(this);
                // Here the dialog gets the entry's parent folder as RootPath, while the add
                // handler gives it the folder the new entry goes into.
                managementDialog.RootPath = System.IO.Directory.GetParent(path).FullName;

                // The dialog result is not read, and no RefreshItemsNames call follows here.
                managementDialog.ShowDialog();
            }
        }

        /// <summary>
        /// Verschieben eines Untermenüs nach oben
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnMoveMenuItemUp_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Moves an entry up by swapping index strings with its previous sibling. If the parent
            // folder's names carry no index yet, AddIndexToItems adds them and the entry at the
            // saved position is selected again. The root, the language folder and swaps with the
            // language folder are refused.
            if (!string.IsNullOrEmpty(this.SelectedPath) && this.menuTreeView.treeView.SelectedItem is branolix.m.UI.MenuItem)
            {
                if (this.SelectedPath == this.RootPath) return;

                string path = System.IO.Path.Combine(this.RootPath, branolix.m.UI.MenuItem.LANG_PATH);
                path = System.IO.Path.GetFullPath(path);

                if (this.SelectedPath == path) return;
                

                string currentSelectionPath = this.SelectedPath;

                branolix.m.UI.MenuItem selectedItem = this.menuTreeView.treeView.SelectedItem as branolix.m.UI.MenuItem;
                branolix.m.UI.MenuItem parentItem = selectedItem.Parent;

                // IsIndexUsed tells whether names in the parent folder already carry index
                // strings; if they do, they are only renumbered.
                bool isIndexUsed = branolix.m.UI.MenuItem.IsIndexUsed(System.IO.Path.GetDirectoryName(currentSelectionPath));

                if (isIndexUsed)
                {
                    branolix.m.UI.MenuItem.RefreshItemsNames(System.IO.Path.GetDirectoryName(currentSelectionPath));
                }
                else if (parentItem != null)
                {
                    // The position is saved before AddIndexToItems, so the entry at the same place
                    // can be selected again afterwards.
                    int selectionIndex = parentItem.SubItems.IndexOf(selectedItem);


                    branolix.m.UI.MenuItem.AddIndexToItems(System.IO.Path.GetDirectoryName(currentSelectionPath));
                    // A 10 ms sleep plus an empty Background-priority Invoke, done 100 times,
                    // gives about one second in which every queued dispatcher item of higher
                    // priority runs before SubItems is read again.
                    for (int i = 0; i < 100; i++ )
                    {
                        System.Threading.Thread.Sleep(10);
                        System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new Action(delegate { }));
                    }

                    // Assumes SubItems still has an entry at selectionIndex after the renaming.
                    branolix.m.UI.MenuItem itemToSelect = parentItem.SubItems[selectionIndex] as branolix.m.UI.MenuItem;
                    itemToSelect.IsSelected = true;
                      
                }

                // get the index as it is right now

                selectedItem = this.menuTreeView.treeView.SelectedItem as branolix.m.UI.MenuItem;
                // Read again because the steps above can change which object the tree has
                // selected.
                parentItem = selectedItem.Parent;

                if (parentItem != null)
                {
                    // Previous sibling: an entry at position 3 swaps with position 2, while at
                    // position 0 the index is -1 and nothing happens.
                    int index = parentItem.SubItems.IndexOf(selectedItem) - 1;

                    if (index >= 0)
                    {
                        branolix.m.UI.MenuItem previousItem = parentItem.SubItems[index] as branolix.m.UI.MenuItem;

                        // The language folder never takes part in a swap.
                        if (previousItem.FolderPath == path) return;

                        try
                        {
                            // The selected folder takes the previous entry's index string, then
                            // the previous entry takes the selected one's. The first Rename
                            // returns the new path, which becomes the selection; if the second
                            // call throws, the first rename stays applied.
                            string newSelectedItem = branolix.m.UI.MenuItem.Rename(selectedItem.FolderPath, previousItem.IndexString, null, null);
                            branolix.m.UI.MenuItem.Rename(previousItem.FolderPath, selectedItem.IndexString, null, null);
                            this.SelectedPath = newSelectedItem;
                        }
                        catch (System.Exception exception)
                        {
                            System.Windows.MessageBox.Show(Window.GetWindow(this), exception.Message,
                                                          manager.GetString("Exception"),
                                                          MessageBoxButton.OK,
                                                          MessageBoxImage.Error);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Verschieben eines Untermenüs nach unten
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnMoveMenuItemDown_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Mirrors btnMoveMenuItemUp_Click with the next sibling: same guards, same index
            // preparation and the same two-step rename.
            if (!string.IsNullOrEmpty(this.SelectedPath) && this.menuTreeView.treeView.SelectedItem is branolix.m.UI.MenuItem)
            {
                if (this.SelectedPath == this.RootPath) return;

                string path = System.IO.Path.Combine(this.RootPath, branolix.m.UI.MenuItem.LANG_PATH);
                path = System.IO.Path.GetFullPath(path);

                if (this.SelectedPath == path) return;

                string currentSelectionPath = this.SelectedPath;

                branolix.m.UI.MenuItem selectedItem = this.menuTreeView.treeView.SelectedItem as branolix.m.UI.MenuItem;
                branolix.m.UI.MenuItem parentItem = selectedItem.Parent;

                bool isIndexUsed = branolix.m.UI.MenuItem.IsIndexUsed(System.IO.Path.GetDirectoryName(currentSelectionPath));

                if (isIndexUsed)
                {
                    branolix.m.UI.MenuItem.RefreshItemsNames(System.IO.Path.GetDirectoryName(currentSelectionPath));
                }
                else if (parentItem != null)
                {
                    int selectionIndex = parentItem.SubItems.IndexOf(selectedItem);


                    branolix.m.UI.MenuItem.AddIndexToItems(System.IO.Path.GetDirectoryName(currentSelectionPath));
                    // Same roughly one-second dispatcher wait as in the move-up handler.
                    for (int i = 0; i < 100; i++)
                    {
                        System.Threading.Thread.Sleep(10);
                        System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new Action(delegate { }));
                    }

                    branolix.m.UI.MenuItem itemToSelect = parentItem.SubItems[selectionIndex] as branolix.m.UI.MenuItem;
                    itemToSelect.IsSelected = true;

                }

                // get the index as it is right now

                selectedItem = this.menuTreeView.treeView.SelectedItem as branolix.m.UI.MenuItem;
                parentItem = selectedItem.Parent;

                if (parentItem != null)
                {
                    // Next sibling: from position 2 of 5 the target is 3, while at the last
                    // position the index equals Count and nothing happens.
                    int index = parentItem.SubItems.IndexOf(selectedItem) + 1;

                    if (index < parentItem.SubItems.Count)
                    {
                        branolix.m.UI.MenuItem nextItem = parentItem.SubItems[index] as branolix.m.UI.MenuItem;

                        // As when moving up, no swap with the language folder.
                        if (nextItem.FolderPath == path) return;

                        try
                        {
                            // Same two renames as moving up, with the next entry's index string
                            // taken first.
                            string newSelectedItem = branolix.m.UI.MenuItem.Rename(selectedItem.FolderPath, nextItem.IndexString, null, null);
                            branolix.m.UI.MenuItem.Rename(nextItem.FolderPath, selectedItem.IndexString, null, null);
                            this.SelectedPath = newSelectedItem;
                        }
                        catch (System.Exception exception)
                        {
                            System.Windows.MessageBox.Show(Window.GetWindow(this), exception.Message,
                                                          manager.GetString("Exception"),
                                                          MessageBoxButton.OK,
                                                          MessageBoxImage.Error);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Auswahländerung im Menü-Baum
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuTreeView_SelectedPathChanged(object sender, System.EventArgs e)
        {
            // Keeps the file list on the selected folder, then sets the buttons by where the
            // selection sits: root, language folder, language entry, IGNORE_PATH folder or
            // ordinary entry.
            this.shellView.NavigateTo(this.SelectedPath);
            branolix.m.UI.MenuItem item = this.menuTreeView.treeView.SelectedItem as branolix.m.UI.MenuItem;
            
            if (item != null)
            {
                this.SelectedItemLabel.Text = item.Name;
            }

            if (this.SelectedPath == this.RootPath)
            {
                // Root: it cannot be deleted or moved, but it can be edited and can take submenus
                // and files.
                this.DeleteMenuItemButton.IsEnabled = this.MoveMenuItemDownButton.IsEnabled = this.MoveMenuItemUpButton.IsEnabled = false;
                this.EditMenuItemButton.IsEnabled = this.AddMenuItemButton.IsEnabled = true;
                this.AddItemButton.IsEnabled = this.EditItemButton.IsEnabled = true;
            }
            else if (this.SelectedPath == System.IO.Path.Combine(this.RootPath, branolix.m.UI.MenuItem.LANG_PATH))
            {
                // Language folder, compared with a plain Combine of RootPath and LANG_PATH without
                // GetFullPath: only delete and add submenu remain.
                this.EditMenuItemButton.IsEnabled = this.MoveMenuItemUpButton.IsEnabled = this.MoveMenuItemDownButton.IsEnabled = false;
                this.DeleteMenuItemButton.IsEnabled = this.AddMenuItemButton.IsEnabled = true;
                this.AddItemButton.IsEnabled = this.EditItemButton.IsEnabled = false;
            }
            else if (System.IO.Directory.GetParent(this.SelectedPath).FullName == System.IO.Path.Combine(this.RootPath, branolix.m.UI.MenuItem.LANG_PATH))
            {
                // Direct children of the language folder take all menu actions but no files.
                this.AddMenuItemButton.IsEnabled = this.EditMenuItemButton.IsEnabled = this.DeleteMenuItemButton.IsEnabled = this.MoveMenuItemDownButton.IsEnabled = this.MoveMenuItemUpButton.IsEnabled = true;
                this.AddItemButton.IsEnabled = this.EditItemButton.IsEnabled = false;
            }
            else if (System.IO.Path.GetFileName(this.SelectedPath).ToLower() == branolix.m.UI.MenuItem.IGNORE_PATH)
            {
                // A folder whose lower-cased name equals IGNORE_PATH can only be deleted.
                this.MoveMenuItemUpButton.IsEnabled = this.MoveMenuItemDownButton.IsEnabled = this.EditMenuItemButton.IsEnabled = this.AddMenuItemButton.IsEnabled = false;
                this.DeleteMenuItemButton.IsEnabled = true;
                this.AddItemButton.IsEnabled = this.EditItemButton.IsEnabled = false;
            }
            else
            {
                // Ordinary entry: everything is on. The edit-file button is enabled whatever file
                // is selected, until ShellListView_SelectedIndexChanged narrows it on the next
                // file selection change.
                this.AddMenuItemButton.IsEnabled = this.EditMenuItemButton.IsEnabled = this.DeleteMenuItemButton.IsEnabled = this.MoveMenuItemDownButton.IsEnabled = this.MoveMenuItemUpButton.IsEnabled = true;
                this.AddItemButton.IsEnabled = this.EditItemButton.IsEnabled = true;
            }
        }

        /// <summary>
        /// Doppelklick auf einen Untermenüeintrag
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuTreeView_ItemDoubleClicked(object sender, System.EventArgs e)
        {
            // Editing runs as if the button were pressed; that handler reads neither sender nor
            // args, so null is passed.
            this.btnEditMenuItem_Click(null, null);
        }

        /// <summary>
        ///     Bearbeiten einer Datei
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnEditItem_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Edits one selected file by extension. The first pooled extension opens the plugin
            // picker with the file's parameters, and the other two open the URL dialog. The path
            // is built from SelectedPath, while btnAddItem_Click uses the shell list's Path.
            if (this.shellView.ShellListView.SelectedFiles != null  &&
                this.shellView.ShellListView.SelectedFiles.Count == 1)
            {

                string currentFile = System.IO.Path.Combine(this.SelectedPath, this.shellView.ShellListView.SelectedFiles[0]);
                string currentFileType = System.IO.Path.GetExtension(currentFile);

                if (currentFileType != null)
                {
                    try
                    {
                        if (currentFileType.ToLower() == PluginSupport.StringPool.ReadString(3590))
                        {
                            EditPluginDialog pluginSettingsDialog = new EditPluginDialog(true);
                            pluginSettingsDialog.Parameters = System.IO.File.ReadAllText(currentFile);
                            // The plugin is preselected by the file name without its extension,
                            // matching how the Html branch of btnAddItem_Click names its files.
                            pluginSettingsDialog.SelectedPlugin = System.IO.Path.GetFileNameWithoutExtension(this.shellView.ShellListView.SelectedFiles[0]);
                            pluginSettingsDialog.Owner = Window.GetWindow(this);

                            bool? pluginSettingsDialogResult = pluginSettingsDialog.ShowPluginPicker();

                            if (pluginSettingsDialogResult == true && pluginSettingsDialog.CurrentPlugin != null && pluginSettingsDialog.CurrentPluginInfo != null)
                            {
                                // The new parameters overwrite the same file; choosing another
                                // plugin in the picker keeps the old file name.
                                System.IO.File.WriteAllText(currentFile, pluginSettingsDialog.CurrentPlugin.Parameters);
                            }
                        }
                        else if (currentFileType.ToLower() == PluginSupport.StringPool.ReadString(3599) ||
                            currentFileType.ToLower() == PluginSupport.StringPool.ReadString(3608))
                        {
                            UrlEntryDialog editFile = new UrlEntryDialog(true);
                            editFile.Owner = Window.GetWindow(this);
                            // The dialog is filled from the file before it is shown; a confirmed
                            // dialog writes back to the same path.
                            editFile.LoadUrlFromFile(currentFile);

                            bool? wizardResult = editFile.ShowDialog();
                            if (wizardResult == true)
                            {
                                editFile.SaveUrlToFile(currentFile);
                            }
                        }
                    }
                    catch (System.Exception exception)
                    {
                        System.Windows.MessageBox.Show(Window.GetWindow(this), exception.Message,
                                                       manager.GetString("Exception"),
                                                       MessageBoxButton.OK,
                                                       MessageBoxImage.Error);
                    }

                }
                
            }
        }

        /// <summary>
        /// Empty: nothing is prepared when processing begins.
        /// </summary>
        public void Begin()
        {
        }

        /// <summary>
        /// Stops the tree's directory watcher and points the shell list at a special folder, away
        /// from the menu folders; it is skipped when menuTreeView is null.
        /// </summary>
        public void Finish()
        {
            if (this.menuTreeView != null)
            {
                this.menuTreeView.StopDirectoryWatcher();
                this.shellView.ShellListView.SpecialFolder = ShellFolder.DESKTOP_INTERNET_EXPLORER;
            }
        }

        /// <summary>
        /// Tree item events reuse the matching button handlers, which ignore sender and args.
        /// </summary>
        private void menuTreeView_ItemAdd(object sender, EventArgs e)
        {
            this.btnAddMenuItem_Click(null, null);
        }

        /// <summary>
        /// Runs the same confirm-and-delete path as the delete button, with all its guards.
        /// </summary>
        private void menuTreeView_ItemDelete(object sender, EventArgs e)
        {
            this.btnDeleteMenuItem_Click(null, null);
        }

        /// <summary>
        /// Same as the edit button and as a double-click on a tree entry.
        /// </summary>
        private void menuTreeView_ItemEdit(object sender, EventArgs e)
        {
            this.btnEditMenuItem_Click(null, null);
        }
    }
}
