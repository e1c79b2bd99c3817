/*
 * Hosts the oscillogram viewer as a WinForms user control that draws stream signals and contacts
 * on SvPanel and keeps the interface state for each stream in step with the stream data.
 * CreateObjects builds the plotting, spectrum and grid objects and links them through one
 * GlobalData instance. InitializeComponent then creates the controls. LoadStartOptions binds the
 * grids, markers and refresh delegates to those controls, so it must run after
 * InitializeComponent. Stream data arrives by FTP download in AsReadFileFromFtp or from a local
 * file in TempFillPoints; redraw requests from other threads are marshalled through BeginInvoke
 * delegates or background workers, and SvPanel_Paint hands the paint Graphics to every drawing
 * object before MainDrawMethode runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Threading;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using static DiagramsOscilograms.Markers;
using System.Xml.Linq;
using static DiagramsOscilograms.GraphicsInterface;
using ComtradeLib;
using static DiagramsOscilograms.GraphikaZones;
using static DiagramsOscilograms.GraphikaZones.Structures;
using static DiagramsOscilograms.GraphikaZones.Structures.SetkaStructure;
using VectorControl;
using static DiagramsOscilograms.Spectr;


namespace DiagramsOscilograms
{
    public partial class OSC_Form : UserControl, INotifyPropertyChanged
    {
        Color Acolor;

        /// <summary>
        /// Raised by the three property setters below. The name string passed is the backing
        /// field's name, so subscribers must compare against strings such as
        /// "CurrentCursorTimeProperty", not the public property names.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        private double CurrentCursorTimeProperty;
        /// <summary>
        /// The setter notifies on every assignment, even when the value does not change.
        /// </summary>
        public double CurrentCursorTime
        {
            set
            {
                CurrentCursorTimeProperty = value;
                OnPropertyChanged("CurrentCursorTimeProperty");
            }
            get
            {
                return CurrentCursorTimeProperty;
            }
        }

        private Tuple<double, double> VisibleRangeTimeProperty;
        /// <summary>
        /// The setter stores the tuple reference it is given and then notifies; both times always
        /// change together as one pair.
        /// </summary>
        public Tuple<double, double> VisibleRangeTime
        {
            set
            {
                VisibleRangeTimeProperty = value;
                OnPropertyChanged("VisibleRangeTimeProperty");
            }
            get
            {
                return VisibleRangeTimeProperty;
            }
        }

        private bool RedrawSignalsProperty;
        /// <summary>
        /// The setter raises a notification even when the same value is assigned again, so writing
        /// true twice still signals subscribers twice.
        /// </summary>
        public bool RedrawSignals
        {
            set
            {
                RedrawSignalsProperty = value;
                OnPropertyChanged("RedrawSignalsProperty");
            }
            get
            {
                return RedrawSignalsProperty;
            }
        }

        public string BmpPath = "";
        public List<FileInfo> InputFiles = new List<FileInfo>();
        List<string> OutPutFiles = new List<string>();
        public string COMTRADE_FileName = "";
        public int LoadsCounter = 0;
        public int CurrentSplitter = -1;
        public Potok PotokOb;
        public Spectr SpectrOb;
        public GraphikaOsc Gosc;
        public GlobalData gd;
        public GraphikaZones GZ;
        public GraphicsInterface GI;
        public float maxXotstup;
        public float maxYotstup;
        public bool firstsize = true;
        public TransSignalStructure tss = new TransSignalStructure();
        private bool FullScreenGraphik = false;
        List<Param> pl = new List<Param>();
        private XElement BanksXel;
        private bool FirstSv;
        private bool ShowSpectr = false;
        SpectrForm sf;
        SignalsSettings ssf;
        private bool ShowEmptyContacts = false;
        private bool EnableSpektrCalc = false;
        f_ComtradeRange cr;
        /// <summary>
        /// Static, so one value is shared by every OSC_Form instance in the process.
        /// </summary>
        public static bool LanPotokRecived = false;
        MethodDelegateRefresh dd;
        Statistics StatForm;

        private int SelectedInterfacePotok = -1;

        private Color backcolor = Color.LightGray;
        LookPointsData lpd = null;
        private List<GroupBox> GbPotoksList;

        public List<Potok.StructurePotok> PotoksList;

        #region Fields


        private string OscilType;

        WebMethodes FTP;

        public List<SetkaRegion> RegionsList = new List<SetkaRegion>();

        /// <summary>
        /// Built from the application startup folder with forward slashes appended, for example
        /// StartupPath + "/Html_61850/Tmp/".
        /// </summary>
        private String TempDirectoryT = System.Windows.Forms.Application.StartupPath + "/Html_61850/Tmp/";
        int FirstCountRecieved = 0;

        /// <summary>
        /// Holds the interface state for each stream: names, colors and check flags.
        /// AddVizualPotokByDataPotok finds entries by stream name, while
        /// CreateVizualPanelFromDrawData indexes them with the same index as PotoksList, so both
        /// lists must stay aligned.
        /// </summary>
        List<InterfacePotok> ListVizualPotok = new List<InterfacePotok>();

        Point PotokInterfaceCoord = default(Point);

        /// <summary>
        /// LoadStartOptions hands this same list instance to SignalSetka.GuidsList, so changes made
        /// through either reference are seen by both.
        /// </summary>
        List<List<String>> SignalsPartnersGuids = new List<List<String>>();




        private TypeProg TypePr = TypeProg.graphik;

        Setka ContactSetka;
        Setka SignalSetka;

        /// <summary>
        /// A field initializer cannot refer to instance members, so ChangeValScroll must be a
        /// static method for this delegate to compile.
        /// </summary>
        private ChangeScrollValue changeob = new ChangeScrollValue(ChangeValScroll);

        bool EachOutEach = false;


        /// <summary>
        /// These delegates stay null until LoadStartOptions creates them; calls that marshal
        /// through them before then would pass null to BeginInvoke.
        /// </summary>
        RefreshPanel refreshob;
        RefreshPanel refreshinterob;
        RefreshPanel refreshinterob1;
        ChangeBool changevisob;

        private Bitmap memoryImage;
        private Mutex MO = new Mutex();

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem файлToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem сохранитьКартинкуToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem выходToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem видToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem подсказкиToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem показатьToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem скрытьToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem настройкиToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem загрузитьGOOSEКонтактыToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem загрузитьSVФайлПотокаToolStripMenuItem;
        private System.Windows.Forms.SplitContainer SvContainer;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton toolStripButton11;
        private System.Windows.Forms.ToolStripButton toolStripButton10;
        private System.Windows.Forms.ToolStripButton VektorButton;
        private System.Windows.Forms.ToolStripButton toolStripButton8;
        private System.Windows.Forms.ToolStripButton toolStripButton7;
        private System.Windows.Forms.ToolStripButton toolStripButton5;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton MarkerXCheckClick;
        private System.Windows.Forms.ToolStripButton MarkerY;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripButton HorizPartnersMarkers;
        private System.Windows.Forms.ToolStripButton VertMarkersPartners;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripLabel toolStripLabel1;
        private System.Windows.Forms.ToolStripTextBox CounterTextBox;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.ContextMenuStrip SvPanelContextMenu;
        private DbPanel PotokInterfacePanel;
        private System.Windows.Forms.ToolStripMenuItem лупаToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem банкToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem добавитьПаруМаркеровToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem очиститьПарныеМаркерыToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem очиститьОдиночныеМаркерыToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem данныеТочекToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem очиститьВсеМаркерыToolStripMenuItem;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.ToolStripMenuItem загрузитьБанкToolStripMenuItem;
        private System.Windows.Forms.ColorDialog colorDialog1;
        private System.Windows.Forms.PrintDialog printDialog1;
        private System.Windows.Forms.ToolStripMenuItem удалитьТекущийМаркерToolStripMenuItem;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.Windows.Forms.ToolStripMenuItem задатьФонToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem инвертироватьФонToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem вычислениеВремениToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem поМеткамToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem поШагуToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ContextMenuStrip InterfaceMenuContext;
        private System.Windows.Forms.ToolStripMenuItem сбросЦветовПоУмолчаниюToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem загрузитьXMLКонтактыToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem выбратьВсеКонтактыToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem убратьВыборВсехКонтактовToolStripMenuItem;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private DbPanel ContactsPanel;
        private System.Windows.Forms.ToolStripMenuItem структураЦветовИОбозначенийToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem сохранитьКонфигурациюСигналовToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem времяВсегдаНулевоеToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem comtradeИмпортToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem comtradeExportToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem загрузитьПоследнююКонфигурациюToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem загрузитьКонфигурациюСигналовToolStripMenuItem;
        private System.Windows.Forms.SaveFileDialog saveFileDialog2;
        private System.Windows.Forms.ToolStripMenuItem маркерXToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem маркерYToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem сохранитьБанкToolStripMenuItem;
        private System.Windows.Forms.ToolStripLabel toolStripLabel2;
        private System.Windows.Forms.ToolStripButton SpectrAreaButton;
        private System.Windows.Forms.ToolStripMenuItem оставитьТолькоГрафикToolStripMenuItem;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button ZoomMinusY;
        private System.Windows.Forms.Button ravno;
        private System.Windows.Forms.Button ZoomPlusY;
        private DbPanel SvPanel;
        private System.Windows.Forms.Button ZoomMinusX;
        private System.Windows.Forms.VScrollBar vScroll;
        private System.Windows.Forms.Button ZoomPlusX;
        private System.Windows.Forms.Button ZoomRavnoY;
        private System.Windows.Forms.HScrollBar hScroll;
        private System.Windows.Forms.Button ZoomRavnoX;
        private System.Windows.Forms.ToolStripMenuItem группироватьРазгруппироватьToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem данныеТочекToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem добавитьОдинарныйМаркерToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem добавитьОдиночныйМаркерYToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem импортВКомтрейдToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem экспортИзКомтрейдToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem файлОшибокToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem удалитьТекущийПотокToolStripMenuItem;
        private System.ComponentModel.BackgroundWorker backgroundWorker4Panel;
        private System.ComponentModel.BackgroundWorker backgroundWorker4InterPanel;
        private System.ComponentModel.BackgroundWorker backgroundWorker4InterContPanel;
        private System.Windows.Forms.ToolStripMenuItem разнестиВсеСигналыToolStripMenuItem;
        private System.Windows.Forms.VScrollBar ContactsInterfaceScroll;
        private System.Windows.Forms.VScrollBar SignalsInterfaceScroll;
        private System.Windows.Forms.ToolStripMenuItem оптимизироватьОтображениеКонтактовToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem сохранитьДляПротоколаToolStripMenuItem;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.CheckBox AutoZoomCheck;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem шагToolStripMenuItem;
        private System.Windows.Forms.Panel AutoZoomPanel;
        private System.Windows.Forms.ToolStripMenuItem убратьПодписиСигналовToolStripMenuItem;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// The order matters. Model objects are created first, InitializeComponent then creates
        /// SvPanel and the other controls, and only after that can the refresh delegate and
        /// LoadStartOptions bind to those controls.
        /// </summary>
        public OSC_Form()
        {
            CreateObjects();
            InitializeComponent();
            Tag = "load";
            dd = new MethodDelegateRefresh(SvPanel.Refresh);
            StatForm = new Statistics();
            LoadStartOptions();
        }

        /// <summary>
        /// Same sequence as the parameterless constructor, except that the FTP client is created
        /// for the given address before the start options load.
        /// </summary>
        public OSC_Form(string ip)
        {
            CreateObjects();
            InitializeComponent();
            if (FTP == null)
                FTP = new WebMethodes(ip, "", "", this, "\\Html_61850\\Tmp\\");
            Tag = "load";
            dd = new MethodDelegateRefresh(SvPanel.Refresh);
            StatForm = new Statistics();
            LoadStartOptions();
        }


        #endregion Constructors

        #region Methods

        /// <summary>
        /// Shows the about box with the program description and SystemMethodes.ProgVersion.
        /// </summary>
        private void помощьToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MessageBox.Show("Программа осциллографирования SV потоков токов, напряжений и GOOSE файлов замыкания контактов,версия программы: "
            + SystemMethodes.ProgVersion, "О программе");
        }

        /// <summary>
        /// Creates the FTP client only once; later calls with a different address are ignored while
        /// FTP is already set.
        /// </summary>
        public void SetIp(string ip)
        {
            if (FTP == null)
                FTP = new WebMethodes(ip, "", "", this, "\\Html_61850\\Tmp\\");
        }

        /// <summary>
        /// Each object is created only if it is still null, so repeated calls keep the existing
        /// instances. GlobalData is then filled with references to the shared objects so that other
        /// components can reach them through gd.
        /// </summary>
        private void CreateObjects()
        {
            if (PotokOb == null)
                PotokOb = new Potok();
            if (SpectrOb == null)
                SpectrOb = new Spectr();
            if (Gosc == null)
                Gosc = new GraphikaOsc();
            if (GZ == null)
                GZ = new GraphikaZones();
            if (gd == null)
            {
                gd = new GlobalData();
            }
            if (sf == null)
            {
                sf = new SpectrForm(gd);
            }

            // Синтезируем всезнающий объект
            gd.GZ = GZ;
            gd.SpectrOb = SpectrOb;
            gd.SF = sf;
            // Unlike the objects above, GI is created on every call and replaces any earlier
            // instance in both this field and gd.GI.
            GI = new GraphicsInterface();
            gd.GI = GI;
        }


        /// <summary>
        /// When called from a worker thread, it posts the change to the UI thread through
        /// changevisob, which targets ChangeVis, and returns at once, so the visibility changes
        /// later and asynchronously. On the UI thread it sets Visible directly. Any object that is
        /// not one of the two scrollbar types is ignored.
        /// </summary>
        private void ChangeScrollVis(bool val, Object ob)
        {
            if (ob is VScrollBar)
            {
                if (vScroll.InvokeRequired)
                {
                    vScroll.BeginInvoke(changevisob, new Object[] { val, ob });
                    return;
                }
                vScroll.Visible = val;
            }
            if (ob is HScrollBar)
            {
                if (hScroll.InvokeRequired)
                {
                    hScroll.BeginInvoke(changevisob, new Object[] { val, ob });
                    return;
                }
                hScroll.Visible = val;
            }
        }
        /// <summary>
        /// <para>Метод делегат для изменения видимости скроллов. Без этого метода была бы технологически</para>
        /// <para>невозможно менять видимость из других потоков. Используется делегат changevisob</para>
        /// </summary>
        /// <param name="val">Видимость</param>
        /// <param name="ob">Скролл</param>
        private void ChangeVis(bool val, Object ob)
        {
            // Performs no thread check, so it must only run on the UI thread, which is how
            // changevisob invokes it.
            if (ob is VScrollBar)
            {
                vScroll.Visible = val;
            }
            if (ob is HScrollBar)
            {
                hScroll.Visible = val;
            }
        }
        /// <summary>
        /// <para>Основной метод изменённого интерфейса программы.</para>
        /// <para>Инициализирует панель для Группбоксов.</para>
        /// <para>Также этот метод, вызываемый в конструкторе компонента, производит начальную инициализацию</para>
        /// <para>всех объектов, необходимых для отрисовки контентом регионов и окна программы.</para>
        /// <para>Это - место, где ведётся вычисление начальных размеров сеток.</para>
        /// </summary>
        private void LoadStartOptions()
        {
            //Создаём объекты панелей и свойства для основных контролов
            GZ.panel = SvPanel;
            // gd.Form1 is assigned before VektorDiagrammForm receives gd, so the diagram form gets
            // a GlobalData that already refers to this control.
            gd.Form1 = this;
            gd.VDf = new VektorDiagrammForm(gd);
            pl.Clear();
            // pl.Last() is the Param just added, so the list ends up with two entries named RMS
            // and Spctr, in that order.
            pl.Add(new GraphicsInterface.Param()); pl.Last().Name = "RMS";
            pl.Add(new GraphicsInterface.Param()); pl.Last().Name = "Spctr";
            ssf = new SignalsSettings(this);
            // A static setting, so the value of 80 applies to every user of AlgorithmMethodes, not
            // just this instance.
            AlgorithmMethodes.PointsToCalcCount = 80;
            refreshob = new RefreshPanel(SvPanel.Refresh);
            changevisob = new ChangeBool(ChangeVis);
            refreshinterob = new RefreshPanel(PotokInterfacePanel.Refresh);
            refreshinterob1 = new RefreshPanel(ContactsPanel.Refresh);
            GbPotoksList = new List<GroupBox>();
            SignalSetka = new Setka();
            SignalSetka.hscroll = hScroll;
            SignalSetka.panel = SvPanel;
            SignalSetka.rect = SvPanel.ClientRectangle;
            // Integer division is done before the conversion to float, so a 801×401 panel gives a
            // centre of (400, 200).
            SignalSetka.PixelCentr = new PointF(SvPanel.Width / 2, SvPanel.Height / 2);
            SignalSetka.GuidsList = SignalsPartnersGuids;
            if (PotoksList == null)
                PotoksList = new List<Potok.StructurePotok>();
            ContactSetka = new Setka();
            ContactSetka.hscroll = hScroll;
            // The region list is reset to a single region that covers the whole SvPanel display
            // rectangle.
            RegionsList.Clear();
            RegionsList.Add(new SetkaRegion(this));
            RegionsList[0].PixelRectangleInPanel = SvPanel.DisplayRectangle;
            // MarksList and panel are static members of Markers, so creating a second control
            // replaces the marker list and panel that the first one was using.
            Markers.MarksList = new List<Markers.Marker>();
            Markers.panel = SvPanel;

            // CalcSize runs last, after the grids, the region and the markers have been bound to
            // the panel.
            CalcSize();
        }

        public void fMainForm_Load(object sender, EventArgs e)
        {
            // Sets up the regions and then calls the equality-button handler directly with null
            // sender and event arguments.
            SetNRegions(true, true, false);
            ravno_Click(null, null);
        }

        #endregion Methods



        /// <summary>
        /// Maps an index to a phase letter by i % 4: 0→a, 1→b, 2→c, 3→n, so 6 gives "c". In C# a
        /// negative i gives a negative remainder, for example -1 % 4 = -1, which falls to the
        /// default case and returns "n".
        /// </summary>
        private string ConvertIntToChar(int i)
        {
            switch (i % 4)
            {
                case 0:
                    return "a";
                case 1:
                    return "b";
                case 2:
                    return "c";
                case 3:
                    return "n";
                default:
                    return "n";
            }
        }
        /// <summary>
        /// Метод создания виртуальных потоков токов и напряжений из имеющихся и работы с ними
        /// </summary>
        private void AddVizualPotokByDataPotok(Potok.StructurePotok SL)
        {
            // The loop does not stop at the first match, so if names repeat, the last matching
            // entry is selected.
            int SelectedIndex = -1;
            for (int gg = 0; gg < ListVizualPotok.Count; gg++)
                if (ListVizualPotok[gg].PotokName == SL.PotokName)
                    SelectedIndex = gg;
            bool NeedToRebuildColors = false;
            // A stream seen for the first time gets a new entry and always has its colors
            // assigned.
            if (SelectedIndex == -1)
            {
                ListVizualPotok.Add(new InterfacePotok());
                SelectedIndex = ListVizualPotok.Count - 1;
                NeedToRebuildColors = true;
            }
            else
            {
                if (ListVizualPotok[SelectedIndex].ListColorsSignals.Count != SL.Signals.Count)
                    NeedToRebuildColors = true;
            }
            // The name and color lists are replaced with new lists sized to the signal count,
            // filled with null strings and default colors. CheckStateSignals only ever grows. For
            // example, with 16 signals and 12 flags, 4 true flags are appended; with 8 signals and
            // 12 flags, LocalDiff is clamped to 0 and the 12 flags are kept.
            if (ListVizualPotok[SelectedIndex].ListNamesSignals.Count != SL.Signals.Count || NeedToRebuildColors)
            {
                ListVizualPotok[SelectedIndex].ListNamesSignals = new string[SL.Signals.Count].ToList();
                ListVizualPotok[SelectedIndex].ListColorsSignals = new Color[SL.Signals.Count].ToList();

                int LocalDiff = SL.Signals.Count - ListVizualPotok[SelectedIndex].CheckStateSignals.Count;
                if (LocalDiff < 0) LocalDiff = 0;
                bool[] ArrOfTrues = new bool[LocalDiff];
                for (int yy = 0; yy < ArrOfTrues.Length; yy++)
                    ArrOfTrues[yy] = true;
                ListVizualPotok[SelectedIndex].CheckStateSignals.AddRange(ArrOfTrues);
            }
            ListVizualPotok[SelectedIndex].PotokName = SL.PotokName;
            // Later if statements override earlier ones. Indices 0–3 become Ia, Ib, Ic, In; 4–7
            // become Ua…Un; 8–11 become Ia_d…In_d; 12 and above become U?_d. For example, 13 gives
            // "Ub_d" and 16 gives "Ua_d".
            for (int i = 0; i < SL.Signals.Count; i++)
            {
                String name = "";
                if (i < 4)
                    name = "I" + ConvertIntToChar(i);
                if (i >= 4)
                    name = "U" + ConvertIntToChar(i);
                if (i >= 8)
                    name = "I" + ConvertIntToChar(i) + "_d";
                if (i >= 12)
                    name = "U" + ConvertIntToChar(i) + "_d";
                ListVizualPotok[SelectedIndex].ListNamesSignals[i] = name;
                Color colToSet;

                // The colors repeat every four signals: phase a is yellow, b green, red for c and
                // gray for n. The Ivory branch is reached only for a negative i, and the loop
                // index starts at 0.
                if ((i % 8) == 0)
                    colToSet = Color.Yellow;
                else if ((i % 8) == 1)
                    colToSet = Color.Green;
                else if ((i % 8) == 2)
                    colToSet = Color.Red;
                else if ((i % 8) == 3)
                    colToSet = Color.Gray;

                else if ((i % 8) == 4)
                    colToSet = Color.Yellow;
                else if ((i % 8) == 5)
                    colToSet = Color.Green;
                else if ((i % 8) == 6)
                    colToSet = Color.Red;
                else if ((i % 8) == 7)
                    colToSet = Color.Gray;
                else
                    colToSet = Color.Ivory;

                try
                {


                    // Colors are written to both the signal and the interface entry only when a
                    // rebuild was required; otherwise the existing colors are kept.
                    if (NeedToRebuildColors)
                    {
                        SL.Signals[i].color = colToSet;
                        ListVizualPotok[SelectedIndex].ListColorsSignals[i] = colToSet;
                    }
                }
                catch (Exception ee)
                {
                    // A failure on one signal is logged to gd.ErrorsLog, and the loop goes on to
                    // the next signal.
                    gd.ErrorsLog.Add(ee.ToString());
                }
            }
        }

        /// <summary>
        /// Метод для обработки потоков локально, когда все данные переданы вместе с файлом в файловую систему
        /// </summary>
        private void TempFillPoints(string file, GlobalData gd)
        {

            Potok.ReadOneThreadPoints(file, OscilType, this, null, false);
            File.Delete(file);

        }

        #region Ftp

        /// <summary>
        /// The value 255 means that no reload is wanted. Any other index is widened to Int32 and
        /// passed to AsReadFileFromFtp on a thread-pool thread through the delegate's BeginInvoke,
        /// so this method returns without waiting for the download.
        /// </summary>
        public void ReloadFile(byte index)
        {
            if (index != 255)
            {
                MethodDelegate d = new MethodDelegate(this.AsReadFileFromFtp);
                d.BeginInvoke(index, null, null);
            }
        }
        /// <summary>
        /// Функция асинхронного чтения файла из тцп порта
        /// </summary>
        /// <param name="ind"></param>
        public void AsReadFileFromFtp(Int32 ind)
        {
            // Before starting a new download, it cancels each transfer that has a web client, was
            // started more than one second ago and is not yet marked received. For example, a
            // transfer started 1.5 s ago with Recieved false is cancelled.
            for (int i = 0; i < PotoksList.Count; i++)
            {
                if (PotoksList[i].Wc != null)
                {
                    TimeSpan d = new TimeSpan(DateTime.Now.Ticks - PotoksList[i].TimeStart.Ticks);
                    if (d.TotalSeconds > 1)
                        if (!PotoksList[i].Recieved)
                            PotoksList[i].Wc.CancelAsync();
                }
            }
            Potok.StructurePotok p = new Potok.StructurePotok();
            p.TimeStart = DateTime.Now;
            // Stream names are 1-based: index 0 becomes the stream prefix plus "1". The prefix
            // depends on whether OscilType is the oscillograph type. An index of 254 leaves
            // PotokName at its default.
            if (ind < 254)
            {
                if (OscilType == type.oscillograph)
                    p.PotokName = @files.svstream + (ind + 1).ToString();
                else
                    p.PotokName = @files.svrgstream + (ind + 1).ToString();
            }
            // The descriptor is registered in PotoksList before the download starts. The download
            // depends on FTP having been created by the address constructor or by SetIp.
            Potok.AddRefreshPotok(p, PotoksList);

            FTP.DownloadFileFromFtp(p.PotokName);

        }



        #endregion Ftp

        /// <summary>
        /// If the worker is already running, the request is dropped rather than queued; the running
        /// pass is expected to draw the current state.
        /// </summary>
        public void RefreshDrawInterfacePanel()
        {
            if (!backgroundWorker4InterPanel.IsBusy)
                backgroundWorker4InterPanel.RunWorkerAsync();
        }
        /// <summary>
        /// The same drop-if-busy rule applies to the contacts panel worker.
        /// </summary>
        public void RefreshDrawInterfaceContactsPanel()
        {
            if (!backgroundWorker4InterContPanel.IsBusy)
                backgroundWorker4InterContPanel.RunWorkerAsync();
        }

        /// <summary>
        /// Safe to call from any thread: off the UI thread it posts SvPanel.Refresh through
        /// refreshob and returns without waiting.
        /// </summary>
        public void RefreshDrawPanel()
        {
            if (SvPanel.InvokeRequired)
            {
                SvPanel.BeginInvoke(refreshob);
                return;
            }
            SvPanel.Refresh();
        }

        private void SvPanel_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                // Every drawing object receives the same Graphics, which is valid only for the
                // duration of this paint event.
                Banks.CurrentGraphics = e.Graphics;
                Markers.CurrentGraphics = e.Graphics;
                Gosc.CurrentGraphics = e.Graphics;
                GZ.CurrentGraphics = e.Graphics;
                SpectrOb.CurrentGraphics = e.Graphics;
                // GZ gets a new list built from the current regions, so later adding or removing
                // regions in RegionsList does not change the list GZ draws from during this pass.
                GZ.RegionsList = RegionsList.ToList();
                MainDrawMethode(e.Graphics);
            }
            catch (Exception ee)
            {
                // Paint exceptions are logged instead of propagating, so a drawing failure does
                // not take down the control.
                gd.ErrorsLog.Add(ee.ToString());
            }
        }
        /// <summary>
        /// Метод создания пользовательских потоков, отображаемых интерфейсом.
        /// </summary>
        /// <param name="CurrentPotokIndexToAdd">Индекс потока</param>
        /// <param name="pType">Тип потока</param>
        public void CreateVizualPanelFromDrawData(int CurrentPotokIndexToAdd, Potok.StructurePotok.PotokType pType = Potok.StructurePotok.PotokType.signal)
        {
            // Only an empty PotoksList is guarded against; CurrentPotokIndexToAdd must be a valid
            // index in both PotoksList and ListVizualPotok.
            if (PotoksList.Count > 0)
            {
                // A stream with no name is named "bank".
                if (PotoksList[CurrentPotokIndexToAdd].PotokName == "" || PotoksList[CurrentPotokIndexToAdd].PotokName == null)
                    PotoksList[CurrentPotokIndexToAdd].PotokName = "bank";
                // The stream is marked received, given the requested type and emptied of signals
                // before being rebuilt from the plotted series.
                PotoksList[CurrentPotokIndexToAdd].Recieved = true;
                PotoksList[CurrentPotokIndexToAdd].PotokusTypus = pType;
                PotoksList[CurrentPotokIndexToAdd].Signals = new List<Potok.StructurePotok.Signal>();
                // A fixed step of 0.00025 is set, which is 4000 steps per unit of time.
                PotoksList[CurrentPotokIndexToAdd].DeltaTime = 0.00025F;

                List<string> nms = new List<string>();
                // Each series in GZ.StructOb.SignalsSeriesList whose PotokId equals this index
                // becomes one signal, keeping its points, name, color, visibility and display
                // option, in series order.
                for (int i = 0; i < GZ.StructOb.SignalsSeriesList.Count; i++)
                {
                    if (GZ.StructOb.SignalsSeriesList[i].PotokId == CurrentPotokIndexToAdd)
                    {
                        PotoksList[CurrentPotokIndexToAdd].Signals.Add(new Potok.StructurePotok.Signal(Potok.StructurePotok.Signal.type.signal));
                        // The constructor always receives the signal type, and this line then
                        // switches it to contact when the stream type is contact.
                        PotoksList[CurrentPotokIndexToAdd].Signals.Last().SignalType = pType == Potok.StructurePotok.PotokType.contact ? Potok.StructurePotok.Signal.type.contact : Potok.StructurePotok.Signal.type.signal;
                        PotoksList[CurrentPotokIndexToAdd].Signals.Last().RealPoints = GZ.StructOb.SignalsSeriesList[i].AlRealPoints;
                        PotoksList[CurrentPotokIndexToAdd].Signals.Last().signalname = GZ.StructOb.SignalsSeriesList[i].name;
                        nms.Add(GZ.StructOb.SignalsSeriesList[i].name);
                        PotoksList[CurrentPotokIndexToAdd].Signals.Last().color = GZ.StructOb.SignalsSeriesList[i].cvet;
                        PotoksList[CurrentPotokIndexToAdd].Signals.Last().visible = GZ.StructOb.SignalsSeriesList[i].visible;
                        PotoksList[CurrentPotokIndexToAdd].Signals.Last().OptToShow = GZ.StructOb.SignalsSeriesList[i].OptToShow;
                    }
                }

                // The check flags, names and colors are rebuilt in signal order, so the three
                // interface lists stay parallel with Signals. The check flags mirror each signal's
                // visible flag.
                ListVizualPotok[CurrentPotokIndexToAdd].CheckStateSignals = new bool[nms.Count].ToList();
                ListVizualPotok[CurrentPotokIndexToAdd].ListNamesSignals.Clear();
                ListVizualPotok[CurrentPotokIndexToAdd].ListColorsSignals.Clear();
                for (int i = 0; i < PotoksList[CurrentPotokIndexToAdd].Signals.Count; i++)
                {
                    ListVizualPotok[CurrentPotokIndexToAdd].CheckStateSignals[i] = PotoksList[CurrentPotokIndexToAdd].Signals[i].visible;
                    ListVizualPotok[CurrentPotokIndexToAdd].ListNamesSignals.Add(PotoksList[CurrentPotokIndexToAdd].Signals[i].signalname);
                    Color c = PotoksList[CurrentPotokIndexToAdd].Signals[i].color;
                    ListVizualPotok[CurrentPotokIndexToAdd].ListColorsSignals.Add(c);
                }



            }
        }
    }
}
