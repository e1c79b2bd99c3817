using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;
using System.Numerics;
using System.Windows.Forms;
using System.Xml.Linq;
using VectorControl;

namespace DiagramsOscilograms
{
    /// <summary>
    /// Per-panel chart state, passed as GZ to the nested helpers, which read and assign its public
    /// fields directly. The layout inputs (RegionsList, TopAllRegions, panel), the drawing target
    /// CurrentGraphics and the contact-row counters need to be set up before the Plot methods run,
    /// since those methods dereference them without checks.
    /// </summary>
    public class GraphikaZones
    {
        #region Variables
        /// <summary>
        /// Pixel Y of the top of the horizontal label strip. DrawHorizCoordLabels writes it and
        /// DrawCoordLabels places its boxes 15 px below it, so the strip has to be drawn first in a
        /// frame.
        /// </summary>
        public double CoordLineTop;
        /// <summary>
        /// Extra X-axis markers: Item1 is a data X coordinate and Item2 the text. DrawCoordLabels
        /// maps Item1 through the last non-spectrum region and draws the text in a box with a
        /// vertical line above it.
        /// </summary>
        public List<Tuple<double, string>> CoordLabels = new List<Tuple<double, string>>();
        public SolidBrush FirstAddContBrush = new SolidBrush(Color.Gray);
        public SolidBrush SecondAddContBrush = new SolidBrush(Color.Pink);
        private SolidBrush BlackBrush = new SolidBrush(Color.Black);
        public List<List<Button>> Buttons = new List<List<Button>>();
        public List<VScrollBar> VertScrollsList = new List<VScrollBar>();
        /// <summary>
        /// Flat list of X coordinate pairs: elements 0 and 1 form the first band, 2 and 3 the
        /// second, and so on. DrawRangeList shades each band, so with an odd count the last element
        /// has no partner; five values give two bands.
        /// </summary>
        public List<double> RangeList = new List<double>();
        /// <summary>
        /// One Splitter slot per region with height. DrawSetkaOnPanel replaces the list with a new
        /// array of nulls whenever that region count changes, and DrawSplitter creates and fills
        /// the entries between neighbouring regions.
        /// </summary>
        public List<GraphicsInterface.Splitter> SplitList = new List<GraphicsInterface.Splitter>();
        /// <summary>
        /// Scroll state for contact rows: TranslCoordsToPixels uses ScrollValue / MaxScrollValue as
        /// the fraction by which overflowing rows are shifted up, and DrawSignalInRect draws the
        /// scroll when GraphicsInterface.CanDrawScroll allows it.
        /// </summary>
        public GraphicsInterface.ScrollLine ContactsGraphicsScroll = new GraphicsInterface.ScrollLine();
        /// <summary>
        /// When true, SetRegionsPositions sizes a region holding contacts to fit every visible
        /// contact row and drops the 15 px bottom gap it otherwise leaves under each shown region.
        /// </summary>
        public bool EachOutAllSignals;
        public int CurrentRectangleIndex;
        public int LastRegionIndex;
        /// <summary>
        /// Half-height in pixels of one contact row; a row occupies twice this. With the default
        /// 10, each contact takes 20 px and its high level sits 10 px above its low level.
        /// </summary>
        public int MaxHeightHalfVizualContact = 10;
        public RectangleF AllSignalsMaxRegion = new RectangleF();
        public void CalcOptMaxReg()
        {

        }
        public bool osc_enabled;
        public bool CanRedact;
        /// <summary>
        /// Kind of data the whole chart shows. It sets where DrawDataLines starts the Y labels and
        /// whether DrawRegionByIndex fills the background. It also decides whether
        /// DrawSignalsOnPanel checks stream visibility.
        /// </summary>
        public GraphikDataType graphika_data_type;
        public int VerticalRegions = 1;
        /// <summary>
        /// Has to be true for DrawDataLines to draw any Y-axis labels and ticks.
        /// </summary>
        public bool SignalFinded;
        /// <summary>
        /// Indexes into RegionsList of the regions SetRegionsPositions gave a visible height, in
        /// ascending order. It is rebuilt on each layout pass, and DrawDataLines uses it to find
        /// the lowest shown non-spectrum region.
        /// </summary>
        public List<int> RegionsIndexes = new List<int>();
        /// <summary>
        /// Region list shared by the layout and drawing code; it starts as null and has to be
        /// assigned before any Plot method runs.
        /// </summary>
        public List<Structures.SetkaStructure.SetkaRegion> RegionsList;
        /// <summary>
        /// Pixel amount by which contact rows are currently shifted upward by the contacts scroll;
        /// TranslCoordsToPixels recomputes it for each contact.
        /// </summary>
        public double ContRegionTopOffsetToUp;
        /// <summary>
        /// Pixel offset added to the Y of every region box in SetRegionsPositions, leaving that
        /// much space above the first region.
        /// </summary>
        public double TopAllRegions;
        /// <summary>
        /// Static, so one list is shared by every instance. Catch blocks throughout append the
        /// exception text here and let the drawing continue.
        /// </summary>
        private static List<string> Errors = new List<string>();
        #region enums
        /// <summary>
        /// Editing modes dispatched by RedactTypeSwitcher. AddLines, AddPoints and AddRectangle
        /// append the given points unchanged and AddRound builds a circle; the remaining values
        /// match no case and leave the series as it is.
        /// </summary>
        public enum RedactType
        {
            AddPoint,
            AddPoints,
            AddLine,
            AddLines,
            AddRound,
            AddRectangle,
            AddTriangle,
        }
        #endregion
        #region GraphikDataType
        /// <summary>
        /// Chart kind. DrawDataLines starts Y labels at the window's upper data value for OSC, Bank
        /// and Spektr and at 0 for Simple. Bank also turns grid lines black and skips the
        /// background fill, and Bank and Spektr skip the stream-visibility check when drawing.
        /// </summary>
        public enum GraphikDataType
        {
            OSC, //время
            Simple, // равномерные сетки
            Bank, // банки трёхфазные
            Spektr, // спектры
        }
        #endregion
        /// <summary>
        /// Running count of visible contacts placed in the current frame. DrawSignalsOnPanel resets
        /// it to 0, and TranslCoordsToPixels increments it before placing each contact, so the draw
        /// order of series fixes each contact's row, the first being row 1.
        /// </summary>
        public int CountedContacts = 0;
        /// <summary>
        /// TranslCoordsToPixels reads this as the total number of contact rows when working out how
        /// far they overflow the region height.
        /// </summary>
        public int VerifContCount = 0;
        /// <summary>
        /// Gates the legend boxes drawn by DrawSignalLabels.
        /// </summary>
        public bool CanShowSignalLabels = true;
        /// <summary>
        /// Graphics that every Plot method draws into. Several methods set a clip on it;
        /// DrawDataLines resets it after each region and DrawHorizCoordLabels resets it before
        /// drawing, while the others leave their clip in place.
        /// </summary>
        public Graphics CurrentGraphics;
        public Structures StructOb =new Structures();
        /// <summary>
        /// Panel whose Width, Height and DisplayRectangle drive region sizes, the label strip
        /// position and splitter limits. It has to be assigned before layout or drawing.
        /// </summary>
        public DbPanel panel;
        private Color SpectrAmpColor = Color.Red;
        private Color SpectrPhaseColor = Color.Blue;
        public bool CanAddpoint;
        public int WorkingRectangleIndex = 0;
        #endregion
        public GraphikaZones()
        {
            ContactsGraphicsScroll.ScrollColor = Color.DarkGray;
        }
        #region RedactType
        /// <summary>
        /// Resolves the target series, then applies one editing mode to it. A SeriesIndex of -1
        /// selects the last series in SignalsSeriesList, so the list has to hold at least one
        /// series in that case; otherwise -1 reaches the list indexer and throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static void RedactTypeSwitcher(RedactType RedctType , List<PointF>PointsList , Structures StructOb, int SeriesIndex = -1)
        {
            GraphicsRedactMethodes.SeriesIndexSettings(ref SeriesIndex,StructOb);
            switch (RedctType)
            {
                case RedactType.AddLines:
                    {
                        GraphicsRedactMethodes.RedactByPoints(PointsList, SeriesIndex, StructOb);
                        break;
                    }
                case RedactType.AddPoints:
                    {
                        GraphicsRedactMethodes.RedactByPoints(PointsList, SeriesIndex, StructOb);
                        break;
                    }
                case RedactType.AddRectangle:
                    {
                        GraphicsRedactMethodes.RedactByPoints(PointsList, SeriesIndex, StructOb);
                        break;
                    }
                case RedactType.AddRound:
                    {
                        GraphicsRedactMethodes.RedactByRound(PointsList,SeriesIndex,StructOb);
                        break;
                    }
            }
        }
        /// <summary>
        /// Static helpers that append editing points to a series' AlRealPoints; none of them sort
        /// or remove duplicates.
        /// </summary>
        public class GraphicsRedactMethodes
        {
            /// <summary>
            /// Turns the -1 default into the index of the last signal series; any other value
            /// passes through untouched. With three series, -1 becomes 2; with none it stays -1.
            /// </summary>
            public static void SeriesIndexSettings(ref int SeriesIndex, Structures StructOb)
            {
                if (SeriesIndex == -1)
                {
                    var ser = new Structures.Series();
                    ser.cvet = Color.Red;
                    SeriesIndex = StructOb.SignalsSeriesList.Count - 1;
                }
            }
            /// <summary>
            /// Appends the points in the order given. MaxMinCoordsCalc takes a series' X extent
            /// from its first and last points, so appending out of X order changes the extent it
            /// reports.
            /// </summary>
            public static void RedactByPoints(List<PointF> PointsList, int SeriesIndex, Structures StructOb)
            {
                StructOb.SignalsSeriesList[SeriesIndex].AlRealPoints.AddRange(PointsList);
            }
            public static void RedactByRectangle(List<PointF> PointsList, int SeriesIndex, Structures StructOb)
            {
                StructOb.SignalsSeriesList[SeriesIndex].AlRealPoints.AddRange(PointsList);
            }
            /// <summary>
            /// Builds a circle from exactly two points: the first is the centre and the distance to
            /// the second is the radius. A point is added every AngleStep degrees from 0 up to, not
            /// including, 360, so the default step adds 72 points and the last does not repeat the
            /// first. Example: centre (0,0) and second point (3,4) give radius 5; the first point
            /// is (5,0) and the one at 90 degrees is about (0,5). Any other point count shows a
            /// message box and adds nothing.
            /// </summary>
            public static void RedactByRound(List<PointF> PointsList, int SeriesIndex, Structures StructOb, double AngleStep = 5)
            {
                if (PointsList.Count == 2)
                {
                    var P1 = PointsList[0];
                    var P2 = PointsList[1];
                    double Rad = Math.Sqrt(Math.Pow(PointsList[1].X - PointsList[0].X, 2) + Math.Pow(PointsList[1].Y - PointsList[0].Y, 2));
                    for (double Angle = 0; Angle < 360; Angle += AngleStep)
                    {
                        // FromPolarCoordinates takes radians, hence the degree conversion; Real
                        // and Imaginary become the X and Y offsets from the centre.
                        var NumVar = Complex.FromPolarCoordinates(Rad, Angle * Math.PI / 180.0);
                        StructOb.SignalsSeriesList[SeriesIndex].AlRealPoints.Add(new PointF(P1.X + (float)NumVar.Real, P1.Y + (float)NumVar.Imaginary));
                    }
                }
                else
                    MessageBox.Show("Ошибка:Количество точек в списке передаваемых значений не равно 2");
            }
            public static void RedactByTriangle(List<PointF> PointsList, int SeriesIndex, Structures StructOb)
            {
                StructOb.SignalsSeriesList[SeriesIndex].AlRealPoints.AddRange(PointsList);
            }
        }
        #endregion
        #region Structures
        /// <summary>
        /// Container for grid settings and the series lists. The layout and drawing methods here
        /// read SignalsSeriesList; series of every DataType share that one list and are told apart
        /// by dattype.
        /// </summary>
        public class Structures
        {
            public SetkaStructure SetkaStructObject = new SetkaStructure();
            public DrawType TypeDraw;

            // списки сериев и графиков
            public List<Series> SignalsSeriesList = new List<Series>();
            public List<Series> SpektrSeriesList = new List<Series>();
            public List<Series> BanksSeriesList = new List<Series>();
            public List<Series> RegSeriesList = new List<Series>();
            #region Структура Setka
            /// <summary>
            /// Grid layout settings, plus the static SetRegionsPositions that stacks regions inside
            /// the panel.
            /// </summary>
            public class SetkaStructure
            {
                /// <summary>
                /// Static, so one setting applies to every chart: Lines joins a series' pixel
                /// points into a polyline, and Points draws a tiny triangle at each point.
                /// </summary>
                public static ViewType SetkaViewType = ViewType.Lines;
                /// <summary>
                /// SetRegionsPositions skips the region at MovingIndexRegion and leaves its box as
                /// it was; -1 means no region is skipped.
                /// </summary>
                public int MovingIndexRegion = -1, LastMoovingIndex = -1;
                public static List<List<int>> PartnersRegions=new List<List<int>>();
                /// <summary>
                /// Column count for the layout. SetRegionsPositions divides the panel width by it
                /// with integer division, so it has to be at least 1.
                /// </summary>
                public int KolPoGoriz = 1;
                public enum ViewType
                {
                    Lines,
                    Points
                }
                /// <summary>
                /// One plot area. PixelRectangleInPanel is its outer pixel box from
                /// SetRegionsPositions, and PixelDataRectangle is the inner box left after label
                /// margins in DrawDataLines. MaxMinCoordsInRegion is the data window shown inside,
                /// and ArchiveRectangle is the full extent that scrolling and Xravno are bounded
                /// by.
                /// </summary>
                public class SetkaRegion
                {
                    #region Создание Scrollbar'ов
                    public SetkaRegion(OSC_Form of)
                    {

                    }
                    #endregion
                    #region Класс Styles
                    public class Styles
                    {
                        public Color ColorOfOsXandY;
                        public Color ColorSetka = Color.Gray;
                        public double WidthOsXandY = 1;
                        public double WidthLines = 1;
                        public Color ColorBack = Color.LightGray;
                        public Font Font = new Font("TimesNewRoman", 8);
                    }
                    #endregion
                    /// <summary>
                    /// LeftMapC is the data X of the first vertical grid line and LeftMapP its
                    /// pixel X. DrawDataLines sets both, and DrawRegionByIndex and
                    /// DrawHorizCoordLabels start from them.
                    /// </summary>
                    public double LeftMapC, LeftMapP;
                    /// <summary>
                    /// Pixel spacing between vertical (X) and horizontal (Y) grid lines, set by
                    /// DrawDataLines. Both have to stay positive, because the grid and label loops
                    /// advance by them until they pass the data box.
                    /// </summary>
                    public double RealStepX_P = 30;
                    public double RealStepY_P = 30;
                    public bool Empty;
                    public bool Mooving;
                    /// <summary>
                    /// Data distance between neighbouring grid lines on each axis, matching
                    /// RealStepX_P and RealStepY_P.
                    /// </summary>
                    public double CoordShagX, CoordShagY;
                    /// <summary>
                    /// Pixel Y of the first horizontal grid line. DrawDataLines sets it to the
                    /// topmost Y label row, or to the data top for contact regions.
                    /// </summary>
                    public double UpSetkaP;
                    public PointF StartMoovingpoint = new PointF();
                    /// <summary>
                    /// Share of the panel's display height given to this region; 0 makes
                    /// SetRegionsPositions use the equal share instead. For example, 0.5 on a 600
                    /// px panel gives 300 px.
                    /// </summary>
                    public float ProcentOfHeight;
                    /// <summary>
                    /// Target pixel spacing for grid lines. DeltaXlines divides the data height
                    /// (horizontal lines) and DeltaYlines the data width (vertical lines);
                    /// DrawDataLines replaces a 0 with 1 before dividing.
                    /// </summary>
                    public double DeltaXlines = 30;
                    public double DeltaYlines = 30;
                    /// <summary>
                    /// Decimal places used when rounding X and Y labels; DrawDataLines keeps them
                    /// between 0 and 10.
                    /// </summary>
                    public int CountAfterX = 2;
                    public int CountAfterY = 2;
                    /// <summary>
                    /// When false, DrawRegionByIndex skips the grid lines but still draws the zero
                    /// line, the frame and the ranges.
                    /// </summary>
                    public bool ReshetkaVisible = true;
                    public bool canloop = false;
                    /// <summary>
                    /// StartLoopCoord and EndLoopCoord are the pixel corners of a rubber-band box;
                    /// ZoomByPixelRect and DrawLoopZoom read them from the first region only.
                    /// </summary>
                    public PointF StartLoopCoord = new PointF();
                    public PointF EndLoopCoord = new PointF();
                    public bool MouseLoopMoove = false;
                    /// <summary>
                    /// Number of legend boxes already drawn in this region. DrawSignalLabels stacks
                    /// each new box 14 px lower and increments it, and SetRegionsPositions sets it
                    /// back to 0.
                    /// </summary>
                    public int countsignals = 0;
                    public int IdolIndexByX;
                    public int IdolIndexByY;
                    /// <summary>
                    /// Placeholder sizes used until SetRegionsPositions and DrawDataLines replace
                    /// them.
                    /// </summary>
                    public RectangleF PixelRectangleInPanel = new RectangleF(0,0,400, 200);
                    public RectangleF PixelDataRectangle = new RectangleF(0, 0, 350, 150);
                    public RectangleF PixelSignalRectangle = new RectangleF(0, 0, 350, 150);
                    public RectangleF MaxMinCoordsInRegion = new RectangleF(0, 0, 400, 200);
                    /// <summary>
                    /// Starts empty; the scroll and zoom code treats it as the full extent the data
                    /// window may move within.
                    /// </summary>
                    public RectangleF ArchiveRectangle = new RectangleF(0, 0, 0, 0);
                    public HScrollBar hscroll = new HScrollBar();
                    public VScrollBar vscroll = new VScrollBar();
                    public Styles StyleOb = new Styles();
                    /// <summary>
                    /// Decides how the region is laid out and drawn: Contacts regions get contact
                    /// rows, Spect regions get spectrum bars, and Signals regions get decimated
                    /// curves.
                    /// </summary>
                    public RegionDataType RegionDataT = RegionDataType.None;
                    public List<Marker> marksList = new List<Marker>();
                    public class Marker
                    {
                        public double value;
                        public double MarkerColor;
                        public int MarkId;
                        public enum type
                        {
                            horizontal,
                            vertical
                        }
                    }
                    public enum CentringType
                    {
                        Bydata,
                        ByOsXandY
                    }
                    public enum RegionDataType
                    {
                        I,
                        U,
                        Signals,
                        Contacts,
                        SignalsContacts,
                        Spect,
                        None
                    }
                }
                
