using System;
using System.Windows;
using System.Windows.Controls;

namespace branolix.FrontFace.TK.UI.Glass
{
	/// <summary>
	/// Interaction logic for TitleBar.xaml.
	/// </summary>
	public partial class TitleBar : UserControl, branolix.m.UI.Sections.Titlebars.ITitleBar
	{

		/// <summary>
		/// Defaults to an empty string, so an unset title reads as blank, never null.
		/// </summary>
		public static readonly DependencyProperty MenuTitleProperty =
		DependencyProperty.Register("MenuTitle", typeof(string),
		typeof(TitleBar), new UIPropertyMetadata(""));

		public static readonly DependencyProperty PageCounterProperty =
		DependencyProperty.Register("PageCounter", typeof(string),
		typeof(TitleBar), new UIPropertyMetadata(""));

		public string MenuTitle
		{
			get { return (string)GetValue(MenuTitleProperty);}
			set { SetValue(MenuTitleProperty, value);}
		}

		public string PageCounter
		{
			get { return (string)GetValue(PageCounterProperty); }
			set { SetValue(PageCounterProperty, value); }
		}

		public void SetPageCounter(int current, int count)
		{
			// The localized pattern gets current as {0} and count as {1}, both unchecked; a
			// placeholder index above 1 throws FormatException.
			PageCounter = String.Format(Res.APP_CONTROL_PAGER, current, count);

		}

		public TitleBar()
		{
			this.InitializeComponent();
		}

	}
}
