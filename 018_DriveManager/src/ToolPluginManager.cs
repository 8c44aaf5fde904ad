using System.Collections.Generic;
using Launcher.Tool;

namespace DriveManager
{
    /// <summary>
    /// Loads the tool plug-ins (e.g. database sync) from the DLLs at the top of app_dir.
    /// </summary>
    public class ToolPluginManager
    {
        public static ICollection<ToolInterface> loadPlugins(string appDir)
        {
            return PluginManager.load<ToolInterface>(appDir);
        }
    }
}
