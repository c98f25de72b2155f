/*
 * Backs a location search view: the bound QueryText drives QueryCollection, which asks
 * WeatherChartControl.QueryLocation for matching LocationInfo items each time it is read. When the
 * search yields nothing, the collection holds the single string "Wait", which
 * MyDataTemplateSelector shows with its "Wait" template. WaitMessage supplies one localized
 * waiting text from the assembly's resources.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Resources;
using System.Windows.Threading;
using branolix.Controls.WeatherChart;

namespace WeatherPlugin
{
    public class ViewModel : INotifyPropertyChanged
    {
        List<string> _waitMessages = new List<string>();

        public ViewModel()
        {
            // The base name must match the embedded resources' full name, or GetString throws
            // MissingManifestResourceException.
            ResourceManager rm = new ResourceManager("WeatherPlugin.Properties.Resources", this.GetType().Assembly);
            _waitMessages.Add(rm.GetString("strWeatherWaitMessage"));
        }


        public System.Collections.IEnumerable WaitMessage 
        {
            get { return _waitMessages; }
        }

        private string _QueryText;
        public string QueryText 
        {
            get
            {
                return _QueryText;
            }
            set
            {
                if (_QueryText != value)
                {
                    _QueryText = value;
                    OnPropertyChanged("QueryText");
                    // Clearing the stored list and announcing QueryCollection makes bindings
                    // re-read the getter, which runs the new search.
                    _QueryCollection = null;
                    OnPropertyChanged("QueryCollection");
                }
            }
        }


        public System.Collections.IEnumerable _QueryCollection = null;

        public System.Collections.IEnumerable QueryCollection 
        {
            get
            {
                // A null query gives an empty list; any other text, even an empty string, is
                // searched again on every read, replacing the stored value.
                if (QueryText == null)
                    _QueryCollection = new List<LocationInfo>();
                
            
                if (QueryText != null)
                {
                   List<LocationInfo> result =  WeatherChartControl.QueryLocation(QueryText);
                    if (result.Count > 0)
                        _QueryCollection = result;
                    else
                        _QueryCollection = new List<string>() {"Wait"};
                }
                return _QueryCollection; 
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string prop)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(prop));
        }

        #endregion
    }
}
