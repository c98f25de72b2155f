/*
 * Builds the kiosk's content window from three controls that the current user interface's assembly
 * supplies by class name. It finds the content presenter inside the viewer by walking the logical
 * tree. The title bar sits on top, and the tool bar lies over the viewer in the second row.
 * Closing the window only hides it and lets the menu ask for the PIN again.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using branolix.m.UI.Sections.Titlebars;

namespace branolix.m.UI.Lib
{
    /// <summary>
    /// The content viewer inside the UI's own ContentViewer control.
    /// </summary>
    public class ContentViewerSection
    {
        internal ContentViewerSection(UserControl view)
        {
            Presenter = FindPresenter(view);
        }

        public IContentPresenter Presenter { get; private set; }

        /// <summary>
        /// Searches depth-first: the first element that implements the interface wins, and null
        /// comes back when none does.
        /// </summary>
        private static IContentPresenter FindPresenter(object element)
        {
            if (element is IContentPresenter)
                return (IContentPresenter)element;
            if (element is DependencyObject)
                foreach (object child in LogicalTreeHelper.GetChildren((DependencyObject)element))
                {
                    var found = FindPresenter(child);
                    if (found != null)
                        return found;
                }
            return null;
        }
    }

    /// <summary>
    /// The content window: the UI's TitleBar above its ContentViewer, with its ToolBar over it.
    /// The three are the UI assembly's own classes of those names.
    /// </summary>
    public class ContentWindow : Window, IContentWindow
    {
        private readonly DefaultUI ui;

        public ContentWindow(DefaultUI ui)
        {
            this.ui = ui;
            WindowStyle = WindowStyle.None;
            Assembly assembly = ui.CurrentUI.GetType().Assembly;
            // The tool bar's constructor must take the DefaultUI, while the viewer and the title
            // bar need parameterless constructors.
            var view = (UserControl)Activator.CreateInstance(UIType(assembly, "ContentViewer"));
            ToolBar = (IToolBar)Activator.CreateInstance(UIType(assembly, "ToolBar"), ui);
            TitleBar = (ITitleBar)Activator.CreateInstance(UIType(assembly, "TitleBar"));
            // A viewer with a ToolBar property gets the tool bar; a viewer without one is left as
            // it is.
            view.GetType().GetProperty("ToolBar")?.SetValue(view, ToolBar);
            Viewer = new ContentViewerSection(view);

            var grid = new Grid();
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition());
            foreach (UIElement part in new[] { (UIElement)TitleBar, view, (UIElement)ToolBar })
                grid.Children.Add(part);
            Grid.SetRow(view, 1);
            Grid.SetRow((UIElement)ToolBar, 1);
            Content = grid;

            // Closed by the user, the window is only hidden, so it can show the next content.
            Closing += (s, e) => { e.Cancel = true; HideWindow(); };
        }

        public ContentViewerSection Viewer { get; private set; }
        public IToolBar ToolBar { get; private set; }
        public ITitleBar TitleBar { get; private set; }

        private static Type UIType(Assembly assembly, string name)
        {
            // First throws when the assembly has no UIElement type of that simple name; when there
            // are several, the first one that GetTypes returns is used.
            return assembly.GetTypes().First(t => t.Name == name && typeof(UIElement).IsAssignableFrom(t));
        }

        public void HideWindow()
        {
            Hide();
            ui.AllowShowingPINCodeDialog = true;
        }
    }
}
