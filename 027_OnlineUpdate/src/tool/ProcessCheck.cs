using System.Diagnostics;

namespace OnlineUpdate.tool
{
    public class ProcessCheck
    {
        // Stops every running process of that name; false when one is still running after timeout ms.
        public static bool killRunning(string name, int timeout)
        {
            bool stopped = true;
            foreach (Process process in Process.GetProcessesByName(name))
            {
                try
                {
                    process.Kill();
                }
                catch { }
                stopped &= process.WaitForExit(timeout);
            }
            return stopped;
        }
    }
}
