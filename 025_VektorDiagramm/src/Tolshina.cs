using System;
using System.Windows.Forms;

namespace VektorDiagramm
{
    /// <summary>
    /// Окно выбора толщины стрелки сигнала, выбранного в меню "толщина сигналов".
    /// </summary>
    public partial class Tolshina : Form
    {
        private VektDiagramm Diagramm;

        public Tolshina(VektDiagramm diagramm)
        {
            InitializeComponent();
            this.Diagramm = diagramm;
        }

        private void button1_Click(object sender, EventArgs e)
        {
            Diagramm.Vtrans((int)numericUpDown1.Value);
            this.Close();
        }
    }
}
