/*
 * Lays out one analog group's stream-routing editors as a grid and wraps that grid in a tab page.
 * AnalogGroupDependsControl builds one SVDependsControl per stream of the group and places them
 * row by row in a fixed number of columns. It then sizes its own rows and columns from those child
 * controls. AnalogPage hosts one such grid, names and titles itself from the group, and forwards
 * conflict refresh and value write-back calls to it.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace IECForm
{
    public class AnalogGroupDependsControl : TableLayoutPanel
    {
        int m_nColumnNum;
        int m_nStreamNum;
        int m_nGroupIndex;
        AnalogGroups listOfAnalogGroups;
        public AnalogGroup analogGroup;

        public SVDependsControl[] arrSVDepends;

        /// <summary>
        /// Any exception here is swallowed. A bad group index therefore leaves the control without
        /// its child array or layout, and the caller gets no error.
        /// </summary>
        public AnalogGroupDependsControl(AnalogGroups grList, int grIndex, int ColumnNum = 4)
        {
            try
            {
                listOfAnalogGroups = grList;
                analogGroup = grList.m_listGroups[grIndex];
                m_nGroupIndex = grIndex;

                m_nColumnNum = ColumnNum;
                // One cell per stream of the group; this count drives the row and column math
                // below.
                m_nStreamNum = analogGroup.listOfDependsSV.m_listSV.Count();

                InitTable();
            }
            catch 
            {
            }
        }

        /// <summary>
        /// Each stream control re-checks whether another group enables the same stream index and
        /// restyles its enable box to match.
        /// </summary>
        public void ReSetConflicts()
        {
            for (int i = 0; i < analogGroup.listOfDependsSV.m_listSV.Count(); i++)
                arrSVDepends[i].ReSetConflict();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (arrSVDepends != null)
                {
                    for (int i = 0; i < m_nStreamNum; i++)
                        arrSVDepends[i].Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Never more columns than streams: 3 streams with 4 columns gives 3, and 6 streams gives
        /// 4.
        /// </summary>
        private int ColumnsCount
        {
            get
            {
                return (m_nStreamNum > m_nColumnNum) ? m_nColumnNum : m_nStreamNum;
            }
        }

        /// <summary>
        /// Ceiling of streams over columns: 6 streams with 4 columns gives one full row plus a
        /// remainder, so 2 rows.
        /// </summary>
        private int RowsCount
        {
            get
            {
                int n = m_nStreamNum / m_nColumnNum;
                if (m_nStreamNum % m_nColumnNum > 0)
                    n = n + 1;
                return n;
            }
        }

        /// <summary>
        /// Sum of the absolute column widths plus 2 per column. InitTable uses it to size the
        /// client area, so it is meaningful only after SetColumnStyles has run.
        /// </summary>
        public float TableWidth
        {
            get
            {
                float w = 0;
                foreach (ColumnStyle cs in ColumnStyles)
                    w = w + cs.Width + 2;
                return w;
            }
        }

        public float TableHeight
        {
            get
            {
                float w = 0;
                foreach (RowStyle rs in RowStyles)
                    w = w + rs.Height + 5;
                return w;
            }
        }

        /// <summary>
        /// Column i takes the width of stream control i, which sits in that column on the first
        /// row. That first control also draws the row-title column, so column 0 comes out wider.
        /// </summary>
        private void SetColumnStyles()
        {
            for (int i = 0; i < ColumnsCount; i++)
                ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, arrSVDepends[i].ClientSize.Width));
        }

        /// <summary>
        /// Every row gets the height of the first stream control, so all rows are sized as tall as
        /// it.
        /// </summary>
        private void SetRowStyles()
        {
            for (int i = 0; i < RowsCount; i++)
                RowStyles.Add(new RowStyle(SizeType.Absolute, arrSVDepends[0].ClientSize.Height));
        }

        private void AddSVStremControls(SVDependsControl anDep, int nColumn = 0, int nRow = 0)
        {
            Controls.Add(anDep, nColumn, nRow);
        }

        /// <summary>
        /// Fills cells in row-major order: with 4 columns, stream 5 lands at column 1, row 1.
        /// </summary>
        private void AddSVStremControls()
        {
            int nRow = 0;
            int nColumn = 0;

            for (int i = 0; i < m_nStreamNum; i++)
            {
                AddSVStremControls(arrSVDepends[i], nColumn, nRow);
                nColumn = nColumn + 1;
                if (nColumn >= ColumnsCount)
                {
                    nColumn = 0;
                    nRow = nRow + 1;
                }
            }
        }

        private void InitTable()
        {
            try
            {
                arrSVDepends = new SVDependsControl[analogGroup.listOfDependsSV.m_listSV.Count()];
                for (int i = 0; i < analogGroup.listOfDependsSV.m_listSV.Count(); i++)
                {
                    // Only streams that start a row (index a multiple of the column count) get the
                    // left header with output names, so each grid row shows those names once.
                    arrSVDepends[i] = new SVDependsControl(listOfAnalogGroups, m_nGroupIndex, i, ((i % m_nColumnNum == 0) ? true : false));
                }
                
                // Styles are set after the child controls exist, because their sizes are read from
                // those controls.
                SetColumnStyles();
                SetRowStyles();

                AddSVStremControls();

                this.Anchor = (AnchorStyles.Top | AnchorStyles.Left);
                this.AutoSize = true;
                this.AutoScroll = true;
                this.Margin = new Padding(0);
                int w = (int)TableWidth + 1;
                int y = 0;
                this.ClientSize = new Size(w, (int)TableHeight + 1);
                this.Location = new System.Drawing.Point(0, y);

                this.CellBorderStyle = TableLayoutPanelCellBorderStyle.Single;
                this.ResumeLayout(false);
                this.PerformLayout();
            }
            catch
            {
            }
        }

        public void EnabledMultiSelect(bool boEnable = true)
        {
            foreach (SVDependsControl svDC in arrSVDepends)
                svDC.EnabledMultiSelect = boEnable;
        }

        public void GetValues()
        {
            foreach (SVDependsControl svDC in arrSVDepends)
                svDC.GetValues();
        }
    }

    /// <summary>
    /// Tab page holding one group's grid, sized and captioned from that group.
    /// </summary>
    public class AnalogPage : TabPage
    {
        private AnalogGroupDependsControl dependsCtrl;
        private int nGroupIndex;

        public AnalogPage(AnalogGroups listOfGroups, int grIndex, int columnNum = 4)
        {
            try
            {

                nGroupIndex = grIndex;

                dependsCtrl = new AnalogGroupDependsControl(listOfGroups, grIndex, columnNum);

                InitTable();
            }
            catch 
            {
            }
        }

        public void ReSetConflicts()
        {
            dependsCtrl.ReSetConflicts();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        private void InitSettingsTable()
        {

            this.Controls.Add(dependsCtrl);
            this.Location = new System.Drawing.Point(0, 0);
            // Name and tab order use the group's Index plus one; the tab caption is the group
            // title.
            this.Name = "tabPage" + (dependsCtrl.analogGroup.Index + 1).ToString();
            this.Size = new System.Drawing.Size(763, 460);
            TabIndex = dependsCtrl.analogGroup.Index + 1;
            this.Text = dependsCtrl.analogGroup.Title;
            this.UseVisualStyleBackColor = true;
            this.AutoScroll = true;

        }

        private void InitTable()
        {
            this.SuspendLayout();
            InitSettingsTable();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Writes the on-screen choices of every stream in the group back into that group's stream
        /// data.
        /// </summary>
        public void GetValues()
        {
            dependsCtrl.GetValues();
        }
    }
}
