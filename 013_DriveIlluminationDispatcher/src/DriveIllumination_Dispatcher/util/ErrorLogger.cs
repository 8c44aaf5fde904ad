/*
 * Appends exception reports and optional info lines to a text log, one file per day, in the folder
 * given by setPath. DeviceDispatcher sets that folder at the start of handleDevice. The first
 * write in the process prepends a header with the app version, app folder, Windows product name
 * and runtime version. Each write opens the file in append mode and closes it again, so no stream
 * is kept open.
 */
using System;
using System.IO;
using System.Windows;
using System.Reflection;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Launcher.Communication;

namespace DriveIllumination_Dispatcher.util {
    public class ErrorLogger
    {
        private static string path = "";
        /// <summary>
        /// Static, so the header is written once per process, not once per file. A log started
        /// after midnight by the same process gets no header.
        /// </summary>
        private static bool addProgramInfoHeader = true;
        /// <summary>
        /// Nothing in this class sets it to true, so writeInfo writes nothing unless it is changed
        /// here.
        /// </summary>
        private static bool enableInfo = false;

        public static void writeInfo(string info)
        {
            if (enableInfo) {
                using (StreamWriter writer = new StreamWriter(getLogfile(), true))
                {
                    addHeaderToLog(writer);
                    writer.WriteLine("Info:       " + info);
                }
            }
        }

        public static void write(Exception exception, string hint = "")
        {            
            using (StreamWriter writer = new StreamWriter(getLogfile(), true))
            {
                addHeaderToLog(writer);
                writer.WriteLine("Date:       " + DateTime.Now.ToString());
                
                // Empty hint means the Text line is omitted.
                if (hint != "")
                {
                    writer.WriteLine("Text:       " + hint);    
                }

                writer.WriteLine("Message:    " + exception.Message);
                writer.WriteLine("Source:     " + exception.Source);
                writer.WriteLine("TargetSite: " + exception.TargetSite);
                // Only the message, source, target site and stack trace of the outer exception are
                // logged; inner exceptions are not walked.
                writer.WriteLine("StackTrace: " + exception.StackTrace.TrimStart());

                writer.WriteLine();
                writer.WriteLine("------------------------------------------------------------------------------------------");
                
                writer.Close();
            }
        }

        private static void addHeaderToLog(StreamWriter writer)
        {
            if (addProgramInfoHeader)
            {
                string folder = Path.GetFullPath(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));
                string version = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).ProductVersion;
                string windowsVersion = "";

                // A failed registry read is ignored and leaves the Windows version blank in the
                // header.
                try 
                {
                    windowsVersion = (string)Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion").GetValue("ProductName");
                }
                catch {}

                writer.WriteLine("------------------------------------------------------------------------------------------");
                writer.WriteLine("-  Drive Illumination dispatcher");
                writer.WriteLine("-");
                writer.WriteLine("-  App version:       " + version);
                writer.WriteLine("-  App dir:           " + folder);
                writer.WriteLine("-  Windows version:   " + windowsVersion);
                writer.WriteLine("-  Framework version: " + RuntimeEnvironment.GetSystemVersion());
                writer.WriteLine("------------------------------------------------------------------------------------------");
                writer.WriteLine();

                addProgramInfoHeader = false;
            }
        }
        
        private static string getLogfile()
        {
            // Creates the folder on every call, so a missing log folder is recreated before the
            // file is opened.
            Directory.CreateDirectory(path);
            // "yyyyMMdd" gives each calendar day its own file.
            return Path.Combine(path, "DriveIllumination_Dispatcher_ErrorLog_" + DateTime.Now.ToString("yyyyMMdd") + ".txt");
        }

        public static void setPath(string path)
        {
            ErrorLogger.path = path;
        }
    }
}
