/*
 * Implements IApplicationPlugin with auto-properties. MainWindowHandle and Process can only be set
 * from inside this class, and ApplicationRun has an empty body.
 */
using System;

using RetBase.Programms;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;

namespace DranoVan.Windows.Base
{
    public class ApplicationPlugin : IApplicationPlugin
    {
        #region IApplicationPlugin Members

        public RetBase.Programms.ApplicationPluginConstants.ProgrammType ProgrammType { get; set; }

        public object ApplicationTitle { get; set; }

        /// <summary>
        /// Returns null for every instance.
        /// </summary>
        public String Info
        {
            get { return null; }
        }

        public object ApplicationIcon { get; set; }

        public CultureInfo ApplicationCulture { get; set; }

        public Assembly ApplicationAssembly { get; set; }

        public Version ApplicationVersionInformation { get; set; }

        public void ApplicationRun() { }

        public bool IsRunning { get; set; }

        public IntPtr MainWindowHandle { get; private set; }

        public Process Process { get; private set; }

        #endregion
    }
}