                #region SetRegionsPositions 
                /// <summary>
                /// Assigns every region its outer pixel box. A first pass decides which regions are
                /// shown, records them in GZ.RegionsIndexes and zeroes every legend counter. A
                /// second pass stacks the shown regions top to bottom and gives hidden regions zero
                /// height at the current Y. It needs GZ.panel and GZ.StructOb to be set and
                /// KolPoGoriz to be at least 1.
                /// </summary>
                public static void SetRegionsPositions(List<SetkaRegion> RegionsList, GraphikaZones GZ, GraphicsInterface GI)
                {
                    int RegionsCount = 0;
                    bool HaveSignalsInPreviousRegions = false;
                    GZ.RegionsIndexes = new List<int>();

                    for (int i = 0; i < RegionsList.Count; i++)
                    {
                        // Zeroing here lets DrawSignalLabels start each region's legend stack at
                        // the top again.
                        RegionsList[i].countsignals = 0;

                        bool CanAdd = false;

                        // A region qualifies for curves only if at least one visible Signal-type
                        // series points at it through RectangleIndex.
                        for (int j = 0; j < GZ.StructOb.SignalsSeriesList.Count; j++)
                        {
                            if (GZ.StructOb.SignalsSeriesList[j].RectangleIndex == i &&
                                GZ.StructOb.SignalsSeriesList[j].visible &&
                                GZ.StructOb.SignalsSeriesList[j].dattype == Structures.Series.DataType.Signal)
                            {
                                CanAdd = true;
                                break;
                            }
                        }

                        // Shown if it is not a contacts region and owns a visible signal, or if it
                        // is a spectrum region and an earlier Signals region was already shown; a
                        // spectrum region before any signals region stays hidden. Contacts regions
                        // never pass this test, so no index is added twice.
                        if (RegionsList[i].RegionDataT != SetkaRegion.RegionDataType.Contacts && CanAdd != false || RegionsList[i].RegionDataT == SetkaRegion.RegionDataType.Spect && HaveSignalsInPreviousRegions != false)
                        {
                            if (RegionsList[i].RegionDataT == SetkaRegion.RegionDataType.Signals)
                            {
                                HaveSignalsInPreviousRegions = true;
                            }

                            RegionsCount++;
                            GZ.RegionsIndexes.Add(i);
                        }

                        var HaveAnyVisibleContacts = false;
                        // A contacts region is shown when any visible contact passes the
                        // optimisation filter: with OptimizeContactsView on, the contact also
                        // needs OptToShow; with it off, visibility alone counts.
                        if (RegionsList[i].RegionDataT == SetkaRegion.RegionDataType.Contacts)
                        {
                            for (int sci = 0; sci < GZ.StructOb.SignalsSeriesList.Count; sci++)
                            {
                                if (GZ.StructOb.SignalsSeriesList[sci].dattype == Structures.Series.DataType.Contact && GZ.StructOb.SignalsSeriesList[sci].visible)
                                {
                                    if (GZ.StructOb.SignalsSeriesList[sci].OptToShow && GI.OptimizeContactsView || GI.OptimizeContactsView == false)
                                    {
                                        HaveAnyVisibleContacts = true;
                                        break;
                                    }
                                }
                            }
                        }

                        if (HaveAnyVisibleContacts == true)
                        {
                            RegionsCount++;
                            GZ.RegionsIndexes.Add(i);
                        }
                    }

                    bool FirstRegionDissapeared = false;

                    // With nothing to show, region 0 is still laid out with the full share, and
                    // the flag makes the second pass treat it as shown.
                    if (RegionsCount == 0)
                    {
                        RegionsCount++;
                        FirstRegionDissapeared = true;
                        GZ.RegionsIndexes.Add(0);
                    }

                    var RealDivWorkNum = GZ.panel.Width / (double)GZ.panel.Height;
                    var DivWorkNum = RegionsCount / RealDivWorkNum;
                    var Possibility = Math.Sqrt(DivWorkNum);
                    var XworkinDivNum = (int)(RealDivWorkNum * Possibility) + 1;
                    var YworkinDivNum = (int)(Possibility) + 1;

                    if(((XworkinDivNum * YworkinDivNum) - RegionsCount) >= XworkinDivNum)
                    {
                        YworkinDivNum--;
                    }

                    if (((XworkinDivNum * YworkinDivNum) - RegionsCount) >= XworkinDivNum)
                    {
                        XworkinDivNum--;
                    }

                    if (RegionsCount == 1)
                    {
                        XworkinDivNum = 1;
                    }

                    // The layout uses KolPoGoriz columns and one row per shown region.
                    XworkinDivNum = GZ.StructOb.SetkaStructObject.KolPoGoriz;

                    YworkinDivNum = RegionsCount;

                    // Integer division: an 800 px wide display with one column gives 800. With
                    // three shown regions and a 605 px high display, each default row is (605 - 5)
                    // / 3 = 200 px.
                    double RegionWidth_P = GZ.panel.DisplayRectangle.Width / XworkinDivNum;
                    double RegionHeight_P = 1;
                    if (YworkinDivNum != 0)
                        RegionHeight_P = (GZ.panel.DisplayRectangle.Height - 5) / YworkinDivNum;

                    // Number of empty grid cells; the last shown region is widened by this many
                    // columns. With one column and one row per region it is 0, so every region has
                    // the same width.
                    var NotNulableX = (XworkinDivNum * YworkinDivNum) - RegionsCount;
                    var FirstLine = RegionWidth_P;
                    var X_pole=0;
                    double CoordYcoord = 0;
                    for (int i = 0; i < RegionsList.Count; i++)
                    {
                        // The region being moved keeps its current box and does not take a slot.
                        if (GZ.StructOb.SetkaStructObject.MovingIndexRegion != i)
                        {
                            if (X_pole == RegionsCount - 1)
                            {
                                FirstLine = RegionWidth_P * (NotNulableX + 1);
                            }

                            // Counts every visible contact, without the OptToShow filter, to size
                            // the region when EachOutAllSignals is on.
                            int KolSignalsOfContacts = 0;
                            if (RegionsList[i].RegionDataT == SetkaRegion.RegionDataType.Contacts)
                            {
                                for (int j = 0; j < GZ.StructOb.SignalsSeriesList.Count; j++)
                                {
                                    if (GZ.StructOb.SignalsSeriesList[j].dattype == Structures.Series.DataType.Contact && GZ.StructOb.SignalsSeriesList[j].visible)
                                    {
                                        KolSignalsOfContacts++;
                                    }
                                }
                            }

                            // Height starts as ProcentOfHeight of the display height and falls
                            // back to the equal share when that is 0. With EachOutAllSignals on
                            // and contacts present, it is replaced by 2 half-heights per contact
                            // plus 3 more, and it is finally raised to at least 70 px. Example: 4
                            // contacts at half-height 10 give 4*10*2 + 3*10 = 110 px; an equal
                            // share of 50 px becomes 70.
                            double ProcentOfHeightVar = GZ.panel.DisplayRectangle.Height*RegionsList[i].ProcentOfHeight;
                            if (ProcentOfHeightVar == 0)
                            {
                                ProcentOfHeightVar = RegionHeight_P;
                            }

                            if (GZ.EachOutAllSignals && KolSignalsOfContacts > 0)
                            {
                                ProcentOfHeightVar = KolSignalsOfContacts * GZ.MaxHeightHalfVizualContact * 2 + 3 * GZ.MaxHeightHalfVizualContact;
                            }

                            if (ProcentOfHeightVar < 70)
                                ProcentOfHeightVar = 70;

                            // A shown region gets a box 1 px inside its slot, 4 px narrower and
                            // shortened by the 15 px gap. With 200 px rows and TopAllRegions 0,
                            // the first box spans Y 1 to 186 and the second starts at 201.
                            if (FirstRegionDissapeared == true || GZ.RegionsIndexes.Contains(i) == true)
                            {
                                var ByDataRectOffset = 15f;
                                if (GZ.EachOutAllSignals == true)
                                {
                                    ByDataRectOffset = 0;
                                }

                                RegionsList[i].PixelRectangleInPanel = new RectangleF(
                                    new PointF((float)((X_pole % XworkinDivNum) * RegionWidth_P + 1), (float)(CoordYcoord + 1 + GZ.TopAllRegions)),
                                    new SizeF((float)FirstLine - 4, (float)ProcentOfHeightVar-ByDataRectOffset));

                                X_pole++;
                                // Y accumulates for every shown region whatever its column, so
                                // regions stack vertically even when KolPoGoriz is above 1.
                                CoordYcoord += ProcentOfHeightVar;

                                if (FirstRegionDissapeared == true)
                                {
                                    FirstRegionDissapeared = false;
                                }
                            }
                            else
                            {
                                // A hidden region gets zero height at the current Y, and the
                                // running Y does not move; DrawSetkaOnPanel skips regions with
                                // zero height.
                                RegionsList[i].PixelRectangleInPanel = new RectangleF(new PointF((float)((X_pole % XworkinDivNum) * RegionWidth_P + 1),
                                    (float)(CoordYcoord + 1 + GZ.TopAllRegions)), new SizeF((float)FirstLine - 4, 0));
                            }
                        }
                    }
                }
                #endregion
            }
            #endregion
            #region class Series
            /// <summary>
            /// One plotted series. AlRealPoints holds the points in data coordinates, and
            /// LevelPoints is the subset picked for the current window. OptPanelPoints is that
            /// subset in panel pixels, which DrawSignalsByPixels paints. Contacts also use
            /// ZeroPixelOfContact and OdinPixelOfContact as their low and high pixel rows.
            /// </summary>
            public class Series
            {
                #region SetValues
                /// <summary>
                /// Refreshes ser from a stream signal while keeping display settings from oldser.
                /// Points are copied only for Signal-type series, into a new list, and name and
                /// colour come from the stream. Visibility, region index and harmonics come from
                /// the old series; Garmonics is a new list holding the same elements as oldser's.
                /// </summary>
                public static void CopySeriesFromPotok(ref Series ser, Series oldser, Potok.StructurePotok.Signal pser, int pid)
                {
                    if (ser.dattype == DataType.Signal)
                    {
                        ser.AlRealPoints = pser.RealPoints.ToList();
                    }

                    ser.name = pser.signalname;
                    ser.cvet = pser.color;
                    ser.visible = oldser.visible;
                    ser.PotokId = pid;
                    ser.RectangleIndex = oldser.RectangleIndex;
                    ser.Garmonics = oldser.Garmonics.ToList();
                }
                #endregion
                #region Series Values
                public List<PartOfSignal> PoS_List = new List<PartOfSignal>();
                public int LastUpRangePointsIndex = -1;
                public int SIgnalsIdInPotok;
                /// <summary>
                /// Six pixel points outlining the formula envelope.
                /// CalculateOptRealPointsByBanksData fills them when one pixel covers more than
                /// 0.0025 data units and clears them for each channel.
                /// </summary>
                public List<PointF> RangePoints = new List<PointF>();
                /// <summary>
                /// Pixel Y of a contact's low (0) and high (1) level, set in TranslCoordsToPixels;
                /// the high level sits MaxHeightHalfVizualContact pixels above the low one.
                /// </summary>
                public double ZeroPixelOfContact;
                public double OdinPixelOfContact;
                /// <summary>
                /// Signal, Contact or DeistvValue; selects the drawing path and which series count
                /// in the range and layout calculations.
                /// </summary>
                public DataType dattype;
                /// <summary>
                /// When true, AlRealPoints is cleared and regenerated from ChanList on every draw,
                /// one sample per pixel of the window.
                /// </summary>
                public bool DrawByFormula;
                public bool FromSv;
                public int PotokId;
                public bool AutoConnectPoints;
                public double MainGar = 50;
                public bool CanShowDelta;
                public double DeltaAreaWidth;
                public bool DeistvValVisible = true;
                /// <summary>
                /// Consulted only when GraphicsInterface.OptimizeContactsView is on; then a false
                /// value keeps the series out of drawing and out of the contacts-region visibility
                /// test.
                /// </summary>
                public bool OptToShow = true;
                public string PotokName = "";
                public double UTCfirstPointTime;
                public bool CanSpectrRecalc = true;
                public bool CanDeistvValsRecals = true;
                /// <summary>
                /// Spectrum lines of the series. DrawSpektrsOfOneSignal shows the five with the
                /// largest amplitude, and Spektr charts also label each one with its phase.
                /// </summary>
                public List<Spectr.FreqElement> Garmonics = new List<Spectr.FreqElement>();

                /// <summary>
                /// Exactly "u" marks a voltage series, giving a 1 px pen and a V legend suffix; any
                /// other value draws 2 px wide with an A suffix.
                /// </summary>
                public string IUtype = "I";
                public string Phase = "A";
                public RectangleF MaxMinSignal = new RectangleF();
                /// <summary>
                /// Vertical text format used by the spectrum labels, so strings there run downward
                /// and their measured width becomes their on-screen height.
                /// </summary>
                public StringFormat sf = new StringFormat(StringFormatFlags.DirectionVertical);
                public SolidBrush sb = new SolidBrush(Color.Black);
                /// <summary>
                /// Data X distance between neighbouring samples. CalculateOptRealPointsByBanksData
                /// sets it to one pixel's worth of the window, and OptimizePanelPointsCount passes
                /// it to the sample search.
                /// </summary>
                public double DeltaX;
                public bool Virual = true;
                public RectangleF SpectrRectangle = new RectangleF();
                public Font Font = new Font("TimesNewRoman", 8);

                /// <summary>
                /// Flat lists of X start/end pairs drawn as shaded bands across a contact row, the
                /// first list in blue and the second in translucent black. Each list has to hold an
                /// even number of values, since the loop reads i and i + 1.
                /// </summary>
                public List<double> ListAdvTimesOne = new List<double>();
                public List<double> ListAdvTimesTwo = new List<double>();
                /// <summary>
                /// X coordinates at which AddRangePointsOptPoints inserts extra pixel points on the
                /// zero line; the Y of each entry is cast to int and passed on as the search mode.
                /// </summary>
                public List<PointF> AllZeroPoints = new List<PointF>();
                public List<PointF> PointsChanelList = new List<PointF>();
                /// <summary>
                /// Channels played back to back in time for formula series. A channel with Freq -1
                /// takes its content from GarmonicsList, and any other Freq makes the channel a
                /// single sine.
                /// </summary>
                public List<Chanel> ChanList = new List<Chanel>();
                public List<double> Times = new List<double>();
                public List<PointF> AlRealPoints = new List<PointF>();
                public List<PointF> LevelPoints = new List<PointF>();
                public List<PointF> OptPanelPoints = new List<PointF>();
                public List<PointF> PanelPoints = new List<PointF>();
                public List<float> KauntersList = new List<float>();
                public List<PointF> DeistvValues = new List<PointF>();
                public List<GraphikElement> GraphikElementsList = new List<GraphikElement>();
                public Color cvet = Color.Transparent;
                public string name = "signal";
                public bool visible = true;
                #endregion
                /// <summary>
                /// Index into RegionsList of the region this series is drawn in; the drawing code
                /// checks it against the list count before use.
                /// </summary>
                public int RectangleIndex;
                public int ContactsType;

                #region Классы Chanel,Part of signal , Graphic elements
                public class PartOfSignal
                {
                    public float StartX;
                    public float TopY = 1;
                    public float BottomY = -1;
                    public float EndX = 1;
                }
                /// <summary>
                /// One time segment of a formula signal. The constructor parameter order is
                /// amplitude, angle, frequency, and it leaves Phase and Time at 0.
                /// </summary>
                public class Chanel
                {
                    public float Ampl, Freq, Phase;
                    public double Time, Angle;

                    public List<Garmonic> GarmonicsList = new List<Garmonic>();
                    public Chanel(float Amp, float Ang, float Fre)
                    {
                        Ampl = Amp;
                        Freq = Fre;
                        Angle = Ang;
                    }
                    public class Garmonic
                    {
                        public float Ampl, Freq, Phase, Time;
                        public double Angle;
                        /// <summary>
                        /// Parameter order is amplitude, angle, frequency, time. Angle is added to
                        /// the sine argument as is, so it is in radians, and the first harmonic's
                        /// Time is the length of its channel.
                        /// </summary>
                        public Garmonic(float A, float Ang, float F, float T)
                        {
                            Ampl = A;
                            Freq = F;
                            Angle = Ang;
                            Time = T;
                        }
                    }
                }
                public class GraphikElement
                {
                    public List<ValueElement> Values = new List<ValueElement>();
                    public Color cvet = Color.Black;

