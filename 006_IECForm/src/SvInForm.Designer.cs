namespace IECForm
{
    partial class SvInForm
    {
        private NetCommonClasses.MACcontrol DstAddrControl;
        private System.Windows.Forms.TextBox textBoxSvId;
        private System.Windows.Forms.Label labelSvId;
        private System.Windows.Forms.Label labelDstMacAddr;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.NumericUpDown numKU;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown numKI;
        private System.Windows.Forms.NumericUpDown numAppId;
        private System.Windows.Forms.Label labelAppId;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label labelBaseVector;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ComboBox comboBoxBaseVector;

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

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SvInForm));
            this.labelSvId = new System.Windows.Forms.Label();
            this.textBoxSvId = new System.Windows.Forms.TextBox();
            this.labelDstMacAddr = new System.Windows.Forms.Label();
            this.numAppId = new System.Windows.Forms.NumericUpDown();
            this.labelAppId = new System.Windows.Forms.Label();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.DstAddrControl = new NetCommonClasses.MACcontrol();
            this.label2 = new System.Windows.Forms.Label();
            this.numKU = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.numKI = new System.Windows.Forms.NumericUpDown();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.labelBaseVector = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.comboBoxBaseVector = new System.Windows.Forms.ComboBox();
            ((System.ComponentModel.ISupportInitialize)(this.numAppId)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numKU)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numKI)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelSvId
            // 
            this.labelSvId.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelSvId.AutoSize = true;
            this.labelSvId.Location = new System.Drawing.Point(75, 1);
            this.labelSvId.Name = "labelSvId";
            this.labelSvId.Size = new System.Drawing.Size(16, 25);
            this.labelSvId.TabIndex = 29;
            this.labelSvId.Text = "Id";
            this.labelSvId.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // textBoxSvId
            // 
            this.textBoxSvId.Location = new System.Drawing.Point(98, 4);
            this.textBoxSvId.Name = "textBoxSvId";
            this.textBoxSvId.Size = new System.Drawing.Size(171, 20);
            this.textBoxSvId.TabIndex = 0;
            this.textBoxSvId.Text = "RET61850_SV1";
            this.textBoxSvId.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // labelDstMacAddr
            // 
            this.labelDstMacAddr.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelDstMacAddr.AutoSize = true;
            this.labelDstMacAddr.Location = new System.Drawing.Point(61, 27);
            this.labelDstMacAddr.Name = "labelDstMacAddr";
            this.labelDstMacAddr.Size = new System.Drawing.Size(30, 25);
            this.labelDstMacAddr.TabIndex = 28;
            this.labelDstMacAddr.Text = "MAC";
            this.labelDstMacAddr.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // numAppId
            // 
            this.numAppId.Hexadecimal = true;
            this.numAppId.Location = new System.Drawing.Point(98, 56);
            this.numAppId.Maximum = new decimal(new int[] {
            32767,
            0,
            0,
            0});
            this.numAppId.Name = "numAppId";
            this.numAppId.Size = new System.Drawing.Size(171, 20);
            this.numAppId.TabIndex = 2;
            this.numAppId.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.numAppId.Value = new decimal(new int[] {
            16384,
            0,
            0,
            0});
            // 
            // labelAppId
            // 
            this.labelAppId.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelAppId.AutoSize = true;
            this.labelAppId.Location = new System.Drawing.Point(31, 53);
            this.labelAppId.Name = "labelAppId";
            this.labelAppId.Size = new System.Drawing.Size(60, 25);
            this.labelAppId.TabIndex = 31;
            this.labelAppId.Text = "AppId(Hex)";
            this.labelAppId.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(144, 193);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 1;
            this.buttonCancel.Text = "Отмена";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.OnCancel);
            // 
            // buttonOK
            // 
            this.buttonOK.Location = new System.Drawing.Point(63, 193);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 0;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.OnOK);
            // 
            // DstAddrControl
            // 
            this.DstAddrControl.BackColor = System.Drawing.SystemColors.Window;
            this.DstAddrControl.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.DstAddrControl.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.DstAddrControl.Location = new System.Drawing.Point(98, 30);
            this.DstAddrControl.Name = "DstAddrControl";
            this.DstAddrControl.Size = new System.Drawing.Size(171, 19);
            this.DstAddrControl.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(69, 157);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(22, 27);
            this.label2.TabIndex = 36;
            this.label2.Text = "KU";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // numKU
            // 
            this.numKU.DecimalPlaces = 6;
            this.numKU.Increment = new decimal(new int[] {
            1,
            0,
            0,
            196608});
            this.numKU.Location = new System.Drawing.Point(98, 160);
            this.numKU.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numKU.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            393216});
            this.numKU.Name = "numKU";
            this.numKU.Size = new System.Drawing.Size(171, 20);
            this.numKU.TabIndex = 4;
            this.numKU.Value = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(74, 131);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(17, 25);
            this.label1.TabIndex = 34;
            this.label1.Text = "KI";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // numKI
            // 
            this.numKI.DecimalPlaces = 6;
            this.numKI.Increment = new decimal(new int[] {
            1,
            0,
            0,
            262144});
            this.numKI.Location = new System.Drawing.Point(98, 134);
            this.numKI.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numKI.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            393216});
            this.numKI.Name = "numKI";
            this.numKI.Size = new System.Drawing.Size(171, 20);
            this.numKI.TabIndex = 3;
            this.numKI.Value = new decimal(new int[] {
            1,
            0,
            0,
            196608});
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.CellBorderStyle = System.Windows.Forms.TableLayoutPanelCellBorderStyle.Single;
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 93F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 186F));
            this.tableLayoutPanel1.Controls.Add(this.labelBaseVector, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.label4, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.labelAppId, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.numAppId, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.labelDstMacAddr, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.labelSvId, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.textBoxSvId, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.DstAddrControl, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.label2, 0, 6);
            this.tableLayoutPanel1.Controls.Add(this.numKU, 1, 6);
            this.tableLayoutPanel1.Controls.Add(this.label1, 0, 5);
            this.tableLayoutPanel1.Controls.Add(this.numKI, 1, 5);
            this.tableLayoutPanel1.Controls.Add(this.comboBoxBaseVector, 1, 3);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(8, 2);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 7;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(275, 185);
            this.tableLayoutPanel1.TabIndex = 34;
            // 
            // labelBaseVector
            // 
            this.labelBaseVector.AutoSize = true;
            this.labelBaseVector.Dock = System.Windows.Forms.DockStyle.Right;
            this.labelBaseVector.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.labelBaseVector.Location = new System.Drawing.Point(4, 79);
            this.labelBaseVector.Margin = new System.Windows.Forms.Padding(0);
            this.labelBaseVector.Name = "labelBaseVector";
            this.labelBaseVector.Size = new System.Drawing.Size(90, 25);
            this.labelBaseVector.TabIndex = 38;
            this.labelBaseVector.Text = "Базовый вектор";
            this.labelBaseVector.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label4
            // 
            this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)));
            this.label4.AutoSize = true;
            this.tableLayoutPanel1.SetColumnSpan(this.label4, 2);
            this.label4.Location = new System.Drawing.Point(55, 105);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(172, 25);
            this.label4.TabIndex = 37;
            this.label4.Text = "Коэффициенты преобразования";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // comboBoxBaseVector
            // 
            this.comboBoxBaseVector.FormattingEnabled = true;
            this.comboBoxBaseVector.Items.AddRange(new object[] {
            "Ia",
            "Ib",
            "Ic",
            "In",
            "Ua",
            "Ub",
            "Uc",
            "Un",
            "Отсутствует"});
            this.comboBoxBaseVector.Location = new System.Drawing.Point(98, 82);
            this.comboBoxBaseVector.Name = "comboBoxBaseVector";
            this.comboBoxBaseVector.Size = new System.Drawing.Size(171, 21);
            this.comboBoxBaseVector.TabIndex = 39;
            this.comboBoxBaseVector.Text = "Ua";
            // 
            // SvInForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(289, 221);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SvInForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Входящий аналоговый поток";
            ((System.ComponentModel.ISupportInitialize)(this.numAppId)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numKU)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numKI)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
