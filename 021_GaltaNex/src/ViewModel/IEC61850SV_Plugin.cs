/*
 * Shell plugin that, when run, fetches an info object and passes it to a tool call that opens the
 * "61850 SV" window, and that supplies its title and an icon from resources. A static helper
 * converts a WPF BitmapSource into a System.Drawing.Bitmap through a temporary unmanaged pixel
 * buffer.
 */
using System;
using System.Linq;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows;
using DranoVan;
using DranoVan.Windows;
using System.Drawing;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using System.Runtime.InteropServices;
using System.Drawing.Drawing2D;
using QuaneDor;
using QuaneDor.Info.Base;
using QuaneDor.Tools;

namespace GaltaNex.ViewModel 
{
    class IEC61850SV_Plugin : DranoVan.Windows.ShellPlugin
    {
        //  Application Init Point
        public override void ApplicationRun()
        {
            var info = QuaneDor.Info.Info.GetInfo();
            QuaneDor.Tools.IEC61850.SV_GOOSE_61850_Window_Show(info);
        }

        public override object ApplicationTitle
        {
            get { return "61850 SV"; }
        }

        public override object ApplicationIcon
        {
            // If "Plugin_Settings" is missing or is not an ImageSource, the icon is an Image with
            // no source rather than an error.
            get {
                return new System.Windows.Controls.Image
                {
                    Source = App.Current.MainWindow.TryFindResource("Plugin_Settings") as ImageSource
                };
            }
        }

        public static Bitmap BitmapSourceToBitmap2(BitmapSource srs)
        {
            // Converting to Bgra32 fixes 32 bits per pixel, matching Format32bppArgb below, so the
            // stride is width*4. For example, a 100x50 image gives 400 bytes per row and a
            // 20000-byte buffer.
            srs = new FormatConvertedBitmap(srs, PixelFormats.Bgra32, null, 0);
            int width = srs.PixelWidth;
            int height = srs.PixelHeight;
            int stride = width*((srs.Format.BitsPerPixel + 7)/8);
            IntPtr ptr = IntPtr.Zero;
            try
            {
                ptr = Marshal.AllocHGlobal(height*stride);
                srs.CopyPixels(new Int32Rect(0, 0, width, height), ptr, height*stride, stride);
                // The wrapping Bitmap reads ptr's memory without owning it. Copying it with new
                // Bitmap(btm) is what lets the finally free the buffer while the returned bitmap
                // stays valid.
                using (var btm = new System.Drawing.Bitmap(width, height, stride,
                                                           System.Drawing.Imaging.PixelFormat.Format32bppArgb, ptr))
                {
                    // from System.Drawing.Bitmap to System.Drawing.Bitmap 
                    return new System.Drawing.Bitmap(btm);
                }
            }
            finally
            {
                if (ptr != IntPtr.Zero)
                    Marshal.FreeHGlobal(ptr);
            }
        }
    }
}