                    public class ValueElement
                    {
                        public double value;
                        public type ElType;
                        public enum type
                        {
                            x, // value содержит значение координаты Х символа campled, пиксели конца и начала отрезка и линии
                            y, // value содержит значение координаты У cursory, середины дуги
                            t, // value содержит время в мс для графика
                            metka, // value время для метки
                            counter, 
                            phase, // value содержит значение фазы для круговога графика
                            Tsrabat, // для метки - время срабатывания реле
                            XdeltaOut,
                            YdeltaOut, 
                            XdeltaIn, 
                            YdeltaIn, 
                            xPixel,
                            yPixel
                        }
                    }
                    public enum CoordsType
                    {
                        polar,
                        decart,
                        log
                    }
                    public enum ElemFormType
                    {
                        point,
                        line,
                        duga
                    }
                }
                #endregion
                #region DataType
                /// <summary>
                /// Signal and DeistvValue series are drawn as curves or point marks; Contact series
                /// are drawn as two-level filled rows.
                /// </summary>
                public enum DataType
                {
                    Signal,
                    Contact,
                    DeistvValue
                }
                #endregion
            }
            #endregion
            #region DrawType
            public enum DrawType
            {
                Optimized,
                ByViewMaxMin
            }
            #endregion
        }
        #endregion
        #region Operations
        /// <summary>
        /// Coordinate conversion and window changes for regions; the methods edit
        /// MaxMinCoordsInRegion or ArchiveRectangle in place on the list passed in.
        /// </summary>
        public class Operations
        {
            #region ZoomType
            public enum ZoomType
            {
                ZoomIn,
                ZoomOut,
                ZoomXin,
                ZoomYin,
                ZoomXout,
                ZoomYout,
                ScrollXr,
                ScrollXl,
                ScrollYdown,
                ScrollYup,
                Xravno,
                Yravno,
                Optimize,
                Zoom
            }
            #endregion
            #region Расчёт координат для дата-прямоугольников
            public static void CalcDataRectangles(List<Structures.SetkaStructure.SetkaRegion> RegionsList)
            {
                for (int i = 0; i < RegionsList.Count; i++)
                {
                    DataRectangleCalculate(i, RegionsList);
                }
            }
            public static void DataRectangleCalculate(int index, List<Structures.SetkaStructure.SetkaRegion> RegionsList)
            {
            }
            #endregion
            #region Операции с регионом
            #region ZoomByPixel(PointF ,PointF)
            public void ZoomByPixel(PointF LeftUpPixelPoint, PointF RightDownPixelPoint, List<Structures.SetkaStructure.SetkaRegion> RegionsList)
            {
                for (int i = 0; i < RegionsList.Count; i++)
                {
                    RegionsList[i].MaxMinCoordsInRegion = new RectangleF();
                }
            }
            #endregion
            #region ZoomByCoord(RectangleF)
            /// <summary>
            /// Sets the data window of region 0 only; the other regions keep theirs.
            /// </summary>
            public void ZoomByCoord(RectangleF CoordsRect, List<Structures.SetkaStructure.SetkaRegion> RegionsList)
            {
                RegionsList[0].MaxMinCoordsInRegion = CoordsRect;
            }
            #endregion
            /// <summary>
            /// Moves every region's data window horizontally to follow a scrollbar. X width and
            /// archive X are first copied from region 0, so all regions share one X window. The
            /// left edge is then archive.Left + (archive.Width - window.Width) / MaxScroll *
            /// ScrollVal; archive 0..10, width 2, MaxScroll 100 and ScrollVal 25 give 2. Y is
            /// untouched, MaxScroll 0 only copies the width, and an exception in one region is
            /// recorded while the loop goes on.
            /// </summary>
            public static void CalcStartCoordAfterXscroll(double MaxScroll, double ScrollVal, List<Structures.SetkaStructure.SetkaRegion> RegionsList)
            {
                for (int rc = 0; rc < RegionsList.Count; rc++)
                {
                    try
                    {
                        var ArchiveRect = RegionsList[rc].ArchiveRectangle;
                        var CurrentRect = RegionsList[rc].MaxMinCoordsInRegion;

                        // RectangleF is a struct, so CurrentRect and ArchiveRect are copies; the
                        // result takes effect only through the assignment back at the end.
                        CurrentRect = new RectangleF(RegionsList[0].MaxMinCoordsInRegion.Left, CurrentRect.Top, RegionsList[0].MaxMinCoordsInRegion.Width, CurrentRect.Height);

                        ArchiveRect = new RectangleF(RegionsList[0].ArchiveRectangle.Left, ArchiveRect.Top, RegionsList[0].ArchiveRectangle.Width, ArchiveRect.Height);

                        if (MaxScroll != 0)
                        {
                            CurrentRect.Location = new PointF((float)(ArchiveRect.Left + ((ArchiveRect.Width - CurrentRect.Width) / MaxScroll) * ScrollVal), CurrentRect.Location.Y);
                        }

                        RegionsList[rc].MaxMinCoordsInRegion = CurrentRect;
                    }
                    catch (Exception ex)
                    {
                        Errors.Add(ex.ToString());
                    }
                }
            }
            /// <summary>
            /// Moves a data window vertically; index -1 applies it to every region, otherwise to
            /// that one only. The scroll value is inverted so 0 shows the top of the archive: Y =
            /// archive.Top + (archive.Height - window.Height) / MaxScroll * (MaxScroll -
            /// ScrollVal). Example: archive Y from -10 with height 20, window height 5, MaxScroll
            /// 100: ScrollVal 0 gives 5 (window 5..10) and 100 gives -10. Nothing moves unless the
            /// archive is taller than the window, and MaxScroll is a divisor then, so it has to be
            /// non-zero.
            /// </summary>
            public static void CalcStartCoordAfterYscroll(double MaxScroll, double ScrollVal, List<Structures.SetkaStructure.SetkaRegion> RegionsList, int index = -1)
            {
                if (index == -1)
                {
                    for (int rc = 0; rc < RegionsList.Count; rc++)
                    {
                        var ArchiveRect = RegionsList[rc].ArchiveRectangle;
                        var CurrentRect = RegionsList[rc].MaxMinCoordsInRegion;

                        if (ArchiveRect.Height > CurrentRect.Height)
                        {
                            CurrentRect.Location = new PointF(CurrentRect.Location.X, (float)(ArchiveRect.Top + ((ArchiveRect.Height - CurrentRect.Height) / MaxScroll) * (MaxScroll - ScrollVal)));
                        }

                        RegionsList[rc].MaxMinCoordsInRegion = CurrentRect;
                    }
                }
                else
                {
                    var ArchiveRect = RegionsList[index].ArchiveRectangle;
                    var CurrentRect = RegionsList[index].MaxMinCoordsInRegion;

                    if (ArchiveRect.Height > CurrentRect.Height)
                    {
                        CurrentRect.Location = new PointF(CurrentRect.Location.X, (float)(ArchiveRect.Top + ((ArchiveRect.Height - CurrentRect.Height) / MaxScroll) * (MaxScroll - ScrollVal)));
                    }

                    RegionsList[index].MaxMinCoordsInRegion = CurrentRect;
                }
            }
            #region ZoomTypes
            /// <summary>
            /// Resizes a region's data window about its centre by a factor of 1.2, or resets its X
            /// extent to the archive's (Xravno). IdolIndex picks the region whose archive and type
            /// are consulted: -1 means RectInd itself, and RectInd 2 uses region 0. Example: ZoomIn
            /// on X 0..10 gives width 10 / 1.2 = 8.33, and half the shrink is 0.83, so the result
            /// spans about 0.83..9.17.
            /// </summary>
            public static void Zoom(List<Structures.SetkaStructure.SetkaRegion> RegionsList, int RectInd, ZoomType Ztype, int IdolIndex = -1)
            {
                var CurrentRect = RegionsList[RectInd].MaxMinCoordsInRegion;

                if (IdolIndex == -1)
                {
                    IdolIndex = RectInd;
                }

                if (RectInd == 2)
                {
                    IdolIndex = 0;
                }

                var ArchivRect = RegionsList[IdolIndex].ArchiveRectangle;

                float NewWidth = CurrentRect.Width;
                float NewHeight = CurrentRect.Height;

                switch (Ztype)
                {
                    #region ZoomIn
                    case ZoomType.ZoomIn:
                        {
                            NewWidth = CurrentRect.Width / 1.2f;
                            NewHeight = CurrentRect.Height / 1.2f;
                            break;
                        }
                    #endregion
                    #region ZoomOut 
                    case ZoomType.ZoomOut:
                        {
                            NewWidth = CurrentRect.Width * 1.2f;
                            NewHeight = CurrentRect.Height * 1.2f;
                            break;
                        }
                    #endregion
                    #region ZoomXin
                    case ZoomType.ZoomXin:
                        {
                            NewWidth = CurrentRect.Width / 1.2f;
                            break;
                        }
                    #endregion
                    #region ZoomXout
                    case ZoomType.ZoomXout:
                        {
                            NewWidth = CurrentRect.Width * 1.2f;
                            break;
                        }
                    #endregion
                    #region ZoomYin
                    case ZoomType.ZoomYin:
                        {
                            NewHeight = CurrentRect.Height / 1.2f;
                            break;
                        }
                    #endregion
                    #region ZoomYout
                    case ZoomType.ZoomYout:
                        {
                            NewHeight = CurrentRect.Height * 1.2f;
                            break;
                        }
                    #endregion
                    #region Xравно
                    case ZoomType.Xravno:
                        {
                            // Takes X position and width from the archive and keeps Y; NewWidth
                            // equals that width, so the centring step below shifts nothing.
                            NewWidth = ArchivRect.Width;
                            CurrentRect = new RectangleF(new PointF(ArchivRect.Location.X, CurrentRect.Location.Y), new SizeF(ArchivRect.Width, CurrentRect.Height));

                            break;
                        }
                    #endregion
                    #region Yравно
                    case ZoomType.Yravno:
                        {
                            NewHeight = CurrentRect.Height;
                            CurrentRect = new RectangleF(new PointF(CurrentRect.Location.X, CurrentRect.Location.Y), new SizeF(CurrentRect.Width, CurrentRect.Height));

                            break;
                        }
                        #endregion
                }

                // For a contacts reference region, the target's archive is replaced by the window
                // as it stands before resizing, so later scrolls are bounded by it.
                if (RegionsList[IdolIndex].RegionDataT == Structures.SetkaStructure.SetkaRegion.RegionDataType.Contacts)
                {
                    RegionsList[RectInd].ArchiveRectangle = CurrentRect;
                }

                // Moving the corner by half the size change keeps the centre in place; zooming out
                // gives negative deltas and moves the corner outward.
                float DeltaHeight = (CurrentRect.Height - NewHeight) / 2;
                float DeltaWidth = (CurrentRect.Width - NewWidth) / 2;

                RegionsList[RectInd].MaxMinCoordsInRegion = new RectangleF(new PointF(CurrentRect.Left + DeltaWidth, CurrentRect.Top + DeltaHeight), new SizeF(NewWidth, NewHeight));
            }
            #endregion
            /// <summary>
            /// Zooms to the rubber-band box stored in region 0's loop fields. The corners are
            /// ordered so the box has positive size, and the target is the last region whose outer
            /// box intersects it, or region 0 if none does. The pixel box becomes that region's new
            /// data window.
            /// </summary>
            public static void ZoomByPixelRect(List<Structures.SetkaStructure.SetkaRegion> RegionsList)
            {
                var Start = RegionsList[0].StartLoopCoord;
                var End = RegionsList[0].EndLoopCoord;

                var LeftUpPixel = new PointF(Math.Min(Start.X, End.X), Math.Min(End.Y, Start.Y));
                var RightDownPixel = new PointF(Math.Max(Start.X, End.X), Math.Max(End.Y, Start.Y));

                RectangleF ConvertRect = new RectangleF(LeftUpPixel, new SizeF(RightDownPixel.X - LeftUpPixel.X, RightDownPixel.Y - LeftUpPixel.Y));

                int LastRectangle = 0;
                for (int i = 0; i < RegionsList.Count; i++)
                {
                    if(RegionsList[i].PixelRectangleInPanel.IntersectsWith(ConvertRect))
                    {
                        LastRectangle = i;
                    }
                }

                RegionsList[LastRectangle].MaxMinCoordsInRegion = PixelRectToCoordRect(ConvertRect, LastRectangle, RegionsList);
            }
            #endregion
            #region Конвертация координат
            /// <summary>
            /// Maps a pixel to data coordinates in a region's data box. A rectind other than -1 is
            /// first written to the static Markers.CurrentRectangleIndex, so the choice persists
            /// for later calls that pass -1. Pixel Y grows downward and data Y upward, hence 1 -
            /// fraction. Example: data box left 50, width 400, top 20, height 200 and window X
            /// 0..8, Y -1..1: pixel (150, 70) gives fractions 0.25, 0.25 and the point (2, 0.5). An
            /// empty list or an index past the end returns (0,0).
            /// </summary>
            public static PointF ConvertPixelToCoord(PointF pixel, List<Structures.SetkaStructure.SetkaRegion> RegionsList, int rectind = -1)
            {
                PointF result = new PointF();

                if (rectind != -1)
                {
                    Markers.CurrentRectangleIndex = rectind;
                }

                if (RegionsList.Count > 0 && Markers.CurrentRectangleIndex < RegionsList.Count)
                {
                    var DataRect = RegionsList[Markers.CurrentRectangleIndex].PixelDataRectangle;
                    var CurrentRect = RegionsList[Markers.CurrentRectangleIndex].MaxMinCoordsInRegion;

                    var Archive = RegionsList[Markers.CurrentRectangleIndex].ArchiveRectangle;

                    // A zero-height window is treated as height 1 so the result stays finite; only
                    // the local struct copy changes, not the region.
                    if (CurrentRect.Height == 0)
                        CurrentRect.Height = 1;

                    var GotoCoordXin = (float)((pixel.X - DataRect.Left) / DataRect.Width);
                    var GotoCoordYin = (float)((pixel.Y - DataRect.Top) / DataRect.Height);
                    result = new PointF(CurrentRect.Left + CurrentRect.Width * GotoCoordXin, CurrentRect.Top + CurrentRect.Height * (1 - GotoCoordYin));
                }

                return result;
            }
            /// <summary>
            /// Inverse of ConvertPixelToCoord with the same flip of Y; with the mapping above, (2,
            /// 0.5) gives pixel (150, 70). Zero window width or height is treated as 1, and nothing
            /// is clamped, so values outside the window land outside the data box.
            /// </summary>
            public static PointF ConvertCoordToPixel(PointF coord, Structures.SetkaStructure.SetkaRegion Region)
            {
                PointF result;
                var DataRect = Region.PixelDataRectangle;
                var CurrentRect = Region.MaxMinCoordsInRegion;

                if (CurrentRect.Height == 0)
                    CurrentRect.Height += 1;
                if (CurrentRect.Width == 0)
                    CurrentRect.Width += 1;

                var GotoCoordXin = (float)((coord.X - CurrentRect.Left) / CurrentRect.Width);
                var GotoCoordYin = (float)((-CurrentRect.Top + coord.Y) / CurrentRect.Height);
                result = new PointF((float)(DataRect.Left + DataRect.Width * GotoCoordXin), (float)(DataRect.Top + DataRect.Height * (1 - GotoCoordYin)));

                return result;
            }
            /// <summary>
            /// Converts a pixel box inside a region's data box into a data window, with the box's
            /// pixel bottom becoming the lowest data Y. Example with data box top 20, height 200
            /// and window Y -1..1: a box over pixel Y 70..120 gives ShagTop (120 - 20) / 200 = 0.5,
            /// so Y = 1 - 2 * 0.5 = 0, and height 2 * 50 / 200 = 0.5, i.e. 0..0.5.
            /// </summary>
            public static RectangleF PixelRectToCoordRect(RectangleF ZoomPixelRect, int RectIndex,List<Structures.SetkaStructure.SetkaRegion> RegionsList)
            {
                var DataRect = RegionsList[RectIndex].PixelDataRectangle;
                var CurrRect = RegionsList[RectIndex].MaxMinCoordsInRegion;

                RectangleF result;
                var ShagLeft = (ZoomPixelRect.Left - DataRect.Left) / DataRect.Width;
                var ShagTop = (ZoomPixelRect.Bottom - DataRect.Top) / DataRect.Height;

                var ShagWidth = ZoomPixelRect.Width / DataRect.Width;
                var ShagHeight = ZoomPixelRect.Height / DataRect.Height;


                result = new RectangleF(new PointF((float)(CurrRect.Left + CurrRect.Width * ShagLeft), (float)(CurrRect.Bottom - CurrRect.Height * ShagTop)), new SizeF((float)(CurrRect.Width * ShagWidth), (float)(CurrRect.Height * ShagHeight)));
                return result;
            }
            public static void ZoomByCoordRect(RectangleF CoordsRect, List<Structures.SetkaStructure.SetkaRegion> RegionsList)
            {
                double NewWidth = CoordsRect.Width * 1.2;
                double NewHeight = CoordsRect.Height * 1.2;

                double DeltaHeight = (CoordsRect.Height - NewHeight) / 2;
                double DeltaWidth = (CoordsRect.Width - NewWidth) / 2;

                // Every region receives CoordsRect itself as its data window.
                for (int i = 0; i < RegionsList.Count; i++)
                {
                    RegionsList[i].MaxMinCoordsInRegion = CoordsRect;
                }
            }
            #endregion
        }
        #endregion
        #region ExportFunctions
        interface ExportFunctions
        {
            #region ChangeGraphikWindowName(string)
            /// <summary>
            /// Меняет названия графика
            /// </summary>
            /// <param name="WindowName">Название окна</param>
            void ChangeWondowName(string WindowName);
            #endregion
            #region ChangeStatusString(string)
            /// <summary>
            /// Меняет строку состояния в графике
            /// </summary>
            /// <param name="StatusString">Строка состояния</param>
            void ChangeStatusString(string StatusString);
            #endregion
            #region ChangeView(PointF,PointF)
            /// <summary>
            /// Меняет границы графикового поля
            /// </summary>
            /// <param name="LeftUpPoint">Левый верхний угол</param>
            /// <param name="DownRightPoint">Правый нижний угол</param>
            void ChangeView(PointF LeftUpPoint, PointF DownRightPoint);
            #endregion
            #region ChangeGraphikSetka(Style)
            /// <summary>
            /// Меняет стиль графика
            /// </summary>
            /// <param name="style">Новый стиль</param>
            void ChangeGraphikSetka(Structures.SetkaStructure.SetkaRegion.Styles style);
            #endregion
            #region 
            /// <summary>
            /// Создаёт курсор
            /// </summary>
            /// <param name="Marker">Курсор</param>
            void CreateCursor(Structures.SetkaStructure.SetkaRegion.Marker Marker);
            #endregion
            #region GraphikElements
            #region AddElement(GraphikElement)
            /// <summary>
            /// Добавляет элемент графика
            /// </summary>
            /// <param name="elem">Графический элемент</param>
            /// <param name="SeriesIndex">Индекс серии</param>
            void AddElement(Structures.Series.GraphikElement elem, int SeriesIndex);
            #endregion
            #region AddPointById(GraphikElement,int,int)
            /// <summary>
            /// Добавляет точку графика
            /// </summary>
            /// <param name="elem">Графический элемент</param>
            /// <param name="PointId">Id точки</param>
            /// <param name="SeriesId">Id серии</param>
            void AddPointById(Structures.Series.GraphikElement elem, int PointId, int SeriesId);
            #endregion
            #region RemovePointById(int,int)
            /// <summary>
            /// Удаляет точку графика
            /// </summary>
            /// <param name="PointId">Id точки графика</param>
            /// <param name="SeriesId">Id серии</param>
            void RemovePointById(int PointId, int SeriesId);
            #endregion
            #region ReplacePointById(GraphikElement,int,int)
            /// <summary>
            /// Заменяет точку графика
            /// </summary>
            /// <param name="elem">Графический элемент</param>
            /// <param name="PointId">Id точки</param>
            /// <param name="SeriesId">Id серии</param>
            void ReplacePointById(Structures.Series.GraphikElement elem, int PointId, int SeriesId);
            #endregion
            #endregion
            #region Series
            /// <summary>
            /// Добавляет серию
            /// </summary>
            /// <param name="elem">Серия</param>
            void AddSeries(Structures.Series elem);
            /// <summary>
            /// Добавляет точку серии
            /// </summary>
            /// <param name="elem">Серия</param>
            /// <param name="SeriesId">Id серии</param>
            void AddPointById(Structures.Series elem, int SeriesId);
            /// <summary>
            /// Удалляет серию по id
            /// </summary>
            /// <param name="SeriesId">Id серии</param>
            void RemoveSeriesById(int SeriesId);
            /// <summary>
            /// Заменяет серию
            /// </summary>
            /// <param name="elem">Серия</param>
            /// <param name="PointId">id точки для замены</param>
            /// <param name="SeriesId">id серии</param>
            void ReplaceSeriesById(Structures.Series elem, int PointId, int SeriesId);
            /// <summary>
            /// Читает серию из файла
            /// </summary>
            /// <param name="XmlStringpath">Путь к файлу</param>
            void ReadSeriesFromXml(string XmlStringpath);
            void WriteSeriesToXml(string XmlStringpath);
            /// <summary>
            /// Читает серию из файла по её id
            /// </summary>
            /// <param name="XmlStringpath">Путь к файлу</param>
            /// <param name="id">Id серии</param>
            void ReadSeriesFromXmlById(string XmlStringpath, int id);
            /// <summary>
            /// Пишет серию в файл
            /// </summary>
            /// <param name="XmlStringpath">Путь к файлу</param>
            /// <param name="id">Id серии</param>
            void WriteSeriesToXmlById(string XmlStringpath, int id);
            #endregion
        }
        #endregion
        #region Plot
        /// <summary>
        /// Painting routines. They draw on GZ.CurrentGraphics and rely on the pixel and grid fields
        /// that SetRegionsPositions and DrawDataLines store in each region.
        /// </summary>
        public class Plot
        {
            #region Plot funcs
            #region ViravnoSignal(RectangleF)
            /// <summary>
            /// Clears the static OSC_Form.LanPotokRecived flag when the given window has zero width
            /// or height; otherwise it does nothing.
            /// </summary>
            public static void ViravnoSignal(RectangleF CoordRect)
            {
                if (CoordRect.Height == 0 || CoordRect.Width == 0)
                    OSC_Form.LanPotokRecived = false;
            }
            #endregion
            #region CreateOffsetFromPixelDataRectangles(ref List<Structures.SetkaStructure.SetkaRegion>)
            public static void CreateOffsetFromPixelDataRectangles(ref List<Structures.SetkaStructure.SetkaRegion> RegionsList)
            {
                var OffsetNum = 40;
                for (int i = 0; i < RegionsList.Count; i++)
                {
                    var PixRect = RegionsList[i].PixelRectangleInPanel;
                    PixRect = new RectangleF(new PointF(PixRect.Location.X + OffsetNum, PixRect.Location.Y + OffsetNum), new SizeF(PixRect.Width - OffsetNum * 2, PixRect.Height - OffsetNum * 2));
                }
            }
            #endregion
            #region ModulateCoordStepOfMap(double,int)
            /// <summary>
            /// Snaps a grid step to the nearest of four round values picked by the decimal count:
            /// with n = CountAfterZero - 1, the candidates are 1, 2.5, 5 and 10 divided by 10^n.
            /// Example: CountAfterZero 2 gives 0.1, 0.25, 0.5 and 1, and a step of 0.3 snaps to
            /// 0.25. Each check needs a strict win, so a tie falls to the later checks, and a tie
            /// between the first two candidates returns the second. A count of 0 or less returns
            /// the step unchanged.
            /// </summary>
            private static double ModulateCoordStepOfMap(double Chislo, int CountAfterZero)
            {
                if (CountAfterZero > 0)
                {
                    CountAfterZero--;

                    if (CountAfterZero < 0)
                    {
                        CountAfterZero = 0;
                    }

                    // Each candidate is a rounded multiple halved; for n = 0 that is 2 / 2 = 1, 5
                    // / 2 = 2.5, 10 / 2 = 5 and 20 / 2 = 10.
                    var One = Math.Round(2.0 / Math.Pow(10, CountAfterZero), CountAfterZero) / 2.0;
                    var Two = Math.Round(5.0 / Math.Pow(10, CountAfterZero), CountAfterZero) / 2.0;
                    var Three = Math.Round(10.0 / Math.Pow(10, CountAfterZero), CountAfterZero) / 2.0;
                    var Four = Math.Round(20.0 / Math.Pow(10, CountAfterZero), CountAfterZero) / 2.0;

                    var OneResult = Math.Abs(Chislo - One);
                    var TwoResult = Math.Abs(Chislo - Two);
                    var ThreeResult = Math.Abs(Chislo - Three);
                    var FourResult = Math.Abs(Chislo - Four);

                    if (FourResult < ThreeResult && FourResult < TwoResult && FourResult < OneResult)
                    {
                        return Four;
                    }

                    if (ThreeResult < TwoResult && ThreeResult < OneResult)
                    {
                        return Three;
                    }

                    if (OneResult < TwoResult)
                    {
                        return One;
                    }

                    return Two;
                }
                return Chislo;
            }
            #endregion
            #region DrawDataLines(List<Structures.SetkaStructure.SetkaRegion>,ref float ,ref float , GraphikaZones, OSC_Form)
            /// <summary>
            /// For each non-spectrum region with a non-zero data width, works out the grid steps,
            /// the first X grid line and the data box inside the label margins, then draws the Y
            /// labels and ticks. maxYotstup carries the widest Y label so far and this method only
            /// raises it, so later regions use at least the margin of earlier ones. maxXotstup is
            /// reset per region: 10 px for the lowest shown non-spectrum region and 0 for the rest.
            /// </summary>
            public static void DrawDataLines(List<Structures.SetkaStructure.SetkaRegion> RegionsList, ref float maxXotstup, ref float maxYotstup, GraphikaZones GZ, OSC_Form oscf)
            {
                // RegionsIndexes is ascending, so this ends on the highest-index shown
                // non-spectrum region, the lowest one on screen, or -1 if there is none; that
                // index is also written to Markers.LastRectDown.
                int MaxIdolInd = -1;
                for (int i = 0; i < GZ.RegionsIndexes.Count; i++)
                {
                    if (RegionsList[GZ.RegionsIndexes[i]].RegionDataT != Structures.SetkaStructure.SetkaRegion.RegionDataType.Spect)
                    {
                        MaxIdolInd = GZ.RegionsIndexes[i];
                    }
                }

                Markers.LastRectDown = MaxIdolInd;

                double LeftMapP_A = 0;
                double LeftMapC = 0;
                double UpSetkaP_A = 0;
                double DeltaX = 0;
                double DeltaY = 0;

                for (int ind = 0; ind < RegionsList.Count; ind++)
                {
                    if (RegionsList[ind].RegionDataT != Structures.SetkaStructure.SetkaRegion.RegionDataType.Spect)
                    {
                        // прямоугольник подготовленный к рисованию, позиция и размер высчитываются при построение сетки
                        RectangleF Region = RegionsList[ind].PixelRectangleInPanel;

                        // прямоугольник в котором происходит рисовка
                        RectangleF DataRectangle = RegionsList[ind].PixelDataRectangle;

                        // координатный прямоугольник
                        RectangleF CoordRect = RegionsList[ind].MaxMinCoordsInRegion;

                        if (DataRectangle.Width != 0)
                        {
                            GraphicsPath OsX_OsYpath = new GraphicsPath();
                            OsX_OsYpath.AddLine(new PointF(DataRectangle.Left, DataRectangle.Top), new PointF(DataRectangle.Left, DataRectangle.Bottom));
                            OsX_OsYpath.CloseFigure();
                            OsX_OsYpath.AddLine(new PointF(DataRectangle.Left, DataRectangle.Bottom), new PointF(DataRectangle.Right, DataRectangle.Bottom));

                            // RegionHeight receives the data width and RegionWidth the height; the
                            // step maths below uses them in that sense.
                            float RegionHeight = DataRectangle.Width;
                            float RegionWidth = DataRectangle.Height;

                            if (RegionHeight < 0)
                                RegionHeight = 0;
                            if (RegionWidth < 0)
                                RegionWidth = 0;

                            // Line counts come from the target spacing; the horizontal count is
                            // rounded up to even, and 0 becomes 1. Example: a 400 x 200 data box
                            // with both spacings 30 gives 6 horizontal and 13 vertical lines, so
                            // DeltaY = 200 / 6 = 33.3 px and DeltaX = 400 / 13 = 30.8 px.
                            int KolLinesY_setki = 0;
                            if (RegionsList[ind].DeltaXlines == 0)
                                RegionsList[ind].DeltaXlines = 1;

                            KolLinesY_setki = (int)(DataRectangle.Height / (RegionsList[ind].DeltaXlines));

                            if (KolLinesY_setki % 2 != 0)
                            {
                                KolLinesY_setki += 1;
                            }

                            int KolLinesX_setki = 0;
                            if (RegionsList[ind].DeltaYlines == 0)
                                RegionsList[ind].DeltaYlines = 1;

                            KolLinesX_setki = (int)(DataRectangle.Width / RegionsList[ind].DeltaYlines);

                            if (KolLinesX_setki == 0)
                                KolLinesX_setki = 1;

                            if (KolLinesY_setki == 0) KolLinesY_setki = 1;
                            DeltaY = Math.Abs(RegionWidth) / (double)(KolLinesY_setki);
                            DeltaX = Math.Abs(RegionHeight) / KolLinesX_setki;

                            if (DataRectangle.Width == 0)
                            {
                                DataRectangle.Width = 1;
                            }

                            // Pixel step converted to data units; with a window 8 wide over 400
                            // px, 30.8 px becomes 0.615.
                            var CoordDelta_X = RegionsList[ind].CoordShagX = DeltaX * (CoordRect.Width / (DataRectangle.Width));

                            if (DataRectangle.Height == 0)
                            {
                                DataRectangle.Height = 1;
                            }

                            var CoordDelta_Y = RegionsList[ind].CoordShagY = DeltaY * (CoordRect.Height / (DataRectangle.Height));

                            var SetkaColor = RegionsList[ind].StyleOb.ColorSetka;
                            LeftMapC = CoordRect.Left;

                            // Decimal count from GlobalData.FindCountAFterZeroSetka applied to a
                            // hundredth of the step, capped at 10 and forced to 0 for steps above
                            // 50; a zero step falls back to 2.
                            if (CoordDelta_X != 0)
                                RegionsList[ind].CountAfterX = GlobalData.FindCountAFterZeroSetka((CoordDelta_X / 100.0));
                            else
                                RegionsList[ind].CountAfterX = 2;
                            if (RegionsList[ind].CountAfterX > 10)
                            {
                                RegionsList[ind].CountAfterX = 10;
                            }
                            if (CoordDelta_X > 50)
                                RegionsList[ind].CountAfterX = 0;

                            // The step is snapped to a round value; if CountAfterX came out as 1,
                            // 0.615 snaps to 1, and DeltaX below becomes 1 / (8 / 400) = 50 px.
                            CoordDelta_X = Math.Round(ModulateCoordStepOfMap(CoordDelta_X, RegionsList[ind].CountAfterX), RegionsList[ind].CountAfterX);

                            int CFZ = RegionsList[ind].CountAfterX - 1;
                            if (CFZ < 0)
                                CFZ = 0;
                            LeftMapC = Math.Round(LeftMapC, CFZ);
                            if (CoordRect.Width != 0)
                            {
                                DeltaX = CoordDelta_X / (CoordRect.Width / (DataRectangle.Width));
                            }
                            else
                            {
                                DeltaX = 30;
                            }

                            if (CoordDelta_Y != 0)
                                RegionsList[ind].CountAfterY = GlobalData.FindCountAFterZeroSetka((CoordDelta_Y / 100.0));
                            else
                                RegionsList[ind].CountAfterY = 2;
                            if (RegionsList[ind].CountAfterY > 10)
                            {
                                RegionsList[ind].CountAfterY = 10;
                            }
                            if (CoordDelta_Y > 50)
                                RegionsList[ind].CountAfterY = 0;

                            int CFZ_Y = RegionsList[ind].CountAfterX - 1;
                            if (CFZ_Y < 0)
                                CFZ_Y = 0;
                            CoordDelta_Y = ModulateCoordStepOfMap(CoordDelta_Y, RegionsList[ind].CountAfterY);

                            if (CoordRect.Width != 0)
                            {
                                // Snapped Y step converted back to pixels; 30 px is used when the
                                // window has zero width.
                                DeltaY = CoordDelta_Y / (CoordRect.Height / (DataRectangle.Height));
                            }
                            else
                            {
                                DeltaY = 30;
                            }

                            // Bottom margin for the X labels: 10 px on the lowest shown
                            // non-spectrum region and 0 on the others.
                            maxXotstup = 10;
                            int RCcount = 0;
                            if (RegionsList.Last().RegionDataT == Structures.SetkaStructure.SetkaRegion.RegionDataType.Spect)
                            {
                                RCcount++;
                            }

                            if (ind != MaxIdolInd)
                            {
                                maxXotstup = 0;
                            }

                            // Provisional data box with the current label margin; it is rebuilt
                            // after the labels are measured, adding 14 px more at the bottom.
                            DataRectangle = new RectangleF(new PointF(Region.Left + (maxYotstup), Region.Top), new SizeF(Math.Abs(Region.Width - (maxYotstup)), Math.Abs(Region.Height - maxXotstup)));
                            // Truncation toward zero to a multiple of two steps, since labels sit
                            // on every second grid line. With step 1, a left edge of 2.3 gives 2,
                            // which lies left of the data box, so the check after the pixel
                            // conversion moves it to 4; -2.3 gives -2, already inside.
                            LeftMapC = ((int)(LeftMapC / (CoordDelta_X * 2))) * (CoordDelta_X * 2);
                            double Coord = 0;

                            // Y labels start from the window's upper data value for Spektr, Bank
                            // and OSC charts; for Simple they start at 0.
                            if (GZ.graphika_data_type == GraphikDataType.Spektr)
                            {
                                Coord = RegionsList[ind].MaxMinCoordsInRegion.Bottom;
                            }

                            if (GZ.graphika_data_type == GraphikDataType.Bank || GZ.graphika_data_type == GraphikDataType.OSC)
                            {
                                var KolVo_Setok = (RegionsList[ind].MaxMinCoordsInRegion.Height / CoordDelta_Y);
                                Coord = RegionsList[ind].MaxMinCoordsInRegion.Bottom;
                            }

                            // Measures each label that fits down the height, one Y step at a time,
                            // and widens the left margin to the widest string.
                            if (CoordDelta_Y != 0)
                            {
                                double OffsetY = DataRectangle.Top;
                                while (OffsetY <= RegionWidth + DataRectangle.Top)
                                {
                                    var Rounded = Math.Round(Coord, RegionsList[ind].CountAfterY);
                                    string StrCoord = Rounded.ToString();
                                    maxYotstup = Math.Max(maxYotstup, GlobalData.String2Pixels(StrCoord, RegionsList[ind].StyleOb.Font, GZ.CurrentGraphics).Width);
                                    Coord -= CoordDelta_Y;
                                    OffsetY += DeltaY;
                                }
                            }

                            int offs = 14;

                            // Final data box: the left margin is the widest Y label, and the
                            // bottom margin is the X-label room plus 14 px.
                            DataRectangle = new RectangleF(new PointF(Region.Left + (maxYotstup), Region.Top), new SizeF(Math.Abs(Region.Width - (maxYotstup)), Math.Abs(Region.Height - maxXotstup - offs)));
                            RegionsList[ind].PixelDataRectangle = DataRectangle;

                            #region По xxxx
                            // Pixel of the first X grid line; if it falls left of the data box it
                            // moves right by two steps, so the first label lies inside.
                            PointF MapP = Operations.ConvertCoordToPixel(new PointF((float)LeftMapC, 0), RegionsList[ind]);
                            LeftMapP_A = MapP.X;

                            if (Math.Round(LeftMapP_A) < Math.Round(RegionsList[ind].PixelDataRectangle.Left))
                            {
                                LeftMapP_A += (2 * DeltaX);
                                LeftMapC += (2 * CoordDelta_X);
                            }

                            // Stores the grid values that DrawRegionByIndex and
                            // DrawHorizCoordLabels read later.
                            RegionsList[ind].CoordShagX = CoordDelta_X;
                            RegionsList[ind].LeftMapP = LeftMapP_A;
                            RegionsList[ind].RealStepX_P = DeltaX;
                            RegionsList[ind].RealStepY_P = DeltaY;
                            RegionsList[ind].LeftMapC = LeftMapC;
                            #endregion

                            // Labels are clipped to the region's outer box, and the clip is reset
                            // after this region.
                            GZ.CurrentGraphics.SetClip(RegionsList[ind].PixelRectangleInPanel);

                            if (RegionsList[ind].RegionDataT == Structures.SetkaStructure.SetkaRegion.RegionDataType.Contacts)
                            {
                                RegionsList[ind].UpSetkaP = DataRectangle.Top;
                            }

                            // Y labels are drawn only for non-contact regions, when a signal was
                            // found, a step, a margin and a height exist, and the window has
                            // positive height. Three layouts follow from the window's sign: wholly
                            // at or below zero, wholly at or above zero, or straddling zero.
                            if (RegionsList[ind].RegionDataT != Structures.SetkaStructure.SetkaRegion.RegionDataType.Contacts && GZ.SignalFinded && CoordDelta_Y != 0 && maxYotstup != 0 && DataRectangle.Height != 0 && RegionsList[ind].MaxMinCoordsInRegion.Height > 0)
                            {
                                // Ticks run from halfway across the label margin to 2 px left of
                                // the data box.
                                float LeftOffset = (DataRectangle.Left - Region.Left) / 2;
                                // Window wholly at or below 0 (its Bottom, the largest Y, is <=
                                // 0): labels go top to bottom from Coord, one Y step apart, until
                                // 5 px past the data bottom.
                                if (RegionsList[ind].MaxMinCoordsInRegion.Bottom <= 0)
                                {
                                    RegionsList[ind].UpSetkaP = DataRectangle.Top;
                                    double OffsetY = DataRectangle.Top;
                                    double Coord2 = Coord;
                                    while (OffsetY < DataRectangle.Bottom + 5)
                                    {
                                        var Rounded = Math.Round(Coord2, RegionsList[ind].CountAfterY);
                                        string StrCoord = Rounded.ToString();
                                        GZ.CurrentGraphics.DrawString(StrCoord, RegionsList[ind].StyleOb.Font, new SolidBrush(Color.Black), new PointF(Region.Left, (float)OffsetY));
                                        GZ.CurrentGraphics.DrawLine(new Pen(Color.Black), new PointF(Region.Left + LeftOffset, (float)OffsetY), new PointF(DataRectangle.Left - 2, (float)OffsetY));
                                        Coord2 -= CoordDelta_Y;
                                        OffsetY += DeltaY;
                                    }
                                }
                                // Window wholly at or above 0 (its Top, the smallest Y, is >= 0):
                                // labels go bottom up from that smallest value, and UpSetkaP ends
                                // on the topmost one so the horizontal grid lines line up with the
                                // labels.
                                if (RegionsList[ind].MaxMinCoordsInRegion.Top >= 0)
                                {
                                    double OffsetY = DataRectangle.Bottom;
                                    double Coord2 = RegionsList[ind].MaxMinCoordsInRegion.Top;
                                    while (OffsetY > DataRectangle.Top - 5)
                                    {
                                        var Rounded = Math.Round(Coord2, RegionsList[ind].CountAfterY);
                                        string StrCoord = Rounded.ToString();
                                        GZ.CurrentGraphics.DrawString(StrCoord, RegionsList[ind].StyleOb.Font, new SolidBrush(Color.Black), new PointF(Region.Left, (float)OffsetY));
                                        GZ.CurrentGraphics.DrawLine(new Pen(Color.Black), new PointF(Region.Left + LeftOffset, (float)OffsetY), new PointF(DataRectangle.Left - 2, (float)OffsetY));
                                        RegionsList[ind].UpSetkaP = OffsetY;
                                        Coord2 += CoordDelta_Y;
                                        OffsetY -= DeltaY;
                                    }
                                }

                                // Pixel Y of data value 0, the anchor used when the window
                                // straddles zero.
                                var UpPoint = GraphikaZones.Operations.ConvertCoordToPixel(new PointF(0, 0), RegionsList[ind]).Y;

                                // Straddling zero: one loop walks up from the zero pixel with
                                // rising values and another walks down with falling values, so one
                                // label sits exactly on 0 and UpSetkaP ends on the top label.
                                if (RegionsList[ind].MaxMinCoordsInRegion.Bottom > 0 && RegionsList[ind].MaxMinCoordsInRegion.Top < 0)
                                {
                                    int LinesUp = 0;
                                    double OffsetY = UpPoint;
                                    double Coord2 = 0;
                                    while (OffsetY > DataRectangle.Top - 5)
                                    {
                                        LinesUp++;
                                        var Rounded = Math.Round(Coord2, RegionsList[ind].CountAfterY);
                                        string StrCoord = Rounded.ToString();
                                        GZ.CurrentGraphics.DrawString(StrCoord, RegionsList[ind].StyleOb.Font, new SolidBrush(Color.Black), new PointF(Region.Left, (float)OffsetY));
                                        GZ.CurrentGraphics.DrawLine(new Pen(Color.Black), new PointF(Region.Left + LeftOffset, (float)OffsetY), new PointF(DataRectangle.Left - 2, (float)OffsetY));
                                        RegionsList[ind].UpSetkaP = OffsetY;
                                        Coord2 += CoordDelta_Y;
                                        OffsetY -= DeltaY;
                                    }
                                    OffsetY = UpPoint;
                                    Coord2 = 0;
                                    while (OffsetY < DataRectangle.Bottom + 5)
                                    {
                                        LinesUp++;
                                        string StrCoord = Math.Round(Coord2, RegionsList[ind].CountAfterY).ToString();
                                        GZ.CurrentGraphics.DrawString(StrCoord, RegionsList[ind].StyleOb.Font, new SolidBrush(Color.Black), new PointF(Region.Left, (float)OffsetY));
                                        GZ.CurrentGraphics.DrawLine(new Pen(Color.Black), new PointF(Region.Left + LeftOffset, (float)OffsetY), new PointF(DataRectangle.Left - 2, (float)OffsetY));
                                        Coord2 -= CoordDelta_Y;
                                        OffsetY += DeltaY;
                                    }
                                }
                            }

                            GZ.CurrentGraphics.ResetClip();
                        }

                    }
                }
            }
            #endregion
            #region DrawCoordLabels(GraphikaZones)
            /// <summary>
            /// Draws one X label strip for the whole panel from region 0's grid values, so every
            /// region shares region 0's X labelling. The strip is 30 px high at the display bottom,
            /// or just above a final spectrum region when that is higher, and its top is stored in
            /// GZ.CoordLineTop. Labels sit on every second grid line from LeftMapP; for example,
            /// LeftMapP 80, RealStepX_P 50 and width 400 put ticks at 80, 180, 280 and 380.
            /// </summary>
            public static void DrawHorizCoordLabels(List<Structures.SetkaStructure.SetkaRegion> RegionsList, GraphikaZones GZ)
            {

                GZ.CurrentGraphics.ResetClip();

                float LabelHeight = 30;
                float DataBottom = GZ.panel.DisplayRectangle.Bottom - LabelHeight;

                float CoordLines = DataBottom;
                var LastReg = GZ.RegionsList.Last();
                if (LastReg.RegionDataT == Structures.SetkaStructure.SetkaRegion.RegionDataType.Spect)
                {
                    CoordLines = LastReg.PixelRectangleInPanel.Top - LabelHeight - 5;
                }

                if (CoordLines > DataBottom)
                    CoordLines = DataBottom;

                GZ.CoordLineTop = CoordLines;

                GraphicsPath Gp = new GraphicsPath();
                var GotoRect = new RectangleF(new PointF(RegionsList[0].PixelDataRectangle.Left, CoordLines), new SizeF(RegionsList[0].PixelDataRectangle.Width, LabelHeight));
                Gp.AddRectangle(GotoRect);

                GZ.CurrentGraphics.FillPath(new SolidBrush(Color.LightGray), Gp);
                GZ.CurrentGraphics.DrawPath(new Pen(Color.Black), Gp);

                double MapP = RegionsList[0].LeftMapP;
                double MapC = RegionsList[0].LeftMapC;

                // RealStepX_P has to be positive or this loop does not end.
                while (MapP < RegionsList[0].LeftMapP + RegionsList[0].PixelDataRectangle.Width)
                {
                    // A failing label is recorded in Errors, and its tick is still drawn.
                    try
                    {
                        string Coord = Math.Round(MapC, RegionsList[0].CountAfterX).ToString();
                        GZ.CurrentGraphics.DrawString(Coord, RegionsList[0].StyleOb.Font, new SolidBrush(Color.Black), new PointF((float)MapP, CoordLines), new StringFormat(StringFormatFlags.DisplayFormatControl));
                    }
                    catch (Exception ex)
                    {
                        Errors.Add(ex.ToString());
                    }

                    GZ.CurrentGraphics.DrawLine(new Pen(Color.Black, 1), new PointF((float)MapP, CoordLines), new PointF((float)MapP, CoordLines + 7));
                    MapC += 2 * RegionsList[0].CoordShagX;
                    MapP += 2 * RegionsList[0].RealStepX_P;
                }
                // The unit text sits 30 px in from the strip's right end.
                GZ.CurrentGraphics.DrawString("сек.", RegionsList[0].StyleOb.Font, System.Drawing.Brushes.Black, new PointF(GotoRect.Right - 30, GotoRect.Top + 10));
            }
            /// <summary>
            /// Draws the extra markers from GZ.CoordLabels over the X strip. It needs CoordLineTop
            /// from DrawHorizCoordLabels and at least one non-spectrum region, because Last on an
            /// empty sequence throws. Each marker is a gray box 13 px high, 15 px below the strip
            /// top, with a vertical line from the panel top to 20 px below the box's top edge.
            /// </summary>
            public static void DrawCoordLabels(GraphikaZones GZ)
            {
                for (int i = 0; i < GZ.CoordLabels.Count; i++)
                {
                    var Text = GZ.CoordLabels[i].Item2;
                    float CoordX = (float)Operations.ConvertCoordToPixel(new PointF((float)GZ.CoordLabels[i].Item1, 0), GZ.RegionsList.Where(a => a.RegionDataT != Structures.SetkaStructure.SetkaRegion.RegionDataType.Spect).Last()).X;
                    float Width = (float)GlobalData.String2Pixels(Text, GZ.RegionsList.Last().StyleOb.Font, GZ.CurrentGraphics).Width;
                    double CoordY = GZ.CoordLineTop + (15);
                    var LabelRect = new RectangleF(new PointF(CoordX, (float)CoordY), new Size((int)Width + 1, 13));
                    GZ.CurrentGraphics.FillRectangle(Brushes.Gray, LabelRect);

                    GraphicsPath gp = new GraphicsPath();
                    gp.AddRectangle(LabelRect);

                    GZ.CurrentGraphics.DrawPath(Pens.Black, gp);

                    GZ.CurrentGraphics.DrawLine(new Pen(Color.Black, 1), new PointF(CoordX, 0), new PointF(CoordX, (int)CoordY + 20));
                    GZ.CurrentGraphics.DrawString(Text, GZ.RegionsList.Last().StyleOb.Font, Brushes.WhiteSmoke, new PointF(CoordX, (int)CoordY), new StringFormat(StringFormatFlags.DisplayFormatControl));
                }
            }
            #endregion
            #region DrawSpektrList(List<Structures.SetkaStructure.SetkaRegion>,GraphikaZones)
            /// <summary>
            /// Draws each spectrum region in RegionsList order.
            /// </summary>
            public static void DrawSpektrList(List<Structures.SetkaStructure.SetkaRegion> RegionsList, GraphikaZones GZ)
            {
                List<int> SpectrIndexes = FindListOfSpektrRegions(GZ);

                for (int i = 0; i < SpectrIndexes.Count; i++)
                {
                    DrawSpectrRegion(RegionsList[SpectrIndexes[i]], GZ);
                }
            }
            /// <summary>
            /// Indexes of the regions whose type is Spect, in ascending order; empty if there are
            /// none.
            /// </summary>
            public static List<int> FindListOfSpektrRegions(GraphikaZones GZ)
            {
                var result = new List<int>();
                for (int i = 0; i < GZ.RegionsList.Count; i++)
                {
                    if (GZ.RegionsList[i].RegionDataT == Structures.SetkaStructure.SetkaRegion.RegionDataType.Spect)
                    {
                        result.Add(i);
                    }
                }

                return result;
            }
            /// <summary>
            /// Collects, in list order, the index of every visible Signal-type series;
            /// DrawSpectrRegion gives each of them one column.
            /// </summary>
            public static List<int> FindSignalsWithThisRegionIndex(int RegionIndex, GraphikaZones.Structures StructOb)
            {
                List<int> result = new List<int>();

                for (int i = 0; i < StructOb.SignalsSeriesList.Count; i++)
                {
                    if (StructOb.SignalsSeriesList[i].dattype == Structures.Series.DataType.Signal && StructOb.SignalsSeriesList[i].visible == true)
                    {
                        result.Add(i);
                    }
                }
                return result;
            }
            /// <summary>
            /// Clips to the region, splits it into one column per visible signal and draws that
            /// signal's spectrum in its column. Each column replaces the clip with its own, and the
            /// clip is left in place on return.
            /// </summary>
            public static void DrawSpectrRegion(Structures.SetkaStructure.SetkaRegion WorkRegion, GraphikaZones GZ)
            {
                GZ.CurrentGraphics.SetClip(WorkRegion.PixelRectangleInPanel);

                var CorrespondingSignalsList = FindSignalsWithThisRegionIndex(GZ.RegionsList.IndexOf(WorkRegion), GZ.StructOb);
                FillPixelRegionsToDrawGarmonics(CorrespondingSignalsList, WorkRegion.PixelRectangleInPanel, GZ.StructOb);


                for (int i= 0; i<CorrespondingSignalsList.Count;i++)
                {
                    DrawSpektrsOfOneSignal(GZ.StructOb.SignalsSeriesList[CorrespondingSignalsList[i]],WorkRegion,CorrespondingSignalsList[i],GZ);
                }
            }
            /// <summary>
            /// Column width is (width - 5) / count, truncated. Columns start 5 px in and are 4 px
            /// narrower than their slot unless the slot is under 5 px. Example: 405 px and 4
            /// signals give 100 px slots at left + 5, 105, 205 and 305, each 96 px wide; with no
            /// indexes, nothing is assigned.
            /// </summary>
            public static void FillPixelRegionsToDrawGarmonics(List<int> SignalsListIndexes, RectangleF WorkRegion, Structures StructOb)
            {
                var Proshirina = (int)((WorkRegion.Width - 5) / (SignalsListIndexes.Count));
                for (int i = 0; i < SignalsListIndexes.Count; i++)
                {
                    var Ind = SignalsListIndexes[i];
                    StructOb.SignalsSeriesList[Ind].SpectrRectangle = new RectangleF(new PointF((i * Proshirina) + WorkRegion.Left + 5, WorkRegion.Top), new SizeF(Proshirina < 5 ? Proshirina : Proshirina - 4, WorkRegion.Height));
                }
            }
            /// <summary>
            /// Plot area for one spectrum column: the column minus a bottom strip as tall as the
            /// widest frequency label, since labels are vertical and their width is their height. A
            /// column no taller than that strip gives an empty rectangle.
            /// </summary>
            public static RectangleF CreateDataSpectrRect(Structures.Series ser, GraphikaZones GZ)
            {
                RectangleF result = new RectangleF();
                
                var mx = 0;
                for (int gr = 0; gr < ser.Garmonics.Count; gr++)
                {
                    mx = Math.Max(mx, (int)(GlobalData.String2Pixels(Math.Round(ser.Garmonics[gr].Freq, 3).ToString(), ser.Font, GZ.CurrentGraphics).Width + 1));
                }

                if (ser.SpectrRectangle.Height > mx)
                {
                    result = new RectangleF(ser.SpectrRectangle.Location, new SizeF(ser.SpectrRectangle.Width, ser.SpectrRectangle.Height - mx));
                }

                return result;
            }
            /// <summary>
            /// Draws one signal's spectrum: a framed background, the series name written
            /// vertically, and bars for up to five harmonics with the largest amplitudes, tallest
            /// first. The horizontal step divides the width into count + 1 parts with the count
            /// capped at 5; 300 px and 3 harmonics give 75 px. Bars are 6 px wide unless the step
            /// is smaller.
            /// </summary>
            public static void DrawSpektrsOfOneSignal(Structures.Series ser,Structures.SetkaStructure.SetkaRegion WorkRegion,int SerIndex, GraphikaZones GZ)
            {
                var DataRectangle = CreateDataSpectrRect(ser, GZ);
                GZ.CurrentGraphics.SetClip(ser.SpectrRectangle);

                int XPixelShag = (int)(DataRectangle.Width / ((ser.Garmonics.Count < 6 ? ser.Garmonics.Count : 5) + 1));
                var DiagramsWidth = 6;
                if (DiagramsWidth > XPixelShag)
                {
                    DiagramsWidth = XPixelShag;
                }

                GraphicsPath DataRectPath = new GraphicsPath();
                DataRectPath.AddRectangle(DataRectangle);
                GZ.CurrentGraphics.FillPath(new SolidBrush(Color.WhiteSmoke), DataRectPath);
                GZ.CurrentGraphics.DrawPath(new Pen(Color.Black, 2), DataRectPath);

                var SaveName = ser.name + "_спектр";
                GZ.CurrentGraphics.DrawString(SaveName, new Font(ser.Font.FontFamily, ser.Font.Size + 1, FontStyle.Bold), ser.sb, DataRectangle.Location, ser.sf);

                // Sorting ascending and then reversing gives descending amplitude; tied amplitudes
                // come out in reverse list order.
                var ListOfMaxFreq = ser.Garmonics.OrderBy(g => g.Ampl).Reverse().Take(5).ToList();
                if (ListOfMaxFreq.Count > 0)
                {
                    double MaxAmp = ListOfMaxFreq.Max(g => g.Ampl);
                    for (int i = 0; (i < ListOfMaxFreq.Count) && (i < 5); i++)
                    {
                        DrawOneGarmonic(ser, i, XPixelShag, DiagramsWidth, DataRectangle, MaxAmp, ListOfMaxFreq,GZ);
                    }
                }
            }
            /// <summary>
            /// Draws bar GarIndex centred (GarIndex + 1) steps from the left edge and scaled so the
            /// largest amplitude reaches 5 px below the top of the plot area. Example: MaxA 10,
            /// amplitude 5 and plot height 105 give a 50 px bar. Amplitude text goes left of the
            /// bar, phase text right of it and frequency below the base, all vertical.
            /// </summary>
            public static void DrawOneGarmonic(Structures.Series ser, int GarIndex, int PixelXxShag, int DiagramsWidth, RectangleF SerDataRectangle, double MaxA, List<Spectr.FreqElement> MainSpectrList, GraphikaZones GZ)
            {
                var OddYclock = new PointF(SerDataRectangle.Left + (GarIndex + 1) * PixelXxShag, SerDataRectangle.Bottom);
                var DivA = (MainSpectrList[GarIndex].Ampl / MaxA);
                var PixelMainHeight = DivA * (SerDataRectangle.Height > 5 ? SerDataRectangle.Height - 5 : SerDataRectangle.Height);

                Rectangle GarmonicRect = new Rectangle(new Point((int)(OddYclock.X - (DiagramsWidth) / 2), (int)(OddYclock.Y - PixelMainHeight)), new Size(DiagramsWidth, (int)(PixelMainHeight)));


                GZ.CurrentGraphics.FillRectangle(new SolidBrush(Color.LightGray), GarmonicRect);
                GZ.CurrentGraphics.DrawRectangle(new Pen(Color.Black), GarmonicRect);

                var AmpStr = "Амп:" + Math.Round(MainSpectrList[GarIndex].Ampl, 3);
                var AwesomeSf = GlobalData.String2Pixels(AmpStr, ser.Font, GZ.CurrentGraphics);

                float YCoordA = YtODrawFunc(AwesomeSf, GarmonicRect);

                GZ.CurrentGraphics.DrawString(AmpStr, ser.Font, ser.sb, new PointF(GarmonicRect.Location.X - (AwesomeSf.Height + 2), YCoordA), ser.sf);
                var StrH = "Фаза:" + Math.Round(MainSpectrList[GarIndex].Phas, 3);
                var SfH = GlobalData.String2Pixels(StrH, ser.Font, GZ.CurrentGraphics);
                float YCoordH = YtODrawFunc(SfH, GarmonicRect);

                GZ.CurrentGraphics.DrawString(StrH, ser.Font, ser.sb, new PointF(GarmonicRect.Location.X + GarmonicRect.Width + 2, YCoordH), ser.sf);
                GZ.CurrentGraphics.DrawString(Math.Round(MainSpectrList[GarIndex].Freq, 3).ToString(), ser.Font, ser.sb, OddYclock, ser.sf);
            }
            /// <summary>
            /// Start Y for vertical text beside a bar: the bar top, or, when the text is longer
            /// than the bar, high enough that it ends 2 px above the bar bottom. Example: a bar
            /// from 100 to 130 and 50 px of text give 130 - 50 - 2 = 78.
            /// </summary>
            private static float YtODrawFunc(SizeF sf, Rectangle rect)
            {
                float Y = rect.Top;
                if (rect.Height < sf.Width)
                {
                    Y = rect.Bottom - sf.Width - 2;
                }

                return Y;
            }
            #endregion
            #region DrawSetkaOnPanel(List<Structures.SetkaStructure.SetkaRegion>,GraphikaZones)
            /// <summary>
            /// Fills the panel's whole display rectangle with one colour.
            /// </summary>
            public static void DrawAColor(GraphikaZones GZ, Color c)
            {
                GZ.CurrentGraphics.FillRectangle(new SolidBrush(c), GZ.panel.DisplayRectangle);
            }
            /// <summary>
            /// Draws the grid of every non-spectrum region that has height, then a splitter between
            /// each pair of consecutive regions with height, spectrum regions included. SplitList
            /// is rebuilt with null entries whenever the number of such regions changes, and with N
            /// regions N - 1 splitters are filled.
            /// </summary>
            public static void DrawSetkaOnPanel(List<Structures.SetkaStructure.SetkaRegion> RegionsList, GraphikaZones GZ)
            {
                GraphicsPath FillIndicesRegionPath = new GraphicsPath();

                List<int> WorkInd = new List<int>();

                for (int i = 0; i < RegionsList.Count; i++)
                {
                    if (RegionsList[i].RegionDataT != Structures.SetkaStructure.SetkaRegion.RegionDataType.Spect && RegionsList[i].PixelRectangleInPanel.Height != 0)
                    {
                        DrawRegionByIndex(i, RegionsList, GZ);
                    }

                    if (i < RegionsList.Count && RegionsList[i].PixelRectangleInPanel.Height != 0)
                    {
                        WorkInd.Add(i);
                    }
                }

                int MaxCount = WorkInd.Count;

                if (GZ.SplitList.Count != MaxCount && MaxCount != 0)
                {
                    GZ.SplitList = new GraphicsInterface.Splitter[MaxCount].ToList();
                }

                if (WorkInd.Count > 1)
                {
                    for (int i = 0; i < WorkInd.Count - 1; i++)
                    {
                        DrawSplitter(GZ, i, WorkInd[i], WorkInd[i + 1], MaxCount, RegionsList);
                    }
                }
            }
            /// <summary>
            /// Draws the bar between two stacked regions and records its box and neighbour indexes
            /// in GZ.SplitList[index]. It starts 4 px below the upper region, spans that region's
            /// data width, and is the gap minus 8 high but at most 8 px, so a 24 px gap gives 8. A
            /// bar running past the panel bottom is moved up to start 15 px above it.
            /// </summary>
            public static void DrawSplitter(GraphikaZones GZ, int index, int UpRectInd, int DownRectInd, int MaxCount, List<Structures.SetkaStructure.SetkaRegion> RegionsList)
            {
                var DownPixReg = RegionsList[DownRectInd].PixelRectangleInPanel;
                var UpPixReg = RegionsList[UpRectInd].PixelRectangleInPanel;

                var TopOfRect = DownPixReg.Top - UpPixReg.Bottom - 8;

                if (TopOfRect > 8) TopOfRect = 8;
                Rectangle SplitterRectangle = new Rectangle(new Point((int)(RegionsList[UpRectInd].PixelDataRectangle.Left), (int)(UpPixReg.Bottom + 4)), new Size((int)RegionsList[UpRectInd].PixelDataRectangle.Width, (int)TopOfRect));
                if (SplitterRectangle.Bottom > GZ.panel.Height)
                {
                    int Pos = SplitterRectangle.Y;

                    if (SplitterRectangle.Y > GZ.panel.Height - 15)
                    {
                        Pos = GZ.panel.Height - 15;
                    }

                    SplitterRectangle = new Rectangle(new Point(SplitterRectangle.X, Pos), SplitterRectangle.Size);
                }

                GZ.CurrentGraphics.FillRectangle(new SolidBrush(Color.Bisque), SplitterRectangle);
                GZ.CurrentGraphics.DrawRectangle(new Pen(Color.Black, 1), SplitterRectangle);
                var CutCircleX = SplitterRectangle.Top + (SplitterRectangle.Height / 2);
                var ZamenHeight = SplitterRectangle.Height / 2;

                // Entries are null after the list is rebuilt and are created on first use.
                if (GZ.SplitList[index] == null)
                {
                    GZ.SplitList[index] = new GraphicsInterface.Splitter();
                }

                GZ.SplitList[index].SplitRect = SplitterRectangle;
                GZ.SplitList[index].Uprectindex = UpRectInd;
                GZ.SplitList[index].Downrectindex = DownRectInd;
            }
            /// <summary>
            /// Paints one region: the background (skipped for Bank charts, which also switch the
            /// grid colour to black), vertical grid lines from LeftMapP, horizontal ones from
            /// UpSetkaP, a black line at data Y 0, a blue frame and the shaded ranges. It depends
            /// on DrawDataLines having set those fields, and RealStepX_P and RealStepY_P have to be
            /// positive for the loops to end.
            /// </summary>
            private static void DrawRegionByIndex(int i, List<Structures.SetkaStructure.SetkaRegion> RegionsList, GraphikaZones GZ)
            {
                if (GZ.graphika_data_type == GraphikDataType.Bank)
                {
                    RegionsList[i].StyleOb.ColorSetka = Color.Black;
                }
                else
                {
                    GZ.CurrentGraphics.FillRectangle(new SolidBrush(RegionsList[i].StyleOb.ColorBack), RegionsList[i].PixelDataRectangle);
                }

                int KolSetokXLines = (int)(RegionsList[i].PixelDataRectangle.Height / RegionsList[i].DeltaXlines);
                if (KolSetokXLines % 2 != 0)
                {
                    KolSetokXLines++;
                }
                int KolSetokYLines = (int)(RegionsList[i].PixelDataRectangle.Width / RegionsList[i].DeltaYlines);

                float W_panel = RegionsList[i].PixelDataRectangle.Width;

                float H_Panel = RegionsList[i].PixelDataRectangle.Height;
                if (W_panel < 0)
                    W_panel = 0;
                if (H_Panel < 0)
                    H_Panel = 0;

                Color SetkaColor = RegionsList[i].StyleOb.ColorSetka;
                RectangleF DataRectangle = RegionsList[i].PixelDataRectangle;

                double LeftP = 0, UpP = 0;
                if (RegionsList[i].ReshetkaVisible)
                {
                    LeftP = RegionsList[i].LeftMapP;
                    while (LeftP < W_panel + DataRectangle.Left)
                    {
                        GZ.CurrentGraphics.DrawLine(new Pen(SetkaColor, 1), new PointF((float)LeftP, DataRectangle.Top), new PointF((float)LeftP, H_Panel + DataRectangle.Top));
                        LeftP += (RegionsList[i].RealStepX_P);
                    }

                    UpP = RegionsList[i].UpSetkaP;
                    while (UpP < H_Panel + DataRectangle.Top)
                    {
                        GZ.CurrentGraphics.DrawLine(new Pen(SetkaColor, 1), new PointF(DataRectangle.Left, (float)UpP), new PointF((float)W_panel + DataRectangle.Left, (float)UpP));
                        UpP += (RegionsList[i].RealStepY_P);
                    }
                }

                var Y = GraphikaZones.Operations.ConvertCoordToPixel(new PointF(0,0), RegionsList[i]).Y;
                GZ.CurrentGraphics.DrawLine(new Pen(Color.Black, 1), new Point((int)DataRectangle.Left, (int)Y),new Point((int)DataRectangle.Right,(int)Y));


                GZ.CurrentGraphics.DrawRectangle(new Pen(Color.RoyalBlue, 2),new Rectangle(new Point((int)DataRectangle.Left,(int)DataRectangle.Top),new Size((int)DataRectangle.Width,(int)DataRectangle.Height)));

                DrawRangeList(RegionsList[i], GZ);
            }

