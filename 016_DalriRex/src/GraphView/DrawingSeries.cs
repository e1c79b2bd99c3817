/*
 * Renders one chart of a graph view as DrawingVisual children of this element. The constructor
 * copies the chart's points and optional cover area, subscribes to their change events and starts
 * a worker thread. That thread waits on newEvent, clears the visuals on the UI thread, copies both
 * lists under _syncLock, checks the parent's RefreshedChart property and then runs DrawChartGraph
 * on the UI thread. Each shape is one visual built in a fixed order: SetDrawingContext opens it,
 * one Draw call fills it, and AddDrawingVisual appends and closes it. Points pass through the view
 * model's Cartesian or polar converters before drawing.
 */
namespace DalriRex.GraphView
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Linq;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using DalriRex.GraphView;

    using Point = System.Windows.Point;

    /// <summary>
    /// Derives from FrameworkElement so that WPF renders the visuals in _objectChildrenList through
    /// VisualChildrenCount and GetVisualChild; Dispose stops the worker thread.
    /// </summary>
    public class DrawingSeries
        : FrameworkElement,
            System.IDisposable
    {
        /// <summary>
        /// Holds one DrawingVisual per drawn shape. A VisualCollection must be changed on the
        /// element's own thread, which is why the worker thread reaches it only through
        /// Dispatcher.Invoke.
        /// </summary>
        public VisualCollection _objectChildrenList;
        private Brush _brush;
        /// <summary>
        /// Context opened by the latest SetDrawingContext on drawingVisual; it stays open until
        /// AddDrawingVisual closes it, so every Draw method must be called between those two.
        /// </summary>
        private DrawingContext _drawingContext;
        private GraphViewModel _viewModel;
        /// <summary>
        /// Wake-up signal for the worker thread. Because it is an AutoResetEvent, several Set calls
        /// made before the thread waits again release it once, so a burst of changes causes one
        /// redraw.
        /// </summary>
        public AutoResetEvent newEvent = new AutoResetEvent(false);
        /// <summary>
        /// Guards PointCollection and CoverArea while the worker thread copies them and while the
        /// cover-area handler replaces them.
        /// </summary>
        public readonly object _syncLock = new object();
        public Thread myThread;
        /// <summary>
        /// Copy of the chart's points taken in the constructor; null when copying failed, and then
        /// the worker thread never draws.
        /// </summary>
        public IList<PointEx> PointCollection;

        /// <summary>
        /// Copy of the chart's cover area, null when the chart has none; replaced under _syncLock
        /// by CoverArea_PropertyCollectionChanged.
        /// </summary>
        private IList<PointEx> CoverArea;
        /// <summary>
        /// Loop flag of the worker thread; Dispose clears it and then sets newEvent so the thread
        /// wakes and returns.
        /// </summary>
        private bool thread_live = true;
        private SettingsModel setting;
        private SettingsModel.Type _coverAreaChartType;
        private Chart.Dashes _coverAreaChartStyle;

        private System.Windows.Media.SolidColorBrush _coverAreaChartColor;

        private System.Windows.Media.SolidColorBrush _coverAreaChartFillBrush;

        private System.Windows.Media.SolidColorBrush _ChartFillBrush;

        private bool _coverAreaIsFill;
        /// <summary>
        /// True until the first completed draw; the view model's setDrawItems is called on that
        /// draw, and the flag then stays false.
        /// </summary>
        private bool DrawedOnce = true;

        /// <summary>
        /// Текущий график.
        /// </summary>
        public Chart chart;

        private bool polarGraph;
        private bool isGradus;
        private DrawingVisual drawingVisual;
        /// <summary>
        /// Set at the start of each DrawChartGraph call and read by DrawChartPolyLine, which
        /// receives no such argument.
        /// </summary>
        private bool isCoverArea;
        private double _maxXItems;
        private bool disposed = false;

        /// <summary>
        /// With a null setting the constructor returns right after creating the visual collection
        /// and storing the chart: no copies, no subscriptions and no worker thread, so nothing is
        /// ever drawn.
        /// </summary>
        public DrawingSeries(GraphViewModel viewModel, Chart chart, SettingsModel setting, bool polarGraph, bool isGradus)
        {
            // Passing this makes the element the parent of every visual added later.
            _objectChildrenList = new System.Windows.Media.VisualCollection(this);
            this.chart = chart;
            if (setting == null)
            {
                return;
            }

            _viewModel = viewModel;
            this.isGradus = isGradus;
            this.polarGraph = polarGraph;

            try
            {
                // The worker thread works on these copies, not on the live chart; any exception
                // while copying leaves both copies null.
                PointCollection = chart.ToList();

                if (chart.CoverArea != null)
                {
                    CoverArea = chart.CoverArea.ToList();
                }
            }
            catch
            {
                PointCollection = null;
                CoverArea = null;
            }

            // Подписка изменения коллекций и их элкментов.
            chart.CollectionChanged += Chart_PropertyCollectionChanged;
            // The cover-area handler is attached only when a cover area exists at construction.
            if (chart.CoverArea != null)
            {
                chart.CoverArea.CollectionChanged += CoverArea_PropertyCollectionChanged;
            }

            this.setting = setting;
            // Writes the chart's type into the shared settings object, which DrawChartPolyLine
            // checks later.
            setting.ChartType = chart.ChartType;

            if (chart.CoverArea != null)
            {
                // Style values of the cover area are cached for drawing;
                // CoverArea_PropertyCollectionChanged refreshes them.
                _coverAreaChartType = chart.CoverArea.ChartType;
                _coverAreaChartStyle = chart.CoverArea.DashStyle;
                _coverAreaChartColor = chart.CoverArea.Color;
                _coverAreaChartFillBrush = chart.CoverArea.FillPolyLine;
            }

            _ChartFillBrush = chart.FillPolyLine;

            // The thread starts before the first Set, and the event keeps the signal, so the first
            // draw happens even if the thread reaches WaitOne later.
            myThread = new Thread(DrawingThread);
            myThread.Start();
            newEvent.Set();
        }

        /// <summary>
        /// Runs while thread_live is true. Each wake-up clears the visuals, copies the lists under
        /// the lock and draws on the UI thread only when the parent's RefreshedChart property is
        /// true; otherwise the visuals stay cleared until the next signal.
        /// </summary>
        private void DrawingThread()
        {
            while (thread_live)
            {
                newEvent.WaitOne();
                // Dispose sets the event after clearing thread_live, so this check lets the thread
                // leave without drawing.
                if (!thread_live)
                {
                    return;
                }

                ReadOnlyCollection<PointEx> pointCollection = null, coverArea = null;
                if (PointCollection != null)
                {
                    // Invoke blocks until the UI thread has cleared the visuals, so the old shapes
                    // are gone before new ones are produced.
                    Dispatcher.Invoke(
                        new Action(ClearDrawingVisual),
                        null);

                    bool gotLock = false;
                    try
                    {
                        // Monitor.Enter with gotLock lets the finally block release the lock only
                        // when it was actually taken.
                        Monitor.Enter(_syncLock, ref gotLock);

                        if (PointCollection != null)
                        {
                            // A ReadOnlyCollection over a fresh list, so later replacement of the
                            // fields does not alter what this pass draws.
                            pointCollection = new ReadOnlyCollection<PointEx>(PointCollection.ToList());
                        }

                        if (CoverArea != null)
                        {
                            coverArea = new ReadOnlyCollection<PointEx>(CoverArea.ToList());
                        }
                    }
                    finally
                    {
                        if (gotLock)
                        {
                            Monitor.Exit(_syncLock);
                        }
                    }

                    // Reads the dependency property through the parent's dispatcher, since this
                    // thread cannot call GetValue on a UI object directly.
                    var refresh = GetAsyncValueEx.GetAsyncValue<bool>(
                        _viewModel._parent,
                        GraphView.RefreshedChartProperty);

                    if (!refresh)
                    {
                        continue;
                    }

                    Dispatcher.Invoke(
                        new Action(
                            delegate
                                {
                                    // Main chart first, then the cover area on top of it; both
                                    // calls receive _ChartFillBrush as the polyline brush.
                                    DrawChartGraph(pointCollection, false, _ChartFillBrush, chart);

                                    if (chart.CoverArea != null)
                                    {
                                        DrawChartGraph(coverArea, true, _ChartFillBrush, chart);
                                    }
                                }),
                        null);

                 if(DrawedOnce)   {
                     _viewModel.setDrawItems ();
                     DrawedOnce = !DrawedOnce;
                 }
                    
                }
            }
        }

        public VisualCollection ObjectChildrenList
        {
            get { return _objectChildrenList; }

            set { _objectChildrenList = value; }
        }

        /// <summary>
        /// WPF calls these two members to walk this element's visual children when rendering.
        /// </summary>
        protected override int VisualChildrenCount
        {
            get { return _objectChildrenList.Count; }
        }

        protected override System.Windows.Media.Visual GetVisualChild(int index)
        {
            return _objectChildrenList[index];
        }

        public void ClearDrawingVisual()
        {
            _objectChildrenList.Clear();
        }

        /// <summary>
        /// Positions follow the order in which AddDrawingVisual appended the shapes.
        /// </summary>
        public void RemoveElement(int pos)
        {
            _objectChildrenList.RemoveAt(pos);
        }

        /// <summary>
        /// Starts a new shape with a fresh DrawingVisual and an open context. The brush is stored
        /// only as the fill for DrawEllipse, and thickness is not used; a null brush makes later
        /// ellipses outline-only.
        /// </summary>
        public void SetDrawingContext(Brush brush, double thickness)
        {
            drawingVisual = new System.Windows.Media.DrawingVisual();
            _drawingContext = drawingVisual.RenderOpen();
            _brush = brush;
        }

        public void DrawEllipse(PointEx point, double radiusX, double radiusY, System.Windows.Media.Pen pen)
        {
            _drawingContext.DrawEllipse(_brush, pen, point, radiusX, radiusY);
        }

        /// <summary>
        /// Draws the arc with pen and passes brush as its fill; isGradus says whether the two
        /// angles are degrees or radians.
        /// </summary>
        public void DrawArc(
            System.Windows.Media.Pen pen,
            Brush brush,
            System.Windows.Rect rect,
            double startDegrees,
            double sweepDegrees,
            bool isGradus)
        {
            // A new arc geometry is built for each call and drawn into the open context.
            GeometryDrawing drawing = CreateArcDrawing(rect, startDegrees, sweepDegrees, isGradus);
            _drawingContext.DrawGeometry(brush, pen, drawing.Geometry);
        }

        /// <summary>
        /// Places both end points on the ellipse inscribed in rect, measured from its centre with
        /// the half width and half height as radii; the end point uses the angle passed as
        /// sweepDegrees. Example: rect (0, 0, 100, 50) with start 0 gives x1 = 0 + 50 + 50 = 100
        /// and y1 = 0 + 25 + 0 = 25, the midpoint of the right edge.
        /// </summary>
        private static GeometryDrawing CreateArcDrawing(System.Windows.Rect rect, double startDegrees, double sweepDegrees, bool isGradus)
        {
            var startRadians = isGradus ? startDegrees * Math.PI / 180 : startDegrees;
            var sweepRadians = isGradus ? sweepDegrees * Math.PI / 180 : sweepDegrees;

            double rx = rect.Width / 2;
            double ry = rect.Height / 2;

            double x1 = rect.X + rx + Math.Cos(startRadians) * rx;
            double y1 = rect.Y + ry + Math.Sin(startRadians) * ry;

            double x2 = rect.X + rx + Math.Cos(sweepRadians) * rx;
            double y2 = rect.Y + ry + Math.Sin(sweepRadians) * ry;

            var streamGeometry = new System.Windows.Media.StreamGeometry();
            using (StreamGeometryContext context = streamGeometry.Open())
            {
                var swipeDirection = SweepDirection.Clockwise;

                // isFilled and isClosed are false, so the figure is a bare arc with no chord back
                // to the start.
                context.BeginFigure(new Point(x1, y1), false, false);
                // The direction is always clockwise; isLargeArc is set when the clockwise span from
                // start to end exceeds half an ellipse.
                var spanRadians = sweepRadians - startRadians;
                // Wraps the span into [0, 2π). Example: start 350° and end 10° give a span of
                // -340°; Floor(-340/360) = -1 adds 360°, leaving 20°, so the small arc is used.
                spanRadians -= Math.Floor(spanRadians / (2 * Math.PI)) * 2 * Math.PI;
                // Radii are the half sizes of rect with no rotation; the segment is stroked and
                // its join is not smooth.
                context.ArcTo(new Point(x2, y2), new System.Windows.Size(rx, ry), 0, spanRadians > Math.PI, swipeDirection, true, false);
            }

            return new GeometryDrawing { Geometry = streamGeometry };
        }

        public void DrawLine(PointEx point1, PointEx point2, System.Windows.Media.Pen pen)
        {
            _drawingContext.DrawLine(pen, point1, point2);
        }

        /// <summary>
        /// Builds one closed path in screen coordinates, truncating each converted coordinate to an
        /// integer. The start point is the first item; every item, the first included, then adds a
        /// line segment, and a last segment returns to the first, so three points give four
        /// segments, the first of zero length. An empty list yields a figure with the default start
        /// point and no segments. Polar mode converts each point with both of its coordinates.
        /// </summary>
        public static System.Windows.Media.PathGeometry GetPathGeometry(
            ReadOnlyCollection<PointEx> points,
            GraphViewModel _viewModel,
            bool polarGraph)
        {
            System.Windows.Media.PathGeometry pg = new System.Windows.Media.PathGeometry();
            PathFigure pf = new PathFigure();

            if (!polarGraph)
            {
                if (points.Count > 0)
                {
                    pf.StartPoint = new PointEx((int)_viewModel.getX(points[0].X), (int)_viewModel.getY(points[0].Y));
                }

                foreach (PointEx point in points)
                {
                    pf.Segments.Add(new LineSegment(new PointEx((int)_viewModel.getX(point.X), (int)_viewModel.getY(point.Y)), true));
                }

                if (points.Count != 0)
                {
                    pf.Segments.Add(new LineSegment(new PointEx((int)_viewModel.getX(points[0].X), (int)_viewModel.getY(points[0].Y)), true));
                }
            }
            else
            {
                if (points.Count > 0)
                {
                    pf.StartPoint = new PointEx((int)_viewModel.getXPolar(points[0].X, points[0].Y), (int)_viewModel.getYPolar(points[0].X, points[0].Y));
                }

                foreach (PointEx point in points)
                {
                    pf.Segments.Add(new LineSegment(new PointEx((int)_viewModel.getXPolar(point.X, point.Y), (int)_viewModel.getYPolar(point.X, point.Y)), true));
                }

                if (points.Count != 0)
                {
                    pf.Segments.Add(new LineSegment(new PointEx((int)_viewModel.getXPolar(points[0].X, points[0].Y), (int)_viewModel.getYPolar(points[0].X, points[0].Y)), true));
                }
            }

            pg.Figures.Add(pf);

            return pg;
        }

        public void DrawPolyLine(ReadOnlyCollection<PointEx> points, System.Windows.Media.Brush brush, double thickness, IEnumerable<double> dash_array)
        {
            // Strokes the path with a pen in setting.Color. With CounturType 2, the path of the
            // second chart in the parent's Items is cut out of this one and the result is filled
            // with brush, so Items then needs at least two charts; any other type draws the
            // outline only.
            CombinedGeometry combine = null;
            var pen = new System.Windows.Media.Pen(setting.Color, thickness);
            // Offset 0 starts the dash pattern at the first point of the path.
            pen.DashStyle = new DashStyle(dash_array, 0);

            var newPoints = GetPathGeometry(points,_viewModel, polarGraph);


            if (chart.CounturType == 2)
            {
                combine = new CombinedGeometry();
                combine.Geometry1 = newPoints;
                combine.Geometry2 =
                    GetPathGeometry(
                        new ReadOnlyCollection<PointEx>(
                            ((Charts)_viewModel._parent.Items)[1].ToList()), _viewModel, polarGraph);

                combine.GeometryCombineMode = GeometryCombineMode.Exclude;
            }
            else
            {
                brush = null;
            }

            _drawingContext.DrawGeometry(
                brush,
                pen,
                chart.CounturType == 2 ? combine : newPoints);
        }

        /// <summary>
        /// Выводит текст на дисплей.
        /// </summary>
        /// <param name="text">Текст для вывода.</param>
        /// <param name="point">Координата вывода текста.</param>
        /// <param name="brush">Цвет и прозрачность текста.</param>
        public void DrawText(string text, PointEx point, System.Windows.Media.Brush brush)
        {
            // Formats with the current culture, left-to-right flow and Verdana at size 12, using
            // brush as the foreground; point is the top-left corner of the text.
            FormattedText file = new FormattedText(
                text,
                System.Globalization.CultureInfo.CurrentCulture,
                System.Windows.FlowDirection.LeftToRight,
                new Typeface("Verdana"),
                12,
                brush);

            _drawingContext.DrawText(file, point);
        }

        /// <summary>
        /// Appends the visual and then closes the context; what was drawn through the context
        /// becomes its content on Close.
        /// </summary>
        public void AddDrawingVisual()
        {
            _objectChildrenList.Add(drawingVisual);
            _drawingContext.Close();
        }

        public void CloseContext()
        {
        }

        /// <summary>
        /// Draws one list as shapes chosen by chart.ChartType, each shape in its own visual. The
        /// first branch picks thickness and brush: a main chart uses the setting's thickness and
        /// setting.Color, a polyline main chart uses _ChartFillBrush instead, and a cover area uses
        /// thickness 1 with the cover-area fill brush. It changes the visual collection, so it must
        /// run on the UI thread.
        /// </summary>
        public void DrawChartGraph(ReadOnlyCollection<PointEx> list, bool isCoverArea, SolidColorBrush polyline_brush, Chart chart)
        {
            this.isCoverArea = isCoverArea;
            double element_thickness;
            DoubleCollection element_dash_array;

            SolidColorBrush brush;

            // A polyline clears every visual first, since its outline is redrawn whole.
            if (chart.ChartType == SettingsModel.Type.PolyLine && !isCoverArea)
            {
                element_thickness = setting.Thickness;
                element_dash_array = setting.DashArray;
                brush = _ChartFillBrush;
                ClearDrawingVisual();
            }
            else if (!isCoverArea)
            {
                element_thickness = setting.Thickness;
                element_dash_array = setting.DashArray;
                brush = setting.Color;
            }
            else
            {
                element_thickness = 1;
                element_dash_array = setting.DashArray;
                brush = _coverAreaChartFillBrush;
            }


                // Without a fill brush, the brush of setting.Pen is used, which must then be a
                // SolidColorBrush for the cast.
                if (brush == null)
                {
                    brush = (System.Windows.Media.SolidColorBrush)setting.Pen.Brush;
                }

                // A fully transparent brush or a null list draws nothing, not even the highlighted
                // segment.
                if (brush.Opacity == 0 || list == null)
                {
                    return;
                }
                // draw_chart
                if (!polarGraph)
                {
                    // Точки
                    if (chart.ChartType == SettingsModel.Type.SingleDot && setting.ShowItem && !isCoverArea)
                    {
                        // Each finite point becomes a circle whose diameter equals the line
                        // thickness; a point with an infinite coordinate is skipped and leaves a
                        // gap.
                        foreach (PointEx point in list)
                        {
                            if (!double.IsInfinity(point.X) && !double.IsInfinity(point.Y))
                            {
                                SetDrawingContext(brush, 0);
                                DrawEllipse(
                                    new PointEx((int)_viewModel.getX(point.X), (int)_viewModel.getY(point.Y)),
                                    element_thickness / 2,
                                    element_thickness / 2,
                                    setting.Pen);
                                AddDrawingVisual();
                            }
                        }
                    }

                    // Отрезки
                    if (chart.ChartType == SettingsModel.Type.Lines && setting.ShowItem && !isCoverArea)
                    {
                        // Consecutive points are joined, and a segment is dropped when either end
                        // has an infinite coordinate, so n points give at most n - 1 lines.
                        for (int i = 1; i < list.Count; i++)
                        {
                            if (!double.IsInfinity(list[i - 1].X) && !double.IsInfinity(list[i - 1].Y)
                                                                  && !double.IsInfinity(list[i].X) && !double.IsInfinity(list[i].Y))
                            {
                                SetDrawingContext(brush, 0);
                                DrawLine(
                                    new PointEx((int)_viewModel.getX(list[i - 1].X), (int)_viewModel.getY(list[i - 1].Y)),
                                    new PointEx((int)_viewModel.getX(list[i].X), (int)_viewModel.getY(list[i].Y)),
                                    setting.Pen);
                                AddDrawingVisual();
                            }
                        }
                    }

                    // Штриховка
                    if (chart.ChartType == SettingsModel.Type.Dashed && setting.ShowItem && !isCoverArea)
                    {
                    // The parent's resources must hold a SolidColorBrush under the key
                    // ActiveColor.
                    SolidColorBrush brush_active = (SolidColorBrush)_viewModel._parent.Resources[
                        "ActiveColor"];

                    // Points pair up as (0,1), (2,3) and so on, and with an odd count the last
                    // point stays unpaired. Example: four points visit i = 1 and i = 3; since 3
                    // equals Count - 1, the brush becomes ActiveColor for the last pair.
                    for (int i = 1; i < list.Count; i += 2)
                        {
                            
                            if (i == list.Count - 1)
                            {
                                brush = brush_active;
                            }

                            if (!double.IsInfinity(list[i - 1].X) && !double.IsInfinity(list[i - 1].Y)
                                                                  && !double.IsInfinity(list[i].X) && !double.IsInfinity(list[i].Y))
                            {
                                SetDrawingContext(brush, 0);
                                DrawLine(
                                    new PointEx((int)_viewModel.getX(list[i - 1].X), (int)_viewModel.getY(list[i - 1].Y)),
                                    new PointEx((int)_viewModel.getX(list[i].X), (int)_viewModel.getY(list[i].Y)),
                                    setting.Pen);
                                AddDrawingVisual();
                            }
                        }
                    }

                    // Штриховка с линией
                    if (chart.ChartType == SettingsModel.Type.DashedLine && setting.ShowItem && !isCoverArea)
                    {
                        // Every item of the list is taken as a LineEx, and each finite line is
                        // drawn between its own two end points.
                        var clone = brush.Clone();

                        foreach (LineEx line in list)
                        {
                            if (!double.IsInfinity(line.X1) && !double.IsInfinity(line.X2) && !double.IsInfinity(line.Y1) && !double.IsInfinity(line.Y2))
                            {
                                SetDrawingContext(clone, 0);
                                DrawLine(
                                    new PointEx((int)_viewModel.getX(line.X1), (int)_viewModel.getY(line.Y1)),
                                    new PointEx((int)_viewModel.getX(line.X2), (int)_viewModel.getY(line.Y2)),
                                    setting.Pen);
                                AddDrawingVisual();
                            }
                        }
                    }

                    // ломаная линия
                    if (chart.ChartType == SettingsModel.Type.PolyLine || isCoverArea)
                    {
                        // Cover areas also take this path, so their outline follows the polyline
                        // rules.
                        DrawChartPolyLine(list, polyline_brush);
                    }

                    // Дуга
                    if (chart.ChartType == SettingsModel.Type.Arc || isCoverArea)
                    {
                        // Every item here is cast to CircleEx, cover-area items included. The
                        // bounding rect runs from (X - Radius, Y - Radius) to (X + Radius, Y +
                        // Radius) after conversion to screen coordinates.
                        foreach (PointEx point in list)
                        {
                            if (!double.IsInfinity(point.X) && !double.IsInfinity(point.Y))
                            {
                                var circle = (CircleEx)point;
                                SetDrawingContext(brush, 0);
                                DrawArc(
                                    setting.Pen,
                                    brush,
                                    new System.Windows.Rect(
                                        new Point((int)_viewModel.getX(circle.X - circle.Radius), (int)_viewModel.getY(circle.Y - circle.Radius)),
                                        new Point((int)_viewModel.getX(circle.X + circle.Radius), (int)_viewModel.getY(circle.Y + circle.Radius))),
                                    circle.StartAngle,
                                    circle.EndAngle,
                                    isGradus);
                                AddDrawingVisual();
                            }
                        }
                    }

                    // Двойные точки разрыва.
                    if (chart.ChartType == SettingsModel.Type.DashedLine)
                    {
                        // Crossing markers: each segment of every chart in Items with CounturType
                        // 1 or 2 is tested against each line of this list in unrounded screen
                        // coordinates, so a chart of m points and a list of k lines make (m - 1) *
                        // k tests. Each point Crossing returns gets a circle of radius 4, filled
                        // only for the list's last line; this block does not check ShowItem.
                        var all_charts = (Charts)_viewModel._parent.Items;
                        foreach (Chart chart_element in all_charts)
                        {
                            if ((chart_element.CounturType == 2 || chart_element.CounturType == 1))
                            {
                                for (int i = 1; i < chart_element.Count; i++)
                                {

                                    var X1 = _viewModel.getX(chart_element[i - 1].X);
                                    var Y1 = _viewModel.getY(chart_element[i - 1].Y);
                                    var X2 = _viewModel.getX(chart_element[i].X);
                                    var Y2 = _viewModel.getY(chart_element[i].Y);

                                    if (list.Count > 0)
                                    {
                                        var last_item = (LineEx)list.Last<PointEx>();

                                        foreach (LineEx line in list)
                                        {
                                            PointEx point = GraphView.Crossing(
                                                new PointEx(X1, Y1),
                                                new PointEx(X2, Y2),
                                                new PointEx(_viewModel.getX(line.X1), _viewModel.getY(line.Y1)),
                                                new PointEx(_viewModel.getX(line.X2), _viewModel.getY(line.Y2)));

                                            if (point != null)
                                            {
                                                SetDrawingContext(last_item == line ? brush : null, 0);
                                                DrawEllipse(new PointEx(point.X, point.Y), 4, 4, setting.Pen);
                                                AddDrawingVisual();
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {

                    // Точки
                    if (chart.ChartType == SettingsModel.Type.SingleDot && setting.ShowItem && !isCoverArea)
                    {
                        // Polar branch: the same shapes as above, converted with getXPolar and
                        // getYPolar, whose third argument is the negation of isGradus; Dashed and
                        // DashedLine are not drawn in this mode.
                        foreach (PointEx point in list)
                        {
                            if (!double.IsInfinity(point.X) && !double.IsInfinity(point.Y))
                            {
                                SetDrawingContext(brush, 0);
                                DrawEllipse(
                                    new PointEx((int)_viewModel.getXPolar(point.X, point.Y, !isGradus), (int)_viewModel.getYPolar(point.X, point.Y, !isGradus)),
                                    element_thickness / 2,
                                    element_thickness / 2,
                                    setting.Pen);
                                AddDrawingVisual();
                            }
                        }
                    }

                    // Отрезки
                    if (chart.ChartType == SettingsModel.Type.Lines && setting.ShowItem && !isCoverArea)
                    {
                        for (int i = 1; i < list.Count; i++)
                        {
                            if (!double.IsInfinity(list[i - 1].X) && !double.IsInfinity(list[i - 1].Y)
                                                                  && !double.IsInfinity(list[i].X) && !double.IsInfinity(list[i].Y))
                            {
                                SetDrawingContext(brush, 0);
                                DrawLine(
                                    new PointEx(
                                        (int)_viewModel.getXPolar(list[i - 1].X, list[i - 1].Y, !isGradus),
                                        (int)_viewModel.getYPolar(list[i - 1].X, list[i - 1].Y, !isGradus)),
                                    new PointEx(
                                        (int)_viewModel.getXPolar(list[i].X, list[i].Y, !isGradus),
                                        (int)_viewModel.getYPolar(list[i].X, list[i].Y, !isGradus)),
                                    setting.Pen);
                                AddDrawingVisual();
                            }
                        }
                    }

                    // ломаная линия
                    if (chart.ChartType == SettingsModel.Type.PolyLine || isCoverArea)
                    {
                        // In polar mode the polyline receives setting.Color instead of
                        // polyline_brush.
                        DrawChartPolyLine(list, setting.Color);
                    }

                    // Дуга
                    if (chart.ChartType == SettingsModel.Type.Arc || isCoverArea)
                    {
                        foreach (PointEx point in list)
                        {
                            if (!double.IsInfinity(point.X) && !double.IsInfinity(point.Y))
                            {
                                var circle = (CircleEx)point;
                                SetDrawingContext(brush, 0);
                                // The rect corners are the polar conversions of (X - Radius, Y -
                                // Radius) and (X + Radius, Y + Radius), each pair taken before
                                // conversion.
                                DrawArc(
                                    setting.Pen,
                                    brush,
                                    new System.Windows.Rect(
                                        new PointEx(
                                            (int)_viewModel.getXPolar(circle.X - circle.Radius, circle.Y - circle.Radius, !isGradus),
                                            (int)_viewModel.getYPolar(circle.X - circle.Radius, circle.Y - circle.Radius, !isGradus)),
                                        new PointEx(
                                            (int)_viewModel.getXPolar(circle.X + circle.Radius, circle.Y + circle.Radius, !isGradus),
                                            (int)_viewModel.getYPolar(circle.X + circle.Radius, circle.Y + circle.Radius, !isGradus))),
                                    circle.StartAngle,
                                    circle.EndAngle,
                                    isGradus);
                                AddDrawingVisual();
                            }
                        }
                    }
                }

                // смешанный график похож на пунктир
                if (chart.ChartType == SettingsModel.Type.Mixed || isCoverArea)
                {
                    // если это групповой график
                    if (chart is GroupFigures)
                    {
                        // A group chart draws each member chart recursively as a non-cover chart
                        // with that member's own type, this series's setting and the same polyline
                        // brush; the recursion sets the isCoverArea field back to false.
                        foreach (Chart element_figure in (IList<Chart>)chart)
                        {
                            DrawChartGraph(
                                new ReadOnlyCollection<PointEx>(element_figure.ToList()),
                                false,
                                polyline_brush,
                                element_figure);
                        }
                    }
                    else
                    {
                        // A plain mixed list is dispatched per item by exact runtime type, so a
                        // subclass of PointEx, LineEx or CircleEx other than these three matches
                        // no branch. All three use Cartesian conversion, even in polar mode, and
                        // point and crossing markers are filled only for the list's last item.
                        var lines_brush = brush.Clone();
                        PointEx lastItem = null;

                        if (list.Count > 0)
                        {
                            lastItem = list.Last<PointEx>();
                        }

                        foreach (PointEx point in list)
                        {
                            if (point.GetType() == typeof(PointEx))
                            {
                                if (double.IsInfinity(point.X) || double.IsInfinity(point.Y))
                                {
                                    continue;
                                }

                                SetDrawingContext(
                                    lastItem == point ? brush : null,
                                    0);
                                DrawEllipse(
                                    new PointEx((int)_viewModel.getX(point.X), (int)_viewModel.getY(point.Y)),
                                    4,
                                    4,
                                    setting.Pen);
                                AddDrawingVisual();
                            }

                            if (point.GetType() == typeof(LineEx))
                            {
                                // Draws the line, then marks where it crosses the segments of the
                                // contour charts, as the DashedLine branch does.
                                var curLine = (LineEx)point;

                                if (double.IsInfinity(curLine.X1) ||
                                    double.IsInfinity(curLine.X2) ||
                                    double.IsInfinity(curLine.Y1) ||
                                    double.IsInfinity(curLine.Y2))
                                {
                                    continue;
                                }

                                SetDrawingContext(lines_brush, 0);
                                DrawLine(
                                    new PointEx((int)_viewModel.getX(curLine.X1), (int)_viewModel.getY(curLine.Y1)),
                                    new PointEx((int)_viewModel.getX(curLine.X2), (int)_viewModel.getY(curLine.Y2)),
                                    setting.Pen);
                                AddDrawingVisual();

                                var all_charts = (Charts)_viewModel._parent.Items;
                                foreach (Chart chart_element in all_charts)
                                {
                                    if ((chart_element.CounturType == 2 || chart_element.CounturType == 1))
                                    {
                                        for (int i = 1; i < chart_element.Count; i++)
                                        {

                                            var X1 = _viewModel.getX(chart_element[i - 1].X);
                                            var Y1 = _viewModel.getY(chart_element[i - 1].Y);
                                            var X2 = _viewModel.getX(chart_element[i].X);
                                            var Y2 = _viewModel.getY(chart_element[i].Y);

                                            PointEx pointCrossing = GraphView.Crossing(
                                                new PointEx(X1, Y1),
                                                new PointEx(X2, Y2),
                                                new PointEx(_viewModel.getX(curLine.X1), _viewModel.getY(curLine.Y1)),
                                                new PointEx(_viewModel.getX(curLine.X2), _viewModel.getY(curLine.Y2)));

                                            if (pointCrossing != null)
                                            {
                                                SetDrawingContext(lastItem == point ? brush : null, 0);
                                                DrawEllipse(new PointEx(pointCrossing.X, pointCrossing.Y), 4, 4, setting.Pen);
                                                AddDrawingVisual();
                                            }
                                        }
                                    }
                                }
                            }

                            // A circle item is drawn as an arc inside its converted bounding rect.
                            if (point.GetType() == typeof(CircleEx)
                                && !double.IsInfinity(point.X) && !double.IsInfinity(point.Y))
                            {
                                SetDrawingContext(brush, 0);
                                DrawArc(
                                    setting.Pen,
                                    brush,
                                    new System.Windows.Rect(
                                        new Point((int)_viewModel.getX(point.X - ((CircleEx)point).Radius), (int)_viewModel.getY(point.Y - ((CircleEx)point).Radius)),
                                        new Point((int)_viewModel.getX(point.X + ((CircleEx)point).Radius), (int)_viewModel.getY(point.Y + ((CircleEx)point).Radius))),
                                    ((CircleEx)point).StartAngle,
                                    ((CircleEx)point).EndAngle,
                                    isGradus);
                                AddDrawingVisual();
                            }
                        }
                    }
                }


                // если выбран сегмент, то выделяем его
                if (!isCoverArea && chart.Active_point != -1 && chart.Active_point < list.Count - 1)
                {
                    // Active_point -1 means no selection, and it must be below Count - 1 so that
                    // the next point exists. Example: with five points, Active_point 3 highlights
                    // the segment from point 3 to point 4, while 4 is ignored. The highlight uses
                    // ActiveColor with a pen two units thicker than the setting.
                    brush = (SolidColorBrush)_viewModel._parent.Resources["ActiveColor"];
                    SetDrawingContext(brush, 0);
                    System.Windows.Media.Pen pen_focus = new System.Windows.Media.Pen(brush, setting.Thickness + 2);
                    DrawLine(
                        new PointEx(
                            (int)_viewModel.getX(list[chart.Active_point].X),
                            (int)_viewModel.getY(list[chart.Active_point].Y)),
                        new PointEx(
                            (int)_viewModel.getX(list[chart.Active_point + 1].X),
                            (int)_viewModel.getY(list[chart.Active_point + 1].Y)),
                        pen_focus);
                    AddDrawingVisual();
                }
        }

        /// <summary>
        /// Clears every visual, except for a cover area, then draws the whole closed outline as a single visual. A fill is
        /// passed only when CounturType is not -1, and DrawPolyLine keeps it only for 2.
        /// </summary>
        public void DrawChartPolyLine(ReadOnlyCollection<PointEx> list, SolidColorBrush brush)
        {
            // Reads the isCoverArea field, not a parameter, so it depends on the last
            // DrawChartGraph call that set it.
            if (!isCoverArea)
            {
                ClearDrawingVisual();
            }
            var element_thickness = setting.Thickness;
            var element_dash_array = setting.DashArray;
            // setting.ChartType holds the value copied from the chart in the constructor.
            if (setting.ChartType == SettingsModel.Type.PolyLine || isCoverArea)
            {
                if (setting.ShowItem)
                {
                    SetDrawingContext(brush, 0);
                    DrawPolyLine(
                        list,
                        chart.CounturType != -1 ? setting.FillPolyLine : null,
                        element_thickness,
                        element_dash_array);
                    AddDrawingVisual();
                }
            }
        }

        /// <summary>
        /// Appends one dot for p, sized and coloured like a SingleDot point, without clearing the
        /// existing visuals; it changes the visual collection, so it needs the element's thread.
        /// </summary>
        public void addItems(PointEx p)
        {
            var element_thickness = setting.Thickness;
            var element_dash_array = setting.DashArray;
            var brush = setting.Color;

            SetDrawingContext(brush, 0);
            DrawEllipse(
                new PointEx((int)_viewModel.getX(p.X), (int)_viewModel.getY(p.Y)),
                element_thickness / 2,
                element_thickness / 2,
                setting.Pen);
            AddDrawingVisual();
        }

        /// <summary>
        /// Ignores changes while drawing is disabled on the parent or Items is null; sender must be
        /// a Chart. When its updateChart flag is set, it recomputes maxima across all charts and
        /// refreshes the parent's items synchronously on the UI thread. It does not signal the
        /// worker thread.
        /// </summary>
        public void Chart_PropertyCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (!_viewModel._parent.EnableDrawChart)
            {
                return;
            }

            var all_charts = (Charts)_viewModel._parent.Items;

            if (all_charts == null)
            {
                return;
            }

            if (((Chart)sender).updateChart)
            {
                all_charts.DeepCalculateMaximum();
                Dispatcher.Invoke(
                    new Action(
                        delegate
                            {
                                _viewModel._parent.ItemsRefresh();
                            }),
                    null);
            }
        }

        /// <summary>
        /// Replaces the cover-area copy and its style fields under _syncLock, so the worker thread
        /// never copies a half-updated state, and signals a redraw after the lock is released.
        /// _ChartFillBrush is refreshed even when the chart no longer has a cover area.
        /// </summary>
        public void CoverArea_PropertyCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var gotLock = false;
            try
            {
                Monitor.Enter(_syncLock, ref gotLock);

                if (chart.CoverArea != null)
                {
                    CoverArea = chart.CoverArea.ToList();
                    _coverAreaChartType = chart.CoverArea.ChartType;
                    _coverAreaChartStyle = chart.CoverArea.DashStyle;
                    _coverAreaChartColor = chart.CoverArea.Color;
                    _coverAreaChartFillBrush = chart.CoverArea.FillPolyLine;
                }

                _ChartFillBrush = chart.FillPolyLine;
            }
            finally
            {
                if (gotLock)
                {
                    Monitor.Exit(_syncLock);
                }
            }

            newEvent.Set();
        }

        #region IDisposable Members
        /// <summary>
        /// SuppressFinalize keeps the finalizer from repeating the shutdown after an explicit
        /// Dispose.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }


        /// <summary>
        /// Stopping the thread and detaching the chart handler come before the disposed check, so
        /// they run on every call.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            thread_live = false;
            newEvent.Set();
            chart.CollectionChanged -= Chart_PropertyCollectionChanged;

            if (disposed)
            {
                return;
            }

            disposed = true;
        }

        #endregion
        /// <summary>
        /// Calls Dispose(false), which also stops the worker thread.
        /// </summary>
        ~DrawingSeries()
        {
            Dispose(false);
        }
    }
}
