// Stand-in for Microsoft.WindowsAPICodePack.Taskbar.TaskbarManager (Windows API Code Pack):
// keeps the process's taskbar application ID and the IDs given to other windows.
using System;
using System.Collections.Generic;

namespace Microsoft.WindowsAPICodePack.Taskbar
{
    public class TaskbarManager
    {
        private static readonly TaskbarManager _instance = new TaskbarManager();
        private readonly Dictionary<IntPtr, string> _windowIds = new Dictionary<IntPtr, string>();

        public static TaskbarManager Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// The taskbar grouping exists from Windows 7 (6.1) on.
        /// </summary>
        public static bool IsPlatformSupported
        {
            get
            {
                return Environment.OSVersion.Platform == PlatformID.Win32NT
                    && Environment.OSVersion.Version >= new Version(6, 1);
            }
        }

        public string ApplicationId { get; set; }

        public void SetApplicationIdForSpecificWindow(IntPtr windowHandle, string appId)
        {
            lock (_windowIds)
                _windowIds[windowHandle] = appId;
        }
    }
}
