using System.Resources;

namespace WeatherPlugin.Properties
{
    /// <summary>
    /// The strings of Resources.resx.
    /// </summary>
    internal static class Resources
    {
        private static readonly ResourceManager manager = new ResourceManager("WeatherPlugin.Properties.Resources", typeof(Resources).Assembly);

        internal static string strDescription { get { return manager.GetString("strDescription"); } }
        internal static string strDescriptionLong { get { return manager.GetString("strDescriptionLong"); } }
    }
}
