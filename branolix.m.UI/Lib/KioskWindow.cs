using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Kiosk.Shell;

namespace branolix.m.UI.Lib
{
    /// <summary>
    /// The full-screen menu: one tile per folder of the shown menu folder (folders whose name
    /// starts with "." are left out), on the folder's background.jpg; a folder with subfolders
    /// opens as a submenu, any other one shows its content. The default menu also offers the
    /// language menus (the folders below LanguagePath). Leaving asks for the PIN while the
    /// DefaultUI allows it.
    /// </summary>
    public class KioskWindow : Window
    {
        private readonly DefaultUI ui;
        private readonly WrapPanel tiles = new WrapPanel { HorizontalAlignment = HorizontalAlignment.Center };
        private readonly TextBlock title = new TextBlock { FontSize = 36, Margin = new Thickness(10) };
        private readonly Button back = new Button { Content = "<", FontSize = 36, Width = 80 };
        private string folder;

        public KioskWindow(DefaultUI ui)
        {
            this.ui = ui;
            WindowStyle = WindowStyle.None;
            WindowState = WindowState.Maximized;

            var header = new DockPanel();
            header.Children.Add(back);
            header.Children.Add(title);
            var root = new DockPanel();
            DockPanel.SetDock(header, Dock.Top);
            root.Children.Add(header);
            root.Children.Add(new ScrollViewer { Content = tiles });
            Content = root;

            back.Click += (s, e) => Back();
            KeyDown += (s, e) => { if (e.Key == Key.Escape) Close(); };
            Closing += (s, e) => e.Cancel = !(ui.AllowShowingPINCodeDialog && new PinEntryWindow { Owner = this }.ShowPinDialog() == true);
            Closed += (s, e) => Application.Current?.Shutdown();
        }

        public void ShowMenu(string menuFolder)
        {
            folder = menuFolder;
            ui.AllowShowingPINCodeDialog = true;
            bool isRoot = folder == ui.CurrentUI.RootPath;
            bool isDefaultRoot = folder == ui.CurrentUI.DefaultRootPath;
            title.Text = isRoot ? "" : MenuItem.GetItem(folder, ui.CurrentUI.RootPath).Name;
            back.Visibility = isDefaultRoot ? Visibility.Collapsed : Visibility.Visible;

            // The menu folder's own background picture, as the configurator's item editor writes it.
            var background = MenuItem.LoadImage(Path.Combine(folder, "background.jpg"));
            if (background != null)
                Background = new ImageBrush(background) { Stretch = Stretch.UniformToFill };
            else
                ClearValue(BackgroundProperty);

            tiles.Children.Clear();
            foreach (var item in Entries(folder))
                AddTile(item, () => Open(item));
            // The default menu offers the language menus; one that is picked becomes the root.
            if (isDefaultRoot && Directory.Exists(ui.CurrentUI.LanguagePath))
                foreach (var language in Entries(ui.CurrentUI.LanguagePath))
                    AddTile(language, () => { ui.CurrentUI.RootPath = language.FolderPath; ShowMenu(language.FolderPath); });
        }

        private void AddTile(MenuItem item, System.Action open)
        {
            var tile = new StackPanel();
            tile.Children.Add(new Image { Source = item.Icon, Height = 96 });
            tile.Children.Add(new TextBlock { Text = item.Name, FontSize = 24, HorizontalAlignment = HorizontalAlignment.Center });
            var button = new Button { Content = tile, Width = 240, Height = 180, Margin = new Thickness(10) };
            if (item.HasCustomColor)
                button.Background = new SolidColorBrush(item.BackgroundColor);
            button.Click += (s, e) => open();
            tiles.Children.Add(button);
        }

        /// <summary>
        /// Up one menu; from the top of a language menu back to the default menu.
        /// </summary>
        private void Back()
        {
            if (folder == ui.CurrentUI.RootPath)
                ShowMenu(ui.CurrentUI.RootPath = ui.CurrentUI.DefaultRootPath);
            else
                ShowMenu(Path.GetDirectoryName(folder));
        }

        private IEnumerable<MenuItem> Entries(string menuFolder)
        {
            return Directory.EnumerateDirectories(menuFolder)
                .Where(d => !Path.GetFileName(d).StartsWith("."))
                .OrderBy(d => d)
                .Select(d => MenuItem.GetItem(d, ui.CurrentUI.RootPath))
                .Where(item => item != null);
        }

        private void Open(MenuItem item)
        {
            if (Entries(item.FolderPath).Any())
                ShowMenu(item.FolderPath);
            else
                ui.ShowContent(item);
        }
    }
}
