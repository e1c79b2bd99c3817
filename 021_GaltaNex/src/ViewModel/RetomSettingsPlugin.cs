/*
 * Starts the device settings routine on a connected Retom device and supplies the shell with its
 * title and icon. ApplicationRun takes the shared Info.RetomInfo and stops silently unless some
 * working device has a type of Retom61 or above. It then sets IsRunning, notifies RunningAction
 * with true, and asks the first such device's driver to run Rt_Arm.dll with a completion callback
 * that resets both. BitmapSourceToBitmap2 converts a WPF BitmapSource into a GDI+ Bitmap.
 */
namespace GaltaNex.ViewModel
{
    #region

    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Imaging;
    using Image = System.Windows.Controls.Image;

    using QuaneDor.Info;
    using DranoVan.Windows;

    #endregion

    /// <summary>
    /// The retom settings.
    /// </summary>
    internal class RetomSettingsPlugin : ShellPlugin
    {
        /// <summary>
        /// The running action.
        /// </summary>
        private Action<bool> runningAction;

        /// <summary>
        /// The application run.
        /// </summary>
        public override void ApplicationRun()
        {
            var info = Info.RetomInfo;

            // A null RetomInfo, an empty device list or no qualifying device all end the call
            // before any running state is set.
            if (info == null)
            {
                return;
            }

            if (info.WorkingRetoms.Count <= 0)
            {
                return;
            }
            // The casts make this a numeric comparison, so any device type whose enum value is
            // Retom61 or higher is accepted.
            if (!info.WorkingRetoms.Any(x => (int)x.Type >= (int)QuaneDor.Info.Base.RetomTypeEnum.Retom61))
            {
                // Нет ретомов, поддерживающих данное ПО
                return;
            }

            // The running state is published before the driver is called, so bindings reflect it
            // while the settings routine is being launched.
            IsRunning = true;
            if (RunningAction != null)
            {
                RunningAction(true);
            }

            // The Any check above guarantees a match, so First cannot throw; with several
            // qualifying devices the first in list order is chosen.
            var retom = info.WorkingRetoms.Where(x => (int)x.Type >= (int)QuaneDor.Info.Base.RetomTypeEnum.Retom61).First().Driver;
            // The path is built from the entry executable's folder, so the DLL must sit beside it.
            var dllPath = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "Rt_Arm.dll");

            // The callback given to the driver clears IsRunning and sends false to RunningAction,
            // reversing the two steps above.
            retom.RunSpecialOldDll(dllPath, () => { IsRunning = false; if (RunningAction != null){RunningAction(false); } });
        }

        /// <summary>
        ///     Заголовок програмы
        /// </summary>
        public override object ApplicationTitle
        {
            get
            {
                return "Настройка";
            }
        }

        /// <summary>
        ///     Иконка програмы
        /// </summary>
        public override object ApplicationIcon
        {
         get
            {
                return new Image()
                    {
                        Source =
                            (System.Windows.Media.ImageSource)
                            Application.Current.MainWindow.TryFindResource("Plugin_Retom_Settings")
                    };
            }
        }

        /// <summary>
        /// The bitmap source to bitmap 2.
        /// </summary>
        /// <param name="srs">
        /// The srs.
        /// </param>
        /// <returns>
        /// The <see cref="Bitmap"/>.
        /// </returns>
        public static Bitmap BitmapSourceToBitmap2(BitmapSource srs)
        {
            // Converting to Bgra32 fixes the source at 4 bytes per pixel, matching the
            // Format32bppArgb layout used below.
            srs = new FormatConvertedBitmap(srs, System.Windows.Media.PixelFormats.Bgra32, null, 0);
            var width = srs.PixelWidth;
            var height = srs.PixelHeight;
            // For a 200 by 10 image: (32 + 7) / 8 = 4 bytes per pixel, stride 800, buffer 8000
            // bytes.
            var stride = width * ((srs.Format.BitsPerPixel + 7) / 8);
            var ptr = IntPtr.Zero;
            try
            {
                ptr = Marshal.AllocHGlobal(height * stride);
                srs.CopyPixels(new Int32Rect(0, 0, width, height), ptr, height * stride, stride);
                // The temporary bitmap reads pixels straight from the unmanaged buffer; new
                // Bitmap(btm) copies them, so the returned image stays valid after that buffer is
                // freed.
                using (var btm = new Bitmap(width, height, stride, PixelFormat.Format32bppArgb, ptr))
                {
                    return new Bitmap(btm);
                }
            }
            finally
            {
                // The buffer is freed on every exit path, and nothing is freed if allocation
                // itself failed.
                if (ptr != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(ptr);
                }
            }
        }

        /// <summary>
        /// Gets or sets the running action.
        /// </summary>
        public Action<bool> RunningAction
        {
            get
            {
                return runningAction;
            }

            set
            {
                // Setting the same delegate again raises no change notification.
                if (runningAction == value)
                {
                    return;
                }

                runningAction = value;
                RaisePropertyChanged("RunningAction");
            }
        }
    }
}
