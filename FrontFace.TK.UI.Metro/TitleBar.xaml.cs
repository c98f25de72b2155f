namespace branolix.FrontFace.TK.UI.Metro {
    using System;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;
    
    
    public partial class TitleBar : System.Windows.Controls.UserControl, branolix.m.UI.Sections.Titlebars.ITitleBar {
        
        public TitleBar() {
            this.InitializeComponent();
        }
        
        /// <summary>
        /// Default is an empty string, so MenuTitle reads "" rather than null until set.
        /// </summary>
        public static readonly DependencyProperty MenuTitleProperty = DependencyProperty.Register(PluginSupport.StringPool.ReadString(639), typeof(string), typeof(TitleBar), new UIPropertyMetadata(""));
        
        /// <summary>
        /// Same empty-string default as MenuTitle, so an unset counter reads "" rather than null.
        /// </summary>
        public static readonly DependencyProperty PageCounterProperty = DependencyProperty.Register(PluginSupport.StringPool.ReadString(658), typeof(string), typeof(TitleBar), new UIPropertyMetadata(""));

        public string MenuTitle {
            get {
                return (string)GetValue(MenuTitleProperty);
            }
            set {
                SetValue(MenuTitleProperty, value);
            }
        }

        public string PageCounter {
            get {
                return (string)GetValue(PageCounterProperty);
            }
            set {
                SetValue(PageCounterProperty, value);
            }
        }

        /// <summary>
        /// Both numbers go to the table's format string, current first and then count. Neither is
        /// checked, so current may be zero, negative or above count.
        /// </summary>
        public void SetPageCounter(int current, int count) {
            PageCounter = String.Format(PluginSupport.StringPool.ReadString(557), current, count);
        }
    }
}
