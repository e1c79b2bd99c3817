namespace VektorDiagramm
{
    partial class VektDiagramm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.цветКругаToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.цветФонаToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.цветОсиToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.цветСеткиToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.цветСигналаToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripComboBox1 = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.толщинаСигналовToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripComboBox2 = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.цветПоказателяТокаToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.цветПоказателяНапряженияToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.привязанныеПодписиToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripComboBox3 = new System.Windows.Forms.ToolStripComboBox();
            this.цветПодписейУгловToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.выравниваниеУгловToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.нормальноеToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.поIaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.поUaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.фонToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.малогоКругаToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.большогоКругаToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.типДиаграммыToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.стандартнаяToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.векторнонаправленнаяToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.colorDialog1 = new System.Windows.Forms.ColorDialog();
            this.dbPanel1 = new DBPanel();
            this.MaxU = new System.Windows.Forms.Label();
            this.MaxI = new System.Windows.Forms.Label();
            this.contextMenuStrip1.SuspendLayout();
            this.dbPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem1,
            this.toolStripSeparator1,
            this.цветКругаToolStripMenuItem,
            this.цветФонаToolStripMenuItem,
            this.цветОсиToolStripMenuItem,
            this.цветСеткиToolStripMenuItem,
            this.цветСигналаToolStripMenuItem,
            this.toolStripSeparator2,
            this.толщинаСигналовToolStripMenuItem,
            this.toolStripSeparator3,
            this.цветПоказателяТокаToolStripMenuItem,
            this.цветПоказателяНапряженияToolStripMenuItem,
            this.toolStripSeparator4,
            this.привязанныеПодписиToolStripMenuItem,
            this.toolStripSeparator5,
            this.выравниваниеУгловToolStripMenuItem,
            this.toolStripSeparator6,
            this.фонToolStripMenuItem,
            this.типДиаграммыToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(237, 348);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(236, 22);
            this.toolStripMenuItem1.Text = "сетка";
            this.toolStripMenuItem1.Click += new System.EventHandler(this.toolStripMenuItem1_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(233, 6);
            // 
            // цветКругаToolStripMenuItem
            // 
            this.цветКругаToolStripMenuItem.Name = "цветКругаToolStripMenuItem";
            this.цветКругаToolStripMenuItem.Size = new System.Drawing.Size(236, 22);
            this.цветКругаToolStripMenuItem.Text = "цвет окружности";
            this.цветКругаToolStripMenuItem.Click += new System.EventHandler(this.цветКругаToolStripMenuItem_Click);
            // 
            // цветФонаToolStripMenuItem
            // 
            this.цветФонаToolStripMenuItem.Name = "цветФонаToolStripMenuItem";
            this.цветФонаToolStripMenuItem.Size = new System.Drawing.Size(236, 22);
            this.цветФонаToolStripMenuItem.Text = "цвет фона";
            this.цветФонаToolStripMenuItem.Click += new System.EventHandler(this.цветФонаToolStripMenuItem_Click);
            // 
            // цветОсиToolStripMenuItem
            // 
            this.цветОсиToolStripMenuItem.Name = "цветОсиToolStripMenuItem";
            this.цветОсиToolStripMenuItem.Size = new System.Drawing.Size(236, 22);
            this.цветОсиToolStripMenuItem.Text = "цвет оси";
            this.цветОсиToolStripMenuItem.Click += new System.EventHandler(this.цветОсиToolStripMenuItem_Click);
            // 
            // цветСеткиToolStripMenuItem
            // 
            this.цветСеткиToolStripMenuItem.Name = "цветСеткиToolStripMenuItem";
            this.цветСеткиToolStripMenuItem.Size = new System.Drawing.Size(236, 22);
            this.цветСеткиToolStripMenuItem.Text = "цвет сетки";
            this.цветСеткиToolStripMenuItem.Click += new System.EventHandler(this.цветСеткиToolStripMenuItem_Click);
            // 
            // цветСигналаToolStripMenuItem
            // 
            this.цветСигналаToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripComboBox1});
            this.цветСигналаToolStripMenuItem.Name = "цветСигналаToolStripMenuItem";
            this.цветСигналаToolStripMenuItem.Size = new System.Drawing.Size(236, 22);
            this.цветСигналаToolStripMenuItem.Text = "цвет сигнала";
            // 
            // toolStripComboBox1
            // 
            this.toolStripComboBox1.Name = "toolStripComboBox1";
            this.toolStripComboBox1.Size = new System.Drawing.Size(121, 21);
            this.toolStripComboBox1.Text = "выберите сигнал";
            this.toolStripComboBox1.SelectedIndexChanged += new System.EventHandler(this.toolStripComboBox1_SelectedIndexChanged_1);
            this.toolStripComboBox1.Click += new System.EventHandler(this.toolStripComboBox1_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(233, 6);
            // 
            // толщинаСигналовToolStripMenuItem
            // 
            this.толщинаСигналовToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripComboBox2});
            this.толщинаСигналовToolStripMenuItem.Name = "толщинаСигналовToolStripMenuItem";
            this.толщинаСигналовToolStripMenuItem.Size = new System.Drawing.Size(236, 22);
            this.толщинаСигналовToolStripMenuItem.Text = "толщина сигналов";
            // 
            // toolStripComboBox2
            // 
            this.toolStripComboBox2.Name = "toolStripComboBox2";
            this.toolStripComboBox2.Size = new System.Drawing.Size(121, 21);
            this.toolStripComboBox2.Text = "выберите сигнал";
            this.toolStripComboBox2.SelectedIndexChanged += new System.EventHandler(this.toolStripComboBox2_SelectedIndexChanged);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(233, 6);
            // 
            // цветПоказателяТокаToolStripMenuItem
            // 
            this.цветПоказателяТокаToolStripMenuItem.Name = "цветПоказателяТокаToolStripMenuItem";
            this.цветПоказателяТокаToolStripMenuItem.Size = new System.Drawing.Size(236, 22);
            this.цветПоказателяТокаToolStripMenuItem.Text = "цвет показателя тока";
            this.цветПоказателяТокаToolStripMenuItem.Click += new System.EventHandler(this.цветПоказателяТокаToolStripMenuItem_Click);
            // 
            // цветПоказателяНапряженияToolStripMenuItem
            // 
            this.цветПоказателяНапряженияToolStripMenuItem.Name = "цветПоказателяНапряженияToolStripMenuItem";
            this.цветПоказателяНапряженияToolStripMenuItem.Size = new System.Drawing.Size(236, 22);
            this.цветПоказателяНапряженияToolStripMenuItem.Text = "цвет показателя напряжения";
            this.цветПоказателяНапряженияToolStripMenuItem.Click += new System.EventHandler(this.цветПоказателяНапряженияToolStripMenuItem_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(233, 6);
            // 
            // привязанныеПодписиToolStripMenuItem
            // 
            this.привязанныеПодписиToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripComboBox3,
            this.цветПодписейУгловToolStripMenuItem});
            this.привязанныеПодписиToolStripMenuItem.Name = "привязанныеПодписиToolStripMenuItem";
            this.привязанныеПодписиToolStripMenuItem.Size = new System.Drawing.Size(236, 22);
            this.привязанныеПодписиToolStripMenuItem.Text = "подписи";
            // 
            // toolStripComboBox3
            // 
            this.toolStripComboBox3.AutoCompleteCustomSource.AddRange(new string[] {
            "привязанные",
            "дистанционные"});
            this.toolStripComboBox3.Items.AddRange(new object[] {
            "привязанные",
            "дистанционные"});
            this.toolStripComboBox3.Name = "toolStripComboBox3";
            this.toolStripComboBox3.Size = new System.Drawing.Size(121, 21);
            this.toolStripComboBox3.Text = "привязанные";
            this.toolStripComboBox3.SelectedIndexChanged += new System.EventHandler(this.toolStripComboBox3_SelectedIndexChanged);
            // 
            // цветПодписейУгловToolStripMenuItem
            // 
            this.цветПодписейУгловToolStripMenuItem.Name = "цветПодписейУгловToolStripMenuItem";
            this.цветПодписейУгловToolStripMenuItem.Size = new System.Drawing.Size(192, 22);
            this.цветПодписейУгловToolStripMenuItem.Text = "цвет подписей углов";
            this.цветПодписейУгловToolStripMenuItem.Click += new System.EventHandler(this.цветПодписейУгловToolStripMenuItem_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(233, 6);
            // 
            // выравниваниеУгловToolStripMenuItem
            // 
            this.выравниваниеУгловToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.нормальноеToolStripMenuItem,
            this.поIaToolStripMenuItem,
            this.поUaToolStripMenuItem});
            this.выравниваниеУгловToolStripMenuItem.Name = "выравниваниеУгловToolStripMenuItem";
            this.выравниваниеУгловToolStripMenuItem.Size = new System.Drawing.Size(236, 22);
            this.выравниваниеУгловToolStripMenuItem.Text = "выравнивание углов";
            // 
            // нормальноеToolStripMenuItem
            // 
            this.нормальноеToolStripMenuItem.Name = "нормальноеToolStripMenuItem";
            this.нормальноеToolStripMenuItem.Size = new System.Drawing.Size(145, 22);
            this.нормальноеToolStripMenuItem.Text = "нормальное";
            this.нормальноеToolStripMenuItem.Click += new System.EventHandler(this.нормальноеToolStripMenuItem_Click);
            // 
            // поIaToolStripMenuItem
            // 
            this.поIaToolStripMenuItem.Name = "поIaToolStripMenuItem";
            this.поIaToolStripMenuItem.Size = new System.Drawing.Size(145, 22);
            this.поIaToolStripMenuItem.Text = "по Ia";
            this.поIaToolStripMenuItem.Click += new System.EventHandler(this.поIaToolStripMenuItem_Click);
            // 
            // поUaToolStripMenuItem
            // 
            this.поUaToolStripMenuItem.Name = "поUaToolStripMenuItem";
            this.поUaToolStripMenuItem.Size = new System.Drawing.Size(145, 22);
            this.поUaToolStripMenuItem.Text = "по Ua";
            this.поUaToolStripMenuItem.Click += new System.EventHandler(this.поUaToolStripMenuItem_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(233, 6);
            // 
            // фонToolStripMenuItem
            // 
            this.фонToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.малогоКругаToolStripMenuItem,
            this.большогоКругаToolStripMenuItem});
            this.фонToolStripMenuItem.Name = "фонToolStripMenuItem";
            this.фонToolStripMenuItem.Size = new System.Drawing.Size(236, 22);
            this.фонToolStripMenuItem.Text = "фон";
            // 
            // малогоКругаToolStripMenuItem
            // 
            this.малогоКругаToolStripMenuItem.Name = "малогоКругаToolStripMenuItem";
            this.малогоКругаToolStripMenuItem.Size = new System.Drawing.Size(166, 22);
            this.малогоКругаToolStripMenuItem.Text = "малого круга";
            this.малогоКругаToolStripMenuItem.Click += new System.EventHandler(this.малогоКругаToolStripMenuItem_Click);
            // 
            // большогоКругаToolStripMenuItem
            // 
            this.большогоКругаToolStripMenuItem.Name = "большогоКругаToolStripMenuItem";
            this.большогоКругаToolStripMenuItem.Size = new System.Drawing.Size(166, 22);
            this.большогоКругаToolStripMenuItem.Text = "большого круга";
            this.большогоКругаToolStripMenuItem.Click += new System.EventHandler(this.большогоКругаToolStripMenuItem_Click);
            // 
            // типДиаграммыToolStripMenuItem
            // 
            this.типДиаграммыToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.стандартнаяToolStripMenuItem,
            this.векторнонаправленнаяToolStripMenuItem});
            this.типДиаграммыToolStripMenuItem.Name = "типДиаграммыToolStripMenuItem";
            this.типДиаграммыToolStripMenuItem.Size = new System.Drawing.Size(236, 22);
            this.типДиаграммыToolStripMenuItem.Text = "напряжения";
            // 
            // стандартнаяToolStripMenuItem
            // 
            this.стандартнаяToolStripMenuItem.Checked = true;
            this.стандартнаяToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.стандартнаяToolStripMenuItem.Name = "стандартнаяToolStripMenuItem";
            this.стандартнаяToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.стандартнаяToolStripMenuItem.Text = "фазные";
            this.стандартнаяToolStripMenuItem.Click += new System.EventHandler(this.стандартнаяToolStripMenuItem_Click);
            // 
            // векторнонаправленнаяToolStripMenuItem
            // 
            this.векторнонаправленнаяToolStripMenuItem.Name = "векторнонаправленнаяToolStripMenuItem";
            this.векторнонаправленнаяToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.векторнонаправленнаяToolStripMenuItem.Text = "линейные";
            this.векторнонаправленнаяToolStripMenuItem.Click += new System.EventHandler(this.векторнонаправленнаяToolStripMenuItem_Click);
            // 
            // dbPanel1
            // 
            this.dbPanel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.dbPanel1.ContextMenuStrip = this.contextMenuStrip1;
            this.dbPanel1.Controls.Add(this.MaxU);
            this.dbPanel1.Controls.Add(this.MaxI);
            this.dbPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dbPanel1.Location = new System.Drawing.Point(0, 0);
            this.dbPanel1.Name = "dbPanel1";
            this.dbPanel1.Size = new System.Drawing.Size(263, 255);
            this.dbPanel1.TabIndex = 0;
            this.dbPanel1.Paint += new System.Windows.Forms.PaintEventHandler(this.dbPanel1_Paint);
            this.dbPanel1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.dbPanel1_MouseDown);
            this.dbPanel1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.dbPanel1_MouseMove);
            this.dbPanel1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.dbPanel1_MouseUp);
            this.dbPanel1.Resize += new System.EventHandler(this.dbPanel1_Resize);
            // 
            // MaxU
            // 
            this.MaxU.AutoSize = true;
            this.MaxU.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.MaxU.ForeColor = System.Drawing.Color.Black;
            this.MaxU.Location = new System.Drawing.Point(2, 1);
            this.MaxU.Name = "MaxU";
            this.MaxU.Size = new System.Drawing.Size(41, 13);
            this.MaxU.TabIndex = 1;
            this.MaxU.Text = "Max_U";
            // 
            // MaxI
            // 
            this.MaxI.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.MaxI.AutoSize = true;
            this.MaxI.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.MaxI.ForeColor = System.Drawing.Color.Black;
            this.MaxI.Location = new System.Drawing.Point(2, 238);
            this.MaxI.Name = "MaxI";
            this.MaxI.Size = new System.Drawing.Size(36, 13);
            this.MaxI.TabIndex = 0;
            this.MaxI.Text = "Max_I";
            // 
            // VektDiagramm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dbPanel1);
            this.Name = "VektDiagramm";
            this.Size = new System.Drawing.Size(263, 255);
            this.Load += new System.EventHandler(this.VektDiagramm_Load);
            this.contextMenuStrip1.ResumeLayout(false);
            this.dbPanel1.ResumeLayout(false);
            this.dbPanel1.PerformLayout();
            this.ResumeLayout(false);

        }

        private DBPanel dbPanel1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem цветКругаToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem цветФонаToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem цветОсиToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem цветСеткиToolStripMenuItem;
        private System.Windows.Forms.ColorDialog colorDialog1;
        private System.Windows.Forms.ToolStripMenuItem цветСигналаToolStripMenuItem;
        private System.Windows.Forms.ToolStripComboBox toolStripComboBox1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem толщинаСигналовToolStripMenuItem;
        private System.Windows.Forms.ToolStripComboBox toolStripComboBox2;
        private System.Windows.Forms.Label MaxI;
        private System.Windows.Forms.Label MaxU;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem цветПоказателяТокаToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem цветПоказателяНапряженияToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem привязанныеПодписиToolStripMenuItem;
        private System.Windows.Forms.ToolStripComboBox toolStripComboBox3;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripMenuItem выравниваниеУгловToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem нормальноеToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem поIaToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem поUaToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripMenuItem фонToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem малогоКругаToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem большогоКругаToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem цветПодписейУгловToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem типДиаграммыToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem стандартнаяToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem векторнонаправленнаяToolStripMenuItem;
    }
}
