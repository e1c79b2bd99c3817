/*
 * Handles one stream of signals: loading it from disk or from received bytes, storing it, and
 * driving the mouse actions on the signal panel. LoadPotokFile reads a stream file and retimes
 * discrete signals through RecalcContacts. It names the stream, may add RMS companion series,
 * registers the stream in PotoksList and the visual list, then copies its signals to the panel and
 * redraws. AddDeistvValues builds RMS series from signal series under the MO mutex.
 * SvPanel_MouseDown records the splitter, marker and loop-drag state in shared fields, and
 * SvPanel_MouseUp reads that state back to finish the drag. When a spectrum marker pair was moved,
 * MouseUp starts RecalcMomentHzForAllSignals, which refills each signal's harmonics through
 * RecalcHzOfSignal.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using System.Xml.Linq;

namespace DiagramsOscilograms
{
    /// <summary>
    /// Главная форма программы - рекордер осцилограмм
    /// </summary>
    public partial class OSC_Form : System.Windows.Forms.UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Добавить серию сигналов с результатами расчета действующего значения всем выбранным сигналам
        /// </summary>
        /// <param name="SerList">Список добавляемых результатов</param>
        public void AddDeistvValues(ref List<GraphikaZones.Structures.Series> SerList)
        {
            // The mutex is held while the list is built and is released on every exit path.
            MO.WaitOne();
            try
            {
            // New series are collected in Addable and appended only after the loop, so the loop
            // never visits the RMS series it creates.
            int cnt = SerList.Count;
            List<GraphikaZones.Structures.Series> Addable = new List<GraphikaZones.Structures.Series>();
            for (int i = 0; i < cnt; ++i)
            {
                // Only series of type Signal get an RMS companion; all other types are passed
                // over.
                if (SerList[i].dattype == GraphikaZones.Structures.Series.DataType.Signal)
                {
                    // A formula-driven series gets no computed points here: the RMS series copies
                    // ChanList and keeps DrawByFormula set, so its values come from the same
                    // formula path as its source.
                    if (SerList[i].DrawByFormula)
                    {
                        Addable.Add(new GraphikaZones.Structures.Series());
                        Addable.Last().name = SerList[i].name + "_Rms";
                        // Each colour channel is scaled to 90% and truncated, so (200, 100, 50)
                        // becomes (180, 90, 45); the three-argument FromArgb gives full opacity.
                        Addable.Last().cvet = Color.FromArgb((int)(SerList[i].cvet.R * 0.9),
                            (int)(SerList[i].cvet.G * 0.9), (int)(SerList[i].cvet.B * 0.9));
                        Addable.Last().dattype = GraphikaZones.Structures.Series.DataType.DeistvValue;
                        Addable.Last().PotokId = SerList[i].PotokId;
                        Addable.Last().visible = SerList[i].DeistvValVisible;
                        // The RMS series is numbered after the stream's own signals: with 3
                        // signals in the stream and i = 1 it gets id 4.
                        Addable.Last().SIgnalsIdInPotok = this.PotoksList[SerList[i].PotokId].Signals.Count + i;
                        Addable.Last().DrawByFormula = true;
                        Addable.Last().ChanList = SerList[i].ChanList;
                        Addable.Last().PotokName = SerList[i].PotokName;
                        Addable.Last().AllZeroPoints = SerList[i].AllZeroPoints;
                    }
                    else
                    {
                        // These defaults (step 0.00025, 200-point window) stay in force unless the
                        // series has points and its last harmonic has a positive frequency.
                        double DeltaX = 0.00025;
                        int Num = 200; //смотрим на окна по 200пунктов
                        if (SerList[i].Garmonics.Count > 0 && SerList[i].AlRealPoints.Count > 0)
                            if (SerList[i].Garmonics.Last().Freq > 0)
                            {
                                PointF PO1 = SerList[i].AlRealPoints.Last();
                                // The step assumes evenly spaced points: the X span from the first
                                // to the last point is divided by the number of gaps.
                                DeltaX = (PO1.X - SerList[i].AlRealPoints.First().X) / (SerList[i].AlRealPoints.Count - 1);
                                double Period = 1 / SerList[i].Garmonics.Last().Freq;
                                // The window covers one period of the last harmonic, measured in
                                // points. Example: 401 points over 0..0.1 give a step of 0.00025;
                                // at 50 Hz the period is 0.02, so Num = 80. The window is then
                                // clamped to at least 20 and at most the point count, and the
                                // upper clamp wins for series shorter than 20 points.
                                Num = (int)(Period / DeltaX);
                                if (Num < 20)
                                    Num = 20;
                                if (Num > SerList[i].AlRealPoints.Count)
                                    Num = SerList[i].AlRealPoints.Count;
                            }
                        Addable.Add(new GraphikaZones.Structures.Series());
                        // The point-by-point mode flag is read from the checked state of the menu
                        // item at the time of the call.
                        Addable.Last().AlRealPoints = AlgorithmMethodes.CalcGraphikOfDeistvValues(SerList[i].AlRealPoints,
                            Num, поШагуToolStripMenuItem.Checked, DeltaX);
                        Addable.Last().AllZeroPoints = SerList[i].AllZeroPoints;
                        Addable.Last().name = SerList[i].name + "_Rms";
                        Addable.Last().cvet = Color.FromArgb((int)(SerList[i].cvet.R * 0.9),
                            (int)(SerList[i].cvet.G * 0.9), (int)(SerList[i].cvet.B * 0.9));
                        Addable.Last().dattype = GraphikaZones.Structures.Series.DataType.DeistvValue;
                        Addable.Last().PotokId = SerList[i].PotokId;
                        Addable.Last().visible = SerList[i].DeistvValVisible;
                        Addable.Last().SIgnalsIdInPotok = this.PotoksList[SerList[i].PotokId].Signals.Count + i;
                        Addable.Last().PotokName = SerList[i].PotokName;
                    }
                }
            }
            // The caller's list grows by one entry per Signal series while the mutex is still
            // held.
            SerList.AddRange(Addable);
            }
            finally
            {
                // Released in finally, so an exception while building the series does not leave MO
                // owned.
                MO.ReleaseMutex();
            }
        }

        /// <summary>
        /// Расчет данных для ДИСКРЕТНЫХ сигналов, время для них считается в самом в потоке, а тут просто пересчитываютсся данные
        /// </summary>
        /// <param name="gd">Глобальные данные программы</param>
        public void RecalcContacts(GlobalData gd)
        {
            // Nothing is done unless the whole chain from gd down to the series list exists.
            if (gd != null && gd.GZ != null && gd.GZ.StructOb != null && gd.GZ.StructOb.SignalsSeriesList != null)
            {
                for (int i = 0; i < gd.GZ.StructOb.SignalsSeriesList.Count; ++i)
                {
                    // Only discrete (Contact) series are retimed; analog series keep the times
                    // they were given.
                    if (gd.GZ.StructOb.SignalsSeriesList[i].dattype == GraphikaZones.Structures.Series.DataType.Contact)
                    {
                        // Times[j] belongs to point j, so a series is skipped entirely when the
                        // two lists differ in length.
                        if (gd.GZ.StructOb.SignalsSeriesList[i].Times.Count == gd.GZ.StructOb.SignalsSeriesList[i].AlRealPoints.Count)
                        {
                            for (int j = 0; j < gd.GZ.StructOb.SignalsSeriesList[i].AlRealPoints.Count; ++j)
                            {
                                if (j >= gd.GZ.StructOb.SignalsSeriesList[i].AlRealPoints.Count ||
                                    j >= gd.GZ.StructOb.SignalsSeriesList[i].Times.Count)
                                    break;
                                // X becomes the absolute time minus the global start and Y is
                                // kept: Times[j] = 12.5 with SignalsTimeStart = 12.0 gives X =
                                // 0.5.
                                gd.GZ.StructOb.SignalsSeriesList[i].AlRealPoints[j] =
                                    new
                                        PointF((float)(
                                            gd.GZ.StructOb.SignalsSeriesList[i].Times[j] - gd.SignalsTimeStart
                                            ),
                                               gd.GZ.
                                               StructOb.SignalsSeriesList[i].AlRealPoints[j].Y);
                                // The same point is mirrored into the matching signal of the
                                // stored stream. Any failure there, such as a missing stream or a
                                // short point list, is swallowed, so the panel series is still
                                // updated.
                                try
                                {
                                    PotoksList[gd.GZ.StructOb.SignalsSeriesList[i].PotokId]
                                .Signals[gd.GZ.StructOb.SignalsSeriesList[i].SIgnalsIdInPotok].RealPoints[j] =
                                    new PointF(gd.GZ.StructOb.SignalsSeriesList[i].AlRealPoints[j].X,
                                        gd.GZ.StructOb.SignalsSeriesList[i].AlRealPoints[j].Y); 
                                }
                                catch
                                {
                                }
                            }	
                        }
                     
                    }
                }
            }
        }

        /// <summary>
        /// Загружает очередной поток данных
        /// </summary>
        /// <param name="FileName"> Имя файла </param>
        /// <param name="gd"> Глобальные данные программы</param>
        /// <param name="FromLocal"> Необходимо ли загружать с жесткого диска</param>
        /// <param name="ByteMas">Массив байтов для загрузки с FTP диска</param>
        public void LoadPotokFile(string FileName, GlobalData gd, bool FromLocal = false, byte[] ByteMas = null)
        {
            // This empty instance is always replaced by the result of the read below.
            Potok.StructurePotok spotok = new Potok.StructurePotok();

            // A local file is read by its full name; otherwise the name is taken relative to
            // TempDirectoryT and the received bytes are passed in.
            if (FromLocal)
            {
                spotok = Potok.ReadOneThreadPoints(FileName, OscilType, this, null, FromLocal);
            }
            else
            {
                spotok = Potok.ReadOneThreadPoints(TempDirectoryT + FileName, OscilType, this, ByteMas, false); 
            }

            // On the first non-local load, the download of "contsin" is started asynchronously
            // through the delegate and not awaited; FirstSv keeps it from starting again.
            if (!FirstSv && !FromLocal)
            {
                //считываем контакты
                MethodDelegateCont D = new MethodDelegateCont(FTP.DownloadFileFromFtp);
                D.BeginInvoke("contsin", null, null);
                FirstSv = true;
            }
            // Contacts are retimed before the stream is checked, so even an empty read still
            // updates discrete signals.
            RecalcContacts(gd); // пересчитыаем время дискретных сигналов
            // Everything below needs at least one signal with at least one point; otherwise the
            // stream is not registered.
            if (spotok != null && spotok.Signals.Count > 0 && spotok.Signals.First().RealPoints.Count > 0)
            {
                spotok.Recieved = true;
                //запоминаем диапазон потока и сигнала
                spotok.Signals.First().StartSignalCoord = spotok.Signals.First().RealPoints.First().X;
                spotok.Signals.First().EndSignalCoord = spotok.Signals.First().RealPoints.Last().X;
                ContactSetka.StartSignalCoord = spotok.Signals.First().StartSignalCoord;
                ContactSetka.EndSignalCoord = spotok.Signals.First().EndSignalCoord;
                SignalSetka.StartSignalCoord = spotok.Signals.First().StartSignalCoord;
                SignalSetka.EndSignalCoord = spotok.Signals.First().EndSignalCoord;

                // DirectoryInfo is used only to get the last segment of the path as Name.
                DirectoryInfo D = new DirectoryInfo(FileName);

                //название потока подготавливается из последних 9 символов - у нас последние 9 символов - различаются
                //при одинаковых начально (после этого добавляется еще что-то)
                //и отображаться название так скорее удобнее оператору
                int CharsInFilename = Math.Min(D.Name.Length, 9);

                // The display name keeps the last 9 characters, or the whole name if it is
                // shorter. Names containing "svrgstr" keep only 8: "stream_000000123" becomes
                // "000000123".
                if (D.Name.Contains("svrgstr"))
                {
                    CharsInFilename = 8;
                }
                spotok.PotokName = D.Name.Substring(D.Name.Length - CharsInFilename, CharsInFilename);

                // The first entry of pl decides whether RMS series are added to the stream's
                // signals before it is stored.
                if (pl[0].Check)
                {
                    AddDeistvValuesToMainSIgnalsList(ref spotok);
                }
                //добавляем поток в коллекцию обработанных потоков - с обработкой монитором
                Potok.AddRefreshPotok(spotok, PotoksList);
                //добавляем поток в коллекцию всех визуальных
                AddVizualPotokByDataPotok(spotok);
                //далее заполняем параметры потоков для Gui потока, чтобы считать их при прорисовке
                int Index = Potok.FindPotokIndex(spotok, PotoksList);
                // If the stream cannot be found in PotoksList after being added, colours,
                // parameters and panel copy are all skipped.
                if (Index != -1)
                {
                    for (int i = 0; i < spotok.Signals.Count; ++i)
                    {
                        try
                        {
                            // Colours are matched by position to the visual stream's colour list;
                            // a signal without an entry falls back to red.
                            spotok.Signals[i].color = ListVizualPotok[Index].ListColorsSignals[i];
                        }
                        catch
                        {
                            spotok.Signals[i].color = Color.Red;
                        }

                    }
                    // The parameter table is rebuilt from scratch as five name/value rows, so
                    // repeated loads of the same stream do not pile up rows.
                    ListVizualPotok[Index].Parameters.Clear();
                    List<string> P = new List<string>();
                    P.Add("Sv идентификатор");
                    P.Add(spotok.ParamSvId);
                    ListVizualPotok[Index].Parameters.Add(P);
                    P = new List<string>();
                    P.Add("Mac адрес");
                    P.Add(spotok.ParamMacAdres);
                    ListVizualPotok[Index].Parameters.Add(P);
                    P = new List<string>();
                    P.Add("Количество точек");
                    P.Add(spotok.ParamPointsCount.ToString());
                    ListVizualPotok[Index].Parameters.Add(P);
                    P = new List<string>();
                    P.Add("Длительность сигнала");
                    // The signal duration is shown rounded to 4 decimal places.
                    P.Add(Math.Round(spotok.ParamSignalTime, 4).ToString());
                    ListVizualPotok[Index].Parameters.Add(P);
                    P = new List<string>();
                    P.Add("Количество выборок");
                    P.Add(spotok.ParamVIborksCount.ToString());
                    ListVizualPotok[Index].Parameters.Add(P);
                    spotok.VizSigsCount = spotok.Signals.Count;
                    // The grid bounds are set from the last entry of PotoksList, not from
                    // PotoksList[Index].
                    SignalSetka.FirstSetkaValues(PotoksList.
                                      Last()); //рачитываем начало и конец промежутка, выровненного по цене деления, для перемещения по панели
                    // The panel position is the first series whose stream name matches; with no
                    // match it defaults to the end of the list. Two files whose names share the
                    // last 9 characters therefore map to the same position.
                    int Ind = GZ.StructOb.SignalsSeriesList.Count;
                    for (int i = 0; i < GZ.StructOb.SignalsSeriesList.Count; ++i)
                    {
                        if (GZ.StructOb.SignalsSeriesList[i].PotokName == spotok.PotokName)
                        {
                            Ind = i;
                            break;
                        }
                    }
                    CopySignalsFromPotokToPanel(Ind, Index);
                    FindSignalPointsArea(); //пересчет максимальных и минимальных координат

                    // The first stream to arrive triggers equal-scale zoom on Y and then X, and a
                    // failure is only logged. Later loads just redraw both panels.
                    if (!LanPotokRecived)
                    {
                        LanPotokRecived = true;
                        try
                        {
                            ZoomRavnoY_Click(null, null);
                            ZoomRavnoX_Click(null, null);
                        }
                        catch
                        {
                            gd.ErrorsLog.Add("поле не выровнено");
                        }
                    }
                    else
                    {
                        RefreshDrawPanel(); //обновляем панель
                        RefreshDrawInterfacePanel();
                    }

                }  
            }
        }


        /// <summary>
        /// Найти потоки, соответствущие данному сигналу
        /// </summary>
        /// <param name="SeriesList"> Список всех сигналов </param>
        /// <param name="IndexPotok"> Индекс потока, который ищем </param>
        /// <returns></returns>
        public static List<GraphikaZones.Structures.Series> FIndPotoksSignals(List<GraphikaZones.Structures.Series> SeriesList, int IndexPotok)
        {
            // A new list is returned, but it holds the same Series objects, so changes made
            // through it reach SeriesList; it is empty when no series has the id.
            List<GraphikaZones.Structures.Series> RetList = new List<GraphikaZones.Structures.Series>();
            for (int i = 0; i < SeriesList.Count; ++i)
                if (SeriesList[i].PotokId == IndexPotok)
                    RetList.Add(SeriesList[i]);
            return RetList;
        }

        void SetkaVisibleClick(object sender, EventArgs e)
        {
            // The panel flag and each region's flag are flipped separately, so regions that were
            // out of step with the panel stay out of step.
            SignalSetka.reshetkavisible = !SignalSetka.reshetkavisible;
            for (int i = 0; i < RegionsList.Count; ++i)
            {
                RegionsList[i].ReshetkaVisible = !RegionsList[i].ReshetkaVisible;
            }
            RefreshDrawPanel();
        }

        void PointsVisibleClick(object sender, EventArgs e)
        {
            // Every signal of every stream alternates between Point and Line; any other view type
            // becomes Point.
            foreach (Potok.StructurePotok p in PotoksList)
                foreach (Potok.StructurePotok.Signal s in p.Signals)
                    if (s.SignalTypeView == Potok.StructurePotok.Signal.TypeView.Point)
                        s.SignalTypeView = Potok.StructurePotok.Signal.TypeView.Line;
                    else
                        s.SignalTypeView = Potok.StructurePotok.Signal.TypeView.Point;
            // In graph mode the grid view type is also flipped; it is static, so the change
            // applies to every SetkaStructure.
            if (TypePr == TypeProg.graphik)
            {
                if (GraphikaZones.Structures.SetkaStructure.SetkaViewType == GraphikaZones.Structures.SetkaStructure.ViewType.Lines)
                    GraphikaZones.Structures.SetkaStructure.SetkaViewType = GraphikaZones.Structures.SetkaStructure.ViewType.Points;
                else
                    GraphikaZones.Structures.SetkaStructure.SetkaViewType = GraphikaZones.Structures.SetkaStructure.ViewType.Lines;
            }
            RefreshDrawPanel();
        }

        private void осциллографToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        private void графикToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Selecting graph mode only triggers a redraw; the mode value itself is read
            // elsewhere.
            RefreshDrawPanel();
        }

        /// <summary>
        /// Находит индекс сплиттера, под которым проходит мышь во время действия
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        int FindCurrentSplitter(MouseEventArgs e)
        {
            // The cursor is tested as a 1x1 rectangle. When splitter rectangles overlap, the last
            // match wins, and -1 means no splitter is under the mouse.
            int CurrentSplitter = -1;
            for (int i = 0; i < GZ.SplitList.Count; ++i)
            {
                if (GZ.SplitList[i] != null &&
                    GZ.SplitList[i].SplitRect.IntersectsWith(new Rectangle(e.Location, new Size(1, 1))))
                {
                    CurrentSplitter = i;
                }
            }
            return CurrentSplitter;
        }

        /// <summary>
        /// Действие с нажатием мыши на панели сигналов
        /// </summary>
        /// <param name="e">Мышь</param>
        private void SvPanel_MouseDown(object sender, MouseEventArgs e)
        {
            // Only a left click can grab the scroll arrow of the contacts region; splitter,
            // marker, loop and bank handling below run for any button.
            if (e.Button == MouseButtons.Left)
            {
                int IndexRectMax =
                    GraphikaZones.Plot.
                        FIndIndexOfCurrentRectangle(RegionsList, e.Location); //находим регион, на котором есть курсор мыши
                // The -1 check must come first, since RegionsList is indexed with the result.
                if (IndexRectMax != -1 &&
                    RegionsList[IndexRectMax].RegionDataT == GraphikaZones.Structures.SetkaStructure.SetkaRegion.RegionDataType.Contacts)
                {
                    //если мы на области сигналов, то проверяем, была ли там стрелка, перемещать которую мы можем
                    InterfaceScrollMooving(e.Location, RegionsList[IndexRectMax].PixelDataRectangle,
                                           GZ.ContactsGraphicsScroll);  
                }
                RefreshDrawPanel(); //обновляем панель
            }
            // Stored in a field so that SvPanel_MouseUp can end the same splitter drag.
            CurrentSplitter = FindCurrentSplitter(e);
            if (CurrentSplitter != -1 && GZ.SplitList[CurrentSplitter] != null)
            {
                //если у нас есть сплиттер с таким индексом, то запоминаем координаты этого сплиттера и начала оси сплиттера
                GZ.SplitList[CurrentSplitter].Moovable = true;
                GZ.SplitList[CurrentSplitter].StartMoovableYpixel = e.Location.Y;
                int Rectind = -1;
                // Searches upward from Uprectindex, skipping collapsed regions of zero height, to
                // record the height of the nearest visible region above the splitter.
                for (int i = GZ.SplitList[CurrentSplitter].Uprectindex; i > -1; i--)
                {
                    if (RegionsList[i].PixelRectangleInPanel.Height > 0)
                    {
                        Rectind = i;
                        break;
                    }
                }
                if (Rectind != -1)
                {
                    GZ.SplitList[CurrentSplitter].UpHeight = RegionsList[Rectind].PixelRectangleInPanel.Height;
                }
                Rectind = -1;
                // Searches downward from Downrectindex in the same way to record the height of the
                // nearest visible region below; together with the start Y these are the baseline
                // for the drag.
                for (int i = GZ.SplitList[CurrentSplitter].Downrectindex; i < RegionsList.Count; ++i)
                {
                    if (RegionsList[i].PixelRectangleInPanel.Height > 0)
                    {
                        Rectind = i;
                        break;
                    }
                }
                if (Rectind != -1)
                {
                    GZ.SplitList[CurrentSplitter].DownHeight = RegionsList[Rectind].PixelRectangleInPanel.Height;
                }
                //запоминаем состояние высоты соседних рисунков - чтобы чтать разницу и определять, как сместится граница
            }
            // Partner markers are hit-tested before single markers; MouseUp reads the resulting
            // MovablePartnersInd and MovableInd.
            Markers.FindMovebleRectangleFromPartnersMarkers(e.Location);
            Markers.FindMoveblerectangle(e.Location);
            // When the first region has a zoom loop armed, the drag starts here and the press
            // point is remembered as one corner.
            if (RegionsList.Count > 0 && RegionsList.First().canloop)
            {
                RegionsList.First().MouseLoopMoove = true;
                RegionsList.First().StartLoopCoord = e.Location;
            }
            // Flags (true, false) mark a press; SvPanel_MouseUp calls the same method with (false,
            // true) for the release.
            Banks.ChooseIndexBank(RegionsList, e.Location, true, false);
        }

        /// <summary>
        /// Отпускание кнопки мыше в панели сигналов
        /// </summary>
        private void SvPanel_MouseUp(object sender, MouseEventArgs e)
        {
            //если панель сигналов была навешана на стрелку (панель контактов), то отпускаем ее
            GZ.ContactsGraphicsScroll.StrelkaColor = Color.Blue;

            //отменяем операции перемещения метки, сплиттеров и области контактов - сигналов - выбора 
            if (CurrentSplitter != -1 && GZ.SplitList[CurrentSplitter] != null)
            {
                //таким образом - типа отпускание мыши 
                GZ.SplitList[CurrentSplitter].Moovable = false;
                // The release Y is stored alongside the start Y recorded on the press, giving how
                // far the splitter moved.
                GZ.SplitList[CurrentSplitter].EndMoovableYpixel = e.Location.Y;
                this.Cursor = Cursors.Default;
                CurrentSplitter = -1;
            }

            // After a marker pair has been dragged, the spectrum is recomputed only if some pair
            // is a spectrum pair, judged by its first marker. The last such pair in the list is
            // used.
            if (Markers.MovablePartnersInd != -1 && Markers.ParaMarkers.Count > 0)
            {
                int MarkerInd = -1;
                for (int i = 0; i < Markers.ParaMarkers.Count; ++i)
                {
                    if (Markers.ParaMarkers[i].First().spectr)
                        MarkerInd = i;
                }
                if (MarkerInd != -1)
                {
                    RecalcMomentHzForAllSignals(MarkerInd);
                    RefreshDrawInterfacePanel();
                }
            }
            // Marker and region move states are cleared on every release, whether or not anything
            // was being moved.
            Markers.MovableInd = -1;
            Markers.MovablePartnersInd = -1;
            GZ.StructOb.SetkaStructObject.MovingIndexRegion = -1; //больше не перемещаем в панели графиков
            //если мы ранее пытались выровнять график в область мыши - то делаем это
            if (RegionsList.Count > 0 && RegionsList.First().canloop)
            {
                RegionsList.First().MouseLoopMoove = false;
                RegionsList.First().canloop = false;
                // Finishes the loop zoom, then takes the visible time range from the X extent of
                // region 0 so the horizontal scrollbar matches.
                GraphikaZones.Operations.ZoomByPixelRect(RegionsList);
                //устанавливаем размер скроллинга панели не равный 100% высоты
                VisibleRangeTime = new Tuple<double, double>(RegionsList[0].MaxMinCoordsInRegion.Left, RegionsList[0].MaxMinCoordsInRegion.Right);
                SetHScroll();
                foreach (GraphikaZones.Structures.SetkaStructure.SetkaRegion s in RegionsList)
                {
                    //оптимальную высоту считаем согнласно искомой высоте - следующее условие - для аналоговых и дискретных
                    float f1 = (s.PixelRectangleInPanel.Height + 15) * (s.ArchiveRectangle.Height /
                                                                        s.MaxMinCoordsInRegion.Height);
                    // Each region's share of the panel height is (pixel height + 15) scaled by
                    // archive height over current height. Example: 85 px with archive height 20
                    // and current height 10 gives 100 × 2 = 200, which on a 400 px panel is 0.5.
                    s.ProcentOfHeight = f1 / SvPanel.Height;
                }
                RefreshDrawPanel();
                SetverticallScroll();
            }
            // Ends the bank selection started in SvPanel_MouseDown.
            Banks.ChooseIndexBank(RegionsList, e.Location, false, true);
        }

        /// <summary>
        /// Вычисление значений счетчиков на основе координаты по Х
        /// </summary>
        /// <param name="PixelX"> Координата по Х в пикселях </param>
        /// <param name="RectInd"> регион, на котором считался Х </param>
        public void CalcAndShowCaunters(float PixelX, int RectInd)
        {
            // Only X matters: the pixel is converted in region RectInd and the Y of 0 is ignored.
            PointF Par = GraphikaZones.Operations.ConvertPixelToCoord(new PointF(PixelX, 0), RegionsList, RectInd); //считаем настоящие координаты
            CounterTextBox.Text = "";
            // Only streams that have a visible visual entry and a non-empty counter list
            // contribute; their counters are joined with ';'.
            for (int i = 0; i < PotoksList.Count; ++i)
            {
                //для всех потоков высчитываем индекс отчета в списке счетчиков
                //выводим все поля счетчиков в панель обнаружения
                if (i < ListVizualPotok.Count)
                {
                    if (ListVizualPotok[i].visible)
                    {
                        if (PotoksList[i].kauntersList.Count > 0)
                        {
                            // The sample index is the time offset divided by the stream step,
                            // truncated. X = 0.0105 with start 0 and step 0.00025 gives 42; only
                            // indices from 1 to Count-1 are shown.
                            int ind = (int)((Par.X - PotoksList[i].CoordsDiapazon.Left) / PotoksList[i].DeltaTime);
                            if (ind > 0 && ind < PotoksList[i].kauntersList.Count)
                            {
                                CounterTextBox.Text += PotoksList[i].kauntersList[ind].ToString() + ";";
                            }
                        }
                    }
                }
            }
            // The text box width allows 7 pixels per character, and the label is hidden when no
            // counters were found.
            CounterTextBox.Width = CounterTextBox.Text.Length * 7;
            if (CounterTextBox.Text.Length == 0)
                toolStripLabel1.Visible = false;
            else
                toolStripLabel1.Visible = true;
            toolStrip1.Refresh();
        }

        /// <summary>
        /// Пересчитать данные спектра для всех сигналов
        /// </summary>
        /// <param name="paramindex"> Индекс маркера, который задает распределение</param>
        void RecalcMomentHzForAllSignals(int paramindex)
        {
            // All non-null series use the same window; RecalcHzOfSignal itself skips series that
            // are not Signal type or have no points.
            for (int i = 0; i < GZ.StructOb.SignalsSeriesList.Count; ++i)
            {
                //для каждомго сигнала - пытаемся определить, что мы мешаем такую ситуацию - список потоков инициализирован
                if (GZ.StructOb.SignalsSeriesList[i] != null)
                {
                    float XStart = Math.Min(Markers.ParaMarkers[paramindex].First().PointsCoord.X, Markers.ParaMarkers[paramindex].Last().PointsCoord.X);
                    float XEnd = Math.Max(Markers.ParaMarkers[paramindex].First().PointsCoord.X, Markers.ParaMarkers[paramindex].Last().PointsCoord.X);
                    // The window is snapped to a 0.1 grid: the start is rounded down and the end
                    // lies a whole number of steps past it. Markers at 0.37 and 0.12 give 0.1 and
                    // 0.1 + (2 + 1) × 0.1 = 0.4.
                    XStart = (float)((int)(XStart / 0.1) * 0.1);
                    XEnd = XStart + ((int)((XEnd - XStart) / 0.1) + 1) * 0.1f;
                    RecalcHzOfSignal(i, XStart, XEnd);
                }
            }
        }

        /// <summary>
        /// Пересчитать данные спектра для сигнала
        /// </summary>
        /// <param name="IndexSig"> Индекс сигнала </param>
        /// <param name="StartX"> Реальная координата по Х, с которой начинается отрезок </param>
        /// <param name="EndX"> Реальная координата по Х, на которой кончается отрезок </param>
        void RecalcHzOfSignal(int IndexSig, float StartX, float EndX)
        {
            // Only analog Signal series with points are processed; their old harmonics are cleared
            // before the new ones are computed.
            if (GZ.StructOb.SignalsSeriesList[IndexSig].AlRealPoints.Count > 0 &&
                GZ.StructOb.SignalsSeriesList[IndexSig].dattype == GraphikaZones.Structures.Series.DataType.Signal)
            {
                GZ.StructOb.SignalsSeriesList[IndexSig].Garmonics.Clear();
                List<PointF> SpectrPoints = new List<PointF>();
                // When no step is stored, it is derived from the X span and then kept on the
                // series for later calls.
                if (GZ.StructOb.SignalsSeriesList[IndexSig].DeltaX == 0 && GZ.StructOb.SignalsSeriesList[IndexSig].AlRealPoints.Count > 1)
                {
                    GZ.StructOb.SignalsSeriesList[IndexSig].DeltaX = (GZ.StructOb.SignalsSeriesList[IndexSig].AlRealPoints.Last().X
                        - GZ.StructOb.SignalsSeriesList[IndexSig].AlRealPoints.First().X) / (GZ.StructOb.SignalsSeriesList[IndexSig].AlRealPoints.Count - 1);
                }
                // X is mapped to an index as if the first point sat at X = 0, with 0.9 of a step
                // added before truncation. Step 0.00025 with a 0.1..0.4 window gives indices 400
                // and 1600.
                int i1 = (int)((StartX + GZ.StructOb.SignalsSeriesList[IndexSig].DeltaX * 0.9) / GZ.StructOb.SignalsSeriesList[IndexSig].DeltaX);
                int i2 = (int)((EndX + GZ.StructOb.SignalsSeriesList[IndexSig].DeltaX * 0.9) / GZ.StructOb.SignalsSeriesList[IndexSig].DeltaX);
                int ShowPointsCount = i2 - i1;
                // If the end runs past the data, the window slides left and keeps its length. With
                // 1000 points, i2 becomes 999 and i1 would be -201, which is clipped to 0.
                if (i2 >= GZ.StructOb.SignalsSeriesList[IndexSig].AlRealPoints.Count)
                    i2 = GZ.StructOb.SignalsSeriesList[IndexSig].AlRealPoints.Count - 1;
                i1 = i2 - ShowPointsCount;
                if (i1 < 0)
                    i1 = 0;
                // The end index is exclusive, so points i1 through i2 - 1 are taken.
                for (int i = i1; i < i2;++i)
                {
                    SpectrPoints.Add(GZ.StructOb.SignalsSeriesList[IndexSig].AlRealPoints[i]);
                }
                if (SpectrPoints.Count > 0)
                {
                    // The spectrum is built from the selected points, prepared with preload, then
                    // transformed using the form's gd.
                    Spectr.Spectre S = new Spectr.Spectre(SpectrPoints);
                    S.preload();
                    S.transform(gd);
                    for (int i = 0; i < S.harmonics.Count; i++)
                    {
                        // Harmonics are copied in the order the transform returns them;
                        // AddDeistvValues later takes its window period from the last one.
                        GZ.StructOb.SignalsSeriesList[IndexSig].Garmonics.Add(new Spectr.FreqElement());
                        GZ.StructOb.SignalsSeriesList[IndexSig].Garmonics.Last().Ampl = S.harmonics[i].A;
                        GZ.StructOb.SignalsSeriesList[IndexSig].Garmonics.Last().Phas = S.harmonics[i].Phase;
                        GZ.StructOb.SignalsSeriesList[IndexSig].Garmonics.Last().Freq = S.harmonics[i].Frequency;
                    }
                    GZ.StructOb.SignalsSeriesList[IndexSig].CanSpectrRecalc = false;
                    // The main frequency is that of the largest-amplitude harmonic, rounded to 3
                    // decimals; among equal amplitudes, the last one in order wins.
                    if (GZ.StructOb.SignalsSeriesList[IndexSig].Garmonics.Count > 0)
                        GZ.StructOb.SignalsSeriesList[IndexSig].MainGar = Math.Round(GZ.StructOb.SignalsSeriesList[IndexSig].Garmonics.OrderBy(g => g.Ampl).Last().Freq, 3);
                }
            }
        }
    }
}
