/*
 * Handles display and menu actions of the oscillogram control: the panel color, auto-zoom
 * toggling, coordinate and signal labels, the spectrum window and an FFT of the first signal
 * series. Most handlers update state on GZ or a field, then call RefreshDrawPanel so the change is
 * drawn.
 */
using static DiagramsOscilograms.GraphikaZones;
using static DiagramsOscilograms.GraphikaZones.Structures;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Numerics;
using System.Timers;
using System.Windows.Forms;

namespace DiagramsOscilograms
{
    public partial class OSC_Form : UserControl, INotifyPropertyChanged
    {
        public void FillColorOnPanel(System.Windows.Media.Color Color)
        {
            // The alpha, red, green and blue channels are copied one to one from the WPF color
            // into the System.Drawing color used for drawing.
            Acolor = System.Drawing.Color.FromArgb(Color.A, Color.R, Color.G, Color.B);
            RefreshDrawPanel();
        }
        private void button1_Click(object sender, EventArgs e)
        {
            button1.Visible = false;
            RedrawSignals = false;
            AutoZoomPanel.Visible = true;
        }
        public void MakeButVis(bool state)
        {
            // The button and the auto-zoom panel always get opposite visibility.
            button1.Visible = state;
            AutoZoomPanel.Visible = !state;
        }
        private void button1_Paint(object sender, PaintEventArgs e)
        {
        }

        private void AutoZoomCheck_CheckedChanged(object sender, EventArgs e)
        {
            // Only the second argument of SetNRegions follows the checkbox; the first stays true
            // and the third false.
            if (AutoZoomCheck.Checked)
                SetNRegions(true, true, false);
            else
                SetNRegions(true, false, false);
        } 

        public void CoordLabelsChanged(List<Tuple<double, string>> CoordLabels)
        {
            GZ.CoordLabels = CoordLabels;
            RefreshDrawPanel();
        }

        private void шагToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // If Show throws, a new SpectrForm built over gd replaces sf and is shown.
            try
            {
                sf.Show();
            }
            catch
            {
                sf = new SpectrForm(gd);
                sf.Show();
            }
            sf.Focus();
        }

        private void убратьПодписиСигналовToolStripMenuItem_Click(object sender, EventArgs e)
        {
            GZ.CanShowSignalLabels = !GZ.CanShowSignalLabels;
            RefreshDrawPanel();
        }

        private void toolStripMenuItem1_Click_1(object sender, EventArgs e)
        {
            List<Complex> cs = new List<Complex>();
            // With no oscillogram loaded there is no signal series to transform.
            if (GZ.StructOb.SignalsSeriesList.Count == 0)
                return;
            foreach (var item in GZ.StructOb.SignalsSeriesList.First().AlRealPoints)
            {
                cs.Add(new Complex(item.X, item.Y));
            }
            // Pads to the next power of two above the count: 100 points gives log2 of about 6.64,
            // truncated to 6, plus 1, so 128 and 28 zero values are appended.
            var power = Math.Pow(2, (int)(Math.Log(cs.Count, 2) + 1));
            cs.AddRange(new Complex[(int)power - cs.Count]);
            FFT.fft(cs.ToArray());
        }

        protected override void Dispose(bool disposing)
        {
            // components is null when the designer added none, so it is checked first.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
