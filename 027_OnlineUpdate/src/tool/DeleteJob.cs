using System;
using System.IO;

namespace OnlineUpdate.tool
{
    public class DeleteJob
    {
        // job: ';'-separated files and folders relative to appDir; folders go with their content.
        public static void doDeleteJob(string job, string appDir)
        {
            foreach (string entry in job.Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            {
                string path = Path.Combine(appDir, entry);
                if (Directory.Exists(path))
                {
                    Directory.Delete(path, true);
                }
                else if (File.Exists(path))
                {
                    File.Delete(path);
                }
            }
        }
    }
}
