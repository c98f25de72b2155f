/*
 * Sets up a UserInterface whose root directory comes from the "root" entry of the "paths" user
 * settings, then derives the language directory beneath it. LoadUI applies the default language as
 * the UI culture before building a DefaultUI and handing it to the base class.
 */
using System.IO;
using System.Globalization;
using System.Windows;
using branolix.m.UI;
using branolix.Localization.Wpf;

namespace branolix.FrontFace.TK.UI.Metro
{
    public class Main : UserInterface
    {
        DefaultUI _ui;

        public Main()
        {
            #region Root-Path Detection
            var rootPath = Settings.UserSettings["paths"].GetValue<string>("root");

            // resolve default or relative root path against the application directory
            if (rootPath == "root" || !Path.IsPathRooted(rootPath))
            {
                // A setting of "root" becomes a "root" folder under ApplicationCoreDir, and a
                // relative setting such as "..\data" is resolved against that directory;
                // GetFullPath then collapses the ".." segments.
                RootPath = Path.Combine(ApplicationCoreDir, rootPath);
                RootPath = Path.GetFullPath(RootPath);
            }
            else
            {
                RootPath = rootPath;
            }

            DefaultRootPath = RootPath;
            #endregion

            #region Language Path
            // Depends on RootPath, so it is computed only after the root resolution above.
            LanguagePath = Path.Combine(RootPath, MenuItem.LANG_PATH);
            LanguagePath = Path.GetFullPath(LanguagePath);
            #endregion
        }

        public override void LoadUI()
        {
            // The culture is assigned before DefaultUI is constructed.
            CultureManager.UICulture = CultureInfo.CreateSpecificCulture(DefaultLanguage);

            _ui = new DefaultUI(this);
            base.LoadUI(_ui);
        }

    }
}
