/*
 * Handles the stream (Potok) interface panel and contact data of the oscillogram control. Mouse
 * positions are hit-tested against per-stream rectangles in ListVizualPotok to toggle visibility,
 * highlight signals, show a type label and move a drawn scrollbar. Contact data read from a
 * binary/text file or from XML is turned into ListDoublePoints entries and passed through
 * ContsObrabotka, which builds or refreshes a contact stream in PotoksList and its matching
 * ListVizualPotok entry. ListVizualPotok and PotoksList are read in parallel by index, and series
 * in GZ.StructOb.SignalsSeriesList are tied back to streams by PotokId, PotokName and
 * SIgnalsIdInPotok. Further methods insert or delete signal points by time and add or remove
 * DeistvValue signals and series.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using System.Xml.Linq;
using ComtradeLib;
using VectorControl;


namespace DiagramsOscilograms
{
    public partial class OSC_Form : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Sets the vertical scroll value from where the lowest non-Spect region ends, taken as a
        /// percentage of SvPanel.Bottom, then shows the scrollbar only when vScroll.Maximum exceeds
        /// 100.
        /// </summary>
        private void SetverticallScroll()
        {
            if (RegionsList != null && RegionsList.Count > 0 && RegionsList[0] != null && RegionsList.Last().PixelRectangleInPanel.Bottom != 0)
            {
                // Percent of the panel height reached by the last non-Spect region plus a 45 px
                // margin. For example, a data bottom of 855 on a panel whose Bottom is 600 gives
                // 100 * 900 / 600 = 150. The float division happens before the int cast, so the
                // fraction is dropped only at the end.
                int vv = (int)((100f) * Math.Abs((((from a in RegionsList
                                                    where a.RegionDataT != GraphikaZones.Structures.SetkaStructure.SetkaRegion.RegionDataType.Spect
                                                    select a).Last().PixelDataRectangle.Bottom + 45)) / SvPanel.Bottom));

                ChangeScrollValueM(this.vScroll, vv, true, true);

            }
            // Runs on every path, after the optional call above, passing the value 0 with the last
            // flag false.
            ChangeScrollValueM(this.vScroll, 0, true, false);
            // 100 is the value the percentage above takes when the content ends exactly at the
            // panel bottom.
            if (this.vScroll.Maximum > 100)
            {
                ChangeScrollVis(true, this.vScroll);
            }
            else
            {
                ChangeScrollVis(false, this.vScroll);
                // With the scrollbar hidden, the shared top offset of all regions is reset, so no
                // region stays shifted by a scroll position the user can no longer change.
                GZ.TopAllRegions = 0;
            }
        }

        /// <summary>
        /// Flips EachOutEach and rebuilds the regions so the new layout takes effect at once.
        /// </summary>
        private void toolStripButton8_Click(object sender, EventArgs e)
        {
            this.EachOutEach = !this.EachOutEach;
            SetNRegions(true, true, false);
        }

        /// <summary>
        /// Hit-tests a click against each stream's ShortP header. A left click with change set
        /// toggles that stream and every series whose PotokId equals its index; a right click or
        /// change false only selects. SelectedInterfacePotok ends as the last stream hit, or -1 if
        /// none, and both panels are repainted in every case.
        /// </summary>
        private void FindSelectedPotok(PointF PixelEnter, bool change = true, bool RightButton = false)
        {
            SelectedInterfacePotok = -1;
            for (int k = 0; k < ListVizualPotok.Count; k++)
            {

                // A 1x1 rectangle at the truncated cursor position turns the intersection test
                // into a point-in-rectangle test.
                if (ListVizualPotok[k].ShortP.IntersectsWith(new Rectangle(new Point((int)PixelEnter.X, (int)PixelEnter.Y), new Size(1, 1))))
                {
                    if (!RightButton)
                    {
                        if (change)
                        {
                            ListVizualPotok[k].visible = !ListVizualPotok[k].visible;


                            // Series are matched by a PotokId equal to the stream's index in
                            // ListVizualPotok, so the two numberings must stay aligned.
                            for (int k1 = 0; k1 < GZ.StructOb.SignalsSeriesList.Count; k1++)
                            {
                                if (GZ.StructOb.SignalsSeriesList[k1].PotokId == k)
                                {
                                    GZ.StructOb.SignalsSeriesList[k1].visible = ListVizualPotok[k].visible;
                                }
                            }

                            ContactsPanel.Refresh();
                        }
                    }
                    SelectedInterfacePotok = k;
                }
            }

            PotokInterfacePanel.Refresh();

            RefreshDrawPanel();
        }

        /// <summary>
        /// Shows a hover label naming the type of the stream under the cursor. The Refresh first
        /// erases any label drawn on the previous move, because the label is painted straight onto
        /// the panel through CreateGraphics and is wiped by the next repaint.
        /// </summary>
        private void FindMoovablePotok(PointF PixelEnter)
        {
            PotokInterfacePanel.Refresh();

            for (int i = 0; i < ListVizualPotok.Count; i++)
            {
                if (ListVizualPotok[i].ShortP.IntersectsWith(new Rectangle(new Point((int)PixelEnter.X, (int)PixelEnter.Y), new Size(1, 1))))
                {
                    string ShowPotokType = "Дискретные входы/выходы";
                    // PotoksList is indexed in parallel with ListVizualPotok; any stream type
                    // other than signal is labelled as discrete inputs/outputs.
                    if (PotoksList[i].PotokusTypus == Potok.StructurePotok.PotokType.signal)
                        ShowPotokType = "Токи/Напряжения";
                    // The label starts 10 px right of the cursor, and its box is sized to the
                    // measured text so the background covers it.
                    PointF point = new PointF(PixelEnter.X + 10, PixelEnter.Y);
                    Graphics gr = PotokInterfacePanel.CreateGraphics();
                    Font fn = new Font("TimesNewRoman", 8, FontStyle.Italic);
                    RectangleF rect = new RectangleF(point, GlobalData.String2Pixels(ShowPotokType, fn, gr));

                    gr.FillRectangle(new SolidBrush(Color.LightBlue), rect);
                    gr.DrawString(ShowPotokType, fn, new SolidBrush(Color.Black), point);

                }
            }
        }

        /// <summary>
        /// Returns the "stream_signal" indices of the visible signal rectangle that contains the
        /// point, or an empty string when none does. UpDownSignals true searches only signal-type
        /// streams, false only contact streams; if rectangles overlap, the last match in list order
        /// wins.
        /// </summary>
        private string FindSignalByClickOnInterfacePanel(Point pointclick, bool UpDownSignals)
        {
            string pot_Signal_id = "";

            for (int i = 0; i < ListVizualPotok.Count; i++)
            {
                // Guards against ListVizualPotok holding more entries than PotoksList.
                if (i < PotoksList.Count)
                    if ((PotoksList[i].PotokusTypus == Potok.StructurePotok.PotokType.signal && UpDownSignals != false) || (PotoksList[i].PotokusTypus == Potok.StructurePotok.PotokType.contact && UpDownSignals == false))
                    {
                        for (int k = 0; k < ListVizualPotok[i].SignalsRectangles.Count; k++)
                        {
                            // Containment of a zero-size rectangle works as a point test that
                            // includes the right and bottom edges.
                            if (ListVizualPotok[i].visible)
                                if (ListVizualPotok[i].SignalsRectangles[k].Contains(new Rectangle(pointclick, new Size(0, 0))))
                                {
                                    // For example, stream 2 and signal 5 give "2_5", which
                                    // DrawVizualSignalIfMouseOn splits on '_' to index the lists
                                    // again.
                                    pot_Signal_id = i.ToString() + "_" + k.ToString();
                                }
                        }
                    }
            }
            return pot_Signal_id;
        }


        /// <summary>
        /// Order matters here: the coordinate is stored, hover colours and the type label are
        /// drawn, and only then is the scrollbar thumb handled.
        /// </summary>
        private void PotokInterfacePanel_MouseMove(object sender, MouseEventArgs e)
        {
            PotokInterfaceCoord = e.Location;
            DrawVizualSignalIfMouseOn(e.Location, true);
            FindMoovablePotok(e.Location);

            // The thumb is deactivated on every move, so in the drag call below the already-active
            // condition never holds. A left-button drag therefore moves the thumb only while the
            // cursor is inside the track.
            if (GI != null)
                GI.SignalsScroll.polzunok.PolzunokActive = false;

            if (e.Button == MouseButtons.Left && GI != null)
            {
                InterfaceScrollMooving(e.Location, PotokInterfacePanel, GI.SignalsScroll);
            }
        }

        /// <summary>
        /// Stores a new time range for the zones and repaints SvPanel.
        /// </summary>
        public void RangeTimeChanged(List<double> RangeList)
        {
            // Lists with fewer than two values are ignored and the previous range stays in place,
            // but the repaint still happens. Because the values are copied, later changes to the
            // caller's list do not reach GZ.RangeList.
            if (RangeList != null && RangeList.Count > 1)
            {
                double[] arr = new double[RangeList.Count];
                RangeList.CopyTo(arr);
                this.GZ.RangeList = arr.ToList<double>();
            }
            // Calls from a non-UI thread are posted to the panel's thread with BeginInvoke, which
            // returns without waiting for the repaint.
            if (SvPanel.InvokeRequired)
            {
                SvPanel.BeginInvoke(refreshob);
            }
            else
            {
                SvPanel.Refresh();
            }
        }

        /// <summary>
        /// Drag handling: maps the cursor's Y inside the track to a ScrollValue between 0 and 1.
        /// </summary>
        private void InterfaceScrollMooving(PointF EnterPoint, DbPanel panel, GraphicsInterface.ScrollLine scrollitem)
        {
            if (new RectangleF(EnterPoint, new SizeF(1, 1)).IntersectsWith(scrollitem.ScrollOnPanelLocation) | scrollitem.polzunok.PolzunokActive)
            {
                scrollitem.polzunok.PolzunokActive = true;
                // rb is the farthest offset from the track top that the thumb's top can reach.
                float rb = scrollitem.ScrollOnPanelLocation.Bottom - scrollitem.polzunok.PolzunokOnPanelLOcation.Height - scrollitem.ScrollOnPanelLocation.Top;
                // A cursor above the panel is clamped to 0; the offset below is clamped again
                // because the track may start lower.
                if (EnterPoint.Y < 0)
                    EnterPoint.Y = 0;
                double curval = EnterPoint.Y - scrollitem.ScrollOnPanelLocation.Top;
                if (curval < 0)
                    curval = 0;
                // For example, track Top 100, Bottom 400 and thumb height 50 give rb 250; Y 225
                // gives 125 / 250 = 0.5, and Y 350 or more gives 1. If rb is 0 or negative, every
                // offset is at least rb, so the value becomes 1 and no division by zero occurs.
                scrollitem.ScrollValue = (curval >= rb) ? 1 : curval / rb;

            }
        }

        /// <summary>
        /// Click handling with arrow buttons. Each arrow hit steps ScrollValue by 0.1, clamped to 0
        /// at the top and to MaxScrollValue at the bottom, and a hit on the track jumps the thumb
        /// to the cursor. The checks are independent, so a point in overlapping areas applies each
        /// of them.
        /// </summary>
        private void InterfaceScrollMooving(PointF EnterPoint, RectangleF rect, GraphicsInterface.ScrollLine scrollitem)
        {
            if (new RectangleF(EnterPoint, new SizeF(1, 1)).IntersectsWith(scrollitem.UpStrelka))
            {
                scrollitem.ScrollValue -= 0.1;
                if (scrollitem.ScrollValue < 0)
                    scrollitem.ScrollValue = 0;
                scrollitem.StrelkaColor = Color.RoyalBlue;

            }
            if (new RectangleF(EnterPoint, new SizeF(1, 1)).IntersectsWith(scrollitem.DownStrelka))
            {
                scrollitem.ScrollValue += 0.1;
                scrollitem.ScrollValue = Math.Min(scrollitem.ScrollValue, scrollitem.MaxScrollValue);
                scrollitem.StrelkaColor = Color.RoyalBlue;

            }

            if (new RectangleF(EnterPoint, new SizeF(1, 1)).IntersectsWith(scrollitem.ScrollOnPanelLocation))
            {
                scrollitem.polzunok.PolzunokActive = true;
                // Here rb is an absolute Y rather than a travel length: the cursor is clamped to
                // it and the track Top is subtracted afterwards. For example, Top 100, Bottom 400
                // and thumb 50 give rb 350; Y 225 yields 125 / (350 - 100) = 0.5, the same as the
                // drag overload.
                float rb = scrollitem.ScrollOnPanelLocation.Bottom - scrollitem.polzunok.PolzunokOnPanelLOcation.Height;
                if (EnterPoint.Y < 0)
                    EnterPoint.Y = 0;
                double curval = EnterPoint.Y;
                if (curval > rb)
                    curval = rb;
                double curval2 = curval - scrollitem.ScrollOnPanelLocation.Top;
                if (curval2 < 0)
                    curval2 = 0;
                // A point at or above the track top gives 0, and the rb check keeps the
                // denominator nonzero.
                if (curval2 == 0)
                {
                    scrollitem.ScrollValue = 0;
                }
                else if (rb != scrollitem.ScrollOnPanelLocation.Top)
                    scrollitem.ScrollValue = curval2 / (rb - scrollitem.ScrollOnPanelLocation.Top);
                else scrollitem.ScrollValue = 0;


            }
        }

        /// <summary>
        /// Paints the button of the stream under the point LightBlue and every other button
        /// WhiteSmoke; with click set it also toggles that stream's ParametersShow. Several streams
        /// can be hit if their buttons overlap.
        /// </summary>
        public void FindPotokByButtonCoords(Point pointmoove, bool click = false)
        {
            for (int i = 0; i < ListVizualPotok.Count; i++)
            {
                // Intersecting with a zero-size rectangle needs the point strictly inside, so a
                // point on any edge of a button is not a hit.
                if (ListVizualPotok[i].ButtonRectangle.IntersectsWith(new Rectangle(pointmoove.X, pointmoove.Y, 0, 0)))
                {
                    ListVizualPotok[i].ButtonColor = Color.LightBlue;

                    if (click)
                    {
                        ListVizualPotok[i].ParametersShow = !ListVizualPotok[i].ParametersShow;
                    }
                }
                else
                {
                    ListVizualPotok[i].ButtonColor = Color.WhiteSmoke;
                }
            }
        }

        /// <summary>
        /// Hover highlight: every signal colour is first restored to full opacity, then the one
        /// signal under the point, if any, is drawn with alpha 66. Button hover colours are updated
        /// first through FindPotokByButtonCoords.
        /// </summary>
        private void DrawVizualSignalIfMouseOn(Point pointmoove, bool UpDown)
        {
            FindPotokByButtonCoords(pointmoove);
            string select_signal = FindSignalByClickOnInterfacePanel(pointmoove, UpDown);


            // Only the colour reset runs under the lock on ListVizualPotok; the highlight below
            // writes without it.
            lock (ListVizualPotok)
            {
                for (int i = 0; i < ListVizualPotok.Count; i++)
                {
                    for (int k = 0; k < ListVizualPotok[i].ListColorsSignals.Count; k++)
                    {
                        // Streams with no check states are skipped, so their colours keep whatever
                        // alpha they had.
                        if (ListVizualPotok[i].CheckStateSignals.Count != 0)
                            ListVizualPotok[i].ListColorsSignals[k] = Color.FromArgb(255, ListVizualPotok[i].ListColorsSignals[k]);
                    }
                }//обнуление цвета
            }
            if (select_signal != "")
            {
                try
                {
                    string[] pot_sn = select_signal.Split('_');

                    // Convert.ToInt16 throws for indices above 32767, and a bad index throws on
                    // the list access. The empty catch drops any such failure and leaves every
                    // signal unhighlighted.
                    int pot = Convert.ToInt16(pot_sn[0]);
                    int sn = Convert.ToInt16(pot_sn[1]);
                    var v = ListVizualPotok[pot];
                    // Only signal and contact types are highlighted, and only when the index
                    // exists in the colour list.
                    if (PotoksList[pot].Signals[sn].SignalType == Potok.StructurePotok.Signal.type.signal || PotoksList[pot].Signals[sn].SignalType == Potok.StructurePotok.Signal.type.contact)
                        if (sn < ListVizualPotok[pot].ListColorsSignals.Count)

                        ListVizualPotok[pot].ListColorsSignals[sn] = Color.FromArgb(66, v.ListColorsSignals[sn]);
                }
                catch
                {

                }
            }

            PotokInterfacePanel.Refresh();
        }
        private void остановитьСинхронизациюToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        private void синхронизироватьДанныеToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        private void PotokInterfacePanel_MouseLeave(object sender, EventArgs e)
        {
            // Reuses the hover routine with (0,0) so that, unless a rectangle covers that corner,
            // leaving the panel clears the highlight and the button colours.
            DrawVizualSignalIfMouseOn(new Point(0, 0), true);
        }

        #region События верхнего меню
        private void загрузитьПоследнийФайлToolStripMenuItem_Click(object sender, EventArgs e)
        {
            LastFileX.LoadLastFile();
        }

        private void настройкиToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Binary/text entry point: parses the file or byte array into contacts, then merges them
        /// into the contact stream with txt set.
        /// </summary>
        private void ContactsLoad(string FileName, byte[] ByteMas)
        {
            List<Contacts.GooseContactsForPredVersion.ListDoublePoints> ContsListDone = GetContsFromBinaryTxt(FileName, ByteMas);
            ContsObrabotka(ref ContsListDone, true, "");
        }

        /// <summary>
        /// Parses contacts with GooseContactsForPredVersion, names them by position, sets their
        /// CurType from the file name, and reorders input files that hold 66 contacts.
        /// </summary>
        private List<Contacts.GooseContactsForPredVersion.ListDoublePoints> GetContsFromBinaryTxt(string FileName, byte[] ByteMas)
        {
            List<Contacts.GooseContactsForPredVersion.ListDoublePoints> CList = new List<Contacts.GooseContactsForPredVersion.ListDoublePoints>();

            Contacts.GooseContactsForPredVersion ContsClass = new Contacts.GooseContactsForPredVersion();
            ContsClass.inFileName = FileName;                                   //имя входного файла

            ContsClass.BinaryTxtTransform(ref CList, gd, ByteMas);

            // The default type "1" is also used when the name contains neither marker.
            string thisCurType = "1";
            // Only the file name is tested, not the folders above it.
            string shortName = System.IO.Path.GetFileName(FileName).ToLower();
            // This is a substring test checked before "out", so a name containing both, or "in"
            // inside another word, gives type "0".
            if (shortName.Contains("in"))
                thisCurType = "0";
            else
            if (shortName.Contains("out"))
                thisCurType = "1";

            for (int j = 0; j < CList.Count; j++)
            {
                // Every contact gets the Вх suffix whatever its type; for example, index 0 becomes
                // "1Вх".
                CList[j].ContName = (j + 1).ToString() + "Вх";

                // The first 64 contacts keep the plain type and later ones get "virtual" appended,
                // for example "0virtual". ContsObrabotka reads only the first character, so these
                // still count as type 0 or 1 there.
                if (j < 64)
                    CList[j].CurType = thisCurType;
                else
                    CList[j].CurType = thisCurType + "virtual";
            }
            // For an input file of exactly 66 contacts, the two after the first 64 move to the
            // front. InsertRange copies items 64 and 65 to positions 0 and 1, shifting the
            // originals to 66 and 67, which RemoveRange then drops. The final order is 64, 65,
            // 0..63, and the names assigned above travel with the items, so the list starts with
            // "65Вх" and "66Вх".
            if (shortName.Contains("in"))
            {
                if (CList.Count == 66)
                {
                    CList.InsertRange(0, CList.GetRange(64, 2));
                    CList.RemoveRange(66, 2);
                }
            }
            return CList;
        }

        /// <summary>
        /// Turns a contact list into the contact stream "contin" or "contout" and its interface
        /// entry. Existing Signal objects are updated in place when their count matches the input;
        /// otherwise the list is cleared and rebuilt. The stream's earlier check states are kept
        /// for surviving indices, and the three panels are repainted at the end.
        /// </summary>
        private void ContsObrabotka(ref List<Contacts.GooseContactsForPredVersion.ListDoublePoints> cl, bool txt = false, string FileName = "")
        {

            if (this.PotoksList == null)
            {
                this.PotoksList = new List<Potok.StructurePotok>();
            }

            string CType = "in";
            if (cl != null && cl.Count > 0)
            {
                // The stream direction comes only from the first character of the first contact's
                // CurType: '0' gives in, '1' gives out, and anything else keeps in. A mixed list
                // therefore goes into one stream.
                string curtype = cl.First().CurType.First().ToString();
                if (curtype == "0")
                    CType = "in";
                else if (curtype == "1")
                    CType = "out";

            }

            Potok.StructurePotok potok = new Potok.StructurePotok();
            potok.PotokName = "cont" + CType;
            potok.PotokusTypus = Potok.StructurePotok.PotokType.contact;

            // AddRefreshPotok puts the stream into PotoksList, and FindPotokIndex gives its
            // position. Only one interface entry is added, which is enough when the stream is new
            // and appended at the end.
            Potok.AddRefreshPotok(potok, this.PotoksList);

            int pid = Potok.FindPotokIndex(potok, this.PotoksList);
            if (ListVizualPotok.Count <= pid)
            {
                ListVizualPotok.Add(new GraphicsInterface.InterfacePotok());
            }


            List<Potok.StructurePotok.Signal> SigList = PotoksList[pid].Signals;
            bool ContsObrashSuccess = true;
            // With equal counts, the old Signal objects are reused by index rather than replaced.
            if (SigList.Count == cl.Count)
            {
                ContsObrashSuccess = false;
            }

            if (ContsObrashSuccess)
                SigList.Clear();




            int ContsCounter = 0;

            if (pid != -1)
            {
                for (int i = 0; i < cl.Count; i++)
                {
                    // istrue records whether the contact ever reaches 1; it later sets OptToShow.
                    bool istrue = false;

                    for (int j = 0; j < cl[i].DPL.Count; j++)
                    {
                        if (cl[i].DPL[j].y == 1)
                            istrue = true;
                    }

                    Potok.StructurePotok.Signal sig = new Potok.StructurePotok.Signal(Potok.StructurePotok.Signal.type.contact);//мгновенные контакты на графике

                    if (ContsObrashSuccess)
                    {
                        SigList.Add(sig);
                    }
                    else
                        sig = SigList[i];

                    sig.signalname = "cont" + (cl[i].ContName).ToString();

                    sig.InOutCont = cl[i].CurType;

                    sig.RealPoints.Clear();
                    for (int j = 0; j < cl[i].DPL.Count; j++)
                    {
                        // Times are made relative to gd.ContactsTimeStart; for example, x 1.25
                        // with a start of 1.0 becomes 0.25.
                        sig.RealPoints.Add(new PointF((float)(cl[i].DPL[j].x - gd.ContactsTimeStart), (float)cl[i].DPL[j].y));
                    }

                    // The shifted points are then reshaped in place by ContactToImpulsView, which
                    // receives the list by ref.
                    Contacts.GooseContactsForPredVersion.ContactToImpulsView(ref sig.RealPoints);

                    // OptRealPoints is given the same list object, so later changes to one show in
                    // the other.
                    sig.OptRealPoints = sig.RealPoints;
                    sig.OptToShow = istrue;

                    ContsCounter++;
                }
                GZ.VerifContCount = ContsCounter;

                // z defaults to the series count, meaning no series of this stream exists yet;
                // otherwise it is the first series whose PotokName matches.
                var z = GZ.StructOb.SignalsSeriesList.Count;
                for (int i = 0; i < GZ.StructOb.SignalsSeriesList.Count; i++)
                {
                    if (GZ.StructOb.SignalsSeriesList[i].PotokName == potok.PotokName)
                    {
                        z = i;
                        break;
                    }
                }

                CopySignalsFromPotokToPanel(z, pid);

                bool[] arr = new bool[ListVizualPotok[pid].CheckStateSignals.Count];
                ListVizualPotok[pid].CheckStateSignals.CopyTo(arr, 0);
                // Check states beyond the new contact count are dropped; the surviving ones keep
                // their previous values.
                if (ContsCounter < ListVizualPotok[pid].CheckStateSignals.Count)
                {
                    ListVizualPotok[pid].CheckStateSignals.RemoveRange(ContsCounter, ListVizualPotok[pid].CheckStateSignals.Count - ContsCounter);

                }

                // New indices get a checked state, an empty rectangle and a blue colour, which
                // keeps the three per-signal lists the same length.
                for (int jj = 0; jj < ContsCounter; jj++)
                {
                    if (pid < ListVizualPotok.Count)
                        if (ListVizualPotok[pid].CheckStateSignals.Count <= jj)
                        {
                            ListVizualPotok[pid].CheckStateSignals.Add(true);
                            ListVizualPotok[pid].SignalsRectangles.Add(new Rectangle());
                            ListVizualPotok[pid].ListColorsSignals.Add(Color.Blue);
                        }

                    // The stored check state is reapplied to each contact, so a reloaded contact
                    // stays hidden if it was unchecked before.
                    CHangeSomeSignalVIsibility(pid, jj, ListVizualPotok[pid].CheckStateSignals[jj], false);
                }
            }

            RefreshDrawInterfaceContactsPanel();

            RefreshDrawPanel();

            RefreshDrawInterfacePanel();

        }

        /// <summary>
        /// XML entry point: XMLtoContacts returns groups of contacts, which are flattened into one
        /// list in group order.
        /// </summary>
        private void ContactsLoad(XElement events, GlobalData gd)
        {
            List<Contacts.GooseContactsForPredVersion.ListDoublePoints> ContsListDone = new List<Contacts.GooseContactsForPredVersion.ListDoublePoints>();
            List<List<ContactsGraphika.Structure>> CList = XMLstructure.XMLtoContacts(events, gd);

            for (int i = 0; i < CList.Count; i++)
            {
                for (int j = 0; j < CList[i].Count; j++)
                {
                    ContsListDone.Add(new Contacts.GooseContactsForPredVersion.ListDoublePoints());
                    // Numbering restarts in each group. Type "0" gets the Вх suffix and any other
                    // type gets Вых; for example, the third contact of an output group becomes
                    // "3Вых".
                    ContsListDone.Last().ContName = (j + 1).ToString() + (CList[i][j].InOutConts == "0" ? "Вх" : "Вых");
                    ContsListDone.Last().CurType = CList[i][j].InOutConts;
                    for (int i1 = 0; i1 < CList[i][j].PointsList.Count; i1++)
                    {
                        ContsListDone.Last().DPL.Add(new Contacts.GooseContactsForPredVersion.DoublePoint(CList[i][j].PointsList[i1].X, CList[i][j].PointsList[i1].Y));
                    }
                }
            }

            // The time offset applied inside ContsObrabotka uses the control's gd field, not the
            // gd parameter passed here.
            ContsObrabotka(ref ContsListDone);
        }

        /// <summary>
        /// With null bytes, the parser is given only the chosen file name. Regions are rebuilt only
        /// after a file is chosen, while the interface panel repaints either way.
        /// </summary>
        private void загрузитьGOOSEКонтактыToolStripMenuItem_Click(object sender, EventArgs e)
        {

            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                ContactsLoad(openFileDialog1.FileName, null);

                SetNRegions(true, true, false);
            }
            PotokInterfacePanel.Refresh();
        }

        private void режимРедактированияToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
        {

        }
        #endregion

        /// <summary>
        /// Inserts PointsList into the RealPoints of each signal named SigName, by X. Both lists
        /// are walked once, so PointsList must be sorted by X. A new point goes between the first
        /// neighbours with strictly smaller and strictly larger X, or after the last point; for
        /// example, X 0,1,2 with new points 0.5,1.5 gives 0,0.5,1,1.5,2.
        /// </summary>
        public void AddPointsByTime(List<PointF> PointsList, int Potokindex, string SigName)
        {
            for (int i = 0; i < PotoksList[Potokindex].Signals.Count; i++)
            {
                if (PotoksList[Potokindex].Signals[i].signalname == SigName)
                {
                    int indcurpoints = 0;
                    if (PointsList != null && PointsList.Count > 0)
                    {
                        for (int k = 0; k < PotoksList[Potokindex].Signals[i].RealPoints.Count; k++)
                        {
                            if (k + 1 < PotoksList[Potokindex].Signals[i].RealPoints.Count)
                            {
                                // A new point whose X equals an existing one, or lies below the
                                // first, is never placed. The pointer into PointsList only
                                // advances on insertion, so the points after it are not placed
                                // either.
                                if (PotoksList[Potokindex].Signals[i].RealPoints[k].X < PointsList[indcurpoints].X)
                                    if (PotoksList[Potokindex].Signals[i].RealPoints[k + 1].X > PointsList[indcurpoints].X)
                                    {
                                        PotoksList[Potokindex].Signals[i].RealPoints.Insert(k + 1, PointsList[indcurpoints]);
                                        // After the insert, the loop's next k is the new point
                                        // itself, so the next new point is compared against it.
                                        indcurpoints++;
                                    }
                            }
                            else
                            {
                                if (PotoksList[Potokindex].Signals[i].RealPoints[k].X < PointsList[indcurpoints].X)
                                {
                                    PotoksList[Potokindex].Signals[i].RealPoints.Insert(k + 1, PointsList[indcurpoints]);
                                    indcurpoints++;
                                }
                            }
                            // Stops once every new point is placed.
                            if (indcurpoints >= PointsList.Count)
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the points with Start &lt; X &lt;= End from each signal named SigName. indstart
        /// and indend are the indices of the first point past each bound; for example, X 0..4 with
        /// Start 1.5 and End 3.5 gives 2 and 4, removing X 2 and 3.
        /// </summary>
        public void DelPointsByTime(double StartDelTime, double EndDelTime, int Potokindex, string SigName)
        {
            for (int i = 0; i < PotoksList[Potokindex].Signals.Count; i++)
            {
                if (PotoksList[Potokindex].Signals[i].signalname == SigName)
                {
                    int indstart = 0;
                    // Both default to 0, so a Start below the first X starts the removal at index
                    // 0.
                    int indend = 0;

                    for (int k = 0; k < PotoksList[Potokindex].Signals[i].RealPoints.Count; k++)
                    {
                        if (k + 1 < PotoksList[Potokindex].Signals[i].RealPoints.Count)
                        {
                            if (PotoksList[Potokindex].Signals[i].RealPoints[k].X <= StartDelTime)
                                if (PotoksList[Potokindex].Signals[i].RealPoints[k + 1].X > StartDelTime)
                                {
                                    indstart = k + 1;

                                }
                            if (PotoksList[Potokindex].Signals[i].RealPoints[k].X <= EndDelTime)
                                if (PotoksList[Potokindex].Signals[i].RealPoints[k + 1].X > EndDelTime)
                                {
                                    indend = k + 1;

                                }

                        }
                        else
                        {
                            // At the last point, an index is set only if a bound lies at or
                            // beyond the last point. That index is the last point itself.
                            if (PotoksList[Potokindex].Signals[i].RealPoints[k].X <= StartDelTime)
                            {
                                indstart = k;
                            }
                            if (PotoksList[Potokindex].Signals[i].RealPoints[k].X <= EndDelTime)
                            {
                                indend = k;
                            }
                        }
                    }
                    // An End before Start can give a negative count, which RemoveRange rejects
                    // with an exception; equal indices remove nothing.
                    PotoksList[Potokindex].Signals[i].RealPoints.RemoveRange(indstart, indend - indstart);

                }
            }

        }

        /// <summary>
        /// Replaces any same-named signal in the stream with a new signal-type one appended at the
        /// end; the points list is stored as given, not copied.
        /// </summary>
        public void AddSignal(string name, List<PointF> points, Color color, int PotokIndex)
        {
            for (int i = 0; i < PotoksList[PotokIndex].Signals.Count; i++)
            {
                if (PotoksList[PotokIndex].Signals[i].signalname == name)
                {
                    PotoksList[PotokIndex].Signals.RemoveAt(i);
                }
            }
            PotoksList[PotokIndex].Signals.Add(new Potok.StructurePotok.Signal(Potok.StructurePotok.Signal.type.signal));
            PotoksList[PotokIndex].Signals.Last().signalname = name;
            PotoksList[PotokIndex].Signals.Last().RealPoints = points;
        }

        /// <summary>
        /// Removes signals named name from the stream's signal list.
        /// </summary>
        public void RemoveSignal(string name, int PotokIndex)
        {
            for (int i = 0; i < PotoksList[PotokIndex].Signals.Count; i++)
            {
                if (PotoksList[PotokIndex].Signals[i].signalname == name)
                {
                    PotoksList[PotokIndex].Signals.RemoveAt(i);
                }
            }
        }


        /// <summary>
        /// Appends one DeistvValue signal for each existing signal of the stream, computed from
        /// that signal's points with a window of ind samples. The new signals land at index count +
        /// i, so the i-th new one pairs with the i-th original.
        /// </summary>
        public void AddDeistvValuesToMainSIgnalsList(ref Potok.StructurePotok potok)
        {
            // The count is captured first so that the appended signals are not processed again.
            var sigscount = potok.Signals.Count;
            for (int i = 0; i < sigscount; i++)
            {
                // 200 is the window used when no matching series or usable harmonic is found. Any
                // exception while searching is swallowed and leaves the window as it stands.
                int ind = 200;
                try
                {
                    int SigValuesInd = -1;
                    // The last series matching both the stream name and the signal index wins.
                    for (int k = 0; k < GZ.StructOb.SignalsSeriesList.Count; k++)
                    {
                        if (GZ.StructOb.SignalsSeriesList[k].PotokName == potok.PotokName && GZ.StructOb.SignalsSeriesList[k].SIgnalsIdInPotok == i)
                        { SigValuesInd = k; }
                    }

                    if (SigValuesInd != -1)
                    {
                        if (GZ.StructOb.SignalsSeriesList[SigValuesInd].Garmonics.Count > 0 && GZ.StructOb.SignalsSeriesList[SigValuesInd].AlRealPoints.Count > 0)
                            if (GZ.StructOb.SignalsSeriesList[SigValuesInd].Garmonics.Last().Freq > 0)
                            {
                                // The window is one period of the last harmonic in samples,
                                // clamped to [20, AlRealPoints.Count]. For example, Freq 50 with
                                // DeltaTime 0.0005 gives 0.02 / 0.0005 = 40; with DeltaTime 0.002
                                // it gives 10, which is raised to 20.
                                var t = (1d / GZ.StructOb.SignalsSeriesList[SigValuesInd].Garmonics.Last().Freq);
                                ind = (int)(t / potok.DeltaTime);
                                if (ind < 20)
                                    ind = 20;
                                if (ind > GZ.StructOb.SignalsSeriesList[SigValuesInd].AlRealPoints.Count)
                                    ind = GZ.StructOb.SignalsSeriesList[SigValuesInd].AlRealPoints.Count;
                            }
                    }
                }
                catch
                {

                }
                potok.Signals.Add(new Potok.StructurePotok.Signal(Potok.StructurePotok.Signal.type.signal));
                potok.Signals.Last().SignalType = Potok.StructurePotok.Signal.type.DeistvValue;


                // The step mode passed is the Checked state of поШагуToolStripMenuItem.
                potok.Signals.Last().RealPoints = AlgorithmMethodes.CalcGraphikOfDeistvValues(potok.Signals[i].RealPoints, ind, this.поШагуToolStripMenuItem.Checked, potok.DeltaTime);
            }
        }

        /// <summary>
        /// Removes every DeistvValue series from SerList, first copying its visibility to the
        /// series it belongs to. counter counts removals across the whole list, so the n-th
        /// DeistvValue series (from 0) is matched to series of the same PotokName whose
        /// SIgnalsIdInPotok is n.
        /// </summary>
        public void DelDeistvValues(ref List<GraphikaZones.Structures.Series> SerList)
        {
            int counter = 0;
            for (int i = 0; i < SerList.Count; i++)
            {

                if (SerList[i].dattype == GraphikaZones.Structures.Series.DataType.DeistvValue)
                {
                    FindSignalByDSignal(i, ref SerList, counter);
                    SerList.RemoveAt(i);
                    // Stepping i back revisits the index that the next series shifted into after
                    // RemoveAt.
                    i--;
                    counter++;
                }
            }
        }

        /// <summary>
        /// Copies the visibility of the DeistvValue series at dsigind into DeistvValVisible of
        /// every series with the same PotokName and a SIgnalsIdInPotok equal to dcounter. It must
        /// run before that series is removed.
        /// </summary>
        public void FindSignalByDSignal(int dsigind, ref List<GraphikaZones.Structures.Series> SerList, int dcounter)
        {
            for (int i = 0; i < SerList.Count; i++)
            {
                if (SerList[dsigind].PotokName == SerList[i].PotokName && SerList[i].SIgnalsIdInPotok == dcounter)
                {
                    SerList[i].DeistvValVisible = SerList[dsigind].visible;
                }
            }
        }
    }
}
