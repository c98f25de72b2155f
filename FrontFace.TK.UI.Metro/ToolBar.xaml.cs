using System.Windows;
using System.Windows.Controls;
using branolix.m.UI;
using branolix.Localization.Wpf;

namespace branolix.FrontFace.TK.UI.Metro
{
    /// <summary>
    /// Interaktionslogik für ToolBar.xaml
    /// </summary>
    public partial class ToolBar : UserControl, IToolBar
    {
        DefaultUI _ui;

        public ToolBar(DefaultUI defaultUI)
        {
            InitializeComponent();

            _ui = defaultUI;

            // The close button is collapsed in the XAML and is shown only outside multi-screen
            // mode.
            if (!defaultUI.CurrentUI.MultiScreenMode)
                CloseButton.Visibility = Visibility.Visible;
        }

        public static readonly DependencyProperty MenuTitleProperty = DependencyProperty.Register("MenuTitle", typeof(string), typeof(ToolBar), new UIPropertyMetadata(""));
        public string MenuTitle
        {
            get { return (string)GetValue(MenuTitleProperty); }
            set { SetValue(MenuTitleProperty, value); }
        }

        /// <summary>
        /// This stays empty until the first SetPageCounter call.
        /// </summary>
        public static readonly DependencyProperty PageCounterProperty = DependencyProperty.Register("PageCounter", typeof(string), typeof(ToolBar), new UIPropertyMetadata(""));
        public string PageCounter
        {
            get { return (string)GetValue(PageCounterProperty); }
            set { SetValue(PageCounterProperty, value); }
        }

        // close menu
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            ((_ui.CurrentUI.ContentWindow) as IContentWindow).HideWindow();
        }

        private void btnPrevPage_Click(object sender, RoutedEventArgs e)
        {
            PreviousPage();
        }

        private void btnNextPage_Click(object sender, RoutedEventArgs e)
        {
            NextPage();
        }

        public void PreviousPage()
        {
            // Every page turn clears AllowShowingPINCodeDialog before the viewer moves.
            _ui.AllowShowingPINCodeDialog = false;

            _ui.ContentViewer.Presenter.PreviousPage();
            // The counter is refreshed from the viewer whether or not the page changed, so it
            // shows the actual index.
            _ui.SetPageCounter(_ui.ContentViewer.Presenter.CurrentPageIndex, _ui.ContentViewer.Presenter.PageCount);
        }

        public void NextPage()
        {
            _ui.AllowShowingPINCodeDialog = false;
            _ui.ContentViewer.Presenter.NextPage();
            _ui.SetPageCounter(_ui.ContentViewer.Presenter.CurrentPageIndex, _ui.ContentViewer.Presenter.PageCount);
        }

        /// <summary>
        /// current is 1-based: page 1 hides previous and the last page hides next; e.g. 3/5 shows
        /// both buttons, 1/1 hides both.
        /// </summary>
        public void SetPageCounter(int current, int count)
        {
            PageCounter = current + "/" + count;

            // hide button if first page ist loaded
            if (current == 1)
                PrevPageButton.Visibility = Visibility.Hidden;
            else
                PrevPageButton.Visibility = Visibility.Visible;

            //hide button if last page is loaded
            if (current == count)
                NextPageButton.Visibility = Visibility.Hidden;
            else
                NextPageButton.Visibility = Visibility.Visible;
        }

        public void HideNavigationButtons()
        {
            HideNavigationLeftButton();
            HideNavigationRightButton();
        }

        public void HideNavigationLeftButton()
        {
            PrevPageButton.Visibility = Visibility.Hidden;
        }

        public void HideNavigationRightButton()
        {
            NextPageButton.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// KeyboardButton starts collapsed in the XAML; this is the only shown way to make it
        /// visible.
        /// </summary>
        public void ShowKeyboardButton()
        {
            KeyboardButton.Visibility = Visibility.Visible;
        }

        public void HideKeyboardButton()
        {
            // This uses Collapsed, matching the XAML default, whereas the navigation buttons use
            // Hidden.
            KeyboardButton.Visibility = Visibility.Collapsed;
        }

        public void ShowNavigationButtons()
        {
            ShowNavigationLeftButton();
            ShowNavigationRightButton();
        }

        public void ShowNavigationLeftButton()
        {
            PrevPageButton.Visibility = Visibility.Visible;
        }

        public void ShowNavigationRightButton()
        {
            NextPageButton.Visibility = Visibility.Visible;
        }

        private void btnShowOSK_Click(object sender, RoutedEventArgs e)
        {
            _ui.ContentViewer.Presenter.ToggleKeyboard();
        }
    }
}
