using System.Globalization;
using System.Threading;

namespace branolix.Localization.Wpf
{
    /// <summary>
    /// The culture that the user interface's resources are looked up in.
    /// </summary>
    public static class CultureManager
    {
        public static CultureInfo UICulture
        {
            get { return Thread.CurrentThread.CurrentUICulture; }
            set
            {
                Thread.CurrentThread.CurrentUICulture = value;
                CultureInfo.DefaultThreadCurrentUICulture = value;
            }
        }
    }
}
