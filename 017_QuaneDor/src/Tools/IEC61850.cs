using QuaneDor.Driver;
using QuaneDor.Info;
using QuaneDor.Info.Base;
using QuaneDor.Info.ViewModel;
using System;
using System.Linq;

namespace QuaneDor.Tools
{
    /// <summary>
    /// Opens the IEC 61850 SV/GOOSE window, either through the first working device's server driver
    /// or through a shared COM driver object.
    /// </summary>
    public static class IEC61850
    {
        /// <summary>
        /// Created once, on the first call made with a null info or the first call that falls
        /// back to it, and kept for all later calls.
        /// </summary>
        static ZRetEx.CZRetExDoc _zretex;
        public static void SV_GOOSE_61850_Window_Show(IInfo info)
        {
            // The first call with null info only creates the driver and returns without showing
            // the window.
            if(_zretex == null && info == null)
            {
                _zretex = new ZRetEx.CZRetExDoc();
                _zretex.CreateRetomDriver();
                return;
            }
            // The first working device is used only when its driver is a DriverRetomServer with a
            // non-null inner driver.
            if (info != null && info.WorkingRetoms.Count>0)
            {
                Retom retom = info.WorkingRetoms.First();
                if (retom.Driver is QuaneDor.Server.DriverRetomServer)
                {
                    RetomDriver driver = (retom.Driver as QuaneDor.Server.DriverRetomServer)._retomDriver;
                    if (driver != null)
                    {
                        driver.SV_GOOSE_61850_Window_Show();
                        return;
                    }
                }
            }
            if (_zretex == null)
            {
                _zretex = new ZRetEx.CZRetExDoc();
                _zretex.CreateRetomDriver();
            }
            _zretex.SV_GOOSE_61850_Window_Show();


        }
    }
}
