namespace IECForm
{
    partial class GooseOutForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GooseOutForm));
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.UpDownQuality = new System.Windows.Forms.NumericUpDown();
            this.comboBoxNdsCom = new System.Windows.Forms.ComboBox();
            this.labelQualityHex = new System.Windows.Forms.Label();
            this.labelIEDName = new System.Windows.Forms.Label();
            this.UpDownCofRev = new System.Windows.Forms.NumericUpDown();
            this.labelMacAddr = new System.Windows.Forms.Label();
            this.comboBoxTest = new System.Windows.Forms.ComboBox();
            this.UpDownAppId = new System.Windows.Forms.NumericUpDown();
            this.textBoxGoId = new System.Windows.Forms.TextBox();
            this.labelAppId = new System.Windows.Forms.Label();
            this.textBoxGoCBName = new System.Windows.Forms.TextBox();
            this.DestAddrControl = new NetCommonClasses.MACcontrol();
            this.textBoxDataSetName = new System.Windows.Forms.TextBox();
            this.labelVLanId = new System.Windows.Forms.Label();
            this.UpDownVLANPr = new System.Windows.Forms.NumericUpDown();
            this.UpDownVLANId = new System.Windows.Forms.NumericUpDown();
            this.labelVLanPr = new System.Windows.Forms.Label();
            this.labelNDSCom = new System.Windows.Forms.Label();
            this.labelDataSetName = new System.Windows.Forms.Label();
            this.labelConfRev = new System.Windows.Forms.Label();
            this.labelGoCBName = new System.Windows.Forms.Label();
            this.labelGoId = new System.Windows.Forms.Label();
            this.textBoxIEDName = new System.Windows.Forms.TextBox();
            this.labelTest = new System.Windows.Forms.Label();
            this.comboBoxQualitySeq = new System.Windows.Forms.ComboBox();
            this.comboBoxContSeq = new System.Windows.Forms.ComboBox();
            this.checkBoxAsStructure = new System.Windows.Forms.CheckBox();
            this.labelCont1 = new System.Windows.Forms.Label();
            this.labelCont2 = new System.Windows.Forms.Label();
            this.comboBoxCont1 = new System.Windows.Forms.ComboBox();
            this.comboBoxCont2 = new System.Windows.Forms.ComboBox();
            this.labelCont3 = new System.Windows.Forms.Label();
            this.comboBoxCont3 = new System.Windows.Forms.ComboBox();
            this.labelCont4 = new System.Windows.Forms.Label();
            this.comboBoxCont32 = new System.Windows.Forms.ComboBox();
            this.comboBoxCont4 = new System.Windows.Forms.ComboBox();
            this.labelCont32 = new System.Windows.Forms.Label();
            this.comboBoxCont31 = new System.Windows.Forms.ComboBox();
            this.labelCont5 = new System.Windows.Forms.Label();
            this.comboBoxCont30 = new System.Windows.Forms.ComboBox();
            this.labelCont31 = new System.Windows.Forms.Label();
            this.comboBoxCont5 = new System.Windows.Forms.ComboBox();
            this.comboBoxCont29 = new System.Windows.Forms.ComboBox();
            this.labelCont6 = new System.Windows.Forms.Label();
            this.labelCont30 = new System.Windows.Forms.Label();
            this.comboBoxCont28 = new System.Windows.Forms.ComboBox();
            this.comboBoxCont6 = new System.Windows.Forms.ComboBox();
            this.comboBoxCont27 = new System.Windows.Forms.ComboBox();
            this.labelCont29 = new System.Windows.Forms.Label();
            this.labelCont7 = new System.Windows.Forms.Label();
            this.comboBoxCont26 = new System.Windows.Forms.ComboBox();
            this.comboBoxCont7 = new System.Windows.Forms.ComboBox();
            this.labelCont28 = new System.Windows.Forms.Label();
            this.comboBoxCont25 = new System.Windows.Forms.ComboBox();
            this.labelCont8 = new System.Windows.Forms.Label();
            this.comboBoxCont8 = new System.Windows.Forms.ComboBox();
            this.labelCont27 = new System.Windows.Forms.Label();
            this.labelCont9 = new System.Windows.Forms.Label();
            this.comboBoxCont9 = new System.Windows.Forms.ComboBox();
            this.labelCont10 = new System.Windows.Forms.Label();
            this.labelCont26 = new System.Windows.Forms.Label();
            this.comboBoxCont10 = new System.Windows.Forms.ComboBox();
            this.labelCont11 = new System.Windows.Forms.Label();
            this.comboBoxCont11 = new System.Windows.Forms.ComboBox();
            this.labelCont25 = new System.Windows.Forms.Label();
            this.labelCont12 = new System.Windows.Forms.Label();
            this.comboBoxCont24 = new System.Windows.Forms.ComboBox();
            this.comboBoxCont12 = new System.Windows.Forms.ComboBox();
            this.labelCont24 = new System.Windows.Forms.Label();
            this.comboBoxCont23 = new System.Windows.Forms.ComboBox();
            this.labelCont13 = new System.Windows.Forms.Label();
            this.comboBoxCont22 = new System.Windows.Forms.ComboBox();
            this.labelCont23 = new System.Windows.Forms.Label();
            this.comboBoxCont13 = new System.Windows.Forms.ComboBox();
            this.comboBoxCont21 = new System.Windows.Forms.ComboBox();
            this.labelCont14 = new System.Windows.Forms.Label();
            this.labelCont22 = new System.Windows.Forms.Label();
            this.comboBoxCont20 = new System.Windows.Forms.ComboBox();
            this.comboBoxCont14 = new System.Windows.Forms.ComboBox();
            this.comboBoxCont19 = new System.Windows.Forms.ComboBox();
            this.labelCont21 = new System.Windows.Forms.Label();
            this.labelCont15 = new System.Windows.Forms.Label();
            this.comboBoxCont18 = new System.Windows.Forms.ComboBox();
            this.comboBoxCont15 = new System.Windows.Forms.ComboBox();
            this.labelCont20 = new System.Windows.Forms.Label();
            this.comboBoxCont17 = new System.Windows.Forms.ComboBox();
            this.labelCont16 = new System.Windows.Forms.Label();
            this.comboBoxCont16 = new System.Windows.Forms.ComboBox();
            this.labelCont19 = new System.Windows.Forms.Label();
            this.labelCont17 = new System.Windows.Forms.Label();
            this.labelCont18 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.labelCont33 = new System.Windows.Forms.Label();
            this.comboBoxCont33 = new System.Windows.Forms.ComboBox();
            this.labelCont34 = new System.Windows.Forms.Label();
            this.comboBoxCont34 = new System.Windows.Forms.ComboBox();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel5 = new System.Windows.Forms.TableLayoutPanel();
            this.label14 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.UpDownMaxTime = new System.Windows.Forms.NumericUpDown();
            this.UpDownMinTime = new System.Windows.Forms.NumericUpDown();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.comboBoxUTCSeq = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.tableLayoutContTypes = new System.Windows.Forms.TableLayoutPanel();
            this.label2 = new System.Windows.Forms.Label();
            this.comboBoxContAll = new System.Windows.Forms.ComboBox();
            this.label16 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.UpDownQuality)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.UpDownCofRev)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.UpDownAppId)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.UpDownVLANPr)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.UpDownVLANId)).BeginInit();
            this.tableLayoutPanel2.SuspendLayout();
            this.tableLayoutPanel5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.UpDownMaxTime)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.UpDownMinTime)).BeginInit();
            this.tableLayoutPanel3.SuspendLayout();
            this.tableLayoutContTypes.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonOK.Location = new System.Drawing.Point(253, 500);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(65, 23);
            this.buttonOK.TabIndex = 0;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.OnOK);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(324, 500);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(65, 23);
            this.buttonCancel.TabIndex = 1;
            this.buttonCancel.Text = "Отмена";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.OnCancel);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.CellBorderStyle = System.Windows.Forms.TableLayoutPanelCellBorderStyle.Single;
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 99F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.UpDownQuality, 1, 11);
            this.tableLayoutPanel1.Controls.Add(this.comboBoxNdsCom, 1, 10);
            this.tableLayoutPanel1.Controls.Add(this.labelQualityHex, 0, 11);
            this.tableLayoutPanel1.Controls.Add(this.labelIEDName, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.UpDownCofRev, 1, 9);
            this.tableLayoutPanel1.Controls.Add(this.labelMacAddr, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.comboBoxTest, 1, 8);
            this.tableLayoutPanel1.Controls.Add(this.UpDownAppId, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.textBoxGoId, 1, 7);
            this.tableLayoutPanel1.Controls.Add(this.labelAppId, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.textBoxGoCBName, 1, 6);
            this.tableLayoutPanel1.Controls.Add(this.DestAddrControl, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.textBoxDataSetName, 1, 5);
            this.tableLayoutPanel1.Controls.Add(this.labelVLanId, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.UpDownVLANPr, 1, 4);
            this.tableLayoutPanel1.Controls.Add(this.UpDownVLANId, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.labelVLanPr, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.labelNDSCom, 0, 10);
            this.tableLayoutPanel1.Controls.Add(this.labelDataSetName, 0, 5);
            this.tableLayoutPanel1.Controls.Add(this.labelConfRev, 0, 9);
            this.tableLayoutPanel1.Controls.Add(this.labelGoCBName, 0, 6);
            this.tableLayoutPanel1.Controls.Add(this.labelGoId, 0, 7);
            this.tableLayoutPanel1.Controls.Add(this.textBoxIEDName, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.labelTest, 0, 8);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(7, 5);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 12;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(276, 306);
            this.tableLayoutPanel1.TabIndex = 10;
            // 
            // UpDownQuality
            // 
            this.UpDownQuality.Hexadecimal = true;
            this.UpDownQuality.Location = new System.Drawing.Point(104, 279);
            this.UpDownQuality.Maximum = new decimal(new int[] {
            8191,
            0,
            0,
            0});
            this.UpDownQuality.Name = "UpDownQuality";
            this.UpDownQuality.Size = new System.Drawing.Size(168, 20);
            this.UpDownQuality.TabIndex = 26;
            this.UpDownQuality.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // comboBoxNdsCom
            // 
            this.comboBoxNdsCom.CausesValidation = false;
            this.comboBoxNdsCom.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxNdsCom.FormattingEnabled = true;
            this.comboBoxNdsCom.Items.AddRange(new object[] {
            "FALSE",
            "TRUE"});
            this.comboBoxNdsCom.Location = new System.Drawing.Point(104, 254);
            this.comboBoxNdsCom.Name = "comboBoxNdsCom";
            this.comboBoxNdsCom.Size = new System.Drawing.Size(168, 21);
            this.comboBoxNdsCom.TabIndex = 11;
            // 
            // labelQualityHex
            // 
            this.labelQualityHex.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelQualityHex.AutoSize = true;
            this.labelQualityHex.Location = new System.Drawing.Point(33, 276);
            this.labelQualityHex.Name = "labelQualityHex";
            this.labelQualityHex.Size = new System.Drawing.Size(64, 29);
            this.labelQualityHex.TabIndex = 33;
            this.labelQualityHex.Text = "Quality(Hex)";
            this.labelQualityHex.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelIEDName
            // 
            this.labelIEDName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelIEDName.AutoSize = true;
            this.labelIEDName.Location = new System.Drawing.Point(72, 1);
            this.labelIEDName.Name = "labelIEDName";
            this.labelIEDName.Size = new System.Drawing.Size(25, 24);
            this.labelIEDName.TabIndex = 0;
            this.labelIEDName.Text = "IED";
            this.labelIEDName.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // UpDownCofRev
            // 
            this.UpDownCofRev.Location = new System.Drawing.Point(104, 229);
            this.UpDownCofRev.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.UpDownCofRev.Name = "UpDownCofRev";
            this.UpDownCofRev.Size = new System.Drawing.Size(168, 20);
            this.UpDownCofRev.TabIndex = 10;
            this.UpDownCofRev.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // labelMacAddr
            // 
            this.labelMacAddr.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelMacAddr.AutoSize = true;
            this.labelMacAddr.Location = new System.Drawing.Point(67, 26);
            this.labelMacAddr.Name = "labelMacAddr";
            this.labelMacAddr.Size = new System.Drawing.Size(30, 24);
            this.labelMacAddr.TabIndex = 5;
            this.labelMacAddr.Text = "MAC";
            this.labelMacAddr.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // comboBoxTest
            // 
            this.comboBoxTest.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxTest.FormattingEnabled = true;
            this.comboBoxTest.Items.AddRange(new object[] {
            "FALSE",
            "TRUE"});
            this.comboBoxTest.Location = new System.Drawing.Point(104, 204);
            this.comboBoxTest.Name = "comboBoxTest";
            this.comboBoxTest.Size = new System.Drawing.Size(168, 21);
            this.comboBoxTest.TabIndex = 9;
            // 
            // UpDownAppId
            // 
            this.UpDownAppId.Hexadecimal = true;
            this.UpDownAppId.Location = new System.Drawing.Point(104, 54);
            this.UpDownAppId.Maximum = new decimal(new int[] {
            16383,
            0,
            0,
            0});
            this.UpDownAppId.Name = "UpDownAppId";
            this.UpDownAppId.Size = new System.Drawing.Size(168, 20);
            this.UpDownAppId.TabIndex = 2;
            this.UpDownAppId.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // textBoxGoId
            // 
            this.textBoxGoId.Location = new System.Drawing.Point(104, 179);
            this.textBoxGoId.Name = "textBoxGoId";
            this.textBoxGoId.Size = new System.Drawing.Size(168, 20);
            this.textBoxGoId.TabIndex = 8;
            this.textBoxGoId.Text = "0";
            this.textBoxGoId.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // labelAppId
            // 
            this.labelAppId.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelAppId.AutoSize = true;
            this.labelAppId.Location = new System.Drawing.Point(37, 51);
            this.labelAppId.Name = "labelAppId";
            this.labelAppId.Size = new System.Drawing.Size(60, 24);
            this.labelAppId.TabIndex = 11;
            this.labelAppId.Text = "AppId(Hex)";
            this.labelAppId.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // textBoxGoCBName
            // 
            this.textBoxGoCBName.Location = new System.Drawing.Point(104, 154);
            this.textBoxGoCBName.Name = "textBoxGoCBName";
            this.textBoxGoCBName.Size = new System.Drawing.Size(168, 20);
            this.textBoxGoCBName.TabIndex = 7;
            this.textBoxGoCBName.Text = "Control_DataSet1";
            this.textBoxGoCBName.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // DestAddrControl
            // 
            this.DestAddrControl.BackColor = System.Drawing.SystemColors.Window;
            this.DestAddrControl.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.DestAddrControl.Location = new System.Drawing.Point(104, 29);
            this.DestAddrControl.Name = "DestAddrControl";
            this.DestAddrControl.Size = new System.Drawing.Size(168, 18);
            this.DestAddrControl.TabIndex = 1;
            // 
            // textBoxDataSetName
            // 
            this.textBoxDataSetName.Location = new System.Drawing.Point(104, 129);
            this.textBoxDataSetName.Name = "textBoxDataSetName";
            this.textBoxDataSetName.Size = new System.Drawing.Size(168, 20);
            this.textBoxDataSetName.TabIndex = 6;
            this.textBoxDataSetName.Text = "DataSet1";
            this.textBoxDataSetName.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // labelVLanId
            // 
            this.labelVLanId.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelVLanId.AutoSize = true;
            this.labelVLanId.Location = new System.Drawing.Point(35, 76);
            this.labelVLanId.Name = "labelVLanId";
            this.labelVLanId.Size = new System.Drawing.Size(62, 24);
            this.labelVLanId.TabIndex = 9;
            this.labelVLanId.Text = "VlanId(Hex)";
            this.labelVLanId.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // UpDownVLANPr
            // 
            this.UpDownVLANPr.Location = new System.Drawing.Point(104, 104);
            this.UpDownVLANPr.Maximum = new decimal(new int[] {
            7,
            0,
            0,
            0});
            this.UpDownVLANPr.Name = "UpDownVLANPr";
            this.UpDownVLANPr.Size = new System.Drawing.Size(168, 20);
            this.UpDownVLANPr.TabIndex = 4;
            this.UpDownVLANPr.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.UpDownVLANPr.Value = new decimal(new int[] {
            4,
            0,
            0,
            0});
            // 
            // UpDownVLANId
            // 
            this.UpDownVLANId.Hexadecimal = true;
            this.UpDownVLANId.Location = new System.Drawing.Point(104, 79);
            this.UpDownVLANId.Maximum = new decimal(new int[] {
            4095,
            0,
            0,
            0});
            this.UpDownVLANId.Name = "UpDownVLANId";
            this.UpDownVLANId.Size = new System.Drawing.Size(168, 20);
            this.UpDownVLANId.TabIndex = 3;
            this.UpDownVLANId.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // labelVLanPr
            // 
            this.labelVLanPr.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelVLanPr.AutoSize = true;
            this.labelVLanPr.Location = new System.Drawing.Point(59, 101);
            this.labelVLanPr.Name = "labelVLanPr";
            this.labelVLanPr.Size = new System.Drawing.Size(38, 24);
            this.labelVLanPr.TabIndex = 7;
            this.labelVLanPr.Text = "VlanPr";
            this.labelVLanPr.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelNDSCom
            // 
            this.labelNDSCom.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelNDSCom.AutoSize = true;
            this.labelNDSCom.Location = new System.Drawing.Point(43, 251);
            this.labelNDSCom.Name = "labelNDSCom";
            this.labelNDSCom.Size = new System.Drawing.Size(54, 24);
            this.labelNDSCom.TabIndex = 25;
            this.labelNDSCom.Text = "NDS Com";
            this.labelNDSCom.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelDataSetName
            // 
            this.labelDataSetName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelDataSetName.AutoSize = true;
            this.labelDataSetName.Location = new System.Drawing.Point(51, 126);
            this.labelDataSetName.Name = "labelDataSetName";
            this.labelDataSetName.Size = new System.Drawing.Size(46, 24);
            this.labelDataSetName.TabIndex = 15;
            this.labelDataSetName.Text = "DataSet";
            this.labelDataSetName.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelConfRev
            // 
            this.labelConfRev.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelConfRev.AutoSize = true;
            this.labelConfRev.Location = new System.Drawing.Point(45, 226);
            this.labelConfRev.Name = "labelConfRev";
            this.labelConfRev.Size = new System.Drawing.Size(52, 24);
            this.labelConfRev.TabIndex = 23;
            this.labelConfRev.Text = "Conf Rev";
            this.labelConfRev.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelGoCBName
            // 
            this.labelGoCBName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelGoCBName.AutoSize = true;
            this.labelGoCBName.Location = new System.Drawing.Point(46, 151);
            this.labelGoCBName.Name = "labelGoCBName";
            this.labelGoCBName.Size = new System.Drawing.Size(51, 24);
            this.labelGoCBName.TabIndex = 17;
            this.labelGoCBName.Text = "GooseCb";
            this.labelGoCBName.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelGoId
            // 
            this.labelGoId.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelGoId.AutoSize = true;
            this.labelGoId.Location = new System.Drawing.Point(67, 176);
            this.labelGoId.Name = "labelGoId";
            this.labelGoId.Size = new System.Drawing.Size(30, 24);
            this.labelGoId.TabIndex = 19;
            this.labelGoId.Text = "GoId";
            this.labelGoId.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // textBoxIEDName
            // 
            this.textBoxIEDName.Location = new System.Drawing.Point(104, 4);
            this.textBoxIEDName.Name = "textBoxIEDName";
            this.textBoxIEDName.Size = new System.Drawing.Size(168, 20);
            this.textBoxIEDName.TabIndex = 0;
            this.textBoxIEDName.Text = "RET_0001";
            this.textBoxIEDName.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // labelTest
            // 
            this.labelTest.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelTest.AutoSize = true;
            this.labelTest.Location = new System.Drawing.Point(66, 201);
            this.labelTest.Name = "labelTest";
            this.labelTest.Size = new System.Drawing.Size(31, 24);
            this.labelTest.TabIndex = 21;
            this.labelTest.Text = "Тест";
            this.labelTest.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // comboBoxQualitySeq
            // 
            this.comboBoxQualitySeq.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxQualitySeq.FormattingEnabled = true;
            this.comboBoxQualitySeq.Items.AddRange(new object[] {
            "x",
            "1",
            "2",
            "3"});
            this.comboBoxQualitySeq.Location = new System.Drawing.Point(164, 54);
            this.comboBoxQualitySeq.Name = "comboBoxQualitySeq";
            this.comboBoxQualitySeq.Size = new System.Drawing.Size(140, 21);
            this.comboBoxQualitySeq.TabIndex = 26;
            this.comboBoxQualitySeq.SelectionChangeCommitted += new System.EventHandler(this.comboBoxQualitySeqChanged);
            this.comboBoxQualitySeq.Click += new System.EventHandler(this.comboBoxQualitySeqClick);
            // 
            // comboBoxContSeq
            // 
            this.comboBoxContSeq.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxContSeq.FormattingEnabled = true;
            this.comboBoxContSeq.Items.AddRange(new object[] {
            "1",
            "2",
            "3"});
            this.comboBoxContSeq.Location = new System.Drawing.Point(164, 29);
            this.comboBoxContSeq.Name = "comboBoxContSeq";
            this.comboBoxContSeq.Size = new System.Drawing.Size(140, 21);
            this.comboBoxContSeq.TabIndex = 26;
            this.comboBoxContSeq.SelectionChangeCommitted += new System.EventHandler(this.comboBoxContSeqChanged);
            this.comboBoxContSeq.Click += new System.EventHandler(this.comboBoxContSeqClick);
            // 
            // checkBoxAsStructure
            // 
            this.checkBoxAsStructure.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.checkBoxAsStructure.AutoSize = true;
            this.checkBoxAsStructure.Location = new System.Drawing.Point(164, 104);
            this.checkBoxAsStructure.Name = "checkBoxAsStructure";
            this.checkBoxAsStructure.Size = new System.Drawing.Size(15, 18);
            this.checkBoxAsStructure.TabIndex = 1;
            this.checkBoxAsStructure.UseVisualStyleBackColor = true;
            // 
            // labelCont1
            // 
            this.labelCont1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelCont1.AutoSize = true;
            this.labelCont1.Location = new System.Drawing.Point(10, 51);
            this.labelCont1.Name = "labelCont1";
            this.labelCont1.Size = new System.Drawing.Size(13, 24);
            this.labelCont1.TabIndex = 26;
            this.labelCont1.Text = "1";
            this.labelCont1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelCont2
            // 
            this.labelCont2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelCont2.AutoSize = true;
            this.labelCont2.Location = new System.Drawing.Point(87, 51);
            this.labelCont2.Name = "labelCont2";
            this.labelCont2.Size = new System.Drawing.Size(13, 24);
            this.labelCont2.TabIndex = 28;
            this.labelCont2.Text = "2";
            this.labelCont2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // comboBoxCont1
            // 
            this.comboBoxCont1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCont1.FormattingEnabled = true;
            this.comboBoxCont1.Location = new System.Drawing.Point(30, 54);
            this.comboBoxCont1.Name = "comboBoxCont1";
            this.comboBoxCont1.Size = new System.Drawing.Size(44, 21);
            this.comboBoxCont1.TabIndex = 0;
            // 
            // comboBoxCont2
            // 
            this.comboBoxCont2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCont2.FormattingEnabled = true;
            this.comboBoxCont2.Location = new System.Drawing.Point(107, 54);
            this.comboBoxCont2.Name = "comboBoxCont2";
            this.comboBoxCont2.Size = new System.Drawing.Size(44, 21);
            this.comboBoxCont2.TabIndex = 1;
            // 
            // labelCont3
            // 
            this.labelCont3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelCont3.AutoSize = true;
            this.labelCont3.Location = new System.Drawing.Point(164, 51);
            this.labelCont3.Name = "labelCont3";
            this.labelCont3.Size = new System.Drawing.Size(13, 24);
            this.labelCont3.TabIndex = 30;
            this.labelCont3.Text = "3";
            this.labelCont3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // comboBoxCont3
            // 
            this.comboBoxCont3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCont3.FormattingEnabled = true;
            this.comboBoxCont3.Location = new System.Drawing.Point(184, 54);
            this.comboBoxCont3.Name = "comboBoxCont3";
            this.comboBoxCont3.Size = new System.Drawing.Size(44, 21);
            this.comboBoxCont3.TabIndex = 2;
            // 
            // labelCont4
            // 
            this.labelCont4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelCont4.AutoSize = true;
            this.labelCont4.Location = new System.Drawing.Point(241, 51);
            this.labelCont4.Name = "labelCont4";
            this.labelCont4.Size = new System.Drawing.Size(13, 24);
            this.labelCont4.TabIndex = 32;
            this.labelCont4.Text = "4";
            this.labelCont4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // comboBoxCont32
            // 
            this.comboBoxCont32.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCont32.FormattingEnabled = true;
            this.comboBoxCont32.Location = new System.Drawing.Point(571, 129);
            this.comboBoxCont32.Name = "comboBoxCont32";
            this.comboBoxCont32.Size = new System.Drawing.Size(50, 21);
            this.comboBoxCont32.TabIndex = 31;
            // 
            // comboBoxCont4
            // 
            this.comboBoxCont4.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCont4.FormattingEnabled = true;
            this.comboBoxCont4.Location = new System.Drawing.Point(261, 54);
            this.comboBoxCont4.Name = "comboBoxCont4";
            this.comboBoxCont4.Size = new System.Drawing.Size(44, 21);
            this.comboBoxCont4.TabIndex = 3;
            // 
            // labelCont32
            // 
            this.labelCont32.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelCont32.AutoSize = true;
            this.labelCont32.Location = new System.Drawing.Point(545, 126);
            this.labelCont32.Name = "labelCont32";
            this.labelCont32.Size = new System.Drawing.Size(19, 24);
            this.labelCont32.TabIndex = 88;
            this.labelCont32.Text = "32";
            this.labelCont32.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // comboBoxCont31
            // 
            this.comboBoxCont31.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCont31.FormattingEnabled = true;
            this.comboBoxCont31.Location = new System.Drawing.Point(492, 129);
            this.comboBoxCont31.Name = "comboBoxCont31";
            this.comboBoxCont31.Size = new System.Drawing.Size(44, 21);
            this.comboBoxCont31.TabIndex = 30;
            // 
            // labelCont5
            // 
            this.labelCont5.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelCont5.AutoSize = true;
            this.labelCont5.Location = new System.Drawing.Point(318, 51);
            this.labelCont5.Name = "labelCont5";
            this.labelCont5.Size = new System.Drawing.Size(13, 24);
            this.labelCont5.TabIndex = 34;
            this.labelCont5.Text = "5";
            this.labelCont5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // comboBoxCont30
            // 
            this.comboBoxCont30.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCont30.FormattingEnabled = true;
            this.comboBoxCont30.Location = new System.Drawing.Point(415, 129);
            this.comboBoxCont30.Name = "comboBoxCont30";
            this.comboBoxCont30.Size = new System.Drawing.Size(44, 21);
            this.comboBoxCont30.TabIndex = 29;
            // 
            // labelCont31
            // 
            this.labelCont31.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelCont31.AutoSize = true;
            this.labelCont31.Location = new System.Drawing.Point(466, 126);
            this.labelCont31.Name = "labelCont31";
            this.labelCont31.Size = new System.Drawing.Size(19, 24);
            this.labelCont31.TabIndex = 87;
            this.labelCont31.Text = "31";
            this.labelCont31.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // comboBoxCont5
            // 
            this.comboBoxCont5.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCont5.FormattingEnabled = true;
            this.comboBoxCont5.Location = new System.Drawing.Point(338, 54);
            this.comboBoxCont5.Name = "comboBoxCont5";
            this.comboBoxCont5.Size = new System.Drawing.Size(44, 21);
            this.comboBoxCont5.TabIndex = 4;
            // 
            // comboBoxCont29
            // 
            this.comboBoxCont29.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCont29.FormattingEnabled = true;
            this.comboBoxCont29.Location = new System.Drawing.Point(338, 129);
            this.comboBoxCont29.Name = "comboBoxCont29";
            this.comboBoxCont29.Size = new System.Drawing.Size(44, 21);
            this.comboBoxCont29.TabIndex = 28;
            // 
            // labelCont6
            // 
            this.labelCont6.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelCont6.AutoSize = true;
            this.labelCont6.Location = new System.Drawing.Point(395, 51);
            this.labelCont6.Name = "labelCont6";
            this.labelCont6.Size = new System.Drawing.Size(13, 24);
            this.labelCont6.TabIndex = 36;
            this.labelCont6.Text = "6";
            this.labelCont6.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelCont30
            // 
            this.labelCont30.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelCont30.AutoSize = true;
            this.labelCont30.Location = new System.Drawing.Point(389, 126);
            this.labelCont30.Name = "labelCont30";
            this.labelCont30.Size = new System.Drawing.Size(19, 24);
            this.labelCont30.TabIndex = 86;
            this.labelCont30.Text = "30";
            this.labelCont30.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // comboBoxCont28
            // 
            this.comboBoxCont28.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCont28.FormattingEnabled = true;
            this.comboBoxCont28.Location = new System.Drawing.Point(261, 129);
            this.comboBoxCont28.Name = "comboBoxCont28";
            this.comboBoxCont28.Size = new System.Drawing.Size(44, 21);
            this.comboBoxCont28.TabIndex = 27;
            // 
            // comboBoxCont6
            // 
            this.comboBoxCont6.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCont6.FormattingEnabled = true;
            this.comboBoxCont6.Location = new System.Drawing.Point(415, 54);
            this.comboBoxCont6.Name = "comboBoxCont6";
            this.comboBoxCont6.Size = new System.Drawing.Size(44, 21);
            this.comboBoxCont6.TabIndex = 5;
            // 
            // comboBoxCont27
            // 
            this.comboBoxCont27.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCont27.FormattingEnabled = true;
            this.comboBoxCont27.Location = new System.Drawing.Point(184, 129);
            this.comboBoxCont27.Name = "comboBoxCont27";
            this.comboBoxCont27.Size = new System.Drawing.Size(44, 21);
            this.comboBoxCont27.TabIndex = 26;
            // 
            // labelCont29
            // 
            this.labelCont29.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelCont29.AutoSize = true;
            this.labelCont29.Location = new System.Drawing.Point(312, 126);
            this.labelCont29.Name = "labelCont29";
            this.labelCont29.Size = new System.Drawing.Size(19, 24);
            this.labelCont29.TabIndex = 85;
            this.labelCont29.Text = "29";
            this.labelCont29.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelCont7
            // 
            this.labelCont7.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelCont7.AutoSize = true;
            this.labelCont7.Location = new System.Drawing.Point(472, 51);
            this.labelCont7.Name = "labelCont7";
            this.labelCont7.Size = new System.Drawing.Size(13, 24);
            this.labelCont7.TabIndex = 38;
            this.labelCont7.Text = "7";
            this.labelCont7.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // comboBoxCont26
            // 
            this.comboBoxCont26.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCont26.FormattingEnabled = true;
            this.comboBoxCont26.Location = new System.Drawing.Point(107, 129);
            this.comboBoxCont26.Name = "comboBoxCont26";
            this.comboBoxCont26.Size = new System.Drawing.Size(44, 21);
            this.comboBoxCont26.TabIndex = 25;
            // 
            // comboBoxCont7
            // 
            this.comboBoxCont7.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCont7.FormattingEnabled = true;
            this.comboBoxCont7.Location = new System.Drawing.Point(492, 54);
            this.comboBoxCont7.Name = "comboBoxCont7";
            this.comboBoxCont7.Size = new System.Drawing.Size(44, 21);
            this.comboBoxCont7.TabIndex = 6;
            // 
            // labelCont28
            // 
            this.labelCont28.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelCont28.AutoSize = true;
            this.labelCont28.Location = new System.Drawing.Point(235, 126);
            this.labelCont28.Name = "labelCont28";
            this.labelCont28.Size = new System.Drawing.Size(19, 24);
            this.labelCont28.TabIndex = 84;
            this.labelCont28.Text = "28";
            this.labelCont28.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // comboBoxCont25
            // 
            this.comboBoxCont25.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCont25.FormattingEnabled = true;
            this.comboBoxCont25.Location = new System.Drawing.Point(30, 129);
            this.comboBoxCont25.Name = "comboBoxCont25";
            this.comboBoxCont25.Size = new System.Drawing.Size(44, 21);
            this.comboBoxCont25.TabIndex = 24;
            // 
            // labelCont8
            // 
            this.labelCont8.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelCont8.AutoSize = true;
            this.labelCont8.Location = new System.Drawing.Point(551, 51);
            this.labelCont8.Name = "labelCont8";
            this.labelCont8.Size = new System.Drawing.Size(13, 24);
            this.labelCont8.TabIndex = 40;
            this.labelCont8.Text = "8";
            this.labelCont8.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // comboBoxCont8
            // 
            this.comboBoxCont8.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCont8.FormattingEnabled = true;
            this.comboBoxCont8.Location = new System.Drawing.Point(571, 54);
            this.comboBoxCont8.Name = "comboBoxCont8";
            this.comboBoxCont8.Size = new System.Drawing.Size(50, 21);
            this.comboBoxCont8.TabIndex = 7;
            // 
            // labelCont27
            // 
            this.labelCont27.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelCont27.AutoSize = true;
            this.labelCont27.Location = new System.Drawing.Point(158, 126);
            this.labelCont27.Name = "labelCont27";
            this.labelCont27.Size = new System.Drawing.Size(19, 24);
            this.labelCont27.TabIndex = 83;
            this.labelCont27.Text = "27";
            this.labelCont27.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelCont9
            // 
            this.labelCont9.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelCont9.AutoSize = true;
            this.labelCont9.Location = new System.Drawing.Point(10, 76);
            this.labelCont9.Name = "labelCont9";
            this.labelCont9.Size = new System.Drawing.Size(13, 24);
            this.labelCont9.TabIndex = 49;
            this.labelCont9.Text = "9";
            this.labelCont9.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // comboBoxCont9
            // 
            this.comboBoxCont9.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCont9.FormattingEnabled = true;
            this.comboBoxCont9.Location = new System.Drawing.Point(30, 79);
            this.comboBoxCont9.Name = "comboBoxCont9";
            this.comboBoxCont9.Size = new System.Drawing.Size(44, 21);
            this.comboBoxCont9.TabIndex = 8;
            // 
            // labelCont10
            // 
            this.labelCont10.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelCont10.AutoSize = true;
            this.labelCont10.Location = new System.Drawing.Point(81, 76);
            this.labelCont10.Name = "labelCont10";
            this.labelCont10.Size = new System.Drawing.Size(19, 24);
            this.labelCont10.TabIndex = 50;
            this.labelCont10.Text = "10";
            this.labelCont10.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelCont26
            // 
            this.labelCont26.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelCont26.AutoSize = true;
            this.labelCont26.Location = new System.Drawing.Point(81, 126);
            this.labelCont26.Name = "labelCont26";
            this.labelCont26.Size = new System.Drawing.Size(19, 24);
            this.labelCont26.TabIndex = 82;
            this.labelCont26.Text = "26";
            this.labelCont26.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // comboBoxCont10
            // 
            this.comboBoxCont10.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCont10.FormattingEnabled = true;
            this.comboBoxCont10.Location = new System.Drawing.Point(107, 79);
            this.comboBoxCont10.Name = "comboBoxCont10";
            this.comboBoxCont10.Size = new System.Drawing.Size(44, 21);
            this.comboBoxCont10.TabIndex = 9;
            // 
            // labelCont11
            // 
            this.labelCont11.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelCont11.AutoSize = true;
            this.labelCont11.Location = new System.Drawing.Point(158, 76);
            this.labelCont11.Name = "labelCont11";
            this.labelCont11.Size = new System.Drawing.Size(19, 24);
            this.labelCont11.TabIndex = 51;
            this.labelCont11.Text = "11";
            this.labelCont11.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // comboBoxCont11
            // 
            this.comboBoxCont11.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCont11.FormattingEnabled = true;
            this.comboBoxCont11.Location = new System.Drawing.Point(184, 79);
            this.comboBoxCont11.Name = "comboBoxCont11";
            this.comboBoxCont11.Size = new System.Drawing.Size(44, 21);
            this.comboBoxCont11.TabIndex = 10;
            // 
            // labelCont25
            // 
            this.labelCont25.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelCont25.AutoSize = true;
            this.labelCont25.Location = new System.Drawing.Point(4, 126);
            this.labelCont25.Name = "labelCont25";
            this.labelCont25.Size = new System.Drawing.Size(19, 24);
            this.labelCont25.TabIndex = 81;
            this.labelCont25.Text = "25";
            this.labelCont25.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelCont12
            // 
            this.labelCont12.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelCont12.AutoSize = true;
            this.labelCont12.Location = new System.Drawing.Point(235, 76);
            this.labelCont12.Name = "labelCont12";
            this.labelCont12.Size = new System.Drawing.Size(19, 24);
            this.labelCont12.TabIndex = 52;
            this.labelCont12.Text = "12";
            this.labelCont12.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // comboBoxCont24
            // 
            this.comboBoxCont24.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCont24.FormattingEnabled = true;
            this.comboBoxCont24.Location = new System.Drawing.Point(571, 104);
            this.comboBoxCont24.Name = "comboBoxCont24";
            this.comboBoxCont24.Size = new System.Drawing.Size(50, 21);
            this.comboBoxCont24.TabIndex = 23;
            // 
            // comboBoxCont12
            // 
            this.comboBoxCont12.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCont12.FormattingEnabled = true;
            this.comboBoxCont12.Location = new System.Drawing.Point(261, 79);
            this.comboBoxCont12.Name = "comboBoxCont12";
            this.comboBoxCont12.Size = new System.Drawing.Size(44, 21);
            this.comboBoxCont12.TabIndex = 11;
            // 
            // labelCont24
            // 
            this.labelCont24.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelCont24.AutoSize = true;
            this.labelCont24.Location = new System.Drawing.Point(545, 101);
            this.labelCont24.Name = "labelCont24";
            this.labelCont24.Size = new System.Drawing.Size(19, 24);
            this.labelCont24.TabIndex = 72;
            this.labelCont24.Text = "24";
            this.labelCont24.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // comboBoxCont23
            // 
            this.comboBoxCont23.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCont23.FormattingEnabled = true;
            this.comboBoxCont23.Location = new System.Drawing.Point(492, 104);
            this.comboBoxCont23.Name = "comboBoxCont23";
            this.comboBoxCont23.Size = new System.Drawing.Size(44, 21);
            this.comboBoxCont23.TabIndex = 22;
            // 
            // labelCont13
            // 
            this.labelCont13.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelCont13.AutoSize = true;
            this.labelCont13.Location = new System.Drawing.Point(312, 76);
            this.labelCont13.Name = "labelCont13";
            this.labelCont13.Size = new System.Drawing.Size(19, 24);
            this.labelCont13.TabIndex = 53;
            this.labelCont13.Text = "13";
            this.labelCont13.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // comboBoxCont22
            // 
            this.comboBoxCont22.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCont22.FormattingEnabled = true;
            this.comboBoxCont22.Location = new System.Drawing.Point(415, 104);
            this.comboBoxCont22.Name = "comboBoxCont22";
            this.comboBoxCont22.Size = new System.Drawing.Size(44, 21);
            this.comboBoxCont22.TabIndex = 21;
            // 
            // labelCont23
            // 
            this.labelCont23.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelCont23.AutoSize = true;
            this.labelCont23.Location = new System.Drawing.Point(466, 101);
            this.labelCont23.Name = "labelCont23";
            this.labelCont23.Size = new System.Drawing.Size(19, 24);
            this.labelCont23.TabIndex = 71;
            this.labelCont23.Text = "23";
            this.labelCont23.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // comboBoxCont13
            // 
            this.comboBoxCont13.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCont13.FormattingEnabled = true;
            this.comboBoxCont13.Location = new System.Drawing.Point(338, 79);
            this.comboBoxCont13.Name = "comboBoxCont13";
            this.comboBoxCont13.Size = new System.Drawing.Size(44, 21);
            this.comboBoxCont13.TabIndex = 12;
            // 
            // comboBoxCont21
            // 
            this.comboBoxCont21.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCont21.FormattingEnabled = true;
            this.comboBoxCont21.Location = new System.Drawing.Point(338, 104);
            this.comboBoxCont21.Name = "comboBoxCont21";
            this.comboBoxCont21.Size = new System.Drawing.Size(44, 21);
            this.comboBoxCont21.TabIndex = 20;
            // 
            // labelCont14
            // 
            this.labelCont14.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelCont14.AutoSize = true;
            this.labelCont14.Location = new System.Drawing.Point(389, 76);
            this.labelCont14.Name = "labelCont14";
            this.labelCont14.Size = new System.Drawing.Size(19, 24);
            this.labelCont14.TabIndex = 54;
            this.labelCont14.Text = "14";
            this.labelCont14.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelCont22
            // 
            this.labelCont22.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelCont22.AutoSize = true;
            this.labelCont22.Location = new System.Drawing.Point(389, 101);
            this.labelCont22.Name = "labelCont22";
            this.labelCont22.Size = new System.Drawing.Size(19, 24);
            this.labelCont22.TabIndex = 70;
            this.labelCont22.Text = "22";
            this.labelCont22.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // comboBoxCont20
            // 
            this.comboBoxCont20.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCont20.FormattingEnabled = true;
            this.comboBoxCont20.Location = new System.Drawing.Point(261, 104);
            this.comboBoxCont20.Name = "comboBoxCont20";
            this.comboBoxCont20.Size = new System.Drawing.Size(44, 21);
            this.comboBoxCont20.TabIndex = 19;
            // 
            // comboBoxCont14
            // 
            this.comboBoxCont14.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCont14.FormattingEnabled = true;
            this.comboBoxCont14.Location = new System.Drawing.Point(415, 79);
            this.comboBoxCont14.Name = "comboBoxCont14";
            this.comboBoxCont14.Size = new System.Drawing.Size(44, 21);
            this.comboBoxCont14.TabIndex = 13;
            // 
            // comboBoxCont19
            // 
            this.comboBoxCont19.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCont19.FormattingEnabled = true;
            this.comboBoxCont19.Location = new System.Drawing.Point(184, 104);
            this.comboBoxCont19.Name = "comboBoxCont19";
            this.comboBoxCont19.Size = new System.Drawing.Size(44, 21);
            this.comboBoxCont19.TabIndex = 18;
            // 
            // labelCont21
            // 
            this.labelCont21.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelCont21.AutoSize = true;
            this.labelCont21.Location = new System.Drawing.Point(312, 101);
            this.labelCont21.Name = "labelCont21";
            this.labelCont21.Size = new System.Drawing.Size(19, 24);
            this.labelCont21.TabIndex = 69;
            this.labelCont21.Text = "21";
            this.labelCont21.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelCont15
            // 
            this.labelCont15.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelCont15.AutoSize = true;
            this.labelCont15.Location = new System.Drawing.Point(466, 76);
            this.labelCont15.Name = "labelCont15";
            this.labelCont15.Size = new System.Drawing.Size(19, 24);
            this.labelCont15.TabIndex = 55;
            this.labelCont15.Text = "15";
            this.labelCont15.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // comboBoxCont18
            // 
            this.comboBoxCont18.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCont18.FormattingEnabled = true;
            this.comboBoxCont18.Location = new System.Drawing.Point(107, 104);
            this.comboBoxCont18.Name = "comboBoxCont18";
            this.comboBoxCont18.Size = new System.Drawing.Size(44, 21);
            this.comboBoxCont18.TabIndex = 17;
            // 
            // comboBoxCont15
            // 
            this.comboBoxCont15.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCont15.FormattingEnabled = true;
            this.comboBoxCont15.Location = new System.Drawing.Point(492, 79);
            this.comboBoxCont15.Name = "comboBoxCont15";
            this.comboBoxCont15.Size = new System.Drawing.Size(44, 21);
            this.comboBoxCont15.TabIndex = 14;
            // 
            // labelCont20
            // 
            this.labelCont20.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelCont20.AutoSize = true;
            this.labelCont20.Location = new System.Drawing.Point(235, 101);
            this.labelCont20.Name = "labelCont20";
            this.labelCont20.Size = new System.Drawing.Size(19, 24);
            this.labelCont20.TabIndex = 68;
            this.labelCont20.Text = "20";
            this.labelCont20.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // comboBoxCont17
            // 
            this.comboBoxCont17.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCont17.FormattingEnabled = true;
            this.comboBoxCont17.Location = new System.Drawing.Point(30, 104);
            this.comboBoxCont17.Name = "comboBoxCont17";
            this.comboBoxCont17.Size = new System.Drawing.Size(44, 21);
            this.comboBoxCont17.TabIndex = 16;
            // 
            // labelCont16
            // 
            this.labelCont16.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelCont16.AutoSize = true;
            this.labelCont16.Location = new System.Drawing.Point(545, 76);
            this.labelCont16.Name = "labelCont16";
            this.labelCont16.Size = new System.Drawing.Size(19, 24);
            this.labelCont16.TabIndex = 56;
            this.labelCont16.Text = "16";
            this.labelCont16.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // comboBoxCont16
            // 
            this.comboBoxCont16.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCont16.FormattingEnabled = true;
            this.comboBoxCont16.Location = new System.Drawing.Point(571, 79);
            this.comboBoxCont16.Name = "comboBoxCont16";
            this.comboBoxCont16.Size = new System.Drawing.Size(50, 21);
            this.comboBoxCont16.TabIndex = 15;
            // 
            // labelCont19
            // 
            this.labelCont19.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelCont19.AutoSize = true;
            this.labelCont19.Location = new System.Drawing.Point(158, 101);
            this.labelCont19.Name = "labelCont19";
            this.labelCont19.Size = new System.Drawing.Size(19, 24);
            this.labelCont19.TabIndex = 67;
            this.labelCont19.Text = "19";
            this.labelCont19.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelCont17
            // 
            this.labelCont17.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelCont17.AutoSize = true;
            this.labelCont17.Location = new System.Drawing.Point(4, 101);
            this.labelCont17.Name = "labelCont17";
            this.labelCont17.Size = new System.Drawing.Size(19, 24);
            this.labelCont17.TabIndex = 65;
            this.labelCont17.Text = "17";
            this.labelCont17.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelCont18
            // 
            this.labelCont18.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelCont18.AutoSize = true;
            this.labelCont18.Location = new System.Drawing.Point(81, 101);
            this.labelCont18.Name = "labelCont18";
            this.labelCont18.Size = new System.Drawing.Size(19, 24);
            this.labelCont18.TabIndex = 66;
            this.labelCont18.Text = "18";
            this.labelCont18.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label3.AutoSize = true;
            this.tableLayoutContTypes.SetColumnSpan(this.label3, 6);
            this.label3.Location = new System.Drawing.Point(17, 151);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(211, 26);
            this.label3.TabIndex = 89;
            this.label3.Text = "Входы дискретные(на передней панели)";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelCont33
            // 
            this.labelCont33.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelCont33.AutoSize = true;
            this.labelCont33.Location = new System.Drawing.Point(241, 151);
            this.labelCont33.Name = "labelCont33";
            this.labelCont33.Size = new System.Drawing.Size(13, 26);
            this.labelCont33.TabIndex = 99;
            this.labelCont33.Text = "1";
            this.labelCont33.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // comboBoxCont33
            // 
            this.comboBoxCont33.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCont33.FormattingEnabled = true;
            this.comboBoxCont33.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.comboBoxCont33.Location = new System.Drawing.Point(261, 154);
            this.comboBoxCont33.Name = "comboBoxCont33";
            this.comboBoxCont33.Size = new System.Drawing.Size(44, 21);
            this.comboBoxCont33.TabIndex = 98;
            // 
            // labelCont34
            // 
            this.labelCont34.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelCont34.AutoSize = true;
            this.labelCont34.Location = new System.Drawing.Point(318, 151);
            this.labelCont34.Name = "labelCont34";
            this.labelCont34.Size = new System.Drawing.Size(13, 26);
            this.labelCont34.TabIndex = 101;
            this.labelCont34.Text = "2";
            this.labelCont34.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // comboBoxCont34
            // 
            this.comboBoxCont34.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCont34.FormattingEnabled = true;
            this.comboBoxCont34.Location = new System.Drawing.Point(338, 154);
            this.comboBoxCont34.Name = "comboBoxCont34";
            this.comboBoxCont34.Size = new System.Drawing.Size(44, 21);
            this.comboBoxCont34.TabIndex = 100;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.CellBorderStyle = System.Windows.Forms.TableLayoutPanelCellBorderStyle.Single;
            this.tableLayoutPanel2.ColumnCount = 1;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 48.19004F));
            this.tableLayoutPanel2.Controls.Add(this.tableLayoutPanel5, 0, 2);
            this.tableLayoutPanel2.Controls.Add(this.label5, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.tableLayoutPanel3, 0, 1);
            this.tableLayoutPanel2.Location = new System.Drawing.Point(297, 5);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 3;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 10.88435F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 89.11565F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 153F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(341, 306);
            this.tableLayoutPanel2.TabIndex = 10;
            // 
            // tableLayoutPanel5
            // 
            this.tableLayoutPanel5.CellBorderStyle = System.Windows.Forms.TableLayoutPanelCellBorderStyle.Single;
            this.tableLayoutPanel5.ColumnCount = 3;
            this.tableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 160F));
            this.tableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 133F));
            this.tableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 73F));
            this.tableLayoutPanel5.Controls.Add(this.label14, 2, 2);
            this.tableLayoutPanel5.Controls.Add(this.label13, 2, 1);
            this.tableLayoutPanel5.Controls.Add(this.label12, 0, 2);
            this.tableLayoutPanel5.Controls.Add(this.label11, 0, 1);
            this.tableLayoutPanel5.Controls.Add(this.UpDownMaxTime, 1, 2);
            this.tableLayoutPanel5.Controls.Add(this.UpDownMinTime, 1, 1);
            this.tableLayoutPanel5.Controls.Add(this.label4, 0, 0);
            this.tableLayoutPanel5.Location = new System.Drawing.Point(4, 154);
            this.tableLayoutPanel5.Name = "tableLayoutPanel5";
            this.tableLayoutPanel5.RowCount = 3;
            this.tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tableLayoutPanel5.Size = new System.Drawing.Size(327, 84);
            this.tableLayoutPanel5.TabIndex = 11;
            // 
            // label14
            // 
            this.label14.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(299, 51);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(21, 32);
            this.label14.TabIndex = 4;
            this.label14.Text = "мс";
            this.label14.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label13
            // 
            this.label13.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(299, 26);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(21, 24);
            this.label13.TabIndex = 3;
            this.label13.Text = "мс";
            this.label13.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label12
            // 
            this.label12.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(14, 51);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(144, 32);
            this.label12.TabIndex = 2;
            this.label12.Text = "Макс.время между сообщ.";
            this.label12.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label11
            // 
            this.label11.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(20, 26);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(138, 24);
            this.label11.TabIndex = 1;
            this.label11.Text = "Мин.время между сообщ.";
            this.label11.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // UpDownMaxTime
            // 
            this.UpDownMaxTime.Location = new System.Drawing.Point(165, 54);
            this.UpDownMaxTime.Maximum = new decimal(new int[] {
            5000,
            0,
            0,
            0});
            this.UpDownMaxTime.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.UpDownMaxTime.Name = "UpDownMaxTime";
            this.UpDownMaxTime.Size = new System.Drawing.Size(127, 20);
            this.UpDownMaxTime.TabIndex = 6;
            this.UpDownMaxTime.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.UpDownMaxTime.Value = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            // 
            // UpDownMinTime
            // 
            this.UpDownMinTime.Location = new System.Drawing.Point(165, 29);
            this.UpDownMinTime.Maximum = new decimal(new int[] {
            5000,
            0,
            0,
            0});
            this.UpDownMinTime.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.UpDownMinTime.Name = "UpDownMinTime";
            this.UpDownMinTime.Size = new System.Drawing.Size(127, 20);
            this.UpDownMinTime.TabIndex = 5;
            this.UpDownMinTime.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.UpDownMinTime.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // label4
            // 
            this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label4.AutoSize = true;
            this.tableLayoutPanel5.SetColumnSpan(this.label4, 3);
            this.label4.Location = new System.Drawing.Point(4, 1);
            this.label4.Margin = new System.Windows.Forms.Padding(3, 0, 40, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(325, 24);
            this.label4.TabIndex = 0;
            this.label4.Text = "Времена";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label5
            // 
            this.label5.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(4, 1);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(333, 13);
            this.label5.TabIndex = 1;
            this.label5.Text = "Параметры каждого контакта";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.CellBorderStyle = System.Windows.Forms.TableLayoutPanelCellBorderStyle.Single;
            this.tableLayoutPanel3.ColumnCount = 2;
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 159F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 208F));
            this.tableLayoutPanel3.Controls.Add(this.comboBoxContSeq, 1, 1);
            this.tableLayoutPanel3.Controls.Add(this.comboBoxQualitySeq, 1, 2);
            this.tableLayoutPanel3.Controls.Add(this.checkBoxAsStructure, 1, 4);
            this.tableLayoutPanel3.Controls.Add(this.comboBoxUTCSeq, 1, 3);
            this.tableLayoutPanel3.Controls.Add(this.label6, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.label7, 0, 1);
            this.tableLayoutPanel3.Controls.Add(this.label8, 0, 2);
            this.tableLayoutPanel3.Controls.Add(this.label9, 0, 3);
            this.tableLayoutPanel3.Controls.Add(this.label10, 0, 4);
            this.tableLayoutPanel3.Location = new System.Drawing.Point(4, 21);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 5;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel3.Size = new System.Drawing.Size(327, 126);
            this.tableLayoutPanel3.TabIndex = 2;
            // 
            // comboBoxUTCSeq
            // 
            this.comboBoxUTCSeq.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxUTCSeq.FormattingEnabled = true;
            this.comboBoxUTCSeq.Items.AddRange(new object[] {
            "x",
            "1",
            "2",
            "3"});
            this.comboBoxUTCSeq.Location = new System.Drawing.Point(164, 79);
            this.comboBoxUTCSeq.Name = "comboBoxUTCSeq";
            this.comboBoxUTCSeq.Size = new System.Drawing.Size(140, 21);
            this.comboBoxUTCSeq.TabIndex = 32;
            this.comboBoxUTCSeq.SelectionChangeCommitted += new System.EventHandler(this.comboBoxUTCSeqChanged);
            this.comboBoxUTCSeq.Click += new System.EventHandler(this.comboBoxUTCSeqClick);
            // 
            // label6
            // 
            this.label6.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel3.SetColumnSpan(this.label6, 2);
            this.label6.Location = new System.Drawing.Point(1, 1);
            this.label6.Margin = new System.Windows.Forms.Padding(0, 0, 40, 0);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(328, 24);
            this.label6.TabIndex = 0;
            this.label6.Text = "Порядок выдачи";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label7
            // 
            this.label7.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(47, 26);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(110, 24);
            this.label7.TabIndex = 1;
            this.label7.Text = "Состояние контакта";
            this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label8
            // 
            this.label8.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(118, 51);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(39, 24);
            this.label8.TabIndex = 2;
            this.label8.Text = "Quality";
            this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label9
            // 
            this.label9.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(128, 76);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(29, 24);
            this.label9.TabIndex = 3;
            this.label9.Text = "UTC";
            this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label10
            // 
            this.label10.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(21, 101);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(136, 24);
            this.label10.TabIndex = 4;
            this.label10.Text = "Выдача в виде структуры";
            this.label10.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // tableLayoutContTypes
            // 
            this.tableLayoutContTypes.CellBorderStyle = System.Windows.Forms.TableLayoutPanelCellBorderStyle.Single;
            this.tableLayoutContTypes.ColumnCount = 16;
            this.tableLayoutContTypes.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutContTypes.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.tableLayoutContTypes.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutContTypes.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.tableLayoutContTypes.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutContTypes.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.tableLayoutContTypes.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutContTypes.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.tableLayoutContTypes.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutContTypes.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.tableLayoutContTypes.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutContTypes.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.tableLayoutContTypes.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutContTypes.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 52F));
            this.tableLayoutContTypes.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutContTypes.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 105F));
            this.tableLayoutContTypes.Controls.Add(this.label2, 10, 1);
            this.tableLayoutContTypes.Controls.Add(this.comboBoxContAll, 8, 1);
            this.tableLayoutContTypes.Controls.Add(this.label16, 10, 6);
            this.tableLayoutContTypes.Controls.Add(this.label1, 0, 0);
            this.tableLayoutContTypes.Controls.Add(this.labelCont33, 6, 6);
            this.tableLayoutContTypes.Controls.Add(this.comboBoxCont33, 7, 6);
            this.tableLayoutContTypes.Controls.Add(this.label15, 0, 1);
            this.tableLayoutContTypes.Controls.Add(this.labelCont34, 8, 6);
            this.tableLayoutContTypes.Controls.Add(this.comboBoxCont34, 9, 6);
            this.tableLayoutContTypes.Controls.Add(this.label3, 0, 6);
            this.tableLayoutContTypes.Controls.Add(this.labelCont25, 0, 5);
            this.tableLayoutContTypes.Controls.Add(this.labelCont17, 0, 4);
            this.tableLayoutContTypes.Controls.Add(this.labelCont9, 0, 3);
            this.tableLayoutContTypes.Controls.Add(this.labelCont1, 0, 2);
            this.tableLayoutContTypes.Controls.Add(this.comboBoxCont25, 1, 5);
            this.tableLayoutContTypes.Controls.Add(this.comboBoxCont17, 1, 4);
            this.tableLayoutContTypes.Controls.Add(this.comboBoxCont9, 1, 3);
            this.tableLayoutContTypes.Controls.Add(this.comboBoxCont1, 1, 2);
            this.tableLayoutContTypes.Controls.Add(this.labelCont26, 2, 5);
            this.tableLayoutContTypes.Controls.Add(this.labelCont18, 2, 4);
            this.tableLayoutContTypes.Controls.Add(this.labelCont10, 2, 3);
            this.tableLayoutContTypes.Controls.Add(this.labelCont2, 2, 2);
            this.tableLayoutContTypes.Controls.Add(this.comboBoxCont26, 3, 5);
            this.tableLayoutContTypes.Controls.Add(this.comboBoxCont18, 3, 4);
            this.tableLayoutContTypes.Controls.Add(this.comboBoxCont10, 3, 3);
            this.tableLayoutContTypes.Controls.Add(this.comboBoxCont2, 3, 2);
            this.tableLayoutContTypes.Controls.Add(this.labelCont27, 4, 5);
            this.tableLayoutContTypes.Controls.Add(this.labelCont19, 4, 4);
            this.tableLayoutContTypes.Controls.Add(this.labelCont11, 4, 3);
            this.tableLayoutContTypes.Controls.Add(this.labelCont3, 4, 2);
            this.tableLayoutContTypes.Controls.Add(this.comboBoxCont27, 5, 5);
            this.tableLayoutContTypes.Controls.Add(this.comboBoxCont19, 5, 4);
            this.tableLayoutContTypes.Controls.Add(this.comboBoxCont11, 5, 3);
            this.tableLayoutContTypes.Controls.Add(this.comboBoxCont3, 5, 2);
            this.tableLayoutContTypes.Controls.Add(this.labelCont28, 6, 5);
            this.tableLayoutContTypes.Controls.Add(this.labelCont20, 6, 4);
            this.tableLayoutContTypes.Controls.Add(this.labelCont12, 6, 3);
            this.tableLayoutContTypes.Controls.Add(this.labelCont4, 6, 2);
            this.tableLayoutContTypes.Controls.Add(this.comboBoxCont28, 7, 5);
            this.tableLayoutContTypes.Controls.Add(this.comboBoxCont20, 7, 4);
            this.tableLayoutContTypes.Controls.Add(this.comboBoxCont12, 7, 3);
            this.tableLayoutContTypes.Controls.Add(this.comboBoxCont4, 7, 2);
            this.tableLayoutContTypes.Controls.Add(this.labelCont29, 8, 5);
            this.tableLayoutContTypes.Controls.Add(this.labelCont21, 8, 4);
            this.tableLayoutContTypes.Controls.Add(this.labelCont13, 8, 3);
            this.tableLayoutContTypes.Controls.Add(this.labelCont5, 8, 2);
            this.tableLayoutContTypes.Controls.Add(this.comboBoxCont29, 9, 5);
            this.tableLayoutContTypes.Controls.Add(this.comboBoxCont21, 9, 4);
            this.tableLayoutContTypes.Controls.Add(this.comboBoxCont13, 9, 3);
            this.tableLayoutContTypes.Controls.Add(this.comboBoxCont5, 9, 2);
            this.tableLayoutContTypes.Controls.Add(this.labelCont30, 10, 5);
            this.tableLayoutContTypes.Controls.Add(this.labelCont22, 10, 4);
            this.tableLayoutContTypes.Controls.Add(this.labelCont14, 10, 3);
            this.tableLayoutContTypes.Controls.Add(this.labelCont6, 10, 2);
            this.tableLayoutContTypes.Controls.Add(this.comboBoxCont30, 11, 5);
            this.tableLayoutContTypes.Controls.Add(this.comboBoxCont22, 11, 4);
            this.tableLayoutContTypes.Controls.Add(this.comboBoxCont14, 11, 3);
            this.tableLayoutContTypes.Controls.Add(this.comboBoxCont6, 11, 2);
            this.tableLayoutContTypes.Controls.Add(this.labelCont31, 12, 5);
            this.tableLayoutContTypes.Controls.Add(this.labelCont23, 12, 4);
            this.tableLayoutContTypes.Controls.Add(this.labelCont15, 12, 3);
            this.tableLayoutContTypes.Controls.Add(this.labelCont7, 12, 2);
            this.tableLayoutContTypes.Controls.Add(this.comboBoxCont31, 13, 5);
            this.tableLayoutContTypes.Controls.Add(this.comboBoxCont23, 13, 4);
            this.tableLayoutContTypes.Controls.Add(this.comboBoxCont15, 13, 3);
            this.tableLayoutContTypes.Controls.Add(this.comboBoxCont7, 13, 2);
            this.tableLayoutContTypes.Controls.Add(this.labelCont32, 14, 5);
            this.tableLayoutContTypes.Controls.Add(this.comboBoxCont32, 15, 5);
            this.tableLayoutContTypes.Controls.Add(this.labelCont24, 14, 4);
            this.tableLayoutContTypes.Controls.Add(this.comboBoxCont24, 15, 4);
            this.tableLayoutContTypes.Controls.Add(this.labelCont16, 14, 3);
            this.tableLayoutContTypes.Controls.Add(this.comboBoxCont16, 15, 3);
            this.tableLayoutContTypes.Controls.Add(this.labelCont8, 14, 2);
            this.tableLayoutContTypes.Controls.Add(this.comboBoxCont8, 15, 2);
            this.tableLayoutContTypes.Location = new System.Drawing.Point(7, 316);
            this.tableLayoutContTypes.Name = "tableLayoutContTypes";
            this.tableLayoutContTypes.RowCount = 7;
            this.tableLayoutContTypes.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tableLayoutContTypes.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tableLayoutContTypes.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tableLayoutContTypes.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tableLayoutContTypes.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tableLayoutContTypes.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tableLayoutContTypes.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tableLayoutContTypes.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutContTypes.Size = new System.Drawing.Size(631, 178);
            this.tableLayoutContTypes.TabIndex = 11;
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label2.AutoSize = true;
            this.tableLayoutContTypes.SetColumnSpan(this.label2, 6);
            this.label2.Location = new System.Drawing.Point(386, 26);
            this.label2.Margin = new System.Windows.Forms.Padding(0, 0, 50, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(237, 24);
            this.label2.TabIndex = 102;
            this.label2.Text = "    ";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // comboBoxContAll
            // 
            this.comboBoxContAll.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutContTypes.SetColumnSpan(this.comboBoxContAll, 2);
            this.comboBoxContAll.FormattingEnabled = true;
            this.comboBoxContAll.Location = new System.Drawing.Point(309, 26);
            this.comboBoxContAll.Margin = new System.Windows.Forms.Padding(0, 0, 10, 0);
            this.comboBoxContAll.Name = "comboBoxContAll";
            this.comboBoxContAll.Size = new System.Drawing.Size(66, 21);
            this.comboBoxContAll.TabIndex = 105;
            this.comboBoxContAll.SelectedIndexChanged += new System.EventHandler(this.OnAllContactsIndexChanged);
            // 
            // label16
            // 
            this.label16.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label16.AutoSize = true;
            this.tableLayoutContTypes.SetColumnSpan(this.label16, 6);
            this.label16.Location = new System.Drawing.Point(386, 151);
            this.label16.Margin = new System.Windows.Forms.Padding(0, 0, 50, 0);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(237, 26);
            this.label16.TabIndex = 104;
            this.label16.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.AutoSize = true;
            this.tableLayoutContTypes.SetColumnSpan(this.label1, 16);
            this.label1.Location = new System.Drawing.Point(4, 1);
            this.label1.Margin = new System.Windows.Forms.Padding(3, 0, 40, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(629, 24);
            this.label1.TabIndex = 0;
            this.label1.Text = "Контакты";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label15
            // 
            this.label15.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label15.AutoSize = true;
            this.tableLayoutContTypes.SetColumnSpan(this.label15, 8);
            this.label15.Location = new System.Drawing.Point(4, 26);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(301, 24);
            this.label15.TabIndex = 103;
            this.label15.Text = "                                                                          Все";
            this.label15.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // GooseOutForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(650, 525);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.tableLayoutContTypes);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.tableLayoutPanel2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "GooseOutForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Исходящее GOOSE-сообщение";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnFormClosing);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.UpDownQuality)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.UpDownCofRev)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.UpDownAppId)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.UpDownVLANPr)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.UpDownVLANId)).EndInit();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.tableLayoutPanel5.ResumeLayout(false);
            this.tableLayoutPanel5.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.UpDownMaxTime)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.UpDownMinTime)).EndInit();
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            this.tableLayoutContTypes.ResumeLayout(false);
            this.tableLayoutContTypes.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
        private bool m_boNewData;
        private NetCommonClasses.MACcontrol DestAddrControl;
        private System.Windows.Forms.NumericUpDown UpDownVLANPr;
        private System.Windows.Forms.Label labelNDSCom;
        private System.Windows.Forms.Label labelConfRev;
        private System.Windows.Forms.Label labelTest;
        private System.Windows.Forms.ComboBox comboBoxTest;
        private System.Windows.Forms.Label labelGoId;
        private System.Windows.Forms.TextBox textBoxGoId;
        private System.Windows.Forms.Label labelGoCBName;
        private System.Windows.Forms.TextBox textBoxGoCBName;
        private System.Windows.Forms.Label labelDataSetName;
        private System.Windows.Forms.TextBox textBoxDataSetName;
        private System.Windows.Forms.Label labelAppId;
        private System.Windows.Forms.Label labelVLanId;
        private System.Windows.Forms.NumericUpDown UpDownVLANId;
        private System.Windows.Forms.Label labelVLanPr;
        private System.Windows.Forms.Label labelMacAddr;
        private System.Windows.Forms.TextBox textBoxIEDName;
        private System.Windows.Forms.Label labelIEDName;
        private System.Windows.Forms.CheckBox checkBoxAsStructure;
        private System.Windows.Forms.NumericUpDown UpDownAppId;
        private System.Windows.Forms.NumericUpDown UpDownCofRev;
        private System.Windows.Forms.ComboBox comboBoxNdsCom;
        private GooseOut m_GooseCBVal;
        private GooseOut m_SaveGooseCBVal;
        private int m_nPredSeqComboPos;
        private System.Windows.Forms.ComboBox comboBoxContSeq;
        private System.Windows.Forms.ComboBox comboBoxQualitySeq;
        private System.Windows.Forms.NumericUpDown UpDownQuality;
        private System.Windows.Forms.Label labelQualityHex;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label labelCont1;
        private System.Windows.Forms.Label labelCont2;
        private System.Windows.Forms.ComboBox comboBoxCont1;
        private System.Windows.Forms.ComboBox comboBoxCont2;
        private System.Windows.Forms.Label labelCont3;
        private System.Windows.Forms.ComboBox comboBoxCont3;
        private System.Windows.Forms.Label labelCont4;
        private System.Windows.Forms.ComboBox comboBoxCont32;
        private System.Windows.Forms.ComboBox comboBoxCont4;
        private System.Windows.Forms.Label labelCont32;
        private System.Windows.Forms.ComboBox comboBoxCont31;
        private System.Windows.Forms.Label labelCont5;
        private System.Windows.Forms.ComboBox comboBoxCont30;
        private System.Windows.Forms.Label labelCont31;
        private System.Windows.Forms.ComboBox comboBoxCont5;
        private System.Windows.Forms.ComboBox comboBoxCont29;
        private System.Windows.Forms.Label labelCont6;
        private System.Windows.Forms.Label labelCont30;
        private System.Windows.Forms.ComboBox comboBoxCont28;
        private System.Windows.Forms.ComboBox comboBoxCont6;
        private System.Windows.Forms.ComboBox comboBoxCont27;
        private System.Windows.Forms.Label labelCont29;
        private System.Windows.Forms.Label labelCont7;
        private System.Windows.Forms.ComboBox comboBoxCont26;
        private System.Windows.Forms.ComboBox comboBoxCont7;
        private System.Windows.Forms.Label labelCont28;
        private System.Windows.Forms.ComboBox comboBoxCont25;
        private System.Windows.Forms.Label labelCont8;
        private System.Windows.Forms.ComboBox comboBoxCont8;
        private System.Windows.Forms.Label labelCont27;
        private System.Windows.Forms.Label labelCont9;
        private System.Windows.Forms.ComboBox comboBoxCont9;
        private System.Windows.Forms.Label labelCont10;
        private System.Windows.Forms.Label labelCont26;
        private System.Windows.Forms.ComboBox comboBoxCont10;
        private System.Windows.Forms.Label labelCont11;
        private System.Windows.Forms.ComboBox comboBoxCont11;
        private System.Windows.Forms.Label labelCont25;
        private System.Windows.Forms.Label labelCont12;
        private System.Windows.Forms.ComboBox comboBoxCont24;
        private System.Windows.Forms.ComboBox comboBoxCont12;
        private System.Windows.Forms.Label labelCont24;
        private System.Windows.Forms.ComboBox comboBoxCont23;
        private System.Windows.Forms.Label labelCont13;
        private System.Windows.Forms.ComboBox comboBoxCont22;
        private System.Windows.Forms.Label labelCont23;
        private System.Windows.Forms.ComboBox comboBoxCont13;
        private System.Windows.Forms.ComboBox comboBoxCont21;
        private System.Windows.Forms.Label labelCont14;
        private System.Windows.Forms.Label labelCont22;
        private System.Windows.Forms.ComboBox comboBoxCont20;
        private System.Windows.Forms.ComboBox comboBoxCont14;
        private System.Windows.Forms.ComboBox comboBoxCont19;
        private System.Windows.Forms.Label labelCont21;
        private System.Windows.Forms.Label labelCont15;
        private System.Windows.Forms.ComboBox comboBoxCont18;
        private System.Windows.Forms.ComboBox comboBoxCont15;
        private System.Windows.Forms.Label labelCont20;
        private System.Windows.Forms.ComboBox comboBoxCont17;
        private System.Windows.Forms.Label labelCont16;
        private System.Windows.Forms.ComboBox comboBoxCont16;
        private System.Windows.Forms.Label labelCont19;
        private System.Windows.Forms.Label labelCont17;
        private System.Windows.Forms.Label labelCont18;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label labelCont33;
        private System.Windows.Forms.ComboBox comboBoxCont33;
        private System.Windows.Forms.Label labelCont34;
        private System.Windows.Forms.ComboBox comboBoxCont34;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.ComboBox comboBoxUTCSeq;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.NumericUpDown UpDownMinTime;
        private System.Windows.Forms.NumericUpDown UpDownMaxTime;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel5;
        private System.Windows.Forms.TableLayoutPanel tableLayoutContTypes;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox comboBoxContAll;
        private System.Windows.Forms.Label label6;

    }
}
