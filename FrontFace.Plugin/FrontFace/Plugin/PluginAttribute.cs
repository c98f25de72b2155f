/*
 * Declares an assembly-level attribute holding two plain strings, a class name and a plugin name;
 * the constructor stores them through the property setters without checking them.
 */
using System;

namespace FrontFace.Plugin
{
    [Serializable]
    [AttributeUsage(AttributeTargets.Assembly)]
    public class PluginAttribute : Attribute
    {
        private string mClassName;
        private string mpluginName;
        public PluginAttribute(string className,string pluginName)
        {
            ClassName = className;
            PluginName = pluginName;
        }

        public string ClassName
        {
            get { return mClassName; }
            set { mClassName = value; }
        }

        public string PluginName
        {
            get { return mpluginName; }
            set { mpluginName = value; }
        }
    }
}
