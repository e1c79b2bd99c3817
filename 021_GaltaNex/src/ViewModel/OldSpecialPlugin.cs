namespace GaltaNex.ViewModel
{
    #region

    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Imaging;
    using System.Xml;

    using QuaneDor.Info;

    using DranoVan.Windows;

    using Image = System.Windows.Controls.Image;
    using Point = System.Drawing.Point;

    #endregion

    /// <summary>
    /// The old special plugin.
    /// </summary>
    internal class OldSpecialPlugin : ShellPlugin
    {
        /// <summary>
        /// The _info.
        /// </summary>
        private readonly Info _info;

        /// <summary>
        /// The _title.
        /// </summary>
        private string _title = string.Empty;

        /// <summary>
        /// The _dll name.
        /// </summary>
        private string _dllName = string.Empty;

        /// <summary>
        /// The _is enabled.
        /// </summary>
        private bool _isEnabled = true;

        /// <summary>
        /// The _index.
        /// </summary>
        private int _index = -1;

        /// <summary>
        /// Initializes a new instance of the <see cref="OldSpecialPlugin"/> class.
        /// </summary>
        public OldSpecialPlugin()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OldSpecialPlugin"/> class.
        /// </summary>
        /// <param name="reader">
        /// The reader.
        /// </param>
        /// <param name="info"></param>
        public OldSpecialPlugin(XmlReader reader, Info info)
        {
            _info = info;

            // Without attributes, the plugin keeps its defaults: an empty title, an empty DLL
            // name, enabled, and index -1.
            if (!reader.HasAttributes)
            {
                return;
            }

            reader.MoveToFirstAttribute();

            do
            {
                // Attribute names are matched without regard to case, and unknown attributes are
                // ignored.
                switch (reader.Name.ToLower())
                {
                    case "namedll":
                        _dllName = reader.Value;
                        break;
                    case "nameprogram":
                        _title = reader.Value;
                        break;
                    case "index":
                        // XmlConvert throws on a malformed number or boolean, so one bad attribute
                        // stops construction.
                        _index = XmlConvert.ToInt32(reader.Value);
                        break;
                    case "enabled":
                        _isEnabled = XmlConvert.ToBoolean(reader.Value);
                        break;
                }
            }
            while (reader.MoveToNextAttribute());
        }

        /// <summary>
        ///     Индекс для сортировки в меню
        /// </summary>
        public int Index
        {
            get
            {
                return _index;
            }
        }

        /// <summary>
        /// The application run.
        /// </summary>
        public override void ApplicationRun()
        {
            // The parameterless constructor leaves _info null, so such an instance never launches
            // anything.
            if (_info == null)
            {
                return;
            }

            // Launches only when exactly one device is working; with zero or several devices it
            // does nothing.
            if (_info.WorkingRetoms.Count != 1)
            {
                return;
            }

            var retom = _info.WorkingRetoms[0];
            var driver = retom.Driver;

            if (driver == null)
            {
                return;
            }

            // The DLL name from the XML is passed as given, without being combined with the
            // executable's folder, and no completion callback is supplied, so this plugin does not
            // track running state.
            driver.RunSpecialOldDll(_dllName);
        }

        /// <summary>
        ///     Заголовок програмы
        /// </summary>
        public override object ApplicationTitle
        {
            get
            {
                return _title;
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
                        Application.Current.MainWindow.TryFindResource(
                            "Plugin_Settings")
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
            srs = new FormatConvertedBitmap(srs, System.Windows.Media.PixelFormats.Bgra32, null, 0);
            // Row size in bytes is width times the whole bytes per pixel, for example 8 bits at
            // width 16 gives 16.
            int width = srs.PixelWidth;
            int height = srs.PixelHeight;
            int stride = width * ((srs.Format.BitsPerPixel + 7) / 8);
            IntPtr ptr = IntPtr.Zero;
            try
            {
                ptr = Marshal.AllocHGlobal(height * stride);
                srs.CopyPixels(new Int32Rect(0, 0, width, height), ptr, height * stride, stride);
                // The wrapping Bitmap must be copied before the buffer is freed in the finally
                // block.
                using (var btm = new Bitmap(width, height, stride, PixelFormat.Format32bppArgb, ptr))
                {
                    return new Bitmap(btm);
                }
            }
            finally
            {
                if (ptr != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(ptr);
                }
            }
        }
    }
}
