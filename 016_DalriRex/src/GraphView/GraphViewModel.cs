/*
 * Drives a GraphView chart. It turns the bounds from the parent's Items, the view size and the
 * zoom into pixels-per-unit factors, maps chart values to canvas pixels and back, and redraws the
 * grid, axis labels and series. Callers give the view size through setProperties, then call
 * CalculateZoom or CalculatePolarZoom. UpdateGrid reads the bounds from Items again, recomputes
 * the factors, rebuilds the grid and labels, signals the series to redraw and raises OnZoomChange
 * so markers move. Series report through setDrawItems, which counts with Interlocked and raises
 * the parent's OnDrawingItems on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using DalriRex.GraphicView.Marker;
using DranoVan.Windows.Base;

namespace DalriRex.GraphView
{
    /// <summary>
    /// Движок графика GraphView: масштаб, переводы координат (декартовых и полярных) в пиксели
    /// холста и обратно, сетка и оси, серии графиков, маркеры и команды контекстного меню.
    /// Холст графика (graphCanvas) имеет начало координат в левом нижнем углу области данных:
    /// X растёт вправо, Y вверх, поэтому пиксельный Y отрицателен (от -Canvas_height до 0).
    /// </summary>
    public class GraphViewModel : ViewModelBase
    {
        #region Fields
        /// <summary>
        /// Owning control; its canvases, Items, settings prototype and events are used throughout,
        /// so most methods do nothing or fail without it.
        /// </summary>
        public GraphView _parent;
        /// <summary>
        /// Настройки графиков, индекс совпадает с индексом серии в Series
        /// </summary>
        public List<SettingsModel> listSettings = new List<SettingsModel>();
        /// <summary>
        /// Настройки сетки, осей и цветов: 0 - подложка, 1 - сетка, 2 - оси, 3 - выделение, 4 - активный
        /// </summary>
        public List<SettingsModel> listSettingsLines = new List<SettingsModel>();
        /// <summary>
        /// Last settings dialog opened by OnChangeColorExecute.
        /// </summary>
        public SettingsDialog dialog;
        /// <summary>
        /// Chooses degrees over radians for the two-argument polar overloads, for getPointPolar,
        /// for the grid ray labels and for new DrawingSeries.
        /// </summary>
        public bool isGradus;

        /// <summary>
        /// These four canvases are added to graphCanvas in this order, so series draw over the grid
        /// and the visual lines and circles over the series.
        /// </summary>
        private Canvas _grid = new Canvas();
        private Canvas _series = new Canvas();
        private Canvas _linesVisual = new Canvas();
        private Canvas _circlesVisual = new Canvas();

        // Размер видимой области и всего холста (с учётом увеличения)
        private double _containerWidth, _containerHeight;
        /// <summary>
        /// Canvas size is the container size times the zoom, at least 1 pixel.
        /// </summary>
        private double _canvasWidth, _canvasHeight;
        // Увеличение: 1 - весь график в окне
        private double _zoom = 1;
        /// <summary>
        /// Each increase multiplies the zoom by 1.25 and each reduce divides by it: 1 → 1.25 →
        /// 1.5625, shown as 156%. Reduce cannot go below 1.
        /// </summary>
        private const double ZoomStep = 1.25;
        // Границы в единицах графика и коэффициенты (пикселей на единицу)
        private double _minX = 0, _maxX = 10, _minY = 0, _maxY = 10;
        /// <summary>
        /// Recomputed in CalculateKoeff from canvas size and bounds; getX and getY multiply by
        /// them.
        /// </summary>
        private double _koeffX = 1, _koeffY = 1;

        /// <summary>
        /// Grid spacing is in pixels, so the number of lines grows with the zoom while the value
        /// step shrinks.
        /// </summary>
        private double _stepAxisX = 50;
        private double _stepAxisY = 50;
        private bool _polarInDecart = false;
        private int _textHorizontalLength = 0;
        private int _textVerticalLength = 0;
        private string _oxName = "X";
        private string _oyName = "Y";

        /// <summary>
        /// Number of series expected and number that have finished their first drawing. The second
        /// counter is changed from series threads, so only Interlocked touches it.
        /// </summary>
        private int _countAllItems = 0;
        private int _countDrawItems = 0;
        #endregion

        public GraphViewModel(GraphView parent)
        {
            _parent = parent;
        }

        /// <summary>
        /// Событие изменения масштаба/прокрутки, по нему маркеры встают на свои значения
        /// </summary>
        public event EventHandler OnZoomChange;

        #region Properties
        public Canvas Series { get { return _series; } }
        public Canvas LinesVisual { get { return _linesVisual; } }
        public Canvas CirclesVisual { get { return _circlesVisual; } }
        public Canvas VerticalMarkersComponents { get { return _parent.markers; } }
        public Canvas HorizontalMarkersComponents { get { return _parent.verticalMarkers; } }

        public double Canvas_width { get { return _canvasWidth; } }
        public double Canvas_height { get { return _canvasHeight; } }
        /// <summary>
        /// Scrollable extent is whatever the zoomed canvas exceeds the view by, 0 at 100% zoom.
        /// </summary>
        public double Scroll_width { get { return Math.Max(0, _canvasWidth - _containerWidth); } }
        public double Scroll_height { get { return Math.Max(0, _canvasHeight - _containerHeight); } }

        /// <summary>
        /// Масштаб в процентах
        /// </summary>
        public double PercentNewValue { get { return Math.Round(_zoom * 100); } }

        /// <summary>
        /// Шаг сетки по X, пикселей
        /// </summary>
        public double StepAxisX { get { return _stepAxisX; } set { if (_stepAxisX != value && value > 0) { _stepAxisX = value; RaisePropertyChanged("StepAxisX"); } } }
        /// <summary>
        /// Шаг сетки по Y, пикселей
        /// </summary>
        public double StepAxisY { get { return _stepAxisY; } set { if (_stepAxisY != value && value > 0) { _stepAxisY = value; RaisePropertyChanged("StepAxisY"); } } }
        /// <summary>
        /// Полярный график рисуется на прямоугольной сетке
        /// </summary>
        public bool PolarInDecart { get { return _polarInDecart; } set { if (_polarInDecart != value) { _polarInDecart = value; RaisePropertyChanged("PolarInDecart"); } } }
        /// <summary>
        /// Число знаков после запятой в подписях оси X
        /// </summary>
        public int TextHorizontalLength { get { return _textHorizontalLength; } }
        /// <summary>
        /// Число знаков после запятой в подписях оси Y
        /// </summary>
        public int TextVerticalLength { get { return _textVerticalLength; } }
        public string OXName { get { return _oxName; } }
        public string OYName { get { return _oyName; } }

        // Маркер визуализации: линия и точка, в единицах графика
        public double X1_line { get; set; }
        public double Y1_line { get; set; }
        public double X2_line { get; set; }
        public double Y2_line { get; set; }
        /// <summary>
        /// The point shares its storage with the first end of the line.
        /// </summary>
        public double X_point { get { return X1_line; } set { X1_line = value; } }
        public double Y_point { get { return Y1_line; } set { Y1_line = value; } }
        #endregion

        #region Перевод координат
        /// <summary>
        /// Пиксель по X для значения x
        /// </summary>
        public double getX(double x)
        {
            // Example: with _minX = 0 and _koeffX = 50, x = 2 gives pixel 100.
            return (x - _minX) * _koeffX;
        }

        /// <summary>
        /// Пиксель по Y для значения y (отрицателен: ось направлена вверх)
        /// </summary>
        public double getY(double y)
        {
            // Example: with _minY = 0 and _koeffY = 50, y = 2 gives pixel −100, that is 100 pixels
            // above the bottom edge.
            return -(y - _minY) * _koeffY;
        }

        /// <summary>
        /// Пиксель по X точки (радиус, угол); угол в радианах при isRadian, иначе в градусах
        /// </summary>
        public double getXPolar(double r, double phi, bool isRadian)
        {
            // With isRadian false the angle is converted from degrees, so 90 gives cos = 0 and the
            // point lies on the vertical axis through zero.
            return getX(r * Math.Cos(isRadian ? phi : phi * Math.PI / 180));
        }

        public double getXPolar(double r, double phi)
        {
            return getXPolar(r, phi, !isGradus);
        }

        public double getYPolar(double r, double phi, bool isRadian)
        {
            return getY(r * Math.Sin(isRadian ? phi : phi * Math.PI / 180));
        }

        public double getYPolar(double r, double phi)
        {
            return getYPolar(r, phi, !isGradus);
        }

        /// <summary>
        /// Точка графика по пикселю холста
        /// </summary>
        public PointEx getPointDecart(double x, double y)
        {
            // Reverses getX and getY: with the factors above, pixel (100, −100) gives point (2,
            // 2).
            return new PointEx(x / _koeffX + _minX, -y / _koeffY + _minY);
        }

        /// <summary>
        /// Точка графика по пикселю холста в полярных координатах: X - радиус, Y - угол
        /// (в градусах при isGradus, иначе в радианах)
        /// </summary>
        public PointEx getPointPolar(double x, double y)
        {
            PointEx p = getPointDecart(x, y);
            System.Numerics.Complex c = new System.Numerics.Complex(p.X, p.Y);
            // Complex.Phase lies in (−π, π], so the angle comes back in (−180, 180] degrees when
            // isGradus is set.
            return new PointEx(c.Magnitude, isGradus ? c.Phase * 180 / Math.PI : c.Phase);
        }
        #endregion

        #region Масштаб
        /// <summary>
        /// Размер видимой области графика, пересчёт размеров холста и коэффициентов
        /// </summary>
        public void setProperties(double width, double height)
        {
            // The canvases are attached first, then the factors are computed; the grid is not
            // rebuilt here.
            _containerWidth = width;
            _containerHeight = height;
            AttachCanvases();
            CalculateKoeff();
        }

        /// <summary>
        /// Границы по данным, масштаб сбрасывается на весь график
        /// </summary>
        public void CalculateZoom(double maxX, double minX, double maxY, double minY)
        {
            // Resets to 100% before the bounds and factors are set.
            _zoom = 1;
            SetBounds(maxX, minX, maxY, minY);
            CalculateKoeff();
            UpdateGrid(false, false);
        }

        /// <summary>
        /// Полярный график: квадрат от -maxPolar до maxPolar по обеим осям
        /// </summary>
        public void CalculatePolarZoom(double maxPolar)
        {
            _zoom = 1;
            // Bounds are symmetric about zero, so the origin sits in the middle of a square range.
            SetBounds(maxPolar, -maxPolar, maxPolar, -maxPolar);
            CalculateKoeff();
            UpdateGrid(false, false);
        }

        private void SetBounds(double maxX, double minX, double maxY, double minY)
        {
            // Пустой или вырожденный диапазон заменяется единичным
            if (double.IsNaN(maxX) || double.IsNaN(minX) || double.IsInfinity(maxX - minX) || maxX - minX <= 0)
            {
                minX = double.IsNaN(minX) || double.IsInfinity(minX) ? 0 : minX;
                maxX = minX + 1;
            }
            if (double.IsNaN(maxY) || double.IsNaN(minY) || double.IsInfinity(maxY - minY) || maxY - minY <= 0)
            {
                minY = double.IsNaN(minY) || double.IsInfinity(minY) ? 0 : minY;
                maxY = minY + 1;
            }
            _minX = minX; _maxX = maxX; _minY = minY; _maxY = maxY;
        }

        /// <summary>
        /// Границы из Items (их могли поменять в настройках)
        /// </summary>
        private void ReadBounds()
        {
            // Called by UpdateGrid, so the Items bounds replace any bounds set just before through
            // CalculateZoom or CalculatePolarZoom.
            ChartBaseInterface items = _parent == null ? null : _parent.Items;
            if (items == null)
                return;
            if (items.isPolar)
                SetBounds(items.MaxPolar, -items.MaxPolar, items.MaxPolar, -items.MaxPolar);
            else
                SetBounds(items.MaxX, items.MinX, items.MaxY, items.MinY);
        }

        private bool SaveProportional
        {
            get
            {
                Charts charts = _parent == null ? null : _parent.Items as Charts;
                // Polar charts, and Charts with SaveProportioanal set, get equal scales on both
                // axes.
                return charts != null && (charts.isPolar || charts.SaveProportioanal);
            }
        }

        private void CalculateKoeff()
        {
            // Example: a 500×300 view at zoom 1 with X from 0 to 10 and Y from 0 to 5 gives
            // _koeffX = 50 and _koeffY = 60. With proportional scaling both become 50, so the data
            // fills 250 of the 300 pixels of height.
            _canvasWidth = Math.Max(1, _containerWidth * _zoom);
            _canvasHeight = Math.Max(1, _containerHeight * _zoom);
            _koeffX = _canvasWidth / (_maxX - _minX);
            _koeffY = _canvasHeight / (_maxY - _minY);
            if (SaveProportional)
            {
                // Одинаковый масштаб по осям, лишнее место остаётся справа и сверху
                double k = Math.Min(_koeffX, _koeffY);
                _koeffX = k;
                _koeffY = k;
            }
            // Число знаков подписи: сколько нужно, чтобы шаг сетки различался
            _textHorizontalLength = DigitsForStep(util.getCurrentValueWithMeasurement(_stepAxisX / _koeffX, _maxX));
            _textVerticalLength = DigitsForStep(util.getCurrentValueWithMeasurement(_stepAxisY / _koeffY, _maxY));
        }

        private static int DigitsForStep(double step)
        {
            // Examples: 0.02 gives ceil(1.699) = 2 digits, 0.1 gives 1, and any step of 1 or more,
            // 0, NaN or infinity gives 0. The result is capped at 15.
            step = Math.Abs(step);
            if (step == 0 || double.IsNaN(step) || double.IsInfinity(step) || step >= 1)
                return 0;
            return Math.Min(15, (int)Math.Ceiling(-Math.Log10(step)));
        }

        private void ChangeZoom(double zoom)
        {
            if (_parent.Items == null)
                return;
            // Zoom never falls below 100%; redrawing is left to the parent's RefreshGraph.
            _zoom = Math.Max(1, zoom);
            RaisePropertyChanged("PercentNewValue");
            _parent.RefreshGraph(true, false);
        }
        #endregion

        #region Сетка и оси
        private void AttachCanvases()
        {
            // The four layers are added only once, with the grid's Parent used as the sign that
            // they are attached.
            if (_parent == null || _parent.graphCanvas == null)
                return;
            if (_grid.Parent == null)
            {
                _parent.graphCanvas.Children.Add(_grid);
                _parent.graphCanvas.Children.Add(_series);
                _parent.graphCanvas.Children.Add(_linesVisual);
                _parent.graphCanvas.Children.Add(_circlesVisual);
                _parent.graphCanvasContainer.SetResourceReference(Panel.BackgroundProperty, "GraphBackgroundColor");
            }
        }

        /// <summary>
        /// Перестраивает сетку и подписи осей по текущим границам Items.
        /// refresh_graph - перерисовать серии; raise_content_properties - изменился шаг сетки.
        /// </summary>
        public void UpdateGrid(bool refresh_graph, bool raise_content_properties)
        {
            if (_parent == null || _parent.Items == null || _parent.graphCanvas == null)
                return;
            ReadBounds();
            CalculateKoeff();
            UpdateAxisHeader();

            // Clearing the axis canvases also removes the marker canvases, so they are added back
            // straight after.
            _grid.Children.Clear();
            _parent.horizontalAxisCanvas.Children.Clear();
            _parent.verticalAxisCanvas.Children.Clear();
            _parent.horizontalAxisCanvas.Children.Add(_parent.markers);
            _parent.verticalAxisCanvas.Children.Add(_parent.verticalMarkers);

            ChartBaseInterface items = _parent.Items;
            // A polar chart uses circles and rays unless PolarInDecart asks for the rectangular
            // grid.
            if (items.isPolar && !_polarInDecart)
                DrawPolarGrid();
            else
                DrawDecartGrid();

            // Оси через ноль
            if (_minX <= 0 && _maxX >= 0)
                AddLine(_grid, getX(0), 0, getX(0), -_canvasHeight, "Axis");
            if (_minY <= 0 && _maxY >= 0)
                AddLine(_grid, 0, getY(0), _canvasWidth, getY(0), "Axis");

            if (raise_content_properties)
            {
                RaisePropertyChanged("StepAxisX");
                RaisePropertyChanged("StepAxisY");
            }
            if (refresh_graph)
            {
                // Each DrawingSeries is signalled through its newEvent instead of being drawn
                // here.
                foreach (object o in _series.Children)
                {
                    DrawingSeries ds = o as DrawingSeries;
                    if (ds != null)
                        ds.newEvent.Set();
                }
            }
            // Markers listen to this event to move onto their values after the scale changes.
            if (OnZoomChange != null)
                OnZoomChange(this, EventArgs.Empty);
            _parent.VisualUpdate();
        }

        private void DrawDecartGrid()
        {
            // Вертикальные линии и подписи оси X
            for (double px = 0; px <= _canvasWidth + 0.5; px += _stepAxisX)
            {
                AddLine(_grid, px, 0, px, -_canvasHeight, "Grid");
                // Tick marks are 5 pixels long, and the label sits to their right.
                AddLine(_parent.horizontalAxisCanvas, px, 0, px, 5, "Axis");
                AddText(_parent.horizontalAxisCanvas, FormatValue(getPointDecart(px, 0).X, _maxX, _textHorizontalLength), px + 2, 5);
            }
            // Горизонтальные линии и подписи оси Y (холст оси смещён так же, как холст графика)
            for (double py = 0; py >= -_canvasHeight - 0.5; py -= _stepAxisY)
            {
                AddLine(_grid, 0, py, _canvasWidth, py, "Grid");
                // The 16-pixel lift places each label just above its grid line.
                AddText(_parent.verticalAxisCanvas, FormatValue(getPointDecart(0, py).Y, _maxY, _textVerticalLength), 2, py - 16);
            }
        }

        private void DrawPolarGrid()
        {
            // Polar bounds are symmetric, so the X maximum serves as the polar radius.
            double maxPolar = _maxX;
            // Grid step in chart units; a zero or infinite value would stop the loop from ending,
            // so nothing is drawn then.
            double step = _stepAxisX / _koeffX;
            if (step <= 0 || double.IsInfinity(step))
                return;
            // Circles reach maxPolar·√2 so they also cover the corners of the square. Example:
            // maxPolar 10 and step 2.5 give radii 2.5, 5, …, 15, six circles.
            for (double r = step; r <= maxPolar * Math.Sqrt(2) + step / 2; r += step)
            {
                // Width and height use separate factors; under the proportional scaling polar
                // charts get, they are equal and the ellipse is a circle.
                Ellipse e = new Ellipse { Width = 2 * r * _koeffX, Height = 2 * r * _koeffY };
                e.SetResourceReference(Shape.StrokeProperty, "GridColor");
                e.SetResourceReference(Shape.StrokeThicknessProperty, "GridThickness");
                e.SetResourceReference(Shape.StrokeDashArrayProperty, "GridDashArray");
                // Left and top put the ellipse's bounding box around the origin pixel, the top
                // lying r·_koeffY pixels above it.
                Canvas.SetLeft(e, getX(0) - r * _koeffX);
                Canvas.SetTop(e, getY(0) - r * _koeffY);
                _grid.Children.Add(e);
                AddText(_grid, FormatValue(r, maxPolar, _textHorizontalLength), getX(r) + 2, getY(0));
            }
            // Лучи через 30 градусов
            for (int a = 0; a < 360; a += 30)
            {
                double r = maxPolar * Math.Sqrt(2);
                AddLine(_grid, getXPolar(0, a, false), getYPolar(0, a, false), getXPolar(r, a, false), getYPolar(r, a, false), "Grid");
                AddText(_grid, isGradus ? a + "°" : Math.Round(a * Math.PI / 180, 2).ToString(), getXPolar(maxPolar * 0.95, a, false), getYPolar(maxPolar * 0.95, a, false));
            }
        }

        private static string FormatValue(double value, double max, int digits)
        {
            double v = util.getCurrentValueWithMeasurement(value, max);
            // One extra digit beyond the step's need, capped at 15, the highest Math.Round allows.
            // The format pattern drops trailing zeros.
            return String.Format("{0:#################0.###################}", Math.Round(v, Math.Min(15, digits + 1)));
        }

        private static void AddLine(Canvas canvas, double x1, double y1, double x2, double y2, string kind)
        {
            Line l = new Line { X1 = x1, Y1 = y1, X2 = x2, Y2 = y2 };
            // Resource keys are built from kind: "Grid" uses GridColor, GridThickness and
            // GridDashArray, so changed resources restyle the lines already drawn.
            l.SetResourceReference(Shape.StrokeProperty, kind + "Color");
            l.SetResourceReference(Shape.StrokeThicknessProperty, kind + "Thickness");
            l.SetResourceReference(Shape.StrokeDashArrayProperty, kind + "DashArray");
            canvas.Children.Add(l);
        }

        private static void AddText(Canvas canvas, string text, double x, double y)
        {
            TextBlock tb = new TextBlock { Text = text };
            tb.SetResourceReference(TextBlock.FontSizeProperty, "AxisTextSize");
            tb.SetResourceReference(TextBlock.ForegroundProperty, "AxisColor");
            Canvas.SetLeft(tb, x);
            Canvas.SetTop(tb, y);
            canvas.Children.Add(tb);
        }

        /// <summary>
        /// Названия осей: обозначение и единица измерения с приставкой (к, м, мк...)
        /// </summary>
        public void UpdateAxisHeader()
        {
            ChartBaseInterface items = _parent == null ? null : _parent.Items;
            if (items == null)
                return;
            Charts charts = items as Charts;
            string dx = !String.IsNullOrWhiteSpace(items.DenotationX) ? items.DenotationX : "X";
            string dy = !String.IsNullOrWhiteSpace(items.DenotationY) ? items.DenotationY : "Y";
            string mx = charts != null && charts.MeasureX != null ? charts.MeasureX : "";
            string my = charts != null && charts.MeasureY != null ? charts.MeasureY : "";
            string px = util.getMeasurement(0, items.MaxX).strView;
            string py = util.getMeasurement(0, items.MaxY).strView;
            // The unit part is the prefix from util.getMeasurement plus the measure. For example,
            // no prefix and measure "A" give "X, A", while both empty leave just "X".
            _oxName = (px + mx).Length > 0 ? dx + ", " + px + mx : dx;
            _oyName = (py + my).Length > 0 ? dy + ", " + py + my : dy;
            RaisePropertyChanged("OXName");
            RaisePropertyChanged("OYName");
        }
        #endregion

        #region Серии
        /// <summary>
        /// Добавляет серию графика с настройками listSettings[index]
        /// </summary>
        public void addItems(Chart chart, int index, bool isPolar)
        {
            // An index past the settings list falls back to the parent's settingsPrototype.
            SettingsModel setting = index < listSettings.Count ? listSettings[index] : _parent.settingsPrototype;
            DrawingSeries ds = new DrawingSeries(this, chart, setting, isPolar, isGradus);
            _series.Children.Add(ds);
        }

        public void ClearSeries()
        {
            foreach (object o in _series.Children)
            {
                DrawingSeries ds = o as DrawingSeries;
                if (ds != null)
                    ds.Dispose();
            }
            // Each series is disposed before it is removed from the canvas.
            _series.Children.Clear();
        }

        /// <summary>
        /// Перерисовать одну серию
        /// </summary>
        public void updateItems(int index)
        {
            if (index >= 0 && index < _series.Children.Count)
                ((DrawingSeries)_series.Children[index]).newEvent.Set();
        }

        /// <summary>
        /// Перестроить все серии (rebuild) или перерисовать их
        /// </summary>
        public void updateItems(bool rebuild)
        {
            if (rebuild)
                _parent.ItemsRefresh();
            else
                for (int i = 0; i < _series.Children.Count; i++)
                    updateItems(i);
        }

        public void setCountAllItems(int count)
        {
            _countAllItems = count;
            // The drawn counter is reset before series start reporting.
            Interlocked.Exchange(ref _countDrawItems, 0);
        }

        /// <summary>
        /// Вызывается потоком серии после первой отрисовки; когда нарисованы все - OnDrawingItems
        /// </summary>
        public void setDrawItems()
        {
            // With 3 series, the third call raises OnDrawingItems, and so does every later call,
            // since the test is >=. BeginInvoke moves the call onto the UI thread.
            int drawn = Interlocked.Increment(ref _countDrawItems);
            if (drawn >= _countAllItems && _parent.OnDrawingItems != null)
                _parent.Dispatcher.BeginInvoke(() => _parent.OnDrawingItems(_parent, EventArgs.Empty));
        }
        #endregion

        #region Команды
        public void OnIncreaseExecute(object parameter)
        {
            ChangeZoom(_zoom * ZoomStep);
        }

        public void OnreduceExecute(object parameter)
        {
            ChangeZoom(_zoom / ZoomStep);
        }

        /// <summary>
        /// Весь график в окне: границы по данным, масштаб 100%
        /// </summary>
        public void OnOptimizeExecute(object parameter)
        {
            Charts charts = _parent.Items as Charts;
            if (charts == null)
                return;
            // The bounds are recalculated before zooming, so 100% again fits all data.
            charts.DeepCalculateMaximum();
            if (charts.isPolar)
                CalculatePolarZoom(charts.MaxPolar);
            else
                CalculateZoom(charts.MaxX, charts.MinX, charts.MaxY, charts.MinY);
            RaisePropertyChanged("PercentNewValue");
            _parent.RefreshGraph(true, false);
        }

        public void OnAddInVisualPointExecute(object parameter)
        {
            _parent.chart_add = null;
        }

        public void OnDeleteInVisualPointExecute(object parameter)
        {
            _parent.VisualAllClear();
            _parent.ln_drawing = null;
            _parent.chart_add = null;
        }

        /// <summary>
        /// Диалог настроек цветов, толщин и сетки
        /// </summary>
        public void OnChangeColorExecute(object parameter)
        {
            if (_parent.Items == null)
                return;
            // The five line settings are created once and kept for later dialogs.
            if (listSettingsLines.Count == 0)
            {
                listSettingsLines.Add(new SettingsModel(_parent, "Background", "GraphBackgroundColor", 0, Chart.Dashes.Dash1, SettingsModel.SettingType.Background));
                listSettingsLines.Add(new SettingsModel(_parent, "Grid", "GridColor", 1, Chart.Dashes.Dash1, SettingsModel.SettingType.Grid));
                listSettingsLines.Add(new SettingsModel(_parent, "Axis", "AxisColor", 2, Chart.Dashes.Dash1, SettingsModel.SettingType.Axis));
                listSettingsLines.Add(new SettingsModel(_parent, "Cover", "CoverColor", 3, Chart.Dashes.Dash1, SettingsModel.SettingType.ChartCover));
                listSettingsLines.Add(new SettingsModel(_parent, "Active", "ActiveColor", 4, Chart.Dashes.Dash1, SettingsModel.SettingType.Active));
            }
            dialog = new SettingsDialog(_parent);
            dialog.DataContext = dialog.ViewModel;
            dialog.ShowDialog();
        }

        public void OnAddVerticalMarkerExecute(object parameter)
        {
            if (_parent.Items == null)
                return;
            VerticalMarker m = new VerticalMarker(this);
            VerticalMarkersComponents.Children.Add(m);
            // A new marker spans the visible height, not the zoomed canvas.
            m.SetValue(VerticalMarker.canvasHeightProperty, _containerHeight);
        }

        public void OnAddHorizontalMarkerExecute(object parameter)
        {
            if (_parent.Items == null)
                return;
            HorizontalMarker m = new HorizontalMarker(this);
            HorizontalMarkersComponents.Children.Add(m);
            m.SetValue(HorizontalMarker.canvasWidthProperty, _containerWidth);
        }

        /// <summary>
        /// Commands are created lazily on first read and then reused.
        /// </summary>
        private RelayCommand _optimizeCommand, _increaseCommand, _reduceCommand, _changeColorCommand, _verticalMarkerCommand, _horizontalMarkerCommand, _toolbarCommand, _statusbarCommand;
        public System.Windows.Input.ICommand OptimizeCommand { get { return _optimizeCommand ?? (_optimizeCommand = new RelayCommand(OnOptimizeExecute)); } }
        public System.Windows.Input.ICommand IncreaseCommand { get { return _increaseCommand ?? (_increaseCommand = new RelayCommand(OnIncreaseExecute)); } }
        public System.Windows.Input.ICommand ReduceCommand { get { return _reduceCommand ?? (_reduceCommand = new RelayCommand(OnreduceExecute)); } }
        public System.Windows.Input.ICommand ChangeColorCommand { get { return _changeColorCommand ?? (_changeColorCommand = new RelayCommand(OnChangeColorExecute)); } }
        public System.Windows.Input.ICommand AddVerticalMarkerCommand { get { return _verticalMarkerCommand ?? (_verticalMarkerCommand = new RelayCommand(OnAddVerticalMarkerExecute)); } }
        public System.Windows.Input.ICommand AddHorizontalMarkerCommand { get { return _horizontalMarkerCommand ?? (_horizontalMarkerCommand = new RelayCommand(OnAddHorizontalMarkerExecute)); } }
        /// <summary>
        /// These two commands flip the parent's toolbar and status bar between Visible and
        /// Collapsed.
        /// </summary>
        public System.Windows.Input.ICommand ToolbarShowCommand { get { return _toolbarCommand ?? (_toolbarCommand = new RelayCommand(p => _parent.Toolbar = _parent.Toolbar == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible)); } }
        public System.Windows.Input.ICommand StatusbarShowCommand { get { return _statusbarCommand ?? (_statusbarCommand = new RelayCommand(p => _parent.Statusbar = _parent.Statusbar == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible)); } }
        #endregion

        protected override void Dispose(bool disposing)
        {
            // Series are disposed before base cleanup, whatever the value of disposing.
            ClearSeries();
            base.Dispose(disposing);
        }
    }
}
