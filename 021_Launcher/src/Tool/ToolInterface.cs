using System.Linq;
using Launcher.Communication;

namespace Launcher.Tool
{
    /// <summary>
    /// registerTool hands over the launcher that is used to add menu items; handle then receives
    /// those keys and may return null.
    /// </summary>
    public interface ToolInterface
    {
        /// <summary>
        /// Register the tool to the launcher
        /// </summary>
        /// <param name="launcher">the launcher interface</param>
        void registerTool(LauncherToolInterface launcher);

        /// <summary>
        /// handles a request from the toolbar
        /// </summary>
        /// <param name="menukey">the key given by the registered menu item</param>
        /// <returns>the result interface or null</returns>
        ToolResultInterface handle(string menukey);
    }
}
