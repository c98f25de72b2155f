/*
 * Loads an assembly file, finds the class named by its PluginAttribute, and creates it through
 * Activator while Plugin's construction hook copies in the given parameters and framework. Null
 * comes back when the file is missing, the attribute is absent, or the named class is not a
 * Plugin.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace FrontFace.Plugin
{
	public class PluginLoader
	{
		public static Plugin LoadPlugin(string pluginPath, string parameters, Frameworks framework)
		{
			if (!File.Exists(pluginPath))
				return null;

			Assembly assembly = Assembly.LoadFrom(pluginPath);

			if (assembly != null)
			{
				var pluginAttrib = assembly.GetCustomAttributes(typeof(PluginAttribute), true).FirstOrDefault() as PluginAttribute;
				if (pluginAttrib != null)
				{
					// SingleOrDefault throws if two types share the name; no match gives null,
					// which IsAssignableFrom rejects.
					Type pluginType = assembly.GetTypes().SingleOrDefault(c => c.Name == pluginAttrib.ClassName);
					if (typeof(Plugin).IsAssignableFrom(pluginType))
					{
						Plugin.isLoadingPlugin = true;
						Plugin.constructionHook = new Action<Plugin>(instance =>
							{
								instance.Parameters = parameters;
								instance.Framework = framework;
							});
						
						var plugin = Activator.CreateInstance(pluginType) as Plugin;
						if (plugin != null)
						{
							Plugin.isLoadingPlugin = false;
							Plugin.constructionHook = null;
							
							return plugin;
						}
					}
				}
			}

			return null;
		}

	}

}
