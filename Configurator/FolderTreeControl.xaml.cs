/*
 * Shows a folder tree under a chosen root directory and keeps it in step with the disk. Setting
 * RootPath loads the root and its direct subfolders, gives each folder that has subfolders a
 * shared placeholder child, and starts two FileSystemWatchers. Expanding a node swaps its
 * placeholder for the real subfolders. Watcher events arrive off the UI thread, so each handler
 * finds the affected parent among the loaded nodes and rebuilds that parent's child list, sorted
 * by path, on the dispatcher. Selection, double clicks and context-menu commands are passed to the
 * host as events, and the context menu enables its entries according to the selected folder.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using MenuItem = branolix.m.UI.MenuItem;

namespace App.Dialogs {
public partial class FolderTreeControl : UserControl {
    /// <summary>
    /// Shared sentinel child for any folder node whose subfolders are not loaded yet. It gives the
    /// node an expander, and treeView_Expanded recognises it by reference, so every lazy node must
    /// hold this very instance.
    /// </summary>
    private MenuItem placeholderItem;
    private ResourceManager resources;
    public FileSystemWatcher DirectoryWatcher;
    public FileSystemWatcher FileWatcher;
    private string rootPath;
    private string selectedPath;
    /// <summary>
    /// Taken by the three directory-watcher handlers so their lookups and tree edits run one event
    /// at a time.
    /// </summary>
    private object syncRoot = new object();

    public FolderTreeControl() {
        this.InitializeComponent();
        this.resources = new ResourceManager("Configurator.Menus.Languages", this.GetType().Assembly);
        this.placeholderItem = new MenuItem() {
            Name = this.resources.GetString("Remove"),
            Tag = "remove"
        };
        this.MenuItems = new ObservableCollection<MenuItem>();
        // The tree binds to MenuItems, and the watcher handlers treat MenuItems[0] as the single
        // root node that LoadRootFolder puts there.
        this.treeView.ItemsSource = this.MenuItems;
    }

    public string RootPath {
        get {
            return this.rootPath;
        }
        set {
            // Setting the current value, or a folder that does not exist, is ignored, and the tree
            // and running watchers stay as they were.
            if (value == this.rootPath || !Directory.Exists(value)) {
                return;
            }
            this.rootPath = value;
            // The tree is loaded before the watchers start, so watcher events can only arrive once
            // MenuItems holds a root to search. StopDirectoryWatcher also stops the old file
            // watcher, so both old watchers are disposed before new ones replace them.
            this.LoadRootFolder(this.rootPath);
            this.StopDirectoryWatcher();
            this.DirectoryWatcher = new FileSystemWatcher();
            this.DirectoryWatcher.Path = this.rootPath;
            // Only folder-name changes reach the directory handlers, which add, rename or remove
            // whole nodes.
            this.DirectoryWatcher.NotifyFilter = NotifyFilters.DirectoryName;
            this.DirectoryWatcher.IncludeSubdirectories = true;
            this.DirectoryWatcher.Renamed += new RenamedEventHandler(this.dirWatcher_Renamed);
            this.DirectoryWatcher.Created += new FileSystemEventHandler(this.dirWatcher_Created);
            this.DirectoryWatcher.Deleted += new FileSystemEventHandler(this.dirWatcher_Deleted);
            this.DirectoryWatcher.EnableRaisingEvents = true;
            this.FileWatcher = new FileSystemWatcher();
            this.FileWatcher.Path = this.rootPath;
            // This watcher keeps the default notify filter and sees every name; RefreshFolderOf
            // drops all events except those for the two folder metadata files.
            this.FileWatcher.Filter = "*";
            this.FileWatcher.IncludeSubdirectories = true;
            this.FileWatcher.Changed += new FileSystemEventHandler(this.fileWatcher_Changed);
            this.FileWatcher.Created += new FileSystemEventHandler(this.fileWatcher_Created);
            this.FileWatcher.Deleted += new FileSystemEventHandler(this.fileWatcher_Deleted);
            this.FileWatcher.Renamed += new RenamedEventHandler(this.fileWatcher_Renamed);
            this.FileWatcher.EnableRaisingEvents = true;
        }
    }

    public string SelectedPath {
        get {
            return this.selectedPath;
        }
        set {
            // SelectedPathChanged fires only on a real change, so reselecting the same folder
            // raises nothing.
            if (value == this.selectedPath) {
                return;
            }
            this.selectedPath = value;
            EventHandler handler = this.SelectedPathChanged;
            if (handler != null) {
                handler(this, new EventArgs());
            }
        }
    }

    public event EventHandler SelectedPathChanged;

    public event EventHandler ItemDoubleClicked;

    public event EventHandler ItemAdd;

    public event EventHandler ItemEdit;

    public event EventHandler ItemDelete;

    public ObservableCollection<MenuItem> MenuItems { get; set; }

    private void dirWatcher_Deleted(object sender, FileSystemEventArgs e) {
        lock (this.syncRoot) {
            // With no root loaded there is nothing to search.
            if (this.MenuItems.Count <= 0) {
                return;
            }
            // Only items already loaded are searched. Folders under a node that still holds the
            // placeholder are not in the tree, so events for them are ignored and picked up by the
            // next expand. The root has no Parent and is never removed here.
            // Watcher events arrive on worker threads, and the bound collections must be read
            // and changed on the UI thread. Invoke waits until the work is done, so the lock
            // covers the tree update as well as the lookup.
            MenuItem itemToRemove = Application.Current.Dispatcher.Invoke(() => MenuItemExtensions.Flatten(this.MenuItems[0]).Where(item => item.FolderPath == e.FullPath).FirstOrDefault());
            if (itemToRemove != null && itemToRemove.Parent != null) {
                Application.Current.Dispatcher.Invoke(new Action(() => itemToRemove.Parent.SubItems.Remove(itemToRemove)));
            }
        }
    }

    private void dirWatcher_Created(object sender, FileSystemEventArgs e) {
        lock (this.syncRoot) {
            if (this.MenuItems.Count <= 0) {
                return;
            }
            // The node to update is the parent of the new folder. For example, creating Root\A\New
            // looks up the node whose FolderPath is Root\A; if A is still collapsed with its
            // placeholder, no node matches and the event is dropped. GetParent returns null for a
            // drive root.
            DirectoryInfo parentDirectory = Directory.GetParent(e.FullPath);
            if (parentDirectory == null) {
                return;
            }
            MenuItem parentItem = Application.Current.Dispatcher.Invoke(() => MenuItemExtensions.Flatten(this.MenuItems[0]).Where(item => item.FolderPath == parentDirectory.FullName).FirstOrDefault());
            if (parentItem != null) {
                // AddCreatedItem edits the bound collections, so it also runs on the UI thread,
                // while the lock is still held.
                Application.Current.Dispatcher.Invoke(new Action(() => this.AddCreatedItem(parentItem, e)));
            }
        }
    }

    /// <summary>
    /// A rename is looked up by the parent of the new path; the old node, if loaded, is replaced in
    /// AddRenamedItem.
    /// </summary>
    public void dirWatcher_Renamed(object sender, RenamedEventArgs e) {
        lock (this.syncRoot) {
            if (this.MenuItems.Count <= 0) {
                return;
            }
            DirectoryInfo parentDirectory = Directory.GetParent(e.FullPath);
            if (parentDirectory == null) {
                return;
            }
            MenuItem parentItem = Application.Current.Dispatcher.Invoke(() => MenuItemExtensions.Flatten(this.MenuItems[0]).Where(item => item.FolderPath == parentDirectory.FullName).FirstOrDefault());
            if (parentItem != null) {
                Application.Current.Dispatcher.Invoke(new Action(() => this.AddRenamedItem(parentItem, e)));
            }
        }
    }

    private void fileWatcher_Changed(object sender, FileSystemEventArgs e) {
        if (e.ChangeType == WatcherChangeTypes.Changed) {
            this.RefreshFolderOf(e.FullPath);
        }
    }

    private void fileWatcher_Renamed(object sender, RenamedEventArgs e) {
        // A metadata file renamed to another name changes its folder too.
        this.RefreshFolderOf(e.FullPath);
        this.RefreshFolderOf(e.OldFullPath);
    }

    private void fileWatcher_Deleted(object sender, FileSystemEventArgs e) {
        this.RefreshFolderOf(e.FullPath);
    }

    private void fileWatcher_Created(object sender, FileSystemEventArgs e) {
        this.RefreshFolderOf(e.FullPath);
    }

    private void RefreshFolderOf(string changedPath) {
        string fileName = Path.GetFileName(changedPath).ToLower();
        // Only files named .directory or .content, in any letter case, cause a refresh; every
        // other file event ends here.
        if (fileName != ".directory" && fileName != ".content") {
            return;
        }
        if (this.MenuItems.Count <= 0) {
            return;
        }
        // The folder holding the file is rebuilt under its own parent. For example,
        // Root\A\B\.content gives folder Root\A\B and parent Root\A, so the node for A is looked
        // up and B is rebuilt beneath it. A metadata file directly in the root yields the root's
        // parent, which is not in the tree, so nothing happens.
        DirectoryInfo parentDirectory = Directory.GetParent(Path.GetDirectoryName(changedPath));
        if (parentDirectory == null) {
            return;
        }
        MenuItem parentItem = Application.Current.Dispatcher.Invoke(() => MenuItemExtensions.Flatten(this.MenuItems[0]).Where(item => item.FolderPath == parentDirectory.FullName).FirstOrDefault());
        if (parentItem != null) {
            Application.Current.Dispatcher.Invoke(new Action(() => this.AddChangedItem(parentItem, changedPath)));
        }
    }

    /// <summary>
    /// Builds a node for the created folder and inserts it among its siblings in path order. When
    /// GetItem returns null the folder is not shown.
    /// </summary>
    private void AddCreatedItem(MenuItem parentItem, FileSystemEventArgs args) {
        MenuItem newItem = MenuItem.GetItem(args.FullPath, this.rootPath);
        if (newItem == null) {
            return;
        }
        newItem.Parent = parentItem;
        List<MenuItem> items = parentItem.SubItems.ToList();
        // If the folder is already listed, for example because an expand loaded it first, the
        // child list is left untouched.
        if (items.Where(item => item.FolderPath == args.FullPath).Any()) {
            return;
        }
        parentItem.IsExpanded = true;
        items.Add(newItem);
        // Siblings share the parent's prefix, so sorting full paths sorts them by name. The bound
        // collection is then emptied and refilled in that order rather than edited in place.
        IOrderedEnumerable<MenuItem> orderedItems = items.OrderBy(item => item.FolderPath);
        parentItem.SubItems.Clear();
        foreach (MenuItem item in orderedItems) {
            parentItem.SubItems.Add(item);
        }
    }

    /// <summary>
    /// Replaces a renamed folder's node with a freshly built one. The new node gets the placeholder
    /// again when the folder has subfolders, so children loaded under the old node are read again
    /// on the next expand.
    /// </summary>
    private void AddRenamedItem(MenuItem parentItem, RenamedEventArgs args) {
        MenuItem newItem = MenuItem.GetItem(args.FullPath, this.rootPath);
        if (newItem == null) {
            return;
        }
        newItem.Parent = parentItem;
        IEnumerable<string> subDirectories = Directory.EnumerateDirectories(args.FullPath);
        if (subDirectories != null && subDirectories.Any()) {
            newItem.SubItems.Add(this.placeholderItem);
        }
        List<MenuItem> items = parentItem.SubItems.ToList();
        // If a child with the new path already exists, nothing is added or removed.
        if (items.Where(item => item.FolderPath == args.FullPath).Any()) {
            return;
        }
        items.Add(newItem);
        // The old node is searched across the whole loaded tree by its old path, then removed from
        // this parent's list; List.Remove leaves the list unchanged if the old node is not among
        // these children.
        MenuItem oldItem = MenuItemExtensions.Flatten(this.MenuItems[0]).Where(item => item.FolderPath == args.OldFullPath).FirstOrDefault();
        if (oldItem != null) {
            // Selection follows the rename: if the old node was the tree's selected item and still
            // marked selected, the new node is marked selected too.
            if (this.treeView.SelectedItem == oldItem && (this.treeView.SelectedItem as MenuItem).IsSelected) {
                newItem.IsSelected = true;
            }
            items.Remove(oldItem);
        }
        IOrderedEnumerable<MenuItem> orderedItems = items.OrderBy(item => item.FolderPath);
        parentItem.SubItems.Clear();
        foreach (MenuItem item in orderedItems) {
            parentItem.SubItems.Add(item);
        }
    }

    /// <summary>
    /// Rebuilds the node of the folder holding a changed metadata file so the node is built again
    /// from the folder's current state. There is no check for an existing child here: the new node
    /// is always added, and the existing one, found by the same path, is taken out.
    /// </summary>
    private void AddChangedItem(MenuItem parentItem, string changedPath) {
        string folderPath = Path.GetDirectoryName(changedPath);
        MenuItem newItem = MenuItem.GetItem(folderPath, this.rootPath);
        if (newItem == null) {
            return;
        }
        newItem.Parent = parentItem;
        IEnumerable<string> subDirectories = Directory.EnumerateDirectories(folderPath);
        if (subDirectories != null && subDirectories.Any()) {
            newItem.SubItems.Add(this.placeholderItem);
        }
        List<MenuItem> items = parentItem.SubItems.ToList();
        items.Add(newItem);
        MenuItem oldItem = MenuItemExtensions.Flatten(this.MenuItems[0]).Where(item => item.FolderPath == folderPath).FirstOrDefault();
        if (oldItem != null) {
            // As with renames, a selected folder stays selected after its node is replaced.
            if (this.treeView.SelectedItem == oldItem && (this.treeView.SelectedItem as MenuItem).IsSelected) {
                newItem.IsSelected = true;
            }
            items.Remove(oldItem);
        }
        IOrderedEnumerable<MenuItem> orderedItems = items.OrderBy(item => item.FolderPath);
        parentItem.SubItems.Clear();
        foreach (MenuItem item in orderedItems) {
            parentItem.SubItems.Add(item);
        }
    }

    /// <summary>
    /// Replaces the whole tree with a root node for folderPath and one node per direct subfolder,
    /// sorted by path, skipping folders GetItem rejects. Deeper levels are not read; a child with
    /// subfolders gets the placeholder instead. Any exception, such as an access error while
    /// enumerating, is shown in a message box; the enumeration is lazy and first runs after Clear,
    /// so such an error leaves the tree empty.
    /// </summary>
    private void LoadRootFolder(string folderPath) {
        try {
            if (!Directory.Exists(folderPath)) {
                return;
            }
            IOrderedEnumerable<string> directories = Directory.EnumerateDirectories(folderPath, "*", SearchOption.TopDirectoryOnly).OrderBy(directory => directory);
            this.MenuItems.Clear();
            MenuItem rootItem = new MenuItem() {
                FolderPath = folderPath,
                Name = Path.GetFileName(folderPath),
                BackgroundColor = Colors.Transparent,
                IsExpanded = true,
                IsSelected = true,
                Icon = new BitmapImage(new Uri("pack://application:,,,/FrontFace.Plugin;component/fileexplorer/resources/folder_closed.png"))
            };
            foreach (string directory in directories) {
                MenuItem item = MenuItem.GetItem(directory, this.rootPath);
                if (item == null) {
                    continue;
                }
                IEnumerable<string> subDirectories = Directory.EnumerateDirectories(directory);
                if (subDirectories != null && subDirectories.Any()) {
                    item.SubItems.Add(this.placeholderItem);
                }
                rootItem.SubItems.Add(item);
                item.Parent = rootItem;
            }
            // The root is added only after its children are in place, as the single element the
            // watcher handlers read as MenuItems[0].
            this.MenuItems.Add(rootItem);
        } catch (Exception ex) {
            MessageBox.Show(Window.GetWindow(this), ex.Message, this.resources.GetString("Error"), MessageBoxButton.OK, MessageBoxImage.Hand);
        }
    }

    /// <summary>
    /// Loads a node's subfolders the first time it is expanded. Expanded is a routed event, so
    /// OriginalSource is the TreeViewItem that opened, and its Header is the bound MenuItem.
    /// </summary>
    private void treeView_Expanded(object sender, RoutedEventArgs e) {
        TreeViewItem treeViewItem = (TreeViewItem)e.OriginalSource;
        if (!(treeViewItem.Header is MenuItem)) {
            return;
        }
        MenuItem expandedItem = treeViewItem.Header as MenuItem;
        // Only a node whose first child is the placeholder is loaded; a node already loaded is
        // left alone, so expanding it again does not read the disk.
        if (expandedItem.SubItems.FirstOrDefault() != this.placeholderItem) {
            return;
        }
        try {
            // A folder removed since it was listed keeps its placeholder and is not loaded.
            if (!Directory.Exists(expandedItem.FolderPath)) {
                return;
            }
            IOrderedEnumerable<string> directories = Directory.EnumerateDirectories(expandedItem.FolderPath, "*", SearchOption.TopDirectoryOnly).OrderBy(directory => directory);
            expandedItem.SubItems.Clear();
            // Each subfolder is handled as in LoadRootFolder: skipped when GetItem returns null,
            // given the placeholder when it has subfolders, and linked through Parent so watcher
            // events can find and edit its siblings.
            foreach (string directory in directories) {
                MenuItem item = MenuItem.GetItem(directory, this.rootPath);
                if (item == null) {
                    continue;
                }
                IEnumerable<string> subDirectories = Directory.EnumerateDirectories(directory);
                if (subDirectories != null && subDirectories.Any()) {
                    item.SubItems.Add(this.placeholderItem);
                }
                expandedItem.SubItems.Add(item);
                item.Parent = expandedItem;
            }
        } catch (Exception ex) {
            MessageBox.Show(Window.GetWindow(this), ex.Message, this.resources.GetString("Error"), MessageBoxButton.OK, MessageBoxImage.Hand);
        }
    }

    private void treeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e) {
        if (this.treeView.SelectedItem is MenuItem) {
            // Passing the folder path through SelectedPath raises SelectedPathChanged for the host
            // when the path differs.
            this.SelectedPath = (this.treeView.SelectedItem as MenuItem).FolderPath;
        }
    }

    private void onItemMouseDoubleClick(object sender, MouseButtonEventArgs e) {
        TreeViewItem treeViewItem = e.Source as TreeViewItem;
        // Ancestor TreeViewItems raise the same double click as the nested node that was hit; the
        // IsSelected test lets only the selected node raise ItemDoubleClicked.
        if (treeViewItem == null || !treeViewItem.IsSelected) {
            return;
        }
        EventHandler handler = this.ItemDoubleClicked;
        if (handler != null) {
            handler(this, new EventArgs());
        }
        e.Handled = true;
    }

    /// <summary>
    /// Raising is switched off and the handlers are unhooked before each watcher is disposed. The
    /// fields still refer to the disposed watchers afterwards, until RootPath assigns new ones.
    /// </summary>
    public void StopDirectoryWatcher() {
        if (this.DirectoryWatcher != null) {
            this.DirectoryWatcher.EnableRaisingEvents = false;
            this.DirectoryWatcher.Renamed -= new RenamedEventHandler(this.dirWatcher_Renamed);
            this.DirectoryWatcher.Created -= new FileSystemEventHandler(this.dirWatcher_Created);
            this.DirectoryWatcher.Deleted -= new FileSystemEventHandler(this.dirWatcher_Deleted);
            this.DirectoryWatcher.Dispose();
        }
        this.StopFileWatcher();
    }

    public void StopFileWatcher() {
        if (this.FileWatcher != null) {
            this.FileWatcher.EnableRaisingEvents = false;
            this.FileWatcher.Changed -= new FileSystemEventHandler(this.fileWatcher_Changed);
            this.FileWatcher.Created -= new FileSystemEventHandler(this.fileWatcher_Created);
            this.FileWatcher.Deleted -= new FileSystemEventHandler(this.fileWatcher_Deleted);
            this.FileWatcher.Renamed -= new RenamedEventHandler(this.fileWatcher_Renamed);
            this.FileWatcher.Dispose();
        }
    }

    /// <summary>
    /// Each command only raises its event with empty EventArgs, so listeners have to read the
    /// folder from the control itself, such as SelectedPath.
    /// </summary>
    private void menuItemAdd_Click(object sender, RoutedEventArgs e) {
        EventHandler handler = this.ItemAdd;
        if (handler != null) {
            handler(this, new EventArgs());
        }
    }

    private void menuItemEdit_Click(object sender, RoutedEventArgs e) {
        EventHandler handler = this.ItemEdit;
        if (handler != null) {
            handler(this, new EventArgs());
        }
    }

    private void menuItemDelete_Click(object sender, RoutedEventArgs e) {
        EventHandler handler = this.ItemDelete;
        if (handler != null) {
            handler(this, new EventArgs());
        }
    }

    private void menuItemOpenInExplorer_Click(object sender, RoutedEventArgs e) {
        try {
            // Process.Start with a folder path has the shell open it; any failure, including no
            // folder being selected, is shown in a message box rather than thrown.
            System.Diagnostics.Process.Start(this.SelectedPath);
        } catch (Exception ex) {
            MessageBox.Show(Window.GetWindow(this), ex.Message, this.resources.GetString("Error"), MessageBoxButton.OK, MessageBoxImage.Hand);
        }
    }

    /// <summary>
    /// Sets which commands are enabled each time the context menu opens. The root can take new
    /// items and be deleted but not edited; the folder at MenuItem.LANG_PATH under the root can be
    /// edited or deleted but not given new items; a folder whose lower-cased name equals
    /// MenuItem.IGNORE_PATH, at any depth, can only be edited; every other folder allows all three.
    /// The root test comes first, so it wins over the others.
    /// </summary>
    private void ContextMenu_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e) {
        // IsVisible also changes when the menu closes; only the change to visible is handled.
        if (!(bool)e.NewValue) {
            return;
        }
        ContextMenu contextMenu = sender as ContextMenu;
        if (contextMenu == null) {
            return;
        }
        if (this.SelectedPath == this.RootPath) {
            this.SetMenuItemEnabled(contextMenu, "editMenu", false);
            this.SetMenuItemEnabled(contextMenu, "addMenu", true);
            this.SetMenuItemEnabled(contextMenu, "deleteMenu", true);
        } else if (this.SelectedPath == Path.Combine(this.RootPath, MenuItem.LANG_PATH)) {
            this.SetMenuItemEnabled(contextMenu, "editMenu", true);
            this.SetMenuItemEnabled(contextMenu, "addMenu", false);
            this.SetMenuItemEnabled(contextMenu, "deleteMenu", true);
        } else if (Path.GetFileName(this.SelectedPath).ToLower() == MenuItem.IGNORE_PATH) {
            this.SetMenuItemEnabled(contextMenu, "editMenu", true);
            this.SetMenuItemEnabled(contextMenu, "addMenu", false);
            this.SetMenuItemEnabled(contextMenu, "deleteMenu", false);
        } else {
            this.SetMenuItemEnabled(contextMenu, "editMenu", true);
            this.SetMenuItemEnabled(contextMenu, "addMenu", true);
            this.SetMenuItemEnabled(contextMenu, "deleteMenu", true);
        }
    }

    /// <summary>
    /// A name not found in the menu is ignored.
    /// </summary>
    private void SetMenuItemEnabled(ContextMenu contextMenu, string name, bool enabled) {
        System.Windows.Controls.MenuItem menuItem = this.FindMenuItem(contextMenu, name);
        if (menuItem != null) {
            menuItem.IsEnabled = enabled;
        }
    }

    /// <summary>
    /// Depth-first search through nested menu items for the first whose Name matches; entries that
    /// are not menu items, such as separators, are skipped, and null means no match.
    /// </summary>
    private System.Windows.Controls.MenuItem FindMenuItem(System.Windows.Controls.MenuItem parent, string name) {
        for (int index = 0; index < parent.Items.Count; index++) {
            System.Windows.Controls.MenuItem item = parent.Items[index] as System.Windows.Controls.MenuItem;
            if (item == null) {
                continue;
            }
            if (item.Name == name) {
                return item;
            }
            if (item.Items.Count > 0) {
                System.Windows.Controls.MenuItem found = this.FindMenuItem(item, name);
                if (found != null) {
                    return found;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Entry point for a ContextMenu, which is not itself a MenuItem; it walks the top level the
    /// same way and hands each submenu to the other overload.
    /// </summary>
    private System.Windows.Controls.MenuItem FindMenuItem(ContextMenu parent, string name) {
        for (int index = 0; index < parent.Items.Count; index++) {
            System.Windows.Controls.MenuItem item = parent.Items[index] as System.Windows.Controls.MenuItem;
            if (item == null) {
                continue;
            }
            if (item.Name == name) {
                return item;
            }
            if (item.Items.Count > 0) {
                System.Windows.Controls.MenuItem found = this.FindMenuItem(item, name);
                if (found != null) {
                    return found;
                }
            }
        }
        return null;
    }
}
}
