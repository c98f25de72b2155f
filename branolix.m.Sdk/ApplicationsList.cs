using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace branolix.m.Sdk
{
    /// <summary>
    /// One application's settings: the defaults and the user's values, which fall back to them.
    /// </summary>
    public class ApplicationSettings
    {
        public string Name { get; set; }
        public SettingsList DefaultSettings { get; } = new SettingsList();
        public SettingsList UserSettings { get; } = new SettingsList();
    }

    /// <summary>
    /// The applications of a settings file. File layout:
    /// &lt;Applications&gt;&lt;Application Name="…"&gt;&lt;Setting Key="…" Group="…" Type="…"&gt;value&lt;/Setting&gt;…
    /// The same file is read as defaults or as user values, as the caller says.
    /// </summary>
    public class ApplicationsList : List<ApplicationSettings>
    {
        /// <summary>
        /// An application that is not in the list yet is added, empty.
        /// </summary>
        public ApplicationSettings this[string name]
        {
            get
            {
                var application = this.FirstOrDefault(a => a.Name == name);
                if (application == null)
                    Add(application = new ApplicationSettings { Name = name });
                return application;
            }
        }

        /// <summary>
        /// Reads a file into a new list; a missing file gives an empty list.
        /// </summary>
        public static ApplicationsList LoadAppSettings(string path, bool asDefaults, bool asUserValues)
        {
            return LoadAppSettings(new ApplicationsList(), path, asDefaults, asUserValues);
        }

        /// <summary>
        /// Merges a file into a loaded list: its values become defaults or user values. A missing
        /// file changes nothing; a broken one throws.
        /// </summary>
        public static ApplicationsList LoadAppSettings(ApplicationsList list, string path, bool asDefaults, bool asUserValues)
        {
            if (!File.Exists(path))
                return list;

            foreach (var element in XDocument.Load(path).Root.Elements("Application"))
            {
                var application = list[(string)element.Attribute("Name")];
                foreach (var settingElement in element.Elements("Setting"))
                {
                    string key = (string)settingElement.Attribute("Key");
                    object value = SettingValue.Read(settingElement);
                    var user = application.UserSettings[key];
                    if (asDefaults)
                    {
                        var setting = application.DefaultSettings[key];
                        setting.Value = value;
                        setting.Group = (string)settingElement.Attribute("Group");
                        user.Default = setting;
                    }
                    if (asUserValues)
                        user.Value = value;
                }
            }
            return list;
        }

        /// <summary>
        /// Writes the user values or the default values of the list (of one application, when a
        /// name is given) to a file; a value that is not set is left out.
        /// </summary>
        public static bool Save(ApplicationsList list, string applicationName, string path, bool userValues, bool defaults)
        {
            var root = new XElement("Applications");
            foreach (var application in list.Where(a => applicationName == null || a.Name == applicationName))
            {
                var element = new XElement("Application", new XAttribute("Name", application.Name));
                var settings = (userValues ? application.UserSettings : Enumerable.Empty<Setting>())
                    .Concat(defaults ? application.DefaultSettings : Enumerable.Empty<Setting>());
                foreach (var setting in settings.Where(s => s.Value != null))
                    element.Add(SettingValue.Write(setting.Key, setting.Group, setting.Value));
                root.Add(element);
            }

            try
            {
                new XDocument(root).Save(path);
                return true;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                return false;
            }
        }
    }
}
