/*
 * Lays out and paints, with GDI+, two panels: a signal panel and a contact panel. Each cell's
 * pixel rectangle is stored on the stream's visual object as it is drawn. DrawVizualPotoks draws
 * the parameter grid, then a grid of small squares with one square per stream, then a framed block
 * for each received, visible stream, and totals the used height into Top, DownDrawSignalsY and
 * SignalsBottom. Contacts are drawn along one of two paths. The first is DrawContactsOnPanel →
 * DrawSimpleContactThread → DrawGroupOfContacts → CalcAndDrawRamka and DrawOneContactInterface.
 * The second is DrawSignalsInSqrs → DrawInOutContsGroups, which splits one stream's contacts into
 * input, virtual-input and output groups. All of them share one GraphicsInterface instance: its
 * Graphics targets must be set first, its cell size and margins are read and sometimes clamped in
 * place, and scroll offsets come from a ScrollLine fraction applied to the height recorded by the
 * previous pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using VectorControl;

namespace DiagramsOscilograms
{
    /// <summary>
    /// Holds the drawing state shared by the static methods, which receive an instance as GI or
    /// gd.GI and write its fields directly. A value changed by one call, such as RazmerKvadratikov
    /// or ParamsFont, is therefore what the next call sees.
    /// </summary>
    public class GraphicsInterface
    {
        /// <summary>
        /// Signal-panel surface; DrawVizualPotoks, DrawParametersToCalc and DrawDopParameters draw
        /// and measure text on it, so it must be assigned before they run.
        /// </summary>
        public Graphics SignalsGraphics;
        /// <summary>
        /// Contact-panel surface used by every contact method, including for text measurement in
        /// DrawSignalsInSqrs.
        /// </summary>
        public Graphics ContactsGraphics;

        /// <summary>
        /// Running Y written by DrawVizualPotoks: it starts under the small-square grid, moves down
        /// past each stream block, and ends at the panel's used height.
        /// </summary>
        public double Top;
        /// <summary>
        /// Margins in pixels. BigRectOtstup pads outer frames from the panel edge; LittleRectOtstup
        /// is the gap between cells inside a frame, and DrawVizualPotoks resets it to 4 on every
        /// call.
        /// </summary>
        public double BigRectOtstup = 5, LittleRectOtstup = 4;
        /// <summary>
        /// DrawDopParameters replaces this with new bold and regular copies while drawing, so it is
        /// a different Font object after each such call.
        /// </summary>
        public Font ParamsFont = new Font("TimesNewRoman", 9, FontStyle.Regular);
        public SolidBrush ParamsBrush = new SolidBrush(Color.Black);

        //ограничительный прямоугольник для отргисовки потоков
        public Rectangle PixPotoksRect = new Rectangle();
        /// <summary>
        /// Side in pixels of one square cell. It is clamped in place: to at least 1 and at least
        /// LittleRectOtstup + 1 by DrawVizualPotoks, to at least 10 by DrawContactsOnPanel, and up
        /// by one when below 1 by DrawSignalsInSqrs.
        /// </summary>
        public int RazmerKvadratikov = 30;

        /// <summary>
        /// Bottom of the content drawn in the previous pass. The next pass subtracts the panel
        /// height and multiplies by the scroll fraction to get how far to shift everything up.
        /// </summary>
        public double DownDrawSignalsY, DownDrawContactsY;


        private List<Rectangle> PotoksBoxes = new List<Rectangle>();
        /// <summary>
        /// Side and inset of the mark inside a signal row; the constructor fixes them from
        /// SIgnalsHeigh.
        /// </summary>
        public int RazmerGalochek, OffsetRazmerGalochek;
        /// <summary>
        /// Height of one signal row. Changing it after construction leaves RazmerGalochek and
        /// OffsetRazmerGalochek at their old values.
        /// </summary>
        public int SIgnalsHeigh = 20;

        /// <summary>
        /// PanelPercentWidth here is the share of panel width kept out of the layouts, which use (1
        /// − PanelPercentWidth) of it.
        /// </summary>
        public ScrollLine SignalsScroll = new ScrollLine();
        public ScrollLine ContactsScroll = new ScrollLine();

        /// <summary>
        /// ContactsTop is where DrawContactsOnPanel starts, and ContactsBottom is where the last
        /// contact stream ended. SignalsBottom is copied from DownDrawSignalsY at the end of
        /// DrawVizualPotoks, and SignalsTop, negated, becomes that method's vertical offset.
        /// </summary>
        public int ContactsBottom;
        public int ContactsTop;
        public int SignalsBottom;
        public int SignalsTop;
        /// <summary>
        /// When true, contact drawing keeps only signals with OptToShow set; when false, every
        /// signal is drawn.
        /// </summary>
        public bool OptimizeContactsView = true;

        //конструктор
        public GraphicsInterface()
        {
            // With the default row height of 20, the mark is 16 pixels square and inset by 2,
            // which centres it vertically: 2 + 16 + 2 = 20.
            RazmerGalochek = (int)(SIgnalsHeigh * 0.8);
            OffsetRazmerGalochek = (int)(SIgnalsHeigh * 0.1);
        }

        // функция возвращающая размеры контейнера для рисования в пискелях
        public static SizeF String2Pixels(string stroka, Font Shrift, System.Drawing.Graphics g)
        {
            // Gives the size GDI+ reports for the text in that font on that surface; it is used
            // both to size background boxes and to step lines of text.
            return g.MeasureString(stroka, Shrift);
        }

        public static void FindTopToDraw(List<InterfacePotok> ListVizualPotoks, DbPanel panel)
        {
        }

        //ПАРАМЕТРЫ РАСЧЕТА (однопоточные величины)
        public static int DrawParametersToCalc(double Yoffset, DbPanel panel, List<Param> Parameters, GraphicsInterface GI)
        {
            // Draws the grid of parameter cells at the top of the signal panel and returns its
            // height, which DrawVizualPotoks uses as dY so that everything below starts after it.
            // A 15-pixel band above the frame holds the caption, and the frame moves up by Yoffset
            // so it scrolls with the panel.
            int DeltaText = 15; //дельта отступ для текстового соощения  которое гласит Интерфейс расчета параметров

            // Frame width is the panel width less both margins, scaled by the share left beside
            // the scroll strip. For example, width 400 gives (400 − 10) × 0.9 = 351. A tiny result
            // is lifted to margin + 1.
            int RectXsize = (int)((panel.Width - 2 * GI.BigRectOtstup) * ((1-GI.SignalsScroll.PanelPercentWidth))); // размер ширины прямоугольника в пикселях
            if (RectXsize < GI.BigRectOtstup) RectXsize = (int)(GI.BigRectOtstup + 1);

            // CalcCountY is used as the number of cells per row, since the column is i %
            // CalcCountY. Each cell takes 30 + 5 pixels, so 351 pixels give (351 − 5) / 35 = 9.88,
            // truncated to 9. It is forced to at least 1 so the divisions below stay valid.
            int CalcCountY = (int)((RectXsize - GI.BigRectOtstup) / (GI.BigRectOtstup + GI.RazmerKvadratikov));
            if (CalcCountY == 0) CalcCountY++;
            // CalcCountX counts rows, rounded up: 10 parameters at 9 per row give 2 rows, and the
            // frame height is 2 × 35 + 5 = 75.
            int CalcCountX = Parameters.Count / CalcCountY;
            if(Parameters.Count%CalcCountY!=0) CalcCountX++;
            int RectYsize = (int)(CalcCountX * (GI.BigRectOtstup + GI.RazmerKvadratikov) + GI.BigRectOtstup); // размер высоты прямоугольника в пикселях

            Rectangle rect = new Rectangle(new Point((int)GI.BigRectOtstup, (int)(-Yoffset + GI.BigRectOtstup + DeltaText)), new Size(RectXsize, RectYsize));

            List<VizualELem> VEs = new List<VizualELem>();
            // Half a cell; the status mark fills the lower-right quarter, starting deltapol pixels
            // in from the cell's top-left corner.
            int deltapol = GI.RazmerKvadratikov / 2;
            for (int i = 0; i < Parameters.Count; i++)
            {
                // Parameter i goes to row i / CalcCountY and column i % CalcCountY, and each step
                // is one cell plus one margin.
                int y = i / CalcCountY;
                int x = i % CalcCountY;
                double dx = GI.BigRectOtstup + GI.RazmerKvadratikov;
                Rectangle BigRect = new Rectangle(new Point((int)(rect.Left + GI.BigRectOtstup + x * dx), (int)(rect.Top + GI.BigRectOtstup + y * dx)), new Size(GI.RazmerKvadratikov, GI.RazmerKvadratikov));
                VizualELem vr = new VizualELem();
                vr.BigRect = BigRect;
                vr.StatusRect = new Rectangle(new Point(BigRect.Left + deltapol, BigRect.Top + deltapol), new Size(deltapol, deltapol));

                VEs.Add(vr);
                // The same cell geometry is kept on the Param through ve, so it remains reachable
                // after this call.
                Parameters[i].ve = vr;
            }

            //выводим исходя из массива VEs с информацией
            Pen BlankPen = new Pen(Color.Black);
            GI.SignalsGraphics.DrawString("Интерфейс управления подсчетами", GI.ParamsFont, GI.ParamsBrush, new PointF(0, -(float)Yoffset));
            GI.SignalsGraphics.DrawRectangle(BlankPen, rect);
            for (int i = 0; i < VEs.Count; i++)
            {
                // Each cell is filled, labelled from its top-left corner and outlined; Check
                // chooses a tick or a cross in the status quarter.
                GI.SignalsGraphics.FillRectangle(new SolidBrush(Color.LightBlue), VEs[i].BigRect);
                GI.SignalsGraphics.DrawString(Parameters[i].Name, GI.ParamsFont, GI.ParamsBrush, VEs[i].BigRect.Location);
                GI.SignalsGraphics.DrawRectangle(BlankPen, VEs[i].BigRect);

                if (Parameters[i].Check) DrawGalochka(new RectangleF(VEs[i].StatusRect.Location, VEs[i].StatusRect.Size), GI.SignalsGraphics);
                else DrawKrestik(new RectangleF(VEs[i].StatusRect.Location, VEs[i].StatusRect.Size), GI.SignalsGraphics);
            }
            // The returned height covers the frame, the caption band and one margin: 75 + 15 + 5 =
            // 95 in the example above.
            return (int)(rect.Height + DeltaText + GI.BigRectOtstup);
        }

        //ГЛАВНАЯ ФКНЦИЯ ОБОЙМА РИСУЕТ ПОТОКИ СИГНАЛОВ И КВАДРАТЫ КОНТАКТОВ
        public static void DrawVizualPotoks(List<InterfacePotok> ListVizualPotoks, List<Potok.StructurePotok> ListDataPotoks, DbPanel panel, List<Param> pl, GlobalData gd, GraphicsInterface GI)
        {
            // Everything runs in one try block. An exception is logged as text to gd.ErrorsLog and
            // stops the pass, leaving whatever was already painted and assigned. Nothing is drawn
            // when either list is null.
            try
            {
                if (ListDataPotoks != null && ListVizualPotoks != null)
                {
                    GI.LittleRectOtstup = 4.0;
                    List<Potok.StructurePotok.Signal> ParamSignals = new List<Potok.StructurePotok.Signal>();
                    ParamSignals.Add(new Potok.StructurePotok.Signal(Potok.StructurePotok.Signal.type.signal));
                    ParamSignals.Last().signalname = "Счетчик выборок";
                    ParamSignals.Add(new Potok.StructurePotok.Signal(Potok.StructurePotok.Signal.type.signal));
                    ParamSignals.Last().signalname = "Метки времени";

                    // At this point DownDrawSignalsY still holds the previous pass's bottom; the
                    // extra 5 pixels enlarge the scroll range, and the field is overwritten at the
                    // end of this pass.
                    gd.GI.DownDrawSignalsY += 5;

                    // The offset is (content height − panel height) × ScrollValue /
                    // MaxScrollValue, clamped at 0. For example, 900 − 600 = 300 at a fraction of
                    // 0.5 gives 150.
                    double Yoffset = (gd.GI.DownDrawSignalsY - panel.ClientRectangle.Height) * (GI.SignalsScroll.ScrollValue / GI.SignalsScroll.MaxScrollValue);
                    double YOFFSET = Yoffset > 0 ? Yoffset : 0;
                    // The shift actually used for drawing is −SignalsTop; Yoffset is used again
                    // only when DownDrawSignalsY is stored at the end.
                    YOFFSET = -GI.SignalsTop;

                    // dY is the height of the parameter grid; every Y below includes it.
                    int dY = DrawParametersToCalc(YOFFSET, panel, pl, gd.GI);

                    // rct is the area under the parameter grid, narrowed by the scroll-strip
                    // share; its width drives the font fit, the small-square grid and the width of
                    // the stream blocks.
                    Rectangle rct = new Rectangle(new Point(panel.ClientRectangle.Location.X, (int)(dY + panel.ClientRectangle.Location.Y - YOFFSET)), new Size((int)(panel.ClientRectangle.Width * (1 - GI.SignalsScroll.PanelPercentWidth)), panel.ClientRectangle.Height));
                    gd.GI.SignalsGraphics.DrawRectangle(new Pen(Color.Black, 2), panel.ClientRectangle);
                    float fs = 9;
                    string s = "Интерфейс управления сигналами";
                    Font f = new Font("TimesNewRoman", fs, FontStyle.Regular);
                    Font FontCyanOutput = new Font("TimesNewRoman", fs, FontStyle.Regular);
                    double text_width = GraphicsInterface.String2Pixels(s, f, gd.GI.SignalsGraphics).Width;
                    // Scales the caption font to fill 95% of rct's width, clamped to 8..15 points.
                    // A 200-pixel caption at 9 points with rct 360 wide gives 9 × 1.8 × 0.95 =
                    // 15.39, which is clamped to 15.
                    fs = (float)(fs * (rct.Width / text_width) * 0.95); if (fs > 15) fs = 15; if (fs < 8) fs = 8;
                    FontCyanOutput = new Font("TimesNewRoman", fs, FontStyle.Regular);
                    // SfontHetght is the caption height in the fixed 9-point font f; it is the
                    // unit for every header line and gap below.
                    double SfontHetght = GraphicsInterface.String2Pixels(s, f, gd.GI.SignalsGraphics).Height;
                    gd.GI.SignalsGraphics.DrawString(s, f, new SolidBrush(Color.Black), new PointF(0, rct.Top));
                    FontCyanOutput = new Font("TimesNewRoman", fs + 2, FontStyle.Regular);
                    int RealPotoksCount = 0; //реальное количество потоков без учета рассчетных
                    for (int i = 0; i < ListDataPotoks.Count; i++)
                        if (ListDataPotoks[i].Recieved) RealPotoksCount++;

                  
                    double inWidth = rct.Width;
                    // Keeps the width at three cells or more so the row width computed next stays
                    // positive on a narrow panel.
                    if (inWidth < 3 * gd.GI.RazmerKvadratikov) inWidth = 3 * gd.GI.RazmerKvadratikov;
                    
                    // Width of one signal row is the frame width less both outer margins and both
                    // inner gaps: 360 − 10 − 8 = 342.
                    int WidthToDrawOneSignal = (int)(inWidth - 2 * GI.BigRectOtstup - 2 * GI.LittleRectOtstup); //ширина под отрисовку которая идет в прямоугольник


                    // First pass: each received, visible, signal-type stream gets a frame whose Y
                    // is still relative, without DownOy. HeighSumm totals the frame heights placed
                    // so far.
                    double HeighSumm = 0;
                    int SignalsPotokCounter=0; //счетчик потоков с сигналами
                    for (int i = 0; i < ListVizualPotoks.Count; i++)
                    {

                        if (ListDataPotoks.Count!=0 && i < ListDataPotoks.Count && ListDataPotoks[i].Recieved && ListVizualPotoks[i].visible && ListDataPotoks[i].PotokusTypus == Potok.StructurePotok.PotokType.signal)
                        {
                            SignalsPotokCounter++;
                            if (gd.GI.RazmerKvadratikov < 1) gd.GI.RazmerKvadratikov = 1;
                            
                            // One signal per row for every stream placed here; the count is stored
                            // so the second pass positions rows with it.
                            int SIgnalsInRow = 1;
                            ListVizualPotoks[i].SignalsCountInRow = SIgnalsInRow;

                            // Rows come from the name list, not from Signals. The height is rows ×
                            // (row height + gap) + gap, so 3 names give 3 × 24 + 4 = 76.
                            double SignalsRectY = ListVizualPotoks[i].ListNamesSignals.Count / SIgnalsInRow;//количестов строк
                            if (ListVizualPotoks[i].ListNamesSignals.Count % SIgnalsInRow != 0) SignalsRectY++;
                            double ZaCiklomtyY = SignalsRectY * (GI.SIgnalsHeigh + GI.LittleRectOtstup) + GI.LittleRectOtstup;  //высота всей этой области
                            HeighSumm += ZaCiklomtyY;
                            // Relative Y is dY, plus one header line per stream so far, plus a
                            // margin, plus the earlier frames (HeighSumm − ZaCiklomtyY), plus one
                            // more header line, plus 12 pixels per earlier stream. For the second
                            // stream with header 14, dY 95 and a first frame of 76: 95 + 28 + 5 +
                            // 76 + 14 + 12 = 230.
                            ListVizualPotoks[i].rect = new Rectangle(new Point((int)GI.BigRectOtstup, (int)(dY+ SfontHetght * SignalsPotokCounter + GI.BigRectOtstup + HeighSumm - ZaCiklomtyY + SfontHetght+(SignalsPotokCounter-1)*12)), new Size((int)(inWidth - GI.BigRectOtstup * 2), (int)ZaCiklomtyY));
                        }
                    }
                    // The small-square grid uses 95% of rct's width, centred, and never less than
                    // one cell.
                    int WidthPixToDraw = (int)(rct.Width*0.95);
                    if (WidthPixToDraw < gd.GI.RazmerKvadratikov) WidthPixToDraw = gd.GI.RazmerKvadratikov;
                    // This height is only a first estimate; the grid is rebuilt below with the
                    // real row count, and only its left and top matter for placing the squares.
                    int RectangleHeight = ListDataPotoks.Count / (WidthPixToDraw / gd.GI.RazmerKvadratikov) + 1; //имеем ввиду количество строк которые выходят на предполагаемой анриной
                    int TotalHeigh = (int)(RectangleHeight * (gd.GI.RazmerKvadratikov + GI.LittleRectOtstup) + GI.LittleRectOtstup); //будет именно так , слегка расширил ограничительный прямоугольник

                    gd.GI.PixPotoksRect = new Rectangle(new Point((rct.Width - WidthPixToDraw) / 2, (int)(SfontHetght + GI.BigRectOtstup + rct.Top)), new Size(WidthPixToDraw, TotalHeigh));

                    if (gd.GI.RazmerKvadratikov < GI.LittleRectOtstup) gd.GI.RazmerKvadratikov = (int)GI.LittleRectOtstup + 1;
                    // Column count is (grid width − gap) / (cell + gap), at least 1. A 342-pixel
                    // grid with 30-pixel cells gives 338 / 34 → 9 columns, so 20 streams need
                    // qxCountLine = 3 rows.
                    int XcoutLine = (int)((gd.GI.PixPotoksRect.Width - GI.LittleRectOtstup) / ((gd.GI.RazmerKvadratikov + GI.LittleRectOtstup)));
                    if (XcoutLine == 0)
                        XcoutLine++;
                    int qxCountLine = ListDataPotoks.Count / XcoutLine;
                    if (ListDataPotoks.Count % XcoutLine != 0)
                        qxCountLine++;
                    //МЕЛКИЕ ПОТОКИ
                    for (int i = 0; i < ListDataPotoks.Count; i++)
                    {
                        // One square per stream, at column i % XcoutLine and row i / XcoutLine;
                        // the loop stops at the shorter of the two lists.
                        if (i >= ListVizualPotoks.Count)
                            break; //некоторая страховка от индекса
                        int xCoordNumber = i % XcoutLine; //реальные координаты для позиционирования мелких квадратиков
                        int yCounNumber = i / XcoutLine;

                        try
                        {
                            ListVizualPotoks[i].ShortP = new Rectangle(new Point((int)(gd.GI.PixPotoksRect.Left + GI.LittleRectOtstup + xCoordNumber * (GI.LittleRectOtstup + gd.GI.RazmerKvadratikov)), (int)(gd.GI.PixPotoksRect.Top + GI.LittleRectOtstup + yCounNumber * (gd.GI.RazmerKvadratikov + GI.LittleRectOtstup))), new Size(gd.GI.RazmerKvadratikov, gd.GI.RazmerKvadratikov));

                            //но просто заливка для визуального отображения
                            gd.GI.SignalsGraphics.FillRectangle(new SolidBrush(Color.Gray), ListVizualPotoks[i].ShortP);
                            gd.GI.SignalsGraphics.DrawRectangle(new Pen(Color.Black, 1), ListVizualPotoks[i].ShortP);
                            // The label is "C" unless the stream is signal type, which gets "UI"
                            // plus a number. The number is i, plus one when the first stream is
                            // signal type, so a leading signal stream shows as "UI1".
                            string ShortName = "C";
                            int index = i;
                            if (ListDataPotoks[0].PotokusTypus == Potok.StructurePotok.PotokType.signal) index++;
                            if (ListDataPotoks[i].PotokusTypus == Potok.StructurePotok.PotokType.signal) ShortName = "UI" + index;
                            gd.GI.SignalsGraphics.DrawString(ShortName, f, new SolidBrush(Color.Black), new PointF(ListVizualPotoks[i].ShortP.Left, ListVizualPotoks[i].ShortP.Top));
                            // The mark box starts 30% into the square and is 70% wide, so it
                            // reaches the square's right and bottom edges; visible streams get a
                            // tick and hidden ones a cross.
                            Rectangle VectOS = new Rectangle(new Point(ListVizualPotoks[i].ShortP.Left + (int)(gd.GI.RazmerKvadratikov * 0.3), ListVizualPotoks[i].ShortP.Top + (int)(gd.GI.RazmerKvadratikov * 0.3)), new Size((int)(gd.GI.RazmerKvadratikov * 0.7), (int)(gd.GI.RazmerKvadratikov * 0.7)));
                            if (ListVizualPotoks[i].visible) DrawGalochka(VectOS, gd.GI.SignalsGraphics);
                            else DrawKrestik(VectOS, gd.GI.SignalsGraphics);
                        }
                        catch (Exception e)
                        {
                            // A failure on one square is logged and ends this loop, so the later
                            // squares are skipped in this pass.
                            gd.ErrorsLog.Add(e.ToString());
                            break;
                        }
                    }


                    // Rebuilds the grid frame from the real row count: qxCountLine × (cell + gap)
                    // + gap, for example 3 × 34 + 4 = 106. The frame is outlined only when streams
                    // exist.
                    gd.GI.PixPotoksRect = new Rectangle(new Point((rct.Width - WidthPixToDraw) / 2, (int)(SfontHetght + GI.BigRectOtstup + rct.Top)), new Size(WidthPixToDraw, (int)(qxCountLine * (gd.GI.RazmerKvadratikov + GI.LittleRectOtstup) + GI.LittleRectOtstup)));
                    TotalHeigh = gd.GI.PixPotoksRect.Height;
                    if (ListDataPotoks.Count > 0)
                        gd.GI.SignalsGraphics.DrawRectangle(new Pen(Color.Black, 2), gd.GI.PixPotoksRect); //он слегка расширяется , учитываю то что по последней строчке


                    //ОТРИСОВКА ТУТ ТО РИСОВАНИЕ БУДЕТ ИДТИ ДЛЯ КОНТАКТОВ С НЕЗНАЧИТЕЛЬНЫМ СДВИГОМ, именно по этому смещению
                    double DownOy = (double)(TotalHeigh + 2 * GI.BigRectOtstup - YOFFSET);
                    // DownOy is the base added to each stream's relative Y: the grid height plus
                    // two margins, minus YOFFSET. Top starts one header line below it.
                    gd.GI.Top = DownOy + SfontHetght;
                    // Second pass: for each received, visible stream, place its frame and draw one
                    // row per signal or DeistvValue entry, the stream name, any open parameter
                    // text and the button, moving DownOy down as it goes.
                    for (int i = 0; i < ListDataPotoks.Count; i++)
                    {
                        if (ListDataPotoks.Count != 0 && i < ListDataPotoks.Count && i < ListVizualPotoks.Count && ListDataPotoks[i].Recieved && ListVizualPotoks[i].visible)
                        {
                            int RealSignalIndexes = 0;
                            for (int j = 0; j < ListDataPotoks[i].Signals.Count; j++)
                                if (ListDataPotoks[i].Signals[j].SignalType == Potok.StructurePotok.Signal.type.signal || ListDataPotoks[i].Signals[j].SignalType == Potok.StructurePotok.Signal.type.DeistvValue) RealSignalIndexes++;
                            int YCntLine = RealSignalIndexes / ListVizualPotoks[i].SignalsCountInRow;
                            if (RealSignalIndexes % ListVizualPotoks[i].SignalsCountInRow > 0) YCntLine++;
                            // Replaced with one empty rectangle per entry of Signals, so it is
                            // indexed by position in Signals; entries of other types stay empty.
                            ListVizualPotoks[i].SignalsRectangles = (new Rectangle[ListDataPotoks[i].Signals.Count]).ToList();
                            // The relative Y stored earlier is turned into a panel position by
                            // adding DownOy. Streams not laid out above start from a relative
                            // Y of 0.
                            ListVizualPotoks[i].rect = new Rectangle(new Point(ListVizualPotoks[i].rect.X, (int)((ListDataPotoks[i].PotokusTypus == Potok.StructurePotok.PotokType.signal ? ListVizualPotoks[i].rect.Y : 0) + DownOy)), ListVizualPotoks[i].rect.Size);
                            // DownOy already includes the buttons and parameter text of earlier
                            // streams, so each frame lands that much below its relative Y. The
                            // outline uses the stream's own colour and width.
                            gd.GI.SignalsGraphics.DrawRectangle(new Pen(ListVizualPotoks[i].RamkaColor, ListVizualPotoks[i].RamkaWidth), ListVizualPotoks[i].rect);
                            for (int SigIndex = 0; SigIndex < ListDataPotoks[i].Signals.Count; SigIndex++)
                            {
                                // Row and column come from SigIndex, the position in the full
                                // Signals list, so skipped entries still leave their row empty.
                                if (ListDataPotoks[i].Signals[SigIndex].SignalType == Potok.StructurePotok.Signal.type.signal || ListDataPotoks[i].Signals[SigIndex].SignalType == Potok.StructurePotok.Signal.type.DeistvValue)
                                {
                                    int YCounter = SigIndex / ListVizualPotoks[i].SignalsCountInRow; //сдвиги от ограничительного прямоугольника
                                    int XCounter = SigIndex % ListVizualPotoks[i].SignalsCountInRow;

                                    // The row sits one gap inside the frame, one row height plus
                                    // gap per row down, and WidthToDrawOneSignal wide. The X step
                                    // uses the cell size and only matters when SignalsCountInRow
                                    // is above 1.
                                    ListVizualPotoks[i].SignalsRectangles[SigIndex] = new Rectangle(new Point((int)(ListVizualPotoks[i].rect.Location.X + GI.LittleRectOtstup + XCounter * (gd.GI.RazmerKvadratikov + GI.LittleRectOtstup)), (int)(ListVizualPotoks[i].rect.Location.Y + GI.LittleRectOtstup + (GI.SIgnalsHeigh + GI.LittleRectOtstup) * YCounter)), new Size(WidthToDrawOneSignal, GI.SIgnalsHeigh));

                                    //здесь можно просто рисовать квадрат для сигнала
                                    try
                                    {
                                        // The colour is read at the same index. If that throws,
                                        // for example because the colour list is shorter, the
                                        // error is logged and this stream's remaining signals are
                                        // skipped.
                                        gd.GI.SignalsGraphics.FillRectangle(new SolidBrush(ListVizualPotoks[i].ListColorsSignals[SigIndex]), ListVizualPotoks[i].SignalsRectangles[SigIndex]);
                                    }
                                    catch (Exception e)
                                    {
                                        gd.ErrorsLog.Add(e.ToString());
                                        break;
                                    }

                                    // The mark is inset by OffsetRazmerGalochek and is
                                    // RazmerGalochek square (2 and 16 by default); it is drawn
                                    // only when the stream has check states.
                                    RectangleF GalochkaRect = new RectangleF((float)ListVizualPotoks[i].SignalsRectangles[SigIndex].X + GI.OffsetRazmerGalochek, ListVizualPotoks[i].SignalsRectangles[SigIndex].Y + GI.OffsetRazmerGalochek, GI.RazmerGalochek, GI.RazmerGalochek);
                                    if (ListVizualPotoks[i].CheckStateSignals.Count > 0)
                                    {
                                        if (ListVizualPotoks[i].CheckStateSignals[SigIndex]) DrawGalochka(GalochkaRect, gd.GI.SignalsGraphics); else DrawKrestik(GalochkaRect, gd.GI.SignalsGraphics);
                                    }

                                    if (ListVizualPotoks[i].ListNamesSignals.Count > SigIndex)
                                    {
                                        // An empty name is written back as "NaN", so the change
                                        // stays on the stream. The label appends "_Hz:" and
                                        // GetHerz's value, so "Ua  " becomes "Ua_Hz:50" when a
                                        // matching series has MainGar 50.
                                        if (ListVizualPotoks[i].ListNamesSignals[SigIndex] == "") ListVizualPotoks[i].ListNamesSignals[SigIndex] = "NaN";
                                        string signalname = ListVizualPotoks[i].ListNamesSignals[SigIndex].TrimEnd(' ') + "_Hz:" + GetHerz(ListVizualPotoks[i].PotokName, SigIndex, gd.GZ.StructOb);
                                        SizeF signalnamepixs = String2Pixels(signalname, f, gd.GI.SignalsGraphics);
                                        // Text starts one cell width right of the row's left edge,
                                        // clear of the mark. The grey box fits the measured text,
                                        // while the text layout box is the row width less that
                                        // cell.
                                        PointF textpoint = new PointF(ListVizualPotoks[i].SignalsRectangles[SigIndex].Location.X + gd.GI.RazmerKvadratikov, ListVizualPotoks[i].SignalsRectangles[SigIndex].Location.Y);
                                        gd.GI.SignalsGraphics.FillRectangle(Brushes.LightGray, new RectangleF(textpoint, signalnamepixs));
                                        gd.GI.SignalsGraphics.DrawString(signalname, f, new SolidBrush(Color.Black), new RectangleF(textpoint, new Size(ListVizualPotoks[i].SignalsRectangles[SigIndex].Size.Width - gd.GI.RazmerKvadratikov, ListVizualPotoks[i].SignalsRectangles[SigIndex].Size.Height)));
                                    }
                                    gd.GI.SignalsGraphics.DrawRectangle(new Pen(ListVizualPotoks[i].SignalsRectsColor, (int)ListVizualPotoks[i].SignalsRectWidth), ListVizualPotoks[i].SignalsRectangles[SigIndex]);
                                }
                            }

                            // Only signal-type streams show their name, one header line plus 2
                            // pixels above the frame.
                            if (ListDataPotoks[i].PotokusTypus == Potok.StructurePotok.PotokType.signal)
                            {
                                gd.GI.SignalsGraphics.DrawString(ListDataPotoks[i].PotokName, f, ListVizualPotoks[i].sb, new PointF(ListVizualPotoks[i].rect.Location.X, ListVizualPotoks[i].rect.Location.Y - (float)SfontHetght - 2));
                            }
                            // The button sits one pixel under the frame, a sixth of the width in,
                            // two thirds wide and BH pixels high. DrawDopParameters starts its
                            // text BH + 1 under the frame, so the text appears below the button.
                            Point LeftRectButton = new Point(ListVizualPotoks[i].rect.Left + ListVizualPotoks[i].rect.Width / 6, ListVizualPotoks[i].rect.Bottom + 1);
                            int BH = 15;
                            DrawDopParameters(ListVizualPotoks, i, ref DownOy, gd.GI, BH); //здесь же поменяется значение
                                                                                           //кнопка Дополнительные параметры
                            Rectangle RectButton = new Rectangle(LeftRectButton, new Size((int)(ListVizualPotoks[i].rect.Width * 0.6666667f), BH));
                            // DownOy has gained the parameter height inside DrawDopParameters and
                            // now gains the button height, pushing every later stream down; Top
                            // adds dY on top.
                            DownOy += RectButton.Height;
                            gd.GI.Top = DownOy + dY;
                            ListVizualPotoks[i].ButtonRectangle = RectButton;
                            gd.GI.SignalsGraphics.FillRectangle(new SolidBrush(ListVizualPotoks[i].ButtonColor), RectButton);
                            // The suffix reflects ParametersShow: "<<" while the parameters are
                            // shown, ">>" otherwise.
                            gd.GI.SignalsGraphics.DrawString("Дополнительно" + (ListVizualPotoks[i].ParametersShow ? "<<" : ">>"), SystemFonts.DefaultFont, Brushes.Black, RectButton);
                            gd.GI.SignalsGraphics.DrawRectangle(new Pen(Color.Black, 2), RectButton);
                        }
                    }
                    // Adds each visible signal stream's frame height, button height and one header
                    // line to Top, giving the panel's used height.
                    for (int i = 0; i < ListVizualPotoks.Count; i++)
                    {
                        if(ListVizualPotoks[i].visible&&ListDataPotoks[i].PotokusTypus==Potok.StructurePotok.PotokType.signal)
                        {
                            gd.GI.Top += ListVizualPotoks[i].rect.Height + ListVizualPotoks[i].ButtonRectangle.Height + SfontHetght;
                        }
                    }
                    gd.GI.Top += SfontHetght;
                    // Stores the bottom with Yoffset added back, so the next pass measures the
                    // full unshifted height. SignalsBottom is its integer copy.
                    gd.GI.DownDrawSignalsY = gd.GI.Top + Yoffset;

                    GI.SignalsBottom = (int)(GI.DownDrawSignalsY);
                }
            }
            catch (Exception e)
            {
                gd.ErrorsLog.Add(e.ToString());
            }
        }

        /// <summary>
        /// Returns MainGar of the series matching both the stream name and the signal index, and
        /// only from series whose Garmonics list is non-empty. If several match, the last one wins;
        /// with no match the result is "0".
        /// </summary>
        private static string GetHerz(string ThreadName, int IndexSignalInPotok, GraphikaZones.Structures StructOb)
        {
            string TextInTable = "0";
            for (int i = 0; i < StructOb.SignalsSeriesList.Count; i++)
                if (StructOb.SignalsSeriesList[i].PotokName == ThreadName && StructOb.SignalsSeriesList[i].SIgnalsIdInPotok == IndexSignalInPotok && StructOb.SignalsSeriesList[i].Garmonics.Count > 0)
                   TextInTable=(StructOb.SignalsSeriesList[i].MainGar.ToString());
            return TextInTable;
        }


        //++++++++++++++++++++++__________+++++++++++++++++++++++++
        //ОТРИСОВКА И ПРОЧИЙ ИНТЕРФЕЙС ДЛЯ КОНТАКТОВ
        public static void DrawSimpleContactThread(ref int Top, Potok.StructurePotok DataPotok, InterfacePotok VizualPotok, DbPanel panel, GraphicsInterface GI, VScrollBar Scroll)
        {
            // Draws one contact stream at Top: its name, then 15 pixels lower its contact grid.
            // Top is left at the grid bottom, or 15 below the name when the grid is empty, so the
            // next stream follows.
            GI.ContactsGraphics.DrawString(DataPotok.PotokName, GI.ParamsFont, GI.ParamsBrush, new PointF(0, Top));
            Top += 15;
            List<Potok.StructurePotok.Signal> Contacts;
            if (GI.OptimizeContactsView)
            {
                // With filtering on, only OptToShow signals are laid out, and grid positions are
                // counted among those only.
                Contacts = DataPotok.Signals.Where(a => a.OptToShow).ToList();
            }
            else
                Contacts = DataPotok.Signals;
            DrawGroupOfContacts(Contacts, VizualPotok, panel, GI, ref Top, DataPotok, Scroll);
            // After the loop in DrawContactsOnPanel, this holds the bottom of the last stream
            // drawn.
            GI.ContactsBottom = Top;
        }

        public static void DrawGroupOfContacts(List<Potok.StructurePotok.Signal> Signals, InterfacePotok VizualPotok, DbPanel panel, GraphicsInterface GI, ref int Top, Potok.StructurePotok DataPotok, VScrollBar Scroll)
        {
            // A null or empty list draws nothing and leaves Top unchanged.
            if (Signals != null && Signals.Count > 0)
            {
                Size CV = new Size();
                Rectangle ContsRectangle = CalcAndDrawRamka(Signals, panel, GI, ref Top, ref CV, Scroll);
                // Cells per row is the frame width over the cell size, the same count
                // CalcAndDrawRamka used, since both come from the same width.
                int ContSqrCountInRow = ContsRectangle.Width / GI.RazmerKvadratikov; // количество контактов в строке
                if (ContSqrCountInRow < 1) ContSqrCountInRow = 1;
                foreach (Potok.StructurePotok.Signal Signal in Signals)
                {
                    // The grid position is the signal's IndexOf in the filtered list, so an object
                    // listed twice gets its first position both times.
                    int IndexCcont = Signals.IndexOf(Signal);
                    DrawOneContactInterface(ContsRectangle, ref VizualPotok, GI, Signal, CV, ContSqrCountInRow, IndexCcont, DataPotok);
                }
            }
        }


        public static void DrawOneContactInterface(Rectangle ContsRectangle, ref InterfacePotok VizualPotok, GraphicsInterface GI, Potok.StructurePotok.Signal Signal, Size QuartSize, int SqrCountInRow, int ContCounter, Potok.StructurePotok DataPotok)
        {

            // Contact ContCounter goes to row ContCounter / SqrCountInRow and column ContCounter %
            // SqrCountInRow, stepping one cell plus one gap from one gap inside the frame.
            int Yindex = ContCounter / SqrCountInRow;
            Rectangle ContactRectangle = new Rectangle(new Point((int)(ContsRectangle.Left + GI.LittleRectOtstup + (GI.LittleRectOtstup + QuartSize.Width) * (ContCounter % SqrCountInRow)), (int)(ContsRectangle.Top + GI.LittleRectOtstup + (GI.LittleRectOtstup + QuartSize.Height) * Yindex)), QuartSize);
            // The rectangle is stored at the signal's index in the full Signals list rather than
            // its grid position, so SignalsRectangles and CheckStateSignals need an entry at that
            // index.
            int RealSignalIndex = DataPotok.Signals.IndexOf(Signal);
            VizualPotok.SignalsRectangles[RealSignalIndex] = new Rectangle(ContactRectangle.Location, ContactRectangle.Size);

            // A stream whose lower-cased name contains "in" is filled light blue; every other
            // stream is filled BlanchedAlmond.
            if (DataPotok.PotokName.ToLower().Contains("in"))
                GI.ContactsGraphics.FillRectangle(new SolidBrush(Color.LightBlue), ContactRectangle);
            else
                GI.ContactsGraphics.FillRectangle(new SolidBrush(Color.BlanchedAlmond), ContactRectangle);

            GI.ContactsGraphics.DrawString(Signal.signalname, GI.ParamsFont, new SolidBrush(Color.Black), ContactRectangle);
            GI.ContactsGraphics.DrawRectangle(new Pen(Color.Black, 2), ContactRectangle);
            // The mark fills the lower-right quarter of the cell.
            Rectangle GalochkaRect = new Rectangle(ContactRectangle.Left + ContactRectangle.Width / 2, ContactRectangle.Top + ContactRectangle.Height / 2, ContactRectangle.Width / 2, ContactRectangle.Height / 2);
            if (VizualPotok.CheckStateSignals[RealSignalIndex]) DrawGalochka(GalochkaRect, GI.ContactsGraphics);
            else DrawKrestik(GalochkaRect, GI.ContactsGraphics);
        }

        //посчитать размер области для отрисовки контактов и обозначить ее на экран
        public static Rectangle CalcAndDrawRamka(List<Potok.StructurePotok.Signal> Signals, DbPanel panel, GraphicsInterface GI, ref int Top, ref System.Drawing.Size QuartSize, VScrollBar Scroll)
        {

            Rectangle PanelRectangle = panel.ClientRectangle;
            // Frame width is the client width less both margins and the scroll bar width, and
            // cells per row is width / cell size, at least 1. For example, 400 − 10 − 17 = 373,
            // and 373 / 30 gives 12 per row, so 30 contacts need 3 rows.
            double RectXsize = PanelRectangle.Width - 2 * GI.BigRectOtstup - Scroll.Width; // размер ширины прямоугольника в пикселях
            int ContSqrCountInRow = (int)(RectXsize / GI.RazmerKvadratikov); //количество квадратов
            if (ContSqrCountInRow < 1) ContSqrCountInRow = 1;
            int YCount = Signals.Count / ContSqrCountInRow;
            if (Signals.Count % ContSqrCountInRow != 0) YCount++;
            Rectangle ContsRectangle = new Rectangle();
            // With no rows, an empty rectangle is returned and neither Top nor QuartSize changes.
            if (YCount != 0)
            {
                // Keeps each slot square: 373 / 12 × 3 = 93.25, truncated to 93 in the frame.
                double RectYsize = RectXsize / ContSqrCountInRow * YCount; //высота результитующего прямоугольника
                ContsRectangle = new Rectangle(new Point((int)GI.BigRectOtstup, panel.ClientRectangle.Top + Top), new Size((int)RectXsize, (int)RectYsize));
                GI.ContactsGraphics.DrawRectangle(new Pen(Color.Black, 1), ContsRectangle); //рисуем прямоугольник в котором будут оттображаться контакты

                // Cell size removes one gap per row or column plus one more: (93.25 − 16) / 3 =
                // 25.75 → 25 high, and (373 − 52) / 12 = 26.75 → 26 wide. QuartSize goes back
                // through ref.
                double QuartHeight = (RectYsize - GI.LittleRectOtstup * (YCount + 1)) / YCount; //высота 4 четвертей
                double QuartWidth = (RectXsize - GI.LittleRectOtstup * (ContSqrCountInRow + 1)) / ContSqrCountInRow; //ширина 4 четвертей
                QuartSize = new System.Drawing.Size((int)QuartWidth, (int)QuartHeight);
                Top = ContsRectangle.Bottom; //сдвинем указатель в низ , чтобы нарисовать следующий поток
            }
            return ContsRectangle;
        }

        //ФУНКЦИЯ ОТРИСОВКИ КОНТАКТОВ
        public static void DrawContactsOnPanel(List<Potok.StructurePotok> ListDataPotoks, List<InterfacePotok> ListVizualPotoks, DbPanel panel, GraphicsInterface GI, VScrollBar Scroll)
        {
            // Draws every contact-type stream one below another, starting at ContactsTop. The cell
            // size is first raised to at least 10 and stays that way on GI.
            List<int> ContactsIndexes = Potok.FindPotokIndexByType(Potok.StructurePotok.PotokType.contact, ListDataPotoks);
            if (GI.RazmerKvadratikov < 10) GI.RazmerKvadratikov = 10;
            int Top = GI.ContactsTop;
            foreach (int i in ContactsIndexes)
            {
                // Both lists are indexed by the same i, so visual entries must line up with data
                // entries.
                DrawSimpleContactThread(ref Top, ListDataPotoks[i], ListVizualPotoks[i], panel, GI, Scroll);
            }
        }

        /// <summary>
        /// For a shown, visible stream, writes each parameter as "name:" in regular style followed
        /// by its value in bold, one line each, starting BH + 1 below the frame. It then outlines
        /// the block and adds its height to DopTop. Each entry is read at [0] and [1].
        /// </summary>
        private static void DrawDopParameters(List<InterfacePotok> ListVizualPotoks, int i, ref double DopTop, GraphicsInterface GI, int BH)
        {
            if (i < ListVizualPotoks.Count)
                if (ListVizualPotoks[i].ParametersShow && ListVizualPotoks[i].visible)
                {
                    double YCloudCounter = 0;
                    for (int j = 0; j < ListVizualPotoks[i].Parameters.Count; j++)
                    {
                        if (j >= ListVizualPotoks[i].Parameters.Count)
                            break;
                        string s = ListVizualPotoks[i].Parameters[j][0] + ":";
                        SizeF Ssize = String2Pixels(s, GI.ParamsFont, GI.SignalsGraphics);
                        double Yp = Ssize.Height;
                        GI.SignalsGraphics.DrawString(s, GI.ParamsFont, GI.ParamsBrush, new RectangleF(new PointF((float)GI.BigRectOtstup, (float)(ListVizualPotoks[i].rect.Bottom + (BH + 1) + YCloudCounter)), new SizeF(ListVizualPotoks[i].rect.Width, (float)Yp)));
                        // Xp is the width of "name:", so the value starts right after it and gets
                        // the rest of the frame width.
                        float Xp = GraphicsInterface.String2Pixels(s, GI.ParamsFont, GI.SignalsGraphics).Width;
                        // The shared ParamsFont is switched to bold for the value and back to
                        // regular, and is left as a new regular copy.
                        GI.ParamsFont = new Font(GI.ParamsFont, FontStyle.Bold);
                        s = ListVizualPotoks[i].Parameters[j][1];
                        GI.SignalsGraphics.DrawString(s, GI.ParamsFont, GI.ParamsBrush, new RectangleF(new PointF((float)(GI.BigRectOtstup + Xp), (float)(ListVizualPotoks[i].rect.Bottom + (BH + 1) + YCloudCounter)), new SizeF(ListVizualPotoks[i].rect.Width - Xp, (float)Yp)));
                        GI.ParamsFont = new Font(GI.ParamsFont, FontStyle.Regular);
                        YCloudCounter += Yp;
                    }
                    // The block height is the sum of the measured line heights; with no parameters
                    // it is 0 and DopTop is unchanged.
                    Rectangle ParametersRectangle = new Rectangle(new Point((int)GI.BigRectOtstup, ListVizualPotoks[i].rect.Bottom + (BH + 1)), new Size(ListVizualPotoks[i].rect.Width, (int)YCloudCounter));
                    GI.SignalsGraphics.DrawRectangle(new Pen(Color.Black, 2), ParametersRectangle);
                    DopTop = DopTop + ParametersRectangle.Height;
                }
        }

        //////////////////////////////////
        //ОБЩИЕ ДЛЯ ПОТОКОВ МЕТОДЫ
        private static void DrawGalochka(RectangleF rect, Graphics graphics)
        {
            // Fills a tick as one six-point polygon. It runs from the left middle down to the
            // bottom centre, up to the top-right corner and 3 pixels above it, then back along an
            // inner edge 35% of the height above the bottom to 3 pixels right of the start, which
            // gives the stroke its thickness.
            System.Drawing.Drawing2D.GraphicsPath GP = new System.Drawing.Drawing2D.GraphicsPath();
            PointF[] pps = new PointF[6];
            pps[0] = new PointF(rect.Left, rect.Top + rect.Height / 2);
            pps[1] = new PointF(rect.Left + rect.Width / 2, rect.Bottom);
            pps[2] = new PointF(rect.Right, rect.Top);
            pps[3] = new PointF(rect.Right, rect.Top - 3);
            pps[4] = new PointF(rect.Left + rect.Width / 2, rect.Bottom - rect.Height * (float)0.35);
            pps[5] = new PointF(rect.Left + 3, rect.Top + rect.Height / 2);
            GP.AddPolygon(pps);
            graphics.FillPath(new SolidBrush(Color.Black), GP);
        }

        private static void DrawKrestik(RectangleF rect, Graphics graphics)
        {
            // Fills a cross made of two diagonal bands inside the rectangle inset by 1, each band
            // k = width / 9 thick per axis, so an 18-pixel box gives 2. The first fill paints the
            // top-left to bottom-right band; the second fills the path again after the other band
            // is added.
            System.Drawing.Drawing2D.GraphicsPath GP = new System.Drawing.Drawing2D.GraphicsPath();
            PointF[] pps = new PointF[4]; //корнерные точки
            pps[0] = new PointF(rect.Left + 1, rect.Top + 1);
            pps[1] = new PointF(rect.Left + 1, rect.Bottom - 1);
            pps[2] = new PointF(rect.Right - 1, rect.Bottom - 1);
            pps[3] = new PointF(rect.Right - 1, rect.Top + 1);
            float k = rect.Width / 9;
            PointF[] pps2 = new PointF[4];
            pps2[0] = new PointF(pps[0].X, pps[0].Y + k);
            pps2[1] = new PointF(pps[0].X + k, pps[0].Y);
            pps2[2] = new PointF(pps[2].X, pps[2].Y - k);
            pps2[3] = new PointF(pps[2].X - k, pps[2].Y);
            PointF[] pps3 = new PointF[4];
            pps3[0] = new PointF(pps[1].X, pps[1].Y - k);
            pps3[1] = new PointF(pps[1].X + k, pps[1].Y);
            pps3[2] = new PointF(pps[3].X, pps[3].Y + k);
            pps3[3] = new PointF(pps[3].X - k, pps[3].Y);
            GP.AddPolygon(pps2);
            graphics.FillPath(new SolidBrush(Color.Black), GP);
            GP.CloseFigure();
            GP.AddLine(pps[1], pps[3]);
            GP.AddPolygon(pps3);
            graphics.FillPath(new SolidBrush(Color.Black), GP);
            GP.CloseFigure();
            GP.CloseFigure();
        }


        //МЕТОДЫ ИНТЕРФЕЙСА УПРАВЛЕНИЯ КОНТАКТАМИ



        private static void DrawContactsInterface(List<Potok.StructurePotok> ListDataPotoks, DbPanel panel)
        {
            Convert.ToInt16(ListDataPotoks.First().Signals.Last().DopInfo);
        }
        //рисование ползунка прокрутки
        public static bool CanDrawScroll(ScrollLine scrollitem, RectangleF GraphicsRectangle, GraphikaZones GZ)
        {
            // Returns false when the rectangle is taller than every contact at two half-heights
            // plus one more half-height; for example, 10 contacts of half-height 20 need 420
            // pixels.
            bool rt = true;
            if (GraphicsRectangle.Height > GZ.VerifContCount * GZ.MaxHeightHalfVizualContact * 2 + GZ.MaxHeightHalfVizualContact) rt = false;
            return rt;
        }

        /// <summary>
        /// For right orientation only, draws a 20-pixel strip at the right of GraphicsRectangle
        /// with 12-pixel arrow boxes at top and bottom and the track between them. All the
        /// rectangles are stored on scrollitem.
        /// </summary>
        public static void ScroolDrawMethod(RectangleF GraphicsRectangle, Graphics CurrentGraphics, ScrollLine scrollitem)
        {
            if (scrollitem.scrollorient == ScrollLine.ScrollOrient.right)
            {
                scrollitem.scrolltype = ScrollLine.ScrollTYpe.horizont;

                double ScrollRectangleWidth = 20;

                //рисуем стрелочки вверх вниз от скролла
                PointF ScrollPanelLocation = new PointF((float)(GraphicsRectangle.Right - ScrollRectangleWidth), GraphicsRectangle.Top);
                float StrelkaHeight = 12;
                scrollitem.UpStrelka = new RectangleF(ScrollPanelLocation, new SizeF(20, StrelkaHeight));
                scrollitem.DownStrelka = new RectangleF(new PointF(ScrollPanelLocation.X, GraphicsRectangle.Bottom - StrelkaHeight), new SizeF(20, StrelkaHeight));

                scrollitem.ScrollOnPanelLocation = new RectangleF(new PointF(ScrollPanelLocation.X, ScrollPanelLocation.Y + StrelkaHeight), new SizeF((float)ScrollRectangleWidth, (float)GraphicsRectangle.Height - StrelkaHeight * 2));;
                // The thumb is centred across the track and is ProcentScrollWidth of its width and
                // ProcentScrollLength of its height. Its top is track top + fraction × (track
                // height − thumb height), where the thumb height read is the one stored by the
                // previous call (0 the first time). With a 200-pixel track, length 0.1 and
                // fraction 0.5, that gives track top + 0.5 × (200 − 20) = track top + 90.
                scrollitem.polzunok.PolzunokOnPanelLOcation = new RectangleF(new PointF((float)((1 - scrollitem.polzunok.ProcentScrollWidth) / 2 * scrollitem.ScrollOnPanelLocation.Width) + scrollitem.ScrollOnPanelLocation.Left, (float)(scrollitem.ScrollValue / scrollitem.MaxScrollValue) * (scrollitem.ScrollOnPanelLocation.Height - scrollitem.polzunok.PolzunokOnPanelLOcation.Height) + scrollitem.ScrollOnPanelLocation.Top), new SizeF((float)scrollitem.polzunok.ProcentScrollWidth * scrollitem.ScrollOnPanelLocation.Width, (float)scrollitem.polzunok.ProcentScrollLength * scrollitem.ScrollOnPanelLocation.Height));

                CurrentGraphics.FillRectangle(new SolidBrush(scrollitem.StrelkaRectColor), scrollitem.UpStrelka);
                // The up arrow is a triangle pointing to the top edge at 10 pixels from the box's
                // left edge, with its base along the box bottom; the down arrow mirrors it.
                PointF[] pps = new PointF[3];
                pps[0] = new PointF(scrollitem.UpStrelka.Left + StrelkaHeight - 2, scrollitem.UpStrelka.Top);
                pps[1] = new PointF(scrollitem.UpStrelka.Left, scrollitem.UpStrelka.Bottom - 1);
                pps[2] = new PointF(scrollitem.UpStrelka.Right, scrollitem.UpStrelka.Bottom - 1);
                CurrentGraphics.FillPolygon(new SolidBrush(scrollitem.StrelkaColor), pps);

                CurrentGraphics.FillRectangle(new SolidBrush(scrollitem.StrelkaRectColor), scrollitem.DownStrelka);
                PointF[] pps2 = new PointF[3];
                pps2[0] = new PointF(scrollitem.DownStrelka.Left, scrollitem.DownStrelka.Top + 1);
                pps2[1] = new PointF(scrollitem.DownStrelka.Right, scrollitem.DownStrelka.Top + 1);
                pps2[2] = new PointF(scrollitem.DownStrelka.Left + StrelkaHeight - 2, scrollitem.DownStrelka.Bottom);
                CurrentGraphics.FillPolygon(new SolidBrush(scrollitem.StrelkaColor), pps2);

                //рисуем контейнер под скроллинг
                CurrentGraphics.FillRectangle(new SolidBrush(scrollitem.ScrollColor), scrollitem.ScrollOnPanelLocation);

                //рисуем сам ползунок
                RectangleF rect5 = scrollitem.polzunok.PolzunokOnPanelLOcation;
                // Drawn one pixel shorter so the black outline stays inside the stored rectangle;
                // PolzunokActive chooses the fill colour.
                RectangleF srect5 = new RectangleF(rect5.Location, new SizeF(rect5.Width, rect5.Height - 1)); //это просто для контура чтобы было видно
                CurrentGraphics.FillRectangle(new SolidBrush(scrollitem.polzunok.PolzunokActive ? scrollitem.polzunok.PolzunokActiveColor : scrollitem.polzunok.PolzunokColor), srect5);
                CurrentGraphics.DrawRectangle(new Pen(Color.Black, 1), srect5.X, srect5.Y, srect5.Width, srect5.Height);
            }
        }
        //делаем перегрузку способа на ДАта-Диаграмм
        public static void ScroolDrawMethod(DbPanel panel, Graphics CurrentGraphics, ScrollLine scrollitem, GraphicsInterface GI)
        {
            // Panel-sized variant: a 20-pixel strip down the right edge with no arrows. The thumb
            // top is fraction × panel height × (1 − ProcentScrollLength), so a 30-pixel thumb on a
            // 300-pixel panel moves from 0 to 270.
            if (scrollitem.scrollorient == ScrollLine.ScrollOrient.right)
            {
                //рисуем стрелочки вверх вниз от скролла
                scrollitem.scrolltype = ScrollLine.ScrollTYpe.horizont;

                double ScrollRectangleWidth = 20;

                scrollitem.ScrollOnPanelLocation = new RectangleF(new PointF((float)(panel.Width - ScrollRectangleWidth), 0), new SizeF((float)ScrollRectangleWidth, panel.Height));
                // The X offset is (1 − ProcentScrollWidth) of the strip, 2 pixels by default, so
                // the 18-pixel thumb sits flush with the right edge.
                scrollitem.polzunok.PolzunokOnPanelLOcation = new RectangleF(new PointF((float)((1 - scrollitem.polzunok.ProcentScrollWidth) * scrollitem.ScrollOnPanelLocation.Width) + scrollitem.ScrollOnPanelLocation.Left, (float)(scrollitem.ScrollValue / scrollitem.MaxScrollValue) * panel.Height * (float)(1 - scrollitem.polzunok.ProcentScrollLength)), new SizeF((float)scrollitem.polzunok.ProcentScrollWidth * scrollitem.ScrollOnPanelLocation.Width, (float)scrollitem.polzunok.ProcentScrollLength * scrollitem.ScrollOnPanelLocation.Height));

                CurrentGraphics.FillRectangle(new SolidBrush(scrollitem.ScrollColor), scrollitem.ScrollOnPanelLocation); //рисуем контейнер под скроллинг
                CurrentGraphics.FillRectangle(new SolidBrush(scrollitem.polzunok.PolzunokActive ? scrollitem.polzunok.PolzunokActiveColor : scrollitem.polzunok.PolzunokColor), scrollitem.polzunok.PolzunokOnPanelLOcation); //рисуем сам ползунок

                if (scrollitem.polzunok.PolzunokActive)
                {
                    CurrentGraphics.DrawRectangle(new Pen(Color.Black), scrollitem.polzunok.PolzunokOnPanelLOcation.X, scrollitem.polzunok.PolzunokOnPanelLOcation.Y, scrollitem.polzunok.PolzunokOnPanelLOcation.Width - 1, scrollitem.polzunok.PolzunokOnPanelLOcation.Height - 1);
                }
                // бляха надо всегда рисовать данные полоски но темного цвета 

                RectangleF PolzunokLocationRect = scrollitem.polzunok.PolzunokOnPanelLOcation;
                // Draws kq − 1 grip lines spaced height / kq apart, with kq dropping from 4 to 2
                // as the thumb shrinks. Spacing over 5 is cut to 5 and the lines are centred with
                // offy: a 30-pixel thumb gives lines near 11.5, 16.5 and 21.5, and a 6-pixel thumb
                // gives one line at 2.
                float hh = ((int)scrollitem.polzunok.PolzunokOnPanelLOcation.Height / 4);
                int kq = 4;
                if (hh < 4) kq = 3;
                if (hh < 2) kq = 2;
                hh = scrollitem.polzunok.PolzunokOnPanelLOcation.Height / kq;
                float offy = 0;
                if (hh > 5) { hh = 5; offy = (PolzunokLocationRect.Height - hh * 3) / 2; }
                for (int i = 1; i < kq; i++)
                {
                    CurrentGraphics.DrawLine(new Pen(Color.Black, 2), new PointF(PolzunokLocationRect.Left + 2, PolzunokLocationRect.Top + hh * i - 1 + offy), new PointF(PolzunokLocationRect.Right - 2, PolzunokLocationRect.Top + hh * i - 1 + offy));
                }


            }
        }
        //метод перерисовки сигнальных квадратов одного из потоков
        public static void DrawSignalsInSqrs(List<Potok.StructurePotok> PotokusList, List<InterfacePotok> ListVizualPotokList, int Realind, int VirtInd, DbPanel panel, GraphicsInterface GI)
        {
            // Draws one stream's contacts in labelled groups. Realind selects the stream for real
            // inputs and outputs. VirtInd, when not −1 and in range, selects the stream whose
            // "0virtual" and "0" contacts are drawn as virtual and real inputs; otherwise both
            // sides use Realind.
            Potok.StructurePotok DPRealContacts = new Potok.StructurePotok();
            InterfacePotok VPRealContacts = new InterfacePotok();
            Potok.StructurePotok DPVirtualContacts = new Potok.StructurePotok();
            InterfacePotok VPVirtualContacts = new InterfacePotok();

            // An index error here is swallowed, and drawing continues with whatever had been
            // assigned before it.
            try
            {
                DPRealContacts = PotokusList[Realind];
                VPRealContacts = ListVizualPotokList[Realind];
                DPVirtualContacts = PotokusList[Realind];
                VPVirtualContacts = ListVizualPotokList[Realind];
                if (VirtInd != -1 && PotokusList.Count > VirtInd && ListVizualPotokList.Count > VirtInd)
                {
                    DPVirtualContacts = PotokusList[VirtInd];
                    VPVirtualContacts = ListVizualPotokList[VirtInd];
                }
            }
            catch
            {
            }
            float fs = 9;
            string s = "Интерфейс управления контактами";
            Font f = new Font("TimesNewRoman", fs, FontStyle.Regular);
            double text_width = GraphicsInterface.String2Pixels(s, f, GI.ContactsGraphics).Width;

            // The offset is (previous content bottom − panel height) × scroll fraction, clamped at
            // 0 and truncated. For example, (800 − 500) × 0.25 = 75.
            double Yoffset = (GI.DownDrawContactsY - panel.ClientRectangle.Height) * (GI.ContactsScroll.ScrollValue / GI.ContactsScroll.MaxScrollValue);
            int YOFFSET = (int)(Yoffset > 0 ? Yoffset : 0);

            Rectangle rct = new Rectangle(new Point(panel.ClientRectangle.Location.X, panel.ClientRectangle.Location.Y - YOFFSET), new Size((int)(panel.ClientRectangle.Width * (1 - GI.ContactsScroll.PanelPercentWidth)), panel.ClientRectangle.Height));

            // Same width fit as on the signal panel but clamped to 7..15 points. Group headers use
            // this font, and contact names use the fixed 9-point f.
            fs = (float)(fs * (rct.Width / text_width) * 0.95); if (fs > 15) fs = 15; if (fs < 7) fs = 7;
            Font FontCyanOutput = new Font("TimesNewRoman", fs, FontStyle.Regular);
            double SfontHetght = GraphicsInterface.String2Pixels(s, FontCyanOutput, GI.ContactsGraphics).Height;

            double InOutContactsWidth = rct.Width - 2 * GI.BigRectOtstup;
            if (GI.RazmerKvadratikov < 1) GI.RazmerKvadratikov += 1;
            // Contacts per row is the usable width / cell size, at least 1.
            int qLine = (int)(InOutContactsWidth / GI.RazmerKvadratikov); //количество контактов в строке в войти и выйте
            if (qLine == 0)
                qLine++;
            try
            {
                // InOutCont sorts contacts: "0" are inputs, "0virtual" are virtual inputs and "1"
                // are outputs. The first two lists come from the virtual-side stream and the last
                // two from the real one.
                List<Potok.StructurePotok.Signal> InputContactsReal = DPVirtualContacts.Signals.FindAll(a => a.InOutCont == "0");
                List<Potok.StructurePotok.Signal> InputContactsVirtual = DPVirtualContacts.Signals.FindAll(a => a.InOutCont == "0virtual");
                List<Potok.StructurePotok.Signal> InputContacts = DPRealContacts.Signals.FindAll(a => a.InOutCont == "0");
                List<Potok.StructurePotok.Signal> OutputContacts = DPRealContacts.Signals.FindAll(a => a.InOutCont == "1");

                double height = 0;
                bool VirtContShowFilldata = false;
                // With a virtual stream shown, its virtual inputs are drawn first with index
                // offset 0, then its real inputs one header line lower with the offset set to the
                // virtual count. height totals the group heights.
                if (VPVirtualContacts.visible && VirtInd != -1)
                {
                    VirtContShowFilldata = true;
                    height = DrawInOutContsGroups(InputContactsVirtual, qLine, "Входные виртуальные контакты", FontCyanOutput, rct, InOutContactsWidth, f, VPVirtualContacts, YOFFSET, SfontHetght, 0, 0, GI);
                    height += DrawInOutContsGroups(InputContactsReal, qLine, "Входные реальные контакты", FontCyanOutput, rct, InOutContactsWidth, f, VPVirtualContacts, YOFFSET, SfontHetght, height + SfontHetght, InputContactsVirtual.Count, GI);
                }
                if (VPRealContacts.visible)
                {
                    // Real inputs are drawn here only when the virtual block did not already draw
                    // them; otherwise a header line is added. Outputs follow, offset by the input
                    // count.
                    if (!VirtContShowFilldata)
                    height += DrawInOutContsGroups(InputContacts, qLine, "Входные контакты", FontCyanOutput, rct, InOutContactsWidth, f, VPRealContacts, YOFFSET, SfontHetght, height + SfontHetght, 0, GI);
                    else height += SfontHetght;
                    DrawInOutContsGroups(OutputContacts, qLine, "Выходные контакты", FontCyanOutput, rct, InOutContactsWidth, f, VPRealContacts, YOFFSET, SfontHetght, height + SfontHetght, InputContacts.Count, GI);
                }
            }
            catch { }
        }
        /// <summary>
        /// Draws one labelled group as a grid of square slots starting doYoffset below the area
        /// top. Each cell is stored at i + IndexOffset in SignalsRectangles, and the method returns
        /// the grid height, or 0 when nothing is drawn or drawing throws.
        /// </summary>
        public static double DrawInOutContsGroups(List<Potok.StructurePotok.Signal> Contacts, int SqrCountInRow, string Label, Font ResizeblFont, Rectangle PanelClientRectangle, double RectWidth, Font DefaultFont, InterfacePotok ListVizualPotok, double DeltaY, double HeightStr, double doYoffset, int IndexOffset, GraphicsInterface GI)
        {
            // ButtonsToDraw counts the contacts that get a cell, and HeightArea the rows rounded
            // up: 13 contacts at 6 per row give 3 rows.
            int ButtonsToDraw = 0;
            if (GI.OptimizeContactsView)
            {
                for (int i = 0; i < Contacts.Count; i++)
                    if (Contacts[i].OptToShow) ButtonsToDraw++;
            }
            else ButtonsToDraw = Contacts.Count;
            int HeightArea = 0;
            if (Contacts.Count > 0)
            {
                HeightArea = Convert.ToInt16(ButtonsToDraw / SqrCountInRow);
                if (ButtonsToDraw % SqrCountInRow != 0)
                    HeightArea++;
            }
            else
                HeightArea = 0;

            if (HeightArea != 0)
            {
                try
                {
                    GI.ContactsGraphics.DrawString(Label, ResizeblFont, new SolidBrush(Color.Black), new PointF(0, (int)(PanelClientRectangle.Top + doYoffset)));
                    // Keeps slots square: 360 / 6 × 3 = 180 high. Cells are the slots less gaps,
                    // as in CalcAndDrawRamka.
                    double AreaHeight = RectWidth / SqrCountInRow * HeightArea;
                    Rectangle AreaRect = new Rectangle(new Point((int)GI.BigRectOtstup, (int)(PanelClientRectangle.Top + HeightStr + doYoffset)), new Size((int)RectWidth, (int)AreaHeight)); //область отрисовки
                    GI.ContactsGraphics.DrawRectangle(new Pen(Color.Black, 1), AreaRect);
                    double QuartHeight = (AreaHeight - GI.LittleRectOtstup * (HeightArea + 1)) / HeightArea; //высота области
                    double QuartWidth = (RectWidth - GI.LittleRectOtstup * (SqrCountInRow + 1)) / SqrCountInRow; //ширина области в четвертях
                    // RealSignalIndex counts only drawn contact-type entries and sets the grid
                    // position, while i + IndexOffset, the index into the stream's lists, includes
                    // skipped entries.
                    int RealSignalIndex = 0;
                    for (int i = 0; i < Contacts.Count; i++)
                    {
                        if ((Contacts[i].OptToShow && GI.OptimizeContactsView) || (!GI.OptimizeContactsView))
                            if (Contacts[i].SignalType == Potok.StructurePotok.Signal.type.contact)
                            {
                                int YDeltaCntacounter = RealSignalIndex / SqrCountInRow;
                                Rectangle TVectOS = new Rectangle(new Point((int)(AreaRect.Left + GI.LittleRectOtstup + (GI.LittleRectOtstup + QuartWidth) * (RealSignalIndex % SqrCountInRow)), (int)(AreaRect.Top + GI.LittleRectOtstup + (GI.LittleRectOtstup + QuartHeight) * YDeltaCntacounter)), new Size((int)QuartWidth, (int)QuartHeight));
                                ListVizualPotok.SignalsRectangles[i + IndexOffset] = new Rectangle(TVectOS.Location, TVectOS.Size);
                                // Both input kinds are light blue; other contacts are
                                // BlanchedAlmond.
                                if (Contacts[i].InOutCont == "0" || Contacts[i].InOutCont == "0virtual") //ЮЗЕР ФИЧА: Входные контакты будут голубыми , выходные красными
                                    GI.ContactsGraphics.FillRectangle(new SolidBrush(Color.LightBlue), TVectOS);
                                else
                                    GI.ContactsGraphics.FillRectangle(new SolidBrush(Color.BlanchedAlmond), TVectOS);
                                string s = "none";
                                s = Contacts[i].signalname;
                                // A leading "cont" is dropped, and a name still longer than 4
                                // keeps its first two and last two characters around an
                                // underscore: "cont12345" → "12345" → "12_45".
                                if (s.Length > 3 && s.Substring(0, 4) == "cont")
                                    s = s.Remove(0, 4);
                                if (s.Length > 4)
                                    s = s.First().ToString() + s[1] + "_" + s[s.Length - 2] + s.Last();
                                // The clip is set to each cell and the previous clip is restored
                                // after the cell is drawn.
                                Region PrevClip = GI.ContactsGraphics.Clip;
                                GI.ContactsGraphics.SetClip(TVectOS);
                                GI.ContactsGraphics.DrawString(s, DefaultFont, new SolidBrush(Color.Black), TVectOS);
                                GI.ContactsGraphics.DrawRectangle(new Pen(Color.Black, 2), TVectOS);
                                RealSignalIndex++;
                                Rectangle GalochkaRect = new Rectangle(TVectOS.Left + TVectOS.Width / 2, TVectOS.Top + TVectOS.Height / 2, TVectOS.Width / 2, TVectOS.Height / 2);
                                if (ListVizualPotok.CheckStateSignals[i+IndexOffset]) DrawGalochka(GalochkaRect, GI.ContactsGraphics); else DrawKrestik(GalochkaRect, GI.ContactsGraphics);
                                GI.ContactsGraphics.Clip = PrevClip;
                            }
                    }
                    // The last group drawn sets DownDrawContactsY to its bottom plus the scroll
                    // offset plus 5, which is the height the next pass scrolls against.
                    double temp = AreaRect.Bottom;//какие-то похуи сделать отступ 5 пикселей

                    GI.DownDrawContactsY = temp + DeltaY + 5;
                    return AreaRect.Height;//возращается высота пройденой области
                }
                catch { return 0; }
            }
            else
            {
                return 0;//возращается высота пройденой области
            }
        }

        //СПЛИТТЕР
        public class Splitter
        {
            public Rectangle SplitRect = new Rectangle();
            public bool Moovable = false, Focus = false;
            public int StartMoovableYpixel, EndMoovableYpixel;
            public float UpHeight, DownHeight;
            public int Uprectindex = -1, Downrectindex = -1;
        }
        //КЛАСС VizualPotok
        public class InterfacePotok
        {
            /// <summary>
            /// Visual state of one stream, kept at the same index as its data stream. visible
            /// chooses the tick or cross on the small square and gates the stream block;
            /// ParametersShow gates the parameter text and sets the button arrows.
            /// </summary>
            public bool ParametersShow;
            public Rectangle ShortP = new Rectangle();
            public bool visible = true;
            public double procentwidth = 0.9;
            public double procentheigh = 0.9;
            public Color RamkaColor = Color.Black;
            public int RamkaWidth = 2;

            /// <summary>
            /// Default of 4; DrawVizualPotoks sets it to 1 for each signal stream it lays out, and
            /// rows are then found by dividing by it.
            /// </summary>
            public int SignalsCountInRow = 4;
            public double RectSignalProcentWidth = 0.9;
            public double RectSignalProcentHeigh = 0.9;

            /// <summary>
            /// Frame of the stream block. Between the two passes of DrawVizualPotoks its Y is
            /// relative; afterwards it is a panel position.
            /// </summary>
            public Rectangle rect = new Rectangle();
            public Color SignalsRectsColor = Color.Black;
            public double SignalsRectWidth = 1;

            /// <summary>
            /// Indexed like the stream's Signals list. The signal pass replaces the list, and the
            /// contact methods write into existing slots by index.
            /// </summary>
            public List<Rectangle> SignalsRectangles = new List<Rectangle>();
            public List<Rectangle> ContactRectangles = new List<Rectangle>();

            /// <summary>
            /// Names, colours and check states are read at a signal's index in Signals; the name
            /// count also sets how many rows a frame gets.
            /// </summary>
            public List<string> ListNamesSignals = new List<string>();
            public Font FontSignals = new Font("TimesNewRoman", 9, FontStyle.Italic);
            public Color NamesColor = Color.Black;
            public string PotokName = "";
            public List<Color> ListColorsSignals = new List<Color>();

            public SolidBrush sb = new SolidBrush(Color.Black);

            public List<bool> CheckStateSignals = new List<bool>();
            public List<bool> CheckStateContacts = new List<bool>();
            public double XYkoef = 3;

            public Rectangle ButtonRectangle = new Rectangle();
            public Color ButtonColor = Color.WhiteSmoke;
            /// <summary>
            /// Name and value pairs, read at [0] and [1] by DrawDopParameters.
            /// </summary>
            public List<List<string>> Parameters = new List<List<string>>();
        }
        /// <summary>
        /// One on/off item in the parameter grid: Check chooses tick or cross, and ve receives its
        /// cell rectangles when drawn.
        /// </summary>
        public class Param
        {
            public string Name;
            public bool Check;
            public VizualELem ve;
        }
        /// <summary>
        /// BigRect is the whole cell, and StatusRect is its lower-right quarter where the mark
        /// goes.
        /// </summary>
        public class VizualELem
        {
            public Rectangle BigRect;
            public Rectangle StatusRect;
        }
        //КЛАСС ПОЛОСКИ ПРОКРУТКИ
        public class ScrollLine
        {
            public enum ScrollTYpe { vertical, horizont }
            public enum ScrollOrient { left, right, down, up }
            public ScrollTYpe scrolltype;
            public bool visible = true;
            /// <summary>
            /// ScrollValue / MaxScrollValue is the scroll fraction used for the offsets and the
            /// thumb; with the default maximum of 1, ScrollValue is the fraction itself.
            /// </summary>
            public double ScrollValue;
            public ScrollOrient scrollorient = ScrollOrient.right;
            public double PanelPercentWidth = 0.1;
            public double MaxScrollValue = 1;
            public Color ScrollColor = Color.LightGray;
            public Color StrelkaColor = Color.Blue;
            public Color StrelkaRectColor = Color.Silver;
            /// <summary>
            /// Filled in by ScroolDrawMethod: the arrow boxes and the track between them.
            /// </summary>
            public RectangleF UpStrelka = new RectangleF();
            public RectangleF DownStrelka = new RectangleF();
            public RectangleF ScrollOnPanelLocation = new RectangleF();
            public Polzunok polzunok = new Polzunok();
            /// <summary>
            /// Thumb settings. PolzunokActive selects PolzunokActiveColor and, in the panel
            /// variant, an outline; PolzunokOnPanelLOcation is recomputed on every draw.
            /// </summary>
            public class Polzunok
            {
                public bool PolzunokActive = false;
                public double ProcentScrollLength = 0.1; //это проценты высоты/длины ползунка по отношению к его ограничительному прямоугольнику
                public double ProcentScrollWidth = 0.9;
                public Color PolzunokColor = Color.RoyalBlue;
                public Color PolzunokActiveColor = Color.DarkBlue;
                public RectangleF PolzunokOnPanelLOcation = new RectangleF();
            }
        }
    }
}
