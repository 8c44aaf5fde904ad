using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Launcher.Device;

namespace DriveManager
{
    /// <summary>
    /// Loads the device plug-ins: every DLL at the top of app_dir, and of each an instance of every
    /// type that implements the handler interface. Subfolders are left alone (the dispatcher loads
    /// driveillumination\&lt;version&gt;\ itself).
    /// </summary>
    public class PluginManager
    {
        public static ICollection<HandlerInterface> loadPlugins(string appDir)
        {
            return load<HandlerInterface>(appDir);
        }

        public static ICollection<HandlerInterfaceV2> loadPluginsV2(string appDir)
        {
            return load<HandlerInterfaceV2>(appDir);
        }

        internal static ICollection<T> load<T>(string appDir)
        {
            List<T> plugins = new List<T>();
            foreach (string dll in Directory.GetFiles(appDir, "*.dll").OrderBy(f => f))
            {
                Type[] types;
                try
                {
                    types = Assembly.LoadFrom(dll).GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }
                catch
                {
                    // not a .NET assembly
                    continue;
                }
                foreach (Type type in types)
                {
                    if (typeof(T).IsAssignableFrom(type) && !type.IsInterface && !type.IsAbstract)
                    {
                        try
                        {
                            plugins.Add((T)Activator.CreateInstance(type));
                        }
                        catch
                        {
                        }
                    }
                }
            }
            return plugins;
        }
    }
}
