/*
 * Connects the database-sync tool to the host launcher. registerTool must run first: it loads the
 * locale resource dictionary, reads the user data directory and the server URL file from the app
 * directory into static fields, and adds the menu entry. When that menu key comes back, handle
 * opens the sync window as a modal dialog owned by the launcher's main window. getName reads its
 * label from the same dictionary.
 */
using Launcher.Tool;
using System;
using System.Windows.Controls;
using System.Windows;
using Microsoft.Win32;

using DatabaseSync.util;

namespace DatabaseSync
{
    public class DatabaseSyncInterface : ToolInterface, ToolResultInterface
    {
        private LauncherToolInterface launcher;

        public static Microsoft.Win32.RegistryKey regkey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"SOFTWARE\CysaLor\Drive Manager");
        public static ResourceDictionary dict;
        public static double scale = 1;
        public static String dataPath;
        public static String serverURL;

        public void registerTool(LauncherToolInterface launcher)
        {

            this.launcher = launcher;
            dict = new ResourceDictionary();
            dict.Source = UITool.getResourceURI("res\\lang\\" + launcher.getData()["locale"] + ".xaml");
            dataPath = launcher.getData()["user_data_dir"];
            // Trim removes a trailing newline or spaces in the URL file, so they do not end up
            // inside request URLs.
            serverURL = System.IO.File.ReadAllText(System.IO.Path.Combine(launcher.getData()["app_dir"], "DatabaseSync.url")).Trim();

            launcher.addToolMenuItem("databasesync", dict["MENU_DATABASESYNC"].ToString());

        }

        public ToolResultInterface handle(string menukey)
        {
            if (menukey == "databasesync")
            {

                var databaseSyncWindow = new DatabaseSyncWindow()
                {
                    Owner = launcher.getMainWindow()
                };
                databaseSyncWindow.ShowDialog();

            }
            // Returns null for every key, so the launcher gets no result object; the dialog has
            // already closed by this point.
            return null;
        }

        public string getName()
        {
            return dict["MENU_DATABASESYNC"].ToString();
        }

        public UserControl getWindow()
        {
            return null;
        }

        public event EventHandler Finished;

    }
}
