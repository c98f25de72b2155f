/*
 * Turns swipe gestures on the viewer into page changes by forwarding them to an attached ToolBar:
 * a left swipe goes to the next page, a right swipe to the previous one.
 */
namespace branolix.FrontFace.TK.UI.Metro
{
    using branolix.FrontFace.TK.ContentPresenters;
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Interop;
    using branolix.m.Sdk;

    /// <summary>
    ///  Interaction logic for ContentViewer.xaml
    /// </summary>
    public partial class ContentViewer : UserControl
    {
        public ContentViewer()
            : base()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Null until assigned through ToolBar, and while it is null every paging call does
        /// nothing.
        /// </summary>
        ToolBar toolBar;

        public ToolBar ToolBar
        {
            get
            { return this.toolBar; }
            set { this.toolBar = value; }
        }

        private void contentViewerControl_SwipeLeft(object sender, EventArgs e)
        {
            this.NextPage();
        }

        private void contentViewerControl_SwipeRight(object sender, EventArgs e)
        {
            this.PreviousPage();
        }

        /// <summary>
        /// Public so that code and swipes page through the same ToolBar call.
        /// </summary>
        public void NextPage()
        {
            if (this.ToolBar != null)
                this.ToolBar.NextPage();
        }

        public void PreviousPage()
        {
            if (this.ToolBar != null)
                this.ToolBar.PreviousPage();
        }
    }
}
