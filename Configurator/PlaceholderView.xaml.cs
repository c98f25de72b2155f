/*
 * Code-behind that only loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace App.Dialogs
{
  public partial class PlaceholderView : UserControl
  {
    public PlaceholderView()
    {
      this.InitializeComponent();
    }
  }
}
