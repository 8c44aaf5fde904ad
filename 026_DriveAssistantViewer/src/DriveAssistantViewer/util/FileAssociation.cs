using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace DriveAssistantViewer.util
{
    /// <summary>
    /// Create File Association in .NET
    /// The FileAssociation class can create, delete and modify
    /// file assiciations in Windows from within the .NET Framework.
    /// </summary>
    public class FileAssociation
    {
        /// <summary>
        /// Written under HKEY_CURRENT_USER, so no administrator rights are needed and only the
        /// current user is affected.
        /// </summary>
        const string CLASSES_PATH = @"Software\Classes\";

        /// <summary>
        /// SHChangeNotify is an unmanaged API from Microsoft Windows, and updates the icons of changed, registered file extensions
        /// <returns>void</returns>
        /// </summary>
        /// <param name="wEventId" type="uint"> SHCNE_ASSOCCHANGED constant </param>
        /// <param name="uFlags" type="uint"> SHCNF_IDLIST constant </param>
        /// <param name="dwItem1" type="IntPtr"> First file intptr </param>
        /// <param name="dwItem2" type="IntPtr"> Second file intptr </param>
        [DllImport("shell32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern void SHChangeNotify(uint wEventId, uint uFlags, IntPtr dwItem1, IntPtr dwItem2);

        /// <summary>
        /// Private constructor, never used.
        /// <returns>void</returns>
        /// </summary>
        FileAssociation()
        { }

        /// <summary>
        /// CreateAssociation creates a file assocation in the Windows registry. Generally, you may save your file under whatever extension you choose,
        /// but for optimum usabiltiy, you should assign an extension which users are more likely to identify with your software.
        /// <returns>void</returns>
        /// </summary>
        /// <param name="keyName" type="string">A key handle for the programs who may wish to test for the existence of the association.</param>
        /// <param name="applicationName" type="string">A user-friendly description of the association.</param>
        /// <param name="applicationPath" type="string">The program under which to open the file.</param>
        /// <param name="extension" type="string">The file extension, without the leading period (.)</param>
        /// <param name="extensionIcon" type="string">The file holding the icon for the extension.</param>
        public static void CreateAssociation(string keyName, string applicationName, string applicationPath, string extension, string extensionIcon = null)
        {
            // create file association in the registry
            RegistryKey rootKey = null;
            // CreateSubKey opens an existing key too, so repeated calls overwrite values instead
            // of failing.
            rootKey = Registry.CurrentUser.CreateSubKey(CLASSES_PATH + keyName);
            rootKey.SetValue("", applicationName);
            if (extensionIcon != null)
                rootKey.CreateSubKey("DefaultIcon").SetValue("", "\"" + extensionIcon + "\"");
            // "%1" is replaced by the shell with the double-clicked file, which arrives as the
            // single command line argument.
            rootKey.CreateSubKey("Shell").CreateSubKey("Open").CreateSubKey("command").SetValue("", "\"" + applicationPath + "\" \"%1\"");

            RegistryKey extensionRootKey = Registry.CurrentUser.CreateSubKey(@"Software\Classes\." + extension);
            // The extension key points to the class key by name; both must use the same keyName
            // for the association to resolve.
            extensionRootKey.SetValue("", keyName);
            extensionRootKey.Close();

            rootKey.Close();

            // see http://msdn2.microsoft.com/en-us/library/bb762118.aspx
            SHChangeNotify(0x08000000, 0x0000, IntPtr.Zero, IntPtr.Zero);
        }

        /// <summary>
        /// Tests whether an file association class key has been created
        /// <returns>bool</returns>
        /// </summary>
        /// <param name="extension" type="string">The file extension, without the leading period (.)</param>
        public static bool IsAssociated(string keyName, string applicationName, string extension)
        {
            try
            {
                RegistryKey appKey = Registry.CurrentUser.OpenSubKey(CLASSES_PATH + keyName);
                // A missing key gives a null appKey, and the resulting exception is reported as
                // false.
                if ((string)appKey.GetValue("") == applicationName)
                {
                    appKey.Close();
                    appKey = Registry.CurrentUser.OpenSubKey(@"Software\Classes\." + extension);
                    if ((string)appKey.GetValue("") == keyName)
                        return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Deletes a file association in Windows
        /// <returns>bool</returns>
        /// </summary>
        /// <param name="extension" type="string">The file extension, without the leading period (.)</param>
        public static bool DeleteAssociation(string keyName, string extension)
        {
            try
            {
                // Throws if the key is absent, which returns false; if only the second delete
                // fails, the class key is already gone.
                Registry.CurrentUser.DeleteSubKeyTree(CLASSES_PATH + keyName);
                Registry.CurrentUser.DeleteSubKeyTree(@"Software\Classes\." + extension);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
