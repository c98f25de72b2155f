/*
 * Gives access to the configurator's stored settings through one shared instance. Each property
 * reads or writes the base class's value under its own name and falls back to the attribute's
 * default when nothing is stored.
 */
using System.Configuration;

namespace branolix.FrontFace.TK.Configurator.Properties
{
    /// <summary>
    /// The configurator's settings: where the kiosk core and the user interfaces are (relative to
    /// the configurator), and per user the last folders used and the window's placement.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so its indexer can be used from several threads. Changes
        /// persist only once Save is called.
        /// </summary>
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        /// <summary>
        /// This setting is application-scoped, so it is read-only here and has no setter.
        /// </summary>
        [ApplicationScopedSetting, DefaultSettingValue(".")]
        public string CorePath { get { return (string)this["CorePath"]; } }

        [ApplicationScopedSetting, DefaultSettingValue(".")]
        public string UserInterfacesPath { get { return (string)this["UserInterfacesPath"]; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string LastUsedImageFolder { get { return (string)this["LastUsedImageFolder"]; } set { this["LastUsedImageFolder"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string LastUsedVideoFolder { get { return (string)this["LastUsedVideoFolder"]; } set { this["LastUsedVideoFolder"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string LastUsedXPSFolder { get { return (string)this["LastUsedXPSFolder"]; } set { this["LastUsedXPSFolder"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string LastUsedHTMLFolder { get { return (string)this["LastUsedHTMLFolder"]; } set { this["LastUsedHTMLFolder"] = value; } }

        /// <summary>
        /// Holds the text that WindowPlacementStore.SavePlacement gives and RestorePlacement reads
        /// back. It is written only when the configurator window closes, so it stays empty until
        /// then.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string WindowPlacement { get { return (string)this["WindowPlacement"]; } set { this["WindowPlacement"] = value; } }
    }
}
