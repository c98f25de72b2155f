/*
 * Hooks AppDomain resource and assembly resolution in its static constructor, and calling
 * Initialize forces that constructor to run. Assembly requests whose name starts with the
 * executing assembly's simple name plus '&' are served from an embedded manifest resource of that
 * name. The resource is decoded through ResourceDecoder, and the bytes are loaded. Resource
 * requests are answered by that loaded assembly when it contains a resource with exactly the
 * requested name.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows;

namespace PluginSupport
{
    //Include this class for having resource-assembly completely embedded
    class ResourceAssemblyResolver
    {
        static readonly Assembly resourceAssembly;

        static ResourceAssemblyResolver()
        {
            AppDomain.CurrentDomain.ResourceResolve += new ResolveEventHandler(InternalResourceHandler);
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(InternalAssemblyHandler);

            //Add embedded assembly
            Assembly currentAssembly = Assembly.GetExecutingAssembly();
            String resourceName = getSimpleName(currentAssembly);
            // Both handlers are registered before this point, so this load is answered by
            // InternalAssemblyHandler.
            resourceAssembly = Assembly.Load(resourceName);
        }

        /// <summary>
        /// Calling this does nothing except force the static constructor to run first.
        /// </summary>
        internal static void Initialize() { } //leave empty

        static Assembly InternalResourceHandler(Object sender, ResolveEventArgs args)
        {
            // Returning null lets the runtime or other handlers try to resolve names this assembly
            // doesn't hold.
            if (resourceAssembly != null)
                foreach (String name in resourceAssembly.GetManifestResourceNames())
                    if (name == args.Name)
                        return resourceAssembly;
            return null;
        }


        static Assembly InternalAssemblyHandler(Object sender, ResolveEventArgs args)
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            String resourceName = getSimpleName(assembly);
            // The requested full name, such as "Name&, Version=...", matches on the prefix
            // "Name&".
            if (args.Name.StartsWith(resourceName))
            {
                Stream resource = assembly.GetManifestResourceStream(resourceName);
                Byte[] assemblyData = ResourceDecoder.DecodeResource(0, resource);
                return Assembly.Load(assemblyData);
            }
            return null;
        }

        static String getSimpleName(Assembly inAssembly)
        {
            String simpleName = inAssembly.FullName;
            int firstComma = simpleName.IndexOf(',');
            if (firstComma >= 0)
                simpleName = simpleName.Substring(0, firstComma);
            // Appending '&' keeps the name from matching the executing assembly itself. For "Name,
            // Version=..., Culture=..." this returns "Name&".
            return simpleName + '&';
        }
    }
}
