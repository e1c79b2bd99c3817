/*
 * Draws a phasor diagram of a signal set on a double-buffered panel and lets the user restyle it
 * from the panel's context menu. LoadSignals copies the array, fills the name combo boxes, sizes
 * LabelsRegions and repaints. dbPanel1_Paint draws the background through GraphicsCreator, scales
 * type 0 and type 1 amplitudes separately to fit the panel, and draws one arrow per signal or, in
 * "AB" mode, a triangle for the voltages. Menu handlers change the colour, width, offset and mode
 * fields and call Refresh. The mouse handlers move label rectangles while DistLabels is on.
 * Painting indexes LabelsRegions once per signal, so LoadSignals must run first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using System.Resources;
using Microsoft.Win32;
using System.Runtime.CompilerServices;
using System.Collections.Concurrent;

namespace VektorDiagramm
{
    public partial class VektDiagramm : UserControl
    {
        /// <summary>
        /// Set by LoadSignals. In painting, type 0 entries set the MaxU scale and are drawn as
        /// voltages; every other type is drawn on the current scale, but only type 1 entries feed
        /// MaxI.
        /// </summary>
        public Signal[] GSignalsList;
        private Color roundColor = Color.Black;
        /// <summary>
        /// Double buffering keeps the panel from flickering when it is repainted on every mouse
        /// move during a label drag.
        /// </summary>
        private class DBPanel : Panel
        {
            public DBPanel()
            {
                this.DoubleBuffered = true;
            }
        }
        private Color phoneColor = Color.Black;
        private Color setkaColor = Color.Black;
        private Color osColor = Color.Black;
        private Color smallRoundPfone = Color.LightGray;
        private Color bigROunfPhone = Color.WhiteSmoke;
        private Color Angles = Color.Gray;
        /// <summary>
        /// When true, the mouse handlers drag labels, and the flag is passed to CreateStrelka for
        /// each arrow.
        /// </summary>
        private bool DistLabels;
        /// <summary>
        /// Phase is in degrees, since painting multiplies it by PI/180. Vtrans changes
        /// strelka_width and the colour combo changes color.
        /// </summary>
        public class Signal
        {
            public float Ampld;
            public float Phase;
            public string name = "";
            public int type;
            public Color color = Color.Blue;
            public int strelka_width = 1;
        }
        private bool setkavisible = true;
        /// <summary>
        /// "A" draws every signal as an arrow. "AB" replaces the voltage arrows with a triangle
        /// whose sides are drawn between the first three voltage points.
        /// </summary>
        private string TypeOfDiagramm = "A";
        /// <summary>
        /// One rectangle per signal index, passed by ref to CreateStrelka. MouseDown hit-tests
        /// these rectangles and MouseMove shifts them.
        /// </summary>
        RectangleF[] LabelsRegions;
        /// <summary>
        /// -1 means no label is being dragged.
        /// </summary>
        private int curDragRegion = -1;
        private bool Drag;
        /// <summary>
        /// Mouse position at the previous drag step. Each move shifts the label by the difference
        /// from this point.
        /// </summary>
        private PointF LastMP = new PointF();
        /// <summary>
        /// Degrees subtracted from every phase before drawing, so the chosen reference signal
        /// points along zero degrees.
        /// </summary>
        private double AngleOffset;
        public VektDiagramm()
        {
            InitializeComponent();
        }
        private void dbPanel1_Paint(object sender, PaintEventArgs e)
        {

            GraphicsCreator GC = new GraphicsCreator(e.Graphics);
            // Width and Height are ints, so the division truncates: a 263x255 panel gives a centre
            // of (131,127).
            PointF center = new PointF(dbPanel1.Width/2, dbPanel1.Height/2);

            GC.VektorDiagramm(center, roundColor, phoneColor, setkaColor, osColor, setkavisible, smallRoundPfone,bigROunfPhone,Angles);

            float maxI = 0;
            float maxU = 0;

            if(this.GSignalsList!=null)
            {
                foreach(Signal sig in GSignalsList)
                {
                    if(sig.type==1)
                    {
                        maxI = Math.Max(sig.Ampld, maxI);
                    }
                }

                // Near-zero maxima become zero, so the scale factors below become zero instead of
                // very large.
                if (maxI < 0.0001)
                {
                    maxI = 0;
                }

                if (maxU < 0.0001)
                {
                    maxU = 0;
                }

                MaxI.Text = "MaxI=" + maxI.ToString();

                foreach (Signal sig in GSignalsList)
                {
                    if (sig.type == 0)
                    {
                        maxU = Math.Max(sig.Ampld, maxU);
                    }
                }

                MaxU.Text = "MaxU=" + maxU.ToString();

                // отрисовка

                float size = Math.Min(center.X, center.Y);

                // The longest arrow reaches 90% of the half of the smaller side. For 263x255 that
                // is 127 * 0.9 = 114.3 px, so with maxU = 100 a voltage of 50 is drawn 57.15 px
                // long.
                size = size * 0.9f;

                // A zero maximum gives a zero scale, which draws arrows of length zero and avoids
                // dividing by zero.
                float AmpmpToPix = maxI > 0 ? (size) / maxI : 0;
                float AmpmuToPix = maxU > 0 ? (size ) / maxU : 0;

                try
                {
                    List<PointF> Uto3 = new List<PointF>();
                    List<PointF> Ito3 = new List<PointF>();

                    for(int i=0;i<GSignalsList.Length;i++)
                    {
                        if(GSignalsList[i].type==0)
                        {
                            // Triangle vertices sit 13 px inside the arrow tip, and never closer
                            // than 13 px to the centre. An arrow of 57.15 px gives a vertex at
                            // 44.15 px.
                            float cR = GSignalsList[i].Ampld * AmpmuToPix - 13;
                            if (cR < 13)
                            {
                                cR = 13;
                            }

                            // Screen y grows downward, so subtracting the sine from center.Y puts
                            // positive angles counterclockwise.
                            float angle = (GSignalsList[i].Phase - (float)AngleOffset);

                            // Voltage arrows appear only in "A" mode. In "AB" the triangle below
                            // stands in for them.
                            if (TypeOfDiagramm == "A")
                            {
                                GC.CreateStrelka(center, GSignalsList[i].Ampld * AmpmuToPix, angle, GSignalsList[i].name, GSignalsList[i].color, GSignalsList[i].strelka_width , DistLabels,ref LabelsRegions[i]);
                            }
                            
                            // Only the first three voltage signals in array order become triangle
                            // vertices.
                            if (Uto3.Count < 3)
                            {
                                Uto3.Add(new PointF(center.X + (float)(cR * Math.Cos((angle) * Math.PI / 180)), center.Y - (float)(cR * Math.Sin((angle) * Math.PI / 180))));
                            }
                        }
                        else
                        {
                            // Currents use 70% of the current scale, so the largest current is
                            // drawn 0.7 * 114.3 = 80 px long in the example above.
                            float Cr = (float)(GSignalsList[i].Ampld * AmpmpToPix *0.7f) - 13;
                            if (Cr < 13)
                            {
                                Cr = 13;
                            }
                            float ang = (GSignalsList[i].Phase - (float)AngleOffset);

                            GC.CreateStrelka(center, GSignalsList[i].Ampld * AmpmpToPix*0.7f, ang, GSignalsList[i].name, GSignalsList[i].color, GSignalsList[i].strelka_width,DistLabels,ref LabelsRegions[i]);
                            
                            if (Ito3.Count < 3)
                            {
                                Ito3.Add(new PointF(center.X + (float)(Cr * Math.Cos((ang) * Math.PI / 180)), center.Y - (float)(Cr * Math.Sin((ang) * Math.PI / 180))));
                            }
                        }
                    }

                    //Отрисовка вектор-направленной

                    Font font = new Font("Times New Roman", 9, FontStyle.Bold);

                    // Each vertex is joined to the next by an arrow with a name at the midpoint of
                    // that side. This gives Uab from vertex 0 to 1, Ubc from 1 to 2, and Uca from
                    // 2 back to 0.
                    if (TypeOfDiagramm == "AB")
                    {
                        e.Graphics.DrawPolygon(new Pen(Color.RoyalBlue, 1), Uto3.ToArray());

                        foreach (PointF pointi in Uto3)
                        {
                            string name = "";
                            int ix = Uto3.IndexOf(pointi);

                            switch (ix)
                            {
                                case 0: name = "Uab";
                                    break;

                                case 1: name = "Ubc";
                                    break;

                                default: name = "Uca";
                                    break;
                            }

                            // The modulo wraps the last vertex to the first, which closes the
                            // triangle.
                            PointF pointK = Uto3[(Uto3.IndexOf(pointi) + 1) % Uto3.Count];

                            GC.CreateComplexStrelka(pointK, pointi, name);
                            
                            e.Graphics.DrawString(name, font, new SolidBrush(Color.Black), new PointF((pointK.X+pointi.X)/2,(pointK.Y+pointi.Y)/2));
                        }                  
                    }
                }
                catch (Exception)
                {
                }
            }
            e.Dispose();
        }
        /// <summary>
        /// Array.Clone is a shallow copy, so the Signal objects are shared with the caller, and
        /// recolouring or width changes also appear in the caller's objects.
        /// </summary>
        public void LoadSignals(Signal[] SignalsList)
        {
            this.GSignalsList = (Signal[])SignalsList.Clone();
            toolStripComboBox1.Items.Clear();
            toolStripComboBox2.Items.Clear();
            foreach(Signal sig in SignalsList)
            {
                // Only named signals can be picked in the colour and width menus, because both
                // menus match signals by name.
                if(sig.name!="")
                {
                    toolStripComboBox1.Items.Add(sig.name);
                    toolStripComboBox2.Items.Add(sig.name);
                }
            }
            // The regions are reallocated only when the signal count changes, so label positions
            // dragged earlier survive a reload of the same number of signals.
            if (LabelsRegions == null || LabelsRegions.Length != SignalsList.Length)
            {
                LabelsRegions = new RectangleF[SignalsList.Length];
            }
            dbPanel1.Refresh();

            toolStripComboBox1.Text = "выберите сигнал";
        }
        /// <summary>
        /// Choosing a name opens the colour dialog, and every signal with that exact name is
        /// recoloured. Cancelling leaves all colours unchanged.
        /// </summary>
        private void toolStripComboBox1_SelectedIndexChanged_1(object sender, EventArgs e)
        {
            if (colorDialog1.ShowDialog() == DialogResult.OK)
            {
                for (int i = 0; i < GSignalsList.Length; i++)
                {
                    if (GSignalsList[i].name == toolStripComboBox1.Text)
                    {
                        GSignalsList[i].color = colorDialog1.Color;
                    }
                }
            }
            toolStripComboBox1.PerformClick();
            dbPanel1.Refresh();
        }
        /// <summary>
        /// The dialog opens on the current colour, and Cancel keeps the old value. The panel
        /// repaints in either case.
        /// </summary>
        private void цветСеткиToolStripMenuItem_Click(object sender, EventArgs e)
        {
            colorDialog1.Color = this.setkaColor;
            if (colorDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.setkaColor = colorDialog1.Color;
            }
            dbPanel1.Refresh();
        }
        
        private void цветОсиToolStripMenuItem_Click(object sender, EventArgs e)
        {
            colorDialog1.Color = this.osColor;
            if (colorDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.osColor = colorDialog1.Color;
            }
            dbPanel1.Refresh();
        }

        private void цветФонаToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The background colour is also set on the panel itself, not only passed to the
            // drawing code.
            colorDialog1.Color = this.phoneColor;
            if (colorDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.phoneColor = colorDialog1.Color;
                dbPanel1.BackColor = this.phoneColor;
            }
            dbPanel1.Refresh();
        }

        private void цветКругаToolStripMenuItem_Click(object sender, EventArgs e)
        {
            colorDialog1.Color = this.roundColor;
            if (colorDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.roundColor = colorDialog1.Color;
            }
            dbPanel1.Refresh();
        }

        private void toolStripMenuItem1_Click(object sender, EventArgs e)
        {
            this.setkavisible = !this.setkavisible;
            dbPanel1.Refresh();
        }

        /// <summary>
        /// Opens the width dialog with this control as its owner. Vtrans applies the chosen width.
        /// </summary>
        private void toolStripComboBox2_SelectedIndexChanged(object sender, EventArgs e)
        {
            Tolshina T = new Tolshina(this);
            T.ShowDialog();
        }
        /// <summary>
        /// Sets width w on every signal whose name equals the width combo's current text, then
        /// repaints.
        /// </summary>
        internal void Vtrans(int w)
        {
            for (int i = 0; i < GSignalsList.Length; i++)
            {
                if (GSignalsList[i].name == toolStripComboBox2.Text)
                {
                    GSignalsList[i].strelka_width = w;
                }
            }

            dbPanel1.Refresh();
        }

        private void цветПоказателяТокаToolStripMenuItem_Click(object sender, EventArgs e)
        {
            colorDialog1.Color = MaxI.ForeColor;
            if (colorDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                MaxI.ForeColor = colorDialog1.Color;
            }
            dbPanel1.Refresh();
        }

        private void цветПоказателяНапряженияToolStripMenuItem_Click(object sender, EventArgs e)
        {
            colorDialog1.Color = MaxU.ForeColor;
            if (colorDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                MaxU.ForeColor = colorDialog1.Color;
            }
            dbPanel1.Refresh();
        }

        /// <summary>
        /// The text is compared with the two item strings. Any other text leaves DistLabels as it
        /// was.
        /// </summary>
        private void toolStripComboBox3_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (toolStripComboBox3.Text == "привязанные")
            {
                this.DistLabels = false;
            }
            if (toolStripComboBox3.Text == "дистанционные")
            {
                this.DistLabels = true;
                System.Windows.Forms.MessageBox.Show("Перетащите подписи в удобные места");
            }
            toolStripComboBox3.PerformClick();
            dbPanel1.Refresh();

        }

        /// <summary>
        /// The new X is X + (e.X - LastMP.X). A label at X 50 with a last point of 60 and the mouse
        /// at 70 moves to 60.
        /// </summary>
        private void dbPanel1_MouseMove(object sender, MouseEventArgs e)
        {
            if (DistLabels)
            {
                if (Drag)
                {
                    if (curDragRegion != -1)
                    {
                        LabelsRegions[curDragRegion].X = e.X - (LastMP.X - LabelsRegions[curDragRegion].X);
                        LabelsRegions[curDragRegion].Y = e.Y - (LastMP.Y - LabelsRegions[curDragRegion].Y);
                        dbPanel1.Refresh();
                        
                        // The stored point moves to the current mouse position after each step, so
                        // the next move is measured from here.
                        LastMP.X = e.X ;
                        LastMP.Y = e.Y ;
                    }
                }
            }
        }

        private void dbPanel1_MouseDown(object sender, MouseEventArgs e)
        {
            if (DistLabels)
            {
                // Drag turns on even when the press misses every label. curDragRegion then stays
                // -1 and MouseMove does nothing.
                Drag = true;
                 
                LastMP.X = e.X;
                LastMP.Y = e.Y;

                // The loop does not stop at the first hit, so when labels overlap, the one with
                // the highest index is dragged.
                for (int i = 0; i < LabelsRegions.Length; i++)
                {
                    if (LabelsRegions[i].Contains(e.X, e.Y))
                    {
                        curDragRegion = i;
                    }
                }
            }
        }

        /// <summary>
        /// Releasing the mouse ends any drag and clears the selected label.
        /// </summary>
        private void dbPanel1_MouseUp(object sender, MouseEventArgs e)
        {
            if (DistLabels)
            {
                Drag = false;
                curDragRegion = -1;
            }
        }

        private void VektDiagramm_Load(object sender, EventArgs e)
        {

        }

        private void toolStripComboBox1_Click(object sender, EventArgs e)
        {

        }

        private void нормальноеToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AngleOffset = 0;
            dbPanel1.Refresh();
        }

        /// <summary>
        /// The last signal whose lower-case name contains "ia" becomes the reference; if none does,
        /// signal 0 is used. If Ia has phase 30, every phase is drawn 30 degrees lower and Ia
        /// points along zero.
        /// </summary>
        private void поIaToolStripMenuItem_Click(object sender, EventArgs e)
        {
            int index = 0;
            for (int i = 0; i < GSignalsList.Length; i++)
            {
                if (GSignalsList[i].name.ToLower().Contains("ia"))
                {
                    index = i;
                }
            }
            AngleOffset = GSignalsList[index].Phase;
            dbPanel1.Refresh();
        }

        /// <summary>
        /// Works the same way with "ua": the last matching signal, or signal 0 if none matches,
        /// sets the offset.
        /// </summary>
        private void поUaToolStripMenuItem_Click(object sender, EventArgs e)
        {
            int index = 0;
            for(int i=0;i<GSignalsList.Length; i++)
            {
                if(GSignalsList[i].name.ToLower().Contains("ua"))
                {
                    index = i;
                }
            }
            AngleOffset = GSignalsList[index].Phase;
            dbPanel1.Refresh();
        }

        /// <summary>
        /// Centre and scale come from the panel size, so any resize needs a repaint.
        /// </summary>
        private void dbPanel1_Resize(object sender, EventArgs e)
        {
            dbPanel1.Refresh();
        }

        private void малогоКругаToolStripMenuItem_Click(object sender, EventArgs e)
        {
            colorDialog1.Color = this.smallRoundPfone;
            if (colorDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.smallRoundPfone = colorDialog1.Color;

            }
            dbPanel1.Refresh();
        }

        private void большогоКругаToolStripMenuItem_Click(object sender, EventArgs e)
        {
            colorDialog1.Color = this.bigROunfPhone;
            if (colorDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.bigROunfPhone = colorDialog1.Color;
            }
            dbPanel1.Refresh();
        }

        private void цветПодписейУгловToolStripMenuItem_Click(object sender, EventArgs e)
        {
            colorDialog1.Color = this.Angles;
            if (colorDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.Angles = colorDialog1.Color;
            }
            dbPanel1.Refresh();
        }

        /// <summary>
        /// The two mode items behave like radio buttons, and only the clicked one stays checked.
        /// </summary>
        private void стандартнаяToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TypeOfDiagramm = "A";
            dbPanel1.Refresh();

            векторнонаправленнаяToolStripMenuItem.Checked = false;
            стандартнаяToolStripMenuItem.Checked = true;
        }

        private void векторнонаправленнаяToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TypeOfDiagramm = "AB";
            dbPanel1.Refresh();

            векторнонаправленнаяToolStripMenuItem.Checked = true;
            стандартнаяToolStripMenuItem.Checked = false;
        }


    }
}
