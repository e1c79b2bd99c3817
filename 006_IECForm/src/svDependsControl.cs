/*
 * Edits how one sampled-value stream feeds one analog group's outputs, using a grid of checkboxes
 * with one row per output and one column per stream channel. The constructor reads the stream
 * settings into three option boxes and the check matrix. InitTable then lays them out and applies
 * the disabled look if needed. Event handlers keep the matrix consistent while the user clicks,
 * flag when another group enables the same stream index, and highlight titles under the mouse.
 * GetValues copies the boxes and matrix back into the stream object, which is the one held inside
 * allGroups.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;

namespace IECForm
{
    public class SVDependsControl : TableLayoutPanel
    {
        /// <summary>
        /// Fixed cell size used for every row and column style, and so also in TableWidth and
        /// TableHeight.
        /// </summary>
        private const float cstRowHeight = 20;
        private const float cstColumnWidth = 22;

        private ToolTip toolTip;

        public CheckBox checkEnable;
        public CheckBox checkEnableMultiSelect;
        public CheckBox checkNullToUnSelect;

        /// <summary>
        /// Indexed [output row, stream channel]; a checked cell routes channel j to output i.
        /// </summary>
        public CheckBox1[,] arrChecks;
        public Label1[] arrRowTitles;
        public Label1[] arrColumnTitles;

        /// <summary>
        /// Number of outputs in the group, stored as a byte, so a count above 255 wraps.
        /// </summary>
        private byte m_byChanNum;
        private int m_nSvIndex;
        private bool m_boShowLeftHeader = false;
        /// <summary>
        /// True when the stream's SampleRate is 80; it picks the enable box color.
        /// </summary>
        private bool m_boRate80 = false;

        private AnalogGroups allGroups;
        private AnalogGroup gr;
        private SVForDepends svDepends;

        private bool ef;
        /// <summary>
        /// Read by OnCheckedChanged: when false, an output row may hold only one checked channel.
        /// </summary>
        public bool EnabledMultiSelect
        {
            get { return ef; }
            set 
            { 
                ef = value;
            }
        }

        private Color cstColor1 = Color.FromArgb(51,153,152);
        private Color cstColor2 = Color.OliveDrab;
        private Color cstColorSelect = Color.DarkSalmon;
        private Color cstDisabledColor = Color.DarkGray;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Any exception during construction is passed on to the caller.
        /// </summary>
        public SVDependsControl(AnalogGroups grps, int grIndex, int svIndex, bool boShowLeftHeader = false)
        {
            try
            {
                components = new System.ComponentModel.Container();
                toolTip = new System.Windows.Forms.ToolTip(this.components);

                allGroups = grps;
                gr = allGroups.m_listGroups[grIndex];
                m_nSvIndex = svIndex;
                svDepends = gr.listOfDependsSV.m_listSV[svIndex];
                m_boShowLeftHeader = boShowLeftHeader;
                m_boRate80 = (svDepends.SampleRate == 80) ? true : false;

                m_byChanNum = (byte)gr.listOuts.m_listAnalOuts.Count;

                EnabledMultiSelect = svDepends.EnableMultiSelect;

                // Initial Checked values are assigned before the CheckedChanged handlers are
                // attached, so loading the saved state fires none of the handlers below.
                checkEnable = new CheckBox();
                checkEnable.Text = svDepends.Id;
                checkEnable.Checked = svDepends.Enable;
                checkEnable.BackColor = (m_boRate80) ? cstColor1 : cstColor2;
                checkEnable.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 204);
                this.toolTip.SetToolTip(this.checkEnable, "Разрешить перенаправления на поток");
                checkEnable.CheckedChanged += OnEnabledChanged;

                checkEnableMultiSelect = new CheckBox();
                checkEnableMultiSelect.Text = "Мультивыбор";
                checkEnableMultiSelect.Checked = EnabledMultiSelect;
                // Both option boxes take the disabled gray when the stream starts disabled.
                checkEnableMultiSelect.BackColor = (checkEnable.Checked) ? Color.CornflowerBlue : cstDisabledColor;
                this.toolTip.SetToolTip(this.checkEnableMultiSelect, "Разрешить перенаправление на несколько каналов в потоке");
                checkEnableMultiSelect.CheckedChanged += OnMultiSelectChanged;

                checkNullToUnSelect = new CheckBox();
                checkNullToUnSelect.Text = "'0' на невыбранные каналы";
                checkNullToUnSelect.Checked = svDepends.NullToUnselect;
                checkNullToUnSelect.BackColor = (checkEnable.Checked) ? Color.CornflowerBlue : cstDisabledColor;
                this.toolTip.SetToolTip(this.checkNullToUnSelect, "Выдавать нулевые значения\nВ противном случае значения выбираются из настроек потока");

                arrChecks = new CheckBox1[m_byChanNum, Constants.SVChanNum];
                arrRowTitles = new Label1[m_byChanNum];
                arrColumnTitles = new Label1[Constants.SVChanNum];

                for (byte i = 0; i < m_byChanNum; i++)
                {
                    // Row titles are colored by the output's Index, not by its position in the
                    // list.
                    arrRowTitles[i] = new Label1(ChanelColor(gr.listOuts.m_listAnalOuts[i].Index), gr.listOuts.m_listAnalOuts[i].Title);

                    for (byte j = 0; j < Constants.SVChanNum; j++)
                    {
                        // Column titles are created once per channel, during the pass for the
                        // first output row.
                        if (i == 0)
                            arrColumnTitles[j] = new Label1(ChanelColor(j), ChanelName(j));

                        arrChecks[i, j] = new CheckBox1();
                        // A cell starts checked when channel j's saved output number equals this
                        // output's Index. GetValues writes either such an Index or -1 into
                        // arrOutNumbers.
                        arrChecks[i, j].Checked = (svDepends.arrOutNumbers[j] == gr.listOuts.m_listAnalOuts[i].Index);
                        arrChecks[i, j].CheckedChanged += OnCheckedChanged;
                        arrChecks[i, j].MouseEnter += OnMouseEnter;
                        arrChecks[i, j].MouseLeave += OnMouseLeave;
                    }
                }

                InitTable();
            }
            catch 
            {
                throw;
            }
        }

        /// <summary>
        /// Column titles are disposed during the first row's pass, mirroring how they were created,
        /// so each is disposed once.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (arrChecks != null)
                {
                    for (byte i = 0; i < m_byChanNum; i++)
                    {
                        arrRowTitles[i].Dispose();
                        for (byte j = 0; j < Constants.SVChanNum; j++)
                        {
                            if (i == 0)
                                arrColumnTitles[j].Dispose();
                            arrChecks[i, j].Dispose();
                        }
                    }
                }

                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Linear search of the matrix. It returns (row, channel) as (X, Y), or (-1, -1) when the
        /// box is not a matrix cell.
        /// </summary>
        private Point ActiveCellLocation(CheckBox activeCheck)
        {
            for (byte i = 0; i < m_byChanNum; i++)
            {
                for (byte j = 0; j < Constants.SVChanNum; j++)
                {
                    if (arrChecks[i, j] == activeCheck)
                        return new Point(i, j);
                }
            }

            return new Point(-1, -1);
        }

        /// <summary>
        /// Acts only when a box becomes checked. Clearing other boxes re-enters this handler with
        /// Checked false, which returns at once, so the clearing does not cascade.
        /// </summary>
        private void OnCheckedChanged(object sender, EventArgs e)
        {
            CheckBox checkSender = (CheckBox)sender;

            if (!checkSender.Checked)
                return;

            Point activePoint = ActiveCellLocation(checkSender);
            if ((activePoint.X < 0) || (activePoint.Y < 0))
                return;

            // Without multi-select, clearing the rest of the row leaves this output with a single
            // channel.
            if (!EnabledMultiSelect)
            {
                for (byte i = 0; i < Constants.SVChanNum; i++)
                {
                    if (activePoint.Y != i)
                        arrChecks[activePoint.X, i].Checked = false;
                }
            }

            // Clearing the rest of the column on every check keeps each stream channel routed to
            // at most one output. For example, checking (2,5) unchecks (0,5) and (1,5).
            for (byte i = 0; i < m_byChanNum; i++)
            {
                if (activePoint.X != i)
                    arrChecks[i, activePoint.Y].Checked = false;
            }
        }

        /// <summary>
        /// Brightens the titles of the hovered cell's row and column, starting from their saved
        /// colors; OnMouseLeave puts colSave back.
        /// </summary>
        private void OnMouseEnter(object sender, EventArgs e)
        {
            CheckBox1 checkSender = (CheckBox1)sender;
            Point activePoint = ActiveCellLocation(checkSender);
            if ((activePoint.X < 0) || (activePoint.Y < 0))
                return;

            arrRowTitles[activePoint.X].BackColor = NewColor.GetColor(arrRowTitles[activePoint.X].colSave, 70);
            arrColumnTitles[activePoint.Y].BackColor = NewColor.GetColor(arrColumnTitles[activePoint.Y].colSave, 70);
        }

        private void OnMouseLeave(object sender, EventArgs e)
        {
            CheckBox1 checkSender = (CheckBox1)sender;
            Point activePoint = ActiveCellLocation(checkSender);
            if ((activePoint.X < 0) || (activePoint.Y < 0))
                return;

            arrRowTitles[activePoint.X].BackColor = arrRowTitles[activePoint.X].colSave;
            arrColumnTitles[activePoint.Y].BackColor = arrColumnTitles[activePoint.Y].colSave;
        }

        /// <summary>
        /// Sum of column widths plus 1 per column, read by InitTable after the styles are set. For
        /// example, 9 columns of 22 give 9 × 23 = 207, so the client width becomes 208.
        /// </summary>
        private float TableWidth
        {
            get
            {
                float w = 0;
                foreach (ColumnStyle cs in ColumnStyles)
                    w = w + cs.Width + 1;
                return w;
            }
        }

        /// <summary>
        /// Same for rows: with 3 outputs there are 7 rows of 20, giving 147 and a client height of
        /// 148.
        /// </summary>
        private float TableHeight
        {
            get
            {
                float w = 0;
                foreach (RowStyle rs in RowStyles)
                    w = w + rs.Height + 1;
                return w;
            }
        }

        /// <summary>
        /// An extra leading column is reserved for row titles when the left header is shown. This
        /// shifts every stream column right by one in AddSVStremControls.
        /// </summary>
        private void SetColumnStyles()
        {
            if (m_boShowLeftHeader)
                ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, cstColumnWidth));

            for (byte i = 0; i < Constants.SVChanNum; i++)
                ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, cstColumnWidth));
        }

        private void SetRowStyles()
        {
            // Four fixed rows hold the enable box, the multi-select box, the zero-fill box and the
            // channel titles; output rows start at row 4.
            RowStyles.Add(new RowStyle(SizeType.Absolute, cstRowHeight));
            RowStyles.Add(new RowStyle(SizeType.Absolute, cstRowHeight));
            RowStyles.Add(new RowStyle(SizeType.Absolute, cstRowHeight));
            RowStyles.Add(new RowStyle(SizeType.Absolute, cstRowHeight));

            for (byte i = 0; i < m_byChanNum; i++)
                RowStyles.Add(new RowStyle(SizeType.Absolute, cstRowHeight));
        }

        /// <summary>
        /// Titles for the first eight channel columns; any higher index gets the same text as index
        /// 4.
        /// </summary>
        private string ChanelName(byte byIndex)
        {
            switch (byIndex)
            {
                case 0: return "Ia";
                case 1: return "Ib";
                case 2: return "Ic";
                case 3: return "In";
                case 4: return "Ua";
                case 5: return "Ub";
                case 6: return "Uc";
                case 7: return "Un";
                default: return "Ua";
            }
        }

        /// <summary>
        /// Colors column titles by channel index and row titles by output Index; 3 and 7 get their
        /// own colors.
        /// </summary>
        private Color ChanelColor(int byIndex)
        {
            switch (byIndex)
            {
                case 0: case 1: case 2: case 4: case 5: case 6:
                    return Color.SkyBlue;
                case 3: return Color.Salmon;
                case 7: return Color.RoyalBlue;
                default: return Color.SkyBlue;
            }
        }

        /// <summary>
        /// Background of the matrix cells, chosen by output Index. The groups 0–2, 3, 4–6 and 7 get
        /// distinct colors, and any other Index gets the same color as 4–6.
        /// </summary>
        private Color RowColor(int byIndex)
        {
            switch (byIndex)
            {
                case 0: case 1: case 2:
                    return Color.LightSalmon;
                case 3: return Color.Salmon;
                case 4: case 5: case 6:
                    return Color.CornflowerBlue;
                case 7: return Color.RoyalBlue;
                default: return Color.CornflowerBlue;
            }
        }

        /// <summary>
        /// Span arguments of 0 leave the default single cell.
        /// </summary>
        private void AddLabel(string text, Color bcColor, int nColumn = 0, int nRow = 0, int nColSpan = 0, int nRowSpan = 0)
        {
            Label1 lb = new Label1(bcColor, text);
            Controls.Add(lb, nColumn, nRow);
            if (nColSpan > 0)
                SetColumnSpan(lb, nColSpan);
            if (nRowSpan > 0)
                SetRowSpan(lb, nRowSpan);
           
        }

        private void AddLabel(Label1 lb, int nColumn = 0, int nRow = 0, int nColSpan = 0, int nRowSpan = 0)
        {
 
            Controls.Add(lb, nColumn, nRow);
            if (nColSpan > 0)
                SetColumnSpan(lb, nColSpan);
            if (nRowSpan > 0)
                SetRowSpan(lb, nRowSpan);

        }

        private void AddCheckBox(bool boChecked, Color bcColor, int nColumn = 0, int nRow = 0, int nColSpan = 0, int nRowSpan = 0)
        {
            CheckBox1 cb = new CheckBox1(bcColor);
            if (boChecked)
                cb.Checked = true;
            Controls.Add(cb, nColumn, nRow);
            if (nColSpan > 0)
                SetColumnSpan(cb, nColSpan);
            if (nRowSpan > 0)
                SetRowSpan(cb, nRowSpan);
        }

        private void AddCheckBox(CheckBox1 cb, Color bcColor, int nColumn = 0, int nRow = 0, int nColSpan = 0, int nRowSpan = 0)
        {
            // CheckedBackColor gets the same color so a checked cell keeps its background; colSave
            // keeps that color for restoring after hover.
            cb.FlatAppearance.CheckedBackColor = cb.BackColor = bcColor;
            cb.colSave = bcColor;
            Controls.Add(cb, nColumn, nRow);
            if (nColSpan > 0)
                SetColumnSpan(cb, nColSpan);
            if (nRowSpan > 0)
                SetRowSpan(cb, nRowSpan);
        }

        /// <summary>
        /// Reports a conflict when any other group has the stream at the same index enabled,
        /// collecting those groups' titles. Any exception, such as another group having fewer
        /// streams, yields false.
        /// </summary>
        bool IsConflict(out List<string> conflictGroups)
        {
            conflictGroups = new List<string>();

            try
            {
                bool res = false;
                foreach (AnalogGroup anGr in allGroups.m_listGroups)
                {
                    if (anGr != gr)
                    {
                        if (anGr.listOfDependsSV.m_listSV[m_nSvIndex].Enable)
                        {
                            conflictGroups.Add(anGr.Title);
                            res = true;
                        }
                    }
                }
                return res;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Refreshes the enable box after changes elsewhere. When the box is checked and in
        /// conflict, it shows red text and a tooltip listing the conflicting titles separated by
        /// ';'. Otherwise it shows the default text color and tooltip.
        /// </summary>
        public void ReSetConflict()
        {
            List<String> conflictGroups;
            if (checkEnable.Checked)
            {
                if (IsConflict(out conflictGroups))
                {
                    string strCG = string.Empty;
                    foreach (String str in conflictGroups)
                        strCG = strCG + str + ";";
                    checkEnable.ForeColor = Color.Red;
                    this.toolTip.SetToolTip(this.checkEnable, "Конфликт:" + strCG);
                }
                else
                {
                    checkEnable.ForeColor = SystemColors.ControlText;
                    this.toolTip.SetToolTip(this.checkEnable, "Разрешить перенаправление");
                }
            }
            else
            {
                checkEnable.ForeColor = SystemColors.ControlText;
                this.toolTip.SetToolTip(this.checkEnable, "Разрешить перенаправление");
            }
        }

        /// <summary>
        /// Also called directly by InitTable with null event arguments to apply the disabled look.
        /// </summary>
        private void OnEnabledChanged(object sender, EventArgs eS)
        {
            CheckBox cb = (CheckBox)sender;

            bool boChecked = cb.Checked;

            this.SuspendLayout();
            List<String> conflictGroups;
            if (boChecked)
            {
                // On a conflict the box is unchecked again after the message. That assignment
                // re-enters this handler with Checked false, which stores Enable = false, grays
                // and disables the options and matrix, and resets the text color before this call
                // returns.
                if (IsConflict(out conflictGroups))
                {
                    string strCG = string.Empty;
                    foreach (String str in conflictGroups)
                        strCG = strCG + str + ";";
                    cb.ForeColor = Color.Red;
                    MessageBox.Show("Устраните конфликт:" + strCG, "Ошибка!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    cb.Checked = false;
                    // Layout was suspended above, so it must be resumed on this early exit too.
                    this.ResumeLayout(false);
                    return;
                }
                else
                {
                    cb.ForeColor = SystemColors.ControlText;
                    this.toolTip.SetToolTip(this.checkEnable, "Разрешить перенаправление");
                }
            }
            else
            {
                cb.ForeColor = SystemColors.ControlText;
                this.toolTip.SetToolTip(this.checkEnable, "Разрешить перенаправление");
            }
            

            // Stored immediately, not only in GetValues, so IsConflict in other groups' controls
            // sees the new state.
            svDepends.Enable = boChecked;

            if (boChecked)
                cb.BackColor = (m_boRate80) ? cstColor1 : cstColor2;
            else
                cb.BackColor = cstDisabledColor;

            checkEnableMultiSelect.Enabled = boChecked;
            checkEnableMultiSelect.BackColor = (boChecked) ? Color.CornflowerBlue : cstDisabledColor;

            checkNullToUnSelect.Enabled = boChecked;
            checkNullToUnSelect.BackColor = (boChecked) ? Color.CornflowerBlue : cstDisabledColor;

            // Column titles and all cells follow the enable box; row titles are left unchanged.
            for (byte j = 0; j < Constants.SVChanNum; j++)
            {
                arrColumnTitles[j].Enabled = boChecked;

                for (byte i = 0; i < m_byChanNum; i++)
                    arrChecks[i, j].Enabled = boChecked;
            }

            this.ResumeLayout(false);
        }

        private void OnMultiSelectChanged(object sender, EventArgs eS)
        {
            CheckBox cb = (CheckBox)sender;
            EnabledMultiSelect = cb.Checked;
        }

        /// <summary>
        /// Anchored on all sides with no margin, so the box fills its spanned cells.
        /// </summary>
        private void AddCheckBoxStandart(CheckBox cb, int nColumn = 0, int nRow = 0, int nColSpan = 0, int nRowSpan = 0)
        {
            cb.Anchor = (((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right);
            cb.Margin = new Padding(0);
            cb.TextAlign = ContentAlignment.MiddleCenter;
            Controls.Add(cb, nColumn, nRow);
            if (nColSpan > 0)
                SetColumnSpan(cb, nColSpan);
            if (nRowSpan > 0)
                SetRowSpan(cb, nRowSpan);
        }

        /// <summary>
        /// An empty label spans rows 0–3 of the header column to fill the corner above the row
        /// titles; output titles follow from row 4.
        /// </summary>
        private void AddAnalogChanelNames()
        {
            int nRow = 4;
            AddLabel("", SystemColors.Control, 0, 0, 1, nRow);

            for (byte i = 0; i < m_byChanNum; i++)
            {
                AddLabel(arrRowTitles[i], 0, nRow + i);
            }
        }

        /// <summary>
        /// Option boxes span all channel columns in rows 0–2, and channel titles go in row 3. Cell
        /// (i, j) goes to row 4 + i, column j, shifted by one when the header column is present.
        /// </summary>
        private void AddSVStremControls()
        {
            byte nColumn = (byte)(m_boShowLeftHeader ? 1 : 0);

            byte nRow = 4;

            AddCheckBoxStandart(checkEnable, nColumn, 0, Constants.SVChanNum);
            AddCheckBoxStandart(checkEnableMultiSelect, nColumn, 1, Constants.SVChanNum);
            AddCheckBoxStandart(checkNullToUnSelect, nColumn, 2, Constants.SVChanNum);

            for (byte j = 0; j < Constants.SVChanNum; j++)
            {
                AddLabel(arrColumnTitles[j], nColumn + j, nRow - 1);

                for (byte i = 0; i < m_byChanNum; i++)
                    AddCheckBox(arrChecks[i,j], RowColor(gr.listOuts.m_listAnalOuts[i].Index), nColumn + j, nRow + i);
            }
        }

        private void InitTable()
        {
            this.SuspendLayout();
            SetColumnStyles();
            SetRowStyles();

            if (m_boShowLeftHeader)
                AddAnalogChanelNames();

            AddSVStremControls();

            // Handlers were not attached while the saved state loaded, so a disabled stream is
            // applied here by calling the handler directly. Its unchecked branch raises no dialog.
            if (!svDepends.Enable)
                OnEnabledChanged(checkEnable, null);

            this.Anchor = (((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right);
            this.AutoSize = true;
            this.Margin = new Padding(0);
            this.CellBorderStyle = TableLayoutPanelCellBorderStyle.Single;
            int w = (int)TableWidth+1;
            int h = (int)TableHeight + 1;
            this.ClientSize = new Size(w, h);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Writes the control back into the stream. For each channel it stores the Index of the
        /// first checked output row, or -1 when that column has none. The -1 is written before each
        /// row test and overwritten on the first hit, after which the scan stops.
        /// </summary>
        public void GetValues()
        {
            svDepends.Enable = checkEnable.Checked;
            svDepends.EnableMultiSelect = checkEnableMultiSelect.Checked;
            svDepends.NullToUnselect = checkNullToUnSelect.Checked;

            for (byte j = 0; j < Constants.SVChanNum; j++)
            {
                for (byte i = 0; i < m_byChanNum; i++)
                {
                    svDepends.arrOutNumbers[j] = -1;
                    if (arrChecks[i, j].Checked)
                    {
                        svDepends.arrOutNumbers[j] = gr.listOuts.m_listAnalOuts[i].Index;
                        break;
                    }
                }
            }
        }
    }
}
