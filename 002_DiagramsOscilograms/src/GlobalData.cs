/*
 * Keeps state shared across the program: references to the oscillogram, spectrum, vector-diagram
 * and drawing objects, signal time bounds, spectrum-area limits and an error log, alongside static
 * helpers for numeric scaling and text measurement.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Numerics;
using VectorControl;

namespace DiagramsOscilograms
{
    public class GlobalData
    {
        public string SettingsFileName = "SignalsSettings";
        public SpectrForm SF = null;
        public Spectr SpectrOb = null;
        public GraphicsInterface GI = null;
        public OSC_Form Form1 = null;
        public DbPanel panel = null;
        public VektorDiagrammForm VDf = null;
        public GraphikaZones GZ = null;
        public double ContactsTimeStart;
        public double SignalsTimeStart;
        public double SignalsTimeEnd;
        public bool SpectrArea;
        public float SpectrAreaStart;
        public float SpectrAreaEnd = 100;
        public float SpectrBigStep = 1;
        public bool CanCalcdeltaTime = true;
        public double MaximumTimeErrorDelta = 1000;
        public bool OptToShow = true;
        public List<string> ErrorsLog = new List<string>();

        /// <summary>
        /// Returns the integer part of |log10 |d||, so 0.001 gives 3 and 250 gives 2 (log10 250 ≈
        /// 2.398); zero returns 2 before Math.Log could yield negative infinity.
        /// </summary>
        public static int FindCountAFterZeroSetka(double d)
        {
            try
            {
                if (d == 0) return 2;
                return (int)(Math.Abs((Math.Log(Math.Abs(d), 10))));
            }
            catch
            {
                return 2;
            }
        }


        /// <summary>
        /// Computes the same value as the grid variant above, with the same zero case.
        /// </summary>
        public static int FindCountAFterZeroMarker(double d)
        {
            try
            {
                if (d == 0) return 2;
                return (int)(Math.Abs((Math.Log(Math.Abs(d), 10))));
            }
            catch
            {
                return 2;
            }
        }
        /// <summary>
        /// The size is in the units of the passed Graphics and depends on its settings.
        /// </summary>
        public static SizeF String2Pixels(string stroka, Font Shrift, Graphics g)
        {
            return g.MeasureString(stroka, Shrift);
        }
        
        
        public static Complex VektorFromSignal(int SignalIndex, float x)
        {

            return new Complex();
        }
    }
}
