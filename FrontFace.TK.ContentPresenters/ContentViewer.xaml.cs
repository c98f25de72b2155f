/*
 * Hosts one piece of folder content at a time and forwards paging, stopping and keyboard calls to
 * it. Load scans a folder's top-level files and picks an XPS, picture, video, web or plugin
 * control by file extension. It stops the previous control and puts the new one into gridMain as
 * the single current IMediaControl. The constructor reads the swipe thresholds and the plugin
 * folder from the core application settings and fills the static Plugins list. Touch input zooms
 * and pans gridMain through a MatrixTransform: ManipulationStarting resets the swipe state,
 * ManipulationDelta updates it, and ManipulationCompleted either raises SwipeLeft or SwipeRight or
 * moves the content back into view.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Linq;
using FrontFace.Plugin;
using branolix.m.Sdk;
using branolix.m.UI;

namespace branolix.FrontFace.TK.ContentPresenters
{
    /// <summary>
    /// Interaction logic for ContentViewer.xaml
    /// </summary>
    public partial class ContentViewer : UserControl, IContentPresenter
    {
        /// <summary>
        /// The current content control, set by each Load that recognises the folder's content.
        /// While it is null, every delegating member returns a neutral value such as false or 0.
        /// </summary>
        IMediaControl mediaControl;
        /// <summary>
        /// Static, so every ContentViewer shares it, and each constructor call replaces it with the
        /// result of searching the plugin folder.
        /// </summary>
        public static List<PluginInfo> Plugins;
        /// <summary>
        /// Cumulative translation of the current manipulation. ManipulationDelta copies it in,
        /// ManipulationCompleted reads it, and ManipulationStarting resets it to zero.
        /// </summary>
        private double cumulativeDeltaX;
        private double cumulativeDeltaY;
        /// <summary>
        /// The horizontal velocity of largest magnitude seen in the current manipulation, with its
        /// sign kept, so the swipe test uses the peak speed rather than the speed at release.
        /// </summary>
        private double linearVelocity;
        /// <summary>
        /// A swipe needs at least DELTAX of horizontal travel, at most DELTAY of vertical travel
        /// and a horizontal velocity of at least LINEARVELOCITYX. The constructor overwrites these
        /// starting values from settings, using the same numbers as defaults.
        /// </summary>
        private int DELTAX = 200;
        private int DELTAY = 100;
        private double LINEARVELOCITYX = 2;

        public event EventHandler SwipeLeft;

        public event EventHandler SwipeRight;

        /// <summary>
        /// contructor
        /// </summary>
        public ContentViewer()
        {
            InitializeComponent();
            this.IsVisibleChanged += new DependencyPropertyChangedEventHandler(ContentViewer_IsVisibleChanged);
            DELTAX = Settings.Applications["FrontFace.TK.Core"].UserSettings["SwipeGesture_DeltaX"].GetValue<int>(200);
            DELTAY = Settings.Applications["FrontFace.TK.Core"].UserSettings["SwipeGesture_DeltaY"].GetValue<int>(100);
            LINEARVELOCITYX = Settings.Applications["FrontFace.TK.Core"].UserSettings["SwipeGesture_VelocityX"].GetValue<double>(2);
            //add plugins
            string folder = Settings.Applications["FrontFace.TK.Core"].UserSettings["PluginsPath"].GetValue<string>("Plugins");
            //relative paths are resolved against the folder of the entry assembly
            if (folder == "Plugins" || !Path.IsPathRooted(folder))
            {
                // The entry assembly's file location is used, so a relative folder is found beside
                // that file rather than under the current working directory.
                var entryAssembly = Assembly.GetEntryAssembly();
                folder = Path.Combine(Path.GetDirectoryName(entryAssembly.Location), folder);
                // GetFullPath resolves any .. segments, so a setting such as ..\Plugins points to
                // a folder next to the application folder.
                folder = Path.GetFullPath(folder);
            }
            // A null result is stored without a trace message; only an empty list is logged.
            Plugins = PluginSearcher.FindPlugins(folder);
            if (Plugins != null
                && Plugins.Count == 0)
                Trace.WriteLine("ContentPresenters: No plugins found!");
        }

        void ContentViewer_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Hiding the viewer stops the hosted content, so a video does not keep playing while
            // it is invisible. Becoming visible again does not restart it.
            if (e.NewValue is bool)
                if ((bool)e.NewValue == false)
                    Stop();
        }

        /// <summary>
        /// Returns true when user has entered a query and the active content window has a TextBox-control to handle input
        /// </summary>
        public bool AllowKeyboard
        {
            get
            {
                if (this.mediaControl != null)
                    return this.mediaControl.AllowKeyboard;
                else
                    return false;
            }
        }

        /// <summary>
        /// The hosted control counts the pages. With no control the count is 0, which also makes
        /// the swipe check in ManipulationCompleted fail.
        /// </summary>
        public int PageCount
        {
            get
            {
                if (this.mediaControl != null)
                    return this.mediaControl.PageCount;
                else
                    return 0;
            }
        }

        public int CurrentPageIndex
        {
            get
            {
                if (this.mediaControl != null)
                    return this.mediaControl.CurrentPageIndex;
                else
                    return 0;
            }
        }

        public bool NextPage()
        {
            // A new MatrixTransform is the identity, so any touch zoom or pan is dropped before
            // the page changes, even when there is no control or the page change fails.
            this.gridMain.RenderTransform = new MatrixTransform();
            if (this.mediaControl != null)
                return this.mediaControl.NextPage();
            else
                return false;
        }

        public bool PreviousPage()
        {
            this.gridMain.RenderTransform = new MatrixTransform();
            if (this.mediaControl != null)
                return this.mediaControl.PreviousPage();
            else
                return false;
        }

        /// <summary>
        /// Only forwards the call to the current control. The control stays in gridMain and
        /// mediaControl stays set, so later calls still reach it.
        /// </summary>
        public void Stop()
        {
            if (this.mediaControl != null)
                this.mediaControl.Stop();
        }

        /// <summary>
        /// Returns false without touching the current content when the folder has no files, or none
        /// of a recognised kind. Otherwise the result is the new control's own Load result. A
        /// missing folder makes Directory.EnumerateFiles throw.
        /// </summary>
        public bool Load(string folder)
        {
            UserControl control = null;
            IEnumerable<string> files = Directory.EnumerateFiles(folder, "*.*", SearchOption.TopDirectoryOnly);
            if (files == null)
                return false;
            // Count() enumerates the directory, and each Where below enumerates it again.
            if (files.Count() == 0)
                return false;

            // Each flag is true when at least one top-level file has a listed extension. Matching
            // is done on the lowercased full path.
            bool xps = files.Where(f => f.ToLower().EndsWith(".xps"))
                                           .FirstOrDefault() != null;
            // Files ending in icon.png are left out, and so are the menu entry's start.bmp and
            // background.jpg, so a folder holding only its icon counts as having no pictures.
            var pictures = files.Where(f => !f.ToLower().EndsWith("icon.png")
                                            && Path.GetFileName(f).ToLower() != "start.bmp" && Path.GetFileName(f).ToLower() != "background.jpg"
                                            && (f.ToLower().EndsWith(".png")
                                            || f.ToLower().EndsWith(".jpg")
                                            || f.ToLower().EndsWith(".jpeg")
                                            || f.ToLower().EndsWith(".bmp")));
            bool video = files.Where(f => f.ToLower().EndsWith(".wmv")
                                          || f.ToLower().EndsWith(".avi")
                                          || f.ToLower().EndsWith(".mov")
                                          || f.ToLower().EndsWith(".mp4")
                                          || f.ToLower().EndsWith(".gri")
                                          || f.ToLower().EndsWith(".asx")
                                          || f.ToLower().EndsWith(".wvx")
                                          || f.ToLower().EndsWith(".mkv")
                                          || f.ToLower().EndsWith(".m4v"))
                                           .FirstOrDefault() != null;
            bool web = files.Where(f => f.ToLower().EndsWith(".url")
                                          || f.ToLower().EndsWith(".website")
                                             || f.ToLower().EndsWith(".htm")
                                             || f.ToLower().EndsWith(".html"))
                                           .FirstOrDefault() != null;
            bool plugin = files.Where(f => f.ToLower().EndsWith(".fpi"))
                                           .FirstOrDefault() != null;

            // Manipulation is enabled by default and turned off only for video and web, whose
            // controls take their own input. Unrecognised content leaves it as it is.
            bool manipulationEnabled = true;
            //create UserControl, needs implementation of IMediaControl
            if (xps)
            {
                // The order of the checks sets the priority. A folder with both an .xps file and
                // pictures shows the XPS; one with pictures and a video shows the pictures. A .fpi
                // plugin file is used only when no other kind is present.
                control = new XPSUserControl();
            }
            else if (pictures != null
                     && pictures.Count() > 0)
            {
                control = new PictureUserControl();
            }
            else if (video)
            {
                control = new VideoUserControl();
                manipulationEnabled = false;
            }
            else if (web)
            {
                control = new WebUserControl();
                manipulationEnabled = false;
            }
            else if (plugin)
            {
                control = new PluginUserControl();
            }
            else
                return false;
            // Set on gridMain before the old control is stopped and removed, so it decides whether
            // touch zoom and pan act on the new content.
            gridMain.IsManipulationEnabled = manipulationEnabled;

            // The previous control is stopped before it is replaced, so its playback ends before
            // it leaves the grid.
            Stop();
            this.mediaControl = control as IMediaControl;
            // A fresh identity MatrixTransform clears the previous zoom and gives the manipulation
            // handlers a MatrixTransform to read.
            gridMain.RenderTransform = new MatrixTransform();
            gridMain.Children.Clear();
            gridMain.Children.Add(control);
            // The control is already on screen when its Load runs, and it stays as the current
            // control even if Load returns false.
            return this.mediaControl.Load(folder);
        }

        /// <summary>
        /// Returns true when there is no control. Otherwise animation needs both the control's
        /// AllowAnimation and the AllowVisualEffects setting, which defaults to true.
        /// </summary>
        public bool AllowAnimation()
        {
            if (this.mediaControl != null)
                return this.mediaControl.AllowAnimation
                       && Settings.Applications["FrontFace.TK.Core"].UserSettings["AllowVisualEffects"].GetValue<bool>(true);
            return true;
        }

        public void ToggleKeyboard()
        {
            if (this.mediaControl != null)
                this.mediaControl.ToggleKeyboard();
        }

        /// <summary>
        /// Example with the default thresholds 200, 100 and 2: a travel of -250 by 40 at velocity
        /// -3 passes. A travel of -150 by 40 fails on distance, and -250 by 120 fails on vertical
        /// drift. Signs are ignored here; the caller picks the direction.
        /// </summary>
        bool isSwipeGesture(double deltaX, double deltaY, double linearVelocity)
        {
            bool isGesture = false;
            if (Math.Abs(deltaY) <= DELTAY
                && Math.Abs(deltaX) >= DELTAX
                && Math.Abs(linearVelocity) >= LINEARVELOCITYX)
                isGesture = true;
            return isGesture;
        }

        private void userControl_ManipulationCompleted(object sender, ManipulationCompletedEventArgs e)
        {
            // Runs only when the first child of gridMain is a content control, which is the single
            // child Load adds.
            if (this.gridMain.Children.Count == 0)
                return;
            if (!(this.gridMain.Children[0] is IMediaControl))
                return;

            // The source element's RenderTransform is read as a MatrixTransform. Its Matrix is a
            // struct copy that is edited and written back at the end.
            var element = e.Source as UIElement;
            var transformmatrix = element.RenderTransform as MatrixTransform;
            var matrix = transformmatrix.Matrix;

            //swipe for pictures presenter
            if (this.PageCount > 1
                    && matrix.M11 == 1
                    && matrix.M22 == 1)
            {
                bool left = false;
                if (this.cumulativeDeltaX < 0)
                {
                    left = true;
                }

                //handle swipe gesture
                if (isSwipeGesture(cumulativeDeltaX, cumulativeDeltaY, linearVelocity))
                {
                    if (left)
                    {
                        // The event is marked handled and the method returns before the bounds
                        // correction, so a swipe leaves the transform unchanged.
                        e.Handled = true;
                        if (this.SwipeLeft != null)
                            this.SwipeLeft(this, new EventArgs());
                        return;
                    }
                    else
                    {
                        e.Handled = true;
                        if (this.SwipeRight != null)
                            this.SwipeRight(this, new EventArgs());
                        return;
                    }
                }
            }

            // Check if the current element size is out of bounds after transformation
            var bound = element.RenderTransform.TransformBounds(new Rect(element.RenderSize));
            Point gridpositionInCanvas = this.gridMain.TranslatePoint(new Point(0, 0), this);

            //reset the zoom to at least the original size
            if (matrix.M11 < 1) matrix.M11 = 1;
            if (matrix.M22 < 1) matrix.M22 = 1;

            // Example: the viewer is 1000 wide and the content 1500 wide, so its left edge may lie
            // between -500 and 0. At -700 the offset grows by 200, moving the edge to -500; at 100
            // it shrinks by 100, moving the edge to 0.
            if (bound.Width > this.ActualWidth)
            {
                // Bounce back when bound is out of bounds
                if (gridpositionInCanvas.X < this.ActualWidth - bound.Width)
                    matrix.OffsetX -= gridpositionInCanvas.X - (this.ActualWidth - bound.Width);
                if (gridpositionInCanvas.X > 0)
                    matrix.OffsetX -= gridpositionInCanvas.X;
            }
            else
            {
                // Image may be smaller than original render size when being manipulated
                if (bound.Width <= element.RenderSize.Width)
                    matrix.OffsetX = 0;
            }

            // The same rule applied vertically, using the viewer's height.
            if (bound.Height > this.ActualHeight)
            {
                if (gridpositionInCanvas.Y < this.ActualHeight - bound.Height)
                    matrix.OffsetY -= gridpositionInCanvas.Y - (this.ActualHeight - bound.Height);
                if (gridpositionInCanvas.Y > 0)
                    matrix.OffsetY -= gridpositionInCanvas.Y;
            }
            else
            {
                if (bound.Height <= element.RenderSize.Height)
                    matrix.OffsetY = 0;
            }

            // Matrix is a value type, so the edited copy must be assigned back to take effect.
            transformmatrix.Matrix = matrix;
            e.Handled = true;


        }

        /// <summary>
        /// Runs for each manipulation step. It records the swipe data, then applies the step's zoom
        /// and, where the content is larger than the viewer, the step's pan.
        /// </summary>
        private void userControl_ManipulationDelta(object sender, ManipulationDeltaEventArgs e)
        {
            cumulativeDeltaX = e.CumulativeManipulation.Translation.X;
            cumulativeDeltaY = e.CumulativeManipulation.Translation.Y;

            // Keeps the fastest horizontal reading with its sign; for example, readings of 1.5, -3
            // and 2 leave -3.
            if (Math.Abs(e.Velocities.LinearVelocity.X) > Math.Abs(this.linearVelocity))
                this.linearVelocity = e.Velocities.LinearVelocity.X;

            var element = e.Source as UIElement;
            var transformmatrix = element.RenderTransform as MatrixTransform;
            var matrix = transformmatrix.Matrix;
            var delta = e.DeltaManipulation;
            // The bounds are measured before this step's scale is applied, so the pan check below
            // uses the previous step's size.
            var targetbound = element.RenderTransform.TransformBounds(new Rect(element.RenderSize));

            //adjust the zoom amount by the scale factor, centered on the element
            matrix.ScaleAt(delta.Scale.X, delta.Scale.Y, element.RenderSize.Width / 2, element.RenderSize.Height / 2);

            //translation between this frame and the last frame
            double deltaXdir = delta.Translation.X;
            double deltaYdir = delta.Translation.Y;

            //clamp dY and dX movements to zero when the element fits into the view.
            //Image may be smaller than original render size when being manipulated
            if (targetbound.Height <= this.ActualHeight)
                deltaYdir = 0;
            if (targetbound.Width <= this.ActualWidth)
                deltaXdir = 0;

            matrix.Translate(deltaXdir, deltaYdir);
            transformmatrix.Matrix = matrix;

            e.Handled = true;

        }

        /// <summary>
        /// Makes this viewer the reference frame, so translations are measured in the viewer's
        /// coordinates, as are the checks in ManipulationCompleted.
        /// </summary>
        private void userControl_ManipulationStarting(object sender, ManipulationStartingEventArgs e)
        {
            // Set to this control
            e.ManipulationContainer = this;
            // Ony allow translation and zooming, and also deactivates rotation
            e.Mode = ManipulationModes.TranslateX | ManipulationModes.TranslateY | ManipulationModes.Scale;
            // Reset the values used to detect swipe gestures.
            this.cumulativeDeltaX = this.cumulativeDeltaY = this.linearVelocity = 0;
            e.Handled = true;
        }
    }
}
