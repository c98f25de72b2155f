/*
 * Shows the seven content kinds, each paired with its display name, with the first one already
 * selected. OK closes the dialog with a true result only while an entry is selected, and the
 * caller then reads the chosen TemplateEntry from the list.
 */
using System.Windows;

namespace App.Dialogs
{
    /// <summary>
    /// Asks which kind of content to add to a menu folder: one entry per kind that MenuEditorView
    /// handles.
    /// </summary>
    public partial class AddItemDialog : Window
    {
        public AddItemDialog()
        {
            InitializeComponent();
            // The list shows each entry's Name, since ToString gives it, while Type carries the
            // kind that is added.
            lbTypeSelection.ItemsSource = new[]
            {
                new TemplateEntry { Type = ContentKind.Unknown, Name = "Pictures" },
                new TemplateEntry { Type = ContentKind.Document, Name = "Video" },
                new TemplateEntry { Type = ContentKind.Spreadsheet, Name = "XPS document" },
                new TemplateEntry { Type = ContentKind.Xps, Name = "Web page" },
                new TemplateEntry { Type = ContentKind.Presentation, Name = "Link (URL)" },
                new TemplateEntry { Type = ContentKind.Pdf, Name = "Variables file" },
                new TemplateEntry { Type = ContentKind.Html, Name = "Plug-in" },
            };
            lbTypeSelection.SelectedIndex = 0;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (lbTypeSelection.SelectedItem != null)
                DialogResult = true;
        }
    }
}
