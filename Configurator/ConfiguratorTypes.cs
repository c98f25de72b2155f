using System;
using System.Runtime.InteropServices;

namespace App.Dialogs
{
    /// <summary>
    /// A page of the configurator's main window: Begin saves what the page edits, Finish runs when
    /// the window closes.
    /// </summary>
    public interface IBatchProcessor
    {
        void Begin();
        void Finish();
    }

    /// <summary>
    /// The answer of InstallChoiceDialog: Idle installs into the menu folder, Busy into a folder
    /// that the user picks.
    /// </summary>
    public enum LoadState
    {
        Idle,
        Busy
    }

    /// <summary>
    /// Picks one of the samples that the configurator installs (its folder under Samples).
    /// </summary>
    public enum AlignMode
    {
        Start,
        Center,
        End,
        Stretch
    }

    /// <summary>
    /// The level of the menu entry that ItemEditDialog edits: Image the menu root, Video an entry
    /// of the language folder, Text any other entry.
    /// </summary>
    public enum ViewKind
    {
        Text,
        Image,
        Video
    }

    /// <summary>
    /// What ItemEditDialog does with an entry's icon or background on OK: Compact adds it,
    /// Expanded replaces it, Full removes it; the default (0) leaves it as it is.
    /// </summary>
    public enum DisplayMode
    {
        Compact = 1,
        Expanded,
        Full
    }

    /// <summary>
    /// The kinds of content that MenuEditorView adds to a menu folder: Unknown pictures, Document
    /// videos, Spreadsheet XPS documents, Xps web pages, Presentation a link, Pdf the variables
    /// file, Html a plug-in.
    /// </summary>
    public enum ContentKind
    {
        Unknown,
        Document,
        Spreadsheet,
        Xps,
        Presentation,
        Pdf,
        Html
    }

    /// <summary>
    /// An entry of AddItemDialog's list.
    /// </summary>
    public class TemplateEntry
    {
        public ContentKind Type { get; set; }
        public string Name { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }

    public class ItemEventArgs : EventArgs
    {
        public ItemEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; private set; }

        /// <summary>
        /// Set by a handler that has dealt with the exception, so the program goes on.
        /// </summary>
        public bool Cancel { get; set; }
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct POINT
    {
        public int X;
        public int Y;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct RECT
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;
    }

    /// <summary>
    /// The native window placement that WindowPlacementStore reads, writes and serialises.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential)]
    public struct WINDOWPLACEMENT
    {
        public int length;
        public int flags;
        public int showCmd;
        public POINT minPosition;
        public POINT maxPosition;
        public RECT normalPosition;
    }
}