            /// <summary>
            /// Shades each X range from GZ.RangeList. Both ends are mapped to pixels and sorted, so
            /// a reversed pair still gives a positive width, then a translucent gray box is drawn
            /// from the data top down the outer height plus 7 px. Fewer than two values draw
            /// nothing.
            /// </summary>
            public static void DrawRangeList(Structures.SetkaStructure.SetkaRegion Region, GraphikaZones GZ)
            {
                if(GZ.RangeList != null && GZ.RangeList.Count > 1)
                {
                    var WorkList = new List<List<double>>();
                    for (int ind = 1; ind < GZ.RangeList.Count; ind +=2)
                    {
                        WorkList.Add(new List<double>());
                        WorkList.Last().Add(GraphikaZones.Operations.ConvertCoordToPixel(new PointF((float)GZ.RangeList[ind-1],0), Region).X);
                        WorkList.Last().Add(GraphikaZones.Operations.ConvertCoordToPixel(new PointF((float)GZ.RangeList[ind], 0), Region).X);
                        WorkList[WorkList.Count-1] = WorkList.Last().OrderBy(a => a).ToList();
                    }

                    foreach(var List in WorkList)
                    {
                        var QyadrRect = new RectangleF(new PointF((float)List.First(), Region.PixelDataRectangle.Top), new SizeF((float)(List.Last() - List.First()), Region.PixelRectangleInPanel.Height + 7));
                        GZ.CurrentGraphics.FillRectangle(new SolidBrush(Color.FromArgb(150, 150, 150, 150)), QyadrRect);
                    }
                }
            }
            #endregion
            #region DrawSignalsOnPanel(List<InterfacePotok>,bool ,List<Structures.SetkaStructure.SetkaRegion>,bool,bool,GraphikaZones)
            /// <summary>
            /// Draws every series that passes the filters, then the legend, then the spectra. A
            /// series is drawn when the contacts optimisation allows it, it has points, shaded
            /// contact times or a formula, it is visible, and its stream in GIPL exists and is
            /// visible; Bank and Spektr charts skip the stream check. CountedContacts is reset
            /// first so contact rows are numbered from the first drawn contact.
            /// </summary>
            public static void DrawSignalsOnPanel(List<GraphicsInterface.InterfacePotok> GIPL, bool CalcPointsTimes, List<Structures.SetkaStructure.SetkaRegion> RegionsList, bool SpectrFlag, bool DeistvValsFlag, GraphikaZones GZ, GraphicsInterface GI)
            {
                var SignalsList = GZ.StructOb.SignalsSeriesList;
                GZ.CountedContacts = 0;
                var WorkIndexes = new List<int>();
                for (int i = 0; i < SignalsList.Count; i++)
                {
                    // Operator precedence makes this (OptToShow && OptimizeContactsView) ||
                    // !OptimizeContactsView.
                    if (SignalsList[i].OptToShow && GI.OptimizeContactsView || GI.OptimizeContactsView == false)
                        if (SignalsList[i] != null && i < SignalsList.Count)
                        {
                            if (SignalsList[i].AlRealPoints.Count > 0 || SignalsList[i].ListAdvTimesOne.Count > 0 || SignalsList[i].ListAdvTimesTwo.Count > 0 || SignalsList[i].DrawByFormula)
                            {
                                if (SignalsList[i].visible)
                                {
                                    // Likewise, this reads (PotokId in range && stream visible) ||
                                    // Bank || Spektr.
                                    if (GIPL.Count > SignalsList[i].PotokId && GIPL[SignalsList[i].PotokId].visible || GZ.graphika_data_type == GraphikDataType.Bank || GZ.graphika_data_type == GraphikDataType.Spektr)
                                    {
                                        {
                                            DrawSignalInRect(SignalsList[i], CalcPointsTimes, RegionsList, DeistvValsFlag, GZ);
                                            WorkIndexes.Add(i);
                                        }
                                    }
                                }
                            }
                        }
                }

                if (GZ.CanShowSignalLabels)
                {
                    DrawSignalLabels(WorkIndexes, SignalsList, GZ);
                }

                if (SpectrFlag)
                {
                    DrawSpektrList(RegionsList, GZ);
                }
            }
            /// <summary>
            /// Draws a legend box for each drawn series in a non-contact region, stacked 14 px
            /// apart by the region's countsignals. The text is the trimmed name ("signal" when
            /// null) plus ",A" or ",V", followed by a 15 px swatch in the series colour. Signal
            /// series get a 2 px dim gray border and others a 1 px black one, and the clip set to
            /// the data box stays in effect after return.
            /// </summary>
            private static void DrawSignalLabels(List<int> Indexes, List<Structures.Series> Signals, GraphikaZones GZ)
            {
                for (int i = 0; i < Indexes.Count; i++)
                {
                    int index = Indexes[i];
                    if (Signals.Count > index)
                    {
                        int RegInd = Signals[index].RectangleIndex;

                        if (GZ.RegionsList.Count > RegInd)
                        {
                            RectangleF RegionHeight = GZ.RegionsList[RegInd].PixelDataRectangle;

                            if (RegionHeight.Height > 1)
                            {
                                GZ.CurrentGraphics.SetClip(RegionHeight);
                            }

                            if (GZ.RegionsList[RegInd].RegionDataT != Structures.SetkaStructure.SetkaRegion.RegionDataType.Contacts)
                            {
                                int Width = 2;
                                string MainType = "A";
                                if (Signals[index].IUtype == "u")
                                {
                                    Width = 1;
                                    MainType = "V";
                                }

                                Font font = new Font("TimesNewRoman", 7, FontStyle.Bold | FontStyle.Italic);
                                PointF TextCoords = new PointF(RegionHeight.Left, RegionHeight.Top + 5 + (14 * GZ.RegionsList[RegInd].countsignals));
                                string text = Signals[index].name == null ? "signal" : Signals[index].name.TrimEnd(' ');

                                text = text + "," + MainType;

                                SizeF sf = GlobalData.String2Pixels(text, font, GZ.CurrentGraphics);

                                RectangleF TextRect = new RectangleF(TextCoords, sf);

                                RectangleF gr = new RectangleF(TextRect.Location, new SizeF(TextRect.Width + 20, TextRect.Height));

                                var centerOfR = TextRect.Top + TextRect.Height / 2;
                                GZ.CurrentGraphics.FillRectangle(new SolidBrush(Color.LightBlue), gr);
                                GZ.CurrentGraphics.DrawLine(new Pen(Signals[index].cvet, Width), new PointF(gr.Right - 17, centerOfR), new PointF(gr.Right - 2, centerOfR));

                                GZ.CurrentGraphics.DrawString(text, font, new SolidBrush(Color.Black), TextCoords);

                                Color bc = Color.Black;
                                int penWidth = 1;

                                if (Signals[index].dattype == Structures.Series.DataType.Signal)
                                {
                                    bc = Color.DimGray;
                                    penWidth = 2;
                                }

                                GZ.CurrentGraphics.DrawRectangles(new Pen(bc, penWidth), new RectangleF[] { gr });

                                GZ.RegionsList[RegInd].countsignals++;
                            }
                        }
                    }
                }
            }
            /// <summary>
            /// A channel with Freq -1 uses its harmonics list as is; any other Freq turns the
            /// channel's own fields into a single harmonic.
            /// </summary>
            private static List<Structures.Series.Chanel.Garmonic> CreateListOfGarminics(Structures.Series.Chanel chan)
            {
                var result = new List<Structures.Series.Chanel.Garmonic>();
                if (chan.Freq != -1)
                {

                    result.Add(new Structures.Series.Chanel.Garmonic(chan.Ampl, (float)chan.Angle, chan.Freq, (float)chan.Time));
                }
                else
                {
                    for (int i = 0; i < chan.GarmonicsList.Count; i++)
                    {
                        result.Add(chan.GarmonicsList[i]);
                    }
                }

                return result;
            }
            /// <summary>
            /// Generates samples for a formula series into AlRealPoints. Channels follow each other
            /// in time, each lasting its first harmonic's Time, and each is sampled one point per
            /// pixel where it overlaps the window. A sample is the sum over harmonics of
            /// A·sin(2πf·t + angle), or with DeistvValues the constant sum of A/√2. Example:
            /// channels of 0.1 and 0.2 in a 0..0.25 window 500 px wide give step 0.0005 and about
            /// 200 samples for the first; A 10, f 50 gives 10 at t = 0.005, or about 7.07 as an
            /// effective value.
            /// </summary>
            private static void CalculateOptRealPointsByBanksData(Structures.Series ser, GraphikaZones GZ, bool DeistvValues = false)
            {
                double TimeSum = 0;
                for (int ch = 0; ch < ser.ChanList.Count; ch++)
                {
                    var Chan = ser.ChanList[ch];
                    var GarList = new List<Structures.Series.Chanel.Garmonic>();
                    if (Chan.Freq != -1)
                    {
                        GarList.Add(new Structures.Series.Chanel.Garmonic(Chan.Ampl, (float)Chan.Angle, Chan.Freq, (float)Chan.Time));
                    }
                    else
                    {
                        GarList.AddRange(Chan.GarmonicsList);
                    }

                    if (GarList.Count > 0)
                    {
                        // Step is the data width of one pixel in the series' region, and it also
                        // becomes ser.DeltaX.
                        var CoordRect = GZ.RegionsList[ser.RectangleIndex].MaxMinCoordsInRegion;
                        double Step = CoordRect.Width / GZ.RegionsList[ser.RectangleIndex].PixelDataRectangle.Width;
                        double ChanTime = GarList.First().Time;
                        TimeSum += ChanTime;
                        ser.DeltaX = Step;

                        double StartTime = TimeSum - ChanTime;
                        double EndTime = TimeSum;
                        StartTime = Math.Max(StartTime, CoordRect.Left);
                        EndTime = Math.Min(EndTime, CoordRect.Right);

                        ser.RangePoints.Clear();
                        // When a pixel spans more than 0.0025 data units, an outline of the
                        // plus-or-minus sum-of-amplitudes envelope is stored in RangePoints,
                        // mapped through region 0. RangePoints is cleared for each channel, so
                        // only the last channel's outline remains.
                        if (Step > 0.0025)
                        {
                            float AmplSum = 0;
                            for (int g = 0; g < GarList.Count; g++)
                            {
                                AmplSum += GarList[g].Ampl;
                            }

                            ser.RangePoints.Add(Operations.ConvertCoordToPixel(new PointF((float)EndTime, 0), GZ.RegionsList[0]));
                            ser.RangePoints.Add(Operations.ConvertCoordToPixel(new PointF((float)EndTime, -AmplSum), GZ.RegionsList[0]));
                            ser.RangePoints.Add(Operations.ConvertCoordToPixel(new PointF((float)StartTime, -AmplSum), GZ.RegionsList[0]));
                            ser.RangePoints.Add(Operations.ConvertCoordToPixel(new PointF((float)StartTime, AmplSum), GZ.RegionsList[0]));
                            ser.RangePoints.Add(Operations.ConvertCoordToPixel(new PointF((float)EndTime, AmplSum), GZ.RegionsList[0]));
                            ser.RangePoints.Add(Operations.ConvertCoordToPixel(new PointF((float)EndTime, 0), GZ.RegionsList[0]));
                        }

                        double Time = StartTime;
                        while (Time < EndTime)
                        {
                            double Value = 0;
                            for (int g = 0; g < GarList.Count; g++)
                            {
                                if (!DeistvValues)
                                {
                                    double Omega = 2 * Math.PI * GarList[g].Freq;
                                    double Arg = Omega * Time;
                                    Value += GarList[g].Ampl * Math.Sin(Arg + GarList[g].Angle);
                                }
                                else
                                {
                                    Value += GarList[g].Ampl / Math.Sqrt(2);
                                }
                            }

                            ser.AlRealPoints.Add(new PointF((float)Time, (float)Value));
                            Time += Step;
                        }
                    }
                }
            }
            private static void DrawScrollOnContactPanel()
            {
            }
            /// <summary>
            /// Index of the last region whose outer box intersects a 1 x 1 box at EnterPoint, or -1
            /// when none does.
            /// </summary>
            public static int FIndIndexOfCurrentRectangle(List<Structures.SetkaStructure.SetkaRegion> RegionsList, PointF EnterPoint)
            {
                int result = -1;
                for (int i = 0; i < RegionsList.Count; i++)
                {
                    if (i < RegionsList.Count && RegionsList[i].PixelRectangleInPanel.IntersectsWith(new RectangleF(EnterPoint, new SizeF(1, 1))))
                    {
                        result = i;
                    }
                }

                return result;
            }
            /// <summary>
            /// Per-series pipeline. Formula series regenerate their samples and keep all of them,
            /// while other series are decimated to the window. The points then become pixels,
            /// zero-line points are added, and the series is painted, with the contacts scroll
            /// drawn for contact regions. A RectangleIndex past the end of RegionsList draws
            /// nothing.
            /// </summary>
            private static void DrawSignalInRect(Structures.Series ser, bool CalcTime, List<Structures.SetkaStructure.SetkaRegion> RegionsList, bool DeistvValsFlag, GraphikaZones GZ)
            {
                int RectInd = ser.RectangleIndex;
                if (RectInd < RegionsList.Count)
                {
                    RectangleF PixelRect = RegionsList[RectInd].PixelDataRectangle;

                    if (ser.DrawByFormula)
                    {
                        ser.AlRealPoints.Clear();
                        if (ser.dattype == Structures.Series.DataType.DeistvValue)
                        {
                            CalculateOptRealPointsByBanksData(ser, GZ, true);
                        }
                        else
                        {
                            CalculateOptRealPointsByBanksData(ser, GZ, false);
                        }

                        // After this assignment LevelPoints and AlRealPoints are the same list
                        // object, so clearing one clears the other.
                        ser.LevelPoints = ser.AlRealPoints;
                    }
                    else
                    {
                        OptimizePanelPointsCount(ser, PixelRect, RegionsList[RectInd].MaxMinCoordsInRegion, RegionsList, GZ);
                    }

                    TranslCoordsToPixels(ser, PixelRect, RegionsList[RectInd].MaxMinCoordsInRegion, CalcTime, GZ);
                    AddRangePointsOptPoints(ref ser, RegionsList[RectInd]);
                    DrawSignalsByPixels(ser, PixelRect, RegionsList[RectInd].MaxMinCoordsInRegion, GZ);

                    if (RegionsList[RectInd].RegionDataT == Structures.SetkaStructure.SetkaRegion.RegionDataType.Contacts && GraphicsInterface.CanDrawScroll(GZ.ContactsGraphicsScroll, RegionsList[RectInd].PixelDataRectangle, GZ))
                    {
                        GraphicsInterface.ScroolDrawMethod(RegionsList[RectInd].PixelDataRectangle, GZ.CurrentGraphics, GZ.ContactsGraphicsScroll);
                    }
                }
            }
            /// <summary>
            /// For non-contact series, inserts a pixel point on the zero line at each AllZeroPoints
            /// X, at the position found by FindIndexNearValue, or appends it when that position is
            /// past the end. The first failure is recorded and stops the remaining inserts.
            /// </summary>
            private static void AddRangePointsOptPoints(ref Structures.Series serie, Structures.SetkaStructure.SetkaRegion region)
            {
                if (serie.dattype != Structures.Series.DataType.Contact && serie.OptPanelPoints.Count > 0)
                {
                    double Delta = (serie.OptPanelPoints.Last().X - serie.OptPanelPoints.First().X) / (serie.OptPanelPoints.Count - 1);
                    for (int zp = 0; zp < serie.AllZeroPoints.Count; zp++)
                    {
                        try
                        {
                            int Index = FindIndexNearValue(serie, serie.AllZeroPoints[zp], Delta, region, (int)serie.AllZeroPoints[zp].Y);
                            PointF ZeroPixel = Operations.ConvertCoordToPixel(new PointF(serie.AllZeroPoints[zp].X, 0), region);

                            if (serie.OptPanelPoints.Count > Index)
                            {
                                serie.OptPanelPoints.Insert(Index, ZeroPixel);
                            }
                            else
                            {
                                serie.OptPanelPoints.Add(ZeroPixel);
                            }
                        }
                        catch (Exception ex)
                        {
                            Errors.Add(ex.ToString());
                            break;
                        }
                    }
                }
            }
            /// <summary>
            /// Maps the X to a pixel and hands the pixel points to
            /// AlgorithmMethodes.GoldCutMethodAfter with CalcType as the mode.
            /// </summary>
            private static int FindIndexNearValue(Structures.Series serie, PointF val, double delta, Structures.SetkaStructure.SetkaRegion region, int CalcType)
            {
                return AlgorithmMethodes.GoldCutMethodAfter(serie.OptPanelPoints.ToArray(), Operations.ConvertCoordToPixel(new PointF(val.X, 0), region).X, CalcType);
            }
            /// <summary>
            /// Fills LevelPoints with the samples worth plotting. The sample range comes from
            /// AlgorithmMethodes.GoldCutMethodSignals at the window edges, widened by 2 each way
            /// and clamped. Signals regions keep every Step-th sample, where Step is samples in
            /// range over pixel width by integer division, at least 1; 10000 samples over 400 px
            /// keep every 25th. Spect regions keep all points, and Contacts regions keep the range
            /// plus one neighbour on each side. Other types add nothing here.
            /// </summary>
            private static void OptimizePanelPointsCount(Structures.Series ser, RectangleF PixReg, RectangleF CoordReg, List<Structures.SetkaStructure.SetkaRegion> RegionsList, GraphikaZones GZ)
            {
                ser.LevelPoints.Clear();
                int RectInd = ser.RectangleIndex;
                ser.OptPanelPoints.Clear();

                int PixWidth = (int)PixReg.Width;
                int StartInd = AlgorithmMethodes.GoldCutMethodSignals(ser.AlRealPoints.ToArray(), CoordReg.Left, ser.DeltaX) - 2;
                int EndInd = AlgorithmMethodes.GoldCutMethodSignals(ser.AlRealPoints.ToArray(), CoordReg.Right, ser.DeltaX) + 2;

                if (StartInd < 0)
                {
                    StartInd = 0;
                }

                if (EndInd >= ser.AlRealPoints.Count)
                {
                    EndInd = ser.AlRealPoints.Count - 1;
                }

                if (EndInd < StartInd)
                {
                    EndInd = StartInd;
                }

                if (PixWidth == 0)
                {
                    PixWidth++;
                }

                // Both operands are int, so the division truncates before the result is stored as
                // a double.
                double Step = (EndInd - StartInd) / PixWidth;
                if (Step < 1)
                {
                    Step = 1;
                }

                // Drops one sample from the front when it still lies left of the window.
                if (ser.AlRealPoints.Count > StartInd)
                {
                    if (ser.AlRealPoints[StartInd].X < CoordReg.Left)
                    {
                        StartInd++;
                    }
                }

                if (RegionsList[RectInd].RegionDataT == Structures.SetkaStructure.SetkaRegion.RegionDataType.Signals)
                {
                    double Pos = StartInd;
                    while (Pos <= EndInd)
                    {
                        ser.LevelPoints.Add(ser.AlRealPoints[(int)Pos]);
                        Pos = (int)Math.Round(Pos + Step, 0, MidpointRounding.AwayFromZero);
                    }
                }

                if (RegionsList[RectInd].RegionDataT == Structures.SetkaStructure.SetkaRegion.RegionDataType.Spect)
                {
                    ser.LevelPoints = ser.AlRealPoints.ToList();
                }

                if (RegionsList[RectInd].RegionDataT == Structures.SetkaStructure.SetkaRegion.RegionDataType.Contacts && ser.AlRealPoints.Count > 0)
                {
                    for (int p = StartInd; p <= EndInd; p++)
                    {
                        ser.LevelPoints.Add(ser.AlRealPoints[p]);
                    }

                    int BeforeInd = StartInd - 1;
                    if (BeforeInd < 0)
                    {
                        BeforeInd = 0;
                    }

                    int AfterInd = EndInd + 1;
                    if (AfterInd >= ser.AlRealPoints.Count)
                    {
                        AfterInd = ser.AlRealPoints.Count - 1;
                    }

                    // BeforeInd is clamped to 0 above, so this insert always happens, and when
                    // StartInd is 0 the first sample appears twice.
                    if (BeforeInd != -1)
                    {
                        ser.LevelPoints.Insert(0, ser.AlRealPoints[BeforeInd]);
                    }

                    if (AfterInd != BeforeInd)
                    {
                        ser.LevelPoints.Add(ser.AlRealPoints[AfterInd]);
                    }
                }

                // Fallback when nothing was kept: one point at the window's middle X carrying the
                // Y of the sample just before it, or of the first sample when the middle is not
                // strictly between two samples. Empty AlRealPoints leaves LevelPoints empty.
                if (ser.LevelPoints.Count == 0)
                {
                    float Middle = CoordReg.Left + CoordReg.Width / 2;
                    for (int p = 0; p < ser.AlRealPoints.Count - 1; p++)
                    {
                        if (ser.AlRealPoints[p].X < Middle && Middle < ser.AlRealPoints[p + 1].X)
                        {
                            ser.LevelPoints.Add(new PointF(Middle, ser.AlRealPoints[p].Y));
                            break;
                        }
                    }

                    if (ser.LevelPoints.Count == 0 && ser.AlRealPoints.Count > 0)
                    {
                        ser.LevelPoints.Add(new PointF(Middle, ser.AlRealPoints.First().Y));
                    }
                }
            }
            #region Расчёт выбора интересующей области
            /// <summary>
            /// True when the window holds more than 3 samples per pixel, estimated as count ×
            /// window width / data span / pixel width, or when a formula series has a step above
            /// 0.0025. Example: 30000 samples over a span of 10, a window of 2 and 400 px give
            /// 30000 × 0.2 / 400 = 15, so true.
            /// </summary>
            public static bool CalcCanFillQyart(RectangleF PixelRegion, RectangleF CoordRegion, Structures.Series ser)
            {
                if (ser.AlRealPoints.Count > 0)
                {
                    var KoeffX = ser.AlRealPoints.Count * (CoordRegion.Width / (ser.AlRealPoints.Last().X - ser.AlRealPoints.First().X));
                
                    var PixelCoord = KoeffX / (PixelRegion.Width);
                
                    if (PixelCoord > 3 || (ser.DrawByFormula && ser.DeltaX > 0.0025))
                    {
                        return true;
                    }
                }
                else
                {
                    if (ser.DrawByFormula && ser.DeltaX > 0.0025)
                    {
                        return true;
                    }
                }
                return false;
            }
            #endregion
            #region Рисовка точек
            /// <summary>
            /// Paints one series' OptPanelPoints inside the data box. Pen width is 2, or 1 for
            /// IUtype "u", and contacts use 2. Spektr charts also write the series name and a phase
            /// label at each harmonic's (frequency, amplitude) point. Contacts draw shaded time
            /// bands and filled blocks for high stretches. Signal and DeistvValue series draw a
            /// polyline or point marks per SetkaViewType, and a single point becomes a small square
            /// outline.
            /// </summary>
            private static void DrawSignalsByPixels(Structures.Series ser, RectangleF PixelRegion, RectangleF CoordRegion, GraphikaZones GZ)
            {
                if (PixelRegion.Height > 1)
                {
                    GZ.CurrentGraphics.SetClip(PixelRegion);
                }

                GraphicsPath vypolnpath = new GraphicsPath();

                int Width = 2;

                if (ser.IUtype == "u")
                {
                    Width = 1;
                }

                if (ser.dattype == Structures.Series.DataType.Contact)
                {
                    Width = 2;
                    // A contact left black is recoloured green, or brown when its name contains
                    // the given text; the new colour is stored on the series.
                    if (ser.cvet == Color.Black)
                    {
                        ser.cvet = Color.Green;
                        if (ser.name.Contains("Вых"))
                            ser.cvet = Color.Brown;
                    }
                }

                if (GZ.graphika_data_type == GraphikaZones.GraphikDataType.Spektr)
                {
                    GZ.CurrentGraphics.DrawString(ser.name, new Font("TimesNewRoman", 8, FontStyle.Bold | FontStyle.Italic), new SolidBrush(Color.Black), new PointF(PixelRegion.Left + 5, PixelRegion.Top + 5));

                    for (int i = 0; i < ser.Garmonics.Count; i++)
                    {

                        var Ggrm = ser.Garmonics[i];

                        GZ.CurrentGraphics.DrawString("Phase=" + Math.Round(Ggrm.Phas, 3).ToString(), new Font("TimesNewRoman", 8, FontStyle.Bold | FontStyle.Italic), new SolidBrush(Color.Black), GraphikaZones.Operations.ConvertCoordToPixel(new PointF((float)Ggrm.Freq, (float)Ggrm.Ampl), GZ.RegionsList[ser.RectangleIndex]));
                    }
                }

                if (ser.dattype == Structures.Series.DataType.Contact)
                {
                    // The shaded bands reach 2 px beyond the high and low rows.
                    float TopForContactsEdges = (float)ser.OdinPixelOfContact - 2;
                    float BottomForContactsEdges = (float)ser.ZeroPixelOfContact + 2;

                    if (ser.ListAdvTimesOne != null)
                    {
                        for (int i = 0; i < ser.ListAdvTimesOne.Count; i += 2)
                        {
                            float X1 = Operations.ConvertCoordToPixel(new PointF((float)ser.ListAdvTimesOne[i], 0), GZ.RegionsList[ser.RectangleIndex]).X;
                            float X2 = Operations.ConvertCoordToPixel(new PointF((float)ser.ListAdvTimesOne[i+1], 0), GZ.RegionsList[ser.RectangleIndex]).X;
                            PointF[] points = new PointF[4];
                            
                            points[0] = new PointF(X1, TopForContactsEdges);
                            points[1] = new PointF(X2, TopForContactsEdges);
                            points[2] = new PointF(X2, BottomForContactsEdges);
                            points[3] = new PointF(X1, BottomForContactsEdges);

                            GZ.CurrentGraphics.FillPolygon(new SolidBrush(Color.CornflowerBlue), points);
                        }
                    }

                    if (ser.ListAdvTimesTwo != null)
                    {
                        for (int i = 0; i < ser.ListAdvTimesTwo.Count; i += 2)
                        {
                            float X1 = GraphikaZones.Operations.ConvertCoordToPixel(new PointF((float)ser.ListAdvTimesTwo[i], 0), GZ.RegionsList[ser.RectangleIndex]).X;
                            float X2 = GraphikaZones.Operations.ConvertCoordToPixel(new PointF((float)ser.ListAdvTimesTwo[i + 1], 0), GZ.RegionsList[ser.RectangleIndex]).X;

                            PointF[] points = new PointF[4];

                            points[0] = new PointF(X1, TopForContactsEdges);
                            points[1] = new PointF(X2, TopForContactsEdges);
                            points[2] = new PointF(X2, BottomForContactsEdges);
                            points[3] = new PointF(X1, BottomForContactsEdges);

                            GZ.CurrentGraphics.FillPolygon(new SolidBrush(Color.FromArgb(100, 0,0,0)), points);
                        }
                    }

                    // The row is extended to both edges of the data box with the first and last
                    // known level (the low row when there are no points), so a level holds across
                    // the whole width.
                    if (ser.OptPanelPoints.Count == 0)
                    {
                        ser.OptPanelPoints.Insert(0, new PointF(PixelRegion.Left, (float)ser.ZeroPixelOfContact));
                    }
                    else
                    {
                        ser.OptPanelPoints.Insert(0, new PointF(PixelRegion.Left, ser.OptPanelPoints.First().Y));
                    }

                    ser.OptPanelPoints.Add(new PointF(PixelRegion.Right, ser.OptPanelPoints.Last().Y));

                    float StartX = 0;
                    float EndX = 0;

                    // Walks consecutive pixel points and merges each run of points off the low row
                    // into one block from StartX to EndX, filled between the high and low rows;
                    // StartX 0 means no run has started. Example: X 10 low, 20 high, 30 high, 40
                    // low gives one block from 20 to 40, drawn when the low point at 40 is
                    // reached.
                    for (int i = 1; i < ser.OptPanelPoints.Count; i++)
                    {
                        // A thin line along the middle of the row is added to the path for every
                        // segment, whether high or low.
                        var LowerY = (float)(ser.OdinPixelOfContact + ser.ZeroPixelOfContact) / 2;
                        vypolnpath.AddLine(new PointF(ser.OptPanelPoints[i - 1].X, LowerY), new PointF(ser.OptPanelPoints[i].X, LowerY));
                        if (ser.OptPanelPoints[i-1].Y != (float)ser.ZeroPixelOfContact)
                        {
                            if (StartX == 0)
                            {
                                StartX = ser.OptPanelPoints[i - 1].X;
                            }

                            EndX = ser.OptPanelPoints[i].X;

                            if (i != ser.OptPanelPoints.Count - 1)
                            {
                                if (ser.OptPanelPoints[i].Y != (float)ser.ZeroPixelOfContact)
                                {
                                    vypolnpath.CloseFigure();
                                    continue;
                                }
                            }

                            GraphicsPath CPath = new GraphicsPath();
                            PointF[] points = new PointF[4];

                            points[0] = new PointF(StartX, (float)ser.OdinPixelOfContact);
                            points[1] = new PointF(EndX, (float)ser.OdinPixelOfContact);
                            points[2] = new PointF(EndX, (float)ser.ZeroPixelOfContact);
                            points[3] = new PointF(StartX, (float)ser.ZeroPixelOfContact);

                            CPath.AddLines(points);
                            CPath.CloseFigure();

                            try
                            {
                                GZ.CurrentGraphics.FillPath(new SolidBrush(ser.cvet), CPath);
                                GZ.CurrentGraphics.DrawPath(new Pen(Color.Black, 1), CPath);
                            }
                            catch (Exception EX)
                            {
                                Errors.Add(EX.ToString());
                            }
                        }
                        else
                        {
                            StartX = 0;
                        }
                        vypolnpath.CloseFigure();
                    }
                }
                #region Добавление обрамления
                // Lines mode joins the points in one polyline; Points mode adds a 2 x 1 px
                // triangle per point, each as its own figure.
                if (GraphikaZones.Structures.SetkaStructure.SetkaViewType == Structures.SetkaStructure.ViewType.Lines)
                {
                    if (ser.dattype == Structures.Series.DataType.Signal || ser.dattype == Structures.Series.DataType.DeistvValue)
                    {
                        if (ser.OptPanelPoints.Count > 0)
                        {
                            vypolnpath.AddLines(ser.OptPanelPoints.ToArray());
                        }
                    }
                }
                else
                {
                    if (GraphikaZones.Structures.SetkaStructure.SetkaViewType == Structures.SetkaStructure.ViewType.Points)
                    {
                        if (ser.dattype == Structures.Series.DataType.Signal || ser.dattype == Structures.Series.DataType.DeistvValue)
                        {
                            for (int i = 0; i < ser.OptPanelPoints.Count; i++)
                            {
                                PointF UpPoint = new PointF(ser.OptPanelPoints[i].X, (float)(ser.OptPanelPoints[i].Y + 0.5));
                                PointF LeftDown = new PointF(ser.OptPanelPoints[i].X - 1, (float)(ser.OptPanelPoints[i].Y - 0.5));
                                PointF RightDown = new PointF(ser.OptPanelPoints[i].X + 1, (float)(ser.OptPanelPoints[i].Y - 0.5));

                                var Romb = new List<PointF>();
                                Romb.Add(UpPoint);
                                Romb.Add(LeftDown);
                                Romb.Add(RightDown);

                                vypolnpath.CloseFigure();
                                vypolnpath.AddLines(Romb.ToArray());
                            }
                        }
                    }
                }

                // A single point would not show as a line, so it is drawn as a small square and
                // the method returns early, skipping the path and the contact name.
                if (ser.OptPanelPoints.Count == 1)
                {
                    if (ser.dattype == Structures.Series.DataType.Signal || ser.dattype == Structures.Series.DataType.DeistvValue)
                    {
                        var point1 = new PointF(ser.OptPanelPoints[0].X - 1, ser.OptPanelPoints[0].Y - 1);
                        var point2 = new PointF(ser.OptPanelPoints[0].X + 1, ser.OptPanelPoints[0].Y - 1);
                        var point3 = new PointF(ser.OptPanelPoints[0].X + 1, ser.OptPanelPoints[0].Y + 1);
                        var point4 = new PointF(ser.OptPanelPoints[0].X - 1, ser.OptPanelPoints[0].Y + 1);

                        var List1 = new List<PointF>();
                        List1.Add(point1);
                        List1.Add(point2);
                        List1.Add(point3);
                        List1.Add(point4);

                        try
                        {
                            GraphicsPath path = new GraphicsPath();
                            path.AddLines(List1.ToArray());
                            path.CloseFigure();
                            GZ.CurrentGraphics.DrawPath(new Pen(ser.cvet, 2), path);
                        }
                        catch (Exception ex)
                        {

                            Errors.Add(ex.ToString());
                        }

                        return;
                    }
                }

                try
                {
                    
                    GZ.CurrentGraphics.DrawPath(new Pen(ser.cvet, Width), vypolnpath);
                }
                catch (Exception ex)
                {

                    Errors.Add(ex.ToString());
                }
               
                // Contact name label: the first non-empty piece left after splitting the name at
                // each "cont", drawn on a gray box at the left edge 5 px below the high row. A
                // name with no such piece throws an index error, which is recorded in Errors.
                if (GZ.RegionsList.Count > ser.RectangleIndex)
                    if (GZ.RegionsList[ser.RectangleIndex].RegionDataT == Structures.SetkaStructure.SetkaRegion.RegionDataType.Contacts) // добавление вывода имени кнтактия на график
                    {
                        try
                        {
                            Font font = new Font("TimesNewRoman", 7, FontStyle.Bold | FontStyle.Italic);
                            PointF TextCoords = new PointF((float)PixelRegion.Left, (float)ser.OdinPixelOfContact + 5);
                            string text = ser.name.Split(new string[] { "cont" }, StringSplitOptions.RemoveEmptyEntries)[0];

                            SizeF sf = GlobalData.String2Pixels(text, font, GZ.CurrentGraphics);

                            GZ.CurrentGraphics.FillRectangle(new SolidBrush(Color.Gray), new RectangleF(TextCoords, sf));
                            GZ.CurrentGraphics.DrawString(text, font, new SolidBrush(Color.Black), TextCoords);
                        }
                        catch (Exception ex)
                        {
                            Errors.Add(ex.ToString());
                        }
                    }
                    #endregion
            }
            /// <summary>
            /// Maps a data rectangle to a pixel rectangle in the region; data Y grows upward, so
            /// the pixel top comes from the rectangle's Bottom corner. With the earlier mapping, X
            /// 2 width 2 and Y -1 height 1 give a pixel box at (150, 120) of size 100 x 100.
            /// </summary>
            public static RectangleF ConvertCoordRegionFromCoordAndPixelregion(RectangleF Coordregion, Structures.SetkaStructure.SetkaRegion region)
            {
                var StartConvert = GraphikaZones.Operations.ConvertCoordToPixel(Coordregion.Location, region);
                var EndConvert = GraphikaZones.Operations.ConvertCoordToPixel(new PointF(Coordregion.Right, Coordregion.Bottom), region);

                return new RectangleF(new PointF(StartConvert.X, EndConvert.Y), new SizeF(EndConvert.X - StartConvert.X, StartConvert.Y - EndConvert.Y));
            }
            #endregion
            #endregion
            #endregion
            #region Recalc rectangles in panel
            public void RecalcRectangleAfterCheckSignal(int SigInd)
            {
            }
            #endregion
            #region Расчёт сетки
            /// <summary>
            /// Largest left edge among all regions' windows, the start of the X span they all show;
            /// 0 when there are no regions.
            /// </summary>
            public static double GetStartRegions(GraphikaZones GZ)
            {
                if(GZ!=null && GZ.RegionsList!= null && GZ.RegionsList.Count > 0)
                {
                    return GZ.RegionsList.Max(a => a.MaxMinCoordsInRegion.Left);
                }
                return 0;
            }
            /// <summary>
            /// Smallest right edge among the regions' windows; with GetStartRegions it bounds the
            /// shared X span that MaxMinCoordsCalc uses for its Y-fit.
            /// </summary>
            public static double GetEndRegions(GraphikaZones GZ)
            {
                if (GZ != null && GZ.RegionsList != null && GZ.RegionsList.Count > 0)
                {
                    return GZ.RegionsList.Min(a => a.MaxMinCoordsInRegion.Right);
                }
                return 0;
        
            }
            public static RectangleF RecalcRectangleMaxMin(GraphikaZones GZ,int RectangleIndex, bool XRavno = true, bool YRavno = true)
            {
                RectangleF CoordRect = new RectangleF(new PointF(), new SizeF(1, 1));
                if (GZ !=null && RectangleIndex >= 0 && GZ.RegionsList!=null)
                {
                    var RectInd = RectangleIndex;
                    var RCount = GZ.RegionsList.Count;
                }
                return CoordRect;
            }
            /// <summary>
            /// Returns a data window enclosing the visible series that match the name filter,
            /// padded by 5% of its height above and below. Only Signal series count, unless there
            /// are none, in which case every type counts. With FromYRavnoButton, Y comes from
            /// points inside the X span all regions show and X is that span; otherwise X runs from
            /// each series' first to last point. Each counted series also gets its own padded box
            /// in MaxMinSignal.
            /// </summary>
            public static RectangleF MaxMinCoordsCalc(GraphikaZones GZ, int SerIndex = -1, GraphikaZones.GraphikDataType ViewType = GraphikDataType.Simple, string SortName = "none", string SortName1 = "none", bool FromYRavnoButton = false, RectangleF CurrentMaxMin = new RectangleF(), bool autozoom = false)
            {
                int NumVar = 0;
                double MaxCoordY = 0, MinCoordY = 0, MaxCoordX = 0, MinCoordX = 0;
                var StartVision = GetStartRegions(GZ);
                var EndVision = GetEndRegions(GZ);
                bool Flag = true;
                bool Cutflag = true;

                // Both passes lock the series list, excluding other code that locks the same list
                // object while the ranges are read.
                lock (GZ.StructOb.SignalsSeriesList)
                {
                    foreach (var One in GZ.StructOb.SignalsSeriesList)
                    {
                        if (One.dattype == Structures.Series.DataType.Signal)
                        {
                            Cutflag = false;
                        }
                    }
                }

                bool Chk = false;
                lock (GZ.StructOb.SignalsSeriesList)
                {
                    #region Сортировка
                    for (int i = 0; i < GZ.StructOb.SignalsSeriesList.Count; i++)
                    {
                        // Blank names are replaced by "none" on the series itself before matching.
                        if (GZ.StructOb.SignalsSeriesList[i].name == null || GZ.StructOb.SignalsSeriesList[i].name == "")
                        {
                            GZ.StructOb.SignalsSeriesList[i].name = "none";
                        }
                        // Name filter: a series matches when its lower-cased name contains
                        // SortName or SortName1; a SortName of "none" turns the filter off.
                        bool SortCondition = GZ.StructOb.SignalsSeriesList[i].name.ToLower().Contains(SortName.ToLower());
                        bool SortCondition1 = GZ.StructOb.SignalsSeriesList[i].name.ToLower().Contains(SortName.ToLower());

                        if (SortCondition == false)
                        {
                            SortCondition = GZ.StructOb.SignalsSeriesList[i].name.ToLower().Contains(SortName1.ToLower());
                        }

                        if (SortCondition1 == false)
                        {
                            SortCondition1 = GZ.StructOb.SignalsSeriesList[i].name.ToLower().Contains(SortName1.ToLower());
                        }

                        if (GZ.StructOb.SignalsSeriesList[i] != null && GZ.StructOb.SignalsSeriesList[i].visible == true)
                        {
                            if (SortCondition || SortCondition1 || SortName == "none" || (SortCondition == false && SortCondition1 == false && SortName == "none"))
                            {
                                if (GZ.StructOb.SignalsSeriesList[i].dattype == Structures.Series.DataType.Signal || Cutflag)
                                {
                                    if (GZ.StructOb.SignalsSeriesList[i].AlRealPoints != null && GZ.StructOb.SignalsSeriesList[i].AlRealPoints.Count > 0)
                                    {
                                        Chk = true;
                                        // With a fixed SerIndex, the first matching series
                                        // triggers reading the series at SerIndex instead, and the
                                        // loop ends by moving i past the end.
                                        if (SerIndex == -1)
                                        {
                                            NumVar = i;
                                        }
                                        else
                                        {
                                            NumVar = SerIndex;
                                            i = GZ.StructOb.SignalsSeriesList.Count;
                                        }

                                        if (GZ.StructOb.SignalsSeriesList[NumVar].AlRealPoints != null && GZ.StructOb.SignalsSeriesList[NumVar].AlRealPoints.Count > 0)
                                        {
                                            // The accumulators start at 0, so without
                                            // FromYRavnoButton the X range always reaches back to
                                            // 0: data from 5 to 10 gives 0..10.
                                            MinCoordX = Math.Min(GZ.StructOb.SignalsSeriesList[NumVar].AlRealPoints.First().X, MinCoordX);
                                            MaxCoordX = Math.Max(GZ.StructOb.SignalsSeriesList[NumVar].AlRealPoints.Last().X, MaxCoordX);
                                        }

                                        try
                                        {
                                            float CoordBotom = 0;
                                            float CoordTop = 0;
                                            float CoordL = 0;
                                            float CoordR = 0;

                                            CoordL = GZ.StructOb.SignalsSeriesList[NumVar].AlRealPoints.First().X;
                                            CoordR = GZ.StructOb.SignalsSeriesList[NumVar].AlRealPoints.Last().X;

                                            float Timeval = 0;

                                            // CoordR becomes the sum of channel durations, 0 for
                                            // series without channels, so a formula series' right
                                            // edge is the end of its last channel. A harmonics
                                            // channel with an empty list throws here, and the rest
                                            // of that series is skipped after the error is
                                            // recorded.
                                            for (int a = 0; a < GZ.StructOb.SignalsSeriesList[NumVar].ChanList.Count; a++)
                                            {
                                                var TimeChan = GZ.StructOb.SignalsSeriesList[NumVar].ChanList[a];
                                                Timeval += (float)(TimeChan.Freq != -1 ? TimeChan.Time : TimeChan.GarmonicsList.First().Time);
                                            }

                                            CoordR = Timeval;

                                            List<PointF> points;

                                            // Y-fit: only points strictly inside the shared X span
                                            // count, and the first of them seeds both Y extremes
                                            // so 0 is not forced in. If none fall inside, all
                                            // points are used instead.
                                            if (FromYRavnoButton)
                                            {
                                                var MinPanelPoints = GZ.StructOb.SignalsSeriesList[NumVar].AlRealPoints;
                                                points = MinPanelPoints.Where(a => a.X > StartVision && a.X < EndVision).ToList();

                                                if (points != null && points.Count > 0)
                                                {
                                                    CoordL = points.First().X;
                                                    CoordR = points.Last().X;

                                                    CoordTop = points.First().Y;
                                                    CoordBotom = points.First().Y;
                                                }
                                            }
                                            else
                                            {
                                                points = GZ.StructOb.SignalsSeriesList[NumVar].AlRealPoints.ToList();
                                            }

                                            if (points.Count == 0)
                                            {
                                                points = GZ.StructOb.SignalsSeriesList[NumVar].AlRealPoints.ToList();

                                                if (points != null && points.Count > 0)
                                                {
                                                    CoordL = points.First().X;
                                                    CoordR = points.Last().X;

                                                    CoordTop = points.First().Y;
                                                    CoordBotom = points.First().Y;
                                                }
                                            }

                                            if (points != null)
                                            {
                                                foreach (var p in points)
                                                {
                                                    CoordTop = Math.Max(p.Y, CoordTop);
                                                    CoordBotom = Math.Min(p.Y, CoordBotom);
                                                }
                                            }

                                            // Formula series use plus and minus the largest
                                            // harmonic amplitude across all channels as their Y
                                            // range.
                                            if (GZ.StructOb.SignalsSeriesList[NumVar].DrawByFormula)
                                            {
                                                if (GZ.StructOb.SignalsSeriesList[NumVar].ChanList != null && GZ.StructOb.SignalsSeriesList[NumVar].ChanList.Count > 0 && GZ.StructOb.SignalsSeriesList[NumVar].ChanList.First().GarmonicsList != null && GZ.StructOb.SignalsSeriesList[NumVar].ChanList.First().GarmonicsList.Count > 0)
                                                {
                                                    var MaxVal = GZ.StructOb.SignalsSeriesList[NumVar].ChanList.Max(a => a.GarmonicsList.Max(b => (double)b.Ampl));
                                                    CoordTop = (float)MaxVal;
                                                    CoordBotom = (float)-MaxVal;
                                                } 
                                            }

                                            // On the first counted series of a Y-fit, the overall
                                            // Y range is seeded from that series instead of from
                                            // 0.
                                            if (Flag)
                                            {
                                                if (FromYRavnoButton)
                                                {
                                                    Flag = false;
                                                    MaxCoordX = EndVision;
                                                    MinCoordX = StartVision;
                                                    MaxCoordY = CoordTop;
                                                    MinCoordY = CoordBotom;
                                                }
                                            }

                                            MaxCoordX = Math.Max(CoordR, MaxCoordX);
                                            MaxCoordY = Math.Round(Math.Max(CoordTop, MaxCoordY), 6);
                                            MinCoordY = Math.Round(Math.Min(CoordBotom, MinCoordY), 6);
                                            MinCoordX = Math.Min(CoordL, MinCoordX);

                                            // Unless autozoom is set, a range wholly above or
                                            // below zero is stretched to 0: 2..8 becomes 0..8.
                                            if (autozoom == false)
                                            {
                                                if (MinCoordY > 0 && MaxCoordY > 0)
                                                {
                                                    MinCoordY = 0;
                                                }

                                                if (MinCoordY < 0 && MaxCoordY < 0)
                                                {
                                                    MaxCoordY = 0;
                                                }
                                            }

                                            // Per-series box padded by 5% of its own height; Y
                                            // 0..10 starts at -0.5 with height 11.
                                            var Vval = (float)(Math.Abs(CoordTop - CoordBotom) * 0.05);
                                            GZ.StructOb.SignalsSeriesList[NumVar].MaxMinSignal = new RectangleF(new PointF((float)CoordL, (float)CoordBotom - Vval), new SizeF((float)Math.Abs(CoordR - CoordL), (float)Math.Abs(CoordTop - CoordBotom) + 2 * Vval));
                                        }
                                        catch (Exception ex)
                                        {
                                            Errors.Add(ex.ToString());
                                        }
                                    }
                                }
                            }
                        }
                    } 
                    #endregion
                }

                if (FromYRavnoButton)
                {
                    MaxCoordX = EndVision;
                    MinCoordX = StartVision;
                }

                // A flat range at 0 with at least one counted series becomes -1..1 so the window
                // has height.
                if (MinCoordY == 0 && MaxCoordY - MinCoordY == 0)
                {
                    if (Chk)
                    {
                        MinCoordY = -1;
                        MaxCoordY = 1;
                    }
                }

                // Final padding: a Y range of -2..8 gives Val 0.5, so the window starts at -2.5
                // with height 11.
                var Val = (float)(Math.Abs(MaxCoordY - MinCoordY) * 0.05);

                return new RectangleF(new PointF((float)MinCoordX, (float)MinCoordY - Val), new SizeF((float)Math.Abs(MaxCoordX - MinCoordX), (float)Math.Abs(MaxCoordY - MinCoordY) + 2 * Val));
            }
            #endregion
            #region Garmonic analys
            private void DrawPointsByCalcData()
            {
                GraphicsPath gph = new GraphicsPath();
            }
            #endregion

