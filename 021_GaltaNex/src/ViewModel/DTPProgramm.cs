/*
 * Launches an external routine through a connected Retom device and gives the shell a menu title
 * and icon for it. ApplicationRun reads the shared Info.RetomInfo and looks for a working device
 * of type Retom61 or higher. If one exists, it raises IsRunning and the RunningAction callback,
 * then asks that device's driver to run Rt_DifT.dll, passing a callback that lowers both again.
 * BitmapSourceToBitmap2 is a standalone helper that converts a WPF image to a GDI+ bitmap.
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
    /// The dtp program.
    /// </summary>
    internal class DTPProgramm : ShellPlugin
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
            // Each guard below returns without touching IsRunning, so callers see no state change
            // when no device qualifies.
            var info = Info.RetomInfo;
            if (info == null)
            {
                return;
            }

            if (info.WorkingRetoms.Count <= 0)
            {
                return;
            }

            // Enum values are compared as integers, so every type whose numeric value is at or
            // above Retom61 qualifies, not only Retom61 itself.
            if (!info.WorkingRetoms.Any(x => (int)x.Type >= (int)QuaneDor.Info.Base.RetomTypeEnum.Retom61))
            {
                // Нет ретомов, поддерживающих данное ПО
                return;
            }

            // The flag and callback are raised before the driver call, so listeners see the
            // running state even if the driver call blocks until the routine ends.
            IsRunning = true;
            if (RunningAction != null)
            {
                RunningAction(true);
            }

            // First cannot fail here because the Any check above already found a match; when
            // several devices qualify, the earliest one in WorkingRetoms is used.
            var retom = info.WorkingRetoms.Where(x => (int)x.Type >= (int)QuaneDor.Info.Base.RetomTypeEnum.Retom61).First().Driver;
            // The DLL is located next to the entry executable rather than in the current working
            // directory.
            var dllPath = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "Rt_DifT.dll");

            // The lambda undoes both steps above: it clears IsRunning and reports false through
            // RunningAction; the driver decides when it is invoked.
            retom.RunSpecialOldDll(dllPath, () => { IsRunning = false; if (RunningAction != null){RunningAction(false); } });
        }

        /// <summary>
        ///     Заголовок програмы
        /// </summary>
        public override object ApplicationTitle
        {
            get
            {
                return "ДЗТ";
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
                            Application.Current.MainWindow.TryFindResource("Plugin_DTP")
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
            // The source is first converted to 32-bit BGRA so the buffer layout matches the Bitmap format.
            srs = new FormatConvertedBitmap(srs, System.Windows.Media.PixelFormats.Bgra32, null, 0);
            var width = srs.PixelWidth;
            var height = srs.PixelHeight;
            // Bits per pixel are rounded up to whole bytes; after the Bgra32 conversion that gives
            // (32 + 7) / 8 = 4, so a 100-pixel-wide image has a stride of 400 and 50 rows need
            // 20000 bytes.
            var stride = width * ((srs.Format.BitsPerPixel + 7) / 8);
            var ptr = IntPtr.Zero;
            try
            {
                ptr = Marshal.AllocHGlobal(height * stride);
                srs.CopyPixels(new Int32Rect(0, 0, width, height), ptr, height * stride, stride);
                // This bitmap only wraps the unmanaged buffer, while the copy made by new
                // Bitmap(btm) owns its own pixels, which is why the buffer can be freed in finally
                // after that copy is returned.
                using (var btm = new Bitmap(width, height, stride, PixelFormat.Format32bppArgb, ptr))
                {
                    return new Bitmap(btm);
                }
            }
            finally
            {
                // The check covers AllocHGlobal throwing before ptr is assigned; otherwise the
                // buffer is released even when CopyPixels fails.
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
                // Assigning the same delegate again is ignored and raises no PropertyChanged
                // notification.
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
