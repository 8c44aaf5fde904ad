namespace OnlineUpdater
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Windows;
    using FenroNor.util;
    using Microsoft.Win32;
    using STHControlManager = FenroNor.component.VALLATECControlManager;

    /// <summary>
    /// OnlineUpdater [-startupdate] [-install=package] [-packagemanager] [-instance=name]:
    /// updates app_dir, the folder it lies in, and starts DriveManager again afterwards.
    /// </summary>
    public partial class App : Application
    {
        private void OnStartup(object sender, StartupEventArgs e)
        {
            string install = null;
            string instance = null;
            bool packageManager = false;
            foreach (string arg in e.Args)
            {
                if (arg.StartsWith("-install="))
                {
                    install = arg.Substring("-install=".Length);
                }
                else if (arg.StartsWith("-instance="))
                {
                    instance = arg.Substring("-instance=".Length);
                }
                else if (arg == "-packagemanager")
                {
                    packageManager = true;
                }
            }

            // Language and scale as Drive Manager keeps them.
            string locale = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "de" ? "deutsch" : "english";
            string scale = "100";
            try
            {
                RegistryKey key = Registry.CurrentUser.OpenSubKey("SOFTWARE\\CysaLor\\Drive Manager");
                locale = key.GetValue("Locale", locale).ToString();
                scale = key.GetValue("DisplayScale", scale).ToString();
            }
            catch { }
            STHControlManager.init(locale == "deutsch" ? "de" : "en");
            STHControlManager.SCALE = Convert.ToInt16(scale) / 100.0;
            ResourceDictionary dict = new ResourceDictionary();
            dict.Source = UITool.getResourceURI(this, "res/lang/" + (locale == "deutsch" ? "deutsch" : "english") + ".xaml");
            Resources.MergedDictionaries.Add(dict);

            string appDir = Path.GetFullPath(AppContext.BaseDirectory);
            new UpdateWindow(appDir, locale, install, packageManager, instance).Show();
        }
    }
}
