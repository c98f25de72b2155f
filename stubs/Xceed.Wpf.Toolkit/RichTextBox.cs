// Stand-in for the WPF toolkit's RichTextBox: a rich text box whose document is its Text as plain
// text; edits flow back into Text.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Xceed.Wpf.Toolkit
{
    public class RichTextBox : System.Windows.Controls.RichTextBox
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(RichTextBox),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((RichTextBox)d).Show()));

        private bool editing;

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        private void Show()
        {
            if (!editing)
                Document = new FlowDocument(new Paragraph(new Run(Text ?? "")));
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            editing = true;
            // Written back as the current value, so a one-way binding on Text stays in place.
            SetCurrentValue(TextProperty, new TextRange(Document.ContentStart, Document.ContentEnd).Text.TrimEnd('\r', '\n'));
            editing = false;
        }
    }
}
