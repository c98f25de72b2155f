// Stand-in for the shell list view component: a list view of the files of one folder (Path),
// each offered to AddItem first, with the files' own icons; it follows changes in the folder and
// renames a file when its label is edited.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Jam.Shell
{
    /// <summary>
    /// Shell folders, by the real folder each stands for.
    /// </summary>
    public enum ShellFolder
    {
        Desktop = Environment.SpecialFolder.Desktop,
        DESKTOP_INTERNET_EXPLORER = Environment.SpecialFolder.Favorites
    }

    public enum ViewState
    {
        Large,
        Details
    }

    public class ShellItem
    {
        public string FullPath { get; internal set; }
    }

    public class AddItemEventArgs : EventArgs
    {
        public ShellItem Item { get; internal set; }

        /// <summary>
        /// Whether the item is listed.
        /// </summary>
        public bool CanAdd { get; set; }
    }

    public class ShellListView : ListView, ISupportInitialize
    {
        private readonly FileSystemWatcher watcher = new FileSystemWatcher { NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName };
        private readonly ImageList icons = new ImageList { ColorDepth = ColorDepth.Depth32Bit, ImageSize = new Size(48, 48) };
        private string path = "";
        private ShellFolder specialFolder;

        public ShellListView()
        {
            LargeImageList = SmallImageList = icons;
            FileSystemEventHandler changed = (s, e) => BeginInvoke(new Action(Fill));
            watcher.Created += changed;
            watcher.Deleted += changed;
            watcher.Renamed += (s, e) => BeginInvoke(new Action(Fill));
            AfterLabelEdit += RenameFile;
        }

        public event EventHandler<AddItemEventArgs> AddItem;

        /// <summary>
        /// The folder shown; a folder that does not exist throws.
        /// </summary>
        public string Path
        {
            get { return path; }
            set
            {
                if (!string.IsNullOrEmpty(value) && !Directory.Exists(value))
                    throw new DirectoryNotFoundException(value);
                path = value ?? "";
                watcher.EnableRaisingEvents = false;
                if (path.Length > 0)
                {
                    watcher.Path = path;
                    watcher.EnableRaisingEvents = IsHandleCreated;
                }
                Fill();
            }
        }

        public ShellFolder SpecialFolder
        {
            get { return specialFolder; }
            set
            {
                specialFolder = value;
                Path = Environment.GetFolderPath((Environment.SpecialFolder)value);
            }
        }

        /// <summary>
        /// A file name pattern such as "*.jpg"; empty lists every file.
        /// </summary>
        public string Filter { get; set; } = "";
        public bool ShowFolders { get; set; }
        public bool IsDropTarget { get; set; }
        public bool Thumbnails { get; set; }
        public Color ShowColorCompressed { get; set; }
        public Color ShowColorEncrypted { get; set; }
        public Color ThumbnailBorderColor { get; set; }

        public Size ThumbnailSize
        {
            get { return icons.ImageSize; }
            set { icons.ImageSize = new Size(Math.Min(value.Width, 256), Math.Min(value.Height, 256)); }
        }

        public ViewState ViewState
        {
            get { return View == View.LargeIcon ? ViewState.Large : ViewState.Details; }
            set { View = value == ViewState.Large ? View.LargeIcon : View.Details; }
        }

        /// <summary>
        /// The names of the selected files.
        /// </summary>
        public List<string> SelectedFiles
        {
            get { return SelectedItems.Cast<ListViewItem>().Select(item => item.Text).ToList(); }
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            watcher.EnableRaisingEvents = path.Length > 0;
        }

        private void Fill()
        {
            BeginUpdate();
            try
            {
                Items.Clear();
                icons.Images.Clear();
                // A folder that is gone (e.g. deleted while shown) lists nothing.
                if (Directory.Exists(path))
                {
                    var entries = Directory.EnumerateFiles(path, Filter.Length > 0 ? Filter : "*");
                    if (ShowFolders)
                        entries = Directory.EnumerateDirectories(path).Concat(entries);
                    foreach (string entry in entries)
                    {
                        var args = new AddItemEventArgs { Item = new ShellItem { FullPath = entry }, CanAdd = true };
                        AddItem?.Invoke(this, args);
                        if (!args.CanAdd)
                            continue;
                        if (File.Exists(entry))
                            icons.Images.Add(entry, Icon.ExtractAssociatedIcon(entry).ToBitmap());
                        Items.Add(new ListViewItem(System.IO.Path.GetFileName(entry), entry));
                    }
                }
            }
            finally
            {
                EndUpdate();
            }
        }

        private void RenameFile(object sender, LabelEditEventArgs e)
        {
            if (string.IsNullOrEmpty(e.Label))
                return;
            string oldPath = System.IO.Path.Combine(path, Items[e.Item].Text);
            try
            {
                if (Directory.Exists(oldPath))
                    Directory.Move(oldPath, System.IO.Path.Combine(path, e.Label));
                else
                    File.Move(oldPath, System.IO.Path.Combine(path, e.Label));
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                e.CancelEdit = true;
                MessageBox.Show(this, ex.Message);
            }
        }
    }
}
