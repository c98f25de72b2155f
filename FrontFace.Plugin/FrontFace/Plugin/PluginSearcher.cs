/*
 * Scans a directory tree for plugin assemblies and describes each one. For every enumerated file,
 * IsPlugin creates a temporary AppDomain, passes the path in through domain data, and runs
 * InspectAssemblyInDomain inside it. That callback reads the PluginAttribute, creates the named
 * class with an empty construction hook to obtain its short and detailed descriptions, and stores
 * a PluginInfo back under a second data key. The domain is then unloaded, and FindPlugins rewrites
 * each result's Path relative to the searched directory.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;

namespace FrontFace.Plugin
{
	[Serializable]
	public class PluginSearcher : MarshalByRefObject
	{
		public static List<PluginInfo> FindPlugins(string directory)
		{
			List<PluginInfo> plugins = new List<PluginInfo>();

			// A missing directory yields an empty list rather than null.
			if (!Directory.Exists(directory))
				return plugins;

			var files = Directory.EnumerateFiles(directory, PluginSupport.StringPool.ReadString(1), SearchOption.AllDirectories);

			foreach (var filePath in files)
			{
				var pluginInfo = IsPlugin(filePath);
				if (pluginInfo != null)
				{
					// Path starts as the full file path. Removing every occurrence of the
					// directory string, trimming leading characters, and prefixing two pooled
					// segments makes it relative, while FullPath keeps the original.
					pluginInfo.Path = pluginInfo.Path.Replace(directory, string.Empty);
					pluginInfo.Path = pluginInfo.Path.TrimStart(PluginSupport.StringPool.ReadString(12).ToCharArray());
					pluginInfo.Path = Path.Combine(PluginSupport.StringPool.ReadString(15), PluginSupport.StringPool.ReadString(20), pluginInfo.Path);
					pluginInfo.FullPath = filePath;
					plugins.Add(pluginInfo);
				}
			}

			return plugins;
		}

		public static PluginInfo IsPlugin(string assemblyPath)
		{
			AppDomain domain = AppDomain.CreateDomain(PluginSupport.StringPool.ReadString(35));
			domain.SetData(PluginSupport.StringPool.ReadString(78), assemblyPath);
			domain.DoCallBack(InspectAssemblyInDomain);

			// The callback clears this key first and fills it only for assemblies carrying a
			// PluginAttribute, so non-plugins and load failures give null.
			var answer = domain.GetData(PluginSupport.StringPool.ReadString(103)) as PluginInfo;
			if (answer != null)
				answer.Path = assemblyPath;

			AppDomain.Unload(domain);
			return answer;
		}

		private static void InspectAssemblyInDomain()
		{
			AppDomain.CurrentDomain.SetData(PluginSupport.StringPool.ReadString(103), null);

			try
			{
				var assembly = Assembly.LoadFrom(AppDomain.CurrentDomain.GetData(PluginSupport.StringPool.ReadString(78)) as string);
				var attrib = assembly.GetCustomAttributes(typeof(PluginAttribute), true).FirstOrDefault() as PluginAttribute;
				if (attrib != null)
				{
					var type = assembly.GetTypes().SingleOrDefault(c => c.Name == attrib.ClassName);
					var name = string.Empty;
					var help = string.Empty;

					// A missing or non-Plugin class still produces a PluginInfo, just with empty
					// description and help.
					if (typeof(Plugin).IsAssignableFrom(type))
					{
						try
						{
							Plugin.isLoadingPlugin = true;
							// The empty hook lets construction proceed without assigning
							// Parameters or Framework.
							Plugin.constructionHook = new Action<Plugin>(instance =>
							{ });
							
							var plugin = Activator.CreateInstance(type) as Plugin;
							if (plugin != null)
							{
								Plugin.isLoadingPlugin = false;
								Plugin.constructionHook = null;

								name = plugin.GetDescription(false);
								help = plugin.GetDescription(true);
							}
						}
						catch (Exception ex)
						{
							System.Diagnostics.Trace.WriteLine(PluginSupport.StringPool.ReadString(126) + ex.ToString());
						}
					}

					AppDomain.CurrentDomain.SetData(PluginSupport.StringPool.ReadString(103), new PluginInfo
					{
						Name = attrib.PluginName,
						Description = name,
						Help = help
					});
				}
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.WriteLine(PluginSupport.StringPool.ReadString(247) + ex.ToString());
			}
		}

	}
}
