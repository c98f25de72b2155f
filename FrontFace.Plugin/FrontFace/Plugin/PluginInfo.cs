/*
 * Holds descriptive text about one plugin (name, path, full path, description and help) as
 * settable string properties with no logic or validation, marked serializable so formatter-based
 * serializers can persist it.
 */
using System;

namespace FrontFace.Plugin
{
    [Serializable]
    public class PluginInfo
    {
        private string mName;
        private string mPath;
        private string mFullPath;
        private string mDescription;
        private string mHelp;
 
        /// <summary>
        /// The parameterless constructor leaves every field null until its property is set.
        /// </summary>
        public PluginInfo()
        { 
        }

        public string Name
        {
            get { return mName; }
            set { mName = value; }
        }

        public string Path
        {
            get { return mPath; }
            set { mPath = value; }
        }

        public string FullPath
        {
            get { return mFullPath; }
            set { mFullPath = value; }
        }

        public string Description
        {
            get { return mDescription; }
            set { mDescription = value; }
        }

        public string Help
        {
            get { return mHelp; }
            set { mHelp = value; }
        }
    }
}
