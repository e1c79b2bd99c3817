/*
 * Wraps the Win32 MessageBox function from user32.dll, with enums for its return codes and for the
 * option bits passed in.
 */
using System;
using System.Runtime.InteropServices;

namespace QuaneDor.Info.RetomCommands
{
    internal static class NativeMethods
    {
        /// <summary>
        /// Values 1 to 11 are the Win32 button IDs the call returns. A result of 0 means the call
        /// failed and has no member here.
        /// </summary>
        public enum MessageBoxResult : uint
        {
            Ok = 1,
            Cancel = 2,
            Abort = 3,
            Retry = 4,
            Ignore = 5,
            Yes = 6,
            No = 7,
            Close = 8,
            Help = 9,
            TryAgain = 10,
            Continue = 11,
            Timeout = 32000
        }

        /// <summary>
        /// Options are grouped, not all single bits: buttons sit in the low nibble, icons in 0x10
        /// to 0x80 and the default button in 0x100 to 0x300. Pick one per group and OR them, e.g.
        /// YesNo | IconQuestion | DefButton2 = 0x0124, then cast to int for MessageBox. Ok,
        /// DefButton1 and ApplicationModal are 0 and add nothing. HasFlag misreads groups:
        /// IconExclamation (0x30) contains both the IconHand and IconQuestion bits.
        /// </summary>
        [Flags]
        public enum MessageBoxOptions : uint
        {
            Ok = 0x00000000,
            OkCancel = 0x00000001,
            AbortRetryIgnore = 0x00000002,
            YesNoCancel = 0x00000003,
            YesNo = 0x00000004,
            RetryCancel = 0x00000005,
            CancelTryContinue = 0x00000006,
            IconHand = 0x00000010,
            IconQuestion = 0x00000020,
            IconExclamation = 0x00000030,
            IconAsterisk = 0x00000040,
            UserIcon = 0x00000080,
            IconWarning = IconExclamation,
            IconError = IconHand,
            IconInformation = IconAsterisk,
            IconStop = IconHand,
            DefButton1 = 0x00000000,
            DefButton2 = 0x00000100,
            DefButton3 = 0x00000200,
            DefButton4 = 0x00000300,
            ApplicationModal = 0x00000000,
            SystemModal = 0x00001000,
            TaskModal = 0x00002000,
            Help = 0x00004000,
            NoFocus = 0x00008000,
            SetForeground = 0x00010000,
            DefaultDesktopOnly = 0x00020000,
            Topmost = 0x00040000,
            Right = 0x00080000,
            RTLReading = 0x00100000
        }

        // Import user32.dll (containing the function we need) and define
        // the method corresponding to the native function.
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern MessageBoxResult MessageBox(
            IntPtr hWnd,
            String text,
            String caption,
            int options);
    }
}
