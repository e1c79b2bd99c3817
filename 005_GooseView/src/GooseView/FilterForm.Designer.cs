namespace GooseView
{
    partial class FilterForm
    {
        /// <summary>
        /// Требуется переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Код, автоматически созданный конструктором форм Windows

        /// <summary>
        /// Требуемый метод для поддержки конструктора — не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.SourceLabel = new System.Windows.Forms.Label();
            this.SourceTextBox = new System.Windows.Forms.TextBox();
            this.DestinationLabel = new System.Windows.Forms.Label();
            this.DestinationTextBox = new System.Windows.Forms.TextBox();
            this.APPIDLabel = new System.Windows.Forms.Label();
            this.APPIDTextBox = new System.Windows.Forms.TextBox();
            this.GoCBRefLabel = new System.Windows.Forms.Label();
            this.GoCBRefTextBox = new System.Windows.Forms.TextBox();
            this.datSetLabel = new System.Windows.Forms.Label();
            this.datSetTextBox = new System.Windows.Forms.TextBox();
            this.GoIDLabel = new System.Windows.Forms.Label();
            this.GoIDTextBox = new System.Windows.Forms.TextBox();
            this.TestCheckBox = new System.Windows.Forms.CheckBox();
            this.OkButton = new System.Windows.Forms.Button();
            this.CancelFilterButton = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // SourceLabel
            // 
            this.SourceLabel.AutoSize = true;
            this.SourceLabel.Location = new System.Drawing.Point(12, 15);
            this.SourceLabel.Name = "SourceLabel";
            this.SourceLabel.Size = new System.Drawing.Size(70, 13);
            this.SourceLabel.TabIndex = 0;
            this.SourceLabel.Text = "source";
            // 
            // SourceTextBox
            // 
            this.SourceTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.SourceTextBox.Location = new System.Drawing.Point(90, 12);
            this.SourceTextBox.Name = "SourceTextBox";
            this.SourceTextBox.Size = new System.Drawing.Size(282, 20);
            this.SourceTextBox.TabIndex = 1;
            // 
            // DestinationLabel
            // 
            this.DestinationLabel.AutoSize = true;
            this.DestinationLabel.Location = new System.Drawing.Point(12, 41);
            this.DestinationLabel.Name = "DestinationLabel";
            this.DestinationLabel.Size = new System.Drawing.Size(70, 13);
            this.DestinationLabel.TabIndex = 2;
            this.DestinationLabel.Text = "destination";
            // 
            // DestinationTextBox
            // 
            this.DestinationTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.DestinationTextBox.Location = new System.Drawing.Point(90, 38);
            this.DestinationTextBox.Name = "DestinationTextBox";
            this.DestinationTextBox.Size = new System.Drawing.Size(282, 20);
            this.DestinationTextBox.TabIndex = 3;
            // 
            // APPIDLabel
            // 
            this.APPIDLabel.AutoSize = true;
            this.APPIDLabel.Location = new System.Drawing.Point(12, 67);
            this.APPIDLabel.Name = "APPIDLabel";
            this.APPIDLabel.Size = new System.Drawing.Size(70, 13);
            this.APPIDLabel.TabIndex = 4;
            this.APPIDLabel.Text = "APPID";
            // 
            // APPIDTextBox
            // 
            this.APPIDTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.APPIDTextBox.Location = new System.Drawing.Point(90, 64);
            this.APPIDTextBox.Name = "APPIDTextBox";
            this.APPIDTextBox.Size = new System.Drawing.Size(282, 20);
            this.APPIDTextBox.TabIndex = 5;
            // 
            // GoCBRefLabel
            // 
            this.GoCBRefLabel.AutoSize = true;
            this.GoCBRefLabel.Location = new System.Drawing.Point(12, 93);
            this.GoCBRefLabel.Name = "GoCBRefLabel";
            this.GoCBRefLabel.Size = new System.Drawing.Size(70, 13);
            this.GoCBRefLabel.TabIndex = 6;
            this.GoCBRefLabel.Text = "GoCBRef";
            // 
            // GoCBRefTextBox
            // 
            this.GoCBRefTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.GoCBRefTextBox.Location = new System.Drawing.Point(90, 90);
            this.GoCBRefTextBox.Name = "GoCBRefTextBox";
            this.GoCBRefTextBox.Size = new System.Drawing.Size(282, 20);
            this.GoCBRefTextBox.TabIndex = 7;
            // 
            // datSetLabel
            // 
            this.datSetLabel.AutoSize = true;
            this.datSetLabel.Location = new System.Drawing.Point(12, 119);
            this.datSetLabel.Name = "datSetLabel";
            this.datSetLabel.Size = new System.Drawing.Size(70, 13);
            this.datSetLabel.TabIndex = 8;
            this.datSetLabel.Text = "datSet";
            // 
            // datSetTextBox
            // 
            this.datSetTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.datSetTextBox.Location = new System.Drawing.Point(90, 116);
            this.datSetTextBox.Name = "datSetTextBox";
            this.datSetTextBox.Size = new System.Drawing.Size(282, 20);
            this.datSetTextBox.TabIndex = 9;
            // 
            // GoIDLabel
            // 
            this.GoIDLabel.AutoSize = true;
            this.GoIDLabel.Location = new System.Drawing.Point(12, 145);
            this.GoIDLabel.Name = "GoIDLabel";
            this.GoIDLabel.Size = new System.Drawing.Size(70, 13);
            this.GoIDLabel.TabIndex = 10;
            this.GoIDLabel.Text = "GoID";
            // 
            // GoIDTextBox
            // 
            this.GoIDTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.GoIDTextBox.Location = new System.Drawing.Point(90, 142);
            this.GoIDTextBox.Name = "GoIDTextBox";
            this.GoIDTextBox.Size = new System.Drawing.Size(282, 20);
            this.GoIDTextBox.TabIndex = 11;
            // 
            // TestCheckBox
            // 
            this.TestCheckBox.AutoSize = true;
            this.TestCheckBox.CheckState = System.Windows.Forms.CheckState.Indeterminate;
            this.TestCheckBox.Location = new System.Drawing.Point(90, 168);
            this.TestCheckBox.Name = "TestCheckBox";
            this.TestCheckBox.Size = new System.Drawing.Size(47, 17);
            this.TestCheckBox.TabIndex = 12;
            this.TestCheckBox.Text = "test";
            this.TestCheckBox.ThreeState = true;
            this.toolTip1.SetToolTip(this.TestCheckBox, "Не определено - не проверять");
            this.TestCheckBox.UseVisualStyleBackColor = true;
            // 
            // OkButton
            // 
            this.OkButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.OkButton.Location = new System.Drawing.Point(216, 198);
            this.OkButton.Name = "OkButton";
            this.OkButton.Size = new System.Drawing.Size(75, 23);
            this.OkButton.TabIndex = 13;
            this.OkButton.Text = "OK";
            this.OkButton.UseVisualStyleBackColor = true;
            this.OkButton.Click += new System.EventHandler(this.OkButton_Click);
            // 
            // CancelFilterButton
            // 
            this.CancelFilterButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.CancelFilterButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CancelFilterButton.Location = new System.Drawing.Point(297, 198);
            this.CancelFilterButton.Name = "CancelFilterButton";
            this.CancelFilterButton.Size = new System.Drawing.Size(75, 23);
            this.CancelFilterButton.TabIndex = 14;
            this.CancelFilterButton.Text = "Отмена";
            this.CancelFilterButton.UseVisualStyleBackColor = true;
            // 
            // FilterForm
            // 
            this.AcceptButton = this.OkButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.CancelFilterButton;
            this.ClientSize = new System.Drawing.Size(384, 233);
            this.Controls.Add(this.SourceLabel);
            this.Controls.Add(this.SourceTextBox);
            this.Controls.Add(this.DestinationLabel);
            this.Controls.Add(this.DestinationTextBox);
            this.Controls.Add(this.APPIDLabel);
            this.Controls.Add(this.APPIDTextBox);
            this.Controls.Add(this.GoCBRefLabel);
            this.Controls.Add(this.GoCBRefTextBox);
            this.Controls.Add(this.datSetLabel);
            this.Controls.Add(this.datSetTextBox);
            this.Controls.Add(this.GoIDLabel);
            this.Controls.Add(this.GoIDTextBox);
            this.Controls.Add(this.TestCheckBox);
            this.Controls.Add(this.OkButton);
            this.Controls.Add(this.CancelFilterButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FilterForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Фильтр";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.Label SourceLabel;
        private System.Windows.Forms.TextBox SourceTextBox;
        private System.Windows.Forms.Label DestinationLabel;
        private System.Windows.Forms.TextBox DestinationTextBox;
        private System.Windows.Forms.Label APPIDLabel;
        private System.Windows.Forms.TextBox APPIDTextBox;
        private System.Windows.Forms.Label GoCBRefLabel;
        private System.Windows.Forms.TextBox GoCBRefTextBox;
        private System.Windows.Forms.Label datSetLabel;
        private System.Windows.Forms.TextBox datSetTextBox;
        private System.Windows.Forms.Label GoIDLabel;
        private System.Windows.Forms.TextBox GoIDTextBox;
        private System.Windows.Forms.CheckBox TestCheckBox;
        private System.Windows.Forms.Button OkButton;
        private System.Windows.Forms.Button CancelFilterButton;
        private System.Windows.Forms.ToolTip toolTip1;
    }
}
