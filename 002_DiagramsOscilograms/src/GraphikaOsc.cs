/*
 * Static helpers that prepare a signal's sample points and paint them on a panel, along with the
 * coordinate grid behind them. A signal's RealPoints are first thinned by OptimizeAllRealPoints to
 * the visible X window. The thinned points are then mapped to pixels by ConvertToPanelPoints or
 * ConvertToPanelInRectPoints, using the stream's kx/ky scales and the grid's offsets.
 * DrawComplexDiagrams then renders each visible signal's PointsOnPanel. Every drawing method
 * paints through the CurrentGraphics of the GraphikaOsc instance passed in, so that field must be
 * set first. The Guid helpers split a "prefix+index|prefix+index" name into a stream index and a
 * signal index.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using static DiagramsOscilograms.Potok;
using VectorControl;

namespace DiagramsOscilograms
{
    /// <summary>
    /// Holds the Graphics target shared by the static drawing methods, which receive an instance of
    /// this class as their GOSC argument.
    /// </summary>
    public class GraphikaOsc
    {
        /// <summary>
        /// Must be assigned before any Draw* method runs, since every fill, line and string in this
        /// class goes through it.
        /// </summary>
        public Graphics CurrentGraphics;

        /// <summary>
        /// Медодичка для оптимизационного алгоритма построения графиков
        /// </summary>
        public static List<PointF> OptimizeAllRealPoints(Potok.StructurePotok potok, StructurePotok.Signal CurSig, DbPanel DrawPanel)
        {
            // Contact signals, null inputs and empty RealPoints skip the thinning and fall through
            // to the single-point result at the end.
            var resList = new List<PointF>();
            if (potok != null && CurSig != null && CurSig.RealPoints != null && CurSig.RealPoints.Count > 0 && CurSig.SignalType !=
                StructurePotok.Signal.type.contact)
            {
                double startCoint = 0.0;
                double endCoint = 0.0;

                startCoint = potok.StartViewXcoord;
                endCoint = potok.EndViewXcoord;

                // K1 is the ratio of the signal's coordinate span to the visible span. It falls
                // back to 1 when the view span is zero (which gives Infinity or NaN) or the signal
                // span is zero.
                double K1 = (CurSig.EndSignalCoord - CurSig.StartSignalCoord) / (potok.EndViewXcoord - potok.StartViewXcoord);
                if (double.IsInfinity(K1) || K1 == 0.0 || double.IsNaN(K1))
                    K1 = 1.0;
                // Count and Width are both ints, so their quotient is truncated before dividing by
                // K1; e.g. 10000 points on an 800 px panel gives 12, and with K1 = 2 the step is 6
                // samples. Steps below one are raised to 1 so every sample in range is kept.
                double ShagTime = CurSig.RealPoints.Count / DrawPanel.Width / K1;
                if (ShagTime < 1.0)
                    ShagTime = 1.0;

                // Finds the sample index for the window start using potok.DeltaTime; a negative
                // result is clamped to 0 so the loop below starts at -1 and skips it.
                int ind = AlgorithmMethodes.GoldCutMethodSignals(CurSig.RealPoints.ToArray(), startCoint, potok.DeltaTime);
                if (ind < 0)
                    ind = 0;
                // Same lookup for the window end; clamped to 0 the same way.
                int ind2 = AlgorithmMethodes.GoldCutMethodSignals(CurSig.RealPoints.ToArray(), endCoint, potok.DeltaTime);
                if (ind2 < 0)
                    ind2 = 0;

                ///////прореживание
                for (double j = ind - 1; j < ind2 + 1; j = (int)Math.Round(j + ShagTime, 0, MidpointRounding.AwayFromZero))
                {
                    // The loop starts one sample before ind and runs while j < ind2 + 1, so one
                    // neighbour on the left is included. Indices outside the list are skipped
                    // rather than clamped. E.g. ind = 100, ind2 = 130 and step 6 keeps samples 99,
                    // 105, 111, 117, 123 and 129.
                    if (j < 0)
                        continue;
                    else if (j >= CurSig.RealPoints.Count)
                        continue;
                    else 
                        resList.Add(CurSig.RealPoints[(int)j]);
                }
                ///////конец прореживания


                if (CurSig.SignalType == StructurePotok.Signal.type.contact)
                {
                    if (ind == 0)
                    {
                        resList.Insert(0, CurSig.RealPoints.First());
                    }
                    else
                    {
                        resList.Insert(0, new PointF((float)startCoint, CurSig.RealPoints[ind].Y));
                    }
                       
                    if (ind2 == 0)
                    {
                        resList.Add(CurSig.RealPoints.Last());
                    }
                    else
                    {
                        resList.Add(new PointF((float)endCoint, CurSig.RealPoints[ind2].Y));
                    }

                }
              // The thinned list is returned even when empty, for instance if both indices clamp
              // to 0 and only index -1 and 0 are visited.
              return resList;
            }
            // Rejected input yields a list holding one default (0,0) point, not an empty list, so
            // callers always get at least one element.
            return new List<PointF>(new PointF[1]);
        }

        /// <summary>
        /// Maps one point from signal coordinates to panel pixels using the grid's
        /// pixel-per-coordinate step; X is shifted by the Y axis offset and the grid start.
        /// </summary>
        public static PointF ConvertToPanelPoints(PointF point, DbPanel DrawPanel, Setka setka)
        {
            PointF result;
            // Pixels per coordinate unit; e.g. PixelShagX 50 over CoordShagX 0.5 gives 100 px per
            // unit.
            var ShagPixelX = setka.PixelShagX / setka.CoordShagX;
            var ShagPixelY = setka.PixelShagY / setka.CoordShagY;
            result = new PointF();
            // With StartXCoord 10, OYoffsetPixel 40 and 100 px per unit, X = 12.5 lands at 40 +
            // 2.5 * 100 = 290.
            result.X = setka.OYoffsetPixel + (float)((point.X - setka.StartXCoord) * ShagPixelX);
            // Unlike the list overload, Y is not negated here, so larger values map to larger
            // pixel Y.
            result.Y = (float)((point.Y + setka.StartYCoordOffset) * ShagPixelY);
            return result;
        }

        public static List<PointF> ConvertToPanelPoints(Potok.StructurePotok potok, int SignalIndex, DbPanel DrawPanel, Setka setka)
        {
            // Stays empty for contact signals or missing OptRealPoints, so nothing gets drawn for
            // them.
            List<PointF> resList = new List<PointF>();
            var CurSig = potok.Signals[SignalIndex];
            
            if (potok != null && CurSig != null && CurSig.OptRealPoints != null && CurSig.OptRealPoints.Count > 0 && CurSig.SignalType !=
                StructurePotok.Signal.type.contact)
            {
                // The list is pre-sized with default points and filled by index. If the grid has
                // no Y elements, it is returned holding only (0,0) entries.
                resList = new List<PointF>(new PointF[CurSig.OptRealPoints.Count]);
                int i = 0;
                //находим координаты в пикселях по координатам в секундах
                if (setka.Yelements.Count > 0)
                {
                    foreach (var point in CurSig.OptRealPoints)
                    {
                        PointF pointin_panel = new PointF();
                        // X is scaled by the stream's kx and shifted by the Y-axis offset; e.g.
                        // point.X 12, StartXCoord 10, kx 5 and offset 40 give 50.
                        pointin_panel.X = setka.OYoffsetPixel + (float)((point.X - setka.StartXCoord) * potok.kx);
                        // Y is negated because screen Y grows downward, and centred on the grid's
                        // PixelCentr; e.g. point.Y 3, ky 10 and centre 100 give 70.
                        pointin_panel.Y = (float)((-point.Y * potok.ky) + (setka.PixelCentr.Y));
                        resList[i] = pointin_panel;
                        i++;
                    }
                }
            }
            return resList;
        }

        public static List<PointF> PointsAnaliz(List<PointF> pointsList, double VisibleStartSignal, double VisibleEndSignal)
        {
            List<PointF> resList = new List<PointF>();
            bool addStartPoint = false;
            bool addEndPoint = false;

            if (pointsList != null && pointsList.Count > 0)
            {
                for (int i = 0; i < pointsList.Count - 1; i++)
                {
                    if (!addStartPoint)
                    {
                        if (pointsList[i].X <= VisibleStartSignal || pointsList[i + 1].X >= VisibleStartSignal)
                            addStartPoint = true;
                    }
                    else
                    {
                        if (pointsList[i].X <= VisibleEndSignal || pointsList[i + 1].X >= VisibleEndSignal)
                        {
                            addEndPoint = true;
                            break;
                        }
                    }
                }
            }

            if (!addStartPoint)
                resList.Add(new PointF((float)VisibleStartSignal, pointsList.First().Y));
            if (!addEndPoint)
                resList.Add(new PointF((float)VisibleEndSignal, pointsList.Last().Y));
            return resList;
        }

        public static List<PointF> ConvertToPanelInRectPoints(Potok.StructurePotok potok, int SignalIndex, DbPanel DrawPanel, Setka setka, int VizRectCounts)
        {
            List<PointF> resList = new List<PointF>();
            var CurSig = potok.Signals[SignalIndex];
            // Clamping to at least 1 keeps the division on the Y scale below from dividing by
            // zero.
            if (VizRectCounts < 1)
                VizRectCounts = 1;
            if (potok != null && CurSig != null && CurSig.OptRealPoints != null && CurSig.OptRealPoints.Count > 0 && CurSig.SignalType !=
                StructurePotok.Signal.type.contact)
            {
                // Pre-sized like the full-panel overload; with no Y grid elements the result is
                // all default points.
                resList = new List<PointF>(new PointF[CurSig.OptRealPoints.Count]);
                int i = 0;
                //находим координаты в пикселях по координатам в секундах
                if (setka.Yelements.Count > 0)
                {
                    foreach (var point in CurSig.OptRealPoints)
                    {
                        PointF pointin_panel = new PointF();
                        // X is measured from the signal's own rectangle origin PixelRectCxy
                        // instead of the grid's Y-axis offset.
                        pointin_panel.X = (float)CurSig.PixelRectCxy.X + (float)((point.X - setka.StartXCoord) * potok.kx);
                        // The amplitude is shrunk by the number of rectangles sharing the panel;
                        // e.g. point.Y 3, ky 10, 4 rectangles and centre 200 give 200 - 30 / 4 =
                        // 192.5.
                        pointin_panel.Y = (float)((-point.Y * potok.ky) / (VizRectCounts) + (CurSig.PixelRectCxy.Y));
                        resList[i] = pointin_panel;
                        i++;
                    }
                }
            }
            return resList;
        }

        public static bool GuidsVisible(string GuidName, List<StructurePotok> PotokList)
        {
            try
            {
                // Each part drops its first character and parses the rest as Int16; e.g. "p2|s5"
                // selects stream 2, signal 5.
                var arr = GuidName.Split('|');
                var ind0 = Convert.ToInt16(arr[0].Substring(1, arr[0].Length - 1));
                var ind1 = Convert.ToInt16(arr[1].Substring(1, arr[1].Length - 1));
                return PotokList[ind0].Signals[ind1].visible;
            }
            catch (Exception ed)
            {
                MessageBox.Show(ed+",значение установлено в false");
                return false;
            }
        }

        public static StructurePotok.Signal GuidsObject(string GuidName, List<StructurePotok> PotokList)
        {
            try
            {
                var arr = GuidName.Split('|');
                var ind0 = Convert.ToInt16(arr[0].Substring(1, arr[0].Length - 1));
                var ind1 = Convert.ToInt16(arr[1].Substring(1, arr[1].Length - 1));
                return PotokList[ind0].Signals[ind1];
            }
            catch (Exception ed)
            {
                MessageBox.Show(ed + ",значение установлено в false");
                return null;
            }
        }

        public static StructurePotok.Signal SignalFromGuid(string GuidName, List<StructurePotok> PotokList)
        {
            // Same parsing without a try block, so format errors and bad indices propagate to the
            // caller as exceptions.
            var arr = GuidName.Split('|');
            var ind0 = Convert.ToInt16(arr[0].Substring(1, arr[0].Length - 1));
            var ind1 = Convert.ToInt16(arr[1].Substring(1, arr[1].Length - 1));
            return PotokList[ind0].Signals[ind1];
        }

        public static void DrawSignalsSetka(DbPanel panel, Setka SetkaStructure, List<Potok.StructurePotok> PL, GraphikaOsc GOSC)
        {
            // Rebuilds the grid rectangles from the stream list only when the grid allows it;
            // otherwise the existing X/Y elements are reused.
            if (SetkaStructure.CanRecalc)
            {
                SetkaStructure.RecalcElements(RecalcType.RecalcRectangles, PL);
            }

            GraphicsPath gp = new GraphicsPath();
            gp.AddRectangle(SetkaStructure.rect);
            // The background is filled first, so everything drawn afterwards appears on top of it.
            GOSC.CurrentGraphics.FillPath(new SolidBrush(SetkaStructure.BackColor), gp);
            // A fresh path collects the grid lines. Each CloseFigure keeps every line a separate
            // figure so lines are not joined to each other.
            gp = new GraphicsPath();

            if (SetkaStructure.reshetkavisible)
            {
                for (int i = 0; i < SetkaStructure.Xelements.Count; i++)
                {
                    gp.AddLine(SetkaStructure.Xelements[i].Pixel, SetkaStructure.rect.Top, SetkaStructure.Xelements[i].Pixel, SetkaStructure.rect.Bottom);
                    gp.CloseFigure();
                }

                for (int i = 0; i < SetkaStructure.Yelements.Count; i++)
                {
                    gp.AddLine(SetkaStructure.rect.Left, SetkaStructure.Yelements[i].Pixel, SetkaStructure.rect.Right, SetkaStructure.Yelements[i].Pixel);
                    gp.CloseFigure();
                }
            }

            // Axis labels here are drawn whether or not the grid lines are visible; X labels are
            // written vertically at the bottom axis height.
            for (int i = 0; i < SetkaStructure.Xelements.Count; i++)
            {
                GOSC.CurrentGraphics.DrawString(SetkaStructure.Xelements[i].Coord.ToString(), SetkaStructure.Shrift,
                    new SolidBrush(SetkaStructure.PodpisColor), new PointF(SetkaStructure.Xelements[i].Pixel,
                    SetkaStructure.rect.Height - SetkaStructure.OXoffsetPixel), new StringFormat(StringFormatFlags.DirectionVertical));
            }
            for (int i = 0; i < SetkaStructure.Yelements.Count; i++)
            {
                GOSC.CurrentGraphics.DrawString(SetkaStructure.Yelements[i].Coord.ToString(), SetkaStructure.Shrift,
                    new SolidBrush(SetkaStructure.PodpisColor), new PointF(1, SetkaStructure.Yelements[i].Pixel));
            }

            //выводим сетку
            GOSC.CurrentGraphics.DrawPath(new Pen(Color.DarkGray, 1), gp);
            //выводим оси координат
            GOSC.CurrentGraphics.DrawLine(new Pen(SetkaStructure.OsColor), SetkaStructure.OYoffsetPixel, 0, SetkaStructure.OYoffsetPixel, SetkaStructure.rect.Height);
            // The horizontal axis sits OXoffsetPixel above the bottom of the grid rectangle and
            // runs from the vertical axis to the right edge.
            GOSC.CurrentGraphics.DrawLine(new Pen(SetkaStructure.OsColor), SetkaStructure.OYoffsetPixel, SetkaStructure.rect.Height - SetkaStructure.OXoffsetPixel, SetkaStructure.rect.Width,
                SetkaStructure.rect.Height - SetkaStructure.OXoffsetPixel);
        }

        public static void DrawContactsSetka(DbPanel panel, Setka SetkaStructure, List<Potok.StructurePotok> PL, GraphikaOsc GOSC)
        {
            if (SetkaStructure.CanRecalc)
            {
                SetkaStructure.RecalcElements(RecalcType.RecalcRectangles, PL);
            }

            GraphicsPath gp = new GraphicsPath();
            gp.AddRectangle(SetkaStructure.rect);
            GOSC.CurrentGraphics.FillPath(new SolidBrush(SetkaStructure.BackColor), gp);
            gp = new GraphicsPath();

            if (SetkaStructure.reshetkavisible)
            {
                for (int i = 0; i < SetkaStructure.Xelements.Count; i++)
                {
                    gp.AddLine(SetkaStructure.Xelements[i].Pixel, SetkaStructure.rect.Top, SetkaStructure.Xelements[i].Pixel, SetkaStructure.rect.Bottom);
                    gp.CloseFigure();
                }

                for (int i = 0; i < SetkaStructure.Yelements.Count; i++)
                {
                    gp.AddLine(SetkaStructure.rect.Left, SetkaStructure.Yelements[i].Pixel, SetkaStructure.rect.Right, SetkaStructure.Yelements[i].Pixel);
                    gp.CloseFigure();
                }

                // Unlike DrawSignalsSetka, labels here are drawn only when the grid lines are
                // visible.
                for (int i = 0; i < SetkaStructure.Xelements.Count; i++)
                {
                    GOSC.CurrentGraphics.DrawString(SetkaStructure.Xelements[i].Coord.ToString(), SetkaStructure.Shrift,
                        new SolidBrush(SetkaStructure.PodpisColor), new PointF(SetkaStructure.Xelements[i].Pixel,
                        SetkaStructure.rect.Height - SetkaStructure.OXoffsetPixel), new StringFormat(StringFormatFlags.DirectionVertical));
                }
                for (int i = 0; i < SetkaStructure.Yelements.Count; i++)
                {
                    GOSC.CurrentGraphics.DrawString(SetkaStructure.Yelements[i].Coord.ToString(), SetkaStructure.Shrift,
                        new SolidBrush(SetkaStructure.PodpisColor), new PointF(1, SetkaStructure.Yelements[i].Pixel));
                }
            }

            //выводим сетку
            GOSC.CurrentGraphics.DrawPath(new Pen(Color.DarkGray, 1), gp);
            //выводим оси координат
            GOSC.CurrentGraphics.DrawLine(new Pen(SetkaStructure.OsColor), SetkaStructure.OYoffsetPixel, 0, SetkaStructure.OYoffsetPixel, SetkaStructure.rect.Height);
            // Axes are drawn the same way as in DrawSignalsSetka.
            GOSC.CurrentGraphics.DrawLine(new Pen(SetkaStructure.OsColor), SetkaStructure.OYoffsetPixel, SetkaStructure.rect.Height - SetkaStructure.OXoffsetPixel, SetkaStructure.rect.Width,
                SetkaStructure.rect.Height - SetkaStructure.OXoffsetPixel);
        }

        private static void DrawDiagramm(DbPanel panel, Potok.StructurePotok.Signal signal, List<List<string>> PartnersId, GraphikaOsc GOSC)
        {
            GraphicsPath gp = new GraphicsPath();
            if (signal.PointsOnPanel.Count > 0)
            {
                // GDI+ DrawLines needs at least two points, so a single-point signal in Line mode
                // draws nothing.
                if (signal.SignalTypeView == StructurePotok.Signal.TypeView.Line && signal.PointsOnPanel.Count > 1)
                {
                    GOSC.CurrentGraphics.DrawLines(new Pen(signal.color, signal.width), signal.PointsOnPanel.ToArray());
                }

                if (signal.SignalTypeView == StructurePotok.Signal.TypeView.Point)
                {
                    for (int i = 0; i < signal.PointsOnPanel.Count; i++)
                    {
                        var points = new List<PointF>();
                        // Each point becomes a 2x2 pixel square closed as its own figure.
                        points.Add(new PointF(signal.PointsOnPanel[i].X - 1, signal.PointsOnPanel[i].Y - 1));
                        points.Add(new PointF(signal.PointsOnPanel[i].X + 1, signal.PointsOnPanel[i].Y - 1));
                        points.Add(new PointF(signal.PointsOnPanel[i].X + 1, signal.PointsOnPanel[i].Y + 1));
                        points.Add(new PointF(signal.PointsOnPanel[i].X - 1, signal.PointsOnPanel[i].Y + 1));
                        gp.AddLines(points.ToArray());
                        gp.CloseFigure();
                    }

                    // A polyline through all points is appended to the same path, so Point mode
                    // draws the markers and the connecting line in one stroke, one pixel wider
                    // than the signal width.
                    gp.AddLines(signal.PointsOnPanel.ToArray());
                    GOSC.CurrentGraphics.DrawPath(new Pen(signal.color, signal.width + 1), gp);
                }
            }
        }

        //добавленная функция прореживания метода отрисовки по требуемым сигналам и параметру
        public static void DrawComplexDiagrams(GraphikaOsc GOSC, DbPanel panel, Potok.StructurePotok potok, List<List<string>> PartnersId, StructurePotok.Signal.type type = StructurePotok.Signal.type.signal)
        {
            // Only visible signals of type signal or contact are passed to DrawDiagramm; each one
            // draws from its already computed PointsOnPanel.
            for (int i = 0; i < potok.Signals.Count; i++)
            {
                if (potok.Signals[i].visible)
                {
                    if (potok.Signals[i].SignalType == StructurePotok.Signal.type.signal || potok.Signals[i].SignalType == StructurePotok.Signal.type.contact)
                    {
                        DrawDiagramm(panel, potok.Signals[i], PartnersId, GOSC);
                    }
                }
            }
        }
    }
}
