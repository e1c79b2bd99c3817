#region Using Directives

using System.Runtime.InteropServices;

#endregion // Using Directives

namespace DranoVan.Windows.Base
{
    internal static class NativeMethods
    {
        /// <summary>
        /// Win32 call that brings the given window to the foreground. A true fAltTab switches as if
        /// by Alt+Tab.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern void SwitchToThisWindow(System.IntPtr hWnd, bool fAltTab);

        /// <summary>
        /// Screen point in pixels, as GetCursorPos fills it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct POINT
        {
            public int X;
            public int Y;
        }

        /// <summary>
        /// Win32 call that gives the cursor's position on the screen.
        /// </summary>
        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool GetCursorPos(out POINT lpPoint);
    }
}
