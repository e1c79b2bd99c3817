/*
 * Reports whether code runs inside a designer, computing the answer once and caching it.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;

namespace RetBase.Tools
{
    /// <summary>
    /// Признак работы внутри дизайнера Visual Studio / Blend
    /// </summary>
    public static class DesignMode
    {
        static bool? _isInDesignMode;

        public static bool IsInDesignMode
        {
            get
            {
                if (!_isInDesignMode.HasValue)
                {
                    // The process name is checked only when LicenseManager does not already report
                    // design time.
                    bool design = LicenseManager.UsageMode == LicenseUsageMode.Designtime;
                    if (!design)
                    {
                        // A failure to read the process name is swallowed and leaves the result
                        // false.
                        try
                        {
                            string name = Process.GetCurrentProcess().ProcessName;
                            design = name.Equals("devenv", StringComparison.OrdinalIgnoreCase)
                                  || name.Equals("XDesProc", StringComparison.OrdinalIgnoreCase)
                                  || name.Equals("Blend", StringComparison.OrdinalIgnoreCase);
                        }
                        catch (Exception) { }
                    }
                    // A false result is cached too. The check is not synchronized, so concurrent
                    // first calls may each compute it.
                    _isInDesignMode = design;
                }
                return _isInDesignMode.Value;
            }
        }
    }
}
