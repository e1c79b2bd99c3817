/*
 * Builds a phasor diagram from the sampled signal series in the shared GlobalData and passes it to
 * the embedded VectorControlMain. RefreshDiagramm derives a complex vector for each signal series
 * at the first marker's X position, using a window sized from the signal frequency. It then
 * rotates every vector so that the IA vector of its flow sits at phase zero. GD must be set
 * through the constructor before RefreshDiagramm runs, and the context menu item re-runs it to
 * change how names are shown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Numerics;
using System.Windows.Forms;
using VectorControl;
using System.Drawing;
using static VectorControl.VektorsData;

namespace DiagramsOscilograms
{
    public class VektorDiagrammForm: Form
    {        
        private IContainer components;
        private VectorControlMain vectorControlMain1;
        public GlobalData GD;
        /// <summary>
        /// Static, so all instances share it; it is overwritten for every series processed and
        /// keeps the last value.
        /// </summary>
        public static int PointsCountToCalc = 0;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem LengthNames;
        public VektorDiagrammForm(GlobalData localGD)
        {
            InitializeComponent();
            GD = localGD;         
        }

        /// <summary>
        /// i % 8 picks one of four currents and then four voltages, and i / 8 numbers the group
        /// from 1. For example, i = 10 gives 10 / 8 = 1, so the suffix is "_sv2", and 10 % 8 = 2,
        /// so the result is "IC_sv2". A negative i leaves a negative remainder that matches no
        /// branch, so the method returns null.
        /// </summary>
        public string ConvertChisloToBukva(int i)
        {
            string SogrOsc = "_sv" + (1 + (i / 8)).ToString();
            if (i % 8 == 0)
                return "IA" + SogrOsc;
            else if (i % 8 == 1)
                return "IB" + SogrOsc;
            else if (i % 8 == 2)
                return "IC" + SogrOsc;
            else if (i % 8 == 3)
                return "IN" + SogrOsc;
            if (i % 8 == 4)
                return "UA" + SogrOsc;
            else if (i % 8 == 5)
                return "UB" + SogrOsc;
            else if (i % 8 == 6)
                return "UC" + SogrOsc;
            else if (i % 8 == 7)
                return "UN" + SogrOsc;
            return null;
        }


        public void RefreshDiagramm()
        {
            // Used only after the loop, where it is raised to at least 1 so the phase list always
            // has a slot for flow id 0.
            int PotoksCount=GD.Form1.PotoksList.Count;
            List<Vektor> VectorsList = new List<Vektor>();
            if (GD.GZ.StructOb.SignalsSeriesList != null && GD.GZ.StructOb.SignalsSeriesList.Count > 0)
            {                
                for (int i = 0; i < GD.GZ.StructOb.SignalsSeriesList.Count; i++)
                {
                    if (GD.GZ.StructOb.SignalsSeriesList[i].AlRealPoints.Count > 1)
                        if (Markers.MarksList.Count > 0)
                        {
                            if (GD.GZ.StructOb.SignalsSeriesList[i].dattype != GraphikaZones.Structures.Series.DataType.Signal)
                                continue;
                            // Проверяем можно ли рассчитать векторные диаграммы для данной серии               
                            float lenght = GD.GZ.StructOb.SignalsSeriesList[i].AlRealPoints.Last().X - GD.GZ.StructOb.SignalsSeriesList[i].AlRealPoints.First().X;
                            // Mean spacing is the span divided by the point count, e.g. 1000
                            // points spanning 1.0 give 0.001.
                            float timePerPoints = (float)(lenght / GD.GZ.StructOb.SignalsSeriesList[i].AlRealPoints.Count);
                            float markerPoint = Markers.MarksList.First().PointsCoord.X;
                            // The negated comparisons also skip NaN, not only zero or negative
                            // values.
                            if (!(markerPoint > 0) || !(timePerPoints > 0))
                                continue;
                            // Any exception here, including a division by zero when a rounds to 0,
                            // is swallowed and the series is left off the diagram.
                            try
                            {
                                // Defaults to 50, then is replaced by the series' last harmonic,
                                // then by its first channel's first harmonic, so the channel value
                                // wins.
                                double freq = 50.0;
                                if (GD.GZ.StructOb.SignalsSeriesList[i].Garmonics.Count > 0)
                                    freq = GD.GZ.StructOb.SignalsSeriesList[i].Garmonics.Last().Freq;
                                if (GD.GZ.StructOb.SignalsSeriesList[i].ChanList.Count > 0)
                                    if (GD.GZ.StructOb.SignalsSeriesList[i].ChanList.First().GarmonicsList.Count > 0)
                                        freq = GD.GZ.StructOb.SignalsSeriesList[i].ChanList.First().GarmonicsList.First().Freq;
                                Vektor Vx = new Vektor();
                                double b = 1 / freq;
                                double a = b / timePerPoints;
                                // a is the number of samples per period. With freq 50 and spacing
                                // 0.001, b = 0.02 and a = 20. If PointsToCalcCount is 64, then 64
                                // / 20 = 3 in integer division, so the window becomes (1 + 3) * 20
                                // = 80, the next whole number of periods above it.
                                PointsCountToCalc = (int)Math.Round(a, 0, MidpointRounding.AwayFromZero);
                                if (!(AlgorithmMethodes.PointsToCalcCount < a))
                                    PointsCountToCalc = (1 + AlgorithmMethodes.PointsToCalcCount / PointsCountToCalc) * PointsCountToCalc;
                                Vx.complex = AlgorithmMethodes.FindComplexVektor(GD.GZ.StructOb.SignalsSeriesList[i].AlRealPoints.ToArray(), markerPoint, freq, PointsCountToCalc);
                                Vx.pen = new Pen(GD.GZ.StructOb.SignalsSeriesList[i].cvet, 2);
                                string name = GD.GZ.StructOb.SignalsSeriesList[i].name;
                                // Unchecked, the flow name is appended so that same-named signals
                                // from different flows stay distinct.
                                if (!LengthNames.Checked)
                                    name = name + "_" + GD.GZ.StructOb.SignalsSeriesList[i].PotokName;
                                // The match is case-sensitive, so only names containing a capital
                                // U are marked as voltage.
                                if (GD.GZ.StructOb.SignalsSeriesList[i].name.Contains("U"))
                                    Vx.VektorType = VectorControl.VektorsData.Vektor.type.U;
                                Vx.name = name;
                                Vx.PotokId = GD.GZ.StructOb.SignalsSeriesList[i].PotokId;
                                // Hidden series are still computed but not added, so they cannot
                                // act as a phase reference.
                                if (GD.GZ.StructOb.SignalsSeriesList[i].visible)
                                    VectorsList.Add(Vx);
                            }
                            catch 
                            {

                            }
                           
                        }
                }
            }
            if (PotoksCount == 0)
                PotoksCount = 1;
            // Each vector keeps its magnitude and is turned by minus its flow's reference phase.
            // PotokId must be below PotoksCount, and this indexing lies outside the try block.
            List<double> Potok_Phase = FIndStartPhaseOfPotok(VectorsList, PotoksCount);
            for (int i = 0; i < VectorsList.Count; i++)
                VectorsList[i].complex = Complex.FromPolarCoordinates(VectorsList[i].complex.Magnitude, VectorsList[i].complex.Phase - Potok_Phase[VectorsList[i].PotokId]);
            vectorControlMain1.LoadVektors(VectorsList);
        }
        
        public void FillSignalsBySpektrs()
        {

        }

        /// <summary>
        /// Flows without an IA vector keep phase 0 and are not rotated. The name is matched in
        /// lowercase, and when several vectors of one flow match, the last one wins.
        /// </summary>
        private List<double> FIndStartPhaseOfPotok(List<Vektor> VectorsList, int CountPotoks)
        {
            List<double> PhasesOfPotoks = new double[CountPotoks].ToList();

            for (int i = 0; i < VectorsList.Count; i++)
                if (VectorsList[i].name.ToLower().Contains("ia"))
                    PhasesOfPotoks[VectorsList[i].PotokId] = VectorsList[i].complex.Phase;

            return PhasesOfPotoks;
        }       

        private void VektorDiagrammForm_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// CheckOnClick toggles Checked before Click is raised, so the rebuild sees the new choice.
        /// </summary>
        private void LengthNames_Click(object sender, EventArgs e)
        {
            RefreshDiagramm();
        }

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
            this.vectorControlMain1 = new VectorControl.VectorControlMain();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.LengthNames = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // vectorControlMain1
            // 
            this.vectorControlMain1.ContextMenuStrip = this.contextMenuStrip1;
            this.vectorControlMain1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.vectorControlMain1.Location = new System.Drawing.Point(0, 0);
            this.vectorControlMain1.Margin = new System.Windows.Forms.Padding(2);
            this.vectorControlMain1.Name = "vectorControlMain1";
            this.vectorControlMain1.Size = new System.Drawing.Size(482, 370);
            this.vectorControlMain1.TabIndex = 0;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.LengthNames});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(165, 48);
            // 
            // LengthNames
            // 
            this.LengthNames.CheckOnClick = true;
            this.LengthNames.Name = "LengthNames";
            this.LengthNames.Size = new System.Drawing.Size(164, 22);
            this.LengthNames.Text = "Короткие имена";
            this.LengthNames.Click += new System.EventHandler(this.LengthNames_Click);
            // 
            // VektorDiagrammForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(482, 370);
            this.Controls.Add(this.vectorControlMain1);
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "VektorDiagrammForm";
            this.Text = " ";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.VektorDiagrammForm_Load);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
