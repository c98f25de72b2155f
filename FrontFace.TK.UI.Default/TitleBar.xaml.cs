/*
 * A WPF user control for the ITitleBar role that exposes two bindable string dependency
 * properties, a menu title and a page counter text, both starting as empty strings. Callers update
 * the counter either by assigning PageCounter directly or through SetPageCounter, which builds the
 * label from two page numbers.
 */
using System.Timers;
using System.Windows;
using System.Windows.Controls;

using branolix.m.UI.Lib;
using branolix.m.UI.Sections.Titlebars;

namespace branolix.FrontFace.TK.UI.Default
{
    /// <summary>
    /// Interaktionslogik für TitleBar.xaml
    /// </summary>
    public partial class TitleBar : UserControl, ITitleBar
    {
        public TitleBar()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The empty-string default means the getter returns "" rather than null until a value is
        /// set.
        /// </summary>
        public static readonly DependencyProperty MenuTitleProperty = DependencyProperty.Register("MenuTitle", typeof(string),
            typeof(TitleBar), new UIPropertyMetadata(""));

        public string MenuTitle
        {
            set
            {
                SetValue(MenuTitleProperty, value);
            }
            get
            {
                return ((string)GetValue(MenuTitleProperty));
            }
        }

        public static readonly DependencyProperty PageCounterProperty = DependencyProperty.Register("PageCounter", typeof(string),
            typeof(TitleBar), new UIPropertyMetadata(""));

        public string PageCounter
        {
            set
            {
                SetValue(PageCounterProperty, value);
            }
            get
            {
                return ((string)GetValue(PageCounterProperty));
            }
        }

        /// <summary>
        /// For current 2 and count 5 this yields "Seite 2/5"; no range check is made, so zero or a
        /// current above count is shown as given.
        /// </summary>
        public void SetPageCounter(int current, int count)
        {
            PageCounter = "Seite " + current + "/" + count;
        }
    }
}
