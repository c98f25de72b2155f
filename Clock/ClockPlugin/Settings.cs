/*
 * Holds the clock's display settings and raises PropertyChanged when one of them changes. Each
 * setter stores the value and raises the event only when the value differs from the current one.
 * Save writes one XML element per property. Load reads those elements back and returns defaults if
 * anything in the string fails to parse.
 */
using System;
using System.Xml.Linq;
using System.Windows.Media;
using System.ComponentModel;

namespace ClockPlugin
{
    public class Settings : INotifyPropertyChanged
    {
        #region Parameters

		/// <summary>
		/// Defaults used when no saved settings exist or loading fails.
		/// </summary>
		private string timeFormat = "H:mm";
        public string TimeFormat
        {
            get { return timeFormat; }
            set
            {
                // Skipping equal values keeps no-op assignments from raising events and re-saving
                // the host parameters.
                if (value != timeFormat)
                {
					timeFormat = value;
                    OnPropertyChanged("TimeFormat");
                }
            }
        }

		private string dateFormat = "dd/MM-yyyy";
		public string DateFormat
		{
			get { return dateFormat; }
			set
			{
				if (value != dateFormat)
				{
					dateFormat = value;
					OnPropertyChanged("DateFormat");
				}
			}
		}

        private double padding = 0;
        public double Padding
        {
			get { return padding; }
            set
            {
				// Since NaN never equals itself, assigning NaN raises the event every time.
				if (value != padding)
                {
                    padding = value;
                    OnPropertyChanged("Padding");
                }
            }
        }

        private Color background = Colors.White;
        public Color BackgroundColor
        {
            get { return background; }
            set
            {
                if (value != background)
                {
                    background = value;
                    OnPropertyChanged("BackgroundColor");
                }
            }
        }

        private Color foreground = Colors.Black;
        public Color ForegroundColor
        {
            get { return foreground; }
            set
            {
                if (value != foreground)
                {
                    foreground = value;
                    OnPropertyChanged("ForegroundColor");
                }
            }
        }

        private bool showDate = true;
        public bool ShowDate
        {
            get { return showDate; }
            set
            {
                if (value != showDate)
                {
                    showDate = value;
					OnPropertyChanged("ShowDate");
                }
            }
        }

		private ClockStyle style = ClockStyle.Digital;
		public ClockStyle Style
		{
			get { return style; }
			set
			{
				if (value != style)
				{
					style = value;
					OnPropertyChanged("Style");
				}
			}
		}


        #endregion

		/// <summary>
		/// Bools are written as true or false and the style as its enum name. Colors use
		/// Color.ToString, giving the #AARRGGBB form, so white becomes #FFFFFFFF.
		/// </summary>
		public static string Save(Settings settings)
        {
            XDocument doc = new XDocument(
                new XElement("Settings",
                    new XElement("TimeFormat", settings.TimeFormat),
					new XElement("DateFormat", settings.DateFormat),

                    new XElement("Padding", settings.Padding),

					new XElement("ShowDate", settings.ShowDate),

                    new XElement("BackgroundColor", settings.BackgroundColor.ToString()),
					new XElement("ForegroundColor", settings.ForegroundColor.ToString()),
					new XElement("Style", settings.Style)
                    ));
            return doc.ToString();
        }

        /// <summary>
        /// Any exception, such as a null or malformed string or a missing Padding or ShowDate
        /// element, discards every value read so far and returns all defaults. A missing TimeFormat
        /// or DateFormat element does not fail; it just sets that format to null.
        /// </summary>
        public static Settings Load(string settings)
        {
            try
            {
                XDocument doc = XDocument.Parse(settings);
                Settings newSettings = new Settings();


				newSettings.TimeFormat = (string)doc.Root.Element("TimeFormat");
				newSettings.DateFormat = (string)doc.Root.Element("DateFormat");
				newSettings.Padding = (double)doc.Root.Element("Padding");

				newSettings.ShowDate = (bool)doc.Root.Element("ShowDate");
				// Enum.Parse is case-sensitive and throws on an unknown name, which resets every
				// setting.
				newSettings.Style = (ClockStyle)Enum.Parse(typeof(ClockStyle), (string)doc.Root.Element("Style"));


				// ColorConverter reads back the #AARRGGBB strings that Save writes, as well as
				// named colours.
				newSettings.BackgroundColor = (Color)ColorConverter.ConvertFromString((string)doc.Root.Element("BackgroundColor"));
				newSettings.ForegroundColor = (Color)ColorConverter.ConvertFromString((string)doc.Root.Element("ForegroundColor"));

				return newSettings;
            }
            catch
            {
                return new Settings();
            }
        }


        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// With no subscribers the event is null, and nothing is raised.
        /// </summary>
        private void OnPropertyChanged(String info)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(info));
        }

    }
}
