/*
 * Exports chart visuals as bitmaps and converts axis values between plain numbers and SI-prefixed
 * display units. Window and grid captures render into a RenderTargetBitmap, which SaveRTBAsPNG
 * writes as a PNG file. GetImage creates a GraphExportDialog, shows it at a fixed position, takes
 * its graph image with getGraph and closes it. The measurement helpers pick a power-of-thousand
 * scale from an axis maximum. getCurrentValueWithMeasurement converts into that scale,
 * getAbsoluteValueWithMeasurement converts back, and getMeasurement also returns the prefix and
 * exponent.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media.Imaging;
using System.IO;
using System.Windows.Media;
using System.Drawing;
using System.Windows.Forms;
using System;

namespace DalriRex.GraphView
{
    public class util
    {
        public static void SaveWindow(Window window, int dpi, string filename)
        {
            // The size comes from the window's Width and Height, not its actual size; dpi is used
            // for both axes, and Pbgra32 keeps alpha so transparent areas stay transparent in the
            // PNG.
            var bmpCopied = new RenderTargetBitmap((int)window.Width, (int)window.Height,
            dpi, dpi, PixelFormats.Pbgra32);
            bmpCopied.Render(window);
            SaveRTBAsPNG(bmpCopied, filename);
        }

        public static void SaveCanvas(Grid canvas, int dpi, string filename)
        {
            var size = new System.Windows.Size(canvas.ActualWidth, canvas.ActualHeight);
            canvas.Measure(size);
            var bmpCopied = new RenderTargetBitmap((int)canvas.ActualWidth, (int)canvas.ActualHeight,
            dpi, dpi, PixelFormats.Pbgra32);
            bmpCopied.Render(canvas);
            SaveRTBAsPNG(bmpCopied, filename);
        }

        public static RenderTargetBitmap getBitmapCanvas(Grid canvas, int dpi)
        {
            var size = new System.Windows.Size(canvas.ActualWidth, canvas.ActualHeight);
            canvas.Measure(size);
            RenderTargetBitmap bmpCopied = new RenderTargetBitmap((int)canvas.ActualWidth, (int)canvas.ActualHeight + 17,
            dpi, dpi, PixelFormats.Pbgra32);
            bmpCopied.Render(canvas);
            return bmpCopied;
        }
        public static void SaveRTBAsPNG(RenderTargetBitmap bmp, string filename)
        {
            var enc = new System.Windows.Media.Imaging.PngBitmapEncoder();
            enc.Frames.Add(BitmapFrame.Create(bmp));

            // File.Create replaces an existing file, and the using block closes the stream even if
            // encoding throws.
            using (var stm = File.Create(filename))
            {
                enc.Save(stm);
            }
        }

        GraphExportDialog image_generator;
        public void CreateImageGenerator()
        {
            image_generator = new GraphExportDialog();
           
        }
        /// <summary>
        /// The dialog is shown before getGraph is called and closed right after, and the field is
        /// cleared, so no window stays open between calls.
        /// </summary>
        public RenderTargetBitmap GetImage1(ChartBaseInterface Items)
        {
            image_generator = new GraphExportDialog();
            image_generator.Items = Items;
            image_generator.Show();
            image_generator.Left = 3600;
            image_generator.Top = 3600;
            RenderTargetBitmap result = image_generator.getGraph();
            image_generator.Close();
            image_generator = null;
            return result;

        }
        public static RenderTargetBitmap GetImage(ChartBaseInterface Items)
        {
           // A new util per call gives each export its own dialog field.
           return new util().GetImage1(Items);
        }
        public RenderTargetBitmap GetImage1(ChartBaseInterface Items, double width, double height)
        {
            image_generator = new GraphExportDialog(width, height);
            image_generator.Show();
            image_generator.Left = 3600;
            image_generator.Top = 3600;
            image_generator.Items = Items;
            RenderTargetBitmap result = image_generator.getGraph();
            image_generator.Close();
            image_generator = null;
            return result;

        }
        public static RenderTargetBitmap GetImage(ChartBaseInterface Items, double width, double height)
        {
            return new util().GetImage1(Items, width, height);
        }
        public void CloseImageGenerator()
        {
            // Closes the dialog from CreateImageGenerator; the field must be set, and it is null
            // after any GetImage1 call.
            image_generator.Close();
        }
        /// <summary>
        /// Возвращает значение(Value) соответсвующее отображаемой величине max
        /// </summary>
        /// <param name="val">Value - Разметки/сетки/величины, представляемой в виде дабл</param>
        /// <param name="max">Максимальное значения для оси замера</param>
        /// <returns></returns>
        public static double getCurrentValueWithMeasurement(double val, double max)
        {
            // The ranges are half-open steps of a thousand and do not overlap, so at most one
            // branch assigns. Example: max 2500 lies in [1000, 1e6), so val 1500 becomes 1.5. A
            // max below 1e-9, including zero or a negative value, matches none and gives 0.
            double result = 0;
            if (max >= 1 && max < 1000)
                result = val;
            if (max >= 0.001 && max < 1)
                result = val * 1000;
            if (max < 0.001 && max >= 0.000001)
                result = val * 1000000;
            if (max < 0.000001 && max >= 0.000000001)
                result = val * 1000000000;
            if (max >= 1000 && max < 1000000)
                result = val / 1000;
            if (max >= 1000000 && max < 1000000000)
                result = val / 1000000;
            if (max >= 1000000000)
                result = val / 1000000000;
            return result;
        }
        /// <summary>
        /// Возвращает обычное значение(Value) соответсвующее отображаемой величине max
        /// </summary>
        /// <param name="val">Value - Разметки/сетки/величины, представляемой в виде дабл</param>
        /// <param name="max">Максимальное значения для оси замера</param>
        /// <returns></returns>
        public static double getAbsoluteValueWithMeasurement(double val, double max)
        {
            // Reverses getCurrentValueWithMeasurement for the same max: with max 2500, val 1.5
            // becomes 1500. A max below 1e-9 again gives 0.
            double result = 0;
            if (max >= 1 && max < 1000)
                result = val;
            if (max >= 0.001 && max < 1)
                result = val / 1000;
            if (max < 0.001 && max >= 0.000001)
                result = val / 1000000;
            if (max < 0.000001 && max >= 0.000000001)
                result = val / 1000000000;
            if (max >= 1000 && max < 1000000)
                result = val * 1000;
            if (max >= 1000000 && max < 1000000000)
                result = val * 1000000;
            if (max >= 1000000000)
                result = val * 1000000000;
            return result;
        }
        /// <summary>
        /// Result of getMeasurement: unit prefix text, power of ten, and the value scaled to it.
        /// </summary>
        public class Measure
        {
            public string strView;
            public int degree;
            public double Value;
            public Measure(string strView, int degree, double Value)
            {
                this.strView = strView;
                this.degree = degree;
                this.Value = Value;
            }
        }
        /// <summary>
        /// Возвращает множитель для показаний на оси и сравнения с обычными
        /// </summary>
        /// <param name="max">Максимальное значение</param>
        /// <returns></returns>
        public static Measure getMeasurement(double val, double max)
        {
            string s = "";
            int degree = 0;
            double result = 0;
            // The sign is removed before scaling and applied to the result; a val of zero still
            // comes out as zero.
            int fc = val > 0 ? 1 : -1;
            val = Math.Abs(val);
            // Example: val -2500000 with max 3e6 falls in [1e6, 1e9), giving prefix "М", degree 6
            // and value -2.5. A max below 1e-9 keeps the empty prefix, degree 0 and value 0.
            if (max >= 1 && max < 1000)
            {
                s = "";
                degree = 0;
                result = val;
            }
            if (max >= 0.001 && max < 1)
            {
                s = "м";
                degree = -3;
                result = val * 1000;
            }
            if (max < 0.001 && max >= 0.000001)
            {
                s = "мк";
                degree = -6;
                result = val * 1000000;
            }
            if (max < 0.000001 && max >= 0.000000001)
            {
                // The prefix, degree and factor are those of nano; giga below uses its own degree
                // and factor as well.
                s = "н";
                degree = -9;
                result = val * 1000000000;
            }
            if (max >= 1000 && max < 1000000)
            {
                s = "к";
                degree = 3;
                result = val / 1000;
            }
            if (max >= 1000000 && max < 1000000000)
            {
                s = "М";
                degree = 6;
                result = val / 1000000;
            }
            if (max >= 1000000000)
            {
                s = "Г";
                degree = 9;
                result = val / 1000000000;
            }
            return new Measure(s, degree, result*fc);
        }
    }
}
