namespace IECForm
{
    partial class MainForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.menuStrip = new System.Windows.Forms.MenuStrip();
            this.menuFile = new System.Windows.Forms.ToolStripMenuItem();
            this.menuOpen = new System.Windows.Forms.ToolStripMenuItem();
            this.menuSave = new System.Windows.Forms.ToolStripMenuItem();
            this.menuSaveAs = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.menuExportCID = new System.Windows.Forms.ToolStripMenuItem();
            this.menuExportICD = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.menuExit = new System.Windows.Forms.ToolStripMenuItem();
            this.menuDevice = new System.Windows.Forms.ToolStripMenuItem();
            this.menuFind = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.menuWriteRules = new System.Windows.Forms.ToolStripMenuItem();
            this.menuSendBanks = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.menuStart = new System.Windows.Forms.ToolStripMenuItem();
            this.menuStop = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.menuScanGoose = new System.Windows.Forms.ToolStripMenuItem();
            this.menuScanSv = new System.Windows.Forms.ToolStripMenuItem();
            this.menuSeq = new System.Windows.Forms.ToolStripMenuItem();
            this.menuSeqStart = new System.Windows.Forms.ToolStripMenuItem();
            this.menuSeqStop = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripTextBoxBank = new System.Windows.Forms.ToolStripTextBox();
            this.menuSeqSwitchBank = new System.Windows.Forms.ToolStripMenuItem();
            this.menuView = new System.Windows.Forms.ToolStripMenuItem();
            this.menuShowSvIn = new System.Windows.Forms.ToolStripMenuItem();
            this.tabControlMain = new System.Windows.Forms.TabControl();
            this.tabPageGooseIn = new System.Windows.Forms.TabPage();
            this.gridGooseIn = new System.Windows.Forms.DataGridView();
            this.panelGooseIn = new System.Windows.Forms.FlowLayoutPanel();
            this.ColumnGooseInEnable = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.ColumnGooseInIED = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnGooseInCB = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnGooseInMAC = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnGooseInAppId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnGooseInGoId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnGooseInCont = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.buttonDeleteGooseIn = new System.Windows.Forms.Button();
            this.tabPageGooseOut = new System.Windows.Forms.TabPage();
            this.gridGooseOut = new System.Windows.Forms.DataGridView();
            this.panelGooseOut = new System.Windows.Forms.FlowLayoutPanel();
            this.ColumnGooseOutEnable = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.ColumnGooseOutIED = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnGooseOutCB = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnGooseOutDataSet = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnGooseOutMAC = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnGooseOutAppId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.buttonAddGooseOut = new System.Windows.Forms.Button();
            this.buttonEditGooseOut = new System.Windows.Forms.Button();
            this.buttonDeleteGooseOut = new System.Windows.Forms.Button();
            this.tabPageSvIn = new System.Windows.Forms.TabPage();
            this.gridSvIn = new System.Windows.Forms.DataGridView();
            this.panelSvIn = new System.Windows.Forms.FlowLayoutPanel();
            this.ColumnSvInEnable = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.ColumnSvInId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnSvInMAC = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnSvInAppId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnSvInKI = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnSvInKU = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.buttonAddSvIn = new System.Windows.Forms.Button();
            this.buttonEditSvIn = new System.Windows.Forms.Button();
            this.buttonDeleteSvIn = new System.Windows.Forms.Button();
            this.tabPageSvOut = new System.Windows.Forms.TabPage();
            this.gridSvOut = new System.Windows.Forms.DataGridView();
            this.panelSvOut = new System.Windows.Forms.FlowLayoutPanel();
            this.ColumnSvOutEnable = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.ColumnSvOutId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnSvOutMAC = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnSvOutAppId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnSvOutRate = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.buttonDeleteSvOut = new System.Windows.Forms.Button();
            this.tabPageScan = new System.Windows.Forms.TabPage();
            this.gridScan = new System.Windows.Forms.DataGridView();
            this.panelScan = new System.Windows.Forms.FlowLayoutPanel();
            this.ColumnScanSelect = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.ColumnScanType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnScanId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnScanMAC = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnScanAppId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnScanRate = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.buttonAddScanned = new System.Windows.Forms.Button();
            this.tabPageContacts = new System.Windows.Forms.TabPage();
            this.panelContacts = new System.Windows.Forms.Panel();
            this.tabPageAnalog = new System.Windows.Forms.TabPage();
            this.tabControlAnalog = new System.Windows.Forms.TabControl();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusDevice = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusState = new System.Windows.Forms.ToolStripStatusLabel();
            this.timerLink = new System.Windows.Forms.Timer(this.components);
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.openFileDialogBanks = new System.Windows.Forms.OpenFileDialog();
            this.openFileDialogSeq = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.saveFileDialogSCL = new System.Windows.Forms.SaveFileDialog();
            this.menuStrip.SuspendLayout();
            this.tabControlMain.SuspendLayout();
            this.tabPageGooseIn.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridGooseIn)).BeginInit();
            this.panelGooseIn.SuspendLayout();
            this.tabPageGooseOut.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridGooseOut)).BeginInit();
            this.panelGooseOut.SuspendLayout();
            this.tabPageSvIn.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridSvIn)).BeginInit();
            this.panelSvIn.SuspendLayout();
            this.tabPageSvOut.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridSvOut)).BeginInit();
            this.panelSvOut.SuspendLayout();
            this.tabPageScan.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridScan)).BeginInit();
            this.panelScan.SuspendLayout();
            this.tabPageContacts.SuspendLayout();
            this.tabPageAnalog.SuspendLayout();
            this.statusStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip
            // 
            this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuFile,
            this.menuDevice,
            this.menuSeq,
            this.menuView});
            this.menuStrip.Location = new System.Drawing.Point(0, 0);
            this.menuStrip.Name = "menuStrip";
            this.menuStrip.Size = new System.Drawing.Size(884, 24);
            this.menuStrip.TabIndex = 0;
            // 
            // menuFile
            // 
            this.menuFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuOpen,
            this.menuSave,
            this.menuSaveAs,
            this.toolStripSeparator1,
            this.menuExportCID,
            this.menuExportICD,
            this.toolStripSeparator2,
            this.menuExit});
            this.menuFile.Name = "menuFile";
            this.menuFile.Text = "Файл";
            // 
            // menuOpen
            // 
            this.menuOpen.Name = "menuOpen";
            this.menuOpen.Text = "Открыть...";
            this.menuOpen.Click += new System.EventHandler(this.OnOpen);
            // 
            // menuSave
            // 
            this.menuSave.Name = "menuSave";
            this.menuSave.Text = "Сохранить";
            this.menuSave.Click += new System.EventHandler(this.OnSave);
            // 
            // menuSaveAs
            // 
            this.menuSaveAs.Name = "menuSaveAs";
            this.menuSaveAs.Text = "Сохранить как...";
            this.menuSaveAs.Click += new System.EventHandler(this.OnSaveAs);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            // 
            // menuExportCID
            // 
            this.menuExportCID.Name = "menuExportCID";
            this.menuExportCID.Text = "Экспорт CID...";
            this.menuExportCID.Click += new System.EventHandler(this.OnExportCID);
            // 
            // menuExportICD
            // 
            this.menuExportICD.Name = "menuExportICD";
            this.menuExportICD.Text = "Экспорт ICD...";
            this.menuExportICD.Click += new System.EventHandler(this.OnExportICD);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            // 
            // menuExit
            // 
            this.menuExit.Name = "menuExit";
            this.menuExit.Text = "Выход";
            this.menuExit.Click += new System.EventHandler(this.OnExit);
            // 
            // menuDevice
            // 
            this.menuDevice.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuFind,
            this.toolStripSeparator3,
            this.menuWriteRules,
            this.menuSendBanks,
            this.toolStripSeparator4,
            this.menuStart,
            this.menuStop,
            this.toolStripSeparator5,
            this.menuScanGoose,
            this.menuScanSv});
            this.menuDevice.Name = "menuDevice";
            this.menuDevice.Text = "Устройство";
            // 
            // menuFind
            // 
            this.menuFind.Name = "menuFind";
            this.menuFind.Text = "Поиск устройства...";
            this.menuFind.Click += new System.EventHandler(this.OnFindDevice);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            // 
            // menuWriteRules
            // 
            this.menuWriteRules.Name = "menuWriteRules";
            this.menuWriteRules.Text = "Записать настройки";
            this.menuWriteRules.Click += new System.EventHandler(this.OnWriteRules);
            // 
            // menuSendBanks
            // 
            this.menuSendBanks.Name = "menuSendBanks";
            this.menuSendBanks.Text = "Банки SV из файла...";
            this.menuSendBanks.Click += new System.EventHandler(this.OnSendBanks);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            // 
            // menuStart
            // 
            this.menuStart.Name = "menuStart";
            this.menuStart.Text = "Старт";
            this.menuStart.Click += new System.EventHandler(this.OnStart);
            // 
            // menuStop
            // 
            this.menuStop.Name = "menuStop";
            this.menuStop.Text = "Стоп";
            this.menuStop.Click += new System.EventHandler(this.OnStop);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            // 
            // menuScanGoose
            // 
            this.menuScanGoose.Name = "menuScanGoose";
            this.menuScanGoose.Text = "Сканировать GOOSE";
            this.menuScanGoose.Click += new System.EventHandler(this.OnScanGoose);
            // 
            // menuScanSv
            // 
            this.menuScanSv.Name = "menuScanSv";
            this.menuScanSv.Text = "Сканировать SV";
            this.menuScanSv.Click += new System.EventHandler(this.OnScanSv);
            // 
            // menuSeq
            // 
            this.menuSeq.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuSeqStart,
            this.menuSeqStop,
            this.toolStripSeparator6,
            this.toolStripTextBoxBank,
            this.menuSeqSwitchBank});
            this.menuSeq.Name = "menuSeq";
            this.menuSeq.Text = "Секвенции";
            // 
            // menuSeqStart
            // 
            this.menuSeqStart.Name = "menuSeqStart";
            this.menuSeqStart.Text = "Старт...";
            this.menuSeqStart.Click += new System.EventHandler(this.OnSeqStart);
            // 
            // menuSeqStop
            // 
            this.menuSeqStop.Name = "menuSeqStop";
            this.menuSeqStop.Text = "Стоп";
            this.menuSeqStop.Click += new System.EventHandler(this.OnSeqStop);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            // 
            // toolStripTextBoxBank
            // 
            this.toolStripTextBoxBank.Name = "toolStripTextBoxBank";
            this.toolStripTextBoxBank.Text = "1";
            this.toolStripTextBoxBank.ToolTipText = "Номер банка";
            // 
            // menuSeqSwitchBank
            // 
            this.menuSeqSwitchBank.Name = "menuSeqSwitchBank";
            this.menuSeqSwitchBank.Text = "Переключить банк";
            this.menuSeqSwitchBank.Click += new System.EventHandler(this.OnSeqSwitchBank);
            // 
            // menuView
            // 
            this.menuView.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuShowSvIn});
            this.menuView.Name = "menuView";
            this.menuView.Text = "Вид";
            // 
            // menuShowSvIn
            // 
            this.menuShowSvIn.Name = "menuShowSvIn";
            this.menuShowSvIn.Text = "Входящие SV...";
            this.menuShowSvIn.Click += new System.EventHandler(this.OnShowSvIn);
            // 
            // tabControlMain
            // 
            this.tabControlMain.Controls.Add(this.tabPageGooseIn);
            this.tabControlMain.Controls.Add(this.tabPageGooseOut);
            this.tabControlMain.Controls.Add(this.tabPageSvIn);
            this.tabControlMain.Controls.Add(this.tabPageSvOut);
            this.tabControlMain.Controls.Add(this.tabPageScan);
            this.tabControlMain.Controls.Add(this.tabPageContacts);
            this.tabControlMain.Controls.Add(this.tabPageAnalog);
            this.tabControlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlMain.Location = new System.Drawing.Point(0, 24);
            this.tabControlMain.Name = "tabControlMain";
            this.tabControlMain.SelectedIndex = 0;
            this.tabControlMain.Size = new System.Drawing.Size(884, 515);
            this.tabControlMain.TabIndex = 1;
            this.tabControlMain.SelectedIndexChanged += new System.EventHandler(this.OnTabSelected);
            // 
            // tabPageGooseIn
            // 
            this.tabPageGooseIn.Controls.Add(this.gridGooseIn);
            this.tabPageGooseIn.Controls.Add(this.panelGooseIn);
            this.tabPageGooseIn.Location = new System.Drawing.Point(4, 22);
            this.tabPageGooseIn.Name = "tabPageGooseIn";
            this.tabPageGooseIn.Size = new System.Drawing.Size(876, 489);
            this.tabPageGooseIn.TabIndex = 0;
            this.tabPageGooseIn.Text = "Входящие GOOSE";
            this.tabPageGooseIn.UseVisualStyleBackColor = true;
            // 
            // gridGooseIn
            // 
            this.gridGooseIn.AllowUserToAddRows = false;
            this.gridGooseIn.AllowUserToDeleteRows = false;
            this.gridGooseIn.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.gridGooseIn.BackgroundColor = System.Drawing.Color.LightGray;
            this.gridGooseIn.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gridGooseIn.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnGooseInEnable,
            this.ColumnGooseInIED,
            this.ColumnGooseInCB,
            this.ColumnGooseInMAC,
            this.ColumnGooseInAppId,
            this.ColumnGooseInGoId,
            this.ColumnGooseInCont});
            this.gridGooseIn.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridGooseIn.Location = new System.Drawing.Point(0, 0);
            this.gridGooseIn.MultiSelect = false;
            this.gridGooseIn.Name = "gridGooseIn";
            this.gridGooseIn.RowHeadersVisible = false;
            this.gridGooseIn.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.gridGooseIn.Size = new System.Drawing.Size(876, 454);
            this.gridGooseIn.TabIndex = 0;
            this.gridGooseIn.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnGridEnableChanged);
            this.gridGooseIn.CurrentCellDirtyStateChanged += new System.EventHandler(this.OnGridCurrentCellDirty);
            // 
            // ColumnGooseInEnable
            // 
            this.ColumnGooseInEnable.HeaderText = "Вкл.";
            this.ColumnGooseInEnable.Name = "ColumnGooseInEnable";
            this.ColumnGooseInEnable.FillWeight = 30F;
            // 
            // ColumnGooseInIED
            // 
            this.ColumnGooseInIED.HeaderText = "IED";
            this.ColumnGooseInIED.Name = "ColumnGooseInIED";
            this.ColumnGooseInIED.ReadOnly = true;
            // 
            // ColumnGooseInCB
            // 
            this.ColumnGooseInCB.HeaderText = "Блок управления";
            this.ColumnGooseInCB.Name = "ColumnGooseInCB";
            this.ColumnGooseInCB.ReadOnly = true;
            // 
            // ColumnGooseInMAC
            // 
            this.ColumnGooseInMAC.HeaderText = "MAC адрес";
            this.ColumnGooseInMAC.Name = "ColumnGooseInMAC";
            this.ColumnGooseInMAC.ReadOnly = true;
            // 
            // ColumnGooseInAppId
            // 
            this.ColumnGooseInAppId.HeaderText = "APPID";
            this.ColumnGooseInAppId.Name = "ColumnGooseInAppId";
            this.ColumnGooseInAppId.ReadOnly = true;
            // 
            // ColumnGooseInGoId
            // 
            this.ColumnGooseInGoId.HeaderText = "GoID";
            this.ColumnGooseInGoId.Name = "ColumnGooseInGoId";
            this.ColumnGooseInGoId.ReadOnly = true;
            // 
            // ColumnGooseInCont
            // 
            this.ColumnGooseInCont.HeaderText = "Контакты";
            this.ColumnGooseInCont.Name = "ColumnGooseInCont";
            this.ColumnGooseInCont.ReadOnly = true;
            // 
            // panelGooseIn
            // 
            this.panelGooseIn.Controls.Add(this.buttonDeleteGooseIn);
            this.panelGooseIn.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelGooseIn.Location = new System.Drawing.Point(0, 454);
            this.panelGooseIn.Name = "panelGooseIn";
            this.panelGooseIn.Size = new System.Drawing.Size(876, 35);
            this.panelGooseIn.TabIndex = 1;
            // 
            // buttonDeleteGooseIn
            // 
            this.buttonDeleteGooseIn.Name = "buttonDeleteGooseIn";
            this.buttonDeleteGooseIn.Size = new System.Drawing.Size(100, 25);
            this.buttonDeleteGooseIn.TabIndex = 0;
            this.buttonDeleteGooseIn.Text = "Удалить";
            this.buttonDeleteGooseIn.UseVisualStyleBackColor = true;
            this.buttonDeleteGooseIn.Click += new System.EventHandler(this.OnDeleteGooseIn);
            // 
            // tabPageGooseOut
            // 
            this.tabPageGooseOut.Controls.Add(this.gridGooseOut);
            this.tabPageGooseOut.Controls.Add(this.panelGooseOut);
            this.tabPageGooseOut.Location = new System.Drawing.Point(4, 22);
            this.tabPageGooseOut.Name = "tabPageGooseOut";
            this.tabPageGooseOut.Size = new System.Drawing.Size(876, 489);
            this.tabPageGooseOut.TabIndex = 1;
            this.tabPageGooseOut.Text = "Исходящие GOOSE";
            this.tabPageGooseOut.UseVisualStyleBackColor = true;
            // 
            // gridGooseOut
            // 
            this.gridGooseOut.AllowUserToAddRows = false;
            this.gridGooseOut.AllowUserToDeleteRows = false;
            this.gridGooseOut.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.gridGooseOut.BackgroundColor = System.Drawing.Color.LightGray;
            this.gridGooseOut.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gridGooseOut.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnGooseOutEnable,
            this.ColumnGooseOutIED,
            this.ColumnGooseOutCB,
            this.ColumnGooseOutDataSet,
            this.ColumnGooseOutMAC,
            this.ColumnGooseOutAppId});
            this.gridGooseOut.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridGooseOut.Location = new System.Drawing.Point(0, 0);
            this.gridGooseOut.MultiSelect = false;
            this.gridGooseOut.Name = "gridGooseOut";
            this.gridGooseOut.RowHeadersVisible = false;
            this.gridGooseOut.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.gridGooseOut.Size = new System.Drawing.Size(876, 454);
            this.gridGooseOut.TabIndex = 0;
            this.gridGooseOut.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnGridEnableChanged);
            this.gridGooseOut.CurrentCellDirtyStateChanged += new System.EventHandler(this.OnGridCurrentCellDirty);
            // 
            // ColumnGooseOutEnable
            // 
            this.ColumnGooseOutEnable.HeaderText = "Вкл.";
            this.ColumnGooseOutEnable.Name = "ColumnGooseOutEnable";
            this.ColumnGooseOutEnable.FillWeight = 30F;
            // 
            // ColumnGooseOutIED
            // 
            this.ColumnGooseOutIED.HeaderText = "IED";
            this.ColumnGooseOutIED.Name = "ColumnGooseOutIED";
            this.ColumnGooseOutIED.ReadOnly = true;
            // 
            // ColumnGooseOutCB
            // 
            this.ColumnGooseOutCB.HeaderText = "Блок управления";
            this.ColumnGooseOutCB.Name = "ColumnGooseOutCB";
            this.ColumnGooseOutCB.ReadOnly = true;
            // 
            // ColumnGooseOutDataSet
            // 
            this.ColumnGooseOutDataSet.HeaderText = "DataSet";
            this.ColumnGooseOutDataSet.Name = "ColumnGooseOutDataSet";
            this.ColumnGooseOutDataSet.ReadOnly = true;
            // 
            // ColumnGooseOutMAC
            // 
            this.ColumnGooseOutMAC.HeaderText = "MAC адрес";
            this.ColumnGooseOutMAC.Name = "ColumnGooseOutMAC";
            this.ColumnGooseOutMAC.ReadOnly = true;
            // 
            // ColumnGooseOutAppId
            // 
            this.ColumnGooseOutAppId.HeaderText = "APPID";
            this.ColumnGooseOutAppId.Name = "ColumnGooseOutAppId";
            this.ColumnGooseOutAppId.ReadOnly = true;
            // 
            // panelGooseOut
            // 
            this.panelGooseOut.Controls.Add(this.buttonAddGooseOut);
            this.panelGooseOut.Controls.Add(this.buttonEditGooseOut);
            this.panelGooseOut.Controls.Add(this.buttonDeleteGooseOut);
            this.panelGooseOut.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelGooseOut.Location = new System.Drawing.Point(0, 454);
            this.panelGooseOut.Name = "panelGooseOut";
            this.panelGooseOut.Size = new System.Drawing.Size(876, 35);
            this.panelGooseOut.TabIndex = 1;
            // 
            // buttonAddGooseOut
            // 
            this.buttonAddGooseOut.Name = "buttonAddGooseOut";
            this.buttonAddGooseOut.Size = new System.Drawing.Size(100, 25);
            this.buttonAddGooseOut.TabIndex = 0;
            this.buttonAddGooseOut.Text = "Добавить";
            this.buttonAddGooseOut.UseVisualStyleBackColor = true;
            this.buttonAddGooseOut.Click += new System.EventHandler(this.OnAddGooseOut);
            // 
            // buttonEditGooseOut
            // 
            this.buttonEditGooseOut.Name = "buttonEditGooseOut";
            this.buttonEditGooseOut.Size = new System.Drawing.Size(100, 25);
            this.buttonEditGooseOut.TabIndex = 1;
            this.buttonEditGooseOut.Text = "Изменить";
            this.buttonEditGooseOut.UseVisualStyleBackColor = true;
            this.buttonEditGooseOut.Click += new System.EventHandler(this.OnEditGooseOut);
            // 
            // buttonDeleteGooseOut
            // 
            this.buttonDeleteGooseOut.Name = "buttonDeleteGooseOut";
            this.buttonDeleteGooseOut.Size = new System.Drawing.Size(100, 25);
            this.buttonDeleteGooseOut.TabIndex = 2;
            this.buttonDeleteGooseOut.Text = "Удалить";
            this.buttonDeleteGooseOut.UseVisualStyleBackColor = true;
            this.buttonDeleteGooseOut.Click += new System.EventHandler(this.OnDeleteGooseOut);
            // 
            // tabPageSvIn
            // 
            this.tabPageSvIn.Controls.Add(this.gridSvIn);
            this.tabPageSvIn.Controls.Add(this.panelSvIn);
            this.tabPageSvIn.Location = new System.Drawing.Point(4, 22);
            this.tabPageSvIn.Name = "tabPageSvIn";
            this.tabPageSvIn.Size = new System.Drawing.Size(876, 489);
            this.tabPageSvIn.TabIndex = 2;
            this.tabPageSvIn.Text = "Входящие SV";
            this.tabPageSvIn.UseVisualStyleBackColor = true;
            // 
            // gridSvIn
            // 
            this.gridSvIn.AllowUserToAddRows = false;
            this.gridSvIn.AllowUserToDeleteRows = false;
            this.gridSvIn.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.gridSvIn.BackgroundColor = System.Drawing.Color.LightGray;
            this.gridSvIn.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gridSvIn.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnSvInEnable,
            this.ColumnSvInId,
            this.ColumnSvInMAC,
            this.ColumnSvInAppId,
            this.ColumnSvInKI,
            this.ColumnSvInKU});
            this.gridSvIn.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridSvIn.Location = new System.Drawing.Point(0, 0);
            this.gridSvIn.MultiSelect = false;
            this.gridSvIn.Name = "gridSvIn";
            this.gridSvIn.RowHeadersVisible = false;
            this.gridSvIn.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.gridSvIn.Size = new System.Drawing.Size(876, 454);
            this.gridSvIn.TabIndex = 0;
            this.gridSvIn.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnGridEnableChanged);
            this.gridSvIn.CurrentCellDirtyStateChanged += new System.EventHandler(this.OnGridCurrentCellDirty);
            // 
            // ColumnSvInEnable
            // 
            this.ColumnSvInEnable.HeaderText = "Вкл.";
            this.ColumnSvInEnable.Name = "ColumnSvInEnable";
            this.ColumnSvInEnable.FillWeight = 30F;
            // 
            // ColumnSvInId
            // 
            this.ColumnSvInId.HeaderText = "SvID";
            this.ColumnSvInId.Name = "ColumnSvInId";
            this.ColumnSvInId.ReadOnly = true;
            // 
            // ColumnSvInMAC
            // 
            this.ColumnSvInMAC.HeaderText = "MAC адрес";
            this.ColumnSvInMAC.Name = "ColumnSvInMAC";
            this.ColumnSvInMAC.ReadOnly = true;
            // 
            // ColumnSvInAppId
            // 
            this.ColumnSvInAppId.HeaderText = "APPID";
            this.ColumnSvInAppId.Name = "ColumnSvInAppId";
            this.ColumnSvInAppId.ReadOnly = true;
            // 
            // ColumnSvInKI
            // 
            this.ColumnSvInKI.HeaderText = "KI";
            this.ColumnSvInKI.Name = "ColumnSvInKI";
            this.ColumnSvInKI.ReadOnly = true;
            // 
            // ColumnSvInKU
            // 
            this.ColumnSvInKU.HeaderText = "KU";
            this.ColumnSvInKU.Name = "ColumnSvInKU";
            this.ColumnSvInKU.ReadOnly = true;
            // 
            // panelSvIn
            // 
            this.panelSvIn.Controls.Add(this.buttonAddSvIn);
            this.panelSvIn.Controls.Add(this.buttonEditSvIn);
            this.panelSvIn.Controls.Add(this.buttonDeleteSvIn);
            this.panelSvIn.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelSvIn.Location = new System.Drawing.Point(0, 454);
            this.panelSvIn.Name = "panelSvIn";
            this.panelSvIn.Size = new System.Drawing.Size(876, 35);
            this.panelSvIn.TabIndex = 1;
            // 
            // buttonAddSvIn
            // 
            this.buttonAddSvIn.Name = "buttonAddSvIn";
            this.buttonAddSvIn.Size = new System.Drawing.Size(100, 25);
            this.buttonAddSvIn.TabIndex = 0;
            this.buttonAddSvIn.Text = "Добавить";
            this.buttonAddSvIn.UseVisualStyleBackColor = true;
            this.buttonAddSvIn.Click += new System.EventHandler(this.OnAddSvIn);
            // 
            // buttonEditSvIn
            // 
            this.buttonEditSvIn.Name = "buttonEditSvIn";
            this.buttonEditSvIn.Size = new System.Drawing.Size(100, 25);
            this.buttonEditSvIn.TabIndex = 1;
            this.buttonEditSvIn.Text = "Изменить";
            this.buttonEditSvIn.UseVisualStyleBackColor = true;
            this.buttonEditSvIn.Click += new System.EventHandler(this.OnEditSvIn);
            // 
            // buttonDeleteSvIn
            // 
            this.buttonDeleteSvIn.Name = "buttonDeleteSvIn";
            this.buttonDeleteSvIn.Size = new System.Drawing.Size(100, 25);
            this.buttonDeleteSvIn.TabIndex = 2;
            this.buttonDeleteSvIn.Text = "Удалить";
            this.buttonDeleteSvIn.UseVisualStyleBackColor = true;
            this.buttonDeleteSvIn.Click += new System.EventHandler(this.OnDeleteSvIn);
            // 
            // tabPageSvOut
            // 
            this.tabPageSvOut.Controls.Add(this.gridSvOut);
            this.tabPageSvOut.Controls.Add(this.panelSvOut);
            this.tabPageSvOut.Location = new System.Drawing.Point(4, 22);
            this.tabPageSvOut.Name = "tabPageSvOut";
            this.tabPageSvOut.Size = new System.Drawing.Size(876, 489);
            this.tabPageSvOut.TabIndex = 3;
            this.tabPageSvOut.Text = "Исходящие SV";
            this.tabPageSvOut.UseVisualStyleBackColor = true;
            // 
            // gridSvOut
            // 
            this.gridSvOut.AllowUserToAddRows = false;
            this.gridSvOut.AllowUserToDeleteRows = false;
            this.gridSvOut.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.gridSvOut.BackgroundColor = System.Drawing.Color.LightGray;
            this.gridSvOut.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gridSvOut.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnSvOutEnable,
            this.ColumnSvOutId,
            this.ColumnSvOutMAC,
            this.ColumnSvOutAppId,
            this.ColumnSvOutRate});
            this.gridSvOut.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridSvOut.Location = new System.Drawing.Point(0, 0);
            this.gridSvOut.MultiSelect = false;
            this.gridSvOut.Name = "gridSvOut";
            this.gridSvOut.RowHeadersVisible = false;
            this.gridSvOut.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.gridSvOut.Size = new System.Drawing.Size(876, 454);
            this.gridSvOut.TabIndex = 0;
            this.gridSvOut.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnGridEnableChanged);
            this.gridSvOut.CurrentCellDirtyStateChanged += new System.EventHandler(this.OnGridCurrentCellDirty);
            // 
            // ColumnSvOutEnable
            // 
            this.ColumnSvOutEnable.HeaderText = "Вкл.";
            this.ColumnSvOutEnable.Name = "ColumnSvOutEnable";
            this.ColumnSvOutEnable.FillWeight = 30F;
            // 
            // ColumnSvOutId
            // 
            this.ColumnSvOutId.HeaderText = "SvID";
            this.ColumnSvOutId.Name = "ColumnSvOutId";
            this.ColumnSvOutId.ReadOnly = true;
            // 
            // ColumnSvOutMAC
            // 
            this.ColumnSvOutMAC.HeaderText = "MAC адрес";
            this.ColumnSvOutMAC.Name = "ColumnSvOutMAC";
            this.ColumnSvOutMAC.ReadOnly = true;
            // 
            // ColumnSvOutAppId
            // 
            this.ColumnSvOutAppId.HeaderText = "APPID";
            this.ColumnSvOutAppId.Name = "ColumnSvOutAppId";
            this.ColumnSvOutAppId.ReadOnly = true;
            // 
            // ColumnSvOutRate
            // 
            this.ColumnSvOutRate.HeaderText = "Выб./пер.";
            this.ColumnSvOutRate.Name = "ColumnSvOutRate";
            this.ColumnSvOutRate.ReadOnly = true;
            // 
            // panelSvOut
            // 
            this.panelSvOut.Controls.Add(this.buttonDeleteSvOut);
            this.panelSvOut.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelSvOut.Location = new System.Drawing.Point(0, 454);
            this.panelSvOut.Name = "panelSvOut";
            this.panelSvOut.Size = new System.Drawing.Size(876, 35);
            this.panelSvOut.TabIndex = 1;
            // 
            // buttonDeleteSvOut
            // 
            this.buttonDeleteSvOut.Name = "buttonDeleteSvOut";
            this.buttonDeleteSvOut.Size = new System.Drawing.Size(100, 25);
            this.buttonDeleteSvOut.TabIndex = 0;
            this.buttonDeleteSvOut.Text = "Удалить";
            this.buttonDeleteSvOut.UseVisualStyleBackColor = true;
            this.buttonDeleteSvOut.Click += new System.EventHandler(this.OnDeleteSvOut);
            // 
            // tabPageScan
            // 
            this.tabPageScan.Controls.Add(this.gridScan);
            this.tabPageScan.Controls.Add(this.panelScan);
            this.tabPageScan.Location = new System.Drawing.Point(4, 22);
            this.tabPageScan.Name = "tabPageScan";
            this.tabPageScan.Size = new System.Drawing.Size(876, 489);
            this.tabPageScan.TabIndex = 4;
            this.tabPageScan.Text = "Сканирование";
            this.tabPageScan.UseVisualStyleBackColor = true;
            // 
            // gridScan
            // 
            this.gridScan.AllowUserToAddRows = false;
            this.gridScan.AllowUserToDeleteRows = false;
            this.gridScan.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.gridScan.BackgroundColor = System.Drawing.Color.LightGray;
            this.gridScan.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gridScan.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnScanSelect,
            this.ColumnScanType,
            this.ColumnScanId,
            this.ColumnScanMAC,
            this.ColumnScanAppId,
            this.ColumnScanRate});
            this.gridScan.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridScan.Location = new System.Drawing.Point(0, 0);
            this.gridScan.MultiSelect = false;
            this.gridScan.Name = "gridScan";
            this.gridScan.RowHeadersVisible = false;
            this.gridScan.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.gridScan.Size = new System.Drawing.Size(876, 454);
            this.gridScan.TabIndex = 0;
            this.gridScan.CurrentCellDirtyStateChanged += new System.EventHandler(this.OnGridCurrentCellDirty);
            // 
            // ColumnScanSelect
            // 
            this.ColumnScanSelect.HeaderText = "Выбор";
            this.ColumnScanSelect.Name = "ColumnScanSelect";
            this.ColumnScanSelect.FillWeight = 30F;
            // 
            // ColumnScanType
            // 
            this.ColumnScanType.HeaderText = "Тип";
            this.ColumnScanType.Name = "ColumnScanType";
            this.ColumnScanType.ReadOnly = true;
            // 
            // ColumnScanId
            // 
            this.ColumnScanId.HeaderText = "ID";
            this.ColumnScanId.Name = "ColumnScanId";
            this.ColumnScanId.ReadOnly = true;
            // 
            // ColumnScanMAC
            // 
            this.ColumnScanMAC.HeaderText = "MAC адрес";
            this.ColumnScanMAC.Name = "ColumnScanMAC";
            this.ColumnScanMAC.ReadOnly = true;
            // 
            // ColumnScanAppId
            // 
            this.ColumnScanAppId.HeaderText = "APPID";
            this.ColumnScanAppId.Name = "ColumnScanAppId";
            this.ColumnScanAppId.ReadOnly = true;
            // 
            // ColumnScanRate
            // 
            this.ColumnScanRate.HeaderText = "Выб./пер.";
            this.ColumnScanRate.Name = "ColumnScanRate";
            this.ColumnScanRate.ReadOnly = true;
            // 
            // panelScan
            // 
            this.panelScan.Controls.Add(this.buttonAddScanned);
            this.panelScan.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelScan.Location = new System.Drawing.Point(0, 454);
            this.panelScan.Name = "panelScan";
            this.panelScan.Size = new System.Drawing.Size(876, 35);
            this.panelScan.TabIndex = 1;
            // 
            // buttonAddScanned
            // 
            this.buttonAddScanned.Name = "buttonAddScanned";
            this.buttonAddScanned.Size = new System.Drawing.Size(140, 25);
            this.buttonAddScanned.TabIndex = 0;
            this.buttonAddScanned.Text = "Добавить выбранные";
            this.buttonAddScanned.UseVisualStyleBackColor = true;
            this.buttonAddScanned.Click += new System.EventHandler(this.OnAddScanned);
            // 
            // tabPageContacts
            // 
            this.tabPageContacts.Controls.Add(this.panelContacts);
            this.tabPageContacts.Location = new System.Drawing.Point(4, 22);
            this.tabPageContacts.Name = "tabPageContacts";
            this.tabPageContacts.Size = new System.Drawing.Size(876, 489);
            this.tabPageContacts.TabIndex = 5;
            this.tabPageContacts.Text = "Перенаправление контактов";
            this.tabPageContacts.UseVisualStyleBackColor = true;
            // 
            // panelContacts
            // 
            this.panelContacts.AutoScroll = true;
            this.panelContacts.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelContacts.Location = new System.Drawing.Point(0, 0);
            this.panelContacts.Name = "panelContacts";
            this.panelContacts.Size = new System.Drawing.Size(876, 489);
            this.panelContacts.TabIndex = 0;
            // 
            // tabPageAnalog
            // 
            this.tabPageAnalog.Controls.Add(this.tabControlAnalog);
            this.tabPageAnalog.Location = new System.Drawing.Point(4, 22);
            this.tabPageAnalog.Name = "tabPageAnalog";
            this.tabPageAnalog.Size = new System.Drawing.Size(876, 489);
            this.tabPageAnalog.TabIndex = 6;
            this.tabPageAnalog.Text = "Аналоговые выходы";
            this.tabPageAnalog.UseVisualStyleBackColor = true;
            // 
            // tabControlAnalog
            // 
            this.tabControlAnalog.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlAnalog.Location = new System.Drawing.Point(0, 0);
            this.tabControlAnalog.Name = "tabControlAnalog";
            this.tabControlAnalog.SelectedIndex = 0;
            this.tabControlAnalog.Size = new System.Drawing.Size(876, 489);
            this.tabControlAnalog.TabIndex = 0;
            // 
            // statusStrip
            // 
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusDevice,
            this.toolStripStatusState});
            this.statusStrip.Location = new System.Drawing.Point(0, 539);
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.Size = new System.Drawing.Size(884, 22);
            this.statusStrip.TabIndex = 2;
            // 
            // toolStripStatusDevice
            // 
            this.toolStripStatusDevice.BackColor = System.Drawing.Color.Red;
            this.toolStripStatusDevice.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.toolStripStatusDevice.Name = "toolStripStatusDevice";
            this.toolStripStatusDevice.Size = new System.Drawing.Size(70, 17);
            this.toolStripStatusDevice.Text = "Нет связи";
            this.toolStripStatusDevice.ToolTipText = "Отсутствует соединение с устройством";
            // 
            // toolStripStatusState
            // 
            this.toolStripStatusState.Name = "toolStripStatusState";
            this.toolStripStatusState.Size = new System.Drawing.Size(799, 17);
            this.toolStripStatusState.Spring = true;
            this.toolStripStatusState.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // timerLink
            // 
            this.timerLink.Interval = 2000;
            this.timerLink.Tick += new System.EventHandler(this.OnLinkTimer);
            // 
            // openFileDialog
            // 
            this.openFileDialog.Filter = "Файлы конфигурации (*.xml)|*.xml";
            // 
            // saveFileDialog
            // 
            this.saveFileDialog.Filter = "Файлы конфигурации (*.xml)|*.xml";
            // 
            // openFileDialogBanks
            // 
            this.openFileDialogBanks.Filter = "Файлы банков (*.xml)|*.xml";
            // 
            // openFileDialogSeq
            // 
            this.openFileDialogSeq.Filter = "Все файлы (*.*)|*.*";
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(884, 561);
            this.Controls.Add(this.tabControlMain);
            this.Controls.Add(this.statusStrip);
            this.Controls.Add(this.menuStrip);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip;
            this.MinimumSize = new System.Drawing.Size(640, 400);
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "РЕТОМ-61850";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.OnFormClosed);
            this.menuStrip.ResumeLayout(false);
            this.menuStrip.PerformLayout();
            this.tabControlMain.ResumeLayout(false);
            this.tabPageGooseIn.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridGooseIn)).EndInit();
            this.panelGooseIn.ResumeLayout(false);
            this.tabPageGooseOut.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridGooseOut)).EndInit();
            this.panelGooseOut.ResumeLayout(false);
            this.tabPageSvIn.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridSvIn)).EndInit();
            this.panelSvIn.ResumeLayout(false);
            this.tabPageSvOut.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridSvOut)).EndInit();
            this.panelSvOut.ResumeLayout(false);
            this.tabPageScan.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridScan)).EndInit();
            this.panelScan.ResumeLayout(false);
            this.tabPageContacts.ResumeLayout(false);
            this.tabPageAnalog.ResumeLayout(false);
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.MenuStrip menuStrip;
        private System.Windows.Forms.ToolStripMenuItem menuFile;
        private System.Windows.Forms.ToolStripMenuItem menuOpen;
        private System.Windows.Forms.ToolStripMenuItem menuSave;
        private System.Windows.Forms.ToolStripMenuItem menuSaveAs;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem menuExportCID;
        private System.Windows.Forms.ToolStripMenuItem menuExportICD;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem menuExit;
        private System.Windows.Forms.ToolStripMenuItem menuDevice;
        private System.Windows.Forms.ToolStripMenuItem menuFind;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem menuWriteRules;
        private System.Windows.Forms.ToolStripMenuItem menuSendBanks;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem menuStart;
        private System.Windows.Forms.ToolStripMenuItem menuStop;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripMenuItem menuScanGoose;
        private System.Windows.Forms.ToolStripMenuItem menuScanSv;
        private System.Windows.Forms.ToolStripMenuItem menuSeq;
        private System.Windows.Forms.ToolStripMenuItem menuSeqStart;
        private System.Windows.Forms.ToolStripMenuItem menuSeqStop;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripTextBox toolStripTextBoxBank;
        private System.Windows.Forms.ToolStripMenuItem menuSeqSwitchBank;
        private System.Windows.Forms.ToolStripMenuItem menuView;
        private System.Windows.Forms.ToolStripMenuItem menuShowSvIn;
        private System.Windows.Forms.TabControl tabControlMain;
        private System.Windows.Forms.TabPage tabPageGooseIn;
        private System.Windows.Forms.DataGridView gridGooseIn;
        private System.Windows.Forms.FlowLayoutPanel panelGooseIn;
        private System.Windows.Forms.DataGridViewCheckBoxColumn ColumnGooseInEnable;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnGooseInIED;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnGooseInCB;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnGooseInMAC;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnGooseInAppId;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnGooseInGoId;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnGooseInCont;
        private System.Windows.Forms.Button buttonDeleteGooseIn;
        private System.Windows.Forms.TabPage tabPageGooseOut;
        private System.Windows.Forms.DataGridView gridGooseOut;
        private System.Windows.Forms.FlowLayoutPanel panelGooseOut;
        private System.Windows.Forms.DataGridViewCheckBoxColumn ColumnGooseOutEnable;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnGooseOutIED;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnGooseOutCB;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnGooseOutDataSet;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnGooseOutMAC;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnGooseOutAppId;
        private System.Windows.Forms.Button buttonAddGooseOut;
        private System.Windows.Forms.Button buttonEditGooseOut;
        private System.Windows.Forms.Button buttonDeleteGooseOut;
        private System.Windows.Forms.TabPage tabPageSvIn;
        private System.Windows.Forms.DataGridView gridSvIn;
        private System.Windows.Forms.FlowLayoutPanel panelSvIn;
        private System.Windows.Forms.DataGridViewCheckBoxColumn ColumnSvInEnable;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnSvInId;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnSvInMAC;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnSvInAppId;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnSvInKI;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnSvInKU;
        private System.Windows.Forms.Button buttonAddSvIn;
        private System.Windows.Forms.Button buttonEditSvIn;
        private System.Windows.Forms.Button buttonDeleteSvIn;
        private System.Windows.Forms.TabPage tabPageSvOut;
        private System.Windows.Forms.DataGridView gridSvOut;
        private System.Windows.Forms.FlowLayoutPanel panelSvOut;
        private System.Windows.Forms.DataGridViewCheckBoxColumn ColumnSvOutEnable;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnSvOutId;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnSvOutMAC;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnSvOutAppId;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnSvOutRate;
        private System.Windows.Forms.Button buttonDeleteSvOut;
        private System.Windows.Forms.TabPage tabPageScan;
        private System.Windows.Forms.DataGridView gridScan;
        private System.Windows.Forms.FlowLayoutPanel panelScan;
        private System.Windows.Forms.DataGridViewCheckBoxColumn ColumnScanSelect;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnScanType;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnScanId;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnScanMAC;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnScanAppId;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnScanRate;
        private System.Windows.Forms.Button buttonAddScanned;
        private System.Windows.Forms.TabPage tabPageContacts;
        private System.Windows.Forms.Panel panelContacts;
        private System.Windows.Forms.TabPage tabPageAnalog;
        private System.Windows.Forms.TabControl tabControlAnalog;
        private System.Windows.Forms.StatusStrip statusStrip;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusDevice;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusState;
        private System.Windows.Forms.Timer timerLink;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.OpenFileDialog openFileDialogBanks;
        private System.Windows.Forms.OpenFileDialog openFileDialogSeq;
        private System.Windows.Forms.SaveFileDialog saveFileDialog;
        private System.Windows.Forms.SaveFileDialog saveFileDialogSCL;
    }
}
