using System.IO;
using System.IO.Compression;

namespace OnlineUpdate.tool
{
    public class ZipInstaller
    {
        // Unpacks the package into appDir, replacing the files it holds.
        public static void install(byte[] zip, string appDir)
        {
            using (ZipArchive archive = new ZipArchive(new MemoryStream(zip)))
            {
                archive.ExtractToDirectory(appDir, true);
            }
        }
    }
}
