namespace VectorControl
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;

    public class VectorControlMain : UserControl, ExportMethodes
    {
        /// <summary>
        /// Replaced whole by SetkaSettings. Painting also writes FontNames into it, and the toggle
        /// handlers change its TextParamsLeft.
        /// </summary>
        public PanelStyle.SetkaStyle StyleOfPanel = new PanelStyle.SetkaStyle();
        public Data SomeDate;
        /// <summary>
        /// Holds the shown vectors and the per-type maxima that scale them. The constructor gives
        /// it the drawing panel, so VektorsGraphics can read the panel size through it.
        /// </summary>
        public VektorsData VektorDate = new VektorsData();
        public VektorsGraphics VektorGraphicsOb;
        /// <summary>
        /// Table sections chosen by the check boxes. It is rebuilt in ViewTypesChanging and passed
        /// to DataGridControl.FillTable.
        /// </summary>
        private List<DataGridControl.FillDataType> TypesList;
        /// <summary>
        /// Recomputed by SettingsDgv before every FillTable call in this class.
        /// </summary>
        public int RowsCount;

        private System.ComponentModel.IContainer components = null;
        private DbPanel DrawPanel;
        private TrackBar trackBar1;
        private Button Pokazateli;
        private DataGridView VektorsAndCalcsFromVektorsTable;
        private GroupBox TypesOfView;
        private CheckBox checkBox4;
        private CheckBox checkBox3;
        private CheckBox checkBox2;
        private CheckBox checkBox1;
        private Button ValuesType;
        private RichTextBox richTextBox1;

        public void LoadVektors(List<VektorsData.Vektor> LoadedVektorsList)
        {
            // Only the Pen is still shared with the caller's vectors, because it is copied by
            // reference.
            LoadedVektorsList = LoadedVektorsList.ConvertAll(v => new VektorsData.Vektor { PotokId = v.PotokId, VektorType = v.VektorType, name = v.name, complex = v.complex, Mkoef = v.Mkoef, pen = v.pen });
            for (int i = 0; i < LoadedVektorsList.Count; i++)
            {
                // Every phase is negated on the control's copies, not on the caller's objects,
                // because screen Y grows downward. The angle labels are negated the same way, so
                // 90 sits above the centre.
                LoadedVektorsList[i].complex = System.Numerics.Complex.FromPolarCoordinates(LoadedVektorsList[i].complex.Magnitude, -LoadedVektorsList[i].complex.Phase);
                if (LoadedVektorsList[i].VektorType == VektorsData.Vektor.type.I)
                {
                    VektorDate.MaxI = Math.Max(VektorDate.MaxI, LoadedVektorsList[i].complex.Magnitude);
                }
                if (LoadedVektorsList[i].VektorType == VektorsData.Vektor.type.U)
                {
                    VektorDate.MaxU = Math.Max(VektorDate.MaxU, LoadedVektorsList[i].complex.Magnitude);
                }
            }
            // The copies are stored, so the caller's list and vectors keep their values.
            this.VektorDate.VektorsList = LoadedVektorsList;
            // RowsCount must be recomputed from the new list before FillTable uses it.
            SettingsDgv();
            DataGridControl.FillTable(LoadedVektorsList, VektorsAndCalcsFromVektorsTable, TypesList, RowsCount);
            // Refresh repaints at once, which runs PanelPaint with the new list.
            this.DrawPanel.Refresh();
        }

        public void SetkaSettings(PanelStyle.SetkaStyle Style)
        {
            // The caller's object is kept by reference, so painting overwrites its FontNames, and
            // the caller's later edits show at the next repaint.
            this.StyleOfPanel = Style;
            this.DrawPanel.Refresh();
        }

        public void DrawAddParameters(List<string> ParsList)
        {
            // Read by the VektorsGraphics methods that draw parameter text. A null list makes them
            // draw nothing.
            this.SomeDate.Parameters = ParsList;
            this.DrawPanel.Refresh();
        }

        public void SaveBmp(string Path)
        {
            // The target file is chosen in the save dialog that SaveImage shows.
            VektorGraphicsOb.SaveImage(Path);
        }

        public VectorControlMain()
        {
            // Must run first, because it creates the panel, table, buttons and check boxes that
            // every following line uses.
            this.InitializeComponent();
            // VektorDate and ScrollBarStructure get the same panel. VektorsGraphics reads the
            // panel's size through VektorDate.
            VektorDate.DrawingPanel = this.DrawPanel;
            ScrollBarStructure.DrawPanel = this.DrawPanel;
            this.SomeDate = new Data();
            // Created before any paint can reach PanelPaint, which dereferences it.
            this.VektorGraphicsOb = new VektorsGraphics();
            this.TypesList = new List<DataGridControl.FillDataType>();

            // Starts with the table shown, which overrides the hidden state set in
            // InitializeComponent. The button sits at the table's right edge, and TextParamsLeft
            // pushes the chart past the table.
            VektorsAndCalcsFromVektorsTable.Visible = true;
            Pokazateli.Text = "<<Показатели";
            Pokazateli.Left = this.VektorsAndCalcsFromVektorsTable.Width;
            StyleOfPanel.TextParamsLeft = VektorsAndCalcsFromVektorsTable.Width;
            this.TypesOfView.Visible = true;
            this.ValuesType.Visible = true;
            this.ValuesType.Left = this.Pokazateli.Left;
            this.TypesOfView.Left = ValuesType.Right;
            this.ValuesType.Text = "<<Тип";
        }

        private void PanelPaint(object sender, PaintEventArgs e)
        {
            // Visibility is read from the style on every paint, so SetkaSettings can hide the zoom
            // track bar.
            trackBar1.Visible = StyleOfPanel.TrackVisible;
            VektorGraphicsOb.CurrentGraphics = e.Graphics;
            // DrawSetka must come first, because it sets the centre and Radius that
            // DrawVektorValues reads.
            VektorGraphicsOb.DrawSetka(this);
            VektorGraphicsOb.DrawVektorValues(VektorGraphicsOb.Radius);
        }

        private void DrawPanel_Resize(object sender, EventArgs e)
        {
            DrawPanel.Refresh();
        }

        private void trackBar1_Scroll(object sender, EventArgs e)
        {
            // With the TrackBar default range of 0 to 10, this factor runs from 1.0 to 2.0. For
            // example, position 5 gives 1.5, which scales the font and the margin around the grid.
            StyleOfPanel.MkoefScroll = (float)(1 + trackBar1.Value * 0.1);
            ScrollBarStructure.CurrentValue = trackBar1.Value + 1;
            DrawPanel.Refresh();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // When showing the table, this moves the button and the chart edge to the table's
            // right edge and collapses the type group. When hiding it, both go to x 0 and the type
            // controls are hidden.
            if (VektorsAndCalcsFromVektorsTable.Visible == false)
            {
                VektorsAndCalcsFromVektorsTable.Visible = true;
                Pokazateli.Text = "<<Показатели";
                Pokazateli.Left = VektorsAndCalcsFromVektorsTable.Width;
                StyleOfPanel.TextParamsLeft = VektorsAndCalcsFromVektorsTable.Width;
                ValuesType.Visible = true;
                ValuesType.Text = ">>Тип";
                ValuesType.Left = Pokazateli.Left;
                TypesOfView.Visible = false;
            }
            else
            {
                VektorsAndCalcsFromVektorsTable.Visible = false;
                Pokazateli.Text = ">>Показатели";
                Pokazateli.Left = 0;
                StyleOfPanel.TextParamsLeft = 0;
                ValuesType.Visible = false;
                TypesOfView.Visible = false;
            }
            DrawPanel.Refresh();
        }

        private void ValuesType_Click(object sender, EventArgs e)
        {
            if (TypesOfView.Visible == false)
            {
                TypesOfView.Visible = true;
                // The group opens 5 px to the right of the type button.
                TypesOfView.Left = ValuesType.Left + ValuesType.Width + 5;
                ValuesType.Text = "<<Тип";
            }
            else
            {
                TypesOfView.Visible = false;
                ValuesType.Text = ">>Тип";
            }
            DrawPanel.Refresh();
        }

        private void ViewTypesChanging(object sender, EventArgs e)
        {
            // TypesList is cleared first, so unchecking a box drops its section. The order phase,
            // linear, moshnost, summetricl is fixed by the order of these checks.
            TypesList.Clear();
            SettingsDgv();
            if (checkBox1.Checked)
            {
                TypesList.Add(DataGridControl.FillDataType.phase);
            }
            if (checkBox2.Checked)
            {
                TypesList.Add(DataGridControl.FillDataType.linear);
            }
            if (checkBox3.Checked)
            {
                TypesList.Add(DataGridControl.FillDataType.moshnost);
            }
            if (checkBox4.Checked)
            {
                 TypesList.Add(DataGridControl.FillDataType.summetricl);
            }
            // Refills the table from the stored VektorsList, which LoadVektors has already
            // phase-negated.
            DataGridControl.FillTable(VektorDate.VektorsList, VektorsAndCalcsFromVektorsTable, TypesList, RowsCount);
        }

        private void SettingsDgv()
        {
            // Each checked box adds its rows plus one extra row. Example with 6 vectors: checkBox1
            // alone gives 6 + 1 = 7, and adding checkBox2 gives 14.
            RowsCount = 0;
            if (checkBox1.Checked)
            {
                RowsCount += VektorDate.VektorsList.Count;
                RowsCount++;
            }
            if (checkBox2.Checked)
            {
                RowsCount += VektorDate.VektorsList.Count;
                RowsCount++;
            }
            int svs = GlobalData.CountPhases;
            // With no vectors, svs becomes -1, so the checkBox3 term (svs + 1) * 3 * CountPotoks
            // is 0 and only its extra row remains. svs is then set to 0, so the checkBox4 term is
            // 0 too.
            if (VektorDate.VektorsList.Count == 0)
            {
                svs = -1;
            }
            // This is integer division, so leftover signals are dropped: 7 vectors with 3 signals
            // per Potok give 2. CountSignalsInPotok must be nonzero. The result is written to
            // GlobalData on every call.
            GlobalData.CountPotoks = VektorDate.VektorsList.Count / GlobalData.CountSignalsInPotok;
            if (checkBox3.Checked)
            {
                // Example: if CountPhases were 3 and CountPotoks 2, this adds (3 + 1) * 3 * 2 + 1
                // = 25 rows.
                RowsCount += (svs + 1)*3*GlobalData.CountPotoks;
                RowsCount++;
            }
            if (svs == -1)
            {
                svs = 0;
            }
            if (checkBox4.Checked)
            {
                RowsCount += svs * GlobalData.CountPotoks;
                RowsCount++;
            }
        }

        private void TypesOfView_Enter(object sender, EventArgs e)
        {

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and lays out the child controls. The table and ValuesType start hidden and the
        /// buttons read "&gt;&gt;", but the constructor shows and relabels them right after. All
        /// four check boxes share the ViewTypesChanging handler.
        /// </summary>
        private void InitializeComponent()
        {
            this.DrawPanel = new DbPanel();
            this.TypesOfView = new GroupBox();
            this.richTextBox1 = new RichTextBox();
            this.checkBox4 = new CheckBox();
            this.checkBox3 = new CheckBox();
            this.checkBox2 = new CheckBox();
            this.checkBox1 = new CheckBox();
            this.ValuesType = new Button();
            this.Pokazateli = new Button();
            this.trackBar1 = new TrackBar();
            this.VektorsAndCalcsFromVektorsTable = new DataGridView();
            this.DrawPanel.SuspendLayout();
            this.TypesOfView.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.VektorsAndCalcsFromVektorsTable)).BeginInit();
            this.SuspendLayout();
            // 
            // DrawPanel
            // 
            this.DrawPanel.Controls.Add(this.TypesOfView);
            this.DrawPanel.Controls.Add(this.ValuesType);
            this.DrawPanel.Controls.Add(this.Pokazateli);
            this.DrawPanel.Controls.Add(this.trackBar1);
            this.DrawPanel.Controls.Add(this.VektorsAndCalcsFromVektorsTable);
            this.DrawPanel.Dock = DockStyle.Fill;
            this.DrawPanel.Location = new Point(0, 0);
            this.DrawPanel.Margin = new Padding(2);
            this.DrawPanel.Name = "DrawPanel";
            this.DrawPanel.Size = new Size(433, 314);
            this.DrawPanel.TabIndex = 0;
            this.DrawPanel.Paint += new PaintEventHandler(this.PanelPaint);
            this.DrawPanel.Resize += new EventHandler(this.DrawPanel_Resize);
            // 
            // TypesOfView
            // 
            this.TypesOfView.Controls.Add(this.richTextBox1);
            this.TypesOfView.Controls.Add(this.checkBox4);
            this.TypesOfView.Controls.Add(this.checkBox3);
            this.TypesOfView.Controls.Add(this.checkBox2);
            this.TypesOfView.Controls.Add(this.checkBox1);
            this.TypesOfView.Location = new Point(2, 29);
            this.TypesOfView.Margin = new Padding(2);
            this.TypesOfView.Name = "TypesOfView";
            this.TypesOfView.Padding = new Padding(2);
            this.TypesOfView.Size = new Size(115, 108);
            this.TypesOfView.TabIndex = 4;
            this.TypesOfView.TabStop = false;
            this.TypesOfView.Text = "Типы значений";
            this.TypesOfView.Enter += new EventHandler(this.TypesOfView_Enter);
            // 
            // richTextBox1
            // 
            this.richTextBox1.BackColor = SystemColors.Menu;
            this.richTextBox1.BorderStyle = BorderStyle.None;
            this.richTextBox1.Location = new Point(26, 78);
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.Size = new Size(100, 34);
            this.richTextBox1.TabIndex = 4;
            this.richTextBox1.Text = "симметричные составляюшие";
            // 
            // checkBox4
            // 
            this.checkBox4.AutoSize = true;
            this.checkBox4.Location = new Point(8, 81);
            this.checkBox4.Margin = new Padding(2);
            this.checkBox4.Name = "checkBox4";
            this.checkBox4.Size = new Size(15, 14);
            this.checkBox4.TabIndex = 3;
            this.checkBox4.UseVisualStyleBackColor = true;
            this.checkBox4.CheckedChanged += new EventHandler(this.ViewTypesChanging);
            // 
            // checkBox3
            // 
            this.checkBox3.AutoSize = true;
            this.checkBox3.Location = new Point(8, 59);
            this.checkBox3.Margin = new Padding(2);
            this.checkBox3.Name = "checkBox3";
            this.checkBox3.Size = new Size(78, 17);
            this.checkBox3.TabIndex = 2;
            this.checkBox3.Text = "мощности";
            this.checkBox3.UseVisualStyleBackColor = true;
            this.checkBox3.CheckedChanged += new EventHandler(this.ViewTypesChanging);
            // 
            // checkBox2
            // 
            this.checkBox2.AutoSize = true;
            this.checkBox2.Location = new Point(8, 37);
            this.checkBox2.Margin = new Padding(2);
            this.checkBox2.Name = "checkBox2";
            this.checkBox2.Size = new Size(76, 17);
            this.checkBox2.TabIndex = 1;
            this.checkBox2.Text = "линейные";
            this.checkBox2.UseVisualStyleBackColor = true;
            this.checkBox2.CheckedChanged += new EventHandler(this.ViewTypesChanging);
            // 
            // checkBox1
            // 
            this.checkBox1.AutoSize = true;
            this.checkBox1.Location = new Point(8, 15);
            this.checkBox1.Margin = new Padding(2);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new Size(66, 17);
            this.checkBox1.TabIndex = 0;
            this.checkBox1.Text = "фазные";
            this.checkBox1.UseVisualStyleBackColor = true;
            this.checkBox1.CheckedChanged += new EventHandler(this.ViewTypesChanging);
            // 
            // ValuesType
            // 
            this.ValuesType.Location = new Point(2, 29);
            this.ValuesType.Margin = new Padding(2);
            this.ValuesType.Name = "ValuesType";
            this.ValuesType.Size = new Size(58, 28);
            this.ValuesType.TabIndex = 3;
            this.ValuesType.Text = ">>тип";
            this.ValuesType.UseVisualStyleBackColor = true;
            this.ValuesType.Visible = false;
            this.ValuesType.Click += new EventHandler(this.ValuesType_Click);
            // 
            // Pokazateli
            // 
            this.Pokazateli.Location = new Point(2, 2);
            this.Pokazateli.Margin = new Padding(2);
            this.Pokazateli.Name = "Pokazateli";
            this.Pokazateli.Size = new Size(92, 26);
            this.Pokazateli.TabIndex = 1;
            this.Pokazateli.Text = ">>Показатели";
            this.Pokazateli.UseVisualStyleBackColor = true;
            this.Pokazateli.Click += new EventHandler(this.button1_Click);
            // 
            // trackBar1
            // 
            this.trackBar1.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.trackBar1.Location = new Point(388, 248);
            this.trackBar1.Margin = new Padding(2);
            this.trackBar1.Name = "trackBar1";
            this.trackBar1.Orientation = Orientation.Vertical;
            this.trackBar1.Size = new Size(45, 63);
            this.trackBar1.TabIndex = 0;
            this.trackBar1.Scroll += new EventHandler(this.trackBar1_Scroll);
            // 
            // VektorsAndCalcsFromVektorsTable
            // 
            this.VektorsAndCalcsFromVektorsTable.AllowUserToAddRows = false;
            this.VektorsAndCalcsFromVektorsTable.AllowUserToDeleteRows = false;
            this.VektorsAndCalcsFromVektorsTable.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.VektorsAndCalcsFromVektorsTable.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.VektorsAndCalcsFromVektorsTable.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            this.VektorsAndCalcsFromVektorsTable.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.VektorsAndCalcsFromVektorsTable.Location = new Point(0, 0);
            this.VektorsAndCalcsFromVektorsTable.Margin = new Padding(2);
            this.VektorsAndCalcsFromVektorsTable.Name = "VektorsAndCalcsFromVektorsTable";
            this.VektorsAndCalcsFromVektorsTable.RowHeadersWidth = 20;
            this.VektorsAndCalcsFromVektorsTable.RowTemplate.Height = 24;
            this.VektorsAndCalcsFromVektorsTable.Size = new Size(232, 314);
            this.VektorsAndCalcsFromVektorsTable.TabIndex = 2;
            this.VektorsAndCalcsFromVektorsTable.Visible = false;
            // 
            // VectorControlMain
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.DrawPanel);
            this.Margin = new Padding(2);
            this.Name = "VectorControlMain";
            this.Size = new Size(433, 314);
            this.DrawPanel.ResumeLayout(false);
            this.DrawPanel.PerformLayout();
            this.TypesOfView.ResumeLayout(false);
            this.TypesOfView.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.VektorsAndCalcsFromVektorsTable)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
