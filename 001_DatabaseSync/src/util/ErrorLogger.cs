/*
 * Appends diagnostic text to a log file kept per calendar day under the user's Documents folder.
 * Both public methods open that file in append mode through getLogfile and hand the writer to
 * addHeaderToLog first. addHeaderToLog writes a block of program and environment details once per
 * process, because it clears the shared static flag after the first time. write records an
 * exception's details plus one level of inner exception and ends with a separator line. writeInfo
 * writes a single line and writes nothing while enableInfo is false. Each call opens and closes
 * the file itself, so no writer is held between calls.
 */
using System;
using System.IO;
using System.Windows;
using Microsoft.Win32;
using System.Diagnostics;
using System.Reflection;

namespace DatabaseSync.util
{
    public class ErrorLogger
    {
        // ------------------------------------------------------------------------------------------------
        private static Boolean addProgramInfoHeader = true;
        /// <summary>
        /// When false, writeInfo writes nothing, not even the header, while write still logs
        /// exceptions.
        /// </summary>
        private static Boolean enableInfo = true;
        // ------------------------------------------------------------------------------------------------
        // ------------------------------------------------------------------------------------------------
        // ------------------------------------------------------------------------------------------------
        public static void writeInfo(String info)
        {
            if (enableInfo)
            {
                // The true argument appends, so earlier entries of the same day are kept, and the
                // file is created when it does not exist yet.
                using (StreamWriter wText = new StreamWriter(getLogfile(), true))
                {
                    // The header goes in before the entry so that, on the first call of the
                    // process, it heads the entry that follows.
                    addHeaderToLog(wText);
                    wText.WriteLine("Info:       " + info);
                }
            }
        }
        // ------------------------------------------------------------------------------------------------
        // ------------------------------------------------------------------------------------------------
        // ------------------------------------------------------------------------------------------------
        public static void write(Exception exception, String hint = "")
        {
            using (StreamWriter wText = new StreamWriter(getLogfile(), true))
            {
                addHeaderToLog(wText);
                // Only exception entries carry a timestamp; info lines have none.
                wText.WriteLine("Date:       " + DateTime.Now.ToString());
                // An empty hint, the default, leaves the Text line out.
                if (hint != "") wText.WriteLine("Text:       " + hint);
                wText.WriteLine("Message:    " + exception.Message);
                wText.WriteLine("Source:     " + exception.Source);
                wText.WriteLine("TargetSite: " + exception.TargetSite);
                // StackTrace is null for an exception that was never thrown, so an empty string
                // stands in for it.
                wText.WriteLine("StackTrace: " + (exception.StackTrace ?? "").TrimStart());
                wText.WriteLine();
                // Only the first inner exception is written; any exception nested inside it is
                // not.
                if (exception.InnerException != null)
                {
                    wText.WriteLine("Inner Message:            " + exception.InnerException.Message);
                    wText.WriteLine("Inner Message Source:     " + exception.InnerException.Source);
                    wText.WriteLine("Inner Message TargetSite: " + exception.InnerException.TargetSite);
                    wText.WriteLine("Inner Message StackTrace: " + (exception.InnerException.StackTrace ?? "").TrimStart());
                    wText.WriteLine();
                }
                wText.WriteLine("------------------------------------------------------------------------------------------");
                wText.Close();
            }
        }
        // ------------------------------------------------------------------------------------------------
        // ------------------------------------------------------------------------------------------------
        // ------------------------------------------------------------------------------------------------
        private static void addHeaderToLog(StreamWriter writer)
        {
            if (addProgramInfoHeader)
            {
                // Location is the path of the assembly holding this class, so the directory
                // written is where that assembly sits.
                String applicationDir = System.IO.Path.GetFullPath(System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));
                String applicationVersion = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).ProductVersion;

                String windowsVersion = "";
                // A missing key makes OpenSubKey return null, and the cast fails for a value that
                // is not a string; either failure lands in the empty catch and leaves the version
                // empty.
                try { windowsVersion = (String)Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion").GetValue("ProductName"); }
                catch { }

                writer.WriteLine("------------------------------------------------------------------------------------------");
                writer.WriteLine("-  Drive Assistant Database Sync");
                writer.WriteLine("-");
                writer.WriteLine("-  App version:       " + applicationVersion);
                writer.WriteLine("-  App dir:           " + applicationDir);
                writer.WriteLine("-  Windows version:   " + windowsVersion);
                writer.WriteLine("-  Framework version: " + System.Runtime.InteropServices.RuntimeEnvironment.GetSystemVersion());
                writer.WriteLine("------------------------------------------------------------------------------------------");
                writer.WriteLine();

                // After this, no later call in the process writes a header, even when the date has
                // changed and the entries go to a new day's file.
                addProgramInfoHeader = false;
            }
        }
        // ------------------------------------------------------------------------------------------------
        // ------------------------------------------------------------------------------------------------
        // ------------------------------------------------------------------------------------------------
        private static String getLogfile()
        {
            String docPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            String folder = System.IO.Path.Combine(docPath, "Drive Assistant\\Logfiles\\");
            // CreateDirectory also creates missing parent folders and does nothing when the folder
            // already exists, so it is safe to call on every write.
            System.IO.Directory.CreateDirectory(folder);
            // The yyyyMMdd stamp is an eight-digit date, so all entries of one day go to the same
            // file.
            return System.IO.Path.Combine(folder, "Driveassistant_DatabseSync_ErrorLog_" + DateTime.Now.ToString("yyyyMMdd") + ".txt");
        }
        // ------------------------------------------------------------------------------------------------
        // ------------------------------------------------------------------------------------------------
        // ------------------------------------------------------------------------------------------------
    }
}
