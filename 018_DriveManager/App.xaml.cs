using System.Windows;
using Microsoft.Win32;

namespace DriveManager
{
    /// <summary>
    /// Start: reads -instance=&lt;name&gt;, then shows the window the registry's Fullscreen value
    /// asks for. A language, scale or fullscreen change closes that window and shows a new one
    /// from inside it, so the program ends explicitly once the first ShowDialog returns.
    /// </summary>
    public partial class App : Application
    {
        private void OnStartup(object sender, StartupEventArgs e)
        {
            foreach (string arg in e.Args)
            {
                if (arg.StartsWith("-instance="))
                {
                    ApplicationData.InstanceName = arg.Substring("-instance=".Length);
                }
            }

            RegistryKey regkey = Registry.CurrentUser.CreateSubKey(ApplicationData.RegistryPath);
            Window window;
            if (regkey.GetValue("Fullscreen", "false").ToString() == "true")
            {
                window = new FullscreenWindow();
            }
            else
            {
                window = new MainWindow();
            }
            window.ShowDialog();
            Shutdown();
        }
    }
}
