using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DiagramsOscilograms
{
    /// <summary>
    /// Просмотр значений точек сигналов: выбранный сигнал выводится таблицей время - значение
    /// </summary>
    public partial class LookPointsData : Form
    {
        List<Potok.StructurePotok> PotoksList;
        GraphikaZones.Structures StructOb;

        public LookPointsData(List<Potok.StructurePotok> PotoksListT, GraphikaZones.Structures StructObT)
        {
            PotoksList = PotoksListT;
            StructOb = StructObT;
            InitializeComponent();
            foreach (var ser in StructOb.SignalsSeriesList)
            {
                string potok = ser.PotokId >= 0 && ser.PotokId < PotoksList.Count ? PotoksList[ser.PotokId].PotokName : ser.PotokName;
                comboBox1.Items.Add(potok + ": " + ser.name);
            }
            if (comboBox1.Items.Count > 0)
                comboBox1.SelectedIndex = 0;
        }

        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            dataGridView1.Rows.Clear();
            if (comboBox1.SelectedIndex < 0) return;
            foreach (var p in StructOb.SignalsSeriesList[comboBox1.SelectedIndex].AlRealPoints)
            {
                dataGridView1.Rows.Add(p.X, p.Y);
            }
        }
    }
}
