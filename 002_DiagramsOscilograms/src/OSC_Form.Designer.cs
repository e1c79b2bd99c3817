using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using VectorControl;

namespace DiagramsOscilograms
{
    public partial class OSC_Form : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Builds the control tree; Suspend/ResumeLayout brackets keep layout from running
        /// mid-setup.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.menuStrip1 = new MenuStrip();
            this.файлToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.загрузитьПоследнююКонфигурациюToolStripMenuItem =
                new System.Windows.Forms.ToolStripMenuItem();
            this.загрузитьКонфигурациюСигналовToolStripMenuItem =
                new System.Windows.Forms.ToolStripMenuItem();
            this.сохранитьКонфигурациюСигналовToolStripMenuItem =
                new System.Windows.Forms.ToolStripMenuItem();
            this.сохранитьКартинкуToolStripMenuItem =
                new System.Windows.Forms.ToolStripMenuItem();
            this.comtradeИмпортToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.comtradeExportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.выходToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.видToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.подсказкиToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.показатьToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.скрытьToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.настройкиToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.загрузитьGOOSEКонтактыToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.загрузитьSVФайлПотокаToolStripMenuItem =
                new System.Windows.Forms.ToolStripMenuItem();
            this.загрузитьXMLКонтактыToolStripMenuItem =
                new System.Windows.Forms.ToolStripMenuItem();
            this.времяВсегдаНулевоеToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.файлОшибокToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.банкToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.загрузитьБанкToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.сохранитьБанкToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.данныеТочекToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.вычислениеВремениToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.поМеткамToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.поШагуToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.шагToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.SvContainer = new System.Windows.Forms.SplitContainer();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.PotokInterfacePanel = new VectorControl.DbPanel();
            this.InterfaceMenuContext = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.сбросЦветовПоУмолчаниюToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.выбратьВсеКонтактыToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.убратьВыборВсехКонтактовToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.структураЦветовИОбозначенийToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.маркерXToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.маркерYToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.удалитьТекущийПотокToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.SignalsInterfaceScroll = new System.Windows.Forms.VScrollBar();
            this.ContactsPanel = new VectorControl.DbPanel();
            this.ContactsInterfaceScroll = new System.Windows.Forms.VScrollBar();
            this.panel1 = new System.Windows.Forms.Panel();
            this.ZoomMinusY = new System.Windows.Forms.Button();
            this.ravno = new System.Windows.Forms.Button();
            this.ZoomPlusY = new System.Windows.Forms.Button();
            this.SvPanel = new VectorControl.DbPanel();
            this.SvPanelContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.удалитьТекущийМаркерToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.добавитьОдиночныйМаркерYToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.добавитьОдинарныйМаркерToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.добавитьПаруМаркеровToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.очиститьПарныеМаркерыToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.очиститьОдиночныеМаркерыToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.очиститьВсеМаркерыToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.лупаToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.задатьФонToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.инвертироватьФонToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.оставитьТолькоГрафикToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.группироватьРазгруппироватьToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.данныеТочекToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.импортВКомтрейдToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.экспортИзКомтрейдToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.разнестиВсеСигналыToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.оптимизироватьОтображениеКонтактовToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.сохранитьДляПротоколаToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.убратьПодписиСигналовToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.AutoZoomPanel = new System.Windows.Forms.Panel();
            this.AutoZoomCheck = new System.Windows.Forms.CheckBox();
            this.button1 = new System.Windows.Forms.Button();
            this.ZoomMinusX = new System.Windows.Forms.Button();
            this.vScroll = new System.Windows.Forms.VScrollBar();
            this.ZoomPlusX = new System.Windows.Forms.Button();
            this.ZoomRavnoY = new System.Windows.Forms.Button();
            this.hScroll = new System.Windows.Forms.HScrollBar();
            this.ZoomRavnoX = new System.Windows.Forms.Button();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripButton11 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton10 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton8 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton7 = new System.Windows.Forms.ToolStripButton();
            this.VektorButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton5 = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.MarkerXCheckClick = new System.Windows.Forms.ToolStripButton();
            this.MarkerY = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.HorizPartnersMarkers = new System.Windows.Forms.ToolStripButton();
            this.VertMarkersPartners = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
            this.CounterTextBox = new System.Windows.Forms.ToolStripTextBox();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabel2 = new System.Windows.Forms.ToolStripLabel();
            this.SpectrAreaButton = new System.Windows.Forms.ToolStripButton();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.colorDialog1 = new System.Windows.Forms.ColorDialog();
            this.printDialog1 = new System.Windows.Forms.PrintDialog();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.saveFileDialog2 = new System.Windows.Forms.SaveFileDialog();
            this.backgroundWorker4Panel = new System.ComponentModel.BackgroundWorker();
            this.backgroundWorker4InterPanel = new System.ComponentModel.BackgroundWorker();
            this.backgroundWorker4InterContPanel = new System.ComponentModel.BackgroundWorker();
            this.menuStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.SvContainer)).BeginInit();
            this.SvContainer.Panel1.SuspendLayout();
            this.SvContainer.Panel2.SuspendLayout();
            this.SvContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.PotokInterfacePanel.SuspendLayout();
            this.InterfaceMenuContext.SuspendLayout();
            this.ContactsPanel.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SvPanel.SuspendLayout();
            this.SvPanelContextMenu.SuspendLayout();
            this.AutoZoomPanel.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.AutoSize = false;
            this.menuStrip1.BackColor = System.Drawing.Color.LightSteelBlue;
            this.menuStrip1.Font = new System.Drawing.Font("Segoe UI", 11F);
            this.menuStrip1.Items.AddRange(
                new System.Windows.Forms.ToolStripItem[]
                    {
                        this.файлToolStripMenuItem,
                        this.видToolStripMenuItem,
                        this.настройкиToolStripMenuItem, this.банкToolStripMenuItem,
                        this.данныеТочекToolStripMenuItem, this.вычислениеВремениToolStripMenuItem,
                        this.toolStripMenuItem1
                    });
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Padding = new System.Windows.Forms.Padding(4, 2, 0, 2);
            this.menuStrip1.Size = new System.Drawing.Size(821, 44);
            this.menuStrip1.TabIndex = 0;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // файлToolStripMenuItem
            // 
            this.файлToolStripMenuItem.DropDownItems.AddRange(
                new System.Windows.Forms.ToolStripItem[]
                    {
                        this.загрузитьПоследнююКонфигурациюToolStripMenuItem,
                        this.загрузитьКонфигурациюСигналовToolStripMenuItem,
                        this.сохранитьКонфигурациюСигналовToolStripMenuItem,
                        this.сохранитьКартинкуToolStripMenuItem, this.comtradeИмпортToolStripMenuItem,
                        this.comtradeExportToolStripMenuItem, this.выходToolStripMenuItem
                    });
            this.файлToolStripMenuItem.ForeColor = System.Drawing.SystemColors.ControlText;
            this.файлToolStripMenuItem.Name = "файлToolStripMenuItem";
            this.файлToolStripMenuItem.Size = new System.Drawing.Size(57, 40);
            this.файлToolStripMenuItem.Text = "Файл";
            // 
            // загрузитьПоследнююКонфигурациюToolStripMenuItem
            // 
            this.загрузитьПоследнююКонфигурациюToolStripMenuItem.BackColor = System.Drawing.SystemColors.Control;
            this.загрузитьПоследнююКонфигурациюToolStripMenuItem.Name = "загрузитьПоследнююКонфигурациюToolStripMenuItem";
            this.загрузитьПоследнююКонфигурациюToolStripMenuItem.Size = new System.Drawing.Size(340, 24);
            this.загрузитьПоследнююКонфигурациюToolStripMenuItem.Text = "Загрузить последнюю конфигурацию";
            this.загрузитьПоследнююКонфигурациюToolStripMenuItem.Click += new System.EventHandler(this.загрузитьПоследнююКонфигурациюToolStripMenuItem_Click);
            // 
            // загрузитьКонфигурациюСигналовToolStripMenuItem
            // 
            this.загрузитьКонфигурациюСигналовToolStripMenuItem.Name = "загрузитьКонфигурациюСигналовToolStripMenuItem";
            this.загрузитьКонфигурациюСигналовToolStripMenuItem.Size = new System.Drawing.Size(340, 24);
            this.загрузитьКонфигурациюСигналовToolStripMenuItem.Text = "Загрузить конфигурацию сигналов";
            this.загрузитьКонфигурациюСигналовToolStripMenuItem.Click += new System.EventHandler(this.загрузитьКонфигурациюСигналовToolStripMenuItem_Click);
            // 
            // сохранитьКонфигурациюСигналовToolStripMenuItem
            // 
            this.сохранитьКонфигурациюСигналовToolStripMenuItem.Name = "сохранитьКонфигурациюСигналовToolStripMenuItem";
            this.сохранитьКонфигурациюСигналовToolStripMenuItem.Size = new System.Drawing.Size(340, 24);
            this.сохранитьКонфигурациюСигналовToolStripMenuItem.Text = "Сохранить конфигурацию сигналов";
            this.сохранитьКонфигурациюСигналовToolStripMenuItem.Click += new System.EventHandler(this.сохранитьКонфигурациюСигналовToolStripMenuItem_Click);
            // 
            // сохранитьКартинкуToolStripMenuItem
            // 
            this.сохранитьКартинкуToolStripMenuItem.Name = "сохранитьКартинкуToolStripMenuItem";
            this.сохранитьКартинкуToolStripMenuItem.Size = new System.Drawing.Size(340, 24);
            this.сохранитьКартинкуToolStripMenuItem.Text = "Сохранить картинку";
            this.сохранитьКартинкуToolStripMenuItem.Click += new System.EventHandler(this.сохранитьКартинкуToolStripMenuItem_Click);
            // 
            // comtradeИмпортToolStripMenuItem
            // 
            this.comtradeИмпортToolStripMenuItem.Name = "comtradeИмпортToolStripMenuItem";
            this.comtradeИмпортToolStripMenuItem.Size = new System.Drawing.Size(340, 24);
            this.comtradeИмпортToolStripMenuItem.Text = "Comtrade импорт";
            this.comtradeИмпортToolStripMenuItem.Click += new System.EventHandler(ImportComtrade);
            // 
            // comtradeExportToolStripMenuItem
            // 
            this.comtradeExportToolStripMenuItem.Name = "comtradeExportToolStripMenuItem";
            this.comtradeExportToolStripMenuItem.Size = new System.Drawing.Size(340, 24);
            this.comtradeExportToolStripMenuItem.Text = "Comtrade экспорт";
            this.comtradeExportToolStripMenuItem.Click += new System.EventHandler(ExportComtrade);
            // 
            // выходToolStripMenuItem
            // 
            this.выходToolStripMenuItem.Name = "выходToolStripMenuItem";
            this.выходToolStripMenuItem.Size = new System.Drawing.Size(340, 24);
            this.выходToolStripMenuItem.Text = "Выход";
            this.выходToolStripMenuItem.Click += new System.EventHandler(this.выходToolStripMenuItem_Click);
            // 
            // видToolStripMenuItem
            // 
            this.видToolStripMenuItem.DropDownItems.AddRange(
                new System.Windows.Forms.ToolStripItem[] { this.подсказкиToolStripMenuItem });
            this.видToolStripMenuItem.ForeColor = System.Drawing.SystemColors.ControlText;
            this.видToolStripMenuItem.Name = "видToolStripMenuItem";
            this.видToolStripMenuItem.Size = new System.Drawing.Size(47, 40);
            this.видToolStripMenuItem.Text = "Вид";
            // 
            // подсказкиToolStripMenuItem
            // 
            this.подсказкиToolStripMenuItem.DropDownItems.AddRange(
                new System.Windows.Forms.ToolStripItem[]
                    { this.показатьToolStripMenuItem, this.скрытьToolStripMenuItem });
            this.подсказкиToolStripMenuItem.Name = "подсказкиToolStripMenuItem";
            this.подсказкиToolStripMenuItem.Size = new System.Drawing.Size(151, 24);
            this.подсказкиToolStripMenuItem.Text = "Подсказки";
            // 
            // показатьToolStripMenuItem
            // 
            this.показатьToolStripMenuItem.CheckOnClick = true;
            this.показатьToolStripMenuItem.Name = "показатьToolStripMenuItem";
            this.показатьToolStripMenuItem.Size = new System.Drawing.Size(142, 24);
            this.показатьToolStripMenuItem.Text = "Показать";
            this.показатьToolStripMenuItem.Click += new System.EventHandler(this.показатьToolStripMenuItem_Click);
            // 
            // скрытьToolStripMenuItem
            // 
            this.скрытьToolStripMenuItem.CheckOnClick = true;
            this.скрытьToolStripMenuItem.Name = "скрытьToolStripMenuItem";
            this.скрытьToolStripMenuItem.Size = new System.Drawing.Size(142, 24);
            this.скрытьToolStripMenuItem.Text = "Скрыть";
            this.скрытьToolStripMenuItem.Click += new System.EventHandler(this.скрытьToolStripMenuItem_Click);
            // 
            // настройкиToolStripMenuItem
            // 
            this.настройкиToolStripMenuItem.DropDownItems.AddRange(
                new System.Windows.Forms.ToolStripItem[]
                {
                    this.загрузитьGOOSEКонтактыToolStripMenuItem, this.загрузитьSVФайлПотокаToolStripMenuItem,
                    this.загрузитьXMLКонтактыToolStripMenuItem, this.времяВсегдаНулевоеToolStripMenuItem,
                    this.файлОшибокToolStripMenuItem
                });
            this.настройкиToolStripMenuItem.ForeColor = System.Drawing.SystemColors.ControlText;
            this.настройкиToolStripMenuItem.Name = "настройкиToolStripMenuItem";
            this.настройкиToolStripMenuItem.Size = new System.Drawing.Size(44, 40);
            this.настройкиToolStripMenuItem.Text = "FTP";
            this.настройкиToolStripMenuItem.Click += new System.EventHandler(this.настройкиToolStripMenuItem_Click);
            // 
            // загрузитьGOOSEКонтактыToolStripMenuItem
            // 
            this.загрузитьGOOSEКонтактыToolStripMenuItem.Name = "загрузитьGOOSEКонтактыToolStripMenuItem";
            this.загрузитьGOOSEКонтактыToolStripMenuItem.Size = new System.Drawing.Size(265, 24);
            this.загрузитьGOOSEКонтактыToolStripMenuItem.Text = "Загрузить GOOSE контакты";
            this.загрузитьGOOSEКонтактыToolStripMenuItem.Click += new System.EventHandler(this.загрузитьGOOSEКонтактыToolStripMenuItem_Click);
            // 
            // загрузитьSVФайлПотокаToolStripMenuItem
            // 
            this.загрузитьSVФайлПотокаToolStripMenuItem.Name = "загрузитьSVФайлПотокаToolStripMenuItem";
            this.загрузитьSVФайлПотокаToolStripMenuItem.Size = new System.Drawing.Size(265, 24);
            this.загрузитьSVФайлПотокаToolStripMenuItem.Text = "Загрузить SV файл потока";
            this.загрузитьSVФайлПотокаToolStripMenuItem.Click += new System.EventHandler(this.загрузитьSVФайлПотокаToolStripMenuItem_Click);
            // 
            // загрузитьXMLКонтактыToolStripMenuItem
            // 
            this.загрузитьXMLКонтактыToolStripMenuItem.Name = "загрузитьXMLКонтактыToolStripMenuItem";
            this.загрузитьXMLКонтактыToolStripMenuItem.Size = new System.Drawing.Size(265, 24);
            this.загрузитьXMLКонтактыToolStripMenuItem.Text = "Загрузить XML контакты";
            this.загрузитьXMLКонтактыToolStripMenuItem.Click += new System.EventHandler(this.загрузитьXMLКонтактыToolStripMenuItem_Click);
            // 
            // времяВсегдаНулевоеToolStripMenuItem
            // 
            this.времяВсегдаНулевоеToolStripMenuItem.CheckOnClick = true;
            this.времяВсегдаНулевоеToolStripMenuItem.Name = "времяВсегдаНулевоеToolStripMenuItem";
            this.времяВсегдаНулевоеToolStripMenuItem.Size = new System.Drawing.Size(265, 24);
            this.времяВсегдаНулевоеToolStripMenuItem.Text = "Время всегда нулевое";
            this.времяВсегдаНулевоеToolStripMenuItem.Click += new System.EventHandler(this.времяВсегдаНулевоеToolStripMenuItem_Click);
            // 
            // файлОшибокToolStripMenuItem
            // 
            this.файлОшибокToolStripMenuItem.Name = "файлОшибокToolStripMenuItem";
            this.файлОшибокToolStripMenuItem.Size = new System.Drawing.Size(265, 24);
            this.файлОшибокToolStripMenuItem.Text = "Файл ошибок";
            this.файлОшибокToolStripMenuItem.Click += new System.EventHandler(this.файлОшибокToolStripMenuItem_Click);
            // 
            // банкToolStripMenuItem
            // 
            this.банкToolStripMenuItem.DropDownItems.AddRange(
                new System.Windows.Forms.ToolStripItem[]
                    { this.загрузитьБанкToolStripMenuItem, this.сохранитьБанкToolStripMenuItem });
            this.банкToolStripMenuItem.ForeColor = System.Drawing.SystemColors.ControlText;
            this.банкToolStripMenuItem.Name = "банкToolStripMenuItem";
            this.банкToolStripMenuItem.Size = new System.Drawing.Size(54, 40);
            this.банкToolStripMenuItem.Text = "Банк";
            this.банкToolStripMenuItem.Visible = false;
            this.банкToolStripMenuItem.Click += new System.EventHandler(this.банкToolStripMenuItem_Click);
            // 
            // загрузитьБанкToolStripMenuItem
            // 
            this.загрузитьБанкToolStripMenuItem.Name = "загрузитьБанкToolStripMenuItem";
            this.загрузитьБанкToolStripMenuItem.Size = new System.Drawing.Size(189, 24);
            this.загрузитьБанкToolStripMenuItem.Text = "Загрузить банк";
            this.загрузитьБанкToolStripMenuItem.Click += new System.EventHandler(this.загрузитьБанкToolStripMenuItem_Click);
            // 
            // сохранитьБанкToolStripMenuItem
            // 
            this.сохранитьБанкToolStripMenuItem.Name = "сохранитьБанкToolStripMenuItem";
            this.сохранитьБанкToolStripMenuItem.Size = new System.Drawing.Size(189, 24);
            this.сохранитьБанкToolStripMenuItem.Text = "Сохранить банк";
            this.сохранитьБанкToolStripMenuItem.Click += new System.EventHandler(this.сохранитьБанкToolStripMenuItem_Click);
            // 
            // данныеТочекToolStripMenuItem
            // 
            this.данныеТочекToolStripMenuItem.ForeColor = System.Drawing.SystemColors.ControlText;
            this.данныеТочекToolStripMenuItem.Name = "данныеТочекToolStripMenuItem";
            this.данныеТочекToolStripMenuItem.Size = new System.Drawing.Size(118, 40);
            this.данныеТочекToolStripMenuItem.Text = "Данные точек";
            this.данныеТочекToolStripMenuItem.Click += new System.EventHandler(this.данныеТочекToolStripMenuItem_Click);
            // 
            // вычислениеВремениToolStripMenuItem
            // 
            this.вычислениеВремениToolStripMenuItem.DropDownItems.AddRange(
                new System.Windows.Forms.ToolStripItem[]
                    { this.поМеткамToolStripMenuItem, this.поШагуToolStripMenuItem });
            this.вычислениеВремениToolStripMenuItem.ForeColor = System.Drawing.SystemColors.ControlText;
            this.вычислениеВремениToolStripMenuItem.Name = "вычислениеВремениToolStripMenuItem";
            this.вычислениеВремениToolStripMenuItem.Size = new System.Drawing.Size(173, 40);
            this.вычислениеВремениToolStripMenuItem.Text = "Вычисление времени";
            // 
            // поМеткамToolStripMenuItem
            // 
            this.поМеткамToolStripMenuItem.Checked = true;
            this.поМеткамToolStripMenuItem.CheckOnClick = true;
            this.поМеткамToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.поМеткамToolStripMenuItem.Name = "поМеткамToolStripMenuItem";
            this.поМеткамToolStripMenuItem.Size = new System.Drawing.Size(151, 24);
            this.поМеткамToolStripMenuItem.Text = "по меткам";
            this.поМеткамToolStripMenuItem.Click += new System.EventHandler(this.поМеткамToolStripMenuItem_Click);
            // 
            // поШагуToolStripMenuItem
            // 
            this.поШагуToolStripMenuItem.CheckOnClick = true;
            this.поШагуToolStripMenuItem.Name = "поШагуToolStripMenuItem";
            this.поШагуToolStripMenuItem.Size = new System.Drawing.Size(151, 24);
            this.поШагуToolStripMenuItem.Text = "по шагу";
            this.поШагуToolStripMenuItem.Click += new System.EventHandler(this.поШагуToolStripMenuItem_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.DropDownItems.AddRange(
                new System.Windows.Forms.ToolStripItem[] { this.шагToolStripMenuItem });
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(69, 40);
            this.toolStripMenuItem1.Text = "Спектр";
            this.toolStripMenuItem1.Click += new System.EventHandler(this.toolStripMenuItem1_Click_1);
            // 
            // шагToolStripMenuItem
            // 
            this.шагToolStripMenuItem.Name = "шагToolStripMenuItem";
            this.шагToolStripMenuItem.Size = new System.Drawing.Size(152, 24);
            this.шагToolStripMenuItem.Text = "Настройка";
            this.шагToolStripMenuItem.Click += new System.EventHandler(this.шагToolStripMenuItem_Click);
            // 
            // SvContainer
            // 
            this.SvContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SvContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.SvContainer.Location = new System.Drawing.Point(0, 88);
            this.SvContainer.Margin = new System.Windows.Forms.Padding(2);
            this.SvContainer.Name = "SvContainer";
            // 
            // SvContainer.Panel1
            // 
            this.SvContainer.Panel1.Controls.Add(this.splitContainer1);
            // 
            // SvContainer.Panel2
            // 
            this.SvContainer.Panel2.Controls.Add(this.panel1);
            this.SvContainer.Size = new System.Drawing.Size(821, 345);
            this.SvContainer.SplitterDistance = 174;
            this.SvContainer.SplitterWidth = 3;
            this.SvContainer.TabIndex = 0;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.PotokInterfacePanel);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.ContactsPanel);
            this.splitContainer1.Size = new System.Drawing.Size(174, 345);
            this.splitContainer1.SplitterDistance = 186;
            this.splitContainer1.TabIndex = 0;
            // 
            // PotokInterfacePanel
            // 
            this.PotokInterfacePanel.BackColor = System.Drawing.SystemColors.Window;
            this.PotokInterfacePanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.PotokInterfacePanel.ContextMenuStrip = this.InterfaceMenuContext;
            this.PotokInterfacePanel.Controls.Add(this.SignalsInterfaceScroll);
            this.PotokInterfacePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PotokInterfacePanel.Location = new System.Drawing.Point(0, 0);
            this.PotokInterfacePanel.Name = "PotokInterfacePanel";
            this.PotokInterfacePanel.Size = new System.Drawing.Size(174, 186);
            this.PotokInterfacePanel.TabIndex = 0;
            this.PotokInterfacePanel.Scroll += new System.Windows.Forms.ScrollEventHandler(this.PotokInterfacePanel_Scroll);
            this.PotokInterfacePanel.Paint += new System.Windows.Forms.PaintEventHandler(this.PotokInterfacePanel_Paint);
            this.PotokInterfacePanel.MouseClick += new System.Windows.Forms.MouseEventHandler(this.PotokInterfacePanel_MouseClick);
            this.PotokInterfacePanel.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.PotokInterfacePanel_MouseDoubleClick);
            this.PotokInterfacePanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PotokInterfacePanel_MouseDown_1);
            this.PotokInterfacePanel.MouseLeave += new System.EventHandler(this.PotokInterfacePanel_MouseLeave);
            this.PotokInterfacePanel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.PotokInterfacePanel_MouseMove);
            this.PotokInterfacePanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.PotokInterfacePanel_MouseUp);
            this.PotokInterfacePanel.Resize += new System.EventHandler(this.PotokInterfacePanel_Resize);
            // 
            // InterfaceMenuContext
            // 
            this.InterfaceMenuContext.Items.AddRange(
                new System.Windows.Forms.ToolStripItem[]
                    {
                        this.сбросЦветовПоУмолчаниюToolStripMenuItem,
                        this.выбратьВсеКонтактыToolStripMenuItem, this.убратьВыборВсехКонтактовToolStripMenuItem,
                        this.структураЦветовИОбозначенийToolStripMenuItem, this.маркерXToolStripMenuItem,
                        this.маркерYToolStripMenuItem, this.удалитьТекущийПотокToolStripMenuItem
                    });
            this.InterfaceMenuContext.Name = "InterfaceMenuContext";
            this.InterfaceMenuContext.Size = new System.Drawing.Size(257, 158);
            // 
            // сбросЦветовПоУмолчаниюToolStripMenuItem
            // 
            this.сбросЦветовПоУмолчаниюToolStripMenuItem.Name = "сбросЦветовПоУмолчаниюToolStripMenuItem";
            this.сбросЦветовПоУмолчаниюToolStripMenuItem.Size = new System.Drawing.Size(256, 22);
            this.сбросЦветовПоУмолчаниюToolStripMenuItem.Text = "Сброс цветов по умолчанию";
            this.сбросЦветовПоУмолчаниюToolStripMenuItem.Click += new System.EventHandler(this.сбросЦветовПоУмолчаниюToolStripMenuItem_Click);
            // 
            // выбратьВсеКонтактыToolStripMenuItem
            // 
            this.выбратьВсеКонтактыToolStripMenuItem.Name = "выбратьВсеКонтактыToolStripMenuItem";
            this.выбратьВсеКонтактыToolStripMenuItem.Size = new System.Drawing.Size(256, 22);
            this.выбратьВсеКонтактыToolStripMenuItem.Text = "Выбрать все контакты";
            this.выбратьВсеКонтактыToolStripMenuItem.Click += new System.EventHandler(this.выбратьВсеКонтактыToolStripMenuItem_Click);
            // 
            // убратьВыборВсехКонтактовToolStripMenuItem
            // 
            this.убратьВыборВсехКонтактовToolStripMenuItem.Name = "убратьВыборВсехКонтактовToolStripMenuItem";
            this.убратьВыборВсехКонтактовToolStripMenuItem.Size = new System.Drawing.Size(256, 22);
            this.убратьВыборВсехКонтактовToolStripMenuItem.Text = "Снять выбор всех контактов";
            this.убратьВыборВсехКонтактовToolStripMenuItem.Click += new System.EventHandler(this.убратьВыборВсехКонтактовToolStripMenuItem_Click);
            // 
            // структураЦветовИОбозначенийToolStripMenuItem
            // 
            this.структураЦветовИОбозначенийToolStripMenuItem.Name = "структураЦветовИОбозначенийToolStripMenuItem";
            this.структураЦветовИОбозначенийToolStripMenuItem.Size = new System.Drawing.Size(256, 22);
            this.структураЦветовИОбозначенийToolStripMenuItem.Text = "Структура цветов и обозначений";
            this.структураЦветовИОбозначенийToolStripMenuItem.Click += new System.EventHandler(this.структураЦветовИОбозначенийToolStripMenuItem_Click);
            // 
            // маркерXToolStripMenuItem
            // 
            this.маркерXToolStripMenuItem.Name = "маркерXToolStripMenuItem";
            this.маркерXToolStripMenuItem.Size = new System.Drawing.Size(256, 22);
            this.маркерXToolStripMenuItem.Text = "Маркер X";
            this.маркерXToolStripMenuItem.Click += new System.EventHandler(this.маркерXToolStripMenuItem_Click);
            // 
            // маркерYToolStripMenuItem
            // 
            this.маркерYToolStripMenuItem.Name = "маркерYToolStripMenuItem";
            this.маркерYToolStripMenuItem.Size = new System.Drawing.Size(256, 22);
            this.маркерYToolStripMenuItem.Text = "Маркер Y";
            this.маркерYToolStripMenuItem.Click += new System.EventHandler(this.маркерYToolStripMenuItem_Click);
            // 
            // удалитьТекущийПотокToolStripMenuItem
            // 
            this.удалитьТекущийПотокToolStripMenuItem.Name = "удалитьТекущийПотокToolStripMenuItem";
            this.удалитьТекущийПотокToolStripMenuItem.Size = new System.Drawing.Size(256, 22);
            this.удалитьТекущийПотокToolStripMenuItem.Text = "Удалить текущий поток";
            this.удалитьТекущийПотокToolStripMenuItem.Click += new System.EventHandler(this.удалитьТекущийПотокToolStripMenuItem_Click);
            // 
            // SignalsInterfaceScroll
            // 
            this.SignalsInterfaceScroll.Dock = System.Windows.Forms.DockStyle.Right;
            this.SignalsInterfaceScroll.LargeChange = 1;
            this.SignalsInterfaceScroll.Location = new System.Drawing.Point(155, 0);
            this.SignalsInterfaceScroll.Name = "SignalsInterfaceScroll";
            this.SignalsInterfaceScroll.Size = new System.Drawing.Size(17, 184);
            this.SignalsInterfaceScroll.TabIndex = 0;
            this.SignalsInterfaceScroll.Scroll += new System.Windows.Forms.ScrollEventHandler(this.SignalsInterfaceScroll_Scroll);
            this.SignalsInterfaceScroll.ValueChanged += new System.EventHandler(this.SignalsInterfaceScroll_ValueChanged);
            // 
            // ContactsPanel
            // 
            this.ContactsPanel.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.ContactsPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ContactsPanel.ContextMenuStrip = this.InterfaceMenuContext;
            this.ContactsPanel.Controls.Add(this.ContactsInterfaceScroll);
            this.ContactsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ContactsPanel.Location = new System.Drawing.Point(0, 0);
            this.ContactsPanel.Name = "ContactsPanel";
            this.ContactsPanel.Size = new System.Drawing.Size(174, 155);
            this.ContactsPanel.TabIndex = 0;
            this.ContactsPanel.SizeChanged += new System.EventHandler(this.ContactsPanel_SizeChanged);
            this.ContactsPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.ContactsPanel_Paint_1);
            this.ContactsPanel.MouseClick += new System.Windows.Forms.MouseEventHandler(this.ContactsPanel_MouseClick);
            this.ContactsPanel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ContactsPanel_MouseMove);
            this.ContactsPanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ContactsPanel_MouseUp);
            this.ContactsPanel.Resize += new System.EventHandler(this.ContactsPanel_Resize);
            // 
            // ContactsInterfaceScroll
            // 
            this.ContactsInterfaceScroll.Dock = System.Windows.Forms.DockStyle.Right;
            this.ContactsInterfaceScroll.LargeChange = 1;
            this.ContactsInterfaceScroll.Location = new System.Drawing.Point(152, 0);
            this.ContactsInterfaceScroll.Name = "ContactsInterfaceScroll";
            this.ContactsInterfaceScroll.Size = new System.Drawing.Size(20, 153);
            this.ContactsInterfaceScroll.TabIndex = 0;
            this.ContactsInterfaceScroll.Scroll += new System.Windows.Forms.ScrollEventHandler(this.ContactsInterfaceScroll_Scroll);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.ZoomMinusY);
            this.panel1.Controls.Add(this.ravno);
            this.panel1.Controls.Add(this.ZoomPlusY);
            this.panel1.Controls.Add(this.SvPanel);
            this.panel1.Controls.Add(this.ZoomMinusX);
            this.panel1.Controls.Add(this.vScroll);
            this.panel1.Controls.Add(this.ZoomPlusX);
            this.panel1.Controls.Add(this.ZoomRavnoY);
            this.panel1.Controls.Add(this.hScroll);
            this.panel1.Controls.Add(this.ZoomRavnoX);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(644, 345);
            this.panel1.TabIndex = 35;
            // 
            // ZoomMinusY
            // 
            this.ZoomMinusY.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            this.ZoomMinusY.BackgroundImage = global::DiagramsOscilograms.Properties.Resources.u_d;
            this.ZoomMinusY.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.ZoomMinusY.Location = new System.Drawing.Point(618, 235);
            this.ZoomMinusY.Name = "ZoomMinusY";
            this.ZoomMinusY.Size = new System.Drawing.Size(23, 32);
            this.ZoomMinusY.TabIndex = 31;
            this.toolTip1.SetToolTip(this.ZoomMinusY, "Уменьшить масштаб Y");
            this.ZoomMinusY.UseVisualStyleBackColor = true;
            this.ZoomMinusY.Click += new System.EventHandler(this.ZoomMinusY_Click);
            // 
            // ravno
            // 
            this.ravno.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            this.ravno.BackgroundImage = global::DiagramsOscilograms.Properties.Resources.ravno;
            this.ravno.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.ravno.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2F, System.Drawing.FontStyle.Regular,
                System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.ravno.Location = new System.Drawing.Point(618, 319);
            this.ravno.Margin = new System.Windows.Forms.Padding(2);
            this.ravno.Name = "ravno";
            this.ravno.Size = new System.Drawing.Size(23, 23);
            this.ravno.TabIndex = 0;
            this.toolTip1.SetToolTip(this.ravno, "Оптимизировать график");
            this.ravno.UseVisualStyleBackColor = true;
            this.ravno.Click += new System.EventHandler(this.ravno_Click);
            // 
            // ZoomPlusY
            // 
            this.ZoomPlusY.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            this.ZoomPlusY.BackgroundImage = global::DiagramsOscilograms.Properties.Resources.d_u;
            this.ZoomPlusY.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.ZoomPlusY.Location = new System.Drawing.Point(618, 266);
            this.ZoomPlusY.Name = "ZoomPlusY";
            this.ZoomPlusY.Size = new System.Drawing.Size(23, 32);
            this.ZoomPlusY.TabIndex = 30;
            this.toolTip1.SetToolTip(this.ZoomPlusY, "Увеличить масштаб Y");
            this.ZoomPlusY.UseVisualStyleBackColor = true;
            this.ZoomPlusY.Click += new System.EventHandler(this.ZoomPlusY_Click);
            // 
            // SvPanel
            // 
            this.SvPanel.Anchor = (System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.SvPanel.BackColor = System.Drawing.SystemColors.Window;
            this.SvPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.SvPanel.ContextMenuStrip = this.SvPanelContextMenu;
            this.SvPanel.Controls.Add(this.AutoZoomPanel);
            this.SvPanel.Controls.Add(this.button1);
            this.SvPanel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.8F, System.Drawing.FontStyle.Regular,
                System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.SvPanel.Location = new System.Drawing.Point(2, 3);
            this.SvPanel.Margin = new System.Windows.Forms.Padding(2);
            this.SvPanel.Name = "SvPanel";
            this.SvPanel.Size = new System.Drawing.Size(611, 315);
            this.SvPanel.TabIndex = 35;
            this.SvPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.SvPanel_Paint);
            this.SvPanel.MouseClick += new System.Windows.Forms.MouseEventHandler(this.SvPanel_MouseClick);
            this.SvPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.SvPanel_MouseDown);
            this.SvPanel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.SvPanel_MouseMove);
            this.SvPanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.SvPanel_MouseUp);
            this.SvPanel.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.SvPanel_PreviewKeyDown);
            // 
            // SvPanelContextMenu
            // 
            this.SvPanelContextMenu.Items.AddRange(
                new System.Windows.Forms.ToolStripItem[]
                {
                    this.удалитьТекущийМаркерToolStripMenuItem, this.добавитьОдиночныйМаркерYToolStripMenuItem,
                    this.добавитьОдинарныйМаркерToolStripMenuItem, this.добавитьПаруМаркеровToolStripMenuItem,
                    this.очиститьПарныеМаркерыToolStripMenuItem, this.очиститьОдиночныеМаркерыToolStripMenuItem,
                    this.очиститьВсеМаркерыToolStripMenuItem, this.лупаToolStripMenuItem,
                    this.задатьФонToolStripMenuItem, this.инвертироватьФонToolStripMenuItem,
                    this.оставитьТолькоГрафикToolStripMenuItem, this.группироватьРазгруппироватьToolStripMenuItem,
                    this.данныеТочекToolStripMenuItem1, this.импортВКомтрейдToolStripMenuItem,
                    this.экспортИзКомтрейдToolStripMenuItem,
                    this.разнестиВсеСигналыToolStripMenuItem,
                    this.оптимизироватьОтображениеКонтактовToolStripMenuItem1,
                    this.сохранитьДляПротоколаToolStripMenuItem, this.убратьПодписиСигналовToolStripMenuItem
                });
            this.SvPanelContextMenu.Name = "SvOanekContextMenu";
            this.SvPanelContextMenu.Size = new System.Drawing.Size(303, 422);
            // 
            // удалитьТекущийМаркерToolStripMenuItem
            // 
            this.удалитьТекущийМаркерToolStripMenuItem.Name = "удалитьТекущийМаркерToolStripMenuItem";
            this.удалитьТекущийМаркерToolStripMenuItem.Size = new System.Drawing.Size(302, 22);
            this.удалитьТекущийМаркерToolStripMenuItem.Text = "Удалить текущий маркер";
            this.удалитьТекущийМаркерToolStripMenuItem.Click += new System.EventHandler(this.удалитьТекущийМаркерToolStripMenuItem_Click);
            // 
            // добавитьОдиночныйМаркерYToolStripMenuItem
            // 
            this.добавитьОдиночныйМаркерYToolStripMenuItem.Name = "добавитьОдиночныйМаркерYToolStripMenuItem";
            this.добавитьОдиночныйМаркерYToolStripMenuItem.Size = new System.Drawing.Size(302, 22);
            this.добавитьОдиночныйМаркерYToolStripMenuItem.Text = "Добавить одиночный маркер Y";
            this.добавитьОдиночныйМаркерYToolStripMenuItem.Click += new System.EventHandler(this.добавитьОдиночныйМаркерYToolStripMenuItem_Click);
            // 
            // добавитьОдинарныйМаркерToolStripMenuItem
            // 
            this.добавитьОдинарныйМаркерToolStripMenuItem.Name = "добавитьОдинарныйМаркерToolStripMenuItem";
            this.добавитьОдинарныйМаркерToolStripMenuItem.Size = new System.Drawing.Size(302, 22);
            this.добавитьОдинарныйМаркерToolStripMenuItem.Text = "Добавить одинарный маркер X";
            this.добавитьОдинарныйМаркерToolStripMenuItem.Click += new System.EventHandler(this.добавитьОдинарныйМаркерToolStripMenuItem_Click);
            // 
            // добавитьПаруМаркеровToolStripMenuItem
            // 
            this.добавитьПаруМаркеровToolStripMenuItem.Name = "добавитьПаруМаркеровToolStripMenuItem";
            this.добавитьПаруМаркеровToolStripMenuItem.Size = new System.Drawing.Size(302, 22);
            this.добавитьПаруМаркеровToolStripMenuItem.Text = "Добавить маркеры по X";
            this.добавитьПаруМаркеровToolStripMenuItem.Click += new System.EventHandler(this.добавитьПаруМаркеровToolStripMenuItem_Click);
            // 
            // очиститьПарныеМаркерыToolStripMenuItem
            // 
            this.очиститьПарныеМаркерыToolStripMenuItem.Name = "очиститьПарныеМаркерыToolStripMenuItem";
            this.очиститьПарныеМаркерыToolStripMenuItem.Size = new System.Drawing.Size(302, 22);
            this.очиститьПарныеМаркерыToolStripMenuItem.Text = "Очистить парные маркеры";
            this.очиститьПарныеМаркерыToolStripMenuItem.Click += new System.EventHandler(this.очиститьПарныеМаркерыToolStripMenuItem_Click);
            // 
            // очиститьОдиночныеМаркерыToolStripMenuItem
            // 
            this.очиститьОдиночныеМаркерыToolStripMenuItem.Name = "очиститьОдиночныеМаркерыToolStripMenuItem";
            this.очиститьОдиночныеМаркерыToolStripMenuItem.Size = new System.Drawing.Size(302, 22);
            this.очиститьОдиночныеМаркерыToolStripMenuItem.Text = "Очистить одиночные маркеры";
            this.очиститьОдиночныеМаркерыToolStripMenuItem.Click += new System.EventHandler(this.очиститьОдиночныеМаркерыToolStripMenuItem_Click);
            // 
            // очиститьВсеМаркерыToolStripMenuItem
            // 
            this.очиститьВсеМаркерыToolStripMenuItem.Name = "очиститьВсеМаркерыToolStripMenuItem";
            this.очиститьВсеМаркерыToolStripMenuItem.Size = new System.Drawing.Size(302, 22);
            this.очиститьВсеМаркерыToolStripMenuItem.Text = "Очистить все маркеры";
            this.очиститьВсеМаркерыToolStripMenuItem.Click += new System.EventHandler(this.очиститьВсеМаркерыToolStripMenuItem_Click);
            // 
            // лупаToolStripMenuItem
            // 
            this.лупаToolStripMenuItem.Name = "лупаToolStripMenuItem";
            this.лупаToolStripMenuItem.Size = new System.Drawing.Size(302, 22);
            this.лупаToolStripMenuItem.Text = "Лупа";
            this.лупаToolStripMenuItem.Click += new System.EventHandler(this.лупаToolStripMenuItem_Click);
            // 
            // задатьФонToolStripMenuItem
            // 
            this.задатьФонToolStripMenuItem.Name = "задатьФонToolStripMenuItem";
            this.задатьФонToolStripMenuItem.Size = new System.Drawing.Size(302, 22);
            this.задатьФонToolStripMenuItem.Text = "Задать фон";
            this.задатьФонToolStripMenuItem.Click += new System.EventHandler(this.задатьФонToolStripMenuItem_Click);
            // 
            // инвертироватьФонToolStripMenuItem
            // 
            this.инвертироватьФонToolStripMenuItem.Name = "инвертироватьФонToolStripMenuItem";
            this.инвертироватьФонToolStripMenuItem.Size = new System.Drawing.Size(302, 22);
            this.инвертироватьФонToolStripMenuItem.Text = "Инвертировать фон";
            this.инвертироватьФонToolStripMenuItem.Click += new System.EventHandler(this.инвертироватьФонToolStripMenuItem_Click);
            // 
            // оставитьТолькоГрафикToolStripMenuItem
            // 
            this.оставитьТолькоГрафикToolStripMenuItem.CheckOnClick = true;
            this.оставитьТолькоГрафикToolStripMenuItem.Name = "оставитьТолькоГрафикToolStripMenuItem";
            this.оставитьТолькоГрафикToolStripMenuItem.Size = new System.Drawing.Size(302, 22);
            this.оставитьТолькоГрафикToolStripMenuItem.Text = "Скрыть панель инструментов";
            this.оставитьТолькоГрафикToolStripMenuItem.Click += new System.EventHandler(this.оставитьТолькоГрафикToolStripMenuItem_Click);
            // 
            // группироватьРазгруппироватьToolStripMenuItem
            // 
            this.группироватьРазгруппироватьToolStripMenuItem.Name = "группироватьРазгруппироватьToolStripMenuItem";
            this.группироватьРазгруппироватьToolStripMenuItem.Size = new System.Drawing.Size(302, 22);
            this.группироватьРазгруппироватьToolStripMenuItem.Text = "Группировать/Разгруппировать";
            this.группироватьРазгруппироватьToolStripMenuItem.Click += new System.EventHandler(this.группироватьРазгруппироватьToolStripMenuItem_Click);
            // 
            // данныеТочекToolStripMenuItem1
            // 
            this.данныеТочекToolStripMenuItem1.Name = "данныеТочекToolStripMenuItem1";
            this.данныеТочекToolStripMenuItem1.Size = new System.Drawing.Size(302, 22);
            this.данныеТочекToolStripMenuItem1.Text = "Данные точек";
            this.данныеТочекToolStripMenuItem1.Click += new System.EventHandler(this.данныеТочекToolStripMenuItem1_Click);
            // 
            // импортВКомтрейдToolStripMenuItem
            // 
            this.импортВКомтрейдToolStripMenuItem.Name = "импортВКомтрейдToolStripMenuItem";
            this.импортВКомтрейдToolStripMenuItem.Size = new System.Drawing.Size(302, 22);
            this.импортВКомтрейдToolStripMenuItem.Text = "Импорт из COMTRADE";
            this.импортВКомтрейдToolStripMenuItem.Click += new System.EventHandler(this.импортВКомтрейдToolStripMenuItem_Click);
            // 
            // экспортИзКомтрейдToolStripMenuItem
            // 
            this.экспортИзКомтрейдToolStripMenuItem.Name = "экспортИзКомтрейдToolStripMenuItem";
            this.экспортИзКомтрейдToolStripMenuItem.Size = new System.Drawing.Size(302, 22);
            this.экспортИзКомтрейдToolStripMenuItem.Text = "Экспорт в COMTRADE";
            this.экспортИзКомтрейдToolStripMenuItem.Click += new System.EventHandler(this.экспортИзКомтрейдToolStripMenuItem_Click);
            // 
            // разнестиВсеСигналыToolStripMenuItem
            // 
            this.разнестиВсеСигналыToolStripMenuItem.CheckOnClick = true;
            this.разнестиВсеСигналыToolStripMenuItem.Name = "разнестиВсеСигналыToolStripMenuItem";
            this.разнестиВсеСигналыToolStripMenuItem.Size = new System.Drawing.Size(302, 22);
            this.разнестиВсеСигналыToolStripMenuItem.Text = "Разнести все сигналы";
            this.разнестиВсеСигналыToolStripMenuItem.Click += new System.EventHandler(this.разнестиВсеСигналыToolStripMenuItem_Click);
            // 
            // оптимизироватьОтображениеКонтактовToolStripMenuItem1
            // 
            this.оптимизироватьОтображениеКонтактовToolStripMenuItem1.Checked = true;
            this.оптимизироватьОтображениеКонтактовToolStripMenuItem1.CheckState = System.Windows.Forms.CheckState.Checked;
            this.оптимизироватьОтображениеКонтактовToolStripMenuItem1.Name = "оптимизироватьОтображениеКонтактовToolStripMenuItem1";
            this.оптимизироватьОтображениеКонтактовToolStripMenuItem1.Size = new System.Drawing.Size(302, 22);
            this.оптимизироватьОтображениеКонтактовToolStripMenuItem1.Text = "Оптимизировать отображение контактов";
            this.оптимизироватьОтображениеКонтактовToolStripMenuItem1.Click += new System.EventHandler(this.оптимизироватьОтображениеКонтактовToolStripMenuItem1_Click);
            // 
            // сохранитьДляПротоколаToolStripMenuItem
            // 
            this.сохранитьДляПротоколаToolStripMenuItem.Name = "сохранитьДляПротоколаToolStripMenuItem";
            this.сохранитьДляПротоколаToolStripMenuItem.Size = new System.Drawing.Size(302, 22);
            this.сохранитьДляПротоколаToolStripMenuItem.Text = "Сохранить для протокола";
            this.сохранитьДляПротоколаToolStripMenuItem.Click += new System.EventHandler(this.сохранитьДляПротоколаToolStripMenuItem_Click);
            // 
            // убратьПодписиСигналовToolStripMenuItem
            // 
            this.убратьПодписиСигналовToolStripMenuItem.Name = "убратьПодписиСигналовToolStripMenuItem";
            this.убратьПодписиСигналовToolStripMenuItem.Size = new System.Drawing.Size(302, 22);
            this.убратьПодписиСигналовToolStripMenuItem.Text = "Скрыть/показать подписи сигналов";
            this.убратьПодписиСигналовToolStripMenuItem.Click += new System.EventHandler(this.убратьПодписиСигналовToolStripMenuItem_Click);
            // 
            // AutoZoomPanel
            // 
            this.AutoZoomPanel.BackColor = System.Drawing.Color.Black;
            this.AutoZoomPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.AutoZoomPanel.Controls.Add(this.AutoZoomCheck);
            this.AutoZoomPanel.Location = new System.Drawing.Point(515, 3);
            this.AutoZoomPanel.Margin = new System.Windows.Forms.Padding(1);
            this.AutoZoomPanel.Name = "AutoZoomPanel";
            this.AutoZoomPanel.Size = new System.Drawing.Size(91, 26);
            this.AutoZoomPanel.TabIndex = 2;
            // 
            // AutoZoomCheck
            // 
            this.AutoZoomCheck.AutoSize = true;
            this.AutoZoomCheck.BackColor = System.Drawing.Color.LightGray;
            this.AutoZoomCheck.Checked = true;
            this.AutoZoomCheck.CheckState = System.Windows.Forms.CheckState.Checked;
            this.AutoZoomCheck.Dock = System.Windows.Forms.DockStyle.Fill;
            this.AutoZoomCheck.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.AutoZoomCheck.Location = new System.Drawing.Point(0, 0);
            this.AutoZoomCheck.Margin = new System.Windows.Forms.Padding(1);
            this.AutoZoomCheck.Name = "AutoZoomCheck";
            this.AutoZoomCheck.Size = new System.Drawing.Size(89, 24);
            this.AutoZoomCheck.TabIndex = 1;
            this.AutoZoomCheck.Text = "авто-зум";
            this.AutoZoomCheck.UseVisualStyleBackColor = false;
            this.AutoZoomCheck.CheckedChanged += new System.EventHandler(this.AutoZoomCheck_CheckedChanged);
            // 
            // button1
            // 
            this.button1.BackColor = System.Drawing.SystemColors.InactiveCaption;
            this.button1.Location = new System.Drawing.Point(3, 3);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(117, 31);
            this.button1.TabIndex = 0;
            this.button1.Text = "перерисовать";
            this.button1.UseVisualStyleBackColor = false;
            this.button1.Visible = false;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // ZoomMinusX
            // 
            this.ZoomMinusX.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            this.ZoomMinusX.BackgroundImage = global::DiagramsOscilograms.Properties.Resources.r_l;
            this.ZoomMinusX.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.ZoomMinusX.Location = new System.Drawing.Point(532, 319);
            this.ZoomMinusX.Name = "ZoomMinusX";
            this.ZoomMinusX.Size = new System.Drawing.Size(32, 23);
            this.ZoomMinusX.TabIndex = 28;
            this.toolTip1.SetToolTip(this.ZoomMinusX, "Уменьшить масштаб X");
            this.ZoomMinusX.UseVisualStyleBackColor = true;
            this.ZoomMinusX.Click += new System.EventHandler(this.ZoomMinusX_Click);
            // 
            // vScroll
            // 
            this.vScroll.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                                                                       | System.Windows.Forms.AnchorStyles.Right);
            this.vScroll.LargeChange = 1;
            this.vScroll.Location = new System.Drawing.Point(618, 0);
            this.vScroll.Name = "vScroll";
            this.vScroll.Size = new System.Drawing.Size(23, 232);
            this.vScroll.TabIndex = 1;
            this.toolTip1.SetToolTip(this.vScroll, "Скролл оси Y");
            this.vScroll.Value = 50;
            this.vScroll.Scroll += new System.Windows.Forms.ScrollEventHandler(this.vScrollBar1_Scroll);
            // 
            // ZoomPlusX
            // 
            this.ZoomPlusX.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            this.ZoomPlusX.BackgroundImage = global::DiagramsOscilograms.Properties.Resources.l_r;
            this.ZoomPlusX.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.ZoomPlusX.Location = new System.Drawing.Point(563, 319);
            this.ZoomPlusX.Name = "ZoomPlusX";
            this.ZoomPlusX.Size = new System.Drawing.Size(32, 23);
            this.ZoomPlusX.TabIndex = 27;
            this.toolTip1.SetToolTip(this.ZoomPlusX, "Увеличить масштаб X");
            this.ZoomPlusX.UseVisualStyleBackColor = true;
            this.ZoomPlusX.Click += new System.EventHandler(this.ZoomPlusX_Click);
            // 
            // ZoomRavnoY
            // 
            this.ZoomRavnoY.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            this.ZoomRavnoY.BackgroundImage = global::DiagramsOscilograms.Properties.Resources.ravnoy_22_15;
            this.ZoomRavnoY.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.ZoomRavnoY.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular,
                System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.ZoomRavnoY.Location = new System.Drawing.Point(618, 297);
            this.ZoomRavnoY.Name = "ZoomRavnoY";
            this.ZoomRavnoY.Size = new System.Drawing.Size(23, 23);
            this.ZoomRavnoY.TabIndex = 32;
            this.toolTip1.SetToolTip(this.ZoomRavnoY, "Оптимизировать масштаб Y");
            this.ZoomRavnoY.UseVisualStyleBackColor = true;
            this.ZoomRavnoY.Click += new System.EventHandler(this.ZoomRavnoY_Click);
            // 
            // hScroll
            // 
            this.hScroll.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                                                                       | System.Windows.Forms.AnchorStyles.Right);
            this.hScroll.LargeChange = 1;
            this.hScroll.Location = new System.Drawing.Point(0, 319);
            this.hScroll.Name = "hScroll";
            this.hScroll.Size = new System.Drawing.Size(529, 22);
            this.hScroll.TabIndex = 0;
            this.toolTip1.SetToolTip(this.hScroll, "Скролл оси X");
            this.hScroll.Scroll += new System.Windows.Forms.ScrollEventHandler(this.hScrollBar1_Scroll);
            // 
            // ZoomRavnoX
            // 
            this.ZoomRavnoX.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            this.ZoomRavnoX.BackgroundImage = global::DiagramsOscilograms.Properties.Resources.ravnox_22_15;
            this.ZoomRavnoX.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.ZoomRavnoX.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular,
                System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.ZoomRavnoX.Location = new System.Drawing.Point(594, 319);
            this.ZoomRavnoX.Name = "ZoomRavnoX";
            this.ZoomRavnoX.Size = new System.Drawing.Size(25, 23);
            this.ZoomRavnoX.TabIndex = 29;
            this.toolTip1.SetToolTip(this.ZoomRavnoX, "Оптимизировать масштаб X");
            this.ZoomRavnoX.UseVisualStyleBackColor = true;
            this.ZoomRavnoX.Click += new System.EventHandler(this.ZoomRavnoX_Click);
            // 
            // toolStrip1
            // 
            this.toolStrip1.AutoSize = false;
            this.toolStrip1.Items.AddRange(
                new System.Windows.Forms.ToolStripItem[]
                {
                    this.toolStripButton11, this.toolStripButton10, this.toolStripButton8,
                    this.toolStripButton7, this.VektorButton, this.toolStripButton5, this.toolStripSeparator1,
                    this.MarkerXCheckClick, this.MarkerY, this.toolStripSeparator3, this.HorizPartnersMarkers,
                    this.VertMarkersPartners, this.toolStripSeparator4, this.toolStripLabel1, this.CounterTextBox,
                    this.toolStripSeparator2, this.toolStripLabel2, this.SpectrAreaButton
                });
            this.toolStrip1.Location = new System.Drawing.Point(0, 44);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(821, 44);
            this.toolStrip1.TabIndex = 2;
            this.toolStrip1.Text = "toolStrip1";
            this.toolStrip1.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.toolStrip1_ItemClicked);
            // 
            // toolStripButton11
            // 
            this.toolStripButton11.AutoSize = false;
            this.toolStripButton11.BackColor = System.Drawing.SystemColors.Control;
            this.toolStripButton11.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.toolStripButton11.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton11.Image = global::DiagramsOscilograms.Properties.Resources.сетка;
            this.toolStripButton11.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripButton11.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton11.Name = "toolStripButton11";
            this.toolStripButton11.Size = new System.Drawing.Size(35, 35);
            this.toolStripButton11.Text = "Сетка";
            this.toolStripButton11.Click += new System.EventHandler(this.SetkaVisibleClick);
            // 
            // toolStripButton10
            // 
            this.toolStripButton10.AutoSize = false;
            this.toolStripButton10.BackColor = System.Drawing.SystemColors.Control;
            this.toolStripButton10.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.toolStripButton10.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton10.Image = global::DiagramsOscilograms.Properties.Resources.точки1;
            this.toolStripButton10.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripButton10.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton10.Name = "toolStripButton10";
            this.toolStripButton10.Size = new System.Drawing.Size(35, 35);
            this.toolStripButton10.Text = "Точки";
            this.toolStripButton10.Click += new System.EventHandler(this.PointsVisibleClick);
            // 
            // toolStripButton8
            // 
            this.toolStripButton8.AutoSize = false;
            this.toolStripButton8.BackColor = System.Drawing.SystemColors.Control;
            this.toolStripButton8.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.toolStripButton8.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton8.Image = global::DiagramsOscilograms.Properties.Resources.разнос;
            this.toolStripButton8.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripButton8.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton8.Name = "toolStripButton8";
            this.toolStripButton8.Size = new System.Drawing.Size(35, 35);
            this.toolStripButton8.Text = "Разнос по осям";
            this.toolStripButton8.Click += new System.EventHandler(this.toolStripButton8_Click);
            // 
            // toolStripButton7
            // 
            this.toolStripButton7.AutoSize = false;
            this.toolStripButton7.BackColor = System.Drawing.SystemColors.Control;
            this.toolStripButton7.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.toolStripButton7.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton7.Image = global::DiagramsOscilograms.Properties.Resources.спектр;
            this.toolStripButton7.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripButton7.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton7.Name = "toolStripButton7";
            this.toolStripButton7.Size = new System.Drawing.Size(35, 35);
            this.toolStripButton7.Text = "Спектр";
            this.toolStripButton7.Click += new System.EventHandler(this.toolStripButton7_Click);
            // 
            // VektorButton
            // 
            this.VektorButton.AutoSize = false;
            this.VektorButton.BackColor = System.Drawing.SystemColors.Control;
            this.VektorButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.VektorButton.CheckOnClick = true;
            this.VektorButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.VektorButton.Image = global::DiagramsOscilograms.Properties.Resources.вектор2;
            this.VektorButton.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.VektorButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.VektorButton.Name = "VektorButton";
            this.VektorButton.Size = new System.Drawing.Size(35, 35);
            this.VektorButton.Text = "Векторная диаграмма";
            this.VektorButton.Click += new System.EventHandler(this.VektorDiagrammShow_Click);
            // 
            // toolStripButton5
            // 
            this.toolStripButton5.AutoSize = false;
            this.toolStripButton5.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.toolStripButton5.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton5.Image = global::DiagramsOscilograms.Properties.Resources.принтер;
            this.toolStripButton5.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripButton5.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton5.Name = "toolStripButton5";
            this.toolStripButton5.Size = new System.Drawing.Size(35, 35);
            this.toolStripButton5.Text = "Распечатать";
            this.toolStripButton5.Click += new System.EventHandler(this.toolStripButton5_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 44);
            // 
            // MarkerXCheckClick
            // 
            this.MarkerXCheckClick.AutoSize = false;
            this.MarkerXCheckClick.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.MarkerXCheckClick.ForeColor = System.Drawing.Color.Black;
            this.MarkerXCheckClick.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.MarkerXCheckClick.Name = "MarkerXCheckClick";
            this.MarkerXCheckClick.Size = new System.Drawing.Size(75, 35);
            this.MarkerXCheckClick.Text = "Маркер X ";
            this.MarkerXCheckClick.Click += new System.EventHandler(this.MarkerXClick);
            // 
            // MarkerY
            // 
            this.MarkerY.AutoSize = false;
            this.MarkerY.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.MarkerY.ForeColor = System.Drawing.Color.Black;
            this.MarkerY.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.MarkerY.Name = "MarkerY";
            this.MarkerY.Size = new System.Drawing.Size(75, 35);
            this.MarkerY.Text = "Маркер Y";
            this.MarkerY.Click += new System.EventHandler(this.MarkerYClick);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 44);
            // 
            // HorizPartnersMarkers
            // 
            this.HorizPartnersMarkers.AutoSize = false;
            this.HorizPartnersMarkers.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.HorizPartnersMarkers.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.HorizPartnersMarkers.Image = global::DiagramsOscilograms.Properties.Resources.xxmarker;
            this.HorizPartnersMarkers.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.HorizPartnersMarkers.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.HorizPartnersMarkers.Name = "HorizPartnersMarkers";
            this.HorizPartnersMarkers.Size = new System.Drawing.Size(44, 35);
            this.HorizPartnersMarkers.Text = "Добавить маркеры по X";
            this.HorizPartnersMarkers.Click += new System.EventHandler(this.toolStripButton18_Click);
            // 
            // VertMarkersPartners
            // 
            this.VertMarkersPartners.AutoSize = false;
            this.VertMarkersPartners.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.VertMarkersPartners.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.VertMarkersPartners.Image = global::DiagramsOscilograms.Properties.Resources.yymarker;
            this.VertMarkersPartners.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.VertMarkersPartners.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.VertMarkersPartners.Name = "VertMarkersPartners";
            this.VertMarkersPartners.Size = new System.Drawing.Size(44, 35);
            this.VertMarkersPartners.Text = "Добавить маркеры по Y";
            this.VertMarkersPartners.Click += new System.EventHandler(this.toolStripButton17_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 44);
            // 
            // toolStripLabel1
            // 
            this.toolStripLabel1.ForeColor = System.Drawing.Color.Black;
            this.toolStripLabel1.Name = "toolStripLabel1";
            this.toolStripLabel1.Size = new System.Drawing.Size(53, 41);
            this.toolStripLabel1.Text = "Счетчик";
            // 
            // CounterTextBox
            // 
            this.CounterTextBox.AutoSize = false;
            this.CounterTextBox.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.CounterTextBox.Name = "CounterTextBox";
            this.CounterTextBox.ReadOnly = true;
            this.CounterTextBox.Size = new System.Drawing.Size(58, 44);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 44);
            // 
            // toolStripLabel2
            // 
            this.toolStripLabel2.Name = "toolStripLabel2";
            this.toolStripLabel2.Size = new System.Drawing.Size(0, 41);
            // 
            // SpectrAreaButton
            // 
            this.SpectrAreaButton.CheckOnClick = true;
            this.SpectrAreaButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.SpectrAreaButton.ForeColor = System.Drawing.Color.Black;
            this.SpectrAreaButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.SpectrAreaButton.Name = "SpectrAreaButton";
            this.SpectrAreaButton.Size = new System.Drawing.Size(96, 41);
            this.SpectrAreaButton.Text = "Спектр_маркер";
            this.SpectrAreaButton.Click += new System.EventHandler(this.SpectrAreaButton_Click);
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            // 
            // printDialog1
            // 
            this.printDialog1.UseEXDialog = true;
            // 
            // saveFileDialog1
            // 
            this.saveFileDialog1.DefaultExt = "bmp";
            this.saveFileDialog1.Filter = " \"BMP images (.bmp)|*.*\"";
            this.saveFileDialog1.FileOk += new System.ComponentModel.CancelEventHandler(this.saveFileDialog1_FileOk);
            // 
            // backgroundWorker4Panel
            // 
            this.backgroundWorker4Panel.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker1_DoWork);
            // 
            // backgroundWorker4InterPanel
            // 
            this.backgroundWorker4InterPanel.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker1_DoWork_1);
            // 
            // backgroundWorker4InterContPanel
            // 
            this.backgroundWorker4InterContPanel.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker2_DoWork);
            // 
            // OSC_Form
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.SvContainer);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.menuStrip1);
            this.Margin = new System.Windows.Forms.Padding(2);
            this.MinimumSize = new System.Drawing.Size(100, 100);
            this.Name = "OSC_Form";
            this.Size = new System.Drawing.Size(821, 433);
            this.Load += new System.EventHandler(this.fMainForm_Load);
            this.SizeChanged += new System.EventHandler(this.OSC_Form_SizeChanged);
            this.Resize += new System.EventHandler(this.f_MainForm_Resize);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.SvContainer.Panel1.ResumeLayout(false);
            this.SvContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.SvContainer)).EndInit();
            this.SvContainer.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.PotokInterfacePanel.ResumeLayout(false);
            this.InterfaceMenuContext.ResumeLayout(false);
            this.ContactsPanel.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.SvPanel.ResumeLayout(false);
            this.SvPanelContextMenu.ResumeLayout(false);
            this.AutoZoomPanel.ResumeLayout(false);
            this.AutoZoomPanel.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
