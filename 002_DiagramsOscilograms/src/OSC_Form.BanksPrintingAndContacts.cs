/*
 * Handles several whole-plot operations for the oscillogram form. It reloads setting banks from
 * XML into a stream named "bank", loads contact events into a stream named "cont", and imports or
 * exports COMTRADE data. It also renders every drawing layer into one bitmap for printing or
 * saving, changes background and signal colours, and lays out the zoom and scroll controls. The
 * handlers share three collections: PotoksList (the streams), ListVizualPotok (per-stream colour
 * and interface data, looked up by the same stream index in several handlers) and
 * GZ.StructOb.SignalsSeriesList (the series that are actually drawn). Most handlers change these
 * lists and then call RefreshDrawPanel and the interface-panel refresh methods, so the screen only
 * changes after those calls. Saving a picture takes two steps: memoryImage is rendered first, and
 * the save dialog's FileOk handler writes it to disk later.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using static DiagramsOscilograms.GraphikaZones;
using System.Xml;
using static DiagramsOscilograms.GraphikaZones.Structures;
using static DiagramsOscilograms.Potok;
using System.Xml.Linq;
using System.Drawing.Printing;
using System.Drawing.Imaging;
using static DiagramsOscilograms.GraphicsInterface;
using VectorControl;

namespace DiagramsOscilograms
{
    public partial class OSC_Form
    {




        #region //Методы связанные с обновлением всей осциллограммы и банков уставок

        /// <summary>
        /// Перезагрузка уставок
        /// </summary>
        /// <param name="xel"></param>
        public void LoadBanksFromXml(XElement xel)
        {
            // A null element does nothing at all, so a caller whose XML has no "Banks" child
            // leaves the current banks and signals untouched.
            if (xel != null)
            {
                // The raw element is stored and the banks are configured before the bank graphics
                // and series lists are cleared and rebuilt below.
                BanksXel = xel;
                ConfigurateBanks();

                Banks.GraphBanksList.Clear();
                GZ.StructOb.BanksSeriesList.Clear();

                // Finds the stream named "bank"; if several have that name, the last one found
                // wins.
                int indexOfPotok = -1;
                for (int i = 0; i < PotoksList.Count; i++)
                {
                    if (PotoksList[i].PotokName == "bank") indexOfPotok = i;
                }
                // Adds the missing stream to PotoksList and ListVizualPotok together, so the new
                // index (Count - 1) points to matching entries in both lists.
                if (indexOfPotok == -1)//если данного потока нет то создаем его
                {
                    PotoksList.Add(new StructurePotok());
                    PotoksList.Last().PotokName = "bank";
                    ListVizualPotok.Add(new InterfacePotok());
                    ListVizualPotok.Last().PotokName = "bank";
                    PotoksList.Last().PotokusTypus=StructurePotok.PotokType.signal;
                    indexOfPotok = PotoksList.Count - 1;
                }

                //загружаем все паттерны которые есть в XML
                Banks.LoadBanksList(RegionsList, indexOfPotok, gd, xel);

                //Перерисовываем графику
                Markers.MovableInd = -1;
                // MovableInd is reset first so that no marker is treated as being dragged while
                // the rectangles are recomputed for the new data.
                Markers.ChangeRectangeLocation(RegionsList, new PointF(), true);
                //если необходимо то нужно добавить сведения о мощностях
                if (pl[(int)PlacementRectanglesStruct.KeyRect.ActiveReaktiv].Check)
                {
                    // The power values are added to BanksSeriesList before the copy below, so the
                    // inserted banks include them.
                    AddDeistvValues(ref GZ.StructOb.BanksSeriesList);
                }
                // Takes a snapshot of the bank series as they stand after loading, so it can be
                // inserted into the signal list as one block.
                var banks = new GraphikaZones.Structures.Series[GZ.StructOb.BanksSeriesList.Count];
                GZ.StructOb.BanksSeriesList.CopyTo(banks, 0);
                //удаляем из сигналов все сигналы принадлежащие данному потоку 
                if (indexOfPotok != -1)
                {
                    // Removes every series that belongs to the bank stream. Stepping i back after
                    // RemoveAt keeps the element that slid into slot i from being skipped.
                    for (int i = 0; i < GZ.StructOb.SignalsSeriesList.Count; i++)
                    {
                        if (GZ.StructOb.SignalsSeriesList[i].PotokId == indexOfPotok)
                        {
                            GZ.StructOb.SignalsSeriesList.RemoveAt(i); i--;
                        }
                    }
                }
                //вставляем обратно в самое их начало банки
                if (indexOfPotok == 0)
                {
                    // If the bank stream is stream 0, its series go at the very start of the drawn
                    // list.
                    GZ.StructOb.SignalsSeriesList.InsertRange(0, banks);
                }
                else
                {
                    // Otherwise the banks are inserted before the last series whose PotokId equals
                    // the next stream's index. If no such series exists, they are appended at the
                    // end.
                    int sIndex = -1;
                    for (int j = 0; j < GZ.StructOb.SignalsSeriesList.Count; j++)
                    {
                        if (GZ.StructOb.SignalsSeriesList[j].PotokId == indexOfPotok + 1) sIndex = j;
                    }
                    if (sIndex != -1) GZ.StructOb.SignalsSeriesList.InsertRange(sIndex, banks);
                    else GZ.StructOb.SignalsSeriesList.AddRange(banks);
                }
                //Рассчитываем новую точку перепоска
                FindSignalPointsArea();

                //если необходимо то перерисоываем спектры
                if (pl[(int)PlacementRectanglesStruct.KeyRect.Spectr].Check)
                {
                    // The spectrum region is deleted and then added again so that it is rebuilt
                    // from the new signal set.
                    DeleteSpectrRegion();
                    AddSpectrRegion();
                }

                //Создаем Панель текущего потока
                CreateVizualPanelFromDrawData(indexOfPotok, StructurePotok.PotokType.signal);

                // The region count is recalculated before both zoom resets run. The handlers are
                // called directly with null arguments, so they must not rely on sender or e.
                SetNRegions(true, true, false);
                ZoomRavnoY_Click(null, null);
                ZoomRavnoX_Click(null, null);
                RefreshDrawPanel();
                RefreshDrawInterfacePanel();
            }            
        }
        /// <summary>
        /// метод подгружает уставки и сигналы из xml файла
        /// </summary>
        /// <param name="FileName"></param>
        public void LoadBanksFromXmlByFileName(string FileName)
        {
            // Any exception from loading or parsing is caught and ignored, with no message. A root
            // without a "Banks" child passes null, which LoadBanksFromXml ignores.
            try
            {
                XDocument xdoc = System.Xml.Linq.XDocument.Load(FileName);
                if (xdoc.Root.HasElements)
                {
                    LoadBanksFromXml(xdoc.Root.Element("Banks"));
                }
            }

            catch { }
        }

        #endregion //Методы связанные с обновлением всей осциллограммы и банков уставок

        #region //Работа с панелью отображения имен сигналов и сигналов контактов 
        //=====================Панель содержит в себе  список всех потоков, сгруппированных по 2-3-3-3-3
        //=====================Элементы потоков можно выделять как отображаемые или нет, окрашивать
        #region //Меню тулштриптсенью для того чтобы панель с интерфейическими подписями прятать
        private void показатьToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Turns on the tooltip component and the toolbar item tooltips together, and keeps the
            // two menu checks opposite each other.
            toolTip1.Active = true;
            toolStrip1.ShowItemToolTips = true;
            показатьToolStripMenuItem.Checked = true;
            скрытьToolStripMenuItem.Checked = false;
        }

        private void скрытьToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The counterpart of the show handler: it turns off both tooltip sources and flips the
            // checks.
            toolTip1.Active = false;
            toolStrip1.ShowItemToolTips = false;
            скрытьToolStripMenuItem.Checked = true;
            показатьToolStripMenuItem.Checked = false;
        }
        #endregion

        /// <summary>
        /// Event on interface panel, selecting the choosen parameter
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PotokInterfacePanel_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // The lookup returns either an empty string or "stream_signal". The colour dialog
            // opens only when a signal was hit.
            string result = FindSignalByClickOnInterfacePanel(PotokInterfaceCoord, true);
            if (result != "" && colorDialog1.ShowDialog() == DialogResult.OK)
            {
                string[] s = result.Split('_');
                // Both parts of the key are parsed as 16-bit integers and then used directly as
                // indexes into ListVizualPotok and its colour list.
                int i = Convert.ToInt16(s[0]);//номер потока в котором лежит этот сигнал
                int j = Convert.ToInt16(s[1]);//номер сигнала в потоке
                InterfacePotok VP = ListVizualPotok[i];
                VP.ListColorsSignals[j] = colorDialog1.Color;
                // Every drawn series with the same stream name and in-stream id gets the new
                // colour, so the interface panel and the plot stay in step.
                for (int k = 0; k < GZ.StructOb.SignalsSeriesList.Count; k++)
                {
                    if (GZ.StructOb.SignalsSeriesList[k].PotokName == PotoksList[i].PotokName
                    && GZ.StructOb.SignalsSeriesList[k].SIgnalsIdInPotok == j)
                    {
                        GZ.StructOb.SignalsSeriesList[k].cvet = colorDialog1.Color;
                    }
                }
                ChangeVisibleOfPressSignal(e, PotokInterfacePanel, true, false);
            }
        }
        /// <summary>
        /// Turns a (stream, signal) pair into one flat index by adding up the signal counts of all
        /// earlier streams. For example, with streams of 3 and 5 signals, (2, 1) gives 3 + 5 + 1 =
        /// 9.
        /// </summary>
        private int COnvertPotokSigIdsToDrawSigId(int i, int j)
        {
            int res = 0;
            for (int k = 0; k < i; k++)//[k Count],[Count] [Count] 
            {
                res += PotoksList[k].Signals.Count;//0...Count-1
            }
            return res + j;
        }
        #endregion
        #region // Печать

        private void toolStripButton5_Click(object sender, EventArgs e)
        {
            // Printing uses the printer the user chose in the dialog. PRD renders each page.
            if (printDialog1.ShowDialog() == DialogResult.OK)
            {
                PrintDocument doc = new PrintDocument();
                doc.PrintPage += new PrintPageEventHandler(PRD);
                doc.DocumentName = "Document1";
                doc.PrinterSettings = printDialog1.PrinterSettings;
                doc.Print(); 
            }
        }

        /// <summary>
        /// Rebuilds the bitmap and draws it at the page origin. HasMorePages is never set, so a
        /// single page is printed.
        /// </summary>
        private void PRD(Object sender, PrintPageEventArgs e)
        {
            Graphics gf = e.Graphics;
            memoryImage = CreateMemoryImage();
            gf.DrawImage(memoryImage, 0, 0);
        }
        #endregion
        #region // методы сохранения графики и печати
        /// <summary>
        /// Создаем битмап с измененнными размерами чтобы потом его сохранить в файл
        /// </summary>
        /// <returns></returns>
        public Bitmap CreateMemoryImage()
        {
            // The PictureBox only supplies a Graphics object. The Bitmap constructor takes its
            // resolution from it, and the height reaches the bottom of the last region, so
            // RegionsList must not be empty.
            PictureBox picbox = new PictureBox();
            picbox.BackColor = SvPanel.BackColor;
            memoryImage = new Bitmap(SvPanel.Width, (int)RegionsList.Last().PixelRectangleInPanel.Bottom, picbox.CreateGraphics());
            Graphics gt = Graphics.FromImage(memoryImage);
            // Every drawing helper is pointed at the bitmap's Graphics before MainDrawMethode
            // runs, so all layers (banks, markers, signals, spectra) end up in one image.
            Banks.CurrentGraphics = gt;//Графика уставок
            Markers.CurrentGraphics = gt;//Графика Маркеров
            Gosc.CurrentGraphics = gt;//Графика Госта
            GZ.CurrentGraphics = gt;//Графика Сигналов и фазоров
            SpectrOb.CurrentGraphics = gt;//Графика спектров
            GZ.RegionsList = RegionsList.ToList();
            MainDrawMethode(gt);
            return memoryImage;
        }
        private void удалитьТекущийМаркерToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // LastMoovable indexes MarksList when SIngleMarker is set and ParaMarkers otherwise.
            // The Count checks skip the removal if the index is out of range. The panel is redrawn
            // in every case.
            if (Markers.LastMoovable != -1)
            {
                if (Markers.SIngleMarker && Markers.MarksList.Count > Markers.LastMoovable)
                {
                    Markers.MarksList.RemoveAt(Markers.LastMoovable);
                }
                if (!Markers.SIngleMarker && Markers.ParaMarkers.Count > Markers.LastMoovable)
                {
                    Markers.ParaMarkers.RemoveAt(Markers.LastMoovable);
                }
            }
            RefreshDrawPanel();
        }
        private void сохранитьКартинкуToolStripMenuItem_Click(object sender, EventArgs e)
        {

            // The image is rendered before the dialog opens because saveFileDialog1_FileOk writes
            // memoryImage rather than drawing it again.
            memoryImage = CreateMemoryImage();
            saveFileDialog1.ShowDialog();
        }



        #endregion
        #region // Работа с файлами Comtrade
        /// <summary>
        /// метод для экспорта текущих сигналов в Комтрейд
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void экспортВКомтрейдToolStripMenuItem_Click(object sender, EventArgs e)
        {

            // Only visible series of Signal or Contact type are exported.
            List<Series> SeriesToComtrade = new List<Series>();

            if (GZ.StructOb.SignalsSeriesList != null)
            {
                SeriesToComtrade = GZ.StructOb.SignalsSeriesList.Where(a => ((a.dattype == Series.DataType.Signal ||
                a.dattype == Series.DataType.Contact) && a.visible == true)).ToList();
            }

            // Both bounds start at 0, so globalLast is at least 0 and globalFirst is at most 0.
            // For example, series spanning 0.5–2 and 1–3 give globalLast = 3 and globalFirst = 0.
            double globalLast = 0;
            foreach (Series S in SeriesToComtrade)
            {
                globalLast = Math.Max(globalLast, S.AlRealPoints.Last().X);
            }
            double globalFirst = 0;
            foreach (Series S in SeriesToComtrade)
            {
                globalFirst = Math.Min(globalFirst, S.AlRealPoints.First().X);
            }

            // Each exported series gets new point and channel lists. Adding or removing items in
            // the range form therefore does not change the lists behind the plot.
            List<Series> OutList = new List<Series>();
            foreach (Series S in SeriesToComtrade)
            {
                OutList.Add(new Series());
                foreach (PointF P in S.AlRealPoints)
                {
                    OutList.Last().AlRealPoints.Add(P);
                }

                OutList.Last().Phase = S.Phase;
                OutList.Last().IUtype = S.IUtype;
                OutList.Last().visible = S.visible;
                OutList.Last().name = S.name;
                OutList.Last().dattype = S.dattype;
                OutList.Last().DrawByFormula = S.DrawByFormula;
                OutList.Last().ChanList = new List<Series.Chanel>();
                foreach (Series.Chanel ch in S.ChanList)
                {
                    OutList.Last().ChanList.Add(ch);
                }
            }
            // A new range form is built from the current data, replacing any earlier one.
            if (cr != null) cr.Dispose();
            // If Show throws on the first form, a fresh one is built from the same data and shown.
            // The form is then given focus if it does not already have it.
            cr = new f_ComtradeRange(OutList, globalLast, globalFirst, this);
            try {
                cr.Show();
            }
            catch {
                cr = new f_ComtradeRange(OutList, globalLast, globalFirst, this);
                cr.Show();
            }
            if (!cr.Focused ) cr.Focus();
        }
        #endregion
        #region // Копирование и инвертирование фона
        private void задатьФонToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (colorDialog1.ShowDialog() == DialogResult.OK)
            {
                // The chosen colour is kept in backcolor and copied into every region's style. The
                // panel is redrawn even when the dialog is cancelled.
                backcolor = colorDialog1.Color;
                for (int i = 0; i < RegionsList.Count; i++)
                {
                    RegionsList[i].StyleOb.ColorBack = colorDialog1.Color;
                }
            }
            RefreshDrawPanel();
        }

        private void инвертироватьФонToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Color newsetting = backcolor;
            // Each colour channel is inverted as 255 minus its value, and alpha is kept. For
            // example, (30, 144, 255) becomes (225, 111, 0). Inverting twice restores the original
            // colour.
            newsetting = Color.FromArgb(newsetting.A, 255 - newsetting.R, 255 - newsetting.G, 255 - newsetting.B);
            backcolor = newsetting;
            for (int i = 0; i < RegionsList.Count; i++)
            {
                RegionsList[i].StyleOb.ColorBack = newsetting;
            }
            RefreshDrawPanel();
        }
        #endregion

        private void toolStripTextBox1_TextChanged(object sender, EventArgs e)
        {

        }


        private void поМеткамToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Sets the step item to the opposite of this item's current check, so the two display
            // modes never show the same state.
            поШагуToolStripMenuItem.Checked = !поМеткамToolStripMenuItem.Checked;
            RefreshDrawPanel();
        }

        private void поШагуToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The mirror of the handler above: it sets the marks item to the opposite of this
            // item's check.
            поМеткамToolStripMenuItem.Checked = !поШагуToolStripMenuItem.Checked;
            RefreshDrawPanel();
        }
        //Вставляем цвета осциллограмм в соответствии с ключом 
        Color GetColorFromIndex(int index)
        {
            Color cl;
            // Indexes 0–3 and 4–7 give the same four colours (yellow, green, red, gray). 8 and 9
            // have their own colours, and any other value, including a negative one, gives ivory.
            // For example, index 6 gives red.
            switch (index) {
                case 0:
                    cl = Color.Yellow;
                    break;
                case 1:
                    cl = Color.Green;
                    break;
                case 2:
                    cl = Color.Red;
                    break;
                case 3:
                    cl = Color.Gray;
                    break;
                case 4:
                    cl = Color.Yellow;
                    break;
                case 5:
                    cl = Color.Green;
                    break;
                case 6:
                    cl = Color.Red;
                    break;
                case 7:
                    cl = Color.Gray;
                    break;
                case 8:
                    cl = Color.Maroon;
                    break;
                case 9:
                    cl = Color.LimeGreen;
                    break;
                default:
                    cl = Color.Ivory;
                    break;
            }


            return cl;
        }

        private void сбросЦветовПоУмолчаниюToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Picks a colour from the lower-cased series name. Later checks override earlier ones,
            // so "ia_ub" ends up green, and a name with no phase marker becomes black.
            for (int i = 0; i < GZ.StructOb.SignalsSeriesList.Count; i++)
            {
                Color Cl = Color.Black;
                string Name = GZ.StructOb.SignalsSeriesList[i].name.ToLower();
                if (Name.Contains("ia") || Name.Contains("ua")) Cl = Color.Yellow;
                if (Name.Contains("ib") || Name.Contains("ub")) Cl = Color.Green;
                if (Name.Contains("ic") || Name.Contains("uc")) Cl = Color.Red;
                GZ.StructOb.SignalsSeriesList[i].cvet = Cl;
                // PotokId and SIgnalsIdInPotok must be valid indexes into ListVizualPotok and its
                // colour list, because the interface colour is kept in step here.
                ListVizualPotok[GZ.StructOb.SignalsSeriesList[i].PotokId].ListColorsSignals[GZ.StructOb.SignalsSeriesList[i].SIgnalsIdInPotok] = Cl;
            }
            RefreshDrawInterfacePanel();
            RefreshDrawPanel();
        }

        /// <summary>
        /// Методя который по имени ищет в ListVizualPotok индекс к которому он принадлежит
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private int GetIndexOfVizualPotokByName(string name)
        {
            // Returns the index of the last stream with a matching name, or -1 if there is none.
            int res = -1;
            for (int i = 0; i < ListVizualPotok.Count; i++)
            {
                if (ListVizualPotok[i].PotokName == name)
                {
                    res = i;
                }
            }
            return res;
        }



        #region //Для работы с контактами

        private void загрузитьXMLКонтактыToolStripMenuItem_Click(object sender, EventArgs e)
        {

            // The file is loaded only after the dialog is confirmed.
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                LoadContsFromXml(openFileDialog1.FileName);
            }
        }

        public void LoadContsFromXml(string FileName)
        {
            XDocument xdoc;
            try
            {
                // Reads the root's "Events" element. Any exception during loading or parsing is
                // caught and ignored.
                xdoc = System.Xml.Linq.XDocument.Load(FileName);
                XElement events = xdoc.Root.Element("Events");
                LoadContsFromXml(events);
            }
            catch { }
        }
        public void LoadContsFromXml(XElement events)
        {
            // After the contacts are loaded, contacts are switched to drawing each one separately,
            // the regions are levelled and recounted, and then all three panels are redrawn.
            ContactsLoad(events, gd);
            EachOutEach = true;
            VirovnRegions(true);
            SetNRegions(true, true, false);
            RefreshDrawPanel();
            RefreshDrawInterfacePanel();
            RefreshDrawInterfaceContactsPanel(); 

        }
        private void AddNewContactsToDrawAndPotoks(List<List<PointF>> Contacts)
        {
            AddContactsToSignals(Contacts);
        }
        private void DeleteContacts()
        {
        }
        private bool CheckContactToAdd(List<PointF> Points)
        {
            // Returns true if any point has a Y value of exactly 1. An empty list returns false,
            // so that contact is never added.
            bool res = false;
            for (int i = 0; i < Points.Count; i++)
            {
                if (Points[i].Y == 1) res = true;
            }
            return res;
        }
        private void AddContactsToSignals(List<List<PointF>> ContactsList)
        {
            // Appends a new contact stream named "cont" that is marked as received. Contacts that
            // never reach 1 are left out of both the stream and the drawn list.
            PotoksList.Add(new StructurePotok());
            PotoksList.Last().PotokName = "cont";
            PotoksList.Last().PotokusTypus = StructurePotok.PotokType.contact;
            PotoksList.Last().Recieved = true;
            PotoksList.Last().Signals = new List<StructurePotok.Signal>();

            //Добавляем все контакты в осциллограммы
            for (int i = 0; i < ContactsList.Count; i++)
            {
                if (CheckContactToAdd(ContactsList[i]))
                {
                    StructurePotok.Signal Sgnl = new StructurePotok.Signal(StructurePotok.Signal.type.signal);
                    Sgnl.color = Color.Blue;
                    Sgnl.visible = true;
                    // The stream signal and the drawn series each get their own copy of the points
                    // from ToList.
                    Sgnl.RealPoints = ContactsList[i].ToList();
                    PotoksList.Last().Signals.Add(Sgnl);
                    GZ.StructOb.SignalsSeriesList.Add(new Series());
                    GZ.StructOb.SignalsSeriesList.Last().AlRealPoints = ContactsList[i].ToList();
                    GZ.StructOb.SignalsSeriesList.Last().cvet = Color.Blue;
                    GZ.StructOb.SignalsSeriesList.Last().dattype = GraphikaZones.Structures.Series.DataType.Contact;
                    // The name comes from the contact's position in the input list, so skipped
                    // contacts leave gaps. If the second contact is skipped, the names are "1" and
                    // "3".
                    GZ.StructOb.SignalsSeriesList.Last().name = (i + 1).ToString();
                    // PotokId and RectangleIndex are set to 0 here, not to the index of the new
                    // stream.
                    GZ.StructOb.SignalsSeriesList.Last().PotokId = 0;
                    GZ.StructOb.SignalsSeriesList.Last().RectangleIndex = 0;
                    GZ.StructOb.SignalsSeriesList.Last().visible = true;
                    GZ.StructOb.SignalsSeriesList.Last().UTCfirstPointTime = 0;
                }
            }
        }
        /// <summary>
        /// Метод удаляет все потоки относящиеся к контактам
        /// </summary>
        private void DeleteCOntactsPotoks()
        {
            // Removes every stream of contact type. Stepping i back after RemoveAt keeps the next
            // element from being skipped.
            for (int i = 0; i < PotoksList.Count; i++)
            {
                if (PotoksList[i].PotokusTypus == StructurePotok.PotokType.contact)
                {
                    PotoksList.RemoveAt(i); i--;
                }
            }
        }


        #endregion
        /// <summary>
        /// Метод удаляет все сигналы контактов из текущего сигнального списка 
        /// </summary>
        private void ClearContactsFromSignals()
        {
            // Removes every drawn series of Contact type, using the same step-back loop as the
            // stream removal.
            for (int i = 0; i < GZ.StructOb.SignalsSeriesList.Count; i++)
            {
                if (GZ.StructOb.SignalsSeriesList[i].dattype == GraphikaZones.Structures.Series.DataType.Contact)
                {
                    GZ.StructOb.SignalsSeriesList.RemoveAt(i); i--;
                }
            }
        }

        #region //разные события


        private void saveFileDialog1_FileOk(object sender, CancelEventArgs e)
        {
            try
            {
                // The chosen name always has its extension replaced with .bmp, so "trace.png"
                // becomes "trace.bmp". Any error while saving is caught and ignored.
                BmpPath = System.IO.Path.ChangeExtension(saveFileDialog1.FileName, ".bmp");
                memoryImage.Save(BmpPath, System.Drawing.Imaging.ImageFormat.Bmp);
            }
            catch 
            {
            }
        }
        /// <summary>
        /// Пересчет позиции и размера элементов при изменении размера окна. Вызов методов в случае каких либо измнений
        /// </summary>
        public void CalcSize()
        {
            // The panel is refreshed before the controls are moved. Control positions are worked
            // out from the bottom-right corner.
            RefreshDrawPanel();
            if (!FullScreenGraphik)
            {
                splitContainer1.Visible = true;
                // In normal mode the signal panel leaves room on the right for the Y-zoom column
                // plus 2 pixels.
                SvPanel.Width = SvPanel.Parent.Width - ZoomRavnoY.Width-2;
            }
            else
            {
                splitContainer1.Visible = false;
                panel1.Width = panel1.Parent.Width;
                panel1.Height = panel1.Parent.Height;
            }
            ravno.Height = 23;
            ravno.Width = 23;
            // The 23×23 "ravno" button sits in the bottom-right corner and is the anchor for all
            // the other controls.
            ravno.Location = new Point(ravno.Parent.Width - ravno.Width, ravno.Parent.Height - ravno.Height);

            // The X-zoom buttons are placed right to left, each one to the left of the previous,
            // on ravno's row.
            ZoomRavnoX.Location = new Point(ravno.Left - ZoomRavnoX.Width, ravno.Top);
            ZoomPlusX.Location = new Point(ZoomRavnoX.Left - ZoomPlusX.Width, ravno.Top);
            ZoomMinusX.Location = new Point(ZoomPlusX.Left - ZoomMinusX.Width, ravno.Top);

            hScroll.Top = ravno.Top;
            // The horizontal scrollbar stretches from its own left edge to the leftmost X-zoom
            // button.
            hScroll.Width = ZoomMinusX.Location.X - hScroll.Location.X;
            hScroll.Height = ZoomMinusX.Height;

            AutoZoomPanel.Location = new Point(SvPanel.Width - AutoZoomPanel.Width - 7, 2);

            // The Y-zoom buttons stack upward above ravno along panel1's right edge.
            ZoomRavnoY.Location = new Point(panel1.Width - ZoomRavnoY.Width, ravno.Top - ZoomRavnoY.Height);
            ZoomPlusY.Location = new Point(panel1.Width - ZoomPlusY.Width,ZoomRavnoY.Top- ZoomPlusY.Height);
            ZoomMinusY.Location = new Point(panel1.Width - ZoomMinusY.Width,ZoomPlusY.Top - ZoomMinusY.Height);

            vScroll.Left = ravno.Left;
            vScroll.Width = ravno.Width;
            // The vertical scrollbar runs from the top of the panel down to the top Y-zoom button,
            // and is then set up for the new size.
            vScroll.Height = ZoomMinusY.Top;
            SetverticallScroll();
           

        }

        #endregion



        private void f_MainForm_Resize(object sender, EventArgs e)
        {
        }

        private void разнестиСобратьКонтактыToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Switches between drawing contacts separately and drawing them together, then
            // redraws.
            ContactsGraphika.EachOutDraw = !ContactsGraphika.EachOutDraw;
            RefreshDrawPanel();
        }

        private void выбратьВсеКонтактыToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Marks every signal in every contact stream as visible, then redraws the contacts
            // panel, interface panel and plot.
            for (int i = 0; i < PotoksList.Count; i++)
            {
                if (PotoksList[i].PotokusTypus == StructurePotok.PotokType.contact)
                {
                    for (int j = 0; j < PotoksList[i].Signals.Count; j++)
                    {
                        CHangeSomeSignalVIsibility(i, j, true, true);
                    }
                }
            }
            RefreshDrawInterfaceContactsPanel();
            RefreshDrawInterfacePanel();
            RefreshDrawPanel();
        }

        private void убратьВыборВсехКонтактовToolStripMenuItem_Click(object sender, EventArgs e)
        {

            // The counterpart of select-all: it marks every contact-stream signal as hidden, then
            // redraws all three panels.
            for (int i = 0; i < PotoksList.Count; i++)
            {
                if (PotoksList[i].PotokusTypus == StructurePotok.PotokType.contact)
                {
                    for (int j = 0; j < PotoksList[i].Signals.Count; j++)
                    {
                        CHangeSomeSignalVIsibility(i, j, false, true);
                    }
                }
            }
            RefreshDrawInterfaceContactsPanel();
            RefreshDrawInterfacePanel();
            RefreshDrawPanel();

        }


        #region // Осбые события панели с интерфейсом - изменение размера и всплывающие надписи
        private void PotokInterfacePanel_MouseUp(object sender, MouseEventArgs e)
        {
            // Releasing the mouse ends any drag of the signals scrollbar slider.
            GI.SignalsScroll.polzunok.PolzunokActive = false;
        }

        private void InterfaceSquaresSize_MouseLeave(object sender, EventArgs e)
        {
        }

        private void InterfaceSquaresSize_MouseEnter(object sender, EventArgs e)
        {
        }
        #endregion


        #region // Панель отображения контактов

        private void ContactsPanel_Paint_1(object sender, PaintEventArgs e)
        {


            try
            {
                //Устанавливаем опцию вертикального прокручивания
                if (GI.ContactsBottom - GI.ContactsTop > ContactsPanel.Height)
                {
                    ContactsInterfaceScroll.Width = 20;
                    // Maximum is the integer ratio of content height to panel height, with a
                    // minimum of 5. For example, 1000/300 gives 3, which is raised to 5, while
                    // 2000/300 gives 6.
                    ContactsInterfaceScroll.Maximum = (int)((GI.ContactsBottom - GI.ContactsTop) / (float)ContactsPanel.Height);
                    if (ContactsInterfaceScroll.Maximum < 5) ContactsInterfaceScroll.Maximum = 5;
                }
                else
                {
                    ContactsInterfaceScroll.Width = 0;
                    // When everything fits, the scrollbar is hidden by giving it zero width, and
                    // the content is pinned to the top.
                    GI.ContactsTop = 0;
                }

                // Drawing uses the Graphics of this paint event. Any exception is written to
                // gd.ErrorsLog instead of leaving the handler.
                GI.ContactsGraphics = e.Graphics;
                GraphicsInterface.DrawContactsOnPanel(PotoksList, ListVizualPotok, ContactsPanel, GI, ContactsInterfaceScroll);
            }
            catch (Exception ex)
            {
                gd.ErrorsLog.Add(ex.ToString());
            }
        }


        #region // #### Обработка событий перемещения по панели контактов 

        private void ContactsPanel_MouseMove(object sender, MouseEventArgs e)
        {
            // The pointer position is stored in PotokInterfaceCoord, the same field the interface
            // panel's double-click lookup reads.
            PotokInterfaceCoord = e.Location;
            GI.ContactsScroll.polzunok.PolzunokActive = false;

            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                // Scrolling is handled only while the left button is held. The panel is repainted
                // on every move so that hover and scroll changes show at once.
                InterfaceScrollMooving(e.Location, ContactsPanel, GI.ContactsScroll);
            }
            ContactsPanel.Refresh();
        }

        private void ContactsPanel_MouseUp(object sender, MouseEventArgs e)
        {
            // Releasing the mouse ends any drag of the contacts scrollbar slider.
            GI.ContactsScroll.polzunok.PolzunokActive = false;
            
        }

        private void ContactsPanel_MouseClick(object sender, MouseEventArgs e)
        {
            //при одиночном щелчке меняем видимость сигнала
            if (e.Clicks == 1)
            {
                // A single click toggles the visibility of the contact under the pointer. A left
                // click also goes through scroll handling.
                ChangeVisibleOfPressSignal(e, ContactsPanel, false, false);
                
            }

            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                InterfaceScrollMooving(e.Location, ContactsPanel, GI.ContactsScroll);
            }
        }

        #endregion

        #endregion
        private void структураЦветовИОбозначенийToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // Shows the existing form, and builds a new one if Show throws, for example when
                // ssf is null or has been disposed.
                ssf.Show();
            }
            catch
            {
                ssf = new SignalsSettings(this);
                ssf.Show();
            }
        }

        private void настроитьПараметрыToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // Uses the same show-or-recreate pattern as the settings form, and then gives the
                // spectrum form focus.
                sf.Show();
            }
            catch
            {
                sf = new SpectrForm(gd);
                sf.Show();
            }
            sf.Focus();
        }

        private void ContactsPanel_SizeChanged(object sender, EventArgs e)
        {
            RefreshDrawInterfaceContactsPanel();
        }

        private void времяВсегдаНулевоеToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Time deltas are calculated only while this menu item is unchecked.
            gd.CanCalcdeltaTime = !времяВсегдаНулевоеToolStripMenuItem.Checked;
        }

        public void ChangeColorOfSignal(int SignalIndex, int PotokId, Color color)
        {
            // Changes only the interface panel's colour entry. The drawn series keep their colour
            // until something copies it across.
            ListVizualPotok[PotokId].ListColorsSignals[SignalIndex] = color;
        }

        public bool ImportComtrade(string fileName, double sampleFreq = 1000)
        {
            //Считываем файлы осцилограмм
            ComtradeLib.Comtrade OSC = new ComtradeLib.Comtrade();
            // The sample frequency defaults to 1000. A failed load makes the method return false
            // without changing any data.
            bool c = OSC.Load(fileName, null, 0, -1, sampleFreq);

            if (OSC != null)
            {
                if (c)
                {

                    List<GraphikaZones.Structures.Series> SignalsList = new List<GraphikaZones.Structures.Series>();

                    foreach (var el in OSC.analogChannels)
                    {
                        //Создаем Series
                        GraphikaZones.Structures.Series S = new GraphikaZones.Structures.Series();
                        S.dattype = GraphikaZones.Structures.Series.DataType.Signal;
                        S.name = el.Config.Id;
                        // A unit of "a" (any case) marks a current channel, and every other unit
                        // marks a voltage. The colour comes from phase a, b, c or n, and any other
                        // phase stays chocolate.
                        if (el.Config.Unit.ToLower() == "a") S.IUtype = "I"; else S.IUtype = "U";
                        S.cvet = System.Drawing.Color.Chocolate;
                        S.Phase = el.Config.Phase;
                        if (el.Config.Phase.ToLower() == "a") S.cvet = Color.Yellow;
                        if (el.Config.Phase.ToLower() == "b") S.cvet = Color.Green;
                        if (el.Config.Phase.ToLower() == "c") S.cvet = Color.Red;
                        if (el.Config.Phase.ToLower() == "n") S.cvet = Color.Gray;
                        S.AlRealPoints = el.Data;
                        // The in-stream id is the channel's position among the analog channels.
                        S.SIgnalsIdInPotok = OSC.analogChannels.IndexOf(el);
                        SignalsList.Add(S);
                    }

                    // Binary channels are added after all the analog channels as navy Contact
                    // series, without an in-stream id.
                    foreach (var el in OSC.binChannels)
                    {
                        //Создаем Series
                        GraphikaZones.Structures.Series S = new GraphikaZones.Structures.Series();
                        S.dattype = GraphikaZones.Structures.Series.DataType.Contact;
                        S.name = el.Config.Id;
                        S.cvet = System.Drawing.Color.Navy;
                        S.AlRealPoints = el.Data;
                        S.Phase = el.Config.Phase;
                        SignalsList.Add(S);
                    }
                    // The method returns whatever LoadComtradeSignals reports for the combined
                    // list.
                    if (LoadComtradeSignals(SignalsList))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            return false;
        }

        private void ImportComtrade(object sender, EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            // The .cfg filter is selected first. The import's return value is ignored here.
            dlg.Filter = "файлы (*.cfg)|*.cfg|файлы (*.dat)|*.dat|все файлы (*.*)|*.*";
            dlg.FilterIndex = 1;
            dlg.RestoreDirectory = true;
            if (dlg.ShowDialog() == DialogResult.OK)
                ImportComtrade(dlg.FileName);
        }

        private void ExportComtrade(object sender, EventArgs e)
        {
            // Toolbar entry point: it runs the same export as the menu item, with null arguments.
            экспортВКомтрейдToolStripMenuItem_Click(null, null);
        }
    }
}
