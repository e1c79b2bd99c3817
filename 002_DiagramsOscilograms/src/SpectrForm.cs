using System;
using System.Windows.Forms;

namespace DiagramsOscilograms
{
    /// <summary>
    /// Настройка расчёта спектра: диапазон частот и шаг
    /// </summary>
    public partial class SpectrForm : Form
    {
        GlobalData gd;

        public SpectrForm(GlobalData gdT)
        {
            gd = gdT;
            InitializeComponent();
            // A value outside the control ranges (0 to 100000 Hz, step 1 to 1000) throws here, so
            // GlobalData must hold values within them.
            StartNum.Value = (decimal)gd.SpectrAreaStart;
            EndNum.Value = (decimal)gd.SpectrAreaEnd;
            StepNum.Value = (decimal)gd.SpectrBigStep;
        }

        private void button1_Click(object sender, EventArgs e)
        {
            gd.SpectrAreaStart = (float)StartNum.Value;
            gd.SpectrAreaEnd = (float)EndNum.Value;
            gd.SpectrBigStep = (float)StepNum.Value;
            if (gd.Form1 != null)
                gd.Form1.RefreshDrawPanel();
            // Hide keeps the instance so it can be shown again.
            Hide();
        }
    }
}
