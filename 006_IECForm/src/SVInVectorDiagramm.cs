/*
 * Shows live sampled-value streams in a window: a grid with four columns per stream and a vector
 * diagram under each stream's columns. The constructor takes the stream list, fills the grid text
 * and starts a two-second timer. OnLoad sizes the grid and form and only then creates the
 * diagrams, because their positions come from measured cell sizes. SetNewSvData, callable from any
 * thread, finds a stream by destination MAC and runs RefreshControlValues on the UI thread, which
 * fills the grid and that stream's signal array. The timer and the refresh share m_arrStreamExist,
 * so a stream turns red when no data arrives.
 */
#region

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

#endregion

namespace IECForm
{
    public class SVInVectorDiagramm : Form
    {
        #region Fields

        /// <summary>
        /// Win32 message that turns a window's repainting off (wParam false) or back on (true);
        /// used around bulk grid updates.
        /// </summary>
        private const int WM_SETREDRAW = 0x0b;
        private byte[] arrData;

        /// <summary>
        /// Streams in display order; a stream's index here picks its column block (index*4), its
        /// diagram and its signal array.
        /// </summary>
        private List<SvIn> _SvList;

        /// <summary>
        /// Per-stream flag: set from the first data byte on each refresh and cleared on every timer
        /// tick; a tick that finds it already false shows the stream as missing.
        /// </summary>
        private bool[] m_arrStreamExist;
        /// <summary>
        /// Scale factors copied from the stream being refreshed, KI for currents and KU for
        /// voltages; they hold the values of the last refreshed stream only.
        /// </summary>
        private decimal m_dKI;
        private decimal m_dKU;
        /// <summary>
        /// Template for one stream's four-column block: grid cell (i, j) gets сellsText[i, j%4], so
        /// every stream repeats it. Rows 3 to 10 follow the eight channels, currents first,
        /// matching signal indexes 0 to 7.
        /// </summary>
        private string[,] сellsText ={
                                          {"SvId", "", "Выб./пер.", ""}, // 0 строка
                                          {"MAC", "", "Синхрон.", ""}, // 1 строка
                                          {"сигнал", "первичные/вторичные", "фаза, °", "частота, Гц"}, // 2 строка
                                          {"Ia, А", "", "", ""}, // 3 строка
                                          {"Ib, А", "", "", ""}, // 4 строка
                                          {"Ic, А", "", "", ""}, // 5 строка
                                          {"In, А", "", "", ""}, // 6 строка
                                          {"Ua, В", "", "", ""}, // 7 строка
                                          {"Ub, В", "", "", ""}, // 8 строка
                                          {"Uc, В", "", "", ""}, // 9 строка
                                          {"Un, В", "", "", ""}, // 10 строка 
                                      };

        //Стили таблиц
        private DataGridViewCellStyle dataGridViewHeaderStyle;

        //массив сигналов по Svin
        private VektorDiagramm.VektDiagramm.Signal[][] arrSignals;

        //диаграммы
        private VektorDiagramm.VektDiagramm[] arrVectorDiagramms;

        /// <summary>
        /// The numeric value is stored into Signal.type, so Voltage is 0 and Current is 1.
        /// </summary>
        private enum VetcTypes
        {
            Voltage = 0,
            Current = 1,
        }
        #endregion

        #region Variables

        private System.ComponentModel.IContainer components = null;
        private Timer timer1;
        private DataGridView dataGridView1;

        #endregion

        #region Import

        /// <summary>
        /// Declared with a bool wParam so WM_SETREDRAW can be passed false or true directly.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        public static extern int SendMessage(IntPtr hWnd,
            int wMsg, bool wParam, int lParam);

        /// <summary>
        /// Reading Handle creates the window handle if it does not exist yet; every call must be
        /// paired with ResumeDrawing, or the window stays unpainted.
        /// </summary>
        public static void SuspendDrawing(Control parent)
        {
            SendMessage(parent.Handle, WM_SETREDRAW,
                false, 0);
        }

