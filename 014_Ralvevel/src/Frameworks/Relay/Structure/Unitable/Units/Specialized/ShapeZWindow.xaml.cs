/*
 * Lets the user edit a list of polar points both as a table and as a plotted line, and converts
 * that list to and from semicolon-separated text. Table rows in m_arrGraf hold angle in degrees,
 * magnitude and a direction string; points in m_Chart hold magnitude as X and angle in radians as
 * Y, and the two collections are kept matched by index. Points added on the chart reach the table
 * through the CollectionChanged handler, while table changes reach the chart through PointToGraf
 * or the cell-edit handler. CanCalcChanges keeps those chart additions from being copied back into
 * the table. The first figure of the given zone is drawn as a second dot series and listed in
 * ZonesTablePoints, and OK writes the table back into m_stData.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Globalization;
using System.Threading;
using System.Windows.Input;

using System.Collections.ObjectModel;
using System.Collections.Specialized;

using Ralvevel;

using Ralvevel.Frameworks.Relay;
using Ralvevel.Frameworks.Relay.Collections;

using Ralvevel.Frameworks.Relay.ComponentModel;


using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Specialized;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Abstract;


using static Ralvevel.Frameworks.Relay.Models.Xrio.XrioData;


using Ralvevel.Frameworks.Relay.Models;
using System.Numerics;

using DalriRex.GraphView;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Specialized
{
    public partial class ShapeZWindow : Window
    {
        /// <summary>
        /// Holds the text passed to the constructor; after OK it is rebuilt as repeated
        /// "angle;magnitude;direction;" groups, and Cancel leaves it unchanged.
        /// </summary>
        public string m_stData;

        /// <summary>
        /// Built once on first read and then cached; the constructor hands it to the graph as
        /// LineAddedCommand.
        /// </summary>
        public ICommand AddedElementCommand
        {
            get
            {
                if (_AddedElementCommand == null)
                    _AddedElementCommand = new RelayCommand((param) => this.AddNewElementFromGraphic(param));

                return _AddedElementCommand;
            }
        }
        private ICommand _AddedElementCommand;

        // Добавление новой точки на графике
        private void AddNewElementFromGraphic(Object parameter)
        {
            // A null parameter or one that is not a PointEx adds nothing. A valid point is
            // appended to m_Chart, and the CollectionChanged handler then appends a matching table
            // row.
            if (parameter == null)
                return;
            _items1.setDisableUpdateCharts();
            if (parameter is PointEx)
                m_Chart.Add((PointEx)parameter);
            _items1.setEnableUpdateCharts();
        }

        /// <summary>
        /// Holds every plotted series: the editable m_Chart first, then the zone characteristic
        /// added by FillgraphicFromZone.
        /// </summary>
        public Charts _items1 = new Charts { isPolar = true, MaxPolar = 50 };
        public Chart m_Chart = new Chart
        {
            ChartType = SettingsModel.Type.Lines,
            Name = "Произвольный тест",
            Thickness = 3,
            Color = new SolidColorBrush(Colors.Red),
        };
        // Временные данные для таблицы зоны
        public ObservableCollection<DataGraf> ZonesTablePoints = new ObservableCollection<DataGraf>();
        // Таблица для данных графика
        public ObservableCollection<DataGraf> m_arrGraf = new ObservableCollection<DataGraf>();
        /// <summary>
        /// ZFU is dereferenced directly, so it must not be null. Steps run with chart updates
        /// suspended: m_Chart is registered and hooked before the zone and the text are loaded, so
        /// the table and the chart fill in a single pass.
        /// </summary>
        public ShapeZWindow(string data, ZoneFormUnit ZFU)
        {
            InitializeComponent();

            // graphics
            _items1.setDisableUpdateCharts();
            _items1.Clear();
            _items1.Add(m_Chart);
            m_Chart.CollectionChanged += CollectionChangeMethode;

           
            var XrioZone = ZFU.ValueOut.Data;
            LoadFromZone(XrioZone);

            GraphMult.Items = _items1;
            GraphMult.LineAddedCommand = AddedElementCommand;



            ZoneTable.DataContext = ZonesTablePoints;
            DataGridGraf.DataContext = m_arrGraf;

            InitData(data);

            _items1.setEnableUpdateCharts();
        }


        // Пересчет графика углов в полярные координаты
        bool CanCalcChanges = true;
        private void CollectionChangeMethode(object o, NotifyCollectionChangedEventArgs ev)
        {
            // NewItems is null for removals and resets, so only insertions create rows. Each point
            // becomes a row of (Y·180/π degrees, X, "-Z"); for example X=10, Y=π/2 gives (90, 10,
            // "-Z"). Insertion uses the chart's starting index so row order matches point order,
            // and it falls back to appending when that index lies past the table.
            if (CanCalcChanges && ev.NewItems != null)
            {
                PointEx value;
                int index = ev.NewStartingIndex;
                foreach (var param in ev.NewItems)
                {
                    value = (PointEx)param;
                    DataGraf row = new DataGraf(value.Y * 57.29577951308232, value.X, "-Z");
                    if (index >= 0 && index < m_arrGraf.Count)
                        m_arrGraf.Insert(index++, row);
                    else
                        m_arrGraf.Add(row);
                }
            }
            // Runs even while CanCalcChanges is false. It scales the polar axis to the largest
            // radius, and forces it to 1 when that radius is 0. An empty chart keeps the previous
            // scale.
            if (m_Chart != null && m_Chart.Count > 0)
            {
                _items1.MaxPolar = m_Chart.Max((a) => a.X);
            }
            if (_items1.MaxPolar == 0)
                _items1.MaxPolar = 1;
        }


        #region Загрузка из зоны
        void LoadFromZone(Zone XrioZone)
        {
            // Only the first figure of a non-empty zone is shown; a null or empty zone leaves the
            // plot and the zone table unchanged.
            if (XrioZone != null && XrioZone.Count > 0)
            {
                Zone.Figure XrioFigure = XrioZone.First();
                FillgraphicFromZone(XrioFigure);
                FillDataGridFromZone(XrioFigure);
            }
        }
        void FillgraphicFromZone(Zone.Figure XrioFigure)
        {
            Chart _chart = new Chart
            {
                ChartType = SettingsModel.Type.SingleDot,
                Name = "Характеристика зоны",
                Thickness = 1d,
                Color = new SolidColorBrush(Colors.Black),
            };

            Zone.Figure.Element element;
            Complex ComplexPoint;
            foreach (var paramElemList in XrioFigure.ElemsList)
            {
                element = paramElemList;

                // Each element's intersection with the next element is taken as an R+jX point and
                // plotted by magnitude and phase (radians), which matches the chart's X/Y polar
                // convention.
                ComplexPoint = new Complex(element.IntersectionWithNextElem.X, element.IntersectionWithNextElem.Y); ;

                _chart.Add(new PointEx(ComplexPoint.Magnitude, ComplexPoint.Phase));
            }

            this._items1.Add(_chart);
        }
        void FillDataGridFromZone(Zone.Figure XrioFigure)
        {
            ZonesTablePoints.Clear();

            Zone.Figure.Element element;
            Complex ComplexPoint;
            foreach (var paramElemList in XrioFigure.ElemsList)
            {
                element = paramElemList;

                ComplexPoint = new Complex(element.IntersectionWithNextElem.X, element.IntersectionWithNextElem.Y);
                // Rows here store Complex.Phase in radians as the angle, unlike m_arrGraf, whose
                // rows hold degrees.
                ZonesTablePoints.Add(new DataGraf(ComplexPoint.Phase, ComplexPoint.Magnitude, ""));
            }

        }
        #endregion

        #region Данные таблицы графика
        void InitData(string st)
        {         
            m_stData = st;
            // A null string leaves the table empty and the chart blank.
            if (m_stData != null)
            {
                StrToArr(m_stData);
                PointToGraf();
            }
        }
        // обновление графика по данным
        public void PointToGraf()
        {
            // Suppresses the CollectionChanged handler so that re-adding points does not insert
            // duplicate rows into the table being read. Each row (angle°, magnitude) becomes a
            // point with X=magnitude and Y=angle·π/180; for example (90, 10) gives X=10, Y≈1.5708.
            // An empty table leaves the chart unchanged.
            CanCalcChanges = false;
            if (m_arrGraf.Count > 0)
            {
                m_Chart.Clear();
                for (int i = 0; i < m_arrGraf.Count(); i++)
                {
                    m_Chart.Add((PointEx)new Point { X = m_arrGraf[i].dY, Y = m_arrGraf[i].dX * (Math.PI / 180) });
                }
            }
            CanCalcChanges = true;
        }
        public void PointFromGraf()
        {
        }

        // обновление данных
        public void StrToArr(string st)
        {
            CanCalcChanges = false;
            // The text is read as consecutive triples of angle, magnitude and direction. A
            // trailing incomplete triple adds no row, and text with fewer than two parts leaves
            // the current table untouched.
            string[] sSubStr = st.Split(';');
            int iCntSplit = sSubStr.Count();
            if (iCntSplit < 2)
                return;
            m_arrGraf.Clear();
            double dX = 0;
            double dY = 0;
            int iState = 0;
            for (int i = 0; i < sSubStr.Count(); i++)
            {
                if (iState == 0)
                {
                    dX = sSubStr[i].ConvertTo<double>();
                    iState++;
                }
                else if (iState == 1)
                {
                    dY = sSubStr[i].ConvertTo<double>();
                    iState++;
                }
                else if (iState == 2)
                {
                    m_arrGraf.Add(new DataGraf(dX, dY, sSubStr[i]));
                    iState = 0;
                }

            }
            CanCalcChanges = false;
        }
        #endregion

        #region Properties

        public Charts Items1
        {
            get { return _items1; }
            private set { _items1 = value; }
        }
        #endregion

        #region Кнопки и события

        private void Click_ToGraf(object sender, RoutedEventArgs e)
        {
            PointToGraf();
        }
        private void Click_Add(object sender, RoutedEventArgs e)
        {
            _items1.setDisableUpdateCharts();
            // Inserts a blank point just after the selected row, or appends one when nothing is
            // selected. The handler then places the matching row at the same index, so for example
            // selection 2 gives a new point and row at index 3.
            int iIndex = DataGridGraf.SelectedIndex;
            if (iIndex > -1)
                m_Chart.Insert(iIndex + 1, new PointEx());
            else
                m_Chart.Add(new PointEx());
            _items1.setEnableUpdateCharts();
        }
        private void Click_Del(object sender, RoutedEventArgs e)
        {
            int iIndex = DataGridGraf.SelectedIndex;
            if (iIndex > -1)
            {
                // Removes the same index from the table and from the chart so that the two stay
                // aligned; the guards skip whichever collection is already shorter.
                if (iIndex < m_arrGraf.Count)
                    m_arrGraf.RemoveAt(iIndex);
                CanCalcChanges = false;
                _items1.setDisableUpdateCharts();
                if (m_Chart.Count > iIndex)
                    m_Chart.RemoveAt(iIndex);
                _items1.setEnableUpdateCharts();                
                CanCalcChanges = true;
            }

        }

        private void Click_Cancel(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Click_Ok(object sender, RoutedEventArgs e)
        {
            m_stData = "";
            for (int i = 0; i < m_arrGraf.Count(); i++)
            {
                // Writes each row as "angle;magnitude;direction;", which is the same triple layout
                // StrToArr reads back.
                m_stData = m_stData + m_arrGraf[i].dX.ConvertTo<string>() + ";" + m_arrGraf[i].dY.ConvertTo<string>() + ";" + m_arrGraf[i].m_stDirect + ";";
            }
            this.Close();
        }

        private void EditText(DataGridCellEditEndingEventArgs e)
        {
            TextBox textBox = e.EditingElement as TextBox;
            if (textBox == null) return;
            String temp = Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            String text = textBox.Text.Trim();
            Double number = 0;
            // Both separators are switched to the current culture's one before parsing, so "1.5"
            // and "1,5" are both accepted. A valid value is then shown with '.' whatever the
            // culture.
            if (temp == ",")
                text = text.Replace('.', ',');
            else if (temp == ".")
                text = text.Replace(',', '.');
            textBox.Text = text;
            // Surrounding spaces are trimmed and a leading sign is accepted; any other text fails
            // here and the cell is reset to 0.
            if (!double.TryParse(text, NumberStyles.AllowDecimalPoint | NumberStyles.AllowLeadingSign, Thread.CurrentThread.CurrentCulture, out number))
            {
                MessageBox.Show("Введите числовое значение");
                textBox.Text = "0";
                e.Cancel = true;
                return;
            }
            textBox.Text = textBox.Text.Replace(',', '.');
            e.Cancel = false;
        }

        /// <summary>
        /// Only validates the edited text; it updates neither the table nor the chart.
        /// </summary>
        private void DataGridGraf_CellEditEnding1(object sender, DataGridCellEditEndingEventArgs e)
        {

            EditText(e);
        }
        private void DataGridGraf_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            // If EditText rejected the input, the text box now holds "0", and that is the value
            // converted below.
            EditText(e);
            TextBox textBox = e.EditingElement as TextBox;
            int iTekIndex = ((DataGrid)sender).SelectedIndex;
            double dX = m_arrGraf[iTekIndex].dX;
            double dY = m_arrGraf[iTekIndex].dY;
            // Column 0 edits the angle and column 1 the magnitude; an edit in any other column
            // keeps both numbers and only rebuilds the row.
            if (e.Column.DisplayIndex == 0)
                ConvertionHelper.TryConvertToDouble(textBox.Text, out dX, Thread.CurrentThread.CurrentCulture);

            if (e.Column.DisplayIndex == 1)
                ConvertionHelper.TryConvertToDouble(textBox.Text, out dY, Thread.CurrentThread.CurrentCulture);

            _items1.setDisableUpdateCharts();
            // The row is replaced and the existing chart point is changed in place rather than
            // re-added, so no CollectionChanged event is raised and no extra row appears.
            m_arrGraf[iTekIndex] = new DataGraf(dX, dY, m_arrGraf[iTekIndex].m_stDirect);
            m_Chart[iTekIndex].X = dY;
            m_Chart[iTekIndex].Y = dX * (Math.PI / 180);
            _items1.setEnableUpdateCharts();
        }
        #endregion
    }
}
