using System.Linq;
using System.Windows;
using branolix.m.UI.Lib;

namespace branolix.m.UI
{
    /// <summary>
    /// The kiosk's default behaviour for a user interface: the menu window built from the UI's
    /// root folder, and the content window with the UI's own ContentViewer, ToolBar and TitleBar.
    /// </summary>
    public class DefaultUI
    {
        private KioskWindow kioskWindow;
        private ContentWindow contentWindow;

        public DefaultUI(UserInterface ui)
        {
            CurrentUI = ui;
        }

        public UserInterface CurrentUI { get; private set; }

        /// <summary>
        /// Leaving the kiosk asks for the PIN only while this holds: it is set whenever the menu
        /// shows and cleared on every page turn.
        /// </summary>
        public bool AllowShowingPINCodeDialog { get; set; }

        /// <summary>
        /// The UI's content viewer, once the content window has been opened.
        /// </summary>
        public ContentViewerSection ContentViewer { get; private set; }

        internal void Show()
        {
            // A new kiosk starts with an empty menu, as the configurator's menu editor does.
            System.IO.Directory.CreateDirectory(CurrentUI.RootPath);
            kioskWindow = new KioskWindow(this);
            kioskWindow.Show();
            kioskWindow.ShowMenu(CurrentUI.RootPath);
        }

        /// <summary>
        /// Shows the content's page on the tool bar and the title bar, after loading and after
        /// every page turn.
        /// </summary>
        public void SetPageCounter(int current, int count)
        {
            contentWindow.ToolBar.SetPageCounter(current, count);
            contentWindow.TitleBar.SetPageCounter(current, count);
        }

        internal void ShowContent(MenuItem item)
        {
            if (contentWindow == null)
            {
                contentWindow = new ContentWindow(this);
                ContentViewer = contentWindow.Viewer;
                CurrentUI.ContentWindow = contentWindow;
                var secondScreen = System.Windows.Forms.Screen.AllScreens.Skip(1).FirstOrDefault();
                if (CurrentUI.MultiScreenMode && secondScreen != null)
                {
                    contentWindow.Left = secondScreen.Bounds.Left;
                    contentWindow.Top = secondScreen.Bounds.Top;
                }
                else
                    contentWindow.Owner = kioskWindow;
            }

            var presenter = ContentViewer.Presenter;
            if (!presenter.Load(item.FolderPath))
                return;

            contentWindow.TitleBar.MenuTitle = contentWindow.ToolBar.MenuTitle = item.Name;
            if (presenter.PageCount > 0)
                SetPageCounter(presenter.CurrentPageIndex, presenter.PageCount);
            else
            {
                contentWindow.ToolBar.HideNavigationButtons();
                contentWindow.TitleBar.PageCounter = "";
            }

            if (presenter.AllowKeyboard)
                contentWindow.ToolBar.ShowKeyboardButton();
            else
                contentWindow.ToolBar.HideKeyboardButton();

            contentWindow.Show();
            contentWindow.WindowState = WindowState.Maximized;
        }
    }
}
