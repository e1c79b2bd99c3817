/*
 * Builds and maintains the regions that split the oscillogram drawing panel into separate plots,
 * and fits the view to the data. SetNRegions picks a layout: one region per signal series plus a
 * shared contact region, three regions for "I", "U" and contact data, a single region, or one
 * region per visible spectrum series. It sets each series' RectangleIndex to its region and can
 * then give every region one common X span before redrawing and setting up the vertical scrollbar.
 * The zoom methods compute one kx or ky scale shared by all streams in PotoksList, then update the
 * SignalSetka grid step, the scrollbar and the panel points. Scrollbar changes go through a helper
 * that marshals to the UI thread when needed, and the stream list panel sizes its own scrollbar
 * when it is painted or resized.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Numerics;
using static DiagramsOscilograms.GraphikaZones;
using static DiagramsOscilograms.Potok.StructurePotok;
using ComtradeLib;
using System.IO.Ports;
using System.Runtime.InteropServices;
using static DiagramsOscilograms.GraphikaZones.Structures.Series.Chanel;
using static DiagramsOscilograms.GraphikaZones.Structures;
using static DiagramsOscilograms.GraphikaZones.Structures.Series;
using System.ComponentModel;
using static DiagramsOscilograms.GraphikaZones.Structures.SetkaStructure.SetkaRegion;
using static DiagramsOscilograms.GraphikaZones.Structures.SetkaStructure;

namespace DiagramsOscilograms
{
    /// <summary>
    /// Общий класс для визуализации оссциллограмм
    /// </summary>
    public partial class OSC_Form : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// метод для изменения значения ползунка прокрутки
        /// </summary>
        /// <param name="ob">ползунок</param>
        /// <param name="val">значение</param>
        /// <param name="RangeVal">менять диапазон или лпросто значение для максимума или для минимума</param>
        private void ChangeScrollValueM(object ob, int val, bool RangeVal, bool MaxMin = true)
        {
            // Sets one property of a horizontal or vertical scrollbar from any thread. With
            // RangeVal and MaxMin true it sets Maximum, with RangeVal true and MaxMin false it
            // sets Minimum, and otherwise it sets Value with negatives raised to 0. Any other
            // object type is ignored.
            if (ob is HScrollBar)
            {
                HScrollBar scroll = (HScrollBar)ob;
                // WinForms controls may only be touched on the thread that created them, so off
                // that thread the same arguments are posted to changeob through BeginInvoke. The
                // call returns before the change happens, so a caller that reads the scrollbar
                // right afterwards may still see the old value.
                if (scroll.InvokeRequired)
                {
                    _ = scroll.BeginInvoke(changeob, new object[] { ob, val, RangeVal, MaxMin });
                }
                else
                {
                    if (RangeVal == true && MaxMin == true)
                    {
                        scroll.Maximum = val;
                    }
                    else if (RangeVal == true && MaxMin == false)
                    {
                        scroll.Minimum = val;
                    }
                    else
                    {
                        // Value is clamped only from below, e.g. val = -3 becomes 0. The upper
                        // bound is left to the scrollbar, which throws for a Value outside
                        // Minimum..Maximum.
                        scroll.Value = Math.Max(val, 0);
                    }
                }
            }
            // Same branches as above for a vertical scrollbar; both type checks run, but an object
            // can match at most one of them.
            if (ob is VScrollBar)
            {
                VScrollBar scroll = (VScrollBar)ob;
                if (scroll.InvokeRequired)
                {
                    _ = scroll.BeginInvoke(changeob, new object[] { ob, val, RangeVal, MaxMin });
                }
                else
                {
                    if (RangeVal == true && MaxMin == true)
                    {
                        scroll.Maximum = val;
                    }
                    else if (RangeVal == true && MaxMin == false)
                    {
                        scroll.Minimum = val;
                    }
                    else
                    {
                        scroll.Value = Math.Max(val, 0);
                    }
                }
            }
        }
        /// <summary>
        /// метод для изменения значения ползунка прокрутки
        /// </summary>
        /// <param name="ob">объект изменения</param>
        /// <param name="val">значение</param>
        /// <param name="RangeVal">режим диапазона - если истина, задает границы максимума и минимума, иначе изменяет значение</param>
        /// <param name="MaxMin">задает максимум или минимум</param>
        private static void ChangeValScroll(object ob, int val, bool RangeVal, bool MaxMin)
        {
            // Makes the same three-way choice as ChangeScrollValueM but with no thread check, so
            // it must run on the thread that owns the scrollbar. Its parameters match the object
            // array that ChangeScrollValueM posts through BeginInvoke.
            if (ob is HScrollBar)
            {
                HScrollBar scroll = (HScrollBar)ob;
                if (RangeVal == true && MaxMin == true)
                {
                    scroll.Maximum = val;
                }
                else if (RangeVal == true && MaxMin == false)
                {
                    scroll.Minimum = val;
                }
                else
                {
                    scroll.Value = Math.Max(val, 0);
                }
            }
            if (ob is VScrollBar)
            {
                VScrollBar scroll = (VScrollBar)ob;
                if (RangeVal == true && MaxMin == true)
                {
                    scroll.Maximum = val;
                }
                else if (RangeVal == true && MaxMin == false)
                {
                    scroll.Minimum = val;
                }
                else
                {
                    scroll.Value = Math.Max(val, 0);
                }
            }
        }
        /// <summary>
        /// Вычисление прямоугольников регионов по горизонтальной оси
        /// </summary>
        /// <param name="canmax">менять ли максимальные и минимальные координаты, по которым строится сетка</param>
        private void VirovnRegions(bool canmax = true)
        {
            // Gives every region the same horizontal span. mn and mx start at 0, and indd becomes
            // the index of the first Signal series in SignalsSeriesList, or stays -1 when there is
            // none.
            float mx = 0, mn = 0;
            int indd = -1;
            for (int i = 0; i < GZ.StructOb.SignalsSeriesList.Count; i++)
            {
                if (GZ.StructOb.SignalsSeriesList[i].dattype == DataType.Signal)
                {
                    indd = i;
                    break;
                }
            }
            if (indd != -1)
            {
                if (GZ.StructOb.SignalsSeriesList.Count > 0)
                {
                    if (GZ.StructOb.SignalsSeriesList[indd] != null)
                    {
                        if (GZ.StructOb.SignalsSeriesList[indd].AlRealPoints != null)
                        {
                            if (GZ.StructOb.SignalsSeriesList[indd].AlRealPoints.Count > 0)
                            {
                                // For a series drawn by formula the span is 0 to the sum of each
                                // channel's first harmonic Time, e.g. channel times 0.1 and 0.04
                                // give mx = 0.14. First() throws if a channel has an empty
                                // GarmonicsList.
                                if (GZ.StructOb.SignalsSeriesList[indd].DrawByFormula)
                                {
                                    mn = 0; mx = 0;
                                    for (int i = 0; i < GZ.StructOb.SignalsSeriesList[indd].ChanList.Count; i++)
                                    {
                                        mx = mx + GZ.StructOb.SignalsSeriesList[indd].ChanList[i].GarmonicsList.First().Time;
                                    }
                                }
                                else
                                {
                                    // Otherwise the span runs from the first point's X to the last
                                    // point's X, so the points are expected in ascending X order.
                                    mn = GZ.StructOb.SignalsSeriesList[indd].AlRealPoints.First().X;
                                    mx = GZ.StructOb.SignalsSeriesList[indd].AlRealPoints.Last().X;
                                }
                            }
                        }
                    }
                }
            }
            // Widens the span over every visible Signal series with points; sr only holds a copy
            // of the points for reading. When the first Signal series is formula-driven, mn and mx
            // are reset for each visible series in turn, so the last one processed decides the
            // span. Otherwise minimum and maximum accumulate, e.g. spans 0.02..0.2 and 0..0.5 give
            // mn = 0 and mx = 0.5. With indd = -1 nothing here changes mn or mx.
            for (int i = 0; i < GZ.StructOb.SignalsSeriesList.Count; i++)
            {
                if (GZ.StructOb.SignalsSeriesList[i] != null)
                {
                    Series sr = new Series();
                    if (GZ.StructOb.SignalsSeriesList[i].dattype == DataType.Signal)
                    {
                        if (GZ.StructOb.SignalsSeriesList[i].AlRealPoints != null)
                        {
                            if (GZ.StructOb.SignalsSeriesList[i].visible == true)
                            {
                                sr.AlRealPoints = GZ.StructOb.SignalsSeriesList[i].AlRealPoints.ToList();
                                sr.PotokId = GZ.StructOb.SignalsSeriesList[i].PotokId;
                                if (sr.AlRealPoints.Count > 0 | GZ.StructOb.SignalsSeriesList[i].DrawByFormula == true)
                                {
                                    if (indd != -1)
                                    {
                                        if (GZ.StructOb.SignalsSeriesList[indd].DrawByFormula)
                                        {
                                            mn = 0; mx = 0;
                                            for (int j = 0; j < GZ.StructOb.SignalsSeriesList[i].ChanList.Count; j++)
                                            {
                                                mx = mx + GZ.StructOb.SignalsSeriesList[i].ChanList[j].GarmonicsList.First().Time;
                                            }
                                        }
                                        else
                                        {
                                            mn = Math.Min(mn, sr.AlRealPoints.First().X);
                                            mx = Math.Max(sr.AlRealPoints.Last().X, mx);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // A zero-width span, e.g. when there is no Signal series, falls back to the visible
            // Contact series. mn and mx keep their current values as starting bounds, so with both
            // at 0, contacts spanning 0.05..0.3 give mn = 0 and mx = 0.3.
            if (mx - mn == 0)
            {
                for (int i = 0; i < GZ.StructOb.SignalsSeriesList.Count; i++)
                {
                    if (GZ.StructOb.SignalsSeriesList[i] != null)
                    {
                        Series sr = new Series();
                        if (GZ.StructOb.SignalsSeriesList[i].dattype == DataType.Contact)
                        {
                            if (GZ.StructOb.SignalsSeriesList[i].AlRealPoints != null)
                            {
                                if (GZ.StructOb.SignalsSeriesList[i].visible == true)
                                {
                                    sr.AlRealPoints = GZ.StructOb.SignalsSeriesList[i].AlRealPoints.ToList();
                                    sr.PotokId = GZ.StructOb.SignalsSeriesList[i].PotokId;
                                    if (sr.AlRealPoints.Count > 0)
                                    {
                                        mn = Math.Min(mn, sr.AlRealPoints.First().X);
                                        mx = Math.Max(sr.AlRealPoints.Last().X, mx);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Each region keeps its own Y and Height and gets X = mn and Width = mx - mn.
            // ArchiveRectangle is always replaced, but MaxMinCoordsInRegion only when canmax is
            // true. If both passes left mx equal to mn, the regions get zero width.
            for (int i = 0; i < RegionsList.Count; i++)
            {
                if (RegionsList.Count > i)
                {
                    RectangleF rf = new RectangleF(new PointF(mn, RegionsList[i].MaxMinCoordsInRegion.Y), new SizeF(mx - mn, RegionsList[i].MaxMinCoordsInRegion.Height));
                    if (canmax)
                    {
                        RegionsList[i].MaxMinCoordsInRegion = rf;
                    }
                    RegionsList[i].ArchiveRectangle = rf;
                }
            }
        }
        /// <summary>
        /// задание равномерного горизонтального масштабирования
        /// </summary>
        private void ZoomXravno()
        {
            // Everything is measured on the first signal of the last stream in PotoksList. If
            // there is no such signal, or it has no points, the current scale is kept.
            if (PotoksList.Count > 0)
            {
                if (PotoksList.Last().Signals.Count > 0)
                {
                    if (PotoksList.Last().Signals.First().RealPoints.Count > 0)
                    {
                        // kof is pixels per X unit that puts the signal into 95% of the drawable
                        // width, e.g. width 1000, OYoffsetPixel 50 and last X 0.2 give 0.95 * 950
                        // / 0.2 = 4512.5.
                        double kof = 0.95 * (SvPanel.Width - SignalSetka.OYoffsetPixel)
                             / PotoksList.Last().Signals.First().RealPoints.Last().X;
                        // Every stream gets the same kx, so all streams line up horizontally.
                        for (int i = 0; i < PotoksList.Count; i++)
                        {
                            PotoksList[i].kx = kof;
                        }

                       

                        // CoordShagX turns the grid's pixel step into X units at the new scale.
                        // EndXCoord is the last X times 1/0.95; with a start at 0, this is the X
                        // that falls on the right edge of the drawable width, leaving the 5%
                        // margin after the signal.
                        SignalSetka.CoordShagX = SignalSetka.PixelShagX / PotoksList.Last().kx;
                        SignalSetka.StartXCoord = PotoksList.Last().Signals.First().RealPoints.First().X;
                        SignalSetka.EndXCoord = PotoksList.Last().Signals.First().RealPoints.Last().X * 1.0526315789473684;



                    }
                }
            }
          
            // The scrollbar range is the number of grid steps between start and end. With start 0
            // and the numbers above this is (0.2 / 0.95) * 4512.5 / PixelShagX = 950 / PixelShagX,
            // e.g. 19 for a 50-pixel step. The position is then reset to 0. This block also runs
            // when the fit above was skipped, using the grid values already set. Any exception
            // here is swallowed, so the point reload below still runs.
            try
            {
                int maxx = (int)((SignalSetka.EndXCoord - SignalSetka.StartXCoord) / SignalSetka.CoordShagX);
                ChangeScrollValueM(hScroll, maxx, true);
                int val = 0;
                ChangeScrollValueM(hScroll, val, false);
            }
            catch { }
            RecalcPointsOnPanel();//регрузка точек
        }
        /// <summary>
        /// метод для растяжения сигнала по вертикали на все доступное пространство
        /// </summary>
        private void ZoomRavnoY_Click(object sender, EventArgs e)
        {
            // Only acts in graph mode. Regions are rebuilt with FromYRavno true and with CanXravno
            // and CanFixCoef false, so the previous horizontal range is kept and the old height
            // shares are not restored. The start coordinates are then recomputed from the current
            // vertical scroll state, before the scrollbar itself is reconfigured and the panel
            // redrawn.
            if (TypePr == TypeProg.graphik)
            {
                SetNRegions(true, false, false);
                GraphikaZones.Operations.CalcStartCoordAfterYscroll(vScroll.Maximum, vScroll.Value, RegionsList);
                SetverticallScroll();
                RefreshDrawPanel();

            }
        }
        /// <summary>
        /// задание равномерного вертикального масштабирования
        /// </summary>
        private void ZoomYravno()
        {
            if (PotoksList.Count > 0)
            {
                if (PotoksList.Last().Signals.Count > 0)
                {
                    if (PotoksList.Last().Signals.First().RealPoints.Count > 0)
                    {
                        // Picks one vertical scale for all streams. kof starts from the last
                        // stream and is lowered to the smallest value over all streams, so the
                        // stream with the largest AmpCoord fits ±AmpCoord into the drawable
                        // height. E.g. height 600, offset 50 and amplitudes 11 and 25 give 550 /
                        // 22 = 25 and 550 / 50 = 11, so every ky becomes 11.
                        double kof = (SvPanel.Height - SignalSetka.OYoffsetPixel) / (PotoksList.Last().AmpCoord * 2);

                        for (int i = 0; i < PotoksList.Count; i++)
                        {
                            kof = Math.Min(kof, ((SvPanel.Height - SignalSetka.OYoffsetPixel) / (PotoksList[i].AmpCoord * 2)));
                        }
                        for (int i = 0; i < PotoksList.Count; i++)
                        {
                            PotoksList[i].ky = kof;
                        }
                        // CoordShagY is the Y distance covered by one grid pixel step at the new
                        // scale, e.g. PixelShagY 50 at ky 11 gives about 4.55 units. The grid
                        // start uses the last stream's AmpCoord, which is not necessarily the
                        // stream that set ky.
                        SignalSetka.CoordShagY = SignalSetka.PixelShagY / PotoksList.Last().ky;

                        SignalSetka.MiddleYviravn = true;
                        SignalSetka.StartYCoord = -PotoksList.Last().AmpCoord;
                    }
                }
            }
            // Grid rectangles and panel points are recomputed even when no stream had points. dd
            // is then started through BeginInvoke with no callback and its result is discarded, so
            // this method does not wait for it.
            SignalSetka.RecalcElements(RecalcType.RecalcRectangles, PotoksList);
            RecalcPointsOnPanel();//регрузка точек
            _ = dd.BeginInvoke(null, null);
        }
        /// <summary>
        /// метод переключения состояния автомаштабирования
        /// </summary>
        private void toolStripMenuItem1_Click(object sender, EventArgs e)
        {
            // The sender is cast directly, so this handler must only be attached to a
            // ToolStripMenuItem. Its checked state is flipped and copied into
            // SignalSetka.CanFixCoords before the redraw, so the menu tick and the grid flag stay
            // equal.
            ToolStripMenuItem ss = (ToolStripMenuItem)sender;
            ss.Checked = !ss.Checked;
            SignalSetka.CanFixCoords = ss.Checked;
            RefreshDrawPanel();

        }
        /// <summary>
        /// Обработчик перерисовки панели интерфейса потоков
        /// </summary>
        private void PotokInterfacePanel_Paint(object sender, PaintEventArgs e)
        {
            // When the stream list drawn through GI is taller than the scrollbar, the bar is shown
            // 20 pixels wide. Its Maximum is content height over panel height, truncated and
            // raised to at least 10, e.g. 1500 / 400 = 3.75 gives 3 and then 10. Otherwise the bar
            // collapses to zero width and SignalsTop is reset to 0, so the list is drawn from its
            // top.
            if (GI.SignalsBottom - GI.SignalsTop > SignalsInterfaceScroll.Height)
            {
                SignalsInterfaceScroll.Width = 20;
                SignalsInterfaceScroll.Maximum = (int)((GI.SignalsBottom - GI.SignalsTop) / (float)PotokInterfacePanel.Height);
                if (SignalsInterfaceScroll.Maximum < 10)
                {
                    SignalsInterfaceScroll.Maximum = 10;
                }
            }
            else
            {
                SignalsInterfaceScroll.Width = 0;
                GI.SignalsTop = 0;
            }
            // The Graphics from PaintEventArgs is valid only while this handler runs. It is handed
            // to GI just before DrawVizualPotoks draws the stream list with it.
            GI.SignalsGraphics = e.Graphics;
            GraphicsInterface.DrawVizualPotoks(ListVizualPotok, PotoksList, PotokInterfacePanel, pl, gd, GI);
        }
        /// <summary>
        /// метод для изменения окна интерфейса
        /// </summary>
        private void PotokInterfacePanel_Resize(object sender, EventArgs e)
        {
            // GI may still be null when a resize arrives, and a zero panel height would divide by
            // zero in the ratio, so both cases skip the update. Maximum follows the same rule as
            // in the paint handler, and Refresh repaints the panel at once.
            if (GI != null)
            {
                if (PotokInterfacePanel.Height != 0)
                {
                    SignalsInterfaceScroll.Maximum = (int)((GI.SignalsBottom - GI.SignalsTop) / (float)PotokInterfacePanel.Height);
                    if (SignalsInterfaceScroll.Maximum < 10)
                    {
                        SignalsInterfaceScroll.Maximum = 10;
                    }
                    PotokInterfacePanel.Refresh();
                }
            }
        }
        /// <summary>
        /// разбиение сигналов по оcтдельным регионам
        /// </summary>
        /// <param name="Yravno">по горизонтальной оси сделать ли равномерное представление в координатах</param>
        /// <param name="Xarvno">по вертикальной оси ка равномерное представление в координатах</param>
        private void SplashSignalsToOwnsRegion(bool Yravno, bool Xarvno)
        {
            // Lays out one region per Signal series plus one shared region for all Contact series.
            // ccc counts the regions that are not spectrum regions. When it differs from the
            // number of Signal and Contact series, the whole list is cleared, spectrum regions
            // included, and rebuilt below.
            int ccc = RegionsList.Where(a => a.RegionDataT != RegionDataType.Spect).Count();
            var ch1 = GZ.StructOb.SignalsSeriesList.Where(a => a.dattype == DataType.Signal).ToList();
            var ch2 = GZ.StructOb.SignalsSeriesList.Where(a => a.dattype == DataType.Contact).ToList();
            if (ccc != ch1.Count + ch2.Count)
            {
                RegionsList.Clear();
            }
            // Signal i always writes region i; a region is added only where none exists yet.
            for (int i = 0; i < ch1.Count; i++)
            {
                if (RegionsList.Count <= i) { RegionsList.Add(new SetkaRegion(this)); }
                RegionsList[i].RegionDataT = RegionDataType.Signals;
                ch1[i].RectangleIndex = i;
                // Each signal region's ArchiveRectangle comes from MaxMinCoordsCalc for index i,
                // with Yravno and the AutoZoomCheck state passed through. MaxMinCoordsInRegion
                // starts out equal to it.
                RegionsList[i].ArchiveRectangle = Plot.MaxMinCoordsCalc(GZ, i, GraphikDataType.Simple, "none", "none", Yravno, default,AutoZoomCheck.Checked);
                RegionsList[i].MaxMinCoordsInRegion = RegionsList[i].ArchiveRectangle;
            }
            // All Contact series share the region right after the signal regions, e.g. with 3
            // signals they all get RectangleIndex 3. That region's rectangles are not computed
            // here.
            if (ch2.Count > 0)
            {
                if (RegionsList.Count <= ch1.Count) { RegionsList.Add(new SetkaRegion(this)); }
                RegionsList[ch1.Count].RegionDataT = RegionDataType.Contacts;
                for (int i = 0; i < ch2.Count; i++)
                {
                    ch2[i].RectangleIndex = ch1.Count;
                }
            }
            // With no series at all the list would be empty, so one default region is added to
            // keep at least one.
            if (RegionsList.Count == 0)
            {
                RegionsList.Add(new SetkaRegion(this));
            }
        }
        /// <summary>
        /// Метод создания необходимого количества регионов на рабочей панели
        /// </summary>
        /// <param name="RegionsList">список регионов</param>
        /// <param name="FromYravno">при первоначальном заполнении считывать координаты из списка потоков, иначе получать их из предыдущего расчета координат в регионах</param>
        private void SetNregionsGoodMethod(List<SetkaRegion> RegionsList, bool FromYravno = false, bool CanXravno = true, bool CanFixKoef = false)
        {
            // Builds regions according to GZ.graphika_data_type; the RegionsList parameter hides
            // the field of the same name, and an empty list is left untouched. The first region's
            // ArchiveRectangle and every region's ProcentOfHeight are saved before the rebuild, so
            // the old horizontal range and the old height shares can be put back later.
            if (RegionsList.Count > 0)
            {
                RectangleF prevArchivrect = RegionsList.First().ArchiveRectangle;
                List<float> oldkoof = RegionsList.Select(a => a.ProcentOfHeight).ToList();
                switch (GZ.graphika_data_type)
                {
                    case GraphikDataType.OSC:
                        {
                            // Oscillogram mode uses a single column. With EachOutEach there are
                            // three regions: index 0 for data requested with "I", index 1 with "U"
                            // and index 2 for contacts. Regions past index 2 are removed unless
                            // they are spectrum regions, and missing regions are created in order.
                            GZ.StructOb.SetkaStructObject.KolPoGoriz = 1;
                            if (EachOutEach)
                            {
                                if (RegionsList.Count > 3)
                                {
                                    RegionsList.RemoveAll(a => (a.RegionDataT != RegionDataType.Spect) && RegionsList.IndexOf(a) > 2);
                                }
                                for (int i = 0; i < 3; i++)
                                {
                                    if (RegionsList.Count == i) { RegionsList.Add(new SetkaRegion(this)); }
                                    if (i == 0)
                                    {
                                        // When the "I" request yields zero height, the request is
                                        // repeated with "none" filters so the region still gets a
                                        // vertical range. Region 1 uses the same fallback.
                                        RegionsList[0].MaxMinCoordsInRegion = Plot.MaxMinCoordsCalc(GZ, -1, GraphikDataType.Simple, "I", "none", FromYravno, default, AutoZoomCheck.Checked);
                                        if (RegionsList[0].MaxMinCoordsInRegion.Height == 0)
                                        {
                                            RegionsList[0].MaxMinCoordsInRegion = Plot.MaxMinCoordsCalc(GZ, -1, GraphikDataType.Simple, "none", "none", FromYravno, default, AutoZoomCheck.Checked);
                                        }
                                        RegionsList[0].ArchiveRectangle = RegionsList[0].MaxMinCoordsInRegion;
                                        // With CanXravno false, the region keeps the saved X and
                                        // Width and takes only the new Y and Height, so the
                                        // horizontal view does not jump.
                                        if (!CanXravno)
                                        {
                                            RegionsList[0].ArchiveRectangle = new RectangleF(new PointF(prevArchivrect.X, RegionsList[0].ArchiveRectangle.Y),
                                              new SizeF(prevArchivrect.Width, RegionsList[0].ArchiveRectangle.Height));


                                        }
                                        RegionsList[0].RegionDataT = RegionDataType.Signals;
                                    }
                                    if (i == 1)
                                    {
                                        RegionsList[1].MaxMinCoordsInRegion = Plot.MaxMinCoordsCalc(GZ, -1, GraphikDataType.Simple, "U", "none", FromYravno, default, AutoZoomCheck.Checked);
                                        if (RegionsList[1].MaxMinCoordsInRegion.Height == 0)
                                        {
                                            RegionsList[1].MaxMinCoordsInRegion = Plot.MaxMinCoordsCalc(GZ, -1, GraphikDataType.Simple, "none", "none", FromYravno, default, AutoZoomCheck.Checked);
                                        }
                                        RegionsList[1].ArchiveRectangle = RegionsList[1].MaxMinCoordsInRegion;
                                        RegionsList[1].RegionDataT = RegionDataType.Signals;
                                    }
                                    if (i == 2)
                                    {
                                        // The contact region takes its vertical range from the
                                        // CoordsDiapazon of the last contact stream in PotoksList,
                                        // or from an empty rectangle when there is none. Its
                                        // horizontal range comes from the combined "U" and "I"
                                        // request, e.g. X 0 and Width 0.2 with Top -1 and Height 2
                                        // give (0, -1, 0.2, 2).
                                        RectangleF rtg = new RectangleF();
                                        for (int j = 0; j < PotoksList.Count; j++)
                                        {
                                            if (PotoksList[j].PotokusTypus == PotokType.contact)
                                            {
                                                rtg = PotoksList[j].CoordsDiapazon;
                                            }
                                        }
                                        RectangleF gg = Plot.MaxMinCoordsCalc(GZ, -1, GraphikDataType.Simple, "U", "I", FromYravno, default, AutoZoomCheck.Checked);
                                        RectangleF ggq = new RectangleF(new PointF(gg.X, rtg.Top), new SizeF(gg.Width, rtg.Height));
                                        RegionsList[2].MaxMinCoordsInRegion = ggq;
                                        RegionsList[2].ArchiveRectangle = ggq;
                                        if (!CanXravno)
                                        {
                                            RegionsList[2].ArchiveRectangle = new RectangleF(new PointF(prevArchivrect.X, RegionsList[2].ArchiveRectangle.Y),
                                              new SizeF(prevArchivrect.Width, RegionsList[2].ArchiveRectangle.Height));


                                        }
                                        RegionsList[2].RegionDataT = RegionDataType.Contacts;
                                    }
                                }
                                // Series are routed by name with case-sensitive Contains: a name
                                // with "I" goes to region 0 and one with "U" to region 1, so "UI"
                                // ends up at 1. Contact series go to region 2 whatever their name.
                                // Series with a null name, or with a name containing neither
                                // letter, keep their previous RectangleIndex.
                                for (int i = 0; i < GZ.StructOb.SignalsSeriesList.Count; i++)
                                {
                                    if (GZ.StructOb.SignalsSeriesList[i].name != null)
                                    {
                                        if (GZ.StructOb.SignalsSeriesList[i].name.Contains("I"))
                                        {
                                            GZ.StructOb.SignalsSeriesList[i].RectangleIndex = 0;
                                        }
                                        if (GZ.StructOb.SignalsSeriesList[i].name.Contains("U"))
                                        {
                                            GZ.StructOb.SignalsSeriesList[i].RectangleIndex = 1;
                                        }
                                        if (GZ.StructOb.SignalsSeriesList[i].dattype == DataType.Contact)
                                        {
                                            GZ.StructOb.SignalsSeriesList[i].RectangleIndex = 2;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Without EachOutEach everything shares one region, and
                                // non-spectrum regions after the first are removed. The vertical
                                // range comes from the "I" and "U" request, with the same
                                // zero-height fallback. ArchiveRectangle is set back to the saved
                                // rectangle, so both CanXravno branches leave it equal to the
                                // previous one.
                                if (RegionsList.Count == 0)
                                {
                                    RegionsList.Add(new SetkaRegion(this));
                                }
                                if (RegionsList.Count > 1)
                                {
                                    RegionsList.RemoveAll(a => (a.RegionDataT != RegionDataType.Spect) && RegionsList.IndexOf(a) > 0);
                                }
                                RegionsList[0].RegionDataT = RegionDataType.Signals;
                                RegionsList[0].MaxMinCoordsInRegion = Plot.MaxMinCoordsCalc(GZ, -1, GraphikDataType.Simple, "I", "U", FromYravno, default, AutoZoomCheck.Checked);
                                if (RegionsList[0].MaxMinCoordsInRegion.Height == 0)
                                {
                                    RegionsList[0].MaxMinCoordsInRegion = Plot.MaxMinCoordsCalc(GZ, -1, GraphikDataType.Simple, "none", "none", FromYravno, default, AutoZoomCheck.Checked);
                                }
                                RegionsList[0].ArchiveRectangle = prevArchivrect;
                                if (!CanXravno)
                                {
                                    RegionsList[0].ArchiveRectangle = new RectangleF(new PointF(prevArchivrect.X, RegionsList[0].ArchiveRectangle.Y),
                                        new SizeF(prevArchivrect.Width, RegionsList[0].ArchiveRectangle.Height));


                                }
                                // Every series, contacts included, points at region 0.
                                for (int i = 0; i < GZ.StructOb.SignalsSeriesList.Count; i++)
                                {
                                    GZ.StructOb.SignalsSeriesList[i].RectangleIndex = 0;
                                }
                            }

                            break;
                        }
                    case GraphikDataType.Spektr:
                        {
                            // Spectrum mode rebuilds the list from scratch. Each visible series
                            // whose own range has positive height gets the next region, e.g.
                            // visible series 0 and 2 with series 1 hidden become regions 0 and 1.
                            // Skipped series keep their previous RectangleIndex.
                            GZ.StructOb.SetkaStructObject.KolPoGoriz = 1;
                            RegionsList.Clear();
                            int ind = 0;
                            for (int i = 0; i < GZ.StructOb.SignalsSeriesList.Count; i++)
                            {
                                if (GZ.StructOb.SignalsSeriesList[i].visible == true)
                                {
                                    RectangleF fg = Plot.MaxMinCoordsCalc(GZ, i, GraphikDataType.Simple, "none", "none", false, default, AutoZoomCheck.Checked);
                                    if (fg.Height > 0)
                                    {
                                        RegionsList.Add(new SetkaRegion(this));
                                        GZ.StructOb.SignalsSeriesList[i].RectangleIndex = ind;
                                        ind++;
                                        RegionsList.Last().MaxMinCoordsInRegion = fg;
                                        RegionsList.Last().ArchiveRectangle = fg;
                                    }
                                }
                            }
                            break;
                        }
                }
                // Select maps each region to a bool without filtering, so this test passes exactly
                // when the region count is unchanged. The saved height shares are then restored by
                // position, e.g. 0.5, 0.3 and 0.2 go back onto regions 0, 1 and 2.
                if (CanFixKoef)
                {
                    if (RegionsList.Select(a => a.MaxMinCoordsInRegion.Height > 0).Count() == oldkoof.Count)
                    {
                        for (int i = 0; i < RegionsList.Count; i++)
                        {
                            RegionsList[i].ProcentOfHeight = oldkoof[i];
                        }
                    }
                }
                // A spectrum rebuild with nothing visible can leave no regions, so one default
                // region is added. Other graph types pass through the switch with their regions
                // unchanged. Each region then takes the control's background colour.
                if (RegionsList.Count == 0)
                {
                    RegionsList.Add(new SetkaRegion(this));
                }
                for (int i = 0; i < RegionsList.Count; i++)
                {
                    RegionsList[i].StyleOb.ColorBack = backcolor;
                }
            }
        }
        /// <summary>
        /// метод для нового заполнения регионов
        /// </summary>
        /// <param name="FromYRavno">при первоначальном заполнении считывать координаты из списка потоков, иначе получать их из предыдущего расчета координат в регионах</param>
        private void SetNRegions(bool FromYRavno = true, bool CanXravno = true, bool CanFixCoef = false)
        {
            // Chooses the layout: EachOutAllSignals gives one region per signal, and otherwise the
            // grouped layout is used. CanXravno reaches SplashSignalsToOwnsRegion as its Xarvno
            // argument.
            if (GZ.EachOutAllSignals)
            {
                SplashSignalsToOwnsRegion(FromYRavno, CanXravno);
            }
            else
            {
                SetNregionsGoodMethod(RegionsList, FromYRavno, CanXravno, CanFixCoef);

            }
            // With CanXravno, VirovnRegions then gives every region the same X span and overwrites
            // both of its rectangles, replacing the per-region horizontal ranges set above.
            if (CanXravno)
            {
                VirovnRegions();
            }
            // The panel is redrawn both before and after SetverticallScroll, so the last draw uses
            // the updated vertical scrollbar.
            RefreshDrawPanel();
            SetverticallScroll();
            RefreshDrawPanel();
        }
    }
}
