using System;
using System.IO;
using System.Security.Cryptography;
using System.Threading;

namespace OnlineUpdate.util
{
    public class FileUtil
    {
        // Deletes a file that may still be held open for a moment, trying up to retries times.
        public static void deleteFile(string path, int retries)
        {
            for (int i = 0; File.Exists(path); i++)
            {
                try
                {
                    File.Delete(path);
                }
                catch (IOException)
                {
                    if (i + 1 >= retries)
                    {
                        throw;
                    }
                    Thread.Sleep(200);
                }
            }
        }

        private static byte[] fileHash(string path)
        {
            using (FileStream fs = File.OpenRead(path))
            {
                return MD5.HashData(fs);
            }
        }

        // Lower case hex MD5 of the file, "" when it does not exist.
        public static string fileToMD5(string path)
        {
            return File.Exists(path) ? Convert.ToHexString(fileHash(path)).ToLowerInvariant() : "";
        }

        // The first 8 bytes of the MD5 as a number, 0 when the file does not exist.
        public static long fileToMD5Long(string path)
        {
            return File.Exists(path) ? BitConverter.ToInt64(fileHash(path), 0) : 0;
        }

        public static bool hasWritePermission(string dir)
        {
            try
            {
                string test = Path.Combine(dir, Path.GetRandomFileName());
                File.WriteAllText(test, "");
                File.Delete(test);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
