using System;
using System.Windows;

namespace LicenseKeyEditor
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
		/// <summary>
		/// The Main-entry for the application.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode()]
		[System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
		[System.STAThreadAttribute()]
		public static void Main()
		{
			LicenseKeyEditor.App app = new LicenseKeyEditor.App();
            
            app.InitializeComponent();
			app.Run();
		}
    }
}
