using System.IO;
using branolix.m.Sdk;

namespace branolix.m.UI
{
    /// <summary>
    /// The base of a kiosk user interface. Its settings are the UI's own application, read from
    /// ".ini" beside its exe with "user.ini" over it.
    /// </summary>
    public class UserInterface
    {
        public UserInterface()
        {
            ApplicationCoreDir = Path.GetDirectoryName(GetType().Assembly.Location);
            var applications = ApplicationsList.LoadAppSettings(Path.Combine(ApplicationCoreDir, ".ini"), true, false);
            ApplicationsList.LoadAppSettings(applications, Path.Combine(ApplicationCoreDir, "user.ini"), false, true);
            Settings = applications.Count > 0 ? applications[0] : new ApplicationSettings();
        }

        public ApplicationSettings Settings { get; private set; }

        /// <summary>
        /// The menu's root folder.
        /// </summary>
        public string RootPath { get; set; }
        public string DefaultRootPath { get; set; }
        public string LanguagePath { get; set; }
        public string ApplicationCoreDir { get; private set; }

        public string DefaultLanguage
        {
            get { return Settings.UserSettings["language"].GetValue<string>("en-US"); }
        }

        /// <summary>
        /// The content opens on the second screen while the menu stays on the first.
        /// </summary>
        public bool MultiScreenMode
        {
            get { return Settings.UserSettings["MultiScreenMode"].GetValue<bool>(false); }
        }

        /// <summary>
        /// The window that shows the content (an IContentWindow), once it is open.
        /// </summary>
        public object ContentWindow { get; set; }

        public virtual void LoadUI()
        {
        }

        /// <summary>
        /// Shows the kiosk window of the given UI.
        /// </summary>
        public void LoadUI(DefaultUI ui)
        {
            ui.Show();
        }
    }
}
