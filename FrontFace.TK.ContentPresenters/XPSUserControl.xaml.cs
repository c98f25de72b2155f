/*
 * Shows the first XPS document of a folder in a document viewer and pages through it for the
 * IMediaControl caller. The constructor sets the viewer's stretch from the XPSStretching setting.
 * Load opens the file read-only, hands its paginator to the viewer, releases the package of the
 * previously loaded document and records the page count. NextPage and PreviousPage read and set
 * the viewer's zero-based PageNumber, while CurrentPageIndex reports it one-based.
 */
using System;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Xps.Packaging;

namespace branolix.FrontFace.TK.ContentPresenters
{
    public partial class XPSUserControl : System.Windows.Controls.UserControl, IMediaControl
    {
        /// <summary>
        /// The document now shown; kept so CloseXps can release its package when the next one is
        /// loaded.
        /// </summary>
        private XpsDocument xps;
        /// <summary>
        /// 1 before any Load; replaced by the paginator's page count on each successful load.
        /// </summary>
        int pageCount = 1;

        public XPSUserControl()
        {
            InitializeComponent();
            var stretching = branolix.m.Sdk.Settings.Applications["FrontFace.TK.Core"].UserSettings["XPSStretching"].GetValue<branolix.m.Sdk.EnumValue>("Uniform");
            // Any other value leaves the viewer's Stretch unchanged.
            if (stretching.Value == "Uniform")
                xpsDocumentViewerControl.Stretch = Stretch.Uniform;
            else if (stretching.Value == "UniformToFill")
                xpsDocumentViewerControl.Stretch = Stretch.UniformToFill;
            else if (stretching.Value == "None")
                xpsDocumentViewerControl.Stretch = Stretch.None;
        }

        public int PageCount
        {
            get { return pageCount; }
        }

        public int CurrentPageIndex
        {
            get
            {
                try
                {
                    // One-based: viewer page 0 is reported as 1, and any exception also yields 1.
                    return this.xpsDocumentViewerControl.PageNumber + 1;
                }
                catch
                {
                    return 1;
                }
            }
        }

        public BitmapSource Convert(System.Windows.Controls.Primitives.DocumentPageView controlToRender)
        {
            // Renders the page view at its current size and the DPI from Interop.GetDPI; sizes are
            // truncated to int, so a width of 800.7 gives 800 pixels.
            RenderTargetBitmap bmp = new RenderTargetBitmap(
                (int)controlToRender.ActualWidth,
                (int)controlToRender.ActualHeight,
                Interop.GetDPI().X,
                Interop.GetDPI().Y, PixelFormats.Default);
            bmp.Render(controlToRender);
            return bmp;
        }

        public bool NextPage()
        {
            try
            {
                int index = xpsDocumentViewerControl.PageNumber;
                // Indexes run from 0 to pageCount-1: with pageCount 3, index 1 moves to 2, but
                // index 2 returns false.
                if (index + 1 < pageCount)
                {
                    xpsDocumentViewerControl.PageNumber = index + 1;
                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        public bool PreviousPage()
        {
            try
            {
                int index = xpsDocumentViewerControl.PageNumber;
                // Page 0 is the first page, so only a positive index can step back.
                if (index > 0)
                {
                    xpsDocumentViewerControl.PageNumber = index - 1;
                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        public bool Load(string folder)
        {
            try
            {
                // Only the top folder is searched; the first .xps file in enumeration order is
                // used, and none found means false.
                string xpsFile = Directory.EnumerateFiles(folder, "*.xps", SearchOption.TopDirectoryOnly).FirstOrDefault();
                if (string.IsNullOrEmpty(xpsFile))
                    return false;

                XpsDocument xpsDoc = new XpsDocument(xpsFile, System.IO.FileAccess.Read);

                // Resets to the first page before the new paginator is set.
                xpsDocumentViewerControl.PageNumber = 0;
                xpsDocumentViewerControl.DocumentPaginator = xpsDoc.GetFixedDocumentSequence().DocumentPaginator;
                // Releases the previous document's package while the new xpsDoc stays open for the
                // viewer.
                CloseXps();
                // The new document is closed in turn when the next one is loaded.
                xps = xpsDoc;
                pageCount = xpsDocumentViewerControl.DocumentPaginator.PageCount;
                
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Does nothing when no document has been loaded; otherwise closes the package registered
        /// for the document's URI and removes it from PackageStore.
        /// </summary>
        public void CloseXps()
        {
            if (xps == null)
                return;
            Uri uri = xps.Uri;
            Package package = PackageStore.GetPackage(uri);
            if (package != null)
                package.Close();

            PackageStore.RemovePackage(uri);
        }

        public void Stop()
        {
        }

        public bool AllowAnimation
        {
            get { return true; }
        }

        public bool AllowKeyboard
        {
            get { return false; }
        }

        public void ToggleKeyboard()
        {
        }
    }
}
