using System;
using System.IO;
using System.Linq;
using System.Reflection;
using branolix.m.Sdk;

namespace branolix.m.UI
{
    /// <summary>
    /// A kiosk user interface found on disk; Settings are its user settings once loaded.
    /// </summary>
    public class UIInfo
    {
        public string Path { get; set; }
        public string Directory { get { return System.IO.Path.GetDirectoryName(Path); } }
        public SettingsList Settings { get; set; }
        public string Name { get { return System.IO.Path.GetFileNameWithoutExtension(Path); } }

        public override string ToString()
        {
            return Name;
        }
    }

    public static class UISearcher
    {
        /// <summary>
        /// An exe that holds a UserInterface subclass is a UI. It is inspected in a domain of its
        /// own, which is unloaded again, so the file is not kept loaded.
        /// </summary>
        public static UIInfo IsUI(string exePath)
        {
            AppDomain domain = AppDomain.CreateDomain("UISearcher");
            try
            {
                domain.SetData("path", exePath);
                domain.DoCallBack(InspectAssemblyInDomain);
                return true.Equals(domain.GetData("isUI")) ? new UIInfo { Path = Path.GetFullPath(exePath) } : null;
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        private static void InspectAssemblyInDomain()
        {
            var domain = AppDomain.CurrentDomain;
            try
            {
                var assembly = Assembly.LoadFrom((string)domain.GetData("path"));
                domain.SetData("isUI", assembly.GetTypes().Any(t => t.IsSubclassOf(typeof(UserInterface))));
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("UISearcher: " + ex.Message);
            }
        }
    }
}
