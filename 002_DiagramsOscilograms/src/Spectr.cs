/*
 * Computes frequency spectra of sampled signals by evaluating the Fourier sum directly at chosen
 * frequencies, then hands the results to the plotting structures. Analysis runs in two passes. The
 * first is a coarse grid of step 1 over SpectrAreaStart..SpectrAreaEnd, from which up to six
 * components above 1% of the peak are picked. The second is a fine grid of step SpectrBigStep
 * within ±1 of each picked component. Fine spectra become (frequency, magnitude) series, while the
 * static MainGarmonics list keeps the strong components that the drawing methods label in a strip
 * at the top of the panel. The nested Spectre class is a separate table-based DFT.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Numerics;

namespace DiagramsOscilograms
{
    public class Spectr
    {
        /// <summary>
        /// Shared state: the analysis methods replace this list, and the drawing methods read it
        /// and write each element's location.
        /// </summary>
        private static List<FreqElement> MainGarmonics = new List<FreqElement>();
        public static SolidBrush Solid = new SolidBrush(Color.LightBlue);
        public Boolean enabled;
        /// <summary>
        /// Must be set on gd.SpectrOb before DrawMainSprktrsData runs, since DrawSpektrData draws
        /// through it.
        /// </summary>
        public Graphics CurrentGraphics;
        private static Font font = new Font("TimesNewRoman", 7);
        private static SolidBrush fontsol = new SolidBrush(Color.Black);


        public static void FillSIgnalsBySpektrs(ref List<GraphikaZones.Structures.Series> SeriesList)
        {
            for (int i = 0; i < SeriesList.Count; i++)
            {
            }
        }



        public static void FindCountOfMainGarmonics()
        {

        }

        public static void SetSizeOfSpektrPanel(double f = 0.1)
        {
        }

        public static void OptimizeSpektrView()
        {
        }
        public static void CalcHeighSpektrPanel()
        {
        }

        /// <summary>
        /// For each signal series, the fine spectrum is stored into Garmonics in ascending
        /// magnitude, so the strongest component is last. Other series are left untouched.
        /// </summary>
        public static void CalcPotokSignalsSpektrOpt(ref List<GraphikaZones.Structures.Series> SerList, GlobalData gd)
        {
            for (int br = 0; br < SerList.Count; br++)
            {
                if (SerList[br].dattype == GraphikaZones.Structures.Series.DataType.Signal)
                {
                    var Array = new List<double>();
                    // This coarse grid includes SpectrAreaEnd; for example, 10..13 gives 10, 11,
                    // 12, 13.
                    for (double i = gd.SpectrAreaStart; i <= gd.SpectrAreaEnd; i += 1)
                    {
                        Array.Add(i);
                    }
                    var Spektr = GetSpektr(SerList[br].AlRealPoints, Array);
                    SortByMagnitude(ref Spektr);

                    MainGarmonics = FindMainSpektrs(Spektr);

                    Array = FindAreaOfDetailAnaliz(MainGarmonics, gd);

                    Spektr = GetSpektr(SerList[br].AlRealPoints, Array);
                    SortByMagnitude(ref Spektr);

                    SerList[br].Garmonics = Spektr.ToList();
                }
            }
        }

        /// <summary>
        /// Runs the same two passes for drawing. Each signal's fine spectrum is sorted by frequency
        /// and collected, and the coarse main harmonics of all signals are pooled into
        /// MainGarmonics.
        /// </summary>
        public static void CreateSpektrFromPotokNew(List<GraphikaZones.Structures.Series> SerList, GlobalData gd)
        {
            // The argument is the share of the panel height a 50-pixel strip takes; for example,
            // 0.1 for a 500-pixel panel.
            SetSizeOfSpektrPanel(50d / gd.panel.Height);
            List<Spectr.FreqElement> Elements = new List<Spectr.FreqElement>();
            List<List<Spectr.FreqElement>> SpektrSignalList = new List<List<Spectr.FreqElement>>();
            // Other code that locks the same list cannot change it while the analysis runs.
            lock (SerList)
            {
                for (int br = 0; br < SerList.Count; br++)
                {
                    // An exception in one series drops only that series, and the loop goes on.
                    try
                    {
                        if (SerList[br].dattype == GraphikaZones.Structures.Series.DataType.Signal)
                        {
                            var Array = new List<double>();
                            // Unlike the grid in CalcPotokSignalsSpektrOpt, this one excludes
                            // SpectrAreaEnd.
                            for (double i = gd.SpectrAreaStart; i < gd.SpectrAreaEnd; i += 1)
                            {
                                Array.Add(i);
                            }

                            var Spektr = GetSpektr(SerList[br].AlRealPoints, Array);
                            SortByMagnitude(ref Spektr);

                            MainGarmonics = FindMainSpektrs(Spektr);
                            Elements.AddRange(MainGarmonics);

                            Array = FindAreaOfDetailAnaliz(MainGarmonics, gd);

                            Spektr = GetSpektr(SerList[br].AlRealPoints, Array);
                            SortByFreq(ref Spektr);

                            SpektrSignalList.Add(Spektr);
                            // Only the first, lowest-frequency element carries the name, and
                            // FillSpektrToDrawNew reads it from there.
                            if (Spektr.Count > 0)
                                SpektrSignalList.Last().First().NameOfSignal = SerList[br].name;
                        }
                    }
                    catch { }
                }
            }

            // Elements already holds the harmonic objects, so clearing here loses none of them.
            // MainGarmonics is then rebuilt from all signals, keeping those with nonzero
            // normalised amplitude.
            MainGarmonics.Clear();
            for (int i = 0; i < Elements.Count; i++)
            {
                if (Elements[i].Amp.Magnitude > 0)
                    MainGarmonics.Add(Elements[i]);
            }
            FillSpektrToDrawNew(SpektrSignalList, gd.GZ.StructOb);
        }

        /// <summary>
        /// Single-signal variant: it runs the two passes on a point list, plots one series and
        /// recomputes the first region's bounds.
        /// </summary>
        public static void CreateSpektrFromPoints(List<PointF> PointsList, List<GraphikaZones.Structures.SetkaStructure.SetkaRegion> RegionsList, GlobalData gd)
        {
            SetSizeOfSpektrPanel(50d / gd.panel.Height);
            var Array = new List<double>();
            var intArray = new List<int>();
            for (double i = gd.SpectrAreaStart; i <= gd.SpectrAreaEnd; i += 1)
            {
                Array.Add(i);
                intArray.Add((int)i);
            }
            var Spektr = GetSpektr(PointsList, Array);
            SortByMagnitude(ref Spektr);

            MainGarmonics = FindMainSpektrs(Spektr);

            Array = FindAreaOfDetailAnaliz(MainGarmonics, gd);

            Spektr = GetSpektr(PointsList, Array);
            SortByFreq(ref Spektr);

            FillSpektrToDraw(Spektr, RegionsList, gd.GZ);

        }
        /// <summary>
        /// Ascending bubble sort by frequency that stops after a pass with no swaps, so already
        /// sorted input costs one pass.
        /// </summary>
        public static void SortByFreq(ref List<FreqElement> Spektr)
        {
            for (int j = 0; j < Spektr.Count - 1; j++)
            {
                int swap = 0;
                for (int i = 0; i < Spektr.Count - j - 1; i++)
                {
                    if (Spektr[i].Freq > Spektr[i + 1].Freq)
                    {
                        SwapComplex(ref Spektr, i, i + 1); swap = 1;
                    }
                }
                if (swap == 0) break;
            }
        }

        /// <summary>
        /// Adds one series per spectrum whose lowest-frequency element has nonzero amplitude. Its
        /// points are (frequency, raw magnitude of c), and its Garmonics is a copy reordered by
        /// ascending magnitude. Each inner list must be non-empty, because First() is called on it.
        /// </summary>
        public static void FillSpektrToDrawNew(List<List<FreqElement>> FreqList, GraphikaZones.Structures StructOb)
        {
            StructOb.SignalsSeriesList.Clear();
            for (int i = 0; i < FreqList.Count; i++)
            {
                if (FreqList[i].First().Amp.Magnitude > 0)
                {
                    StructOb.SignalsSeriesList.Add(new GraphikaZones.Structures.Series());
                    StructOb.SignalsSeriesList.Last().Garmonics = FreqList[i].ToList();
                    SortByMagnitude(ref StructOb.SignalsSeriesList.Last().Garmonics);
                    for (int j = 0; j < FreqList[i].Count; j++)
                    {
                        StructOb.SignalsSeriesList.Last().name = FreqList[i].First().NameOfSignal;
                        StructOb.SignalsSeriesList.Last().AlRealPoints.Add(new PointF((float)FreqList[i][j].Freq, (float)FreqList[i][j].c.Magnitude));
                    }
                }
            }
            // A separate list over the same entries, so a later Clear on SignalsSeriesList leaves
            // it intact.
            StructOb.SpektrSeriesList = StructOb.SignalsSeriesList.ToList();
        }

        /// <summary>
        /// The spectrum becomes the only series. The plot code's bounds for spectrum data are then
        /// stored as both the archived and the current extent of the first region, which must
        /// exist.
        /// </summary>
        public static void FillSpektrToDraw(List<Spectr.FreqElement> FreqList, List<GraphikaZones.Structures.SetkaStructure.SetkaRegion> RegionsList, GraphikaZones GZ)
        {
            GZ.StructOb.SignalsSeriesList.Clear();
            GZ.StructOb.SignalsSeriesList.Add(new GraphikaZones.Structures.Series());
            for (int i = 0; i < FreqList.Count; i++)
            {
                GZ.StructOb.SignalsSeriesList.First().AlRealPoints.Add(new PointF((float)FreqList[i].Freq, (float)FreqList[i].c.Magnitude));
            }

            GZ.StructOb.SpektrSeriesList = GZ.StructOb.SignalsSeriesList.ToList();

            RegionsList.First().ArchiveRectangle = GraphikaZones.Plot.MaxMinCoordsCalc(GZ,
                                                                        -1,
                                                                        GraphikaZones.GraphikDataType.Spektr,
                                                                        "none", "none",
                                                                        false, new RectangleF(), false);
            RegionsList.First().MaxMinCoordsInRegion = RegionsList.First().ArchiveRectangle;
        }

        /// <summary>
        /// For each main harmonic F, takes points from F−1 (or 0 when F is not positive) to F+1 in
        /// steps of SpectrBigStep, dropping duplicates where windows overlap. For example, F=50
        /// with step 0.5 gives 49, 49.5, 50, 50.5, 51. The order follows the harmonics.
        /// SpectrBigStep must be positive, or the while loop never ends.
        /// </summary>
        public static List<double> FindAreaOfDetailAnaliz(List<Spectr.FreqElement> List, GlobalData gd)
        {
            List<double> Area = new List<double>();
            for (int i = 0; i < List.Count; i++) //nar garmoniki
            {
                double start = List[i].Freq > 0 ? List[i].Freq - 1 : 0;
                double end = List[i].Freq + 1;
                double spstep = gd.SpectrBigStep;
                double f = start;
                while (f <= end)
                {
                    // Rounding makes values reached from different windows compare equal in the
                    // Contains check.
                    f = Math.Round(f, 3);
                    if (!Area.Contains(f))
                        Area.Add(f);
                    f += spstep;
                }

            }
            return Area;
        }

        /// <summary>
        /// Expects input sorted by ascending magnitude and reads it from the strongest end, so the
        /// first value read sets MaxAmp and the limit is 1% of the peak. It stops at the first
        /// component below the limit or once six are taken. For example, magnitudes …, 0.5, 80, 100
        /// give [100, 80].
        /// </summary>
        public static List<Spectr.FreqElement> FindMainSpektrs(List<Spectr.FreqElement> Spektr)
        {
            double MaxAmp = 0;
            double Limit = 0;
            List<Spectr.FreqElement> List = new List<Spectr.FreqElement>();
            if (Spektr.Count > 0)
                for (int i = Spektr.Count - 1; i > -1; i--)
                {
                    MaxAmp = Math.Max(Spektr[i].c.Magnitude, MaxAmp);
                    Limit = MaxAmp / 100;
                    if (List.Count > 5 || Spektr[i].c.Magnitude < Limit) break;
                    List.Add(Spektr[i]);
                }
            return List;
        }

        /// <summary>
        /// Takes up to MainGarmonicsLimit items from the end, last first; for example, [1,2,3,4]
        /// with limit 2 gives [4,3]. A limit of 0 or less still yields one item, because the check
        /// follows the Add.
        /// </summary>
        public static List<int> FindMainIndexesSpektr(List<int> IndexesList, int MainGarmonicsLimit)
        {
            List<int> List = new List<int>();

            if (IndexesList.Count > 0)
                for (int i = IndexesList.Count - 1; i > -1; i--)
                {

                    List.Add(IndexesList[i]);
                    if (List.Count > MainGarmonicsLimit - 1) break;
                }
            return List;
        }

        /// <summary>
        /// Same early-exit bubble sort as SortByFreq, but keyed on the raw magnitude of c.
        /// </summary>
        public static void SortByMagnitude(ref List<Spectr.FreqElement> Spektr)
        {
            for (int j = 0; j < Spektr.Count - 1; j++)
            {
                int swap = 0;
                for (int i = 0; i < Spektr.Count - j - 1; i++)
                {
                    if (Spektr[i].c.Magnitude > Spektr[i + 1].c.Magnitude)
                    {
                        SwapComplex(ref Spektr, i, i + 1); swap = 1;
                    }
                }
                if (swap == 0) break;
            }
        }

        public static List<Spectr.FreqElement> GetSpektr(List<PointF> PointsList, List<double> FreqList)
        {
            var Spektr = new List<Spectr.FreqElement>();
            foreach (var fr in FreqList)
            {
                var Freq = (double)fr;
                Spektr.Add(GetSpektrByFreq(Freq, PointsList));
            }
            return Spektr;
        }





        public static List<Spectr.FreqElement> GetGercels(List<PointF> PointsList, Int32 MainFreqCount)
        {
            var Spektr = new List<Spectr.FreqElement>();
            for (Int32 I = 0; I < MainFreqCount; I++)
            {
                double S = Math.Cos(2 * Math.PI * I / MainFreqCount);
            }
            return Spektr;
        }

        /// <summary>
        /// Sample i is taken at time i·Dt/N, where Dt is the X span, and weighted by e^(−j·i·dt). c
        /// keeps the raw sum and Amp is 2c/N. For example, 100 points over span 1 at frequency 5
        /// give dt = 2π·5/100 ≈ 0.314 rad. An empty list throws at Last().
        /// </summary>
        public static Spectr.FreqElement GetSpektrByFreq(double frequs, List<PointF> PointsList)
        {
            var FreqElem = new Spectr.FreqElement();
            int N = PointsList.Count;
            double Dt = PointsList.Last().X - PointsList.First().X;
            double T = PointsList.Count / frequs;
            double dt = (2 * Math.PI) * (frequs * Dt / N);
            for (int i = 0; i < N; i++)//by time
            {
                Spectr.FreqElement S = new Spectr.FreqElement();
                S.c = new Complex(0, i * dt);
                FreqElem.c += PointsList[i].Y * Complex.Exp(-S.c);
            }
            FreqElem.Freq = frequs;
            FreqElem.Amp = 2 * FreqElem.c / N;

            return FreqElem;
        }

        public static void TestHercel()
        {
            int k = 1;
            double[] signal = new double[] { 3, 2, 1, 0, -1, -2, -3, -2, -1, 0, 1, 2, 3 };
            int N = signal.Length;
            double[] ham = new double[signal.Length];
            double cosCalc = 2 * Math.Cos(2 * Math.PI * k / N);
            double realh = Math.Cos(2 * Math.PI * k / N);
            double imgh = Math.Cos(2 * Math.PI * (k) / N);
            ham[0] = signal[0];
            ham[1] = signal[1] + (cosCalc * ham[0]);
            for (int i = 2; i < N; i++)
            {
                ham[i] = signal[i] + (cosCalc * ham[i - 1]) - ham[i - 2];
            }
            double realFinal = ham[N - 1] * realh - ham[N - 2];
            double imgFinal = ham[N - 1] * imgh;
            double Ampl = Math.Sqrt(realFinal * realFinal + imgFinal * imgFinal);
            Complex C = new Complex(realFinal, imgFinal);
        }

        public static Spectr.FreqElement GetGercelByFreq(double frequs, List<PointF> PointsList)
        {
            return new Spectr.FreqElement();
        }

        /// <summary>
        /// Removing and reinserting at first leaves the list unchanged. Moving the element at
        /// second to first then swaps neighbours when second is first+1, as both sorts pass; for
        /// example, [a,b,c] with 0,1 becomes [b,a,c].
        /// </summary>
        public static void SwapComplex(ref List<Spectr.FreqElement> List, int first, int second)
        {
            Spectr.FreqElement[] array = new Spectr.FreqElement[List.Count];
            List.CopyTo(array);
            List.RemoveAt(first);
            List.Insert(first, array[first]);
            List.RemoveAt(second);
            List.Insert(first, array[second]);
        }

        /// <summary>
        /// Lays the main harmonics out as equal cells across a 50-pixel strip and draws each one.
        /// </summary>
        public static void DrawMainSprktrsData(GlobalData gd)
        {
            RectangleF rect = new RectangleF(new PointF(0, 0), new SizeF(gd.panel.Width, 50));
            for (int i = 0; i < MainGarmonics.Count; i++)
            {
                CalcLocationOfOneGarmonic(i, rect);
                DrawSpektrData(MainGarmonics[i], gd.SpectrOb);
            }
        }

        /// <summary>
        /// Draws a filled, outlined cell with frequency, normalised amplitude and phase in degrees,
        /// each rounded to two decimals. The location must already be set by
        /// CalcLocationOfOneGarmonic.
        /// </summary>
        public static void DrawSpektrData(Spectr.FreqElement FreqEl, Spectr S)
        {
            S.CurrentGraphics.FillRectangle(Solid, FreqEl.location);

            S.CurrentGraphics.DrawRectangle(new Pen(Color.Black, 1), FreqEl.location.X, FreqEl.location.Y, FreqEl.location.Width, FreqEl.location.Height);

            S.CurrentGraphics.DrawString("F=" + Math.Round(FreqEl.Freq, 2) + "\n" +
                                           "A=" + Math.Round(FreqEl.Amp.Magnitude, 2) + "\n" +
                                           "Phase" + Math.Round(FreqEl.Amp.Phase * 180 / Math.PI, 2), font, fontsol, FreqEl.location);
        }

        /// <summary>
        /// Divides the strip into equal cells and drops the 5-pixel margins when the cell width or
        /// strip height is under 10. For example, width 600 with 4 harmonics puts cell i at x =
        /// 150·i + 2, y = 2, with size 145×45, because 5/2 is 2 in integer division.
        /// </summary>
        public static void CalcLocationOfOneGarmonic(int index, RectangleF rect)
        {
            float width = rect.Width / MainGarmonics.Count;
            int marginX = 5;
            if (width < 10) marginX = 0;
            int marginY = 5;
            float height = rect.Height;
            if (height < 10) marginY = 0;
            MainGarmonics[index].location = new RectangleF(new PointF(index * width + marginX / 2, marginY / 2), new SizeF(width - marginX, height - marginY));
        }

        /// <summary>
        /// c is the raw Fourier sum, Amp is that sum scaled by 2/N, and location is the on-screen
        /// label cell.
        /// </summary>
        public class FreqElement
        {
            public Complex Amp = new Complex();
            public Complex c = new Complex();
            public double Freq = 1;
            public double Ampl = 2;
            public double Phas = 3;
            public RectangleF location = new RectangleF();
            public String NameOfSignal = "NA";
            public RectangleF PixelGarmonicsRectangle = new RectangleF();
        }

        /// <summary>
        /// Each level emits half-differences of neighbouring Y values, followed by the transform of
        /// their half-sums, with X set to 0. For example, Y [4,2,6,0] gives [1,3], and the averages
        /// [3,3] give [0,3], so the output is [1,3,0,3]. An odd last point is dropped at its level.
        /// Recursion ends only at a one-point list, which is returned as is.
        /// </summary>
        public static List<PointF> DirectTransform(List<PointF> SourceList)
        {
            if (SourceList.Count == 1) return SourceList;
            var N1List = new List<PointF>();
            var N2List = new List<PointF>();
            for (int i = 0; i < SourceList.Count - 1; i += 2)
            {
                N2List.Add(new PointF(0, (float)((SourceList[i].Y - SourceList[i + 1].Y) / 2)));
                N1List.Add(new PointF(0, (float)((SourceList[i].Y + SourceList[i + 1].Y) / 2)));
            }
            N2List.AddRange(DirectTransform(N1List));
            return N2List;
        }

        /// <summary>
        /// delta and N are static, so each new instance resets them for every existing instance and
        /// its Harmonica objects. preload must run before transform. Empty input leaves spectral
        /// and harmonics null.
        /// </summary>
        public class Spectre
        {
            private static double delta;
            private static int N;
            private List<Complex> spectral;
            public List<Harmonica> harmonics;
            private List<PointF> PointsList = new List<PointF>();

            public Spectre(List<PointF> tPointsList)
            {
                if (tPointsList.Count > 0)
                {
                    PointsList = tPointsList;
                    // Average sample spacing: the X span divided by the number of gaps.
                    delta = (tPointsList.Last().X - tPointsList.First().X) / (tPointsList.Count - 1);
                    N = tPointsList.Count;
                    spectral = new List<Complex>();
                    harmonics = new List<Harmonica>();
                }
            }

            public double signal(int i) //Задаем сигнал по формуле сумме синусоид
            {
                if (i >= 0 && i < N)
                {
                    return (7 * Math.Sin((23.7 * delta * i) * Math.PI * 2 + Math.PI / 2) +
                            9 * Math.Sin((50 * delta * i) * Math.PI * 2 + Math.PI / 5) +
                            17 * Math.Sin((157 * delta * i) * Math.PI * 2 + Math.PI / 3));
                }
                else
                {
                    return 0;
                }
            }

            /// <summary>
            /// Table of e^(−j2πi/N) for i = 0..N−1.
            /// </summary>
            public void preload() //Составляем список emN
            {
                for (int i = 0; i < N; i++)
                {
                    spectral.Add(new Complex());
                    spectral[i] = Complex.Exp(new Complex(0, -2 * (Math.PI * i) / N));
                }
            }

            /// <summary>
            /// Appends one Harmonica per bin and keeps those above 1% of the largest amplitude. For
            /// example, delta 0.001 with N 1000 and range 10..20 gives bins 10..20, which Frequency
            /// maps back to 10..20. Harmonics from earlier calls stay in the list.
            /// </summary>
            public void transform(GlobalData gd)
            {
                double max = 0;
                // Converts the frequency range to bin indexes by scaling with delta·(N+1). A
                // SpectrBigStep below 1 is taken as a step of one bin.
                for (int k = (int)(gd.SpectrAreaStart * delta * (N + 1)); k <= gd.SpectrAreaEnd * delta * (N + 1); k += Math.Max(1, (int)gd.SpectrBigStep))
                {
                    harmonics.Add(new Harmonica(k, PointsList, spectral));
                    if (max < harmonics.Last().A) max = harmonics.Last().A;
                }
                harmonics = harmonics.Where(el => el.A > 0.01 * max).ToList();
            }

            public class Harmonica
            {
                private double nt;
                private Complex arg;

                public override string ToString()
                {
                    return "A: " + this.A.ToString() + " Phase: " + this.Phase.ToString() + " Frequency: " + this.Frequency.ToString();
                }

                /// <summary>
                /// Sums y_i·e^(−j2πki/N), reading the exponential from the table at (k·i) mod N, so
                /// only N precomputed values are needed.
                /// </summary>
                public Harmonica(int k, List<PointF> PointsList, List<Complex> spectral)
                {
                    nt = k;
                    arg = 0;
                    for (int i = 0; i < N; i++)
                        arg += PointsList[i].Y * spectral[(int)((nt * i) % N)];
                }

                public double Frequency
                {
                    get { return nt / (delta * N); }
                }

                /// <summary>
                /// Nonzero bins are doubled to include the mirrored negative-frequency half, while
                /// the zero bin is the mean.
                /// </summary>
                public double A
                {
                    get
                    {
                        if (nt > 0)
                            return Math.Abs(arg.Magnitude) * 2 / N;
                        else return Math.Abs(arg.Magnitude / N);
                    }
                }

                /// <summary>
                /// Gives the phase φ of a sine term A·sin(ωt+φ) in degrees, so a pure cosine
                /// reports 90.
                /// </summary>
                public double Phase
                {
                    get
                    {
                        return ((arg.Phase + Math.PI / 2) / Math.PI) * 180;
                    }
                }
            }
        }

    }
}