            /// <summary>
            /// Converts LevelPoints to pixel points in OptPanelPoints with the same linear mapping
            /// as ConvertCoordToPixel, Y flipped. Example: pixel box left 50, width 400, bottom
            /// 220, height 200 and window X 0 width 8, Y -1 height 2 map (2, 0.5) to (150, 70).
            /// Contacts are placed on their own row instead: value 1 on the high pixel, anything
            /// else on the low one. An exception is recorded and leaves OptPanelPoints as filled so
            /// far.
            /// </summary>
            public static void TranslCoordsToPixels(Structures.Series ser, RectangleF PixelRegion, RectangleF CoordsRegion, bool CalcTime, GraphikaZones GZ)
            {
                try
                {
                    ser.OptPanelPoints.Clear();
                    List<PointF> LevelPointsTimeAdded = new List<PointF>();
                    if (ser.LevelPoints.Count > 0)
                    {
                        var Koeff = (ser.LevelPoints.Last().X - ser.LevelPoints.First().X) / (CoordsRegion.Width); // коэффициент сжатия
                        // With CalcTime, Signal and DeistvValue points get evenly spaced X values:
                        // first X + i × (span / count) × (span / window width). Example: a span of
                        // 2 over 400 points in a window of 4 gives a spacing of 0.005 × 0.5 =
                        // 0.0025.
                        if (CalcTime)
                        {
                            if (ser.dattype == Structures.Series.DataType.Signal || ser.dattype == Structures.Series.DataType.DeistvValue)
                            {
                                var Dx = (ser.LevelPoints.Last().X - ser.LevelPoints.First().X) / (ser.LevelPoints.Count); // dx в секундах

                                for (int i = 0; i < ser.LevelPoints.Count; i++)
                                {
                                    LevelPointsTimeAdded.Add(new PointF(ser.LevelPoints.First().X + i * Dx * Koeff, ser.LevelPoints[i].Y));
                                }
                            }
                            else
                            {
                                LevelPointsTimeAdded = ser.LevelPoints.ToList();
                            }
                        }
                        else
                        {
                            LevelPointsTimeAdded = ser.LevelPoints.ToList();
                        }
                    }

                    if (CoordsRegion.Width == 0)
                    {
                        CoordsRegion.Width = 1;
                    }

                    if (CoordsRegion.Height == 0)
                    {
                        CoordsRegion.Height = 1;
                    }

                    // Each visible contact takes the next row. The scroll shift is the scroll
                    // fraction times how far all rows (2 × half-height × VerifContCount +
                    // half-height) exceed the region height, or 0 if they fit. Row n's low pixel
                    // is region top + n × 2 × half-height minus the shift, and the high pixel is
                    // one half-height above. Example: half-height 10, top 100, third contact, no
                    // overflow: low 160, high 150.
                    if (ser.dattype == Structures.Series.DataType.Contact && ser.visible)
                    {
                        GZ.CountedContacts++;
                        var UnVisbleTopOffsetProcent = GZ.ContactsGraphicsScroll.ScrollValue / GZ.ContactsGraphicsScroll.MaxScrollValue;
                        double TopOffset = (GZ.MaxHeightHalfVizualContact * 2 * GZ.VerifContCount + GZ.MaxHeightHalfVizualContact);
                        if (TopOffset > PixelRegion.Height)
                        {
                            TopOffset -= PixelRegion.Height;
                        }
                        else
                        {
                            TopOffset = 0;
                        }
                        GZ.ContRegionTopOffsetToUp = UnVisbleTopOffsetProcent * TopOffset;

                        ser.ZeroPixelOfContact = -GZ.ContRegionTopOffsetToUp + PixelRegion.Top + GZ.CountedContacts * GZ.MaxHeightHalfVizualContact * 2;
                        ser.OdinPixelOfContact = ser.ZeroPixelOfContact - GZ.MaxHeightHalfVizualContact;
                    }

                    for (int i = 0; i < LevelPointsTimeAdded.Count; i++)
                    {
                        double CoordY = LevelPointsTimeAdded[i].Y;
                        double PanLeft = PixelRegion.Left + (LevelPointsTimeAdded[i].X - CoordsRegion.Left) * PixelRegion.Width / CoordsRegion.Width;

                        // The Y difference is rounded to 6 decimals before scaling.
                        double PanBot = PixelRegion.Bottom - Math.Round(CoordY - CoordsRegion.Top, 6) * PixelRegion.Height / CoordsRegion.Height;
                        
                        
                        if (ser.dattype == Structures.Series.DataType.Contact)
                        {
                            if (CoordY == 1)
                            {
                                PanBot = ser.OdinPixelOfContact;
                            }
                            else
                            {
                                PanBot =  ser.ZeroPixelOfContact;
                            }
                        }

                        ser.OptPanelPoints.Add(new PointF((float)PanLeft, (float)PanBot));
                    }
                }
                catch (Exception Ext)
                {
                    Errors.Add(Ext.ToString());
                }
            }

