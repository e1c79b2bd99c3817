/*
 * Shows a grid of check boxes that maps input contacts (rows) to output contacts (columns) for a
 * ContactGroup, with a check box above the grid that enables or disables the whole grid. The
 * constructor reads the group's current redirections into arrChecks, builds the row and column
 * titles, and lays everything out through InitTable. While the user edits, OnCheckedChanged limits
 * how many outputs one input may use and lets each output be checked for only one input. GetValues
 * writes the grid back into the same group, so it should be called once editing is finished.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

#region Class ContDependsControl: Внтуренний класс для окна программирования контактов
namespace IECForm
{
    /// <summary>
    /// Layout: row 0 holds checkEnable and row 1 the top column titles. Rows 2 to 1+nInContCount
    /// hold one input each, and the last row repeats the column titles. Column 0 holds the row
    /// titles when m_boShowLeftHeader is set.
    /// </summary>
    public class ContDependsControl : TableLayoutPanel
    {
        private ToolTip toolTip;
        private System.ComponentModel.IContainer components = null;

        #region Параметры диалогового окна
        // Высота ячеек
        private const float cstRowHeight = 20;
        // Ширина ячеек
        private const float cstColumnWidth = 22;
        // Цвета диалогового окна
        Color cstColor1 = Color.FromArgb(51, 153, 152);
        Color cstColor2 = Color.OliveDrab;
        Color cstColorSelect = Color.DarkSalmon;
        Color cstDisabledColor = Color.DarkGray;

        #endregion  // Параметры диалогового окна

        public CheckBox checkEnable;        //  CheckBox выбора работы перенаправлени
        private bool m_boShowLeftHeader;    //  Флаг вывода слева названий строк

        /// <summary>
        /// Inputs are numbered with virtual contacts first and relay contacts after them, so
        /// nInContCount is their sum; the output counts below follow the same scheme.
        /// </summary>
        private int nVirtInContCount;
        private int nRelayInContCount;
        private int nInContCount;
        public CheckBox1[,] arrChecks;       //  Двумерный массив checkbox, кодирующий перенаправления
        public Label1[] arrRowTitles;        //  Подписи строк
        public Label1[] arrColumnTitles;     //  Подписи колонок
        public Label1[] arrColumnTitles2;    //  Подписи колонок

        private int nVirtOutContCount;
        private int nRelayOutContCount;
        private int nOutContCount;

        /// <summary>
        /// Source of the initial check states and target of GetValues.
        /// </summary>
        public ContactGroup contGroup;

        //  Конструктор
        public ContDependsControl(ContactGroup group, int inVirtContCount = 64, int inRelayContCount = 2, int outVirtContCount = 32, int outRelayContCount = 4)
        {
          // Any exception thrown while building is caught and discarded, so the control can be
          // left with only part of its rows or layout.
          try
          {
          contGroup = group;
          components = new System.ComponentModel.Container();
          toolTip = new ToolTip(components);
          DoubleBuffered = true;

          // Must be set before InitTable, which reads it to decide whether column 0 is reserved
          // for the row titles.
          m_boShowLeftHeader = true; 

          nVirtInContCount = inVirtContCount;
          nRelayInContCount = inRelayContCount;
          // With the defaults this gives 64 + 2 = 66 rows of inputs.
          nInContCount = nVirtInContCount + nRelayInContCount;

          nVirtOutContCount = outVirtContCount;
          nRelayOutContCount = outRelayContCount;
          // With the defaults this gives 32 + 4 = 36 output columns.
          nOutContCount = nVirtOutContCount + nRelayOutContCount;

          checkEnable = new CheckBox();
          checkEnable.Text = "Разрешить перенаправление";
          checkEnable.Checked = group.Enable;
          checkEnable.BackColor = cstColor1;
          checkEnable.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 204);
          toolTip.SetToolTip(checkEnable, "Разрешить перенаправления контактов");
          checkEnable.CheckedChanged += new EventHandler(OnEnabledChanged);

          arrChecks = new CheckBox1[nInContCount, nOutContCount];
          arrRowTitles = new Label1[nInContCount];
          arrColumnTitles = new Label1[nOutContCount];
          arrColumnTitles2 = new Label1[nOutContCount];

          ContactInput inputContact;

          for (int i=0; i<nInContCount; i++)
          {
            // InputContactIndex returns a negative value when the group has no entry for input i;
            // inputContact is used only when b is true.
            bool b = contGroup.InputContactIndex(i, out inputContact) > -1;
            arrRowTitles[i] = new Label1(InContTitleColor(i), (i+1).ToString());

            for (int m=0; m<nOutContCount; m++)
              {
                // The column titles are created once, on the pass for the first row, since they
                // are shared by all rows.
                if (i == 0)
                {
                  arrColumnTitles[m] = new Label1(OutContTitleColor(m), (m+1).ToString());
                  arrColumnTitles2[m] = new Label1(OutContTitleColor(m), (m+1).ToString());
                }

                arrChecks[i, m] = new CheckBox1();
                // The && stops inputContact from being read when the group has no entry, so an
                // input without an entry starts with an empty row.
                arrChecks[i, m].Checked = (b && inputContact.m_listRedirectOutContacts.Contains(m));
                arrChecks[i, m].CheckedChanged += new EventHandler(OnCheckedChanged);
                arrChecks[i, m].MouseEnter += new EventHandler(OnMouseEnter);
                arrChecks[i, m].MouseLeave += new EventHandler(OnMouseLeave);
              }
          }
            // All controls must exist before InitTable places them into the cells.
            InitTable();
            // Applies the initial enabled state; checkEnable is passed as sender because the
            // handler takes the check box from sender.
            OnEnabledChanged(checkEnable, EventArgs.Empty);
          }
          catch { }
    }

        //  Освобождение ресурсов
        protected override void Dispose(bool disposing)
        {
            // Disposes the check boxes and titles this control created, then the ToolTip through
            // components.
            if (disposing)
            {
                if (arrChecks != null)
                {
                    for (int i=0; i<nInContCount; i++)
                    {
                        arrRowTitles[i].Dispose();
                        for (int j=0; j<nOutContCount; j++)
                        {
                            // Column titles are disposed only on the first row pass, matching how
                            // they were created.
                            if (i == 0)
                            {
                                arrColumnTitles[j].Dispose();
                                arrColumnTitles2[j].Dispose();
                            }
                            arrChecks[i,j].Dispose();
                        }
                    }
                }
                if (components != null)
                    components.Dispose();            
            }
            base.Dispose(disposing);
        }

        //  Вернуть координаты ячейки, в которой расположен заданный checkbox
        private Point ActiveCellLocation(CheckBox activeCheck)
        {
            // Linear search over the whole grid; the cell of a check box is found by reference
            // comparison.
            for (int i=0; i<nInContCount; i++)
            { 
                for (int j=0; j<nOutContCount; j++) 
                {
                    if (arrChecks[i,j] == activeCheck)
                        return new Point(i,j);
                }
            }
            // возвращаем в случае ошибки
            return new Point(-1, -1);    
        }

        //  Вернуть координаты строки, в которой расположен заданный label
        private int ActiveRowLocation(Label activeLabel)
        {
            for (int i=0; i<nInContCount; i++)
            {
                if (arrRowTitles[i] == activeLabel)
                    return i;
            }
            return -1;
        }

        //  Обработка события смены состояния CheckBox
        private void OnCheckedChanged(object sender, EventArgs e)
        {
            CheckBox sampleCheck = (CheckBox)sender;

            // Unchecking changes nothing else. This also stops the handler from running its checks
            // again when it unchecks boxes itself below.
            if (!sampleCheck.Checked) 
                return;

            Point samplePos = ActiveCellLocation(sampleCheck);
            
            if (samplePos.X < 0 || samplePos.Y < 0) 
                return;

            // Counts checked outputs in the row of the box just checked. If the count passes
            // Constants.cstMaxSelectedOutContNum, the new check is undone and a message is shown.
            int NumCheckIn = 0;
            for (int i = 0; i < nOutContCount; i++)
            {
                if (arrChecks[samplePos.X, i].Checked) NumCheckIn++;
                if (NumCheckIn > Constants.cstMaxSelectedOutContNum)
                {
                    MessageBox.Show("Максимальное количество выходных контактов, на которые может быть перенаправлен входной сигнал, равно " + Constants.cstMaxSelectedOutContNum,
                                    "Внимание!", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    // Setting Checked to false fires this handler again, which returns at once on
                    // the Checked test.
                    sampleCheck.Checked = false;
                    return;
                }
            }

            // Each output can be fed by only one input. For example, checking cell (3,5) unchecks
            // cells (0,5), (7,5) and every other row in column 5.
            for (int i=0; i<nInContCount; i++)
            {   if (samplePos.X != i)   //  Взаимоисключающая выборка
                    arrChecks[i, samplePos.Y].Checked = false; }
            
        }

        //  Обработка событий MouseEnter, MouseLeave
        private void OnMouseEnter(object sender, EventArgs e)
        {
            // Highlights the title of the hovered cell's row and both titles of its column,
            // starting from their saved colors.
            CheckBox1 sampleCheck = (CheckBox1)sender;
            
            Point samplePos = ActiveCellLocation(sampleCheck);
            if (samplePos.X < 0 || samplePos.Y < 0) 
                return;

            arrRowTitles[samplePos.X].BackColor = NewColor.GetColor(arrRowTitles[samplePos.X].colSave, 70);
            arrColumnTitles[samplePos.Y].BackColor = NewColor.GetColor(arrColumnTitles[samplePos.Y].colSave, 70);
            // The bottom title takes the top title's saved color; both are created from
            // OutContTitleColor for the same index.
            arrColumnTitles2[samplePos.Y].BackColor = NewColor.GetColor(arrColumnTitles[samplePos.Y].colSave, 70);
        
        }
        /// <summary>
        /// Restores the saved colors of the titles highlighted by OnMouseEnter.
        /// </summary>
        private void OnMouseLeave(object sender, EventArgs e)
        {
            CheckBox1 sampleCheck = (CheckBox1)sender;
            Point samplePos = ActiveCellLocation(sampleCheck);
            if (samplePos.X < 0 || samplePos.Y < 0) 
                return;

            arrRowTitles[samplePos.X].BackColor = arrRowTitles[samplePos.X].colSave;
            arrColumnTitles[samplePos.Y].BackColor = arrColumnTitles[samplePos.Y].colSave;
            arrColumnTitles2[samplePos.Y].BackColor = arrColumnTitles[samplePos.Y].colSave;

        }

        //  Обработка события Resize
        private void OnResize(object sender, EventArgs e)
        {
            SuspendLayout();
            OnResize(e);
            ResumeLayout();
        }

        //  Высичисление суммарной ширины панели
        private float TableWidth
        {   get 
            {
                // Adds one pixel per column for the single-line cell borders set in InitTable.
                // With the defaults and the left header there are 37 columns of 22, which gives 37
                // × 23 = 851.
                float width = 0;
                foreach (ColumnStyle colStyle in ColumnStyles)
                    width += colStyle.Width + 1;
                return width;
            }   
        }   //  TableWidth

        //  Высичисление суммарной высоты панели
        private float TableHeight
        {
            get 
            {
                // Adds one pixel per row for the cell borders. With the defaults there are 2 + 67
                // = 69 rows of 20, which gives 69 × 21 = 1449.
                float height = 0;
                foreach (RowStyle rowStyle in RowStyles)
                    height += rowStyle.Height + 1;
                return height;
            }
        }   //  TableHeight

        //  Установка стилей колонок для текущей конфигурации
        private void SetColumnStyles()
        {
            // The extra first column holds the row titles that AddContNames places.
            if (m_boShowLeftHeader)
            {   //  добавляем еще одну колонку для показа заглавий
                ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, cstColumnWidth));
            }
            //  добавляем колонки для отображения выходных контактов
            for (int i = 0; i < nOutContCount; i++)
                ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, cstColumnWidth));
        }   // SetColumnStyles

        //  Установка стилей строк для текущей конфигурации
        private void SetRowStyles()
        {
            // Row 0 is for checkEnable and row 1 for the top column titles.
            RowStyles.Add(new RowStyle(SizeType.Absolute, cstRowHeight));
            RowStyles.Add(new RowStyle(SizeType.Absolute, cstRowHeight));
            // One row for each input plus one more at the bottom for arrColumnTitles2.
            for (int i = 0; i < nInContCount+1; i++)
                RowStyles.Add(new RowStyle(SizeType.Absolute, cstRowHeight));
        }   //  SetRowStyles

        //  Заливка заголовка входного контакта в соответствии со структурой: передние - выключатели, задние - реле
        private Color InContTitleColor(int byIndex)
        {
            // With the defaults, inputs 0–63 get SkyBlue and the relay inputs 64–65 get RoyalBlue.
            if (byIndex < nVirtInContCount) 
                return Color.SkyBlue;
            else 
                return Color.RoyalBlue;
        }   //  InContTitleColor

        //  Заливка заголовка выходного контакта в соответствии со структурой: передние - выключатели, задние - реле
        private Color OutContTitleColor(int byIndex)
        {
            if (byIndex < nVirtOutContCount) 
                return Color.SkyBlue;
            else 
                return Color.RoyalBlue;
        }   //  OutContTitleColor

        //  Заливка checkbox для байндингов, в которых задействован хотя бы заголовок реле
        private Color CheckColor(int nRowIndex, int mColumnIndex)
        {
            // A cell gets LightSalmon only when both its input and its output are virtual; any
            // cell in a relay row or a relay column gets CornflowerBlue.
            if (nRowIndex < nVirtInContCount && mColumnIndex < nVirtOutContCount) 
                return Color.LightSalmon; 
            else return Color.CornflowerBlue; 
        }   // CheckColor

        //  Добавление в таблицу заголовка текстом
        private void AddLabel(string text, Color bcColor, int nColumn = 0, int nRow = 0, int nColSpan = 0, int nRowSpan = 0)
        {
            // Creates a new Label1 and places it in the given cell; a span of 0 leaves the default
            // single-cell span.
            var addedLabel = new Label1(bcColor, text);
            Controls.Add(addedLabel, nColumn, nRow);

            if (nColSpan > 0)
                SetColumnSpan(addedLabel, nColSpan);

            if (nRowSpan > 0)
                SetRowSpan(addedLabel, nRowSpan);
        }   //  AddLabel (1)

        //  Добавление в таблицу заголовка объектом
        private void AddLabel(Label1 lb, int nColumn = 0, int nRow = 0, int nColSpan = 0, int nRowSpan = 0)
        {
            // Places an existing label; used for the title arrays so the mouse handlers can later
            // find and recolor them.
            Controls.Add(lb, nColumn, nRow);

            if (nColSpan > 0)
                SetColumnSpan(lb, nColSpan);

            if (nRowSpan > 0)
                SetRowSpan(lb, nRowSpan);
        }

        // Добавление в таблицу checkbox с возможностью указания цвета фона
        private void AddCheckBox(bool boChecked, Color bcColor, int nColumn = 0, int nRow = 0, int nColSpan = 0, int nRowSpan = 0)
        {
            CheckBox1 addedCheckbox = new CheckBox1(bcColor);
            if (boChecked) 
                     addedCheckbox.Checked = true;

            Controls.Add(addedCheckbox, nColumn, nRow);

            if (nColSpan > 0) SetColumnSpan(addedCheckbox, nColSpan);
            if (nRowSpan  > 0) SetRowSpan(addedCheckbox, nRowSpan);
        }   //  AddCheckBox (1)

        // Добавление в таблицу checkbox с возможностью указания цвета фона
        private void AddCheckBox(CheckBox1 cb, Color bcColor, int nColumn = 0, int nRow = 0, int nColSpan = 0, int nRowSpan = 0)
        {
            // Colors the check box for both its checked and unchecked states and stores the color
            // in colSave for later restoring.
            cb.FlatAppearance.CheckedBackColor = cb.BackColor = bcColor;
            cb.colSave = bcColor;

            Controls.Add(cb, nColumn, nRow);

            if (nColSpan > 0) SetColumnSpan(cb, nColSpan);
            if (nRowSpan > 0) SetRowSpan(cb, nRowSpan);
        }   //  AddCheckBox (2)

        //  Обработка установки CheckBox 'Разрешить перенаправление'
        private void OnEnabledChanged(object sender, EventArgs e)
        {
            SuspendLayout();

            CheckBox checkBox = (CheckBox)sender;
            var bChecked = checkBox.Checked;
            // The enable box itself turns gray when redirection is switched off.
            checkBox.BackColor = bChecked ? cstColor1 : cstDisabledColor;
            
            for (int j = 0; j < nOutContCount; j++)
            {
                arrColumnTitles[j].Enabled = bChecked;
                arrColumnTitles2[j].Enabled = bChecked;

                for (int k = 0; k < nInContCount; k++)
                { 
                    // Row titles are updated only on the first column pass so each is set once.
                    if (j == 0)
                        arrRowTitles[k].Enabled = bChecked;                
                    arrChecks[k, j].Enabled = bChecked;
                }

            }
            ResumeLayout();
        }   //  OnEnabledChanged
        
        //  Добавление в таблицу checkbox с использованием значения по умолчанию
        private void AddCheckBoxStandart(CheckBox cb, int nColumn = 0, int nRow = 0, int nColSpan = 0, int nRowSpan = 0)
        {
            // Anchoring on all four sides with no margin makes the box fill its cell, or the whole
            // span when it is stretched across columns.
            cb.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom)
                            | AnchorStyles.Left)
                            | AnchorStyles.Right;
            cb.Margin = new Padding(0);
            cb.TextAlign = ContentAlignment.MiddleCenter;
    
            Controls.Add(cb, nColumn, nRow);

            if (nColSpan > 0) SetColumnSpan(cb, nColSpan);
            if (nRowSpan  > 0) SetRowSpan(cb, nRowSpan);
        }   //  AddCheckBoxStandart
        
        //  Формирование фрейма заголовков рядов
        private void AddContNames()
        {
            // Row 0 and row 1 are header rows, so input rows start at 2.
            int nRow = 2;
            // An empty label fills the corner of column 0 across both header rows.
            AddLabel("", SystemColors.Control, 0, 0, 1, nRow);

            for (int i = 0; i < nInContCount; i++)
                AddLabel(arrRowTitles[i], 0, nRow + i, 0, 0);

            // An empty label fills the corner cell beside the bottom column titles.
            AddLabel("", SystemColors.Control, 0, nRow + nInContCount, 0, 0);
        }   // AddContNames
        
        //  Формирование фрейма checkbox
        private void AddControls()
        {
            // Outputs start at column 1 when column 0 holds the row titles.
            int nColumn = m_boShowLeftHeader ? 1 : 0;
            int nRow = 2;
            // checkEnable spans every output column of row 0.
            AddCheckBoxStandart(checkEnable, nColumn, 0, nOutContCount, 0);

            for (int j = 0; j < nOutContCount; j++)
            {    AddLabel(arrColumnTitles[j], nColumn + j, nRow - 1, 0, 0);
                 // The second set of titles goes in the row after the last input, so the column
                 // numbers also show at the bottom of a long grid.
                 AddLabel(arrColumnTitles2[j], nColumn + j, nRow + nInContCount, 0, 0);

                for (int i = 0; i < nInContCount; i++)
                    AddCheckBox(arrChecks[i, j], CheckColor(i, j), nColumn + j, nRow + i, 0, 0);
            }

        }   //  AddControls
        
        //  Формирование таблицы checkbox
        private void InitTable()
        {
            // Styles are added before the controls so the cell positions passed to Controls.Add
            // already exist.
            SuspendLayout();
            
            SetColumnStyles();
            SetRowStyles();
            
            if (m_boShowLeftHeader) AddContNames();
            
            AddControls();

            Anchor = ((AnchorStyles.Top | AnchorStyles.Left));
            AutoSize = true;
            AutoScroll = true;
            Margin = new Padding(0);

            CellBorderStyle = TableLayoutPanelCellBorderStyle.Single;
            // The size is taken from the row and column styles plus the borders, with one more
            // pixel for the outer border; with the defaults this is 852 × 1450.
            ClientSize = new Size((int)TableWidth+1, (int)TableHeight+1);
            DoubleBuffered = true;
            int height = 0;
            Location = new Point(0, height);

            // Layout stays suspended until all properties are set, and then one full layout pass
            // runs.
            ResumeLayout(false);
            PerformLayout();
        }   // InitTable
          
        /// <summary>
        /// Writes the grid back into contGroup: the enable flag, and for each input the list of
        /// checked outputs.
        /// </summary>
        public void GetValues()
        {
          contGroup.Enable = checkEnable.Checked; 
          for (int i = 0; i < nInContCount; i++)
            {
              ContactInput srcInputContact = null;

              // The index is looked up again for each input, so an entry removed by an earlier
              // iteration does not shift the index used here.
              int index = contGroup.InputContactIndex(i, out srcInputContact);
              if (index < 0)
              {
                // An input with no entry gets a new ContactInput, named by its 1-based number,
                // which is added to the group below only if at least one output is checked.
                srcInputContact = new ContactInput((byte)i, (i + 1).ToString(), (i + 1).ToString());
              }
              else
                  srcInputContact.m_listRedirectOutContacts.Clear();

              for (int m = 0; m < nOutContCount; m++)
                {
                  if (arrChecks[i, m].Checked) // если checkbox этого выходного отмечен
                    {
                      srcInputContact.m_listRedirectOutContacts.Add(m);
                    }
                }
                //если ни один выходной контакт не отмечен, удаляем входной из списка входных
                if (srcInputContact.m_listRedirectOutContacts.Count > 0)
                {
                  if(index < 0)
                   contGroup.listInputs.m_listContacts.Add(srcInputContact);
                }
                else
                {
                  // An existing input with no checked outputs is removed from the group, and a new
                  // one with none is just dropped.
                  if (index > -1)
                    contGroup.listInputs.m_listContacts.RemoveAt(index);

                }

            }                
        }
    }
}
#endregion
