using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace FenroNor.util
{
    /// <summary>
    /// Global low-level mouse hook (user32): reports left and right button presses anywhere on the
    /// screen, so that an open PopupMenu closes on a click outside it. enable() and disable() are
    /// counted; the hook stays installed while any caller has it enabled. The events are raised on
    /// the thread that enabled the hook.
    /// </summary>
    public static class MouseHook
    {
        private const int WH_MOUSE_LL = 14;
        private const int WM_LBUTTONDOWN = 0x0201;
        private const int WM_RBUTTONDOWN = 0x0204;

        private delegate IntPtr LowLevelMouseProc(int nCode, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern IntPtr SetWindowsHookEx(int idHook, LowLevelMouseProc lpfn, IntPtr hMod, uint dwThreadId);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool UnhookWindowsHookEx(IntPtr hhk);

        [DllImport("user32.dll")]
        private static extern IntPtr CallNextHookEx(IntPtr hhk, int nCode, IntPtr wParam, IntPtr lParam);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr GetModuleHandle(string lpModuleName);

        // kept in a field so the garbage collector does not free the delegate user32 calls
        private static readonly LowLevelMouseProc proc = hookCallback;
        private static IntPtr hookID = IntPtr.Zero;
        private static int enableCount = 0;

        public static event EventHandler LeftMouseButtonDown;
        public static event EventHandler RightMouseButtonDown;

        public static void enable()
        {
            if (enableCount++ == 0)
            {
                using (ProcessModule module = Process.GetCurrentProcess().MainModule)
                {
                    hookID = SetWindowsHookEx(WH_MOUSE_LL, proc, GetModuleHandle(module.ModuleName), 0);
                }
            }
        }

        public static void disable()
        {
            if (enableCount > 0 && --enableCount == 0 && hookID != IntPtr.Zero)
            {
                UnhookWindowsHookEx(hookID);
                hookID = IntPtr.Zero;
            }
        }

        private static IntPtr hookCallback(int nCode, IntPtr wParam, IntPtr lParam)
        {
            if (nCode >= 0)
            {
                if (wParam == (IntPtr)WM_LBUTTONDOWN && LeftMouseButtonDown != null)
                {
                    LeftMouseButtonDown(null, EventArgs.Empty);
                }
                else if (wParam == (IntPtr)WM_RBUTTONDOWN && RightMouseButtonDown != null)
                {
                    RightMouseButtonDown(null, EventArgs.Empty);
                }
            }
            return CallNextHookEx(hookID, nCode, wParam, lParam);
        }
    }
}