            #region DrawLoopZoom(List<Structures.SetkaStructure.SetkaRegion>,GraphikaZones )
            /// <summary>
            /// Draws the rubber-band box from region 0's loop corners, clipped to the data box that
            /// contains the start corner. TopY holds the larger pixel Y and BottomY the smaller, so
            /// the box starts at the smaller one. If no data box contains the start, the clip is an
            /// empty rectangle, and the clip stays set after return.
            /// </summary>
            public static void DrawLoopZoom(List<Structures.SetkaStructure.SetkaRegion> RegionsList, GraphikaZones GZ)
            {
                var Start = RegionsList.First().StartLoopCoord;
                var End = RegionsList.First().EndLoopCoord;

                float LeftX = Math.Min(Start.X, End.X);
                float RightX = Math.Max(Start.X, End.X);
                float TopY = Math.Max(Start.Y, End.Y);
                float BottomY = Math.Min(Start.Y, End.Y);

                GZ.CurrentGraphics.SetClip(GetClipOfThisRegion(Start, GZ));

                GZ.CurrentGraphics.DrawRectangle(new Pen(Color.Black, 2), new Rectangle(new Point((int)LeftX, (int)BottomY), new Size((int)(RightX - LeftX), (int)(TopY - BottomY))));
            }
            #endregion
            #region GetClipOfThisRegion(PointF,GraphikaZones)
            /// <summary>
            /// Data box of the last region that contains the point, or an empty rectangle if none
            /// does.
            /// </summary>
            public static RectangleF GetClipOfThisRegion(PointF point, GraphikaZones GZ)
            {
                RectangleF res = new RectangleF();
                foreach (var Region in GZ.RegionsList)
                {
                    if (Region.PixelDataRectangle.Contains(point))
                    {
                        res = Region.PixelDataRectangle;
                    }
                }

                return res;
            }
            #endregion

            public static class SpectrAreaToCalc
            {
                public static void DrawSpectrCalcArea()
                {
                }
            }
        }
        #endregion
    }
}
