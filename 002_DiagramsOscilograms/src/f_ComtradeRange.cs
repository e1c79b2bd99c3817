using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using static DiagramsOscilograms.GraphikaZones.Structures;

namespace DiagramsOscilograms
{
    /// <summary>
    /// Выбор диапазона времени и экспорт сигналов в COMTRADE (ASCII, ревизия 1999)
    /// </summary>
    public partial class f_ComtradeRange : Form
    {
        List<Series> SeriesList;
        OSC_Form MainForm;

        public f_ComtradeRange(List<Series> OutList, double globalLast, double globalFirst, OSC_Form f)
        {
            SeriesList = OutList;
            MainForm = f;
            InitializeComponent();
            // Bounds are set before Value because NumericUpDown rejects a Value outside
            // Minimum..Maximum. Both boxes start out spanning the whole recording.
            StartNum.Minimum = EndNum.Minimum = (decimal)globalFirst;
            StartNum.Maximum = EndNum.Maximum = (decimal)globalLast;
            StartNum.Value = (decimal)globalFirst;
            EndNum.Value = (decimal)globalLast;
        }

        private void button1_Click(object sender, EventArgs e)
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = "файлы (*.cfg)|*.cfg";
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                Export(dlg.FileName, (double)StartNum.Value, (double)EndNum.Value);
                Close();
            }
        }

        /// <summary>
        /// Пишет пару cfg/dat. Отсчёты - точки первого аналогового сигнала в диапазоне,
        /// остальные сигналы берутся интерполяцией, контакты - последним состоянием.
        /// </summary>
        public void Export(string FileName, double start, double end)
        {
            var analogs = SeriesList.Where(s => s.dattype != Series.DataType.Contact).ToList();
            var digitals = SeriesList.Where(s => s.dattype == Series.DataType.Contact).ToList();
            // Sample instants are the X of the first analog series, or of the first contact series
            // when there are no analogs, kept only inside start..end inclusive.
            var times = (analogs.Count > 0 ? analogs[0] : digitals[0]).AlRealPoints
                .Select(p => (double)p.X).Where(t => t >= start && t <= end).ToList();
            // The peak |Y| over the whole series maps to 32767: a peak of 327.67 gives factor
            // 0.01, so a value of 100 is written as 10000. The 1e-9 floor keeps an all-zero series
            // from dividing by zero.
            var factors = analogs.Select(s => Math.Max(s.AlRealPoints.Max(p => Math.Abs(p.Y)), 1e-9) / 32767).ToList();
            var inv = CultureInfo.InvariantCulture;

            StringBuilder cfg = new StringBuilder();
            cfg.AppendLine("DiagramsOscilograms,1,1999");
            cfg.AppendLine(string.Format("{0},{1}A,{2}D", analogs.Count + digitals.Count, analogs.Count, digitals.Count));
            for (int i = 0; i < analogs.Count; i++)
                cfg.AppendLine(string.Format(inv, "{0},{1},{2},,{3},{4},0,0,-32767,32767,1,1,S", i + 1, analogs[i].name, analogs[i].Phase,
                    analogs[i].IUtype == "I" ? "A" : "V", factors[i]));
            for (int i = 0; i < digitals.Count; i++)
                cfg.AppendLine(string.Format("{0},{1},{2},,0", i + 1, digitals[i].name, digitals[i].Phase));
            cfg.AppendLine("50");
            cfg.AppendLine("1");
            // Average rate over the range: 1001 instants spanning 0.1 s give 1000 / 0.1 = 10000.
            // With fewer than two instants it is 0.
            double rate = times.Count > 1 ? (times.Count - 1) / (times.Last() - times.First()) : 0;
            cfg.AppendLine(string.Format(inv, "{0},{1}", rate, times.Count));
            cfg.AppendLine("01/01/2000,00:00:00.000000");
            cfg.AppendLine("01/01/2000,00:00:00.000000");
            cfg.AppendLine("ASCII");
            cfg.AppendLine("1");

            StringBuilder dat = new StringBuilder();
            for (int n = 0; n < times.Count; n++)
            {
                // Timestamp in microseconds from start: t = 0.0125 with start = 0.01 gives 2500.
                dat.Append(string.Format(inv, "{0},{1}", n + 1, Math.Round((times[n] - start) * 1e6)));
                for (int i = 0; i < analogs.Count; i++)
                    dat.Append("," + Math.Round(ValueAt(analogs[i].AlRealPoints, times[n], true) / factors[i]).ToString(inv));
                for (int i = 0; i < digitals.Count; i++)
                    dat.Append(ValueAt(digitals[i].AlRealPoints, times[n], false) != 0 ? ",1" : ",0");
                dat.AppendLine();
            }
            File.WriteAllText(Path.ChangeExtension(FileName, "cfg"), cfg.ToString());
            File.WriteAllText(Path.ChangeExtension(FileName, "dat"), dat.ToString());
        }

        /// <summary>
        /// Before the first point this returns the first Y, and 0 for an empty list. It holds the
        /// last point not after t when interpolate is false, at or past the last point, or on a
        /// repeated X. Otherwise it interpolates linearly between neighbours.
        /// </summary>
        private static double ValueAt(List<PointF> points, double t, bool interpolate)
        {
            int k = points.FindLastIndex(p => p.X <= t);
            if (k < 0) return points.Count > 0 ? points[0].Y : 0;
            if (!interpolate || k == points.Count - 1 || points[k + 1].X == points[k].X) return points[k].Y;
            return points[k].Y + (points[k + 1].Y - points[k].Y) * (t - points[k].X) / (points[k + 1].X - points[k].X);
        }
    }
}
