/*
 * Holds the plugin's user settings (location fields, three colors and two flags) and raises
 * PropertyChanged whenever one of them really changes, so bound views update. The constructor
 * fills defaults, and Load keeps them whenever its input cannot be read. Save and Load turn the
 * object into a flat XML string and back by hand, element by element. Colors travel as hex strings
 * through the _Xml properties, because the Color properties themselves are marked to be skipped by
 * XML serialization.
 */
using System.ComponentModel;
using System.Windows.Media;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace WeatherPlugin
{
    public class Settings : INotifyPropertyChanged
    {
        /// <summary>
        /// LocationDisplayName is left null here; Save then writes it as an empty element, and Load
        /// reads it back as an empty string.
        /// </summary>
        public Settings()
        {
            // ConvertFromString returns object, hence the cast; these literals use the same
            // #RRGGBB and #AARRGGBB hex forms that Color.ToString produces when saving.
            this.BackgroundColor = (Color)ColorConverter.ConvertFromString("#0012A6");
            this.LightColor = (Color)ColorConverter.ConvertFromString("#FFD3D3D3");
            this.TextColor = (Color)ColorConverter.ConvertFromString("#FFEEEEEE");

            this.UseAnimations = true;
            this.UseMetricSystem = true;

            this.Location = "0";
            this.LocationName = "Tel Aviv - Yafo , Israel";
        }

        private string _Location;
        public string Location
        {
            get{ return _Location ; }
            set
            {
                // Every setter follows this pattern: store and notify only when the value differs,
                // so assigning the current value raises no event.
                if (value != _Location)
                {
                    _Location = value;
                    onPropertyChanged("Location");
                }
            }
        }

        private string _LocationName;
        public string LocationName
        {
            get { return _LocationName; }
            set
            {
                if (value != _LocationName)
                {
                    _LocationName = value;
                    onPropertyChanged("LocationName");
                }
            }
        }

        private string _LocationDisplayName;
        public string LocationDisplayName
        {
            get { return _LocationDisplayName; }
            set
            {
                if (value != _LocationDisplayName)
                {
                    _LocationDisplayName = value;
                    onPropertyChanged("LocationDisplayName");
                }
            }
        }

        private Color _BackgroundColor;
        /// <summary>
        /// Skipped by XmlSerializer; the string property _XmlBackgroundColor carries this value
        /// under the BackgroundColor element name instead.
        /// </summary>
        [XmlIgnore]
        public Color BackgroundColor
        {
            get { return _BackgroundColor; }
            set
            {
                // Color is a struct, so != compares color values rather than references.
                if (value != _BackgroundColor)
                {
                    _BackgroundColor = value;
                    onPropertyChanged("BackgroundColor");
                }
            }
        }

        private Color _LightColor;
        [XmlIgnore]
        public Color LightColor
        {
            get { return _LightColor; }
            set
            {
                if (value != _LightColor)
                {
                    _LightColor = value;
                    onPropertyChanged("LightColor");
                }
            }
        }

        private Color _TextColor;
        [XmlIgnore]
        public Color TextColor
        {
            get { return _TextColor; }
            set
            {
                if (value != _TextColor)
                {
                    _TextColor = value;
                    onPropertyChanged("TextColor");
                }
            }
        }

        private bool _UseAnimations;
        public bool UseAnimations
        {
            get { return _UseAnimations; }
            set
            {
                if (value != _UseAnimations)
                {
                    _UseAnimations = value;
                    onPropertyChanged("UseAnimations");
                }
            }
        }

        private bool _UseMetricSystem;
        public bool UseMetricSystem
        {
            get { return _UseMetricSystem; }
            set
            {
                if (value != _UseMetricSystem)
                {
                    _UseMetricSystem = value;
                    onPropertyChanged("UseMetricSystem");
                }
            }
        }

        #region PropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged only when at least one handler is attached; callers pass the
        /// public property name, which bindings match as text.
        /// </summary>
        public void onPropertyChanged(string property)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(property));
        }
        #endregion

        /// <summary>
        /// The getter renders LightColor as a hex string, and the setter parses one back through
        /// LightColor's setter, so change notification still fires; unparsable text throws a
        /// FormatException, which Load turns into a reset to defaults.
        /// </summary>
        [XmlElement(ElementName="LightColor")]
        public string _XmlLightColor
        {
            get { return LightColor.ToString(); }
            set { LightColor = (Color)ColorConverter.ConvertFromString(value); }
        }

        [XmlElement(ElementName = "TextColor")]
        public string _XmlTextColor
        {
            get { return TextColor.ToString(); }
            set { TextColor = (Color)ColorConverter.ConvertFromString(value); }
        }

        [XmlElement(ElementName = "BackgroundColor")]
        public string _XmlBackgroundColor
        {
            get { return BackgroundColor.ToString(); }
            set { BackgroundColor = (Color)ColorConverter.ConvertFromString(value); }
        }


        #region Settings Load/Save
        /// <summary>
        /// Looks each expected element up by name under the root, whose own name is not checked; a
        /// missing element makes .Value throw on null, and bad bool or color text throws too.
        /// </summary>
        static public Settings Load(string settings)
        {
            try
            {
                XDocument doc = XDocument.Parse(settings);

                // Values pass through the public setters onto a fresh defaults object, each
                // replacing a constructor default.
                Settings resut = new Settings();
                resut._XmlBackgroundColor = (doc.Root.Element("BackgroundColor")).Value;
                resut._XmlTextColor = (doc.Root.Element("TextColor")).Value;
                resut._XmlLightColor = (doc.Root.Element("LightColor")).Value;
                // bool.Parse ignores case and surrounding whitespace, so the lowercase true/false
                // that Save writes parses back.
                resut.UseAnimations = bool.Parse(doc.Root.Element("UseAnimations").Value);
                resut.UseMetricSystem = bool.Parse(doc.Root.Element("UseMetricSystem").Value);
                resut.Location = (doc.Root.Element("Location")).Value;
                resut.LocationName = (doc.Root.Element("LocationName")).Value;
                resut.LocationDisplayName = (doc.Root.Element("LocationDisplayName")).Value;
                return resut;
            }
            catch
            {
                // Any failure discards the partly loaded values, so one bad element resets every
                // setting; the empty string that Save returns on error also lands here.
                return new Settings();
            }

            
        }

        /// <summary>
        /// Writes the element names Load reads, under a root named settings; their order does not
        /// matter, since Load finds each element by name.
        /// </summary>
        static public string Save(Settings settings)
        {
            try
            {
                XDocument doc = new XDocument();
                // XElement writes bools as lowercase true/false, and a null string becomes an
                // empty element instead of failing.
                doc.Add(new XElement("settings",
                    new XElement("Location", settings.Location),
                    new XElement("LocationName", settings.LocationName),
                    new XElement("LocationDisplayName", settings.LocationDisplayName),
                    new XElement("UseAnimations", settings.UseAnimations),
                    new XElement("UseMetricSystem", settings.UseMetricSystem),
                    new XElement("BackgroundColor", settings._XmlBackgroundColor),
                    new XElement("TextColor", settings._XmlTextColor),
                    new XElement("LightColor", settings._XmlLightColor)));

                return doc.ToString();
            }
            catch
            {
                // An empty result here makes a later Load fall back to defaults.
                return string.Empty;
            }
        }

        #endregion
    }
}
