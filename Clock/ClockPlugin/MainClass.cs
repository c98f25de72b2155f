/*
 * Plugin entry class for the host. It restores its Settings from the host's Parameters string and
 * writes them back as XML on every property change. The display control is built once and cached.
 * A new settings editor is built on each request, and it shares the same Settings instance.
 */
using System.Windows;
using System.Windows.Controls;
using FrontFace.Plugin;
using System.ComponentModel;

[assembly: Plugin("MainClass", "Clock")]

namespace ClockPlugin
{
	public class MainClass : Plugin
	{
	    private UserControl uiControl = null;
		/// <summary>
		/// The constructor replaces this instance with the result of Load.
		/// </summary>
		Settings settings = new Settings();

		public MainClass() 
		{
			// Load falls back to default Settings when the string can't be parsed, so a plugin
			// with no stored parameters starts with defaults.
			settings = Settings.Load(this.Parameters);
			// Every single property change re-serializes the whole Settings object into
			// Parameters.
			settings.PropertyChanged += new PropertyChangedEventHandler(
				(s, e) => Parameters = Settings.Save(settings));

		}
		public override UIElement GetUserInterface()
		{
		    // MainUserControl reads settings only in its constructor, so later setting changes do
		    // not alter the cached control.
		    if (this.uiControl == null)
		        this.uiControl = new MainUserControl(settings);
            return this.uiControl;
		}


		public override void Start()
		{
			base.Start();
		}


		public override void Free()
		{
			base.Free();
		}

		public override string GetDescription(bool detailed)
		{
			if (detailed)
			{
				return "Clock is design to provide a nice and simple clock to your frontend.\r\n"+
				"\r\n"+

				"Author: Jordan Example\r\n"+
				"e-mail: author@vendor.example\r\n"+
				"Web site: http://www.vendor.example\r\n"+
				"Support forum: http://www.vendor.example/forum\r\n"+
				"\r\n"+

				"Clock is licensed according to the terms of the GNU General Public License (GNU GPL for open source projects http://www.gnu.org/licenses/gpl.txt) as published by the Free Software Foundation (version 3 of the License, http://www.gnu.org/licenses/gpl-3.0.html).If you require FrontFace plugins without the use of GPL, please contact support@vendor.example to acquire an FrontFace Source Code License).\r\n"+
				"\r\n"+

				"You may not engage in any activity that interferes with or disrupts Clock or the servers and networks which are connected to Clock.";
			}
			else
			{
				return "Clock is design to provide a nice and simple clock to your frontend.";
			}
		}


		public override UIElement GetSettingsUserInterface()
		{
			// Edits made in this control change the shared Settings, and that triggers the save to
			// Parameters.
			return new SettingsUserControl(settings);
		}
	}
}
