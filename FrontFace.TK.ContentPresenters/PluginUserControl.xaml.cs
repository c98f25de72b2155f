/*
 * Shows a plugin-provided content item as a media control inside gridMain. Load takes the first
 * .fpi file in a folder and matches its name against ContentViewer.Plugins. It reads that file's
 * text as parameters, loads the plugin and puts its user interface into the grid. The loaded
 * plugin stays in currentPlugin, so Stop can free it and AllowAnimation can check its
 * visual-effects setting. The paging and keyboard members report no pages and do nothing.
 */
using FrontFace.Plugin;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace branolix.FrontFace.TK.ContentPresenters
{
    public partial class PluginUserControl : UserControl, IMediaControl
    {
        /// <summary>
        /// Null until Load finds a matching plugin; Stop and AllowAnimation both check it.
        /// </summary>
        global::FrontFace.Plugin.Plugin currentPlugin;

        public PluginUserControl()
        {
            InitializeComponent();
        }

        #region IMediaControl Members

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

        public bool Load(string folder)
        {
            // Only the folder's top level is searched, and if several .fpi files exist the first
            // one enumerated wins.
            var pluginFile = Directory.EnumerateFiles(folder, "*.fpi", System.IO.SearchOption.TopDirectoryOnly).FirstOrDefault();
			if (String.IsNullOrEmpty(pluginFile))
				return false;

            try
            {
                var pluginName = Path.GetFileNameWithoutExtension(pluginFile);

                // Matching uses the file name without its extension, so "clock.fpi" selects the
                // entry named "clock"; a null plugin list counts as no match.
                var info = ((ContentViewer.Plugins != null) ? ContentViewer.Plugins.Where(p => p.Name == pluginName).FirstOrDefault() : null);
                if (info != null)
                {
                    var parameters = string.Empty;
                    // If the file can't be read, the plugin gets empty parameters instead of the
                    // load failing.
                    try
                    {
                        parameters = File.ReadAllText(pluginFile);
                    }
                    catch { parameters = string.Empty; }

                    currentPlugin = PluginLoader.LoadPlugin(info.FullPath, parameters, Frameworks.FrontFaceForTouchKiosks);
                    // Clearing first leaves the grid showing only this plugin's interface.
                    gridMain.Children.Clear();
                    gridMain.Children.Add(currentPlugin.GetUserInterface());
                }
                else
                    return false;

                return true;
            }
            catch (Exception ex)
            {
                // A failure while loading or building the interface is traced and returned as
                // false, not thrown.
                Trace.WriteLine("ContentPresenters.PluginUserControl: " + ex.ToString());
                return false;
            }
        }

        public void Stop()
        {
            if (currentPlugin != null)
                currentPlugin.Free();
        }

        public bool AllowAnimation
        {
            get
            {
                // With no plugin loaded, animation is allowed.
                if (currentPlugin != null)
                    return !currentPlugin.DisableVisualEffects;
                else
                    return true;
            }
        }

        public bool AllowKeyboard
        {
            get { return false; }
        }

        public void ToggleKeyboard()
        {
        }

        #endregion
    }
}
