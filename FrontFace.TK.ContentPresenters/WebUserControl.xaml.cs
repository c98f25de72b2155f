/*
 * Presents a web page inside a WPF control by hosting a Windows Forms WebBrowser in LayoutPanel,
 * with an optional on-screen keyboard row below it. The constructor reads two settings of the core
 * application: whether to create the keyboard, and a list of allowed URL prefixes that
 * wfwb_Navigating checks before every navigation. initWebBrowser attaches the browser events,
 * closes matching dialog windows of this process, switches on three process-wide browser features
 * and turns off drop, the context menu, script error messages and shortcuts. Load picks the first
 * page or shortcut file in a folder and navigates to it, while the paging members report one fixed
 * state. ToggleKeyboard hides or restores the keyboard row and remembers its height between calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace branolix.FrontFace.TK.ContentPresenters
{
    public partial class WebUserControl : System.Windows.Controls.UserControl, IMediaControl
    {

        

        /// <summary>
        /// FindWindowEx takes the window to search after, a window class name and an optional
        /// caption; a null caption matches any window of that class.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        static extern IntPtr FindWindowEx(IntPtr parent, IntPtr after, string id, string caption);
        /// <summary>
        /// Fills processId with the id of the process that owns hWnd; hideBrowserUploadDialog
        /// compares it with the current process id.
        /// </summary>
        [DllImport("user32.dll")]
        static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint processId);
        /// <summary>
        /// Delivers a message to a window and waits for it to be handled; here it only sends
        /// WM_CLOSE to matched windows.
        /// </summary>
        [DllImport("user32.dll")]
        static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wp, IntPtr lp);
        private const int WM_CLOSE = 0x0010;
        /// <summary>
        /// Flag values for CoInternetSetFeatureEnabled's dwFlags argument; only
        /// SET_FEATURE_ON_PROCESS is passed there.
        /// </summary>
        private const int SET_FEATURE_ON_THREAD = 0x00000001;
        private const int SET_FEATURE_ON_PROCESS = 0x00000002;
        private const int SET_FEATURE_IN_REGISTRY = 0x00000004;
        private const int SET_FEATURE_ON_THREAD_LOCALMACHINE = 0x00000008;
        private const int SET_FEATURE_ON_THREAD_INTRANET = 0x00000010;
        private const int SET_FEATURE_ON_THREAD_TRUSTED = 0x00000020;
        private const int SET_FEATURE_ON_THREAD_INTERNET = 0x00000040;
        private const int SET_FEATURE_ON_THREAD_RESTRICTED = 0x00000080;
        /// <summary>
        /// PreserveSig and the Error return marshalling hand back the HRESULT as an int instead of
        /// throwing, and every call here ignores that result.
        /// </summary>
        [DllImport("urlmon.dll")]
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        static extern int CoInternetSetFeatureEnabled(
            INTERNETFEATURELIST FeatureEntry,
            [MarshalAs(UnmanagedType.U4)] int dwFlags,
            bool fEnable);

        /// <summary>
        /// Created only when the UseOSK setting is true and stays null otherwise, which is why
        /// ToggleKeyboard checks it before use.
        /// </summary>
        FPS.VirtualKeyboard.VirtualKeyboard keyboard;
        /// <summary>
        /// Hosted in the Windows Forms panel LayoutPanel; created in the constructor and set up by
        /// initWebBrowser.
        /// </summary>
        System.Windows.Forms.WebBrowser webBrowser;
        /// <summary>
        /// Height of the keyboard row saved by ToggleKeyboard when hiding; 0 means nothing is
        /// saved, so showing falls back to 2*.
        /// </summary>
        private double oldRowHeight = 0;
        private System.Windows.GridUnitType oldRowUnitType = System.Windows.GridUnitType.Auto;

        /// <summary>
        /// The numeric values are passed straight to urlmon: FEATURE_ZONE_ELEVATION is 1 and each
        /// later member is one more, so members must not be reordered or inserted.
        /// </summary>
        private enum INTERNETFEATURELIST
        {
            FEATURE_ZONE_ELEVATION = 1,
            FEATURE_MIME_HANDLING,
            FEATURE_MIME_SNIFFING,
            FEATURE_WINDOW_RESTRICTIONS,
            FEATURE_WEBOC_POPUPMANAGEMENT,
            FEATURE_BEHAVIORS,
            FEATURE_DISABLE_MK_PROTOCOL,
            FEATURE_LOCALMACHINE_LOCKDOWN,
            FEATURE_SECURITYBAND,
            FEATURE_RESTRICT_ACTIVEXINSTALL,
            FEATURE_VALIDATE_NAVIGATE_URL,
            FEATURE_RESTRICT_FILEDOWNLOAD,
            FEATURE_ADDON_MANAGEMENT,
            FEATURE_PROTOCOL_LOCKDOWN,
            FEATURE_HTTP_USERNAME_PASSWORD_DISABLE,
            FEATURE_SAFE_BINDTOOBJECT,
            FEATURE_UNC_SAVEDFILECHECK,
            FEATURE_GET_URL_DOM_FILEPATH_UNENCODED,
            FEATURE_TABBED_BROWSING,
            FEATURE_SSLUX,
            FEATURE_DISABLE_NAVIGATION_SOUNDS,
            FEATURE_DISABLE_LEGACY_COMPRESSION,
            FEATURE_FORCE_ADDR_AND_STATUS,
            FEATURE_XMLHTTP,
            FEATURE_DISABLE_TELNET_PROTOCOL,
            FEATURE_FEEDS,
            FEATURE_BLOCK_INPUT_PROMPTS,
            FEATURE_ENTRY_COUNT
        }


        /// <summary>
        /// URL prefixes from the AllowedWebSites setting, compared without regard to case; never
        /// null after construction, and an empty list allows every URL.
        /// </summary>
        private System.Collections.Generic.List<string> allowedSitesList;
        public WebUserControl()
        {
            InitializeComponent();

            // The setting defaults to false when absent, in which case no keyboard is created and
            // grdVirtualKeyboard stays empty.
            if (branolix.m.Sdk.Settings.Applications["FrontFace.TK.Core"].UserSettings["UseOSK"].GetValue<bool>(false) == true)
            {
                FPS.VirtualKeyboard.Common.LicenseValidator.LicenceKey = "YOUR-VIRTUALKEYBOARD-LICENSE-KEY";
                keyboard = new FPS.VirtualKeyboard.VirtualKeyboard();
                keyboard.IsStandAlone = true;
                System.Windows.ResourceDictionary newDic = new System.Windows.ResourceDictionary();
                // The style dictionary is merged into the keyboard's own resources, so its styles
                // reach only the keyboard and its children.
                newDic.Source = new Uri("pack://application:,,,/FrontFace.TK.ContentPresenters;component/CustomVirtualKeyboardStyle.xaml", UriKind.Absolute);
                keyboard.Resources.MergedDictionaries.Add(newDic);
                grdVirtualKeyboard.Children.Add(keyboard);
            }

            webBrowser = new System.Windows.Forms.WebBrowser();
            // Docked to fill LayoutPanel so the page resizes with the panel.
            webBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
            LayoutPanel.Controls.Add(webBrowser);

            // Allowed Sites auslesen
            System.Collections.Generic.List<string> allowedSitesListBuffer = branolix.m.Sdk.Settings.Applications["FrontFace.TK.Core"].UserSettings["AllowedWebSites"].GetValue<System.Collections.Generic.List<string>>(null);
            // A missing setting yields null, which is replaced by an empty list so wfwb_Navigating
            // can read Count without a null check.
            if (allowedSitesListBuffer != null)
                allowedSitesList = allowedSitesListBuffer;
            else
                allowedSitesList = new System.Collections.Generic.List<string>();

            // Runs last, after allowedSitesList is set, because the Navigating handler it attaches
            // reads that list.
            initWebBrowser(webBrowser);
        }

        private void initWebBrowser(System.Windows.Forms.WebBrowser wfwb)
        {
            // Most handlers attached here are empty; only NewWindow and Navigating change
            // behaviour.
            wfwb.Navigated += new System.Windows.Forms.WebBrowserNavigatedEventHandler(wfwb_Navigated);
            wfwb.Navigating += new System.Windows.Forms.WebBrowserNavigatingEventHandler(wfwb_Navigating);
            wfwb.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(wfwb_DocumentCompleted);
            wfwb.DocumentTitleChanged += new EventHandler(wfwb_DocumentTitleChanged);
            wfwb.CanGoBackChanged += new EventHandler(wfwb_CanGoBackChanged);
            wfwb.CanGoForwardChanged += new EventHandler(wfwb_CanGoForwardChanged);
            wfwb.EncryptionLevelChanged += new EventHandler(wfwb_EncryptionLevelChanged);
            wfwb.FileDownload += new EventHandler(wfwb_FileDownload);
            wfwb.NewWindow += new System.ComponentModel.CancelEventHandler(wfwb_NewWindow);
            wfwb.ProgressChanged += new System.Windows.Forms.WebBrowserProgressChangedEventHandler(wfwb_ProgressChanged);
            wfwb.StatusTextChanged += new EventHandler(wfwb_StatusTextChanged);

            // Runs while this control is being built, so only dialogs already open at that moment
            // are closed.
            hideBrowserUploadDialog();

            // SET_FEATURE_ON_PROCESS makes these three settings apply to every browser in the
            // process, not just this one.
            CoInternetSetFeatureEnabled(INTERNETFEATURELIST.FEATURE_SECURITYBAND, SET_FEATURE_ON_PROCESS, true);
            CoInternetSetFeatureEnabled(INTERNETFEATURELIST.FEATURE_WEBOC_POPUPMANAGEMENT, SET_FEATURE_ON_PROCESS, true);
            CoInternetSetFeatureEnabled(INTERNETFEATURELIST.FEATURE_DISABLE_NAVIGATION_SOUNDS, SET_FEATURE_ON_PROCESS, true);
            wfwb.AllowWebBrowserDrop = false;
            wfwb.IsWebBrowserContextMenuEnabled = false;
            wfwb.ScriptErrorsSuppressed = true;
            wfwb.WebBrowserShortcutsEnabled = false;

            // Focuses the field webBrowser rather than the wfwb argument; when called from the
            // constructor both are the same browser.
            webBrowser.Focus();
        }

        void wfwb_StatusTextChanged(object sender, EventArgs e)
        {
        }

        void wfwb_ProgressChanged(object sender, System.Windows.Forms.WebBrowserProgressChangedEventArgs e)
        {
        }

        void wfwb_NewWindow(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Cancels every request to open a new window, so a page can only navigate inside this
            // browser, where wfwb_Navigating applies the allowed-site check.
            e.Cancel = true;
        }

        void wfwb_FileDownload(object sender, EventArgs e)
        {
        }

        void wfwb_EncryptionLevelChanged(object sender, EventArgs e)
        {
        }

        void wfwb_CanGoForwardChanged(object sender, EventArgs e)
        {
        }

        void wfwb_CanGoBackChanged(object sender, EventArgs e)
        {
        }

        void wfwb_DocumentTitleChanged(object sender, EventArgs e)
        {
        }

        void wfwb_DocumentCompleted(object sender, System.Windows.Forms.WebBrowserDocumentCompletedEventArgs e)
        {
        }

        /// <summary>
        /// A navigation is allowed when the URL starts with an allowed prefix or the list is
        /// empty; any other is cancelled.
        /// </summary>
        void wfwb_Navigating(object sender, System.Windows.Forms.WebBrowserNavigatingEventArgs e)
        {
            bool allowed = false;
            if (allowedSitesList.Count > 0)
            {
                foreach (string str in allowedSitesList)
                {
                    // Both sides are lowercased, so a prefix and a URL that differ only in case
                    // still match; the first match ends the loop.
                    if (e.Url.ToString().ToLower().StartsWith(str.ToLower()))
                    {
                        allowed = true;
                        break;
                    }
                }
            }
            else
                allowed = true;

            // Cancel stays false for an allowed URL, letting the navigation go ahead.
            e.Cancel = !allowed;
        }

        void wfwb_Navigated(object sender, System.Windows.Forms.WebBrowserNavigatedEventArgs e)
        {
        }

        static void hideBrowserUploadDialog()
        {
            // Looks up the top-level windows of class "#32770" and closes those of this process;
            // dialogs of other programs are left alone, and nothing is sent if no such window
            // exists when this runs.
            uint currentProcessId = (uint)System.Diagnostics.Process.GetCurrentProcess().Id;
            IntPtr windowsPtr = IntPtr.Zero;
            // Passing the last found handle as the window to search after walks the matching
            // windows one at a time; a zero result ends the loop.
            while (!(windowsPtr = FindWindowEx(IntPtr.Zero, windowsPtr, "#32770", null)).Equals(IntPtr.Zero))
            {
                GetWindowThreadProcessId(windowsPtr, out uint processId);
                if (processId == currentProcessId)
                    SendMessage(windowsPtr, WM_CLOSE, IntPtr.Zero, IntPtr.Zero);
            }
        }






        public int CurrentPageIndex
        {
            // Always 0, and PageCount is also 0, because a web page is not split into pages here;
            // NextPage and PreviousPage always return false.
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
            // Only the top folder is searched, and the first match in enumeration order wins
            // whichever of the four extensions it has; this search sits outside the try, so its
            // exceptions reach the caller.
            string pageFile = Directory.EnumerateFiles(folder, "*.*", SearchOption.TopDirectoryOnly).Where(f => f.ToLower().EndsWith(".url") || f.ToLower().EndsWith(".website") || f.ToLower().EndsWith(".htm") || f.ToLower().EndsWith(".html")).FirstOrDefault();

            if (string.IsNullOrEmpty(pageFile))
                return false;

            try
            {
                if (pageFile.ToLower().EndsWith(".htm") || pageFile.ToLower().EndsWith(".html"))
                {
                    webBrowser.Navigate(new Uri(string.Format("file:///{0}", pageFile)));
                }
                else
                {
                    StreamReader streamReader = new StreamReader(pageFile);
                    string line;
                    string url = string.Empty;
                    while ((line = streamReader.ReadLine()) != null)
                    {
                        if (line.StartsWith("URL="))
                        {
                            // Splitting into at most two parts keeps any '=' inside the address:
                            // "URL=x?a=1" gives "x?a=1". The match is case-sensitive and stops at
                            // the first such line.
                            url = line.Split("=".ToCharArray(), 2)[1];
                            break;
                        }
                    }
                    streamReader.Close();
                    webBrowser.Navigate(url);
                }
            }
            catch
            {
                // Any exception while reading the file or starting navigation makes Load return
                // false.
                return false;
            }

            return true;
        }

        public void Stop()
        {
        }

        public bool AllowAnimation
        {
            get { return false; }
        }

        public bool AllowKeyboard
        {
            // True even when UseOSK is off and no keyboard exists; ToggleKeyboard then only
            // changes the row layout.
            get { return true; }
        }

        public void ToggleKeyboard()
        {
            if (grdVirtualKeyboard.Visibility == System.Windows.Visibility.Visible)
            {
                // Stores the row's height and unit before collapsing it, so showing can restore
                // them; e.g. a row of 3* is saved as 3 and Star.
                oldRowHeight = rowVirtualKeyboard.Height.Value;
                oldRowUnitType = rowVirtualKeyboard.Height.GridUnitType;
                grdVirtualKeyboard.Visibility = System.Windows.Visibility.Hidden;
                gridSplitter.Visibility = System.Windows.Visibility.Hidden;
                rowVirtualKeyboard.Height = new System.Windows.GridLength(0);
            }
            else
            {
                // With nothing saved, on the first show or after a saved height of 0, the row gets
                // 2*.
                if (oldRowHeight != 0)
                    rowVirtualKeyboard.Height = new System.Windows.GridLength(oldRowHeight, oldRowUnitType);
                else
                    rowVirtualKeyboard.Height = new System.Windows.GridLength(2, System.Windows.GridUnitType.Star);

                gridSplitter.Visibility = System.Windows.Visibility.Visible;
                grdVirtualKeyboard.Visibility = System.Windows.Visibility.Visible;
                // Forces an immediate measure and layout pass so the keyboard recomputes its
                // layout against the row's new size.
                gridMain.InvalidateMeasure();
                gridMain.UpdateLayout();
                if (keyboard != null)
                    keyboard.ForceUpdateLayout();
            }
        }
    }
}
