/*
 * Before base startup, blocks the UI thread on each "--wait=<pid>" argument until that process
 * exits, so several such arguments are waited on in turn.
 */
using System;
using System.Diagnostics;
using System.Windows;

namespace GaltaNex
{
    /// <summary>
    /// Оболочка. "--wait=&lt;pid&gt;" (перезапуск из настроек): сначала дождаться завершения
    /// прежнего процесса оболочки.
    /// </summary>
    public partial class App : DranoVan.Windows.SplashApplication
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            foreach (string arg in e.Args)
            {
                int pid;
                // Substring(7) drops the seven characters of "--wait=", so "--WAIT=1234" yields
                // pid 1234; a non-numeric tail is ignored.
                if (arg.StartsWith("--wait=", StringComparison.OrdinalIgnoreCase) && int.TryParse(arg.Substring(7), out pid))
                {
                    try
                    {
                        Process.GetProcessById(pid).WaitForExit();
                    }
                    catch (ArgumentException)
                    {
                        // процесс уже завершён
                    }
                }
            }
            base.OnStartup(e);
        }
    }
}
