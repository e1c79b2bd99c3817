/*
 * Shows the owning oscillogram form's analog signals in a grid so their name, colour and phase can
 * be edited, then writes the edits back and saves them as XML. FillTheTable builds one row per
 * analog series. It keeps the series' list index in the row Tag and its stream id in a hidden
 * column, and that Tag is how SetComplete and the colour handler find the series again. Colour
 * changes apply at once to the series and the plotted signal. Names, types and phases reach the
 * series list only when Готово is pressed. Every refresh clears and rebuilds all rows from the
 * list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ComtradeLib;
using static DiagramsOscilograms.GraphikaZones;

namespace DiagramsOscilograms
{
    public partial class SignalsSettings : Form
    {
        public class Signal
        {
            //класс сигнала=> тип, цвет
            public enum type
            {
                signal,
                contact
            }
            public type SignalType;
            public System.Drawing.Color SignalColor = System.Drawing.Color.Black;
            public Signal()
            {

            }
        }
        List<Signal> SignalsList = new List<Signal>();

        List<ComboBox> CBL = new List<ComboBox>();

        /// <summary>
        /// Owning form: its GZ.StructOb.SignalsSeriesList is read to fill the grid and written on
        /// save or colour change, and its gd is passed to the XML writer.
        /// </summary>
        OSC_Form gfmf;

        public SignalsSettings(OSC_Form fmf)
        {
            // Stored before InitializeComponent so the Load handler, which refreshes the table,
            // can already reach the series list.
            gfmf = fmf;
            InitializeComponent();

        }




        /// <summary>
        /// Rebuilds the grid from the current series list, discarding whatever the grid showed.
        /// </summary>
        private void numericUpDown1_ValueChanged(object sender, EventArgs e)
        {
            RefreshTable();

        }

        private void RefreshTable()
        {

            FillTheTable(gfmf.GZ.StructOb);

        }

        private void FillTheTable(GraphikaZones.Structures StructOb)
        {

            // Clears every row so each refresh rebuilds the grid from the list. Series that are
            // not analog get no row, so row numbers and list indices can differ.
            dataGridView1.RowCount = 0;

            for (int i = 0; i < StructOb.SignalsSeriesList.Count; i++)
            {

                if (StructOb.SignalsSeriesList.Count > i && StructOb.SignalsSeriesList[i].dattype == GraphikaZones.Structures.Series.DataType.Signal)//если сигнал - аналоговый
                {
                    DataGridViewRow dr = new DataGridViewRow();

                    DataGridViewComboBoxCell cb = new DataGridViewComboBoxCell();
                    dr.CreateCells(this.dataGridView1);
                    // Item order matters: the phase matching below picks items by index, 0 to 3
                    // for one-letter phases and 4 to 6 for pairs.
                    cb.Items.AddRange(new String[] { "A", "B", "C", "N", "AB", "BC", "CA" });
                    dr.Cells[3] = cb;

                    // Matching ignores case, e.g. "Bc" becomes "bc" and selects item 5, "BC". Any
                    // other value, such as "ba" or an empty phase, leaves the cell with no value.
                    string ph = StructOb.SignalsSeriesList[i].Phase.ToLower();
                    if (ph.Length == 1)
                    {
                        if (ph[0] == 'a') { dr.Cells[3].Value = ((DataGridViewComboBoxCell)dr.Cells[3]).Items[0]; }
                        if (ph[0] == 'b') { dr.Cells[3].Value = ((DataGridViewComboBoxCell)dr.Cells[3]).Items[1]; }
                        if (ph[0] == 'c') {  dr.Cells[3].Value = ((DataGridViewComboBoxCell)dr.Cells[3]).Items[2]; }
                        if (ph[0] == 'n') { dr.Cells[3].Value = ((DataGridViewComboBoxCell)dr.Cells[3]).Items[3]; }
                    }
                    if (ph.Length == 2)
                    {
                        if (ph[0] == 'a' && ph[1] == 'b') { dr.Cells[3].Value = ((DataGridViewComboBoxCell)dr.Cells[3]).Items[4]; }
                        if (ph[0] == 'b' && ph[1] == 'c') { dr.Cells[3].Value = ((DataGridViewComboBoxCell)dr.Cells[3]).Items[5]; }
                        if (ph[0] == 'c' && ph[1] == 'a') { dr.Cells[3].Value = ((DataGridViewComboBoxCell)dr.Cells[3]).Items[6]; }
                    }

                    DataGridViewComboBoxCell cb1 = new DataGridViewComboBoxCell();
                    cb1.Items.AddRange(new String[] { "I", "U" });
                    dr.Cells[1] = cb1;
                    // The type column is hidden and starts at the signal's own type, "U" for a
                    // voltage ("U" or "u") and "I" otherwise, so saving keeps it.
                    dr.Cells[1].Value = ((DataGridViewComboBoxCell)dr.Cells[1]).Items[string.Equals(StructOb.SignalsSeriesList[i].IUtype, "u", StringComparison.OrdinalIgnoreCase) ? 1 : 0];


                    // The Tag is the series index in the full list, not the row number.
                    dr.Tag = i;
                    int r = dataGridView1.Rows.Add(dr);

                    dataGridView1[0, r].Value = StructOb.SignalsSeriesList[i].name;
                    dataGridView1[2, r].Style.BackColor = StructOb.SignalsSeriesList[i].cvet;
                    // The selected colour is the background scaled to 90% per channel, e.g. (200,
                    // 100, 50) becomes (180, 90, 45), so a selected cell still shows its colour.
                    dataGridView1[2, r].Style.SelectionBackColor = Color.FromArgb(
                        (int)(dataGridView1[2, r].Style.BackColor.R * 0.9),
                        (int)(dataGridView1[2, r].Style.BackColor.G * 0.9),
                        (int)(dataGridView1[2, r].Style.BackColor.B * 0.9));
                    // The hidden column keeps PotokId.
                    dataGridView1[4, r].Value = StructOb.SignalsSeriesList[i].PotokId;
                }
            }
        }

        private void numericUpDown2_ValueChanged(object sender, EventArgs e)
        {
            RefreshTable();
        }

        private void SignalsSettings_Load(object sender, EventArgs e)
        {

            RefreshTable();
        }


        private void PhasesCount_ValueChanged(object sender, EventArgs e)
        {
            RefreshTable();
        }



        private void SetComplete(object sender, EventArgs e)
        {
            for (int i = 0; i < dataGridView1.RowCount; i++)
            {
                // Each row's Tag is the index of its signal in the list. If a row has no Tag or a
                // null cell, the exception ends that row. Fields already assigned stay written,
                // and the other rows are still saved.
                try
                {
                    int n = (int)dataGridView1.Rows[i].Tag;
                    gfmf.GZ.StructOb.SignalsSeriesList[n].name = dataGridView1[0, i].Value.ToString();
                    gfmf.GZ.StructOb.SignalsSeriesList[n].IUtype = dataGridView1[1, i].Value.ToString();
                    gfmf.GZ.StructOb.SignalsSeriesList[n].cvet = dataGridView1[2, i].Style.BackColor;

                    gfmf.GZ.StructOb.SignalsSeriesList[n].Phase = dataGridView1[3, i].Value.ToString();
                }
                catch (Exception)
                {
                }


            }
            // Saving happens after all rows are copied back, including rows that stopped part-way.
            XMLstructure.SignalsSettingToXml(gfmf.gd);
            this.Close();
        }

        private void dataGridView1_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {

            // Only the colour column reacts, and header double-clicks are ignored because their
            // RowIndex is -1.
            if (e.ColumnIndex == 2 && e.RowIndex >= 0)
            {
                if (colorDialog1.ShowDialog() == DialogResult.OK)
                {
                    dataGridView1[e.ColumnIndex, e.RowIndex].Style.BackColor = colorDialog1.Color;
                    int n = (int)dataGridView1.Rows[e.RowIndex].Tag;
                    // The colour is written to the series at once, without waiting for Готово.
                    gfmf.GZ.StructOb.SignalsSeriesList[n].cvet = dataGridView1[2, e.RowIndex].Style.BackColor;
                    //выясняем номер переданного сигнала, его номер в этом потоке, и номер потока, передаем информацию о всем этом дальше
                    int RowIndex = gfmf.GZ.StructOb.SignalsSeriesList[n].PotokId;
                    int ColIndex = n;
                    // Finds the signal's position inside its stream by walking back from n to the
                    // first series with another PotokId, at index f; the position is n - (f + 1).
                    // E.g. PotokIds 0,0,0,1,1 and n = 4 give f = 2 and position 1. If every series
                    // down to 0 shares the stream, the position stays n.
                    for (int f = n; f > -1; f--)
                    {
                        if (gfmf.GZ.StructOb.SignalsSeriesList[f].PotokId != RowIndex)
                        {
                            ColIndex -= f + 1;
                            break;
                        }
                    }
                    if (ColIndex < 0) ColIndex = 0;

                    // The plotted signal is recoloured through the owning form, addressed by
                    // stream (PotokId) and the position within it.
                    gfmf.ChangeColorOfSignal(ColIndex, RowIndex, colorDialog1.Color);

                }
                // Runs even if the dialog was cancelled. Rebuilding reloads every row from the
                // list, so unsaved name or phase edits in the grid are replaced. The new colour
                // survives because it was already written to the series.
                RefreshTable();
            }

        }






    }
}
