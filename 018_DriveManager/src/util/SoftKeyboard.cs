using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Input;

namespace DriveManager.util
{
    /// <summary>
    /// The Windows touch keyboard (TabTip) for touch screens.
    /// </summary>
    public class SoftKeyboard
    {
        [DllImport("user32.dll")]
        private static extern IntPtr FindWindow(string className, string windowName);

        [DllImport("user32.dll")]
        private static extern bool PostMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

        private const uint WM_SYSCOMMAND = 0x0112;
        private const int SC_CLOSE = 0xF060;

        public static bool HasTouchInput()
        {
            return Tablet.TabletDevices.Cast<TabletDevice>().Any(d => d.Type == TabletDeviceType.Touch);
        }

        /// <summary>always: show it even when it is already open (the keyboard button)</summary>
        public void ShowTouchKeyboard(bool always)
        {
            if (!always && FindWindow("IPTip_Main_Window", null) != IntPtr.Zero)
            {
                return;
            }
            string tabTip = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles), @"microsoft shared\ink\TabTip.exe");
            try
            {
                Process.Start(new ProcessStartInfo(tabTip) { UseShellExecute = true });
            }
            catch
            {
            }
        }

        public void HideTouchKeyboard()
        {
            IntPtr keyboard = FindWindow("IPTip_Main_Window", null);
            if (keyboard != IntPtr.Zero)
            {
                PostMessage(keyboard, WM_SYSCOMMAND, (IntPtr)SC_CLOSE, IntPtr.Zero);
            }
        }
    }
}
