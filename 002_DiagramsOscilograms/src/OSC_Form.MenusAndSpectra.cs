/*
 * Handles the oscillogram control's mouse movement over the drawing panel, its menu and toolbar
 * actions, the spectrum region and the network file callbacks. Mouse moves drag the splitters
 * between regions, single and paired markers, a whole region, or the end of the loupe frame;
 * clicks add or clear markers, switch the display mode, and toggle signals and parameters. The
 * spectrum code adds or removes one spectrum region and fills each eligible signal series with
 * harmonics. The download methods start work through delegate BeginInvoke without waiting for it.
 * Handlers share RegionsList, GZ, Markers and pl, and most of them end by redrawing the panel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using static DiagramsOscilograms.GraphikaZones;
using static DiagramsOscilograms.GraphikaZones.Structures.SetkaStructure;
using static DiagramsOscilograms.GraphikaZones.Structures;
using VectorControl;
namespace DiagramsOscilograms
{
    public partial class OSC_Form : UserControl, INotifyPropertyChanged
    {

        #region события на панели рисунка
        /// <summary>
        /// Runs on every pointer move, with or without a pressed button. Splitter dragging and
        /// contacts scrolling happen only while the left button is held. The counters, marker
        /// dragging, region moving, bank choice and loupe tracking run on every move, and the panel
        /// is redrawn at the end.
        /// </summary>
        private void SvPanel_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {

            
            // ind is the region under the pointer, or -1 when the pointer is outside every region;
            // the later branches check for -1 before indexing RegionsList.
            int ind = Plot.FIndIndexOfCurrentRectangle(RegionsList, e.Location);
            // midind only picks the cursor shape; the actual drag below uses the CurrentSplitter
            // field.
            int midind = FindCurrentSplitter(e);
            if (midind != -1)
            {
                this.Cursor = System.Windows.Forms.Cursors.HSplit;
            }
            else
            {
                this.Cursor = System.Windows.Forms.Cursors.Default;
            }
            // The scroll slider flag is cleared on every move, whatever button is held.
            GZ.ContactsGraphicsScroll.polzunok.PolzunokActive = false;
           
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                if (ind != -1 && RegionsList[ind].RegionDataT == GraphikaZones.Structures.SetkaStructure.SetkaRegion.RegionDataType.Contacts)
                {
                    InterfaceScrollMooving(e.Location, RegionsList[ind].PixelDataRectangle, GZ.ContactsGraphicsScroll);

                }
                if (CurrentSplitter != -1)
                {
                    if (GZ.SplitList[CurrentSplitter] != null)
                    {
                        // The drag goes ahead only if the pointer is below the top of the upper
                        // region, the lower region has a non-zero height, and the pointer is at
                        // least 15 px above the bottom of the panel.
                        if (e.Location.Y > RegionsList[GZ.SplitList[CurrentSplitter].Uprectindex].PixelRectangleInPanel.Top && GZ.SplitList[CurrentSplitter].DownHeight != 0)
                        {
                            if (e.Location.Y < SvPanel.DisplayRectangle.Height - 15)
                            {
                                this.Cursor = System.Windows.Forms.Cursors.HSplit;
                                {

                                    GZ.SplitList[CurrentSplitter].EndMoovableYpixel = e.Location.Y;
                                    // The drag is refused while the pointer touches any other
                                    // splitter's rectangle, so one splitter cannot be pulled
                                    // across another.
                                    bool CanMoove = true;
                                    for (int i = 0; i < GZ.SplitList.Count; i++)
                                    {
                                        if (i != CurrentSplitter && GZ.SplitList[i] != null)
                                        {
                                            if (GZ.SplitList[i].SplitRect.IntersectsWith(new Rectangle(e.Location, new Size(1, 1))))
                                            {
                                                CanMoove = false;
                                            }
                                        }
                                    }

                                    if (CanMoove)
                                    {
                                        // MooveDst is positive when the splitter is dragged up.
                                        // Example: start at Y 200 and pointer at 180 give 20. With
                                        // UpHeight and DownHeight of 100 and a panel height of
                                        // 500, the upper share becomes (100+15-20)/500 = 0.19 and
                                        // the lower share (100+15+20)/500 = 0.27. The two shares
                                        // always keep the same sum, here 0.46.
                                        double MooveDst = GZ.SplitList[CurrentSplitter].StartMoovableYpixel - e.Location.Y;
                                        RegionsList[GZ.SplitList[CurrentSplitter].Uprectindex].ProcentOfHeight = (float)(GZ.SplitList[CurrentSplitter].UpHeight + 15 - MooveDst) / SvPanel.DisplayRectangle.Height;
                                        RegionsList[GZ.SplitList[CurrentSplitter].Downrectindex].ProcentOfHeight = (float)(GZ.SplitList[CurrentSplitter].DownHeight + 15 + MooveDst) / SvPanel.DisplayRectangle.Height;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Counters are recalculated on every move. The vector diagram is refreshed only while
            // it is visible and at least one marker exists.
            CalcAndShowCaunters(e.X, ind);
            if (gd.VDf.Visible == true && Markers.MarksList.Count > 0)
            {
                gd.VDf.RefreshDiagramm();
            }

            bool changed = false;
            // A single marker being dragged takes priority. Setting changed stops a paired marker
            // from also moving during the same event. The marker's data X then becomes
            // CurrentCursorTime.
            if (Markers.MovableInd != -1)
            {
                Markers.FIndIndexOfCurrentRectangle(RegionsList, e.Location);
                Markers.ChangeRectangeLocation(RegionsList, e.Location);
                
                changed = true;
                
              
                CurrentCursorTime = Markers.MarksList[Markers.MovableInd].PointsCoord.X; 
            }
            ///паные маркеры
            if (Markers.MovablePartnersInd != -1 && Markers.MovablePartnersJnd != -1 && !changed)
            {
                Markers.FIndIndexOfCurrentRectangle(RegionsList, e.Location);
                Markers.ChangePartnersRectangeLocation(e.Location, Markers.MovablePartnersInd, Markers.MovablePartnersJnd, RegionsList);
            }
            // Moves the region by the pointer's shift since the last event, then stores the new
            // point so each event adds only its own step. Example: a stored point (10,10) and a
            // pointer at (15,12) shift the region by (5,2).
            if (GZ.StructOb.SetkaStructObject.MovingIndexRegion != -1)
            {
                var sr = RegionsList[GZ.StructOb.SetkaStructObject.MovingIndexRegion];
                if (sr.Mooving)
                {
                    sr.PixelRectangleInPanel.Location = new PointF(sr.PixelRectangleInPanel.X + (e.X - sr.StartMoovingpoint.X),
                        sr.PixelRectangleInPanel.Y + (e.Y - sr.StartMoovingpoint.Y));
                    sr.StartMoovingpoint = e.Location;
                }
            }

            // In bank mode the bank under the pointer is chosen on each move.
            if (GZ.graphika_data_type == GraphikDataType.Bank)
                Banks.ChooseIndexBank(RegionsList, (e.Location));

            // The loupe frame is tracked only on the first region, where the loupe menu item arms
            // it.
            if (RegionsList.Count > 0 && RegionsList.First().MouseLoopMoove )
            {
                RegionsList.First().EndLoopCoord = e.Location;
            }
            RefreshDrawPanel();

           
        }
        #endregion
        /// <summary>
        /// Hides the exit item, because that item closes the parent form and is not wanted when
        /// this control is hosted this way.
        /// </summary>
        public void SetWpfParameters()
        {
            выходToolStripMenuItem.Visible = false;
        }

        #region События меню


        /// <summary>
        /// Casts Parent to Form and closes it. If Parent is null or not a Form, the exception is
        /// swallowed and the click does nothing.
        /// </summary>
        private void выходToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                ((System.Windows.Forms.Form)this.Parent).Close();
            }
            catch
            { }
        }

        /// <summary>
        /// Writes a generated point list to data.xml, which is a relative path and so lands in the
        /// current directory, then loads that same file back.
        /// </summary>
        private void открытьXRIOToolStripMenuItem_Click(object sender, EventArgs e)
        {
            List<PointF> point_list = XMLstructure.TestPointsCreate(new PointF(0, 0), 25, 25);
            XMLstructure.CrateXml(point_list, "data.xml");
            XMLstructure.LoadXmlStrucuture("data.xml");
            
        }

        /// <summary>
        /// Only arms the loupe on the first region. SvPanel_MouseMove then follows the frame end
        /// while MouseLoopMoove is set.
        /// </summary>
        private void лупаToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (RegionsList.Count > 0)
            {
                RegionsList.First().canloop = true;
               
            }
        }
        private void добавитьТочкуToolStripMenuItem_Click(object sender, EventArgs e)
        {
            GZ.CanAddpoint = true;
        }
        private void OSC_select(object sender, EventArgs e)
        {
            GZ.graphika_data_type = GraphikDataType.OSC;
            
            RefreshDrawPanel();
        }
        #endregion
        private void SvPanel_MouseClick(object sender, MouseEventArgs e)
        {

        }

        private void toolStrip1_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            RefreshDrawPanel();
        }



        #region Графика Осциллограммы
        /// <summary>
        /// Switches to oscillogram mode with the bank and spectrum modes turned off, rebuilds the
        /// regions and redraws.
        /// </summary>
        private void ConfigurateBanks()
        {
            Banks.enabled = false;
            SpectrOb.enabled = false;
            GZ.osc_enabled = true;
            GZ.graphika_data_type = GraphikDataType.OSC;
            SetNRegions(true, true);
            RefreshDrawPanel();
        }

        #endregion

        private void банкToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// A new horizontal marker is created only when the search for uncompleted horizontal
        /// markers returns false. The new marker becomes the movable one, so the following mouse
        /// moves drag it, and ChangeRectangeLocation places it first.
        /// </summary>
        private void MarkerXClick(object sender, EventArgs e)
        {
            if (!Markers.SearchUncompletedMarkersAndDelThem(Markers.Marker.type.horiz))
            {

                Markers.Marker NewMarker = new Markers.Marker();
                NewMarker.tip = Markers.Marker.type.horiz;
                NewMarker.PointsCoord = new PointF(0, 10);
                Markers.MarksList.Add(NewMarker);
                Markers.MovableInd = Markers.MarksList.Count - 1;
                Markers.ChangeRectangeLocation(RegionsList, new PointF(0, 0));
            }
            RefreshDrawPanel();
        }

        /// <summary>
        /// Reuses the existing vector diagram form. If Show throws, for example once that form has
        /// been closed and disposed, a new form is built and shown.
        /// </summary>
        private void VektorDiagrammShow_Click(object sender, EventArgs e)
        {
            try
            {
                gd.VDf.Show();
            }
            catch
            {
                gd.VDf = new VektorDiagrammForm(gd);
                gd.VDf.Show();
            }
        }


        #region Спектры
        /// <summary>
        /// Returns the index of the first Signal-type series that has any point with a non-zero Y.
        /// If there is none it returns 0, which looks the same as a match at index 0. Example:
        /// series 0 is all zeros and series 1 has a non-zero point, so the result is 1.
        /// </summary>
        int FindInformSignal()
        {
            int InformSignalIndex = 0;
            for (int i = 0; i < GZ.StructOb.SignalsSeriesList.Count; i++)
            {
                if (GZ.StructOb.SignalsSeriesList[i].dattype == GraphikaZones.Structures.Series.DataType.Signal)
                {
                    bool firstpoint = false;
                    for (int j = 0; j < GZ.StructOb.SignalsSeriesList[i].AlRealPoints.Count; j++)
                    {
                        if (GZ.StructOb.SignalsSeriesList[i].AlRealPoints[j].Y != 0)
                        {
                            firstpoint = true;
                            break;
                        }
                    }
                    if (firstpoint)
                    {
                        InformSignalIndex = i;
                        break;
                    }
                }
            }
            return InformSignalIndex;
        }
        /// <summary>
        /// Toggles the spectrum parameter (pl[1]) and adds or removes the spectrum region to match.
        /// It then re-lays out the regions and redraws both the interface panel and the drawing
        /// panel.
        /// </summary>
        void ShowSpwctrRegion()
        {
            pl[1].Check = !pl[1].Check;
            if (pl[1].Check)
            {
                AddSpectrRegion();
            }
            else
            {
                DeleteSpectrRegion();
            }
            SetNRegions(false, false);
            RefreshDrawInterfacePanel();
            RefreshDrawPanel();
        }
        void AddSpectrRegion()
        {
            bool haveSpectrregion = false;
            // At most one spectrum region is added. The spectra are refilled even when the region
            // already exists.
            haveSpectrregion = RegionsList.Exists(a => a.RegionDataT == GraphikaZones.Structures.SetkaStructure.SetkaRegion.RegionDataType.Spect);
            if (!haveSpectrregion)
            {
                RegionsList.Add(new SetkaRegion(this));
                RegionsList.Last().RegionDataT = GraphikaZones.Structures.SetkaStructure.SetkaRegion.RegionDataType.Spect;
            }
            FillBySpectrSignals();
        }
        /// <summary>
        /// Recomputes harmonics only for series that have points, are of Signal type and have
        /// CanSpectrRecalc set. Each call clears that flag, so later calls skip the series until
        /// the flag is set again elsewhere.
        /// </summary>
        void FillBySpectrSignals()
        {
            for (int i = 0; i < GZ.StructOb.SignalsSeriesList.Count; i++)
            {
                if (GZ.StructOb.SignalsSeriesList[i].AlRealPoints.Count > 0)
                {
                    if (GZ.StructOb.SignalsSeriesList[i].dattype == Series.DataType.Signal && GZ.StructOb.SignalsSeriesList[i].CanSpectrRecalc)
                    {
                        GZ.StructOb.SignalsSeriesList[i].Garmonics.Clear();
                        var speOb = new Spectr.Spectre(GZ.StructOb.SignalsSeriesList[i].AlRealPoints);
                        // preload must run before transform; the harmonics are read only after
                        // both calls.
                        speOb.preload();
                        speOb.transform(gd);
                        for (int j = 0; j < speOb.harmonics.Count; j++)
                        {
                            GZ.StructOb.SignalsSeriesList[i].Garmonics.Add(new Spectr.FreqElement());
                            GZ.StructOb.SignalsSeriesList[i].Garmonics.Last().Ampl = speOb.harmonics[j].A;
                            GZ.StructOb.SignalsSeriesList[i].Garmonics.Last().Phas = speOb.harmonics[j].Phase;
                            GZ.StructOb.SignalsSeriesList[i].Garmonics.Last().Freq = speOb.harmonics[j].Frequency;
                        }
                        GZ.StructOb.SignalsSeriesList[i].CanSpectrRecalc = false;
                        if (GZ.StructOb.SignalsSeriesList[i].Garmonics.Count > 0)
                        {
                            // MainGar is the frequency of the largest-amplitude harmonic, rounded
                            // to 3 decimals. Because OrderBy keeps equal amplitudes in their
                            // original order, the last of them wins a tie. Example: 1.0 at 50 and
                            // 0.2 at 150 give 50.
                            GZ.StructOb.SignalsSeriesList[i].MainGar = Math.Round(GZ.StructOb.SignalsSeriesList[i].Garmonics.OrderBy(g => g.Ampl).Last().Freq, 3);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes the spectrum region or regions from RegionsList. Callers then call SetNRegions
        /// to re-lay out what remains.
        /// </summary>
        void DeleteSpectrRegion()
        {
            for (int i = 0; i < RegionsList.Count; i++)
            {
                if (RegionsList[i].RegionDataT == GraphikaZones.Structures.SetkaStructure.SetkaRegion.RegionDataType.Spect)
                {
                    RegionsList.RemoveAt(i);
                }
            }
        }
        #endregion

        private void спектрToolStripMenuItem_Click(object sender, EventArgs e)
        {
           
        }
        #region Web методы
        /// <summary>
        /// Starts two downloads on thread-pool threads and returns at once: one for FileName and
        /// one for "contsin". Nothing here waits for them or reads their results.
        /// </summary>
        public void LoadOneStream(string FileName)
        {
            MethodDelegateFile FTP_Methode = new MethodDelegateFile(FTP.DownloadFileFromFtp);
            FTP_Methode.BeginInvoke(FileName, null, null);
            MethodDelegateCont ConstMethodes = new MethodDelegateCont(FTP.DownloadFileFromFtp);
            ConstMethodes.BeginInvoke("contsin", null, null);
        }

        /// <summary>
        /// Logs every arriving file but converts it only in oscillogram mode. The conversion runs
        /// asynchronously with LoadPotokFile. On exactly the second received file LanPotokRecived
        /// is set to false, and StartSvOscil, StopSvOscil and form close reset the counter to 0.
        /// </summary>
        public void CallBackConvertFile(string FileName, byte[] BytesMas)
        {
            gd.ErrorsLog.Add("пришел файл " + FileName);
            if (GZ.graphika_data_type == GraphikDataType.OSC)
            {
                MethodDelegateFileComplete FTP_Methode_File_Conv = new MethodDelegateFileComplete(LoadPotokFile);
                FTP_Methode_File_Conv.BeginInvoke(FileName, gd, false, BytesMas, null, null);
                FirstCountRecieved++;
                if (FirstCountRecieved == 2)
                {
                    LanPotokRecived = false;
                }
            }
        }
        /// <summary>
        /// In oscillogram mode the contacts file name is prefixed with TempDirectoryT and loaded
        /// asynchronously. In other modes the data is ignored.
        /// </summary>
        public void CallBackConvertCont(string FileName, byte[] ByteMas)
        {
            if (GZ.graphika_data_type == GraphikDataType.OSC)
            {
                MethodDelegateSContact ContMethod = new MethodDelegateSContact(ContactsLoad);
                FileName = TempDirectoryT + FileName;
                ContMethod.BeginInvoke(FileName, ByteMas, null, null);
            }
        }

        #endregion

        #region Процедуры Осциллограммной графики

        private void CalcCoordDiapazonOfCurrentPotokus(int PotokId)
        {
            // The stream is taken from PotoksList by index and passed by ref to FindAmps.
            Potok.StructurePotok MainPotok = PotoksList[PotokId];
            Potok.FindAmps(ref MainPotok);
        }

        /// <summary>
        /// Marks the control closed and resets the receive counter and flag, the same reset that
        /// StartSvOscil and StopSvOscil do.
        /// </summary>
        private void f_MainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            this.Tag = "closed";
            FirstCountRecieved = 0;
            LanPotokRecived = false;
        }
        public void StartSvOscil()
        {
            FirstCountRecieved = 0;
            LanPotokRecived = false;
        }
        public void StopSvOscil()
        {
            FirstCountRecieved = 0;
            LanPotokRecived = false;
        }




        #endregion

        private void toolStripButton7_Click(object sender, EventArgs e)
        {
            // Same spectrum toggle that a click on the pl[1] parameter performs, except that
            // regions are re-laid out with SetNRegions(false, false).
            ShowSpwctrRegion();
        }


        private void добавитьПаруМаркеровToolStripMenuItem_Click(object sender, EventArgs e)
        {
            List<Markers.Marker> mkr = new List<Markers.Marker>();
            // Both markers of the pair start one third of the way across the current region's X
            // range. Example: a left edge of 0 and a width of 0.3 give 0.1. Their pixel position
            // is the panel centre.
            float CoordX = RegionsList[Markers.CurrentRectangleIndex].MaxMinCoordsInRegion.Location.X + RegionsList[Markers.CurrentRectangleIndex].MaxMinCoordsInRegion.Width / 3;
            mkr.Add(new Markers.Marker());
            mkr.Last().PointsCoord = new PointF(CoordX, 0);
            mkr.Last().PixelCoord = new PointF(Markers.panel.Width / 2, Markers.panel.Height / 2);
            mkr.Last().tip = Markers.Marker.type.parahoriz;
            mkr.Add(new Markers.Marker());
            mkr.Last().PointsCoord = new PointF(CoordX, 0);
            mkr.Last().PixelCoord = new PointF(Markers.panel.Width / 2, Markers.panel.Height / 2);
            mkr.Last().tip = Markers.Marker.type.parahoriz;
            Markers.ParaMarkers.Add(mkr);
              // The first marker of the new pair becomes the movable one, so the next mouse moves
              // drag it.
              Markers.MovablePartnersInd = Markers.ParaMarkers.Count - 1;
            Markers.MovablePartnersJnd = 0;
            RefreshDrawPanel();
        }
        /// <summary>
        /// Spectrum markers are placed like an ordinary pair, but the second is shifted by 0.1 so
        /// the two start apart. The spectr flag is what DelSpectrMarker looks for.
        /// </summary>
        void AddSpectrAreaMarkers()
        {
            List<Markers.Marker> mkr = new List<Markers.Marker>();
            float CoordX = RegionsList[Markers.CurrentRectangleIndex].MaxMinCoordsInRegion.Location.X + RegionsList[Markers.CurrentRectangleIndex].MaxMinCoordsInRegion.Width / 3;
            mkr.Add(new Markers.Marker());
            mkr.Last().PointsCoord = new PointF(CoordX, 0);
            mkr.Last().tip = Markers.Marker.type.parahoriz;
            mkr.Last().spectr = true;
            mkr.Add(new Markers.Marker());
            mkr.Last().PointsCoord = new PointF(CoordX + 0.1f,0);
            mkr.Last().tip = Markers.Marker.type.parahoriz;
            mkr.Last().spectr = true; 
            Markers.ParaMarkers.Add(mkr);
            Markers.MovablePartnersInd = Markers.ParaMarkers.Count - 1;
            Markers.MovablePartnersJnd = 0;
            RefreshDrawPanel();
        }

        /// <summary>
        /// Only the first marker of each pair is checked for the spectr flag.
        /// </summary>
        void DelSpectrMarker()
        {
            for (int i = 0; i < Markers.ParaMarkers.Count; i++)
            {
                if (Markers.ParaMarkers[i].First().spectr)
                {
                    Markers.ParaMarkers.RemoveAt(i);
                }
            }
            RefreshDrawPanel();
        }


        /// <summary>
        /// Adds a horizontal pair only when the search for uncompleted paired horizontal markers
        /// returns false.
        /// </summary>
        private void toolStripButton18_Click(object sender, EventArgs e)
        {
            if (!Markers.SearchUncompletedMarkersAndDelThem(Markers.Marker.type.parahoriz))
            {
                добавитьПаруМаркеровToolStripMenuItem_Click(null, null);
            }
        }




        /// <summary>
        /// Clears only the paired markers; single markers stay.
        /// </summary>
        private void очиститьПарныеМаркерыToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Markers.ParaMarkers.Clear();
            RefreshDrawPanel();
        }





        private void банкToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            GZ.graphika_data_type = GraphikDataType.Bank;
            RefreshDrawPanel();
        }

        private void спектрToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            GZ.graphika_data_type = GraphikDataType.Spektr;
            RefreshDrawPanel();
        }

        /// <summary>
        /// Vertical pair: CoordY is one third of the way up the current region's Y range. Only the
        /// second marker gets PointsCoord, at the region's left edge and CoordY; both get the panel
        /// centre as their pixel position.
        /// </summary>
        private void toolStripButton17_Click(object sender, EventArgs e)
        {
            if (!Markers.SearchUncompletedMarkersAndDelThem(Markers.Marker.type.paravert))
            {

                List<Markers.Marker> mkr = new List<Markers.Marker>();
                mkr.Add(new Markers.Marker());
                float CoordY = RegionsList[Markers.CurrentRectangleIndex].MaxMinCoordsInRegion.Location.Y + RegionsList[Markers.CurrentRectangleIndex].MaxMinCoordsInRegion.Height / 3;
                mkr.Last().PixelCoord = new PointF(Markers.panel.Width / 2, Markers.panel.Height / 2);
                mkr.Last().tip = Markers.Marker.type.paravert;
                mkr.Add(new Markers.Marker());
                mkr.Last().PointsCoord = new PointF(RegionsList[Markers.CurrentRectangleIndex].MaxMinCoordsInRegion.Left, CoordY);
                mkr.Last().PixelCoord = new PointF(Markers.panel.Width / 2, Markers.panel.Height / 2);
                mkr.Last().tip = Markers.Marker.type.paravert;
                Markers.ParaMarkers.Add(mkr);
                Markers.MovablePartnersInd = Markers.ParaMarkers.Count - 1;
                Markers.MovablePartnersJnd = 0;
            }
            RefreshDrawPanel();
        }


        /// <summary>
        /// Same flow as MarkerXClick, but for a vertical single marker.
        /// </summary>
        private void MarkerYClick(object sender, EventArgs e)
        {
            if (!Markers.SearchUncompletedMarkersAndDelThem(Markers.Marker.type.vert))
            {
                Markers.Marker NewMarker = new Markers.Marker();
                NewMarker.tip = Markers.Marker.type.vert;
                NewMarker.PointsCoord = new PointF(0, 10);
                Markers.MarksList.Add(NewMarker);
                Markers.MovableInd = Markers.MarksList.Count - 1;
                Markers.ChangeRectangeLocation(RegionsList, new PointF(0, 0));
            }
            RefreshDrawPanel();
        }

        private void очиститьОдиночныеМаркерыToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Markers.MarksList.Clear();
            RefreshDrawPanel();
        }



        /// <summary>
        /// Creates the points window on first use and reuses it later. If Show throws, for example
        /// after the window was closed and disposed, a new window is built before it is focused.
        /// </summary>
        private void данныеТочекToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (lpd == null)
            {
                lpd = new LookPointsData(PotoksList, GZ.StructOb);
            }
            try { lpd.Show(); }
            catch
            {

                lpd = new LookPointsData(PotoksList, GZ.StructOb);
                lpd.Show();
            }
            lpd.Focus();
            
        }

     
        /// <summary>
        /// выполняет для сигналов одинаковых потоков
        /// </summary>
        /// <param name="SerIndex"></param>
        private void OptimizeRegions(int SerIndex)
        {
            // Groups the visible series by their RectangleIndex. A region whose series are all
            // hidden still gets a key with an empty list.
            Dictionary<int, List<GraphikaZones.Structures.Series>> ds = new Dictionary<int, List<GraphikaZones.Structures.Series>>();
            for (int i = 0; i < GZ.StructOb.SignalsSeriesList.Count; i++)
            {
                var ser = GZ.StructOb.SignalsSeriesList[i];
                int mindex = ser.RectangleIndex;
                if (!ds.ContainsKey(mindex))
                {
                    ds.Add(mindex, new List<GraphikaZones.Structures.Series>());
                }
                if (ser.visible) ds[mindex].Add(ser);
            }

            foreach (var key in ds.Keys)
            {
                for (int j = 0; j < ds[key].Count; j++)
                {
                    // Acts only on a region whose single visible series is the series at SerIndex.
                    // That region takes the series' value range as its Y range, while its X width
                    // and position are copied from region 0 so the time axis stays aligned across
                    // regions.
                    if (ds[key].Count == 1 && ds[key][j] == GZ.StructOb.SignalsSeriesList[SerIndex])
                    {
                        RegionsList[key].ArchiveRectangle = ds[key][j].MaxMinSignal;
                        RegionsList[key].MaxMinCoordsInRegion = ds[key][j].MaxMinSignal;
                        RegionsList[key].MaxMinCoordsInRegion.Width = RegionsList[0].MaxMinCoordsInRegion.Width;
                        RegionsList[key].MaxMinCoordsInRegion.Location = new PointF(RegionsList[0].MaxMinCoordsInRegion.Location.X, RegionsList[key].MaxMinCoordsInRegion.Location.Y);
                    }
                }
            }
        }



        /// <summary>
        /// The signal is found from the PotokInterfaceCoord field. SignalId has the form
        /// "stream_signal"; for example "2_5" toggles signal 5 of stream 2. The method returns the
        /// stream index, or 0 when nothing was hit or an exception was logged.
        /// </summary>
        public int ChangeVisibleOfPressSignal(MouseEventArgs e, DbPanel panel, bool UpDownSignals = true, bool RightButton = false)
        {
            int PotokIndex = 0;
            try
            {
                if (UpDownSignals)
                {
                    FindSelectedPotok(PotokInterfaceCoord, true, RightButton);
                    if (RightButton == false)
                        FindPotokByButtonCoords(PotokInterfaceCoord, true);
                }

                string SignalId = FindSignalByClickOnInterfacePanel(PotokInterfaceCoord, UpDownSignals);
                if (SignalId != "")
                {
                    string[] IndexPotokFromString = SignalId.Split('_');

                    int CurPotokIndex = Convert.ToInt16(IndexPotokFromString[0]);
                    int CurSignalIndex = Convert.ToInt16(IndexPotokFromString[1]);
                    PotokIndex = CurPotokIndex;

                    // The new state is the opposite of the signal's current check state.
                    bool State = !ListVizualPotok[CurPotokIndex].CheckStateSignals[CurSignalIndex];
                    CHangeSomeSignalVIsibility(CurPotokIndex, CurSignalIndex, State, UpDownSignals);

                    SetNRegions(true, false);
                }
            }
            catch (Exception exep)
            {
                gd.ErrorsLog.Add(exep.ToString());
            }
         
            return PotokIndex;
        }

        /// <summary>
        /// Copies the state into the visual check list, into the stream's signal, and into every
        /// series with the same stream name and signal id, for both its visibility and its
        /// DeistvValVisible. Only the stream index is range-checked; a bad signal index throws and
        /// is logged.
        /// </summary>
        private void CHangeSomeSignalVIsibility (int PotokIndex, int SignlIndex,bool State,bool UpDownSignals = true)
        {
            try
            {
                int CurPotokIndex = PotokIndex;
                int CurSignalIndex = SignlIndex;

                if ((CurPotokIndex < ListVizualPotok.Count) && (CurPotokIndex < PotoksList.Count))
                {
                 var elem = ListVizualPotok[CurPotokIndex];
                    elem.CheckStateSignals[CurSignalIndex] = State;

                    PotoksList[CurPotokIndex].Signals[CurSignalIndex].visible = ListVizualPotok[CurPotokIndex].CheckStateSignals[CurSignalIndex];

                    for (int i = 0; i < GZ.StructOb.SignalsSeriesList.Count; i++)
                    {
                        if (GZ.StructOb.SignalsSeriesList[i].PotokName == PotoksList[CurPotokIndex].PotokName
                            && GZ.StructOb.SignalsSeriesList[i].SIgnalsIdInPotok == CurSignalIndex)
                        {
                            GZ.StructOb.SignalsSeriesList[i].visible = PotoksList[CurPotokIndex].Signals[CurSignalIndex].visible;
                            GZ.StructOb.SignalsSeriesList[i].DeistvValVisible = PotoksList[CurPotokIndex].Signals[CurSignalIndex].visible;
                        }
                    }
                }
            }
            catch (Exception exep)
            {
                gd.ErrorsLog.Add(exep.ToString());
            }
        }

        private void PotokInterfacePanel_MouseClick(object sender, MouseEventArgs e)
        {

            // Reacts only to a single left click. The signal toggle, the parameter check and the
            // signals scroll all see the same click.
            if (e.Clicks == 1 && e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                ChangeVisibleOfPressSignal(e, PotokInterfacePanel);

                ChangeCheckOfParameter(e);

                if (GI != null && e.Button == System.Windows.Forms.MouseButtons.Left)
                {
                    InterfaceScrollMooving(e.Location, PotokInterfacePanel, GI.SignalsScroll);
                }
            }
        }

        /// <summary>
        /// Hit-tests every parameter box. pl[1] adds or removes the spectrum region. pl[0] refills
        /// the spectra and then adds or removes the DeistvValues.
        /// </summary>
        private void ChangeCheckOfParameter(System.Windows.Forms.MouseEventArgs e)
        {
            for (int i = 0; i < pl.Count; i++)
            {
                if (pl[i].ve.BigRect.IntersectsWith(new Rectangle(e.Location, new Size(1, 1))))
                {//место смены чек в типичном представлении
                    pl[i].Check = !pl[i].Check;
                    if (i == 1)
                    {
                        if (pl[1].Check)
                        {
                            AddSpectrRegion();
                        }
                        else
                        {
                            DeleteSpectrRegion();
                        }
                        SetNRegions(true, true);
                    }
                    if (i == 0)
                    {
                        FillBySpectrSignals();
                        if (pl[0].Check)
                        {
                            AddDeistvValues(ref GZ.StructOb.SignalsSeriesList);
                        }
                        else
                        {
                            DelDeistvValues(ref GZ.StructOb.SignalsSeriesList);
                        }
                        SetNRegions(true, false);
                    }
                    // After any parameter change, the visual panel of every signal-type stream is
                    // rebuilt before both panels are redrawn.
                    for (int j = 0; j < PotoksList.Count; j++)
                    {
                        if (PotoksList[j].PotokusTypus == Potok.StructurePotok.PotokType.signal)
                        {
                            CreateVizualPanelFromDrawData(j, Potok.StructurePotok.PotokType.signal);
                        }
                        

                    }
                    RefreshDrawInterfacePanel();
                    RefreshDrawPanel();
                }
            }
        }

        /// <summary>
        /// Applies the ZoomRavnoX action and then rebuilds the regions.
        /// </summary>
        private void ravno_Click(object sender, EventArgs e)
        {
            ZoomRavnoX_Click(null, null);
            SetNRegions(true, true);

        }

        /// <summary>
        /// Clears both single and paired markers.
        /// </summary>
        private void очиститьВсеМаркерыToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Markers.MarksList.Clear();
            Markers.ParaMarkers.Clear();
            RefreshDrawPanel();
        }

    

        private void сигналToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Loads banks only when the dialog is confirmed and the file name is not empty.
        /// </summary>
        private void загрузитьБанкToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (openFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                if (openFileDialog1.FileName.Length > 0)
                {
                    LoadBanksFromXmlByFileName(openFileDialog1.FileName);
                }
            }
            // If the spectrum parameter is on, the spectrum region is removed and added again,
            // which also moves it to the end of RegionsList and reruns FillBySpectrSignals. This
            // happens even when the dialog was cancelled.
            if (pl[1].Check)
            {
                DeleteSpectrRegion();
                AddSpectrRegion();
            }
            RefreshDrawPanel();
        }


      




    }
}
