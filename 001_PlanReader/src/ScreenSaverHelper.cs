/*
 * Thin user32 wrappers: one starts the screen saver by sending the system screensave command to
 * the desktop window, the other locks the workstation immediately.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;

namespace PlanReader
{
    public class ScreenSaverHelper
    {
        [DllImport("user32.dll")]
        private static extern IntPtr GetDesktopWindow();

        [DllImport("user32.dll")]
        static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, int wParam, int lParam);

        const int SC_SCREENSAVE = 0xF140;
        const int WM_SYSCOMMAND = 0x112;

        public static void StartScreenSaver()
        {
            // SendMessage waits until the desktop window has handled the command before returning.
            SendMessage(GetDesktopWindow(), WM_SYSCOMMAND, SC_SCREENSAVE, 0);
        }
        [DllImport("user32.dll")]
        static extern IntPtr LockWorkStation();
        public static void LockWorkstation()
        {
            LockWorkStation();
        }
    }
}
