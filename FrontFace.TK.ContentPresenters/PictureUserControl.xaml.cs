/*
 * Shows one picture at a time from a folder's top-level image files and pages through them. Load
 * builds the list with the same filter ContentViewer uses to choose this control, then shows the
 * first picture. NextPage and PreviousPage move a 1-based index and call show, which decodes the
 * file fully into memory and replaces the grid's only child. Stretching is read from the
 * ImageStretching setting each time a picture is shown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Linq;
using branolix.m.Sdk;

namespace branolix.FrontFace.TK.ContentPresenters
{
    /// <summary>
    /// Interaction logic for PictureUserControl.xaml
    /// </summary>
    public partial class PictureUserControl : UserControl, IMediaControl
    {
        Image currentImage;
        List<string> pictures = new List<string>();
        /// <summary>
        /// The 1-based position of the shown picture, so 1 means pictures[0]. It stays 0 until Load
        /// shows the first picture.
        /// </summary>
        int currentPageIndex = 0;

        /// <summary>
        /// Constructor
        /// </summary>
        public PictureUserControl()
        {
            InitializeComponent();
        }

        #region IMediaControl functions

        public int CurrentPageIndex
        {
            get { return this.currentPageIndex; }
        }

        public int PageCount
        {
            get { return this.pictures.Count; }
        }

        public bool NextPage()
        {
            int newPageIndex = CurrentPageIndex + 1;
            // The upper clamp holds the index at Count, so on the last of 3 pictures NextPage
            // shows picture 3 again and still returns true.
            newPageIndex = Math.Min(newPageIndex, this.pictures.Count);
            return show(newPageIndex);
        }

        public bool PreviousPage()
        {
            int newPageIndex = CurrentPageIndex - 1;
            // On the first picture the index becomes 0 and show reads pictures[-1]. The exception
            // is caught and false is returned, with the current picture kept.
            newPageIndex = Math.Max(newPageIndex, 0);
            return show(newPageIndex);
        }

        /// <summary>
        /// Any failure, such as a missing, locked or undecodable file or an out-of-range index, is
        /// caught and returns false before the grid or the index changes.
        /// </summary>
        private bool show(int pictureIndex)
        {
            //load one picture
            try
            {
                Image newImage = new Image();
                newImage.BeginInit();
                //disable mouse reaction
                newImage.IsHitTestVisible = false;

                RenderOptions.SetBitmapScalingMode(newImage, BitmapScalingMode.HighQuality);
                RenderOptions.SetCachingHint(newImage, CachingHint.Cache);
                // pictureIndex is 1-based, hence the -1.
                Uri file = new Uri(pictures[pictureIndex - 1]);
                var bitmapImage = new BitmapImage();
                //make sure the source isn't locked by reading all bytes imediately and closing the stream
                bitmapImage.BeginInit();
                // OnLoad reads the whole file inside EndInit, so the stream is closed right away,
                // also when decoding fails, and the file is not kept locked.
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                using (FileStream fileStream = new FileStream(file.LocalPath, FileMode.Open, FileAccess.Read))
                {
                    bitmapImage.StreamSource = fileStream;
                    bitmapImage.EndInit();
                }

                newImage.Source = bitmapImage;
                //set stretch
                EnumValue stretching = Settings.Applications["FrontFace.TK.Core"].UserSettings["ImageStretching"].GetValue<EnumValue>("Uniform");
                // Any other setting value leaves the Image's default stretch, which is Uniform.
                if (stretching.Value == "Uniform")
                    newImage.Stretch = Stretch.Uniform;
                else if (stretching.Value == "UniformToFill")
                    newImage.Stretch = Stretch.UniformToFill;
                else if (stretching.Value == "None")
                    newImage.Stretch = Stretch.None;

                newImage.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                newImage.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                newImage.EndInit();


                // The grid and the index change only after decoding has succeeded, so a failed
                // call leaves the previous picture on screen.
                currentImage = newImage;
                gridMain.Children.Clear();
                gridMain.Children.Add(newImage);



                currentPageIndex = pictureIndex;

                return true;
            }
            catch
            {
                return false;
            }
        }

        public bool Load(string folder)
        {
            // The list follows the file system's enumeration order and is not sorted, so that
            // order sets the page order. The list is replaced even when it ends up empty.
            this.pictures = Directory.EnumerateFiles(folder, "*.*", SearchOption.TopDirectoryOnly)
                                .Where(f => !f.ToLower().EndsWith("icon.png")
                                            && Path.GetFileName(f).ToLower() != "start.bmp" && Path.GetFileName(f).ToLower() != "background.jpg"
                                            && (f.ToLower().EndsWith(".png")
                                            || f.ToLower().EndsWith(".jpg")
                                            || f.ToLower().EndsWith(".jpeg")
                                            || f.ToLower().EndsWith(".bmp"))).ToList();
            if (pictures == null || pictures.Count == 0)
                return false;

            // Shows the first picture. Load fails if that picture cannot be decoded, even when
            // later ones could be.
            return show(1);
        }

        /// <summary>
        /// Nothing to stop, because pictures are decoded into memory and no file stays open.
        /// </summary>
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
            //do nothing
        }

        #endregion
    }
}
