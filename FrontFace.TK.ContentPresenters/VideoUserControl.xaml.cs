/*
 * Plays the first video file found in a folder, with a transparent layer on top that pauses or
 * resumes playback on each mouse press. Load builds a MediaElement in manual mode, hooks its
 * opened and ended events, adds it and the click layer to gridMain, and starts playback at once.
 * When the video ends, the hosting window is hidden through IContentWindow. Stop detaches the
 * handlers and closes the media, and the page members report no pages.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using branolix.m.Sdk;
using System.Linq;
using branolix.m.UI;

namespace branolix.FrontFace.TK.ContentPresenters
{
    /// <summary>
    /// Interaction logic for VideoUserControl.xaml
    /// </summary>
    public partial class VideoUserControl : UserControl, IMediaControl
    {
        private Grid gridClickLayer; //new clickable layer in front of the media element
        private MediaElement control;
        private TimeSpan duration = new TimeSpan();
        /// <summary>
        /// Set to Play when the media opens and toggled by mouse presses; control_MouseDown reads
        /// it to decide whether to pause or resume.
        /// </summary>
        private PlaybackMode playbackMode;

        public VideoUserControl()
        {
            InitializeComponent();
        }
      
        #region IMediaControl functions

        /// <summary>
        /// A video is one unpaged item, so paging always reports 0 and fails. This also turns off
        /// ContentViewer's swipe check, which needs more than one page.
        /// </summary>
        public int CurrentPageIndex
        {
            get { return 0; }
        }

        public int PageCount
        {
            get { return 0; }
        }

        public bool NextPage()
        {
            return false;
        }

        public bool PreviousPage()
        {
            return false;
        }

        /// <summary>
        /// load files from folder
        /// </summary>
        /// <param name="folder"></param>
        /// <returns></returns>
        public bool Load(string folder)
        {

            // Takes the first match in enumeration order and ignores any other videos in the
            // folder. The extensions match ContentViewer's video check.
            string videofile = Directory.EnumerateFiles(folder, "*.*", SearchOption.TopDirectoryOnly)
                                .Where(f => f.ToLower().EndsWith(".wmv")
                                             || f.ToLower().EndsWith(".avi")
                                             || f.ToLower().EndsWith(".mov")
                                             || f.ToLower().EndsWith(".mp4")
                                             || f.ToLower().EndsWith(".gri")
                                             || f.ToLower().EndsWith(".asx")
                                             || f.ToLower().EndsWith(".wvx")
                                             || f.ToLower().EndsWith(".mkv")
                                             || f.ToLower().EndsWith(".m4v"))
                                .FirstOrDefault();
            // With no match it returns false before any control is created, so the grid keeps its
            // current content.
            if (String.IsNullOrEmpty(videofile))
                return false;
            //load video
            try
            {
                control = new MediaElement();
                control.BeginInit();

                // The MediaElement ignores hit testing, so mouse presses go to the click layer
                // added later.
                control.IsHitTestVisible = false;
                //manually start 
                control.LoadedBehavior = MediaState.Manual;
                // Because LoadedBehavior is Manual, nothing plays until Play is called below.
                control.Source = new Uri(videofile);
                EnumValue stretching = Settings.Applications["FrontFace.TK.Core"].UserSettings["VideoStretching"].GetValue<EnumValue>("Uniform");
                if (stretching.Value == "Uniform")
                    control.Stretch = Stretch.Uniform;
                else if (stretching.Value == "UniformToFill")
                    control.Stretch = Stretch.UniformToFill;
                else if (stretching.Value == "None")
                    control.Stretch = Stretch.None;

                control.MediaOpened += new RoutedEventHandler(control_MediaOpened);
                control.MediaEnded += new RoutedEventHandler(control_MediaEnded);
                control.EndInit();

                gridMain.Children.Clear();
                gridMain.Children.Add(control);

                //create new layer for clickevents (pause)
                gridClickLayer = new Grid();
                // A Transparent brush, unlike a null background, makes the whole empty grid
                // hit-testable, so a click anywhere on the video reaches control_MouseDown.
                gridClickLayer.Background = Brushes.Transparent;
                gridClickLayer.MouseDown += new MouseButtonEventHandler(control_MouseDown);
                // Added after the MediaElement, so it sits on top of it in the grid.
                gridMain.Children.Add(gridClickLayer);

                //force playback
                control.Play();

                return true;
            }
            catch
            {
                // Any exception while building or starting the player returns false. Children
                // added before the failure stay in the grid.
                return false;
            }
        }

        /// <summary>
        /// If the media cannot pause, every press calls Play again instead of pausing.
        /// </summary>
        void control_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Pause if playing
            if (control.CanPause && playbackMode == PlaybackMode.Play)
            {
                playbackMode = PlaybackMode.Pause;
                control.Pause();
            }
            // Restart if paused
            else
            {
                playbackMode = PlaybackMode.Play;
                control.Play();
            }
        }

        /// <summary>
        /// The end of playback hides the whole content window through IContentWindow, so the window
        /// holding this control must implement it.
        /// </summary>
        void control_MediaEnded(object sender, RoutedEventArgs e)
        {
            (Window.GetWindow(this) as IContentWindow).HideWindow();
        }

        void control_MediaOpened(object sender, RoutedEventArgs e)
        {
            this.playbackMode = PlaybackMode.Play;
            // NaturalDuration is read here because it is only known once the media is open.
            // Subtracting Position gives the time left from the current playback point.
            duration = control.NaturalDuration.TimeSpan.Subtract(control.Position);
        }

        /// <summary>
        /// A second call does nothing, because both fields are set to null. The MediaElement and
        /// the click layer remain children of gridMain.
        /// </summary>
        public void Stop()
        {
            if (control != null)
            {
                control.MediaEnded -= new RoutedEventHandler(control_MediaEnded);
                control.MediaOpened -= new RoutedEventHandler(control_MediaOpened);
                control.PreviewMouseLeftButtonDown -= new MouseButtonEventHandler(control_MouseDown);
                // Stop, Close and clearing Source end playback and release the media before the
                // reference is dropped.
                control.Stop();
                control.Close();
                control.Source = null;
                control = null;
            }
            if (gridClickLayer != null)
            {
                 gridClickLayer.MouseDown -= new MouseButtonEventHandler(control_MouseDown);
                gridClickLayer = null;
            }            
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
            // Do nothing
        }

        #endregion

    }
}