        public static void ResumeDrawing(Control parent)
        {
            SendMessage(parent.Handle, WM_SETREDRAW,
                true, 0);
            // Re-enabling redraw does not repaint what changed meanwhile, so Refresh forces a full
            // repaint.
            parent.Refresh();
        }
        #endregion

        #region Properties

        /// <summary>
        /// Static, so it is shared by every instance: the constructor sets it and OnFormClosed
        /// clears it.
        /// </summary>
        private static bool isFormExist;
        public static bool IsFormExist
        {
            get { return isFormExist; }
            set { isFormExist = value; }
        }

        #endregion

        #region Methods.Init

        #region AddSVTable

        //добавление данных по MAC и Id в таблицу при создании формы на основе файла конфигурации
        private void AddSVTable(SvIn val,byte num)
        {
            // Column num*4+1 is the value cell beside the SvId and MAC labels; for example, stream
            // 2 writes to column 9.
            dataGridView1.Rows[0].Cells[num*4+1].Value = val.m_strId;
            dataGridView1.Rows[1].Cells[num*4+1].Value = val.m_strDstMac;
        }

        #endregion

        #region InitTable

        //Длина всей таблицы
        private int TableWidth
        {
            get
            {
                // Sums the widths of row 0's cells, which is the width of all columns; any
                // exception, such as a grid with no rows, yields 0.
                var width = 0;
                try
                {
                    for (var i = 0; i < dataGridView1.ColumnCount; i++)
                        width += dataGridView1.Rows[0].Cells[i].Size.Width;
                    return width;
                }
                catch {return 0; }
            }
        }
        //Высота всей таблицы
        private int TableHeight
        {
            get
            {
                // Sums row heights only; column headers are hidden by InitTable, so they add
                // nothing.
                var height = 0;
                try
                {
                    for (var i = 0; i < dataGridView1.RowCount; i++)
                        height += dataGridView1.Rows[i].Height;
                    return height;
                }
                catch {return 0; }
            }
        }

        //Х координата для конкретного потока
        private int getTableX(int num)
        {
            // Left edge of stream num's block: the sum of the first num*4 column widths, so stream
            // 1 adds columns 0 to 3.
            var x = 0;
            try
            {
                for (var i = 0; i < num*4; i++)
                    x += dataGridView1.Rows[0].Cells[i].Size.Width;
                return x;
            }
            catch {return 0; }
        }

        //Заполняем таблицу данными
        private void InitTable()
        {
            // dataGridViewHeaderStyle
            dataGridViewHeaderStyle = new DataGridViewCellStyle();
            dataGridViewHeaderStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewHeaderStyle.BackColor = Color.FromArgb(232, 240, 251);
            dataGridViewHeaderStyle.Font = new Font("Courier New", 8F, FontStyle.Bold | FontStyle.Italic | FontStyle.Underline,
                GraphicsUnit.Point, 204);
            dataGridViewHeaderStyle.ForeColor = SystemColors.ControlText;
            dataGridViewHeaderStyle.SelectionBackColor = SystemColors.Highlight;
            dataGridViewHeaderStyle.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewHeaderStyle.WrapMode = DataGridViewTriState.False;
            var dataGridViewCellStyle1 = new DataGridViewCellStyle();
            dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = Color.FromArgb(232, 240, 251);
            dataGridViewCellStyle1.Font = new Font("Courier New", 8F, FontStyle.Regular, GraphicsUnit.Point,
                204);
            dataGridViewCellStyle1.ForeColor = SystemColors.ControlText;
            dataGridViewCellStyle1.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = DataGridViewTriState.False;
            dataGridView1.DefaultCellStyle = dataGridViewCellStyle1;
            // Four columns per stream.
            dataGridView1.ColumnCount = _SvList.Count*4;
            // One grid row per template row, 11 in all.
            dataGridView1.RowCount = сellsText.GetLength(0);
            dataGridView1.ColumnHeadersVisible = false;
            dataGridView1.RowHeadersVisible = false;
            dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            for (var i = 0; i < dataGridView1.RowCount; i++)
            {
                // j%4 repeats the template across streams, so stream 1's columns 4 to 7 get the
                // same labels as columns 0 to 3.
                for (var j = 0; j < dataGridView1.ColumnCount; j++) dataGridView1.Rows[i].Cells[j].Value = сellsText[i, j%4];
            }
            // Runs after the template fill, putting each stream's Id and MAC into the empty value
            // cells of rows 0 and 1.
            for (byte i = 0; i < _SvList.Count;i++)
                AddSVTable(_SvList[i],i);
        }

