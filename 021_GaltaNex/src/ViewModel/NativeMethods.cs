/*
 * Declares user32 calls for bringing a window to the foreground and changing its show state.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using System.Windows;

namespace GaltaNex.ViewModel
{
    static class NativeMethods
    {
        #region Win32..

        /// <summary>
        /// Show-command values passed as ShowWindow's nCmdShow argument.
        /// </summary>
        public const int SW_SHOWNORMAL = 1;
        public const int SW_SHOWMAXIMIZED = 3;
        public const int SW_RESTORE = 9;

        [DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
        public static extern int SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll", EntryPoint = "ShowWindow")]
        public static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);
        #endregion
    }
}
