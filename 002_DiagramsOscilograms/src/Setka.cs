/*
 * Keeps the coordinate grid of an oscillogram panel: the visible coordinate range on each axis,
 * the coordinate units and pixels one grid step covers, the label margins, and the tick lists
 * Xelements and Yelements. Each tick pairs a rounded label value with its pixel position. Zoom and
 * scroll methods change the coordinate range and step, and the recalc methods turn that range into
 * ticks. RefreshRecalc lays one Y scale over the whole panel: FindOffsets measures the label
 * widths, and the pixel bounds are derived again before ticks are placed. In rectangle mode,
 * RefreshRecalcRectangles builds a Y scale per visible signal strip, and FindRectOffsets sizes the
 * margins from those ticks and stacks the strips. Each of the two reads what the other left from
 * the previous pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using static DiagramsOscilograms.Potok;
using VectorControl;

namespace DiagramsOscilograms
{
    public class Setka
    {
        public DbPanel panel = new DbPanel();
        public RectangleF rect = new RectangleF();
        /// <summary>
        /// Coordinate units covered by one grid step, while PixelShagX and PixelShagY give the same
        /// step in pixels; the recalc methods derive these from the range when CanFixCoords is set.
        /// </summary>
        public double CoordShagX = 10, CoordShagY = 10;
        /// <summary>
        /// Largest Y step across all signal strips in the last RefreshRecalcRectangles pass;
        /// FindRectOffsets uses it to choose the Y label decimals.
        /// </summary>
        public double CoordShagYmax;
        public double PixelShagX = 30, PixelShagY = 30;
        public double StartXpixel, EndXpixel, OldEndXPixel;
        public double StartYpixel, EndYpixel;
        public double EndYCoord = 1, StartYCoord = -1;
        public bool MiddleYviravn = true;
        public int NumAfterPointX, NumAfterPointY;
        public bool reshetkavisible = true;
        public bool OsXisVisisble = true;
        public int OsWidth = 1;
        public Color OsColor = Color.Black;
        public Color SetkaColor = Color.Black;
        public int SetkaWidth = 1;
        public double LabelXPixelWidth, LabelYPixelWidth;
        public double EndXCoord, StartXCoord;
        public double StartYCoordOffset, StartXCoordOffset;
        public double EndYCoordOffset, EndXCoordOffset;
        public Color BackColor = Color.WhiteSmoke;
        public Color PodpisColor = Color.Black;
        public Font Shrift = new Font("Times New Roman", 9, FontStyle.Regular);
        public PointF PixelCentr = new PointF();
        /// <summary>
        /// Groups of signal keys; each key is split on '|' and each part has its first character
        /// removed and is parsed as a potok index and a signal index.
        /// </summary>
        public List<List<string>> GuidsList = new List<List<string>>();
        /// <summary>
        /// Gap in pixels subtracted from each signal strip's height in FindRectOffsets, so stacked
        /// strips do not touch.
        /// </summary>
        public int HeightRectdelta = 25;
        public double RectOffsetFromUp = 10;
        /// <summary>
        /// Widest measured X label becomes OXoffsetPixel, reserved at the bottom; widest Y label
        /// becomes OYoffsetPixel, used as the left edge of the plot area.
        /// </summary>
        public float OXoffsetPixel, OYoffsetPixel;
        public double MiddleOsOffsetCoord, MiddleOsOffsetPixel;
        public bool CanRecalc = true;
        public HScrollBar hscroll;
        public double StartSignalCoord, EndSignalCoord;
        public List<Setka.elementus> Xelements = new List<elementus>();
        public List<Setka.elementus> Yelements = new List<elementus>();
        /// <summary>
        /// When set and a range is non-zero, the step is derived from the range; otherwise the
        /// range is read back from the first and last tick.
        /// </summary>
        public bool CanFixCoords = true;

        public Setka() { }

        void RecalcStartEndOffsetCoord()
        { }
        void RecalcKxAndKy()
        { }
        void RecalcStepWithResize()
        { }

        /// <summary>
        /// Moves the left edge right by a tenth of the span, puts the right edge at the new left edge
        /// plus the new span divided by 1.2, and shrinks the step by 1.2. RecalcElements then
        /// rebuilds the ticks.
        /// </summary>
        public void ZoomXPlus(ref List<StructurePotok> PotokList)
        {
            // The span is read before and after StartXCoord changes, so the right edge uses the
            // narrowed span: for 0..100 the start becomes 10 and the end 10 + 90/1.2 = 85.
            StartXCoord = (EndXCoord - StartXCoord) / 10 + StartXCoord;
            EndXCoord = StartXCoord + (EndXCoord - StartXCoord) / 1.2;
            CoordShagX = CoordShagX / 1.2;
            RecalcElements(RecalcType.Refresh, PotokList);
        }

        public void ZoomXMinus(List<StructurePotok> PL)
        {
            // For 0..120 the start becomes 10, then the end becomes 120 + (120 − 10)·1.2 = 252, so
            // the range widens to the right.
            StartXCoord = (EndXCoord - StartXCoord) / 12 + StartXCoord;
            EndXCoord = EndXCoord + (EndXCoord - StartXCoord) * 1.2;
            CoordShagX = CoordShagX * 1.2;
            RecalcElements(RecalcType.Refresh, PL);
        }

        public void ZoomYPlus(List<StructurePotok> PL)
        {
            // For −1..1 the start becomes −1.2, then the end becomes 1 + 2.2/1.2 ≈ 2.83, while the
            // step grows by 1.2.
            StartYCoord = -((EndYCoord - StartYCoord) / 10) + StartYCoord;
            EndYCoord = EndYCoord + (EndYCoord - StartYCoord) / 1.2;
            CoordShagY = CoordShagY * 1.2;
            RecalcElements(RecalcType.Yplus, PL);
        }

        public void ZoomYMinus(List<StructurePotok> PL)
        {
            // For −1..1 the start becomes about −0.83, then the end becomes 1 + 1.83·1.2 = 3.2,
            // while the step shrinks by 1.2.
            StartYCoord = (EndYCoord - StartYCoord) / 12 + StartYCoord;
            EndYCoord = EndYCoord + (EndYCoord - StartYCoord) * 1.2;
            CoordShagY = CoordShagY / 1.2;
            RecalcElements(RecalcType.Yminus, PL);
        }

        void RecalcPixels()
        {
            // Screen Y grows downward, so the Y axis starts at the bottom above the X-label margin
            // and ends at the top; X starts after the Y-label margin.
            rect = panel.ClientRectangle;
            EndXpixel = rect.Width;
            EndYpixel = 0;
            StartYpixel = rect.Height - OXoffsetPixel;
            StartXpixel = OYoffsetPixel;
        }

        public void FirstSetkaValues(StructurePotok potok)
        {
            StartXCoord = 0;
            StartXpixel = 0;
            try
            {
                // If the first signal has no points, the exception is swallowed and EndXCoord and
                // EndXpixel keep their previous values.
                EndXCoord = potok.Signals.First().RealPoints.Last().X;
                EndXpixel = panel.Width;
            }
            catch { }
            // The Y range is set symmetric around zero from the amplitude, with StartYCoord taking
            // AmpCoord and the end its negation.
            StartYCoord = potok.AmpCoord;
            StartYpixel = 0;
            EndYCoord = (-potok.AmpCoord);
            EndYpixel = panel.Height;
            PixelCentr = new PointF(panel.Width / 2, panel.Height / 2);
        }

        private void RefreshRecalc()
        {
            Xelements.Clear();
            Yelements.Clear();
            // The pixel bounds are computed, the label margins are measured from them, and the
            // bounds are computed again, since the margins shift StartXpixel and StartYpixel.
            RecalcPixels();
            FindOffsets();
            RecalcPixels();

            if (MiddleYviravn)
            {
                MiddleOsOffsetCoord = 0;
                MiddleOsOffsetPixel = (EndYpixel - StartYpixel) % PixelShagY;
            }
            // Whole steps and the half remainder place the ticks so one lands exactly at
            // mid-height: for a 195 px span and 30 px step, dk = 6, odd = 0, sm = 7.5, giving
            // ticks at 187.5 … 7.5 with the fourth at 97.5.
            int dk = (int)((StartYpixel - EndYpixel) / PixelShagY);
            int odd = dk % 2;

            double sm = (StartYpixel - EndYpixel) % PixelShagY / 2;

            StartYCoordOffset = -(panel.Height - OXoffsetPixel) * (CoordShagY / PixelShagY) / 2;
            EndYCoordOffset = -StartYCoordOffset;

            if (CanFixCoords)
            {
                if (StartYCoord != 0 || EndYCoord != 0)
                {
                    // Divides the start value by the number of steps from the first tick to the
                    // centre tick, so the centre tick reads 0: for 97.5 − 7.5 = 90 px that is 3
                    // steps, and StartYCoord −1 gives a step of 1/3.
                    CoordShagY = -StartYCoord / (((panel.Height - OXoffsetPixel) / 2 - sm - odd * PixelShagY / 2) / PixelShagY);
                }
            }
            double d_y = StartYpixel - sm - odd * PixelShagY / 2;
            double l_y = StartYCoord;
            // Ticks run upward from the bottom while the value rises by CoordShagY, so the first
            // tick carries StartYCoord.
            while (d_y > EndYpixel)
            {
                Yelements.Add(new elementus(Math.Round(l_y, NumAfterPointY), d_y));
                d_y = d_y - PixelShagY;
                l_y = l_y + CoordShagY;

            }

            if (!CanFixCoords || (StartYCoord == 0 && EndYCoord == 0))
            {
                if (Yelements.Count > 0)
                {
                    StartYCoord = Yelements.First().Coord;
                    EndYCoord = Yelements.Last().Coord;
                }
            }

            if (CanFixCoords)
            {
                if (StartXCoord != 0 || EndXCoord != 0)
                {
                    // Fits the whole range into the pixel span at PixelShagX spacing: 0..100 over
                    // 600 px with 30 px steps gives 20 steps of 5, with ticks 0 to 100 at 21
                    // positions.
                    CoordShagX = (EndXCoord - StartXCoord) / ((EndXpixel - StartXpixel) / PixelShagX);
                }
            }
            double d = StartXpixel;
            double l = StartXCoord;
            while (d <= EndXpixel)
            {
                Xelements.Add(new elementus(Math.Round(l, NumAfterPointX), d));
                d = d + PixelShagX;
                l = l + CoordShagX;
            }
            if (!CanFixCoords || (StartXCoord == 0 && EndXCoord == 0))
            {
                if (Xelements.Count > 0)
                {
                    StartXCoord = Xelements.First().Coord;
                    EndXCoord = Xelements.Last().Coord;
                }
            }

            // The centre tick's pixel becomes the Y centre; this needs at least one Y tick, since
            // with none the index lookup throws.
            PixelCentr.Y = Yelements[Yelements.Count / 2].Pixel;

        }
        private void FindOffsets()
        {
            NumAfterPointX = 0;
            // Counts decimals until 10^−n is no more than the step, up to 15: a step of 0.05 gives
            // 2 and any step of 0.1 or more gives 1. A negative step is first reset to 1.
            if (CoordShagX < 0)
                CoordShagX = 1;
            double pr = 1;
            do
            {
                pr = pr / 10;
                NumAfterPointX++;
            }
            while (pr > CoordShagX & NumAfterPointX < 15);

            Graphics g = panel.CreateGraphics();
            double mw = 0, d = StartXpixel;
            double lx = StartXCoord;
            string stroka;
            double round;
            // Walks the same X ticks RefreshRecalc will place and keeps the widest label width,
            // skipping infinite values so they do not set the margin.
            while (d <= EndXpixel)
            {
                round = Math.Round(lx, NumAfterPointX);
                stroka = round.ToString();
                if (!Double.IsInfinity(lx))
                {
                    mw = Math.Max(mw, String2PixelsW(stroka, Shrift, g));
                }
                d = d + PixelShagX;
                lx = lx + CoordShagX;
            }
            OXoffsetPixel = (float)mw;
            NumAfterPointY = 0;
            if (CoordShagY < 0)
                CoordShagY = 1;
            double prY = 1;
            do
            {
                prY = prY / 10;
                NumAfterPointY++;
            } while (prY > CoordShagY & NumAfterPointY < 15);

            mw = 0; d = StartYpixel; lx = StartYCoord;
            string roundstroka;
            // Y labels are measured the same way from the bottom up; the widest one becomes the
            // left margin.
            while (d > EndYpixel)
            {
                roundstroka = Math.Round(lx, NumAfterPointY).ToString();
                if (!Double.IsInfinity(lx))
                {
                    mw = Math.Max(mw, String2PixelsW(roundstroka, Shrift, g));
                }
                d = d - PixelShagY;
                lx = lx + CoordShagY;
            }
            OYoffsetPixel = (float)mw;
        }

        private void RefreshRecalcRectangles(ref List<StructurePotok> PotoksList)
        {
            Xelements.Clear(); Yelements.Clear();
            RecalcPixels();
            float Btop;
            float Bbottom;
            for (int i = 0; i < GuidsList.Count; i++)
            {
                for (int j = 0; j < GuidsList[i].Count; j++)
                {
                    string[] rr = GuidsList[i][j].Split('|');
                    Int16 potok = Convert.ToInt16(rr[0].Substring(1, rr[0].Length - 1));
                    Int16 signal = Convert.ToInt16(rr[1].Substring(1, rr[1].Length - 1));
                    // Only visible signals get ticks; all strips' ticks are appended to the one
                    // Yelements list.
                    if (PotoksList[potok].Signals[signal].visible)
                    {
                        StartYCoord = PotoksList[potok].Signals[signal].StartY;
                        Btop = PotoksList[potok].Signals[signal].Rect.Top;
                        Bbottom = PotoksList[potok].Signals[signal].Rect.Bottom;

                        // Same centring as RefreshRecalc, but top-down inside the strip: for a 100
                        // px strip and 30 px steps, dk = 3, parity 1, sm = 5, giving ticks at
                        // Btop+20, +50 and +80.
                        int dk = (int)((Bbottom - Btop) / PixelShagY);
                        int even = dk % 2;
                        double sm = (Bbottom - Btop) % PixelShagY / 2;

                        // The step makes the middle tick read 0 with the top tick at StartY: there
                        // (50 − 5 − 15)/30 = 1 step, so the ticks read StartY, 0 and −StartY.
                        CoordShagY = StartYCoord / (((Bbottom - Btop) / 2 - sm - even * PixelShagY / 2) / PixelShagY);
                        double d_y = Btop + sm + even * PixelShagY / 2;
                        double l_y = StartYCoord;
                        while (d_y < Bbottom)
                        {
                            Yelements.Add(new Setka.elementus(Math.Round(l_y, NumAfterPointY), d_y));
                            d_y = d_y + PixelShagY;
                            l_y = l_y - CoordShagY;
                        }
                        CoordShagYmax = Math.Max(CoordShagY, CoordShagYmax);
                        // In a group of several keys, only the first visible signal sets the
                        // scale, and the rest of that group is skipped.
                        if (GuidsList[i].Count > 1)
                        {
                            break;
                        }
                    }
                }
            }
            if (CanFixCoords)
            {
                if (StartXCoord != 0 || EndXCoord != 0)
                {
                    CoordShagX = (EndXCoord - StartXCoord) / ((EndXpixel - StartXpixel) / PixelShagX);
                }
            }
            double d = StartXpixel;
            double l = StartXCoord;
            while (d <= EndXpixel)
            {
                Xelements.Add(new Setka.elementus(Math.Round(l, NumAfterPointX), d));
                d = d + PixelShagX;
                l = l + CoordShagX;
            }
            if (!CanFixCoords || (StartXCoord == 0 && EndXCoord == 0))
            {
                if (Xelements.Count > 0)
                {
                    StartXCoord = Xelements.First().Coord;
                    EndXCoord = Xelements.Last().Coord;
                }
            }
        }



        private void FindRectOffsets(ref List<StructurePotok> PotoksList)
        {
            NumAfterPointX = 0;
            if (CoordShagX < 0)
                CoordShagX = 1;
            double pr = 1;
            do
            {
                pr /= 10;
                NumAfterPointX++;
            }
            while (pr > CoordShagX & NumAfterPointX < 15);
            // X decimals and the bottom margin are found as in FindOffsets.
            Graphics g = panel.CreateGraphics();
            double mw = 0, d = StartXpixel;
            double lx = StartXCoord;
            string stroka;
            double round;
            while (d <= EndXpixel)
            {
                round = Math.Round(lx, NumAfterPointX);
                stroka = round.ToString();
                if (!Double.IsInfinity(lx))
                {
                    mw = Math.Max(mw, String2PixelsW(stroka, Shrift, g));
                }
                d = d + PixelShagX;
                lx = lx + CoordShagX;
            }
            OXoffsetPixel = (float)mw;
            NumAfterPointY = 0;
            // Here a zero step is also reset to 1, yet the decimals loop compares against
            // CoordShagYmax from the last RefreshRecalcRectangles pass.
            if (CoordShagY <= 0)
                CoordShagY = 1;
            double prY = 1;
            do
            {
                prY /= 10;
                NumAfterPointY++;
            } while (prY > CoordShagYmax & NumAfterPointY < 15);
            mw = 0;
            // Y label widths come from the ticks already held in Yelements, not from a fresh walk
            // over the range.
            for (int u = 0; u < Yelements.Count; u++)
            {
                lx = Yelements[u].Coord;
                string stroka2 = Math.Round(lx, NumAfterPointY).ToString();
                if (!Double.IsInfinity(lx))
                {
                    mw = Math.Max(mw, String2PixelsW(stroka2, Shrift, g));
                }
            }
            OYoffsetPixel = (float)mw;

            int signalscount = 0;

            // Counts the visible signal and contact entries, which decides how many strips share
            // the height; with a single group the count is forced to 1.
            for (int i = 0; i < GuidsList.Count; i++)
            {
                for (int j = 0; j < GuidsList[i].Count; j++)
                {
                    if (GraphikaOsc.GuidsVisible(GuidsList[i][j], PotoksList))
                    {
                        if (GraphikaOsc.GuidsObject(GuidsList[i][j], PotoksList).SignalType == StructurePotok.Signal.type.signal
                            || GraphikaOsc.GuidsObject(GuidsList[i][j], PotoksList).SignalType == StructurePotok.Signal.type.contact)
                        {
                            signalscount++;
                        }
                    }
                }
            }

            if (GuidsList.Count == 1)
                signalscount = 1;

            int t = 0;
            for (int i = 0; i < GuidsList.Count; i++)
            {
                for (int j = 0; j < GuidsList[i].Count; j++)
                {
                    StructurePotok.Signal sss = GraphikaOsc.SignalFromGuid(GuidsList[i][j], PotoksList);

                    string[] rr = GuidsList[i][j].Split('|');
                    Int16 potok = Convert.ToInt16(rr[0].Substring(1, rr[0].Length - 1));
                    Int16 signal = Convert.ToInt16(rr[1].Substring(1, rr[1].Length - 1));

                    if (sss.visible && (sss.SignalType == StructurePotok.Signal.type.signal || sss.SignalType == StructurePotok.Signal.type.contact))
                    {
                        // With a single group, t is reset for each entry, so every strip takes the
                        // same slot and they overlay one another.
                        if (GuidsList.Count == 1) t = 0;
                        sss.Rect.Location = new PointF(OYoffsetPixel, sss.Rect.Location.Y);
                        // Each strip gets an equal slice below the top margin: for height 420,
                        // margin 20, RectOffsetFromUp 10 and 3 strips, the slices are 130 px with
                        // tops at 10, 140 and 270 and a height of 105.
                        sss.Rect = new RectangleF(new PointF(OYoffsetPixel, t * (float)(panel.Height - OXoffsetPixel - RectOffsetFromUp) / signalscount + (float)RectOffsetFromUp),
                            new SizeF(panel.Width, Math.Abs((float)(panel.Height - OXoffsetPixel - RectOffsetFromUp) / signalscount - HeightRectdelta)));
                        // The strip's left-middle point is stored as its Y-zero reference before
                        // its points are converted to panel pixels.
                        sss.PixelRectCxy = new PointF(sss.Rect.Left, sss.Rect.Top + (sss.Rect.Height / 2));
                        sss.PointsOnPanel = GraphikaOsc.ConvertToPanelInRectPoints(PotoksList[potok], signal, panel, this, signalscount);
                        t++;
                    }
                }
            }
        }

        public void RecalcElements(string Recalc, List<StructurePotok> PL)
        {

        }

        public double String2PixelsW(string stroka, Font Shrift, Graphics g)
        {
            return g.MeasureString(stroka, Shrift).Width;
        }

        public void RefreshScrollPosition(int newval)
        {
            // Only the start moves, to the same fraction of the full signal span as the scroll
            // value is of Maximum: a span of 1000 with value 250 of 1000 gives 250.
            StartXCoord = ((EndSignalCoord - StartSignalCoord) * (newval / (double)hscroll.Maximum));
        }
        /// <summary>
        /// One grid tick: the rounded label value and its pixel position along the axis, narrowed
        /// to float.
        /// </summary>
        public class elementus
        {
            public float Pixel;
            public double Coord;
            public elementus(double tcoord, double tpixel)
            {
                Coord = tcoord;
                Pixel = (float)tpixel;
            }
        }
    }
}