        #endregion

        #region InitVectorDiagramms

        /// <summary>
        /// Takes the signal by ref, so the assignments land on the caller's storage, such as the
        /// array element in InitVectorDiagramms.
        /// </summary>
        private void SetVectorParameters(ref VektorDiagramm.VektDiagramm.Signal sg,string name, VetcTypes type,int width,Color col)
        {
                    sg.name = name;
                    sg.type = (int)type;
                    sg.strelka_width = width;
                    sg.color = col;
        }

        /// <summary>
        /// Signal indexes 0 to 3 are currents and 4 to 7 are voltages, matching grid rows 3 to 10.
        /// </summary>
        private VetcTypes GetVectorType(int index)
        {
            return index < 4 ? VetcTypes.Current : VetcTypes.Voltage;
        }

        private string VectorTypeName(VetcTypes type)
        {
            return type == VetcTypes.Voltage ? "U" : "I";
        }

        /// <summary>
        /// Maps 0 to 7 onto phase 0 to 3 within its group; for example, 5 gives 1 (Ub).
        /// </summary>
        private int PhaseIndex(int index)
        {
            return index < 4 ? index : index-4;
        }

        private string PhaseName(int index)
        {
            switch (index)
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
                    return "";
            }
        }

        /// <summary>
        /// For example, Current with phase 3 gives "In".
        /// </summary>
        private string GetVectorName(VetcTypes type,int phase)
        {
            return VectorTypeName(type) + PhaseName(phase);
        }

        /// <summary>
        /// Voltage arrows get width 2, current arrows width 1.
        /// </summary>
        private int GetVectorWidth(VetcTypes type)
        {
            return type == VetcTypes.Current ? 1 : 2;
        }

        /// <summary>
        /// Indexes outside 0 to 3 fall back to white.
        /// </summary>
        private Color GetVectorColor(int phaseIndex)
        {
            switch (phaseIndex)
            {
                case 0:
                    return Color.Yellow;//a
                case 1:
                    return  Color.Green;//b
                case 2:
                    return  Color.Red;//c
                case 3:
                    return  Color.Black;//n
                default:
                    return  Color.White;
            }
        }

        /// <summary>
        /// Fills the array the constructor allocated and must run after the grid is laid out. Each
        /// diagram sits under its stream's columns at x = getTableX(i)+1, 5 pixels below the table,
        /// as a square of side TableWidth/streamCount - 2. For example, two streams over a
        /// 600-pixel table give 298-pixel squares.
        /// </summary>
        private void InitVectorDiagramms()
        {
            arrSignals = new VektorDiagramm.VektDiagramm.Signal[_SvList.Count()][];
            //инициализируем график для каждого потока
            for (var i = 0; i < _SvList.Count(); i++)
            {
                //инициализируем вектор диаграмму
                arrVectorDiagramms[i] = new VektorDiagramm.VektDiagramm();
                arrVectorDiagramms[i].Location = new Point(getTableX(i) + 1, TableHeight + 5);
                arrVectorDiagramms[i].Size = new Size(TableWidth/_SvList.Count() - 2, TableWidth/_SvList.Count() - 2);
                Controls.Add(arrVectorDiagramms[i]);
                // Eight signals per stream, one for each of grid rows 3 to 10, in the order
                // RefreshControlValues writes Ampld and Phase.
                arrSignals[i]  = new VektorDiagramm.VektDiagramm.Signal[8];
                //инициализируем все вектора для вектро диаграммы
                for (var j = 0; j < 8; j++)
                {
                    arrSignals[i][j] = new VektorDiagramm.VektDiagramm.Signal();
                    var type = GetVectorType(j);
                    var phaseIndex = PhaseIndex(j);
                    SetVectorParameters(ref arrSignals[i][j], GetVectorName(type, phaseIndex), type, GetVectorWidth(type),GetVectorColor(phaseIndex));
            }
                // Later updates change elements of this same array and call LoadSignals again.
                arrVectorDiagramms[i].LoadSignals(arrSignals[i]);
            }
        }

        #endregion

        #region Init

        /// <summary>
        /// Order matters here. The flags start true, so the first timer tick does not mark any
        /// stream missing. InitTable needs the grid that InitializeComponent creates. The diagrams
        /// are created later, in OnLoad.
        /// </summary>
        public SVInVectorDiagramm(List<SvIn> val)
        {
            _SvList = val;
            m_arrStreamExist = new bool[_SvList.Count()];
            arrVectorDiagramms = new VektorDiagramm.VektDiagramm[_SvList.Count()];
            for (Int32 j = 0; j < _SvList.Count(); j++)
                m_arrStreamExist[j] = true;
            InitializeComponent();
            InitTable();
            timer1.Start();
            IsFormExist = true;
        }

        #endregion

        #endregion

        #region Methods.OTHERS

        //функция для запрещения получения отрицательных значений после вычитания константы
        private byte ByteBetween0_255(byte value, Int32 nStep)
        {
            try
            {
                // The sum is an int, so a negative step darkens and a positive one lightens,
                // clamped to 0 to 255. For example, 230 + 40 gives 255, and 10 - 20 gives 0.
                var buf = value + nStep;
                if (buf < 0) return 0;
                if (buf > 255) return 255;
                return (byte)buf;
            }
            catch { return 0; }
        }

        //Устанавливаем цвет заголовка потока 
        private void SetStreamHeaderColor(int Num, Color HeadColor, Int32 byChangeStep = 40)
        {
            try
            {
                // Rows 0 and 1 are the stream header. Within its four columns, even offsets
                // (labels) get the given colour and odd offsets (values) a shade lightened by
                // byChangeStep; for example, Red (255,0,0) becomes (255,40,40).
                for (var i = 0; i < 2; i++)
                {
                    for (var j = 0; j < 4; j++)
                    {
                        var CurColor = (j%2 == 0)
                            ? HeadColor
                            : Color.FromArgb(ByteBetween0_255(HeadColor.R, byChangeStep),
                                ByteBetween0_255(HeadColor.G, byChangeStep), ByteBetween0_255(HeadColor.B, byChangeStep));
                        dataGridView1.Rows[i].Cells[Num*4 + j].Style.BackColor = CurColor;
                    }
                }
            }
            catch { }
        }

        //если не пришел поток для определенного svId то все выделяем красным
        private void StreamNotExist(int Num)
        {
            try
            {
                // The cell colour marks the stream as already missing, so repeated ticks skip the
                // rewrite until a refresh recolours the header.
                if (dataGridView1.Rows[0].Cells[Num*4].Style.BackColor == Color.Red) return;
                SetStreamHeaderColor(Num, Color.Red);
                dataGridView1.Rows[0].Cells[Num*4 + 3].Value = "--";
                dataGridView1.Rows[1].Cells[Num*4 + 3].Value = "--";
                // Rows 3 to 10 map to signals 0 to 7; zeroing amplitude and phase collapses every
                // arrow on the diagram.
                for (var i = 3; i < 11; i++)
                {
                    dataGridView1.Rows[i].Cells[Num*4 + 1].Value = "--";
                    dataGridView1.Rows[i].Cells[Num*4 + 2].Value = "--";
                    dataGridView1.Rows[i].Cells[Num*4 + 3].Value = "--";
                    arrSignals[Num][i-3].Ampld = 0;
                    arrSignals[Num][i - 3].Phase = 0;
                }
                arrVectorDiagramms[Num].LoadSignals(arrSignals[Num]);

            }
            catch{}
        }

        /// <summary>
        /// Short label for the sync byte: 0 none, 1 local, 2 global; any other value is shown with
        /// its raw number.
        /// </summary>
        private string GetStrForSynch(byte synchType)
        {
            switch (synchType)
            {
                case 0:
                    return "отсут.";
                case 1:
                    return "лок.";
                case 2:
                    return "глоб.";
                default:
                    return "неиз.(" + synchType + ")";
            }
        }

        /// <summary>
        /// Tooltip text for the same codes; the raw value is appended for local, global and unknown
        /// codes.
        /// </summary>
        private string TitleForSynch(byte synchType)
        {
            var str = "Синхронизация по времени:\n";
            switch (synchType)
            {
                case 0:
                    return str + "отсутствует";
                case 1:
                    return str + "локальная(" + synchType + ")";
                case 2:
                    return str + "глобальная(" + synchType + ")";
                default:
                    return str + "неизвестна (" + synchType + ")";
            }
        }

        /// <summary>
        /// Adds 40 to each channel of the header colour. Local sync (1) then subtracts 20 from each
        /// channel; global sync (2) subtracts 20 from red and 40 from green and blue. Code 0
        /// ignores the header and returns Constants.NotAssociated, and other codes keep the +40
        /// colour. For example, header (100,150,50) becomes (140,190,90), then local gives
        /// (120,170,70) and global (120,150,50).
        /// </summary>
        private Color ColorForSynch(Color HeadColor, byte synchType)
        {
            //немного затемним цвет вектора(который является оранжевым(красным::Green(0)) либо зелененьким)
            var CurColor = Color.FromArgb(ByteBetween0_255(HeadColor.R, 40),
                ByteBetween0_255(HeadColor.G, 40), ByteBetween0_255(HeadColor.B, 40));

            switch (synchType)
            {
                case 0:
                    return Constants.NotAssociated;
                case 1:
                    return Color.FromArgb(ByteBetween0_255(CurColor.R, -20),
                        ByteBetween0_255(CurColor.G, -20), ByteBetween0_255(CurColor.B, -20));
                case 2:
                    return Color.FromArgb(ByteBetween0_255(CurColor.R, -20),
                        ByteBetween0_255(CurColor.G, -40), ByteBetween0_255(CurColor.B, -40));
                default:
                    return CurColor;
            }
        }

        //Обновляем значения на контроле
        private void RefreshControlValues(int svIndex, Tuple<float, float, float>[] svInData, Byte[] data)
        {
            try
            {
                SuspendDrawing(this);
                //Вектор базового напряжения(если такой присутствует, если отсутствует m_iBaseVector = 8)
                Int32 m_iBaseVector = _SvList[svIndex].m_iBaseVector <= 7 ? _SvList[svIndex].m_iBaseVector : -1;
                float fVector, fPhase, fFreqency;
                m_dKI = _SvList[svIndex].KI;
                m_dKU = _SvList[svIndex].KU;
                // First column of this stream's block.
                var num = svIndex*4;
                //проверим наличие потока
                m_arrStreamExist[svIndex] = BitConverter.ToBoolean(data, 0);
                if (m_arrStreamExist[svIndex] == false)
                {
                    StreamNotExist(svIndex);
                    // Redraw must be turned back on for this early return too, or the form stops
                    // painting.
                    ResumeDrawing(this);
                    return;
                }
                //если байт с dstMAC[5] = xx01 то поток выборочный =11  передающий = 00
                var HeadColor = (data[1] > 1) ? Color.OliveDrab : Constants.EnabledSignalColor;
                SetStreamHeaderColor(svIndex, HeadColor);
                dataGridView1.Rows[0].Cells[svIndex*4 + 3].Value = (data[1] > 1) ? 256 : 80;
                dataGridView1.Rows[1].Cells[svIndex*4 + 3].Value = GetStrForSynch(data[2]);
                dataGridView1.Rows[1].Cells[svIndex*4 + 3].ToolTipText = TitleForSynch(data[2]);
                // Overrides the lightened shade SetStreamHeaderColor gave this value cell with a
                // colour derived from the header colour just chosen.
                dataGridView1.Rows[1].Cells[svIndex*4 + 3].Style.BackColor = ColorForSynch(HeadColor, data[2]);
                //Если есть вектор базового напряжения то его цвет - зелененький(DarkGreen)
                if (m_iBaseVector >= 0)
                {
                    // Vector k's label sits in row k+3, column num.
                    dataGridView1.Rows[m_iBaseVector + 3].Cells[svIndex*4].Style.BackColor = Constants.EnabledSignalColor;
                    dataGridView1.Rows[m_iBaseVector + 3].Cells[svIndex*4].ToolTipText = "Базовый вектор";
                }
                var FormatString = "0.00";
                for (var j = 0; j < 8; j++)
                {
                    fVector = svInData[j].Item1;
                    // Amplitudes below 0.0001 count as zero, and the phase of such a vector is
                    // then forced to 0 too.
                    arrSignals[svIndex][j].Ampld = (fVector < 0.0001) ? 0f : fVector;
                    // fPhase first holds the scaled value: the amplitude times KI for currents (j
                    // < 4) or KU for voltages. For example, 5 with KI 200 shows "5.00/1000.00".
                    fPhase =
                        (j < 4)
                            ? System.Convert.ToSingle(fVector*(float) m_dKI)
                            : System.Convert.ToSingle(fVector*(float) m_dKU);
                    dataGridView1.Rows[j + 3].Cells[num + 1].Value = fVector.ToString(FormatString) + "/" +
                                                                     fPhase.ToString(FormatString);
                    // Item2 fills the phase column and Item3 the frequency column.
                    fPhase = svInData[j].Item2;
                    dataGridView1.Rows[j + 3].Cells[num + 2].Value = fPhase.ToString(FormatString);
                    //если амплитуда 0.0 то фаза = 0.0
                    arrSignals[svIndex][j].Phase = (arrSignals[svIndex][j].Ampld < 0.0001) ? 0f : fPhase;
                    fFreqency = svInData[j].Item3;
                    dataGridView1.Rows[j + 3].Cells[num + 3].Value = fFreqency.ToString(FormatString);
                }
                arrVectorDiagramms[svIndex].LoadSignals(arrSignals[svIndex]);
                ResumeDrawing(this);
            }
            catch { ResumeDrawing(this); }
        }

        /// <summary>
        /// Matches the destination MAC as an exact string, ignores unknown MACs and, if MACs
        /// repeat, updates only the first match. Invoke blocks the caller until the UI thread has
        /// finished the refresh.
        /// </summary>
        public void SetNewSvData(string svMAC, Tuple<float, float, float>[] svInData, byte[] data)
        {
            var sv = _SvList.FirstOrDefault(el => el.m_strDstMac == svMAC);

            if (sv == null) return;

            int svIndex = _SvList.IndexOf(sv);

            if (svIndex < 0) return;

            if (InvokeRequired) Invoke(new Action(() => RefreshControlValues(svIndex, svInData, data)));
            else RefreshControlValues(svIndex, svInData, data);
        }
        #endregion

        #region Handlers

        private void OnOK(object sender, EventArgs e)
        {
            Close();
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            //если пакет не приходит то сбрасываем
            try
            {
                // A flag still false here means no update with the presence byte set arrived since
                // the previous tick (2 s apart), so the stream is shown missing.
                for (var i = 0; i < _SvList.Count();i++)
                {
                    if (m_arrStreamExist[i] == true) m_arrStreamExist[i] = false;
                    else
                    {
                        StreamNotExist(i);
                    }
                }
                // Clears every flag again, so each stream must report within the next interval to
                // stay shown as present.
                for (var i = 0; i < _SvList.Count(); i++) m_arrStreamExist[i] = false; //для красивой отрисовки
            }
            catch { }
        }

        private void OnCotrolEnter(object sender, EventArgs e)
        {
            dataGridView1.Focus();
        }

        /// <summary>
        /// When the system command equals Constants.SC_CLOSE, the window is minimised and the
        /// message is not passed on, so that command never closes the form.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == Constants.WM_SYSCOMMAND)
            {
                /* The WParam value identifies what is occurring. */
                int wParam = m.WParam.ToInt32();

                /* Minimize instead of closing. */
                if (Constants.SC_CLOSE == wParam)
                {
                    WindowState = FormWindowState.Minimized;
                    return;
                }
            }
            /* Pass message to default handler. */
            base.WndProc(ref m);
        }

        private void OnFormClosed(object sender, FormClosedEventArgs e)
        {
            IsFormExist = false;
        }

        /// <summary>
        /// Fits the grid to its content plus 3 pixels and sizes the form for the grid plus a square
        /// diagram row of height TableWidth/streamCount. Diagrams are created only afterwards,
        /// because InitVectorDiagramms reads the final cell sizes.
        /// </summary>
        private void OnLoad(object sender, EventArgs e)
        {
            if (TableWidth != dataGridView1.Width || TableHeight != dataGridView1.Height)
            {
                dataGridView1.Size = new Size(TableWidth + 3,TableHeight + 3);
                Size = new Size(dataGridView1.Size.Width + 3 , TableHeight + TableWidth/_SvList.Count() + 35);
            }
            InitVectorDiagramms();
        }

        private void OnResize(object sender, EventArgs e)
        {
            for (var i = 0; i < _SvList.Count(); i++)
            {
                arrVectorDiagramms[i].Size = new Size(ClientSize.Height - TableHeight -2,ClientSize.Height - TableHeight - 2);
                arrVectorDiagramms[i].Invalidate();
            }           
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Designer generated code

        /// <summary>
        /// Требуемый метод для поддержки конструктора — не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            var dataGridViewCellStyle1 = new DataGridViewCellStyle();
            var dataGridViewCellStyle2 = new DataGridViewCellStyle();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(SVInVectorDiagramm));
            timer1 = new Timer(components);
            dataGridView1 = new DataGridView();
            ((System.ComponentModel.ISupportInitialize)(dataGridView1)).BeginInit();
            SuspendLayout();
            // timer1
            timer1.Interval = 2000;
            timer1.Tick += new EventHandler(timer1_Tick);
            // dataGridView1
            dataGridView1.AllowUserToAddRows = false;
            dataGridView1.AllowUserToDeleteRows = false;
            dataGridView1.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.Gainsboro;
            dataGridView1.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            dataGridView1.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.Silver;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = DataGridViewTriState.False;
            dataGridView1.DefaultCellStyle = dataGridViewCellStyle2;
            dataGridView1.EditMode = DataGridViewEditMode.EditProgrammatically;
            dataGridView1.Location = new Point(0, 0);
            dataGridView1.MultiSelect = false;
            dataGridView1.Name = "dataGridView1";
            dataGridView1.ReadOnly = true;
            dataGridView1.ScrollBars = ScrollBars.None;
            dataGridView1.Size = new Size(691, 191);
            dataGridView1.TabIndex = 48;
            // SVSteamForm
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(693, 260);
            Controls.Add(dataGridView1);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "SVSteamForm";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Входящие аналоговые значения";
            FormClosed += new FormClosedEventHandler(OnFormClosed);
            Load += new EventHandler(OnLoad);
            ((System.ComponentModel.ISupportInitialize)(dataGridView1)).EndInit();
            ResumeLayout(false);
        }
        #endregion
    }
}
