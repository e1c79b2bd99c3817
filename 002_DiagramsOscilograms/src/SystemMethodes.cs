using System;
using System.Reflection;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;

namespace DiagramsOscilograms
{
    class SystemMethodes
    {
        /// <summary>
        ///версия 
        /// </summary>
        public static string ProgVersion
        {
            get
            {
                try
                {
                    // Version is the four-part major.minor.build.revision number of the assembly
                    // that contains this class.
                    return Assembly.GetExecutingAssembly().GetName().Version.ToString();
                }
                catch
                {
                    return string.Empty;
                }
            }
        }
    }
}
