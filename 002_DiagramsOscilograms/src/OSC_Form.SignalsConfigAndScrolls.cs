/*
 * Handles the oscillogram control's menu commands, saving and loading of signal settings, marker
 * creation, the graph-only layout, zoom buttons and the scroll bars of the signal and contact
 * interface panels. The central path is LoadPointsStructure. It turns incoming stream structures
 * into drawing series in GZ.StructOb.SignalsSeriesList and rebuilds PotoksList and ListVizualPotok
 * so that a panel's index matches the PotokId of its series. Several methods rely on that index
 * match, including FillVisibilityOfSignalsOnInterface and stream deletion. Most handlers change
 * shared state (gd, GZ, GI, RegionsList, Markers) and then call the matching redraw routines, so
 * every edit is followed by a repaint.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Linq;
using DiagramsOscilograms.Properties;
using static DiagramsOscilograms.GraphicsInterface;

namespace DiagramsOscilograms
{
    public partial class OSC_Form : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Stores the chosen path in gd.SettingsFileName before serializing, because
        /// SignalsSettingToXml receives only gd. The same name is then reused by the
        /// load-last-configuration command.
        /// </summary>
        private void сохранитьКонфигурациюСигналовToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (saveFileDialog2.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                gd.SettingsFileName = saveFileDialog2.FileName;
                XMLstructure.SignalsSettingToXml(gd);
            }
        }

        /// <summary>
        /// Reloads from whatever name gd.SettingsFileName holds at that moment, which is the file
        /// last saved or loaded through these commands.
        /// </summary>
        private void загрузитьПоследнююКонфигурациюToolStripMenuItem_Click(object sender, EventArgs e)
        {
            LoadLastSgnalsConfig(gd.SettingsFileName);
        }
        /// <summary>
        /// Writes the settings without asking for a file, so gd.SettingsFileName must already hold
        /// the intended target.
        /// </summary>
        public void SaveLastSgnalsConfig()
        {
            XMLstructure.SignalsSettingToXml(gd);
        }
        /// <summary>
        /// The "none" default keeps the current gd.SettingsFileName, and any other value replaces
        /// it. The display and interface checkboxes are refreshed only when SignalsSettingsFromXml
        /// returns true, so a failed load leaves the screen unchanged.
        /// </summary>
        public void LoadLastSgnalsConfig(string FlName = "none")
        {
            if (FlName != "none")
            {
                gd.SettingsFileName = FlName;
            }
            if (XMLstructure.SignalsSettingsFromXml(gd))
            {
                RefreshDrawPanel();
                FillVisibilityOfSignalsOnInterface();
            }
        }

        /// <summary>
        /// Groups the series by PotokId in list order, then copies each series' visible flag and
        /// cvet onto panel i, position j. For example, series with PotokId 0, 1, 0 give group 0 =
        /// [s0, s2] and group 1 = [s1], so signal 1 of panel 0 takes its state from s2. Panel i
        /// needs a group keyed i with at least as many series as it has checkboxes, otherwise the
        /// indexing throws.
        /// </summary>
        private void FillVisibilityOfSignalsOnInterface()
        {
            Dictionary<int, List<GraphikaZones.Structures.Series>> ChannelsInStructure = new Dictionary<int, List<GraphikaZones.Structures.Series>>();
            for (int i = 0; i < GZ.StructOb.SignalsSeriesList.Count; i++)
            {
                if (!ChannelsInStructure.Keys.Contains(GZ.StructOb.SignalsSeriesList[i].PotokId))
                {
                    ChannelsInStructure.Add(GZ.StructOb.SignalsSeriesList[i].PotokId, new List<GraphikaZones.Structures.Series>());
                }
                ChannelsInStructure[GZ.StructOb.SignalsSeriesList[i].PotokId].Add(GZ.StructOb.SignalsSeriesList[i]);
            }
            for (int i = 0; i < ListVizualPotok.Count; i++)
            {
                for (int j = 0; j < ListVizualPotok[i].CheckStateSignals.Count; j++)
                {
                    ListVizualPotok[i].CheckStateSignals[j] = ChannelsInStructure[i][j].visible;
                    ListVizualPotok[i].ListColorsSignals[j] = ChannelsInStructure[i][j].cvet;
                }
            }

            RefreshDrawInterfacePanel();
            RefreshDrawInterfaceContactsPanel();
        }

        private void загрузитьКонфигурациюСигналовToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (openFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                gd.SettingsFileName = openFileDialog1.FileName;
                LoadLastSgnalsConfig(gd.SettingsFileName);
            }
        }

        /// <summary>
        /// Saves the control's location and size into the application settings so they persist
        /// between runs.
        /// </summary>
        private void f_MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            var settings = Settings.Default;
            settings.w_location = new Point(Location.X, Location.Y);
            settings.w_size = new Size(Width, Height);
            settings.Save();
        }

        /// <summary>
        /// Lets a key through only when its KeyCode, read as a char, is a digit, or when it is
        /// Shift together with Keys.Add. Top-row digit keys have codes 48–57, which equal '0'–'9'
        /// and pass. Numpad digit codes 96–105 map to non-digit chars and are suppressed. Both
        /// operators are non-short-circuit, so every operand is evaluated.
        /// </summary>
        private void richTextBox1_KeyDown(object sender, KeyEventArgs e)
        {
            if (Char.IsNumber((char)e.KeyCode) | (e.Shift & e.KeyCode == Keys.Add))//цифра, +,
                e.SuppressKeyPress = false;
            else
                e.SuppressKeyPress = true;
        }

        /// <summary>
        /// A new horizontal marker is added only when SearchUncompletedMarkersAndDelThem returns
        /// false. When it returns true, the click adds nothing, and the panel is redrawn in either
        /// case.
        /// </summary>
        private void маркерXToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!Markers.SearchUncompletedMarkersAndDelThem(Markers.Marker.type.horiz))
            {
                Markers.Marker tmp = new Markers.Marker();
                tmp.tip = Markers.Marker.type.horiz;
                tmp.PointsCoord = new PointF(0, 10);
                Markers.MarksList.Add(tmp);

                // Makes the newly appended marker the movable one before ChangeRectangeLocation
                // runs with false. The index must be set first because the marker was just added
                // at the end of MarksList.
                Markers.MovableInd = Markers.MarksList.Count - 1;
                Markers.ChangeRectangeLocation(RegionsList, new PointF(0, 0), false);
            }
            RefreshDrawPanel();
        }

        /// <summary>
        /// Same flow as the horizontal marker command, but it checks for and creates a vertical
        /// marker.
        /// </summary>
        private void маркерYToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!Markers.SearchUncompletedMarkersAndDelThem(Markers.Marker.type.vert))
            {
                Markers.Marker tmp = new Markers.Marker();
                tmp.tip = Markers.Marker.type.vert;
                tmp.PointsCoord = new PointF(0, 10);
                Markers.MarksList.Add(tmp);

                Markers.MovableInd = Markers.MarksList.Count - 1;
                Markers.ChangeRectangeLocation(RegionsList, new PointF(0, 0), false);
            }
            RefreshDrawPanel();
        }
        /// <summary>
        /// Saves BanksXel wrapped in a new "Root" element to a user-chosen XML file. If no bank is
        /// loaded, it only shows a message.
        /// </summary>
        private void сохранитьБанкToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (BanksXel != null)
            {
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                saveFileDialog.Filter = "XML files|*.xml";
                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    XElement NewXEl = new XElement("Root", BanksXel);
                    NewXEl.Save(saveFileDialog.FileName);
                }
            }
            else
                MessageBox.Show("Загрузите предварительно банк");
        }

        private void herzTestToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Keeps gd.SpectrArea equal to the button's checked state, and adds or removes the
        /// spectrum area markers to match.
        /// </summary>
        private void SpectrAreaButton_Click(object sender, EventArgs e)
        {
            if (SpectrAreaButton.Checked)
            {
                gd.SpectrArea = true;
                AddSpectrAreaMarkers();
            }
            else
            {
                gd.SpectrArea = false;
                DelSpectrMarker();
            }
        }

        private void f_MainForm_ResizeEnd(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// In graph-only mode panel1 is re-parented onto the control itself, undocked, sized to
        /// DisplayRectangle and brought to the front so it covers the other children. Leaving the
        /// mode puts it back into SvContainer.Panel2 filling the panel. CalcSize runs in both cases
        /// because the drawing area has changed size. The menu item's check mark is kept in step
        /// with the flag.
        /// </summary>
        public void SetHideFullGraphic(bool FullScreen)
        {
            FullScreenGraphik = FullScreen;
            оставитьТолькоГрафикToolStripMenuItem.Checked = FullScreenGraphik;
            if (FullScreenGraphik)
            {
                panel1.Parent = this;
                panel1.Top = 0;
                panel1.Left = 0;
                panel1.Dock = System.Windows.Forms.DockStyle.None;
                panel1.Width = DisplayRectangle.Width;
                panel1.Height = DisplayRectangle.Height;
                panel1.BringToFront();
            }
            else
            {
                panel1.Parent = SvContainer.Panel2;
                panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            }
            CalcSize();
        }

        /// <summary>
        /// Flips the flag and hands the new value to SetHideFullGraphic, which also updates the
        /// menu check mark.
        /// </summary>
        private void оставитьТолькоГрафикToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FullScreenGraphik = !FullScreenGraphik;
            SetHideFullGraphic(FullScreenGraphik);
        }

        /// <summary>
        /// Toggles between grouped and separated regions and rebuilds them with the same
        /// SetNRegions arguments as the group/ungroup command further down.
        /// </summary>
        private void разнестиСобратьToolStripMenuItem_Click(object sender, EventArgs e)
        {
            EachOutEach = !EachOutEach;
            SetNRegions(true, false, false);
        }

        /// <summary>
        /// Remembers the press point in PotokInterfaceCoord. A left-button press starts moving the
        /// signal panel through GI.SignalsScroll, and the panel is redrawn for any button.
        /// </summary>
        private void PotokInterfacePanel_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            PotokInterfaceCoord = e.Location;
            if (e.Button == System.Windows.Forms.MouseButtons.Left)//перемещение экрана
            {
                InterfaceScrollMooving(e.Location, PotokInterfacePanel, GI.SignalsScroll);
            }
            RefreshDrawInterfacePanel();
        }

        /// <summary>
        /// Same as the signal panel handler, but it works on the contacts panel and
        /// GI.ContactsScroll.
        /// </summary>
        private void ContactsPanel_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            PotokInterfaceCoord = e.Location;
            if (e.Button == System.Windows.Forms.MouseButtons.Left)//перемещение экрана
            {
                InterfaceScrollMooving(e.Location, ContactsPanel, GI.ContactsScroll);
            }
            RefreshDrawInterfaceContactsPanel();
        }

        /// <summary>
        /// Merges the incoming streams into the drawing series. An existing series whose stream
        /// name and SIgnalsIdInPotok match is updated in place. Series that no longer appear are
        /// removed, and new ones are appended. A null ltps clears all series and stream lists. The
        /// method always ends with a full region rebuild. With firstload, the visible time range is
        /// then set to the horizontal bounds of the first region, so RegionsList must hold at least
        /// one region.
        /// </summary>
        public void LoadPointsStructure(List<TransPotokStructure> ltps, bool firstload = false)
        {
            if (ltps != null)
            {
                // Any contact stream forces separated regions on. Nothing in this method turns
                // EachOutEach back off.
                if (ltps.Where<TransPotokStructure>(a => a.Ptype == Potok.StructurePotok.PotokType.contact).Count() > 0)
                {
                    EachOutEach = true;
                }
                // iterator counts the streams in ltps order and becomes the PotokId of every
                // series built from that stream.
                int iterator = 0;
                if (ListVizualPotok == null) ListVizualPotok = new List<InterfacePotok>();
                if (PotoksList == null) PotoksList = new List<Potok.StructurePotok>();
                // Both lists are rebuilt from scratch on every call, so panel order follows ltps
                // order.
                PotoksList.Clear();
                ListVizualPotok.Clear();

                // Marks each series whose stream name appears in ltps. The unmarked series are
                // collected first and removed afterwards, because removing inside the index loop
                // would shift the flags out of step with the list.
                bool[] flags = new bool[GZ.StructOb.SignalsSeriesList.Count];
                for (int i = 0; i < GZ.StructOb.SignalsSeriesList.Count; i++)
                {
                    foreach (var transpotok in ltps)//check if changed
                    {
                        if (GZ.StructOb.SignalsSeriesList[i].PotokName == transpotok.PotokName)
                        {
                            flags[i] = true;
                        }
                    }
                }
                List<GraphikaZones.Structures.Series> DeleteElementsList = new List<GraphikaZones.Structures.Series>();
                for (int i = 0; i < flags.Length; i++)
                {
                    if (!flags[i])
                    {
                        DeleteElementsList.Add(GZ.StructOb.SignalsSeriesList[i]);
                    }
                }

                foreach (var item in DeleteElementsList)//delete series which are not defined in new series
                {
                    GZ.StructOb.SignalsSeriesList.Remove(item);
                }

                foreach (var transpotok in ltps)//add transPotok structure to drawing structure
                {
                    // Holds a fresh Series for each incoming signal of this stream. Each one is
                    // later either copied into an existing series or appended.
                    List<GraphikaZones.Structures.Series> MyPotokList = new List<GraphikaZones.Structures.Series>();
                    int iterindex = -1;
                    foreach (var transSignal in transpotok.SignalsList)//add one sgnal to drawing structure
                    {
                        iterindex++;
                        MyPotokList.Add(new GraphikaZones.Structures.Series());
                        MyPotokList.Last().PotokName = transpotok.PotokName;
                        MyPotokList.Last().Phase = transSignal.phase.ToString();
                        // Points are copied only when mas is non-null. Otherwise AlRealPoints
                        // keeps the value the Series constructor gives it.
                        if (transSignal.mas != null)
                        {
                            MyPotokList.Last().AlRealPoints = transSignal.mas.ToList();
                        }
                        // A null name is replaced with "signal" on the incoming signal object as
                        // well, not only on the new series.
                        if (transSignal.Name == null) transSignal.Name = "signal";
                        MyPotokList.Last().name = transSignal.Name;
                        MyPotokList.Last().IUtype = transSignal.iutype.ToString();
                        MyPotokList.Last().cvet = transSignal.color;
                        MyPotokList.Last().SIgnalsIdInPotok = transSignal.Index;
                        MyPotokList.Last().PotokId = iterator;
                        MyPotokList.Last().DrawByFormula = transSignal.DrawByFormula;
                        MyPotokList.Last().ChanList = transSignal.ChanList.ToList();
                        MyPotokList.Last().CanSpectrRecalc = true;
                        if (transpotok.Ptype == Potok.StructurePotok.PotokType.signal)
                            MyPotokList.Last().dattype = GraphikaZones.Structures.Series.DataType.Signal;
                        else MyPotokList.Last().dattype = GraphikaZones.Structures.Series.DataType.Contact;
                        // For a contact, OptToShow becomes true as soon as any point has Y exactly
                        // equal to 1. For example, Y values 0, 0, 1 give true, and all zeros give
                        // false.
                        if (transpotok.Ptype == Potok.StructurePotok.PotokType.contact)
                        {
                            MyPotokList.Last().ListAdvTimesOne = transSignal.OffsetDiapazoneOfContact.ToList();
                            MyPotokList.Last().ListAdvTimesTwo = transSignal.StatusDiapazoneOfContact.ToList();
                            MyPotokList.Last().OptToShow = false;
                            for (int ij = 0; ij < MyPotokList.Last().AlRealPoints.Count; ij++)
                            {
                                if (MyPotokList.Last().AlRealPoints[ij].Y == 1)
                                {
                                    MyPotokList.Last().OptToShow = true;
                                    break;
                                }
                            }
                        }
                    }
                    iterator++;


                    // PotoksList was cleared above, so a name match here happens only when ltps
                    // repeats a stream name. In that case the existing entry's type is updated, no
                    // second panel is created, and findPotok points to the first one.
                    int findPotok = -1;//create vizualpanel id if needed.
                    for (int i = 0; i < PotoksList.Count; i++)
                    {
                        if (PotoksList[i].PotokName == transpotok.PotokName)
                        {
                            findPotok = i;
                            PotoksList[i].PotokusTypus = transpotok.Ptype;
                        }
                    }
                    if (findPotok == -1)
                    {
                        PotoksList.Add(new Potok.StructurePotok());
                        PotoksList.Last().PotokName = transpotok.PotokName;
                        PotoksList.Last().PotokusTypus = transpotok.Ptype;
                        ListVizualPotok.Add(new InterfacePotok());
                        // Every new panel starts with one default parameter pair.
                        ListVizualPotok.Last().Parameters.Add(new List<string>() { "Тип_Данных", "Произвольный" });
                        findPotok = PotoksList.Count - 1;
                    }

                    // Clears the movable marker index before calling ChangeRectangeLocation with
                    // true, unlike marker creation, which sets the index and passes false.
                    Markers.MovableInd = -1;
                    Markers.ChangeRectangeLocation(RegionsList, new PointF(), true);

                    //refresh data in old potok structure
                    List<bool> flags1 = new bool[MyPotokList.Count].ToList();//possible deleting
                    // Existing series of this stream are matched to new ones by SIgnalsIdInPotok,
                    // and RefreshSignal copies the new data into the existing object. An existing
                    // series with no match is removed, and i-- compensates for the shift. For
                    // example, with old ids {0, 1, 2} and new ids {0, 2, 3}, old 0 and 2 are
                    // refreshed, old 1 is removed, and new 3 is appended at the end.
                    for (int i = 0; i < GZ.StructOb.SignalsSeriesList.Count; i++)
                    {
                        if (GZ.StructOb.SignalsSeriesList[i].PotokName == transpotok.PotokName)
                        {
                            bool find = false;

                            for (int j = 0; j < MyPotokList.Count; j++)
                            {
                                MyPotokList[j].CanSpectrRecalc = true;
                                if (GZ.StructOb.SignalsSeriesList[i].SIgnalsIdInPotok == MyPotokList[j].SIgnalsIdInPotok)
                                {
                                    if (transpotok.Ptype == Potok.StructurePotok.PotokType.contact)
                                    {
                                        GZ.StructOb.SignalsSeriesList[i].ListAdvTimesOne = MyPotokList[j].ListAdvTimesOne;
                                        GZ.StructOb.SignalsSeriesList[i].ListAdvTimesTwo = MyPotokList[j].ListAdvTimesTwo;
                                    }
                                    RefreshSignal(GZ.StructOb.SignalsSeriesList[i], MyPotokList[j], ltps);
                                    find = true;
                                    flags1[j] = find; //for not to delete, it is okay
                                }
                                // Stops at the first match, so if the new list repeats an id, only
                                // its first occurrence is used.
                                if (find) break;
                            }
                            if (!find)//possible deleting
                            {
                                GZ.StructOb.SignalsSeriesList.RemoveAt(i);
                                i--;
                            }
                        }

                    }

                    for (int i = 0; i < flags1.Count; i++)
                    {
                        if (!flags1[i]) GZ.StructOb.SignalsSeriesList.Add(MyPotokList[i]);
                    }
                    // Recomputes the point area after each stream has been merged, before the
                    // stream's panel is built from the drawing data.
                    FindSignalPointsArea();

                    if (transpotok.Ptype == Potok.StructurePotok.PotokType.signal)
                        CreateVizualPanelFromDrawData(findPotok, Potok.StructurePotok.PotokType.signal);
                    else CreateVizualPanelFromDrawData(findPotok, Potok.StructurePotok.PotokType.contact);
                }

            }
            else
            {
                // A null input empties the series and both stream lists. The redraw below still
                // runs.
                GZ.StructOb.SignalsSeriesList.Clear();
                PotoksList.Clear();
                ListVizualPotok.Clear();
            }
            RefreshAllDrawData(true);
            if (firstload)
                VisibleRangeTime = new Tuple<double, double>(RegionsList[0].MaxMinCoordsInRegion.Left, RegionsList[0].MaxMinCoordsInRegion.Right);
        }

        /// <summary>
        /// Updates the existing series object field by field instead of replacing it in the list.
        /// Points, channels and contact times are copied with ToList, so the old series does not
        /// share those lists with NewSerie.
        /// </summary>
        public void RefreshSignal(GraphikaZones.Structures.Series OldSerie, GraphikaZones.Structures.Series NewSerie,
            List<TransPotokStructure> ltps)
        {

            OldSerie.PotokName = NewSerie.PotokName;
            OldSerie.Phase = NewSerie.Phase;
            if (NewSerie.AlRealPoints != null) OldSerie.AlRealPoints = NewSerie.AlRealPoints.ToList<System.Drawing.PointF>();
            if (NewSerie.name == null) NewSerie.name = "signal";
            OldSerie.name = NewSerie.name;
            OldSerie.IUtype = NewSerie.IUtype;
            // The colour is replaced only when the stream at NewSerie.PotokId asks for new
            // colours. Otherwise the colour the series already had is kept. The Count check keeps
            // that lookup inside ltps.
            if (NewSerie.PotokId < ltps.Count && ltps[NewSerie.PotokId].NewColors)
            {
                OldSerie.cvet = NewSerie.cvet;
            }
            OldSerie.SIgnalsIdInPotok = NewSerie.SIgnalsIdInPotok;
            OldSerie.PotokId = NewSerie.PotokId;
            OldSerie.DrawByFormula = NewSerie.DrawByFormula;
            OldSerie.ChanList = NewSerie.ChanList.ToList<GraphikaZones.Structures.Series.Chanel>();
            OldSerie.CanSpectrRecalc = true;
            OldSerie.dattype = NewSerie.dattype;
            // Contact series get the same OptToShow rule as in LoadPointsStructure: true only when
            // some point's Y equals 1.
            if (OldSerie.dattype == GraphikaZones.Structures.Series.DataType.Contact)
            {
                OldSerie.ListAdvTimesOne = NewSerie.ListAdvTimesOne.ToList<double>();
                OldSerie.ListAdvTimesTwo = NewSerie.ListAdvTimesTwo.ToList<double>();
                OldSerie.OptToShow = false;
                for (int ij = 0; ij < OldSerie.AlRealPoints.Count; ij++)
                {
                    if (OldSerie.AlRealPoints[ij].Y == 1)
                    {
                        OldSerie.OptToShow = true;
                        break;
                    }
                }
            }
        }


        /// <summary>
        /// Delegates to ravno_Click with null sender and arguments.
        /// </summary>
        public void OtimizeZoom_ByMaxValues()
        {
            ravno_Click(null, null);
        }

        /// <summary>
        /// The auto-zoom checkbox decides the second SetNRegions argument. CanFixCoef is passed
        /// through unchanged, and both interface panels are redrawn afterwards.
        /// </summary>
        public void RefreshAllDrawData(bool CanFixCoef = false)
        {
            if (AutoZoomCheck.Checked)
            {
                SetNRegions(true, true, CanFixCoef);
            }
            else
            {
                SetNRegions(true, false, CanFixCoef);
            }
            RefreshDrawInterfaceContactsPanel();
            RefreshDrawInterfacePanel();
        }
        private void группироватьРазгруппироватьToolStripMenuItem_Click(object sender, EventArgs e)
        {
            EachOutEach = !EachOutEach;
            SetNRegions(true, false, false);
        }

        /// <summary>
        /// In graph-only mode a size change does not recompute the layout here. SetHideFullGraphic
        /// calls CalcSize itself when the mode changes.
        /// </summary>
        private void OSC_Form_SizeChanged(object sender, EventArgs e)
        {
            if (!FullScreenGraphik)
                CalcSize();
        }
        /// <summary>
        /// Exposes the current SignalSetka coordinate grid to callers outside the control.
        /// </summary>
        public Setka GetCoordMap()
        {
            return SignalSetka;
        }

        private void данныеТочекToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            данныеТочекToolStripMenuItem_Click(null, null);
        }
        private void PotokInterfacePanel_Scroll(object sender, ScrollEventArgs e)
        {
        }

        /// <summary>
        /// These context-menu entries forward to the main handlers with null sender and arguments.
        /// </summary>
        private void добавитьОдинарныйМаркерToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MarkerXClick(null, null);
        }

        private void добавитьОдиночныйМаркерYToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MarkerYClick(null, null);
        }

        private void импортВКомтрейдToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ImportComtrade(null, null);
        }

        private void экспортИзКомтрейдToolStripMenuItem_Click(object sender, EventArgs e)
        {
            экспортВКомтрейдToolStripMenuItem_Click(null, null);
        }


        /// <summary>
        /// Writes every entry of gd.ErrorsLog to log.txt in the current working directory,
        /// overwriting any earlier file. It closes the writer before opening the file with
        /// Process.Start, so the content is flushed first.
        /// </summary>
        private void файлОшибокToolStripMenuItem_Click(object sender, EventArgs e)
        {
            System.IO.StreamWriter sw = new System.IO.StreamWriter("log.txt");
            foreach (string item in gd.ErrorsLog)
            {
                sw.WriteLine(item);
            }
            sw.Close();
            Process.Start("log.txt");
        }

        /// <summary>
        /// Only a right-button press reaches ChangeVisibleOfPressSignal, which receives the mouse
        /// arguments and the signal panel.
        /// </summary>
        private void PotokInterfacePanel_MouseDown_1(object sender, MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                ChangeVisibleOfPressSignal(e, PotokInterfacePanel);
            }
        }

        private void удалитьТекущийПотокToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // -1 means no stream is selected. In that case nothing is removed, but the panels
                // are still redrawn. For example, deleting stream 1 of streams 0–2 removes the
                // series with PotokId 1 and renumbers PotokId 2 to 1.
                if (SelectedInterfacePotok != -1)
                {
                    // Stream index, panel index and series PotokId are assumed to line up. Series
                    // of later streams have their PotokId shifted down after the removal, so they
                    // match the shifted panels. Exceptions here are swallowed.
                    PotoksList.RemoveAt(SelectedInterfacePotok);
                    ListVizualPotok.RemoveAt(SelectedInterfacePotok);
                    for (int i = 0; i < GZ.StructOb.SignalsSeriesList.Count; i++)
                    {
                        if (GZ.StructOb.SignalsSeriesList[i].PotokId == SelectedInterfacePotok)
                        {
                            GZ.StructOb.SignalsSeriesList.RemoveAt(i);
                            i--;
                        }
                        else if (GZ.StructOb.SignalsSeriesList[i].PotokId > SelectedInterfacePotok)
                        {
                            GZ.StructOb.SignalsSeriesList[i].PotokId--;
                        }
                    }
                }
                RefreshDrawPanel();
                RefreshDrawInterfacePanel();
            }
            catch (Exception ex)
            { }
        }

        private void testToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Appends the two values 0 and 0.5 to GZ.RangeList.
            GZ.RangeList.Add(0);
            GZ.RangeList.Add(0.5);
        }
        /// <summary>
        /// DoWork runs off the UI thread, and controls may only be refreshed on their own thread.
        /// The refresh delegate is therefore posted with BeginInvoke, and the method returns
        /// without waiting for it. The direct Refresh runs only when no marshalling is needed.
        /// </summary>
        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            if (SvPanel.InvokeRequired)
            {
                SvPanel.BeginInvoke(refreshob);
                return;
            }
            SvPanel.Refresh();
        }

        private void backgroundWorker2_DoWork(object sender, DoWorkEventArgs e)
        {
            if (ContactsPanel.InvokeRequired)
            {
                ContactsPanel.BeginInvoke(refreshinterob1);
                return;
            }
            ContactsPanel.Refresh();
        }
        private void backgroundWorker1_DoWork_1(object sender, DoWorkEventArgs e)
        {
            if (PotokInterfacePanel.InvokeRequired)
            {
                PotokInterfacePanel.BeginInvoke(refreshinterob);
                return;
            }
            PotokInterfacePanel.Refresh();
        }

        private void тестToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Copies the menu item's checked state into GZ.EachOutAllSignals, rebuilds the regions,
        /// and then updates the vertical scroll for the new layout.
        /// </summary>
        private void разнестиВсеСигналыToolStripMenuItem_Click(object sender, EventArgs e)
        {
            GZ.EachOutAllSignals = разнестиВсеСигналыToolStripMenuItem.Checked;
            SetNRegions(true, false, false);
            SetverticallScroll();
        }
        /// <summary>
        /// Lets outside code set the same flag. One assignment keeps the menu check mark and GZ in
        /// step. Unlike the menu handler, it does not call SetverticallScroll.
        /// </summary>
        public void SplashSignalsChanged(bool SplashSignals)
        {
            GZ.EachOutAllSignals = разнестиВсеСигналыToolStripMenuItem.Checked = SplashSignals;
            SetNRegions(true, false, false);
        }

        /// <summary>
        /// Finds the zoomed region from the button's position, taking the point 5 pixels below its
        /// top-left corner. That point must lie inside the region's rectangle. After zooming, the
        /// scroll Maximum becomes 10 × archive height / visible height; for example, 200 / 50 gives
        /// 40. The update is skipped when the visible height is zero.
        /// </summary>
        public void ClickPlusZoom(object sender, EventArgs e)
        {
            var zoomButton = (Button)sender;
            GZ.CurrentRectangleIndex = GraphikaZones.Plot.FIndIndexOfCurrentRectangle(RegionsList,
                new PointF(zoomButton.Location.X, zoomButton.Location.Y + 5));
            GraphikaZones.Operations.Zoom(RegionsList, GZ.CurrentRectangleIndex, GraphikaZones.Operations.ZoomType.ZoomYin);
            if (RegionsList[GZ.CurrentRectangleIndex].MaxMinCoordsInRegion.Height != 0)
                GZ.VertScrollsList[GZ.CurrentRectangleIndex].Maximum = (int)(10 * (RegionsList[GZ.CurrentRectangleIndex].ArchiveRectangle.Height
                /
                RegionsList[GZ.CurrentRectangleIndex].MaxMinCoordsInRegion.Height));
            RefreshDrawPanel();
        }

        /// <summary>
        /// Same lookup and scroll update as the plus button, but the zoom runs in the ZoomYout
        /// direction.
        /// </summary>
        public void ClickMinusZoom(object sender, EventArgs e)
        {
            var zoomButton = (Button)sender;
            GZ.CurrentRectangleIndex = GraphikaZones.Plot.FIndIndexOfCurrentRectangle(RegionsList, new PointF(zoomButton.Location.X, zoomButton.Location.Y + 5));
            GraphikaZones.Operations.Zoom(RegionsList, GZ.CurrentRectangleIndex, GraphikaZones.Operations.ZoomType.ZoomYout);
            if (RegionsList[GZ.CurrentRectangleIndex].MaxMinCoordsInRegion.Height != 0)
                GZ.VertScrollsList[GZ.CurrentRectangleIndex].Maximum = (int)(10 * (RegionsList[GZ.CurrentRectangleIndex].ArchiveRectangle.Height /
                RegionsList[GZ.CurrentRectangleIndex].MaxMinCoordsInRegion.Height));
            RefreshDrawPanel();
        }

        /// <summary>
        /// Resets the region's visible vertical range to the full archive top and height. The ratio
        /// is then 1, so Maximum becomes 10 and Value becomes 5, which centres the thumb. If the
        /// archive height is zero, Maximum keeps its old value and Value is set to half of it.
        /// </summary>
        public void ClickRavnoZoom(object sender, EventArgs e)
        {
            var zoomButton = (Button)sender;
            GZ.CurrentRectangleIndex = GraphikaZones.Plot.FIndIndexOfCurrentRectangle(RegionsList, new PointF(zoomButton.Location.X, zoomButton.Location.Y + 5));
            VScrollBar actual = GZ.VertScrollsList[GZ.CurrentRectangleIndex];
            RegionsList[GZ.CurrentRectangleIndex].MaxMinCoordsInRegion.Location = new PointF
                (RegionsList[GZ.CurrentRectangleIndex].MaxMinCoordsInRegion.X, RegionsList[GZ.CurrentRectangleIndex].ArchiveRectangle.Top);
            RegionsList[GZ.CurrentRectangleIndex].MaxMinCoordsInRegion.Height = RegionsList[GZ.CurrentRectangleIndex].ArchiveRectangle.Height;
            if (RegionsList[GZ.CurrentRectangleIndex].MaxMinCoordsInRegion.Height != 0)
                actual.Maximum = (int)(10 * (RegionsList[GZ.CurrentRectangleIndex].ArchiveRectangle.Height /
                RegionsList[GZ.CurrentRectangleIndex].MaxMinCoordsInRegion.Height));
            actual.Value = actual.Maximum / 2;
            RefreshDrawPanel();
        }

        /// <summary>
        /// Finds the region from the scroll bar's own position with the same 5-pixel offset, then
        /// recomputes the region's start coordinate from Maximum and the new value.
        /// </summary>
        public void VerticalSingleScrollBarScroll(object sender, ScrollEventArgs e)
        {
            VScrollBar actual = (VScrollBar)sender;
            GZ.CurrentRectangleIndex = GraphikaZones.Plot.FIndIndexOfCurrentRectangle(RegionsList, new PointF(actual.Location.X, actual.Location.Y + 5));
            GraphikaZones.Operations.CalcStartCoordAfterYscroll(actual.Maximum, e.NewValue, RegionsList, GZ.CurrentRectangleIndex);
            RefreshDrawPanel();
        }
        private void SvPanel_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
        }


        /// <summary>
        /// Turns the scroll position into a fraction of Maximum and scales the content height minus
        /// 80% of the panel height by it. For example, a content height of 1000 and a panel height
        /// of 500 give a range of 600, so value 5 of 10 sets ContactsTop to -300. A negative range
        /// is clamped to 0, which pins the content at the top.
        /// </summary>
        private void ContactsInterfaceScroll_Scroll(object sender, ScrollEventArgs e)
        {
            VScrollBar actual = sender as VScrollBar;
            if (actual != null)
            {
                int value = actual.Maximum;
                try { value = e.NewValue; }
                catch { }
                double mvalue = value * 1.0 / actual.Maximum;
                double max = GI.ContactsBottom - GI.ContactsTop - 0.8 * ContactsPanel.Height;
                if (max < 0) max = 0;
                GI.ContactsTop = (int)(-(mvalue * max));
                ContactsPanel.Refresh();

            }
        }

        /// <summary>
        /// Same calculation as the contacts scroll, but it uses the signal bounds and height of
        /// PotokInterfacePanel and sets GI.SignalsTop.
        /// </summary>
        private void SignalsInterfaceScroll_Scroll(object sender, ScrollEventArgs e)
        {
            VScrollBar actual = sender as VScrollBar;
            if (actual != null)
            {
                int value = actual.Maximum;
                try { value = e.NewValue; }
                catch { }
                double mvalue = value * 1.0 / actual.Maximum;
                double max = GI.SignalsBottom - GI.SignalsTop - 0.8 * PotokInterfacePanel.Height;
                if (max < 0) max = 0;
                GI.SignalsTop = (int)(-(mvalue * max));
                PotokInterfacePanel.Refresh();
            }
        }

        /// <summary>
        /// Flips the check mark by hand, copies it into GI.OptimizeContactsView, and redraws all
        /// three panels, since each one depends on that setting.
        /// </summary>
        private void оптимизироватьОтображениеКонтактовToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            оптимизироватьОтображениеКонтактовToolStripMenuItem1.Checked = !оптимизироватьОтображениеКонтактовToolStripMenuItem1.Checked;
            GI.OptimizeContactsView = оптимизироватьОтображениеКонтактовToolStripMenuItem1.Checked;
            RefreshDrawPanel();
            RefreshDrawInterfacePanel();
            RefreshDrawInterfaceContactsPanel();
        }

        /// <summary>
        /// Sets the scroll Maximum to content height divided by panel height, with a floor of 10.
        /// For example, 3000 / 400 gives 7, which is raised to 10. A zero panel height is skipped
        /// to avoid dividing by zero.
        /// </summary>
        private void ContactsPanel_Resize(object sender, EventArgs e)
        {
            if (GI != null && ContactsPanel.Height != 0)
            {
                ContactsInterfaceScroll.Maximum = (int)((GI.ContactsBottom - GI.ContactsTop) / (float)ContactsPanel.Height);
                if (ContactsInterfaceScroll.Maximum < 10)
                {
                    ContactsInterfaceScroll.Maximum = 10;
                }
            }
        }

        private void SignalsInterfaceScroll_ValueChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Captures memoryImage before the dialog opens. The result of ShowDialog is not checked in
        /// this method.
        /// </summary>
        private void сохранитьДляПротоколаToolStripMenuItem_Click(object sender, EventArgs e)
        {
            memoryImage = CreateMemoryImage();
            saveFileDialog1.ShowDialog();
        }
    }
}
