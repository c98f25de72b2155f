using System.IO;
using System.Reflection;

namespace branolix.m.Sdk
{
    /// <summary>
    /// The running program's applications, loaded on first use from the settings files beside the
    /// entry assembly: the defaults, then the user's values over them.
    /// </summary>
    public static class Settings
    {
        public const string DefaultsFileName = "settings.ini";
        public const string UserFileName = "settings.user.ini";

        private static ApplicationsList applications;

        public static ApplicationsList Applications
        {
            get
            {
                if (applications == null)
                {
                    string directory = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
                    applications = ApplicationsList.LoadAppSettings(Path.Combine(directory, DefaultsFileName), true, false);
                    ApplicationsList.LoadAppSettings(applications, Path.Combine(directory, UserFileName), false, true);
                }
                return applications;
            }
        }
    }
}
