/*
 * Hooks the current AppDomain's resource and assembly resolution so an assembly stored as a
 * manifest resource of the executing assembly can be served. The static constructor registers both
 * handlers and then loads that assembly by its resource name, which reaches OnAssemblyResolve when
 * ordinary probing fails. Calling the empty Warmup forces the static constructor to run.
 * AssemblyInfoAttribute ignores its argument.
 */
using System;
using System.Reflection;
using System.IO;

namespace PluginSupport
{
	[AttributeUsage(AttributeTargets.Assembly)]
	public class AssemblyInfoAttribute : Attribute
	{
		public AssemblyInfoAttribute(string str)
		{ }
	}

	internal class EmbeddedAssemblyLoader 
	{
		static EmbeddedAssemblyLoader()
		{
			AppDomain.CurrentDomain.ResourceResolve += new ResolveEventHandler(OnResourceResolve);
			AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(OnAssemblyResolve);

			Assembly executingAssembly = Assembly.GetExecutingAssembly();
			string resourceName = GetResourceName(executingAssembly);
			embeddedAssembly = Assembly.Load(resourceName);
		}
		
		internal static void Warmup() 
		{ }

		private static Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
		{
			Assembly executingAssembly = Assembly.GetExecutingAssembly();
			string resourceName = GetResourceName(executingAssembly);

			// Matching requests get the resource decoded by ResourceDecoder and loaded from bytes;
			// any other name returns null so other resolvers can try.
			if (args.Name.StartsWith(resourceName))
			{
				using (Stream manifestResourceStream = executingAssembly.GetManifestResourceStream(resourceName))
				{
					byte[] array = ResourceDecoder.DecodeResource(0, manifestResourceStream);
					return Assembly.Load(array);
				}
			}

			return null;
		}

		private static string GetResourceName(Assembly assembly)
		{
			string fullName = assembly.FullName;
			int num = fullName.IndexOf(',');

			if (num >= 0)
				fullName = fullName.Substring(0, num);

			return fullName + '&';
		}

		private static Assembly OnResourceResolve(object sender, ResolveEventArgs args)
		{
			// The embedded assembly is returned only when it lists the requested resource name;
			// otherwise the result is null.
			if (embeddedAssembly != null)
			{
				foreach (string name in embeddedAssembly.GetManifestResourceNames())
					if (name == args.Name)
						return embeddedAssembly;

				return null;
			}
			else
				return embeddedAssembly;
		}

		private static readonly Assembly embeddedAssembly;
	}


}
