namespace GooseView
{
    partial class GooseViewForm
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
            this.panel1 = new System.Windows.Forms.Panel();
            this.LoadProgressBar = new System.Windows.Forms.ProgressBar();
            this.StatusLabel = new System.Windows.Forms.Label();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.GooseListView = new System.Windows.Forms.CheckedListBox();
            this.GooseTreeView = new System.Windows.Forms.TreeView();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.panel2 = new System.Windows.Forms.Panel();
            this.FilterButton = new System.Windows.Forms.Button();
            this.CheckButton = new System.Windows.Forms.Button();
            this.ExportButton = new System.Windows.Forms.Button();
            this.LoadButton = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.AutoSize = true;
            this.panel1.Controls.Add(this.LoadProgressBar);
            this.panel1.Controls.Add(this.StatusLabel);
            this.panel1.Location = new System.Drawing.Point(0, 424);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(624, 15);
            this.panel1.TabIndex = 4;
            // 
            // LoadProgressBar
            // 
            this.LoadProgressBar.Dock = System.Windows.Forms.DockStyle.Left;
            this.LoadProgressBar.Location = new System.Drawing.Point(43, 0);
            this.LoadProgressBar.Name = "LoadProgressBar";
            this.LoadProgressBar.Size = new System.Drawing.Size(100, 15);
            this.LoadProgressBar.TabIndex = 1;
            this.LoadProgressBar.Visible = false;
            // 
            // StatusLabel
            // 
            this.StatusLabel.AutoSize = true;
            this.StatusLabel.Dock = System.Windows.Forms.DockStyle.Left;
            this.StatusLabel.Location = new System.Drawing.Point(0, 0);
            this.StatusLabel.Name = "StatusLabel";
            this.StatusLabel.Size = new System.Drawing.Size(43, 13);
            this.StatusLabel.TabIndex = 0;
            this.StatusLabel.Text = "load file";
            // 
            // splitContainer1
            // 
            this.splitContainer1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.splitContainer1.Location = new System.Drawing.Point(0, 23);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.GooseListView);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.GooseTreeView);
            this.splitContainer1.Size = new System.Drawing.Size(624, 398);
            this.splitContainer1.SplitterDistance = 198;
            this.splitContainer1.TabIndex = 0;
            // 
            // GooseListView
            // 
            this.GooseListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GooseListView.FormattingEnabled = true;
            this.GooseListView.IntegralHeight = false;
            this.GooseListView.Location = new System.Drawing.Point(0, 0);
            this.GooseListView.Name = "GooseListView";
            this.GooseListView.Size = new System.Drawing.Size(198, 398);
            this.GooseListView.TabIndex = 0;
            this.GooseListView.SelectedIndexChanged += new System.EventHandler(this.GooseListView_SelectedIndexChanged);
            // 
            // GooseTreeView
            // 
            this.GooseTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GooseTreeView.Location = new System.Drawing.Point(0, 0);
            this.GooseTreeView.Name = "GooseTreeView";
            this.GooseTreeView.Size = new System.Drawing.Size(422, 398);
            this.GooseTreeView.TabIndex = 0;
            // 
            // openFileDialog
            // 
            this.openFileDialog.Filter = "PCAP files|*.pcap|All files|*.*";
            this.openFileDialog.FileOk += new System.ComponentModel.CancelEventHandler(this.openFileDialog_FileOk);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.FilterButton);
            this.panel2.Controls.Add(this.CheckButton);
            this.panel2.Controls.Add(this.ExportButton);
            this.panel2.Controls.Add(this.LoadButton);
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(624, 24);
            this.panel2.TabIndex = 1;
            this.panel2.TabStop = true;
            // 
            // FilterButton
            // 
            this.FilterButton.BackgroundImage = global::GooseView.Properties.Resources.Filter;
            this.FilterButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.FilterButton.Dock = System.Windows.Forms.DockStyle.Left;
            this.FilterButton.Location = new System.Drawing.Point(72, 0);
            this.FilterButton.Name = "FilterButton";
            this.FilterButton.Size = new System.Drawing.Size(24, 24);
            this.FilterButton.TabIndex = 6;
            this.toolTip1.SetToolTip(this.FilterButton, "Фильтр");
            this.FilterButton.UseVisualStyleBackColor = true;
            this.FilterButton.Click += new System.EventHandler(this.FilterButton_Click);
            // 
            // CheckButton
            // 
            this.CheckButton.BackgroundImage = global::GooseView.Properties.Resources.CheckAll;
            this.CheckButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.CheckButton.Dock = System.Windows.Forms.DockStyle.Left;
            this.CheckButton.Location = new System.Drawing.Point(48, 0);
            this.CheckButton.Name = "CheckButton";
            this.CheckButton.Size = new System.Drawing.Size(24, 24);
            this.CheckButton.TabIndex = 5;
            this.toolTip1.SetToolTip(this.CheckButton, "Отметить/Отменить все");
            this.CheckButton.UseVisualStyleBackColor = true;
            this.CheckButton.Click += new System.EventHandler(this.CheckButton_Click);
            // 
            // ExportButton
            // 
            this.ExportButton.BackgroundImage = global::GooseView.Properties.Resources.Export;
            this.ExportButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ExportButton.Dock = System.Windows.Forms.DockStyle.Left;
            this.ExportButton.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.ExportButton.Location = new System.Drawing.Point(24, 0);
            this.ExportButton.Name = "ExportButton";
            this.ExportButton.Size = new System.Drawing.Size(24, 24);
            this.ExportButton.TabIndex = 4;
            this.toolTip1.SetToolTip(this.ExportButton, "Выгрузить");
            this.ExportButton.UseVisualStyleBackColor = true;
            this.ExportButton.Click += new System.EventHandler(this.ExportButton_Click);
            // 
            // LoadButton
            // 
            this.LoadButton.BackgroundImage = global::GooseView.Properties.Resources.Load;
            this.LoadButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.LoadButton.Dock = System.Windows.Forms.DockStyle.Left;
            this.LoadButton.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.LoadButton.Location = new System.Drawing.Point(0, 0);
            this.LoadButton.Name = "LoadButton";
            this.LoadButton.Size = new System.Drawing.Size(24, 24);
            this.LoadButton.TabIndex = 2;
            this.toolTip1.SetToolTip(this.LoadButton, "Загрузить");
            this.LoadButton.UseVisualStyleBackColor = true;
            this.LoadButton.Click += new System.EventHandler(this.LoadButton_Click);
            // 
            // GooseViewForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(624, 442);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.panel1);
            this.Name = "GooseViewForm";
            this.Text = "Goose View";
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ProgressBar LoadProgressBar;
        private System.Windows.Forms.Label StatusLabel;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.CheckedListBox GooseListView;
        private System.Windows.Forms.TreeView GooseTreeView;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Button ExportButton;
        private System.Windows.Forms.Button LoadButton;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Button CheckButton;
        private System.Windows.Forms.Button FilterButton;
    }
}
