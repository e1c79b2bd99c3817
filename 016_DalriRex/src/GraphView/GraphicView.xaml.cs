/*
 * Hosts a WPF chart view that draws a Charts collection through a GraphViewModel, with scrollbars,
 * a toolbar and status bar, zoom, a live mouse-coordinate readout, and JPEG, bitmap and print
 * export. Dependency-property callbacks, the Loaded handler, the visibility handler and
 * collection-change notices on Items lead into ItemsRefresh or RefreshGraph. These recompute
 * bounds and zoom, position the canvas from the scrollbar values and rebuild the view model's
 * series and settings lists. Many getters return fixed defaults until the control is both visible
 * and loaded, so most work is deferred until Loaded sets _IsLoaded_Mine. In visualization mode,
 * left clicks place a line marker, with its crossings against contour charts, or a dot marker, and
 * hand the result to LineAddedCommand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.IO;
using System.ComponentModel;
using DranoVan.DockingControl;
using System.Windows.Threading;
using System.Collections.Specialized;
using System.Windows.Media.Animation;

namespace DalriRex.GraphView
{
    /// <summary>
    /// Логика взаимодействия для GraphicView.xaml
    /// </summary>
    public partial class GraphView :DockingControl
    {
        /// <summary>
        /// Read-only access to the view model built in the constructor; the view model is given
        /// this control, and Dispose disposes it.
        /// </summary>
        public GraphViewModel ViewModel
        {
            get { return _viewModel; }
        }

        /// <summary>
        /// Created once in the constructor and used by nearly every method below, so it is non-null
        /// for the control's lifetime.
        /// </summary>
        private GraphViewModel _viewModel = null;
        private GraphViewSettings _vectorSettings = null;
        /// <summary>
        /// Shared SettingsModel passed as the prototype to every per-chart SettingsModel. It is
        /// also put as the first listSettings entry when Showdefaultgraph is on and Items is not
        /// charts_def, which shifts the chart entries up by one.
        /// </summary>
        public SettingsModel settingsPrototype;
        /// <summary>
        /// Fallback collection that Items returns when nothing is bound. The constructor fills it
        /// with one transparent chart from (0,0) to (10,10) and fixes its bounds to 0..10, so the
        /// axes get a nonzero range without any visible curve.
        /// </summary>
        private Charts charts_def = new Charts() { isPolar = false, SaveProportioanal = true };
        /// <summary>
        /// Plain copies of the KoeffX/KoeffY dependency properties. setKoeff writes them directly
        /// without touching the properties or redrawing, so the two can hold different values.
        /// </summary>
        public double koeffX = 1;
        public double koeffY = 1;
        private List<bool> updateElements = new List<bool>();
        /// <summary>
        /// Running settings index used by the collection-change handler; ItemsRefresh and the
        /// visibility handler use their own local counters instead.
        /// </summary>
        private int count;
        public EventHandler OnDrawingItems;

            /// <summary>
            /// Builds charts_def and the view model first and sets the localization path. Resources
            /// are read only after InitializeComponent has loaded the XAML, and the Loaded hook is
            /// attached before the control can load.
            /// </summary>
            public GraphView()
        {

            // Transparent brush keeps the placeholder curve invisible while it still gives the
            // grid a range.
            Chart chart = new Chart {Color = Brushes.Transparent };
            chart.Add(new PointEx(10, 10));
            chart.Add(new PointEx(0, 0));
            charts_def.Add(chart);
            charts_def.MaxX = 10;
            charts_def.MaxY = 10;
            charts_def.MinX = 0;
            charts_def.MinY = 0;
            
            if (_viewModel == null)
                _viewModel = new GraphViewModel(this);

            BaseLocalizationURIPath = @"/DalriRex;component/GraphicView/Resources";

            this.InitializeComponent();
            
            // The cast yields null if the resource key is absent, and that null then becomes the
            // prototype's name.
            string ls = (string)this.Resources["textDefaultSettings"];

            this.Loaded += VectorView_Loaded;

            // The prototype has no points (null) and uses the localized default-settings text as
            // its name.
            settingsPrototype = new SettingsModel(null, this, ls, "", 0, Chart.Dashes.Dash1);
            // When the dispatcher shuts down, every child of the view model's Series is disposed;
            // each child is cast to DrawingSeries.
            this.Dispatcher.ShutdownFinished += delegate(object d, EventArgs e)  { foreach (DrawingSeries i in _viewModel.Series.Children) i.Dispose();  };
        }

        /// <summary>
        /// Полчить/Установить список кривых
        /// </summary>
        [Description("Данные")]
        [Category("Attributes")]
        public static readonly DependencyProperty ItemsProperty = DependencyProperty.Register("Items", typeof(Charts), typeof(GraphView), new FrameworkPropertyMetadata(null, OnItemsPropertyChange));

        /// <summary>
        /// Returns null while the control is hidden or before Loaded, even if a value is bound, so
        /// every caller below checks for null. Otherwise it returns the bound Charts or charts_def.
        /// </summary>
        public ChartBaseInterface Items
        {
            get
            {
                Charts ret = null;

                if (!IsVisible)
                    return null;


                if (!IsLoaded_Mine)
                    return null;

                // The stored value is cast to Charts, so anything assigned to Items is expected to
                // be a Charts instance.
                ret = (Charts)GetValue(ItemsProperty);
                if (ret == null)
                    return charts_def;
                else
                    return ret;

            }
            // Only assignments through this wrapper call updateItems; WPF bindings and styles
            // write the value with SetValue directly and reach only OnItemsPropertyChange.
            set
            {
                SetValue(ItemsProperty, value);
                if (_viewModel != null)
                    _viewModel.updateItems(true);
            }
        }
        /// <summary>
        /// Рассчитывать автоматически
        /// MaximumCalculation 
        /// </summary>
        [Category("Attributes")]
        [Description("Рассчитывать автоматически максимум")]
        public static readonly DependencyProperty MaximumCalculationProperty = DependencyProperty.Register("MaximumCalculation", typeof(bool), typeof(GraphView), new FrameworkPropertyMetadata(true, OnMaximumCalculationPropertyChange));
        /// <summary>
        /// Defaults to true. The getter also reports true while hidden or unloaded, so code running
        /// in that state treats bounds as automatic.
        /// </summary>
        public bool MaximumCalculation
        {
            get
            {
                bool ret = false;
                if (!IsVisible)
                    return true;

                if (!IsLoaded_Mine)
                    return true;

                ret = (bool)GetValue(MaximumCalculationProperty);
                return ret;
            }
            set
            {
                SetValue(MaximumCalculationProperty, value);
            }
        }

        /// <summary>
        /// When switched on, resets the collection's bounds and recomputes them from the data, then
        /// synchronously asks the view model to redraw the grid on the UI thread once the control
        /// is loaded. Switching off leaves the current bounds as they are.
        /// </summary>
        private static void OnMaximumCalculationPropertyChange(DependencyObject d, DependencyPropertyChangedEventArgs e) 
        {
            GraphView _view1 = d as GraphView;
            if (_view1 == null)
                return;
            if (!_view1.IsVisible)
                return;
            
            Charts charts=(Charts)_view1.Items;
            if ((bool)e.NewValue)
            {
                // Bounds are inverted (min at double.MaxValue, max at double.MinValue, the most
                // negative double) before DeepCalculateMaximum recomputes them from the chart
                // data.
                charts.MinX = double.MaxValue;
                charts.MaxX = double.MinValue;
                charts.MinY = double.MaxValue;
                charts.MaxY = double.MinValue;
                charts.DeepCalculateMaximum();
            }
            if (!_view1.IsVisible)
                return;

            if (!_view1.IsLoaded_Mine)
                return;
            _view1.Dispatcher.Invoke(() => { _view1.ViewModel.UpdateGrid(true, true); });
        }

        /// <summary>
        /// Subscribes to the new collection's update notice and copies its EnableUpdateCharts flag.
        /// A null value subscribes nothing.
        /// </summary>
        private static void OnItemsPropertyChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            GraphView _view1 = d as GraphView;
            if (_view1 == null)
                return;

            // The EnableDrawChart getter returns true while hidden or unloaded, so this check
            // rejects the new collection only on a loaded, visible control whose drawing is
            // switched off. In that case it is not subscribed at all.
            if (!_view1.EnableDrawChart)
                return;

            Charts charts = (Charts)e.NewValue;
            if (charts != null)
            {
                // Lets the collection later switch drawing on or off through
                // charts_OnUpdateCharts.
                charts.OnUpdateCharts += _view1.charts_OnUpdateCharts;
                // Copying the flag goes through the EnableDrawChart setter, which may already run
                // ItemsRefresh before the explicit call below.
                _view1.EnableDrawChart = charts.EnableUpdateCharts;
            }
            if (!_view1.IsVisible)
                return;

            if (!_view1.IsLoaded_Mine)
                return;
            _view1.ItemsRefresh();
        }
        /// <summary>
        /// Callback from the Charts collection; it forwards the flag to EnableDrawChart, whose
        /// setter redraws.
        /// </summary>
        public void charts_OnUpdateCharts(bool refresh)
        {
            this.EnableDrawChart = refresh;
        }

        /// <summary>
        /// Обновлять график
        /// </summary>
        [Description("Обновить график.")]
        [Category("Attributes")]
        public static readonly DependencyProperty RefreshedChartProperty = DependencyProperty.Register("EnableDrawChart", typeof(bool), typeof(GraphView), new FrameworkPropertyMetadata(true, OnRefreshedChartPropertyChange));

        /// <summary>
        /// Registered as "EnableDrawChart" under the field RefreshedChartProperty. The getter
        /// reports true while hidden or unloaded. The setter does nothing in that state; otherwise
        /// it stores the value and runs ItemsRefresh. Setting true after false therefore also
        /// triggers the change callback's refresh, giving two refreshes.
        /// </summary>
        public bool EnableDrawChart
        {
            get
            {
                if (!IsVisible)
                    return true;

                if (!IsLoaded_Mine)
                    return true;

                bool ret = false;
                ret = (bool)GetValue(RefreshedChartProperty);
                return ret;
            }
            set
            {
                if (!IsVisible)
                    return;
                if (!IsLoaded_Mine)
                    return;
                SetValue(RefreshedChartProperty, value);
                ItemsRefresh();
            }
        }
        /// <summary>
        /// WPF calls this only when the value actually changes, and it refreshes only on a change
        /// to true. Switching off stops later collection-change handling without clearing what is
        /// drawn.
        /// </summary>
        private static void OnRefreshedChartPropertyChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            GraphView _view1 = d as GraphView;
            if (_view1 == null)
                return;
            if (e.NewValue != null && (bool)e.NewValue)
            _view1.ItemsRefresh();
        }
        /// <summary>
        /// Rebuilds the whole drawing from Items. It saves scroll positions, updates the grid,
        /// optionally recomputes bounds, recalculates Cartesian or polar zoom, and queues the
        /// series and settings rebuild on the dispatcher. It then re-subscribes to collection
        /// changes and restores the scroll positions. It does nothing while Items is null, that is
        /// while hidden or unloaded.
        /// </summary>
        public void ItemsRefresh()
        {
            double hor_val = this.horizontalScroll.Value;
            double ver_val = this.verticalScroll.Value;
            // Local counter that shadows the field; the queued delegate captures this one.
            int count = 0;

            if (Items == null)
            {
                return;
            }

            ViewModel.UpdateGrid(true,false);

            // While visualization is active, bounds and zoom are left as they are, so markers
            // drawn in data coordinates keep their screen positions.
            if (MaximumCalculation && !VisualizationActive)
            {
                Charts charts = (Charts)Items;
                charts.MinX = double.MaxValue;
                charts.MaxX = double.MinValue;
                charts.MinY = double.MaxValue;
                charts.MaxY = double.MinValue;
                ((Charts)Items).DeepCalculateMaximum();
                
            }
            Charts charts2 =(Charts) Items;
            

            if (!VisualizationActive)
            {
                // Polar collections are zoomed from MaxPolar alone; Cartesian ones use all four
                // bounds.
                if (!Items.isPolar)
                    _viewModel.CalculateZoom(charts2.MaxX, charts2.MinX, charts2.MaxY,charts2.MinY);
                else
                    _viewModel.CalculatePolarZoom(charts2.MaxPolar);
            }
            
            // The rebuild runs later on the dispatcher, so Items is read again inside the delegate
            // and may by then differ from charts2.
            Dispatcher.BeginInvoke(delegate ()
            {
                _viewModel.ClearSeries();
               _viewModel.listSettings.Clear();
                // Prototype entry first: with Showdefaultgraph on and real data, listSettings[0]
                // is the prototype and chart entries start at index 1.
                if (this.Showdefaultgraph)
                    if (Items != charts_def)
                        _viewModel.listSettings.Add(settingsPrototype);

                this.horizontalScroll.Value = hor_val;
                this.verticalScroll.Value = ver_val;
                // charts_def (or no Items) gets no series or settings entries; only the axis
                // header is refreshed in the else branch.
                if ((Items != null) && (Items != charts_def))
                {
                    // The index starts at the current list size, 0 or 1, so settings names run
                    // "Chart0", "Chart1", … or "Chart1", "Chart2", ….
                    count = _viewModel.listSettings.Count();
                    #region АЧХ 1-го порядка
                    // With at least three charts and a first chart whose CounturType is not -1,
                    // charts 2, 0 and 1 are added in that order with the cover colour. Afterwards
                    // only charts with CounturType -1 are added. For example, types [1,1,1,-1]
                    // without the prototype give Chart0=charts[2], Chart1=charts[0],
                    // Chart2=charts[1], Chart3=charts[3].
                    if ( charts2.Count >= 3 && ((Charts)Items)[0].CounturType != -1)
                    {
                        SolidColorBrush color = ((SolidColorBrush)this.Resources["CoverColor"]);
                        Chart chart = ((Charts)Items)[2];
                        List<PointEx> points = chart.ToList();
                        if (this.Items != charts_def)
                            _viewModel.listSettings.Add(new SettingsModel(points, this, chart.Name, "Chart" + count, count, settingsPrototype, chart.Color, chart.DashStyle, chart.Thickness, color));
                        _viewModel.addItems(chart, count++, charts2.isPolar);
                        chart = ((Charts)Items)[0];
                        points = chart.ToList();
                        if (this.Items != charts_def)
                            _viewModel.listSettings.Add(new SettingsModel(points, this, chart.Name, "Chart" + count, count, settingsPrototype, chart.Color, chart.DashStyle, chart.Thickness, color));
                        _viewModel.addItems(chart, count++, charts2.isPolar);
                        chart = ((Charts)Items)[1];
                        points = chart.ToList();
                        if (this.Items != charts_def)
                            _viewModel.listSettings.Add(new SettingsModel(points, this, chart.Name, "Chart" + count, count, settingsPrototype, chart.Color, chart.DashStyle, chart.Thickness, color));
                        _viewModel.addItems(chart, count++, charts2.isPolar);
                    }
                    #endregion
                    // Only charts with CounturType -1 are added here; any other chart outside the
                    // first three gets no series.
                    foreach (Chart chart in charts2)
                        {
                            if (chart.CounturType == -1)
                            {
                                List<PointEx> points1 = chart.ToList();
                                if (this.Items != charts_def)
                                    _viewModel.listSettings.Add(new SettingsModel(points1, this, chart.Name, "Chart" + count, count, settingsPrototype, chart.Color, chart.DashStyle, chart.Thickness));
                                _viewModel.addItems(chart, count++, charts2.isPolar);

                            }
                        }
                   
                    // The entry at the collection's Active index gets the ActiveColor resource
                    // brush; Active of -1 or an empty list skips this.
                    SolidColorBrush color_active = ((SolidColorBrush)this.Resources["ActiveColor"]);
                    // после перемещения хвоста маркера вид график пропадает, восстановим активный график

                        if (_viewModel.listSettings.Count > 0 && ((Charts)Items).Active != -1)
                            _viewModel.listSettings[((Charts)Items).Active].Color = color_active;
                }
                else
                {
                    // Without real data, only the axis header is refreshed so the default axes are
                    // labelled.
                    _viewModel.UpdateAxisHeader();
                   
                }
                // Scroll positions are restored again after the rebuild, because the delegate runs
                // after the synchronous restore at the end of the method.
                this.horizontalScroll.Value = hor_val;
                this.verticalScroll.Value = ver_val;
            });
            // Removing before adding keeps exactly one subscription no matter how often
            // ItemsRefresh runs; removing a handler that is not attached has no effect.
            if (Items != null)
                if (Items is INotifyCollectionChanged)
                    ((INotifyCollectionChanged)Items).CollectionChanged -= VirtualAnalogChanels_PropertyCollectionChanged;

            if (Items != null)
                if (Items is INotifyCollectionChanged)
                    ((INotifyCollectionChanged)Items).CollectionChanged += VirtualAnalogChanels_PropertyCollectionChanged;

            // Synchronous restore, because UpdateGrid and the zoom calculation above run before
            // the queued rebuild.
            this.horizontalScroll.Value = hor_val;
            this.verticalScroll.Value = ver_val;
        }

        /// <summary>
        /// Тулбар видимость
        /// </summary>
        [Description("Тулбар")]
        [Category("Attributes")]
        public static readonly DependencyProperty ToolbarProperty = DependencyProperty.Register("Toolbar", typeof(Visibility), typeof(GraphView), new FrameworkPropertyMetadata(Visibility.Visible, OnToolbarPropertyChange));
        [XmlSerializable]
        public Visibility Toolbar
        {
            // The value is read through Dispatcher.Invoke so the getter also works from other
            // threads; the setter is not marshalled and must run on the UI thread.
            get
            {
                Visibility ret = Visibility.Collapsed;
                Dispatcher.Invoke(() =>
                {
                    ret = (Visibility)GetValue(ToolbarProperty);
                });
                return ret;
            }
            set
            {
                SetValue(ToolbarProperty, value);
            }
        }

        /// <summary>
        /// Collapsing the toolbar also sets grid row 0 to zero height so no empty band remains; any
        /// other visibility restores a fixed 45-pixel row, and Hidden keeps that space.
        /// </summary>
        private static void OnToolbarPropertyChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            GraphView _view1 = d as GraphView;
            if (_view1 == null)
                return;
            _view1.toolbar.Visibility = (Visibility)e.NewValue;
            if ((Visibility)e.NewValue == Visibility.Collapsed)
            {
                _view1.baseGrid.RowDefinitions[0].Height = new GridLength(0);
            }
            else
            {
                _view1.baseGrid.RowDefinitions[0].Height = new GridLength(45);
            }
        }

        /// <summary>
        /// Статусбар видимость
        /// </summary>
        [Category("Attributes")]
        [Description("Статусбар")]
        public static readonly DependencyProperty StatusbarProperty = DependencyProperty.Register("Statusbar", typeof(Visibility), typeof(GraphView), new FrameworkPropertyMetadata(Visibility.Visible, OnStatusbarPropertyChange));

        [XmlSerializable]
        public Visibility Statusbar
        {
            get
            {
                Visibility ret = Visibility.Collapsed;
                // Read through the dispatcher like Toolbar so other threads can query it.
                Dispatcher.Invoke(() => { ret = (Visibility)GetValue(StatusbarProperty); });
                return ret;
            }
            set
            {               
                SetValue(StatusbarProperty, value);
            }

        }
        /// <summary>
        /// Same pattern as the toolbar, for grid row 2, which is 25 pixels when shown.
        /// </summary>
        private static void OnStatusbarPropertyChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            GraphView _view1 = d as GraphView;
            if (_view1 == null)
                return;

            _view1.sbar.Visibility = (Visibility)e.NewValue;
            if ((Visibility)e.NewValue == Visibility.Collapsed)
            {
                _view1.baseGrid.RowDefinitions[2].Height = new GridLength(0);
            }
            else
            {
                _view1.baseGrid.RowDefinitions[2].Height = new GridLength(25);
            }
        }

        /// <summary>
        /// Показывать график по умолчанию
        /// </summary>
        [Category("Attributes")]
        [Description("График по умолчанию")]
        public static readonly DependencyProperty ShowdefaultgraphProperty = DependencyProperty.Register("Showdefaultgraph", typeof(bool), typeof(GraphView), new FrameworkPropertyMetadata(false, OnShowdefaultgraphPropertyChange));
        [XmlSerializable]
        public bool Showdefaultgraph
        {
            // Reports false while hidden or unloaded, so during that time ItemsRefresh and the
            // visibility handler never add the prototype entry.
            get
            {
                bool ret = false;

                if (!IsVisible)
                    return ret;

                if (!IsLoaded_Mine)
                    return ret;


                ret = (bool)GetValue(ShowdefaultgraphProperty);

                return ret;
            }
            set
            {
                SetValue(ShowdefaultgraphProperty, value);
            }
            
        }
        /// <summary>
        /// Switching on replaces Items with charts_def through the Items setter. Switching off
        /// leaves Items as it is, so charts_def stays until new data is assigned.
        /// </summary>
        private static void OnShowdefaultgraphPropertyChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            GraphView _view1 = d as GraphView;
            if (_view1 == null)
                return;
            if ((bool)e.NewValue)
            {
                _view1.Items = _view1.charts_def;
            }
        }

        /// <summary>
        /// Возможность градусов у окружности
        /// </summary>
        [Category("Attributes")]
        [Description("График по умолчанию")]
        public static readonly DependencyProperty IsGradusProperty = DependencyProperty.Register("IsGradus", typeof(bool), typeof(GraphView), new FrameworkPropertyMetadata(false, OnIsGradusPropertyChange));
        /// <summary>
        /// Chooses degrees over radians for the polar angle that a dot click passes to
        /// LineAddedCommand; the view model keeps its own copy.
        /// </summary>
        [XmlSerializable]
        public bool IsGradus
        {
            get
            {
                bool ret = false;

                if (!IsVisible)
                    return ret;

                if (!IsLoaded_Mine)
                    return ret;


                ret = (bool)GetValue(IsGradusProperty);

                return ret;
            }
            set
            {
                SetValue(IsGradusProperty, value);
            }

        }
        /// <summary>
        /// The flag is copied to the view model even while hidden; the redraw is requested only on
        /// a loaded, visible control, synchronously on the UI thread.
        /// </summary>
        private static void OnIsGradusPropertyChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            GraphView _view1 = d as GraphView;
            if (_view1 == null)
                return;
            _view1.ViewModel.isGradus = (bool)e.NewValue;
            if (!_view1.IsVisible)
                return;
            if (!_view1.IsLoaded_Mine)
                return;

            _view1.Dispatcher.Invoke(() => { _view1.ViewModel.updateItems(true); });
        }
        /// <summary>
        /// Показывать графики линий и точек
        /// Показывать графики линий и точек
        /// </summary>
        public enum VisualizationModeEnum
        {
            /// <summary>
            /// With None, a click in visualization mode only records the drag start; neither the
            /// Line nor the Dot branch runs.
            /// </summary>
            None = 0,
            Dot = 1,
            Line = 2
        }
        [Category("Attributes")]
        [Description("Режим визуализации")]
        public static readonly DependencyProperty VisualizationModeProperty = DependencyProperty.Register("VisualizationMode", typeof(VisualizationModeEnum), typeof(GraphView), new FrameworkPropertyMetadata(VisualizationModeEnum.None, OnVisualizationModePropertyChange));


        /// <summary>
        /// Read on each click and in VisualUpdate, so a new mode takes effect at the next
        /// interaction.
        /// </summary>
        public VisualizationModeEnum VisualizationMode
        {
            get
            {
                return (VisualizationModeEnum)GetValue(VisualizationModeProperty);

            }
            set
            {
                SetValue(VisualizationModeProperty, value);
            }
        }

        private static void OnVisualizationModePropertyChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            GraphView _view1 = d as GraphView;
        }



        /// <summary>
        /// Режим визуализации
        /// </summary>
        [Category("Attributes")]
        [Description("Визуализация. График.")]
        public static readonly DependencyProperty VisualizationActiveProperty = DependencyProperty.Register("VisualizationActive", typeof(bool), typeof(GraphView), new FrameworkPropertyMetadata(false, OnVisualizationActivePropertyChange));
        /// <summary>
        /// Enables click handling in graphCanvasContainer_MouseLeftButtonDown and freezes bounds
        /// and zoom in ItemsRefresh. A change runs the view model's add or delete visual-point
        /// handler with a null argument.
        /// </summary>
        public bool VisualizationActive
        {
            get
            {
                return (bool)GetValue(VisualizationActiveProperty);

            }
            set
            {
                SetValue(VisualizationActiveProperty, value);
            }
        }


        private static void OnVisualizationActivePropertyChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            GraphView _view1 = d as GraphView;
            if (_view1 == null)
                return;
            if ((bool)e.NewValue)
            {
                _view1.ViewModel.OnAddInVisualPointExecute(null);
            }
            else
            {
                _view1.ViewModel.OnDeleteInVisualPointExecute(null);
            }
        }

        /// <summary>
        /// Plain field behind ActiveChart; assigning it raises no change notice.
        /// </summary>
        private int? activeChart = null;

        public int? ActiveChart
        {
            get { return activeChart; }
            set { activeChart = value; }
        }

        /// <summary>
        /// Какая кривая будет "перемещать" визуализацию
        /// </summary>



        private static void OnVisualizationChartPropertyChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            GraphView _view1 = d as GraphView;
        }


        /// <summary>
        /// Bubbling routed event declared with the standard add/remove wrappers below.
        /// </summary>
        public static readonly RoutedEvent LineAddedEvent = EventManager.RegisterRoutedEvent("LineAdded", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(GraphView));
        public event RoutedEventHandler LineAdded

        {
            add { AddHandler(LineAddedEvent, value); }
            remove { RemoveHandler(LineAddedEvent, value); }
        }

        /// <summary>
        /// Receives the finished figure: a LineEx with both endpoints in data coordinates after the
        /// second click in Line mode, or a PointEx in Dot mode.
        /// </summary>
        public static readonly DependencyProperty LineAddedCommandProperty = DependencyProperty.Register("LineAddedCommand", typeof(System.Windows.Input.ICommand), typeof(GraphView), new FrameworkPropertyMetadata(null));

        public System.Windows.Input.ICommand LineAddedCommand
        {
            get
            {
                return (System.Windows.Input.ICommand)GetValue(LineAddedCommandProperty);
            }
            set
            {
                SetValue(LineAddedCommandProperty, value);
            }
        }

        /// <summary>
        /// Очистить визуализацию
        /// </summary>
        [Description("Визуализация. График.")]
        [Category("Attributes")]
        public static readonly DependencyProperty ClearVizualizationProperty = DependencyProperty.Register("ClearVizualization", typeof(bool), typeof(GraphView), new FrameworkPropertyMetadata(false, OnClearVizualizationPropertyChange));
        /// <summary>
        /// Works as a one-shot trigger. Setting it true clears all markers, and the callback
        /// immediately writes false back so the next true is a change again.
        /// </summary>
        public bool ClearVizualization
        {
            get
            {
                return (bool)GetValue(ClearVizualizationProperty);

            }
            set
            {
                SetValue(ClearVizualizationProperty, value);
            }
        }


        private static void OnClearVizualizationPropertyChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            GraphView _view1 = d as GraphView;
            if (_view1 == null)
                return;
            if ((bool)e.NewValue)
            {
                _view1.VisualAllClear();
                // Сброс
                _view1.SetValue(ClearVizualizationProperty, false);
            }
        }



        /// <summary>
        /// В графике  проводим визуализацию из переменных    
        /// </summary>

        public static readonly DependencyProperty KoeffXProperty = DependencyProperty.Register("KoeffX", typeof(double), typeof(GraphView), new FrameworkPropertyMetadata(1.0, OnKoefXPropertyChange));
        /// <summary>
        /// Default scale factors are 1.0; each change copies the value into the matching field and
        /// runs RefreshGraph.
        /// </summary>
        public static readonly DependencyProperty KoeffYProperty = DependencyProperty.Register("KoeffY", typeof(double), typeof(GraphView), new FrameworkPropertyMetadata(1.0, OnKoefYPropertyChange));

        public double KoeffX
        {
            get
            {
                return (double)GetValue(KoeffXProperty);
            }
            set
            {
                SetValue(KoeffXProperty, value);
            }

        }
        public double KoeffY
        {
            get
            {
                return (double)GetValue(KoeffYProperty);
            }

            set
            {
                SetValue(KoeffYProperty, value);
            }
        }

        private static void OnKoefXPropertyChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            GraphView _view1 = d as GraphView;
            if (_view1 == null)
                return;
            _view1.koeffX = (double)e.NewValue;

            // RefreshGraph does nothing while hidden or unloaded, so a factor set early takes
            // effect only on a later refresh.
            _view1.RefreshGraph(true, false);
        }

        private static void OnKoefYPropertyChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            GraphView _view1 = d as GraphView;
            if (_view1 == null)
                return;
            _view1.koeffY = (double)e.NewValue;

            _view1.RefreshGraph(true, false);
        }


        /// <summary>
        /// Updates only the fields, with no redraw and no change to KoeffX/KoeffY.
        /// </summary>
        public void setKoeff(double koeffX1, double koeffY1)
        {
            koeffX = koeffX1;
            koeffY = koeffY1;
         }

        /// <summary>
        /// Empties both marker layers. The ln_drawing fields keep their shapes, but the Contains
        /// checks on the next click find them missing and create new ones.
        /// </summary>
        public void VisualAllClear()
        {
            _viewModel.CirclesVisual.Children.Clear();
            _viewModel.LinesVisual.Children.Clear();
        }

        /// <summary>
        /// Цвет текущей кривой.
        /// </summary>
        [Category("Attributes")]
        [Description("Цвет активности")]
        public static readonly DependencyProperty ActiveBrushProperty = DependencyProperty.Register("ActiveBrush", typeof(SolidColorBrush), typeof(GraphView), new FrameworkPropertyMetadata(Brushes.Blue, OnActiveBrushPropertyChange));
        /// <summary>
        /// Returns null while hidden or before loading.
        /// </summary>
        public SolidColorBrush ActiveBrush
        {
            get
            {
                SolidColorBrush ret = null;

                if (!IsVisible)
                    return null;

                if (!IsLoaded_Mine)
                    return null;


                ret = (SolidColorBrush)GetValue(ActiveBrushProperty);

                return ret;
            }
            set
            {
                SetValue(ActiveBrushProperty, value);
            }
        }
        private static void OnActiveBrushPropertyChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            GraphView _view1 = d as GraphView;
            if (_view1 == null)
                return;
            // A copy is stored in the resource rather than the brush passed in.
            _view1.Resources["ActiveColor"] = ((SolidColorBrush)e.NewValue).Clone();
        }
        [Category("Attributes")]
        [Description("Цвет активности")]
        public static readonly DependencyProperty CoverBrushProperty = DependencyProperty.Register("CoverBrush", typeof(SolidColorBrush), typeof(GraphView), new FrameworkPropertyMetadata(Brushes.LightGray, OnCoverBrushPropertyChange));
        public SolidColorBrush CoverBrush
        {
            get
            {
                SolidColorBrush ret = null;

                if (!IsVisible)
                    return null;

                if (!IsLoaded_Mine)
                    return null;

                ret = (SolidColorBrush)GetValue(CoverBrushProperty);

                return ret;
            }
            set
            {
                SetValue(CoverBrushProperty, value);
            }
        }
        private static void OnCoverBrushPropertyChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            GraphView _view1 = d as GraphView;
            if (_view1 == null)
                return;
            // Stored as the "CoverColor" resource, which ItemsRefresh passes for the first three
            // charts.
            _view1.Resources["CoverColor"] = ((SolidColorBrush)e.NewValue).Clone();
            
        }



        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
        }

        /// <summary>
        /// Создается событие SizeChanged, которое может возникнуть до появления самого контрола
        /// Поэтому, создается своё событие, которое вызовется после полного создания контрола 
        /// и будет отвечать за все последующие изменения размеров контрола.
        /// </summary>
        private bool _IsLoaded_Mine;
        public bool IsLoaded_Mine { get { return _IsLoaded_Mine; } }

        /// <summary>
        /// Start of a drag in graphCanvasContainer coordinates. It is set only by a left click in
        /// visualization mode, and until then MouseMove does nothing.
        /// </summary>
        PointEx pointStart = null;
        /// <summary>
        /// Scrollbar values captured at the press, used as the base for drag panning.
        /// </summary>
        double verticalScroll_Value = 0;
        double horizontalScroll_Value = 0;

        /// <summary>
        /// The flag must be set first; otherwise RefreshGraph and ItemsRefresh would return at
        /// once.
        /// </summary>
        public void VectorView_Loaded(object sender, RoutedEventArgs e)
        {
            _IsLoaded_Mine = true;
            RefreshGraph(true,true);

            this.ItemsRefresh();
        }


        private void DockingControl_SizeChanged_1(object sender, SizeChangedEventArgs e)
        {

        }

        /// <summary>
        /// Disposes the view model before the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            _viewModel.Dispose();
            base.Dispose(disposing);
        }
        /// <summary>
        /// Lays out the plot for the current container size. The view model computes scroll extents
        /// from the width and height, both scrollbars are reset, canvas margins are applied, and
        /// scrollbar rows and the axis row are resized. The grid is redrawn last. It does nothing
        /// while hidden or unloaded.
        /// </summary>
        public void RefreshGraph(bool refresh_graph, bool raise_content_properties)
        {
            if (!IsVisible)
                return;

            if (!IsLoaded_Mine)
                return;
         
            _viewModel.setProperties(graphCanvasContainer.ActualWidth, graphCanvasContainer.ActualHeight);


            horizontalScroll.Maximum = _viewModel.Scroll_width;
            verticalScroll.Maximum = _viewModel.Scroll_height;

          // Reset to the left end horizontally and the maximum vertically. With vertical Value
          // equal to Maximum, verticalScroll_Scroll puts the canvas top margin at the container
          // height.
          horizontalScroll.Value = 0;
            verticalScroll.Value = verticalScroll.Maximum;

         // The Scroll handlers are called directly so the margins match the values just set.
         horizontalScroll_Scroll(null, null);
           verticalScroll_Scroll(null, null);
           

            // The 17-pixel scrollbar row and column appear only when there is something to scroll.
            horizontalAxisGrid.RowDefinitions[1].Height = new GridLength(_viewModel.Scroll_width > 0 ? 17 : 0);
            masterGrid.ColumnDefinitions[2].Width = new GridLength(_viewModel.Scroll_height > 0 ? 17 : 0);
           
            // Without vertical scrolling, the canvas and vertical axis are placed at a top margin
            // of the container height, which is what the scroll formula gives for Maximum and
            // Value both 0.
            if (_viewModel.Scroll_height <= 0)
            {
                 Thickness t = graphCanvas.Margin;
                t.Top = (graphCanvasContainer.ActualHeight);
                graphCanvas.Margin=t;
                t = verticalAxisCanvas.Margin;
                t.Top = (graphCanvasContainer.ActualHeight);
                verticalAxisCanvas.Margin = t;
            }
            // The axis row is 62 pixels when a horizontal scrollbar is present and 45 otherwise.
            if (Items != null)
                masterGrid.RowDefinitions[1].Height = new GridLength(_viewModel.Scroll_width > 0 ? 62 : 45);



               _viewModel.UpdateGrid(refresh_graph, raise_content_properties);
    
        }
    
        /// <summary>
        /// Shifts the canvas and the horizontal axis by the same amount so they stay aligned; a
        /// value of 120 gives a left margin of -120.
        /// </summary>
        private void horizontalScroll_Scroll(object sender, ScrollEventArgs e)
        {
            Thickness t = graphCanvas.Margin;
            t.Left = -horizontalScroll.Value;
            graphCanvas.Margin = t;
            t = horizontalAxisCanvas.Margin;
            t.Left = -horizontalScroll.Value;
            horizontalAxisCanvas.Margin = t;

        }

        /// <summary>
        /// Top margin = container height + Maximum - Value. With a height of 300 and a maximum of
        /// 200, Value 200 gives 300 and Value 0 gives 500. The vertical axis gets the same offset.
        /// </summary>
        private void verticalScroll_Scroll(object sender, ScrollEventArgs e)
        {
            Thickness t = graphCanvas.Margin;
            t.Top = -verticalScroll.Value+graphCanvasContainer.ActualHeight+verticalScroll.Maximum;
            graphCanvas.Margin = t;
            t = verticalAxisCanvas.Margin;
            t.Top = -verticalScroll.Value+ graphCanvasContainer.ActualHeight+verticalScroll.Maximum;
            verticalAxisCanvas.Margin = t;

        }

        private void DockingControl_MouseMove_1(object sender, MouseEventArgs e)
        {
          
        }

        /// <summary>
        /// Runs on every container resize and, through RefreshGraph, resets both scroll positions.
        /// </summary>
        private void graphCanvasContainer_SizeChanged_1(object sender, SizeChangedEventArgs e)
        {
            RefreshGraph(false, false);
        }
        #region Визуализация

        /// <summary>
        /// Recomputes marker pixel positions from the stored data coordinates through getX/getY, so
        /// markers follow zoom and scroll. In Line mode the crossing circles are redrawn too; in
        /// Dot mode two strokes ±2 pixels around the point form a small X.
        /// </summary>
        public void VisualUpdate()
        {
            if (this.VisualizationMode == VisualizationModeEnum.Line && ln_drawing != null)
            {
                ln_drawing.X1 = ViewModel.getX(ViewModel.X1_line);
                ln_drawing.Y1 = ViewModel.getY(ViewModel.Y1_line);
                ln_drawing.X2 = ViewModel.getX(ViewModel.X2_line);
                ln_drawing.Y2 = ViewModel.getY(ViewModel.Y2_line);

                NewMethod();

            }

            if (this.VisualizationMode == VisualizationModeEnum.Dot && ln_drawing_dot1 != null && ln_drawing_dot2 != null)
            {
                ln_drawing_dot1.X1 = ViewModel.getX(ViewModel.X_point) - 2;
                ln_drawing_dot1.X2 = ViewModel.getX(ViewModel.X_point) + 2;
                ln_drawing_dot2.X1 = ViewModel.getX(ViewModel.X_point) - 2;
                ln_drawing_dot2.X2 = ViewModel.getX(ViewModel.X_point) + 2;

                ln_drawing_dot1.Y1 = ViewModel.getY(ViewModel.Y_point) - 2;
                ln_drawing_dot1.Y2 = ViewModel.getY(ViewModel.Y_point) + 2;
                ln_drawing_dot2.Y1 = ViewModel.getY(ViewModel.Y_point) + 2;
                ln_drawing_dot2.Y2 = ViewModel.getY(ViewModel.Y_point) - 2;
            }
        }

        #endregion

        /// <summary>
        /// Handles drag panning, rubber-banding of a line marker and the coordinate readout.
        /// Nothing happens until a visualization click has set pointStart.
        /// </summary>
        private void graphCanvasContainer_MouseMove(object sender, MouseEventArgs e)
        {
            if (Items == null || pointStart == null)
                return;
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                PointEx position = (PointEx)e.GetPosition(graphCanvasContainer);
                if (pointStart != null)
                {
                    // New scroll value = value at press minus mouse travel. Pressing at x=100 with
                    // horizontal value 50 and moving to x=130 gives 20.
                    verticalScroll.Value = verticalScroll_Value - (position.Y - pointStart.Y);
                    horizontalScroll.Value = horizontalScroll_Value - (position.X - pointStart.X);
                    horizontalScroll_Scroll(null, null);
                    verticalScroll_Scroll(null, null);

                }
            }
            // The second endpoint follows the mouse only while the current line has one point (or
            // none); after the second click chart_add holds two points and tracking stops.
            if (ln_drawing != null)
            {
                if ((chart_add == null) || (chart_add.Count == 1))
                {
                    PointEx pp = _viewModel.getPointDecart((e.GetPosition(graphCanvas).X), (e.GetPosition(graphCanvas).Y));
                    ViewModel.X2_line = pp.X;
                    ViewModel.Y2_line = pp.Y;
                    VisualUpdate();
                    ViewModel.RaisePropertyChanged("X2_line");
                    ViewModel.RaisePropertyChanged("Y2_line");
                }
            }
            // Cartesian readout: the data-space X and Y, each passed through util.getMeasurement
            // together with the axis maximum, shown as "X: … Y: …".
            if (!Items.isPolar)
            {
                PointEx pp = _viewModel.getPointDecart((e.GetPosition(graphCanvas).X), (e.GetPosition(graphCanvas).Y));

                util.Measure us = util.getMeasurement(pp.X, Items.MaxX);
                util.Measure ym = util.getMeasurement(pp.Y, Items.MaxY);

                lblMousePosition.Text = "X: " + string.Format("{0}", us.Value) + "  Y: " + string.Format("{0}", ym.Value);
            }
            else
            {
                PointEx pp = _viewModel.getPointDecart((e.GetPosition(graphCanvas).X), (e.GetPosition(graphCanvas).Y));

                util.Measure us = util.getMeasurement(pp.X, Items.MaxX);
                util.Measure ym = util.getMeasurement(pp.Y, Items.MaxY);

                // Labels fall back to "X"/"Y" and then "r"/"φ" when the denotation is null or only
                // whitespace.
                string xden = Items.DenotationX != null && Items.DenotationX.Trim().Length > 0 ? Items.DenotationX : "X";
                string yden = Items.DenotationY != null && Items.DenotationY.Trim().Length > 0 ? Items.DenotationY : "Y";

                lblMousePosition.Text = xden + ": " + string.Format("{0}", us.Value) + "  " + yden + ": " + string.Format("{0}", ym.Value);
                xden = Items.DenotationXPolar != null && Items.DenotationXPolar.Trim().Length > 0 ? Items.DenotationXPolar : "r";
                yden = Items.DenotationYPolar != null && Items.DenotationYPolar.Trim().Length > 0 ? Items.DenotationYPolar : "φ";

                // The polar part comes from getPointPolar. The radius goes through
                // util.getMeasurement with MaxPolar, and the angle is shown rounded to two
                // decimals.
                pp = _viewModel.getPointPolar((e.GetPosition(graphCanvas).X), (e.GetPosition(graphCanvas).Y));
                us = util.getMeasurement(pp.X, Items.MaxPolar);
               lblMousePosition.Text += ";  " + xden + ": " + string.Format("{0}", us.Value) + "  " + yden + ": " + string.Format("{0}", Math.Round(pp.Y, 2));
            }
        }

        private void graphCanvasContainer_MouseLeave(object sender, MouseEventArgs e)
        {
            lblMousePosition.Text = "";
        }


        /// <summary>
        /// Saves the plot as JPEG. Scrollbars and their 17-pixel row and column are hidden while
        /// masterGrid is rendered at 96 dpi at its current size, then set back to visible and 17
        /// pixels.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.SaveFileDialog sfd = new System.Windows.Forms.SaveFileDialog();
            sfd.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            sfd.Filter = "Jpeg | *.jpeg";
            sfd.DefaultExt = "jpeg";

            if (sfd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
           {
               this.verticalScroll.Visibility = System.Windows.Visibility.Hidden;
               this.horizontalScroll.Visibility = System.Windows.Visibility.Hidden;
               this.masterGrid.ColumnDefinitions[2].Width = new GridLength(0);
               this.horizontalAxisGrid.RowDefinitions[1].Height = new GridLength(0);
               ConvertToJpeg(this.masterGrid, sfd.FileName, 96, this.masterGrid.ActualWidth,this.masterGrid.ActualHeight);
               this.verticalScroll.Visibility = System.Windows.Visibility.Visible;
               this.horizontalScroll.Visibility = System.Windows.Visibility.Visible;
               this.masterGrid.ColumnDefinitions[2].Width = new GridLength(17);
               this.horizontalAxisGrid.RowDefinitions[1].Height = new GridLength(17);
           } 
        }

        /// <summary>
        /// Renders an element to a bitmap. scale = resolution / 96, so 192 dpi doubles the pixel
        /// size; 300×200 becomes 600×400 pixels at 192 dpi. The element is measured and then
        /// arranged at the requested size before rendering.
        /// </summary>
        public static RenderTargetBitmap ConvertToBitmap(UIElement uiElement, Double resolution,double act_width,double act_height)
        {
            
            double scale = resolution / 96;
            uiElement.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            Size desiredSize = uiElement.DesiredSize;
            Rect r = new Rect(desiredSize);
            uiElement.Arrange(new Rect(0, 0, act_width, act_height));
            RenderTargetBitmap b = new RenderTargetBitmap((Int32)(scale * act_width),
                                                          (Int32)(scale * act_height),
                                                          scale * 96, scale * 96, PixelFormats.Default);
            b.Render(uiElement);
            
            return b;
        }

        /// <summary>
        /// Encodes the bitmap as a single-frame JPEG into memory, rewinds the stream and reads the
        /// bytes back as text with Encoding.Default; ConvertToJpeg writes that text out with the
        /// same encoding.
        /// </summary>
        public static string CreateJpeg(RenderTargetBitmap bitmap)
        {
            JpegBitmapEncoder e = new JpegBitmapEncoder();
            e.Frames.Add(BitmapFrame.Create(bitmap));
            string result;

            using (MemoryStream ms = new MemoryStream())
            {
                e.Save(ms);
                ms.Seek(0, SeekOrigin.Begin);

                using (StreamReader reader = new StreamReader(ms, Encoding.Default))
                {
                    result = reader.ReadToEnd();
                    reader.Close();
                }

                ms.Close();
            }

            return result;
        }

        /// <summary>
        /// A null path only encodes. Otherwise the file is created or overwritten with the encoded
        /// text.
        /// </summary>
        public static void ConvertToJpeg(UIElement uiElement, string path, Double resolution,double act_width,double act_height)
        {
            string p = CreateJpeg(ConvertToBitmap(uiElement, resolution,act_width,act_height));
            if (path != null)
            {
                try
                {
                    using (FileStream fw = File.Create(path))
                    {
                        using (StreamWriter writer = new StreamWriter(fw, Encoding.Default))
                        {
                            writer.Write(p);
                            writer.Close();
                        }

                        fw.Close();
                    }
                }
                catch (Exception ex)
                {
                }
            }
        }

        /// <summary>
        /// Marshals the save onto the UI thread because masterGrid belongs to it.
        /// </summary>
        public void WriteGraphToFile(string imagename)
        {
            Dispatcher.Invoke(() =>
            {
             util.SaveCanvas(this.masterGrid, 96, imagename);
            });
        }
        public System.Windows.Media.Imaging.RenderTargetBitmap getGraph()
        {
            System.Windows.Media.Imaging.RenderTargetBitmap tb=null;
            // ContextIdle priority lets queued layout and render work of higher priority run
            // before the canvas is captured; the call blocks until tb is set.
            Dispatcher.Invoke(() =>
            {
                tb = util.getBitmapCanvas(this.masterGrid, 96);
            }, DispatcherPriority.ContextIdle);
            return tb;
        }
        /// <summary>
        /// Prints masterGrid with the vertical scrollbar and its column hidden, then restores them;
        /// the horizontal scrollbar stays visible.
        /// </summary>
        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            PrintDialog printDialog = new PrintDialog();

            if (printDialog.ShowDialog() == true)
            {
                verticalScroll.Visibility = Visibility.Hidden;
                masterGrid.ColumnDefinitions[2].Width = new GridLength(0);


                printDialog.PrintVisual(this.masterGrid, "The picture is drawn dynamically");

                verticalScroll.Visibility = Visibility.Visible;
                masterGrid.ColumnDefinitions[2].Width = new GridLength(17);
            }

        }
        /// <summary>
        /// Current line marker; set to null after a Dot click so VisualUpdate and MouseMove skip
        /// line updates.
        /// </summary>
        public System.Windows.Shapes.Line ln_drawing = null;
        /// <summary>
        /// Two short strokes crossing each other that form the dot marker.
        /// </summary>
        public System.Windows.Shapes.Line ln_drawing_dot1 = null;
        public System.Windows.Shapes.Line ln_drawing_dot2 = null;
        /// <summary>
        /// Clicks of the current line: null or two points means the next click starts a new line,
        /// one point means the next click completes it.
        /// </summary>
        public Chart chart_add = null;
       
        /// <summary>
        /// Set just before LineAddedCommand runs; the next value change of either scrollbar is
        /// reverted once and the flag cleared.
        /// </summary>
        private bool FigureAdded = false;
  
        /// <summary>
        /// Places markers in visualization mode only. The press position and scroll values are
        /// always stored for panning; the click is converted to data coordinates before the Line or
        /// Dot branch runs.
        /// </summary>
        private void graphCanvasContainer_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

            
            if (!VisualizationActive)
                return;

            pointStart = (PointEx)e.GetPosition(graphCanvasContainer);
            horizontalScroll_Value = horizontalScroll.Value;
            verticalScroll_Value = verticalScroll.Value;
            PointEx point = _viewModel.getPointDecart(e.GetPosition(graphCanvas).X, e.GetPosition(graphCanvas).Y);
            if (VisualizationMode == VisualizationModeEnum.Line)
            {
                // Entering Line mode drops any dot marker strokes.
                if (ViewModel.LinesVisual.Children.Contains(ln_drawing_dot1))
                {
                    ViewModel.LinesVisual.Children.Remove(ln_drawing_dot1);
                }
                if (ViewModel.LinesVisual.Children.Contains(ln_drawing_dot2))
                {
                    ViewModel.LinesVisual.Children.Remove(ln_drawing_dot2);
                }

               // First click of a pair. The line shape is re-created if it is no longer in the
               // layer (after VisualAllClear or a Dot click). It starts as a zero-length line at
               // the click, its data coordinates are published, and a new one-point chart_add is
               // started.
               if (chart_add == null || chart_add.Count ==2)
                {
                    if (!ViewModel.LinesVisual.Children.Contains(ln_drawing))
                    {
                        ln_drawing = new System.Windows.Shapes.Line();
                        ViewModel.LinesVisual.Children.Add(ln_drawing);
                        ln_drawing.SetResourceReference(System.Windows.Shapes.Line.StyleProperty, "AxisStyle");
                        ln_drawing.SetResourceReference(System.Windows.Shapes.Line.StrokeProperty, "ActiveColor");
                    }
                    ln_drawing.X1 = e.GetPosition(graphCanvas).X;
                    ln_drawing.Y1 = e.GetPosition(graphCanvas).Y;
                    ln_drawing.X2 = e.GetPosition(graphCanvas).X;
                    ln_drawing.Y2 = e.GetPosition(graphCanvas).Y;
                   

                    ViewModel.X1_line = point.X;
                    ViewModel.Y1_line = point.Y;
                    ViewModel.X2_line = point.X;
                    ViewModel.Y2_line = point.Y;
                    ViewModel.RaisePropertyChanged("X1_line");
                    ViewModel.RaisePropertyChanged("X2_line");
                    ViewModel.RaisePropertyChanged("Y1_line");
                    ViewModel.RaisePropertyChanged("Y2_line");
                    chart_add = new Chart();
                    chart_add.Add(point);
               }
                else
                {
                    // Second click: chart_add now has two points, which ends rubber-banding. A
                    // LineEx is built from both data points, crossings are drawn, and the command
                    // runs with the line.
                    chart_add.Add(point);
                    RoutedEventArgs args = new RoutedEventArgs(LineAddedEvent);
                    // Обработчик события    
                    LineEx LEEA = new LineEx();
                    LEEA.X1 = chart_add[0].X;
                    LEEA.Y1 = chart_add[0].Y;
                    LEEA.X2 = chart_add[1].X;
                    LEEA.Y2 = chart_add[1].Y;
                    NewMethod();
                    if (LineAddedCommand != null)
                    {
                        FigureAdded = true;
                        LineAddedCommand.Execute(LEEA);
                    }
                }
            }
            // Dot mode removes the line marker and crossing circles, draws the X strokes at the
            // click, and publishes the point's data coordinates to the view model.
            if (VisualizationMode == VisualizationModeEnum.Dot)
            {
                ViewModel.LinesVisual.Children.Remove(ln_drawing);
                 ViewModel.CirclesVisual.Children.Clear();

                 if (!ViewModel.LinesVisual.Children.Contains(ln_drawing_dot1))
                 {
                     ln_drawing_dot1 = new System.Windows.Shapes.Line();
                     ViewModel.LinesVisual.Children.Add(ln_drawing_dot1);
                     ln_drawing_dot1.SetResourceReference(System.Windows.Shapes.Line.StyleProperty, "AxisStyle");
                     ln_drawing_dot1.SetResourceReference(System.Windows.Shapes.Line.StrokeProperty, "ActiveColor");
                 }
                 ViewModel.X1_line = point.X;
                 ViewModel.Y1_line = point.Y;
                 ViewModel.RaisePropertyChanged("X_point");
                 ViewModel.RaisePropertyChanged("Y_point");
                 
                 ln_drawing_dot1.X1 = e.GetPosition(graphCanvas).X - 2;
                 ln_drawing_dot1.Y1 = e.GetPosition(graphCanvas).Y - 2;
                 ln_drawing_dot1.X2 = e.GetPosition(graphCanvas).X + 2;
                 ln_drawing_dot1.Y2 = e.GetPosition(graphCanvas).Y + 2;
                if (!ViewModel.LinesVisual.Children.Contains(ln_drawing_dot2))
                {
                    ln_drawing_dot2 = new System.Windows.Shapes.Line();
                    ViewModel.LinesVisual.Children.Add(ln_drawing_dot2);
                    ln_drawing_dot2.SetResourceReference(System.Windows.Shapes.Line.StyleProperty, "AxisStyle");
                    ln_drawing_dot2.SetResourceReference(System.Windows.Shapes.Line.StrokeProperty, "ActiveColor");
                }
                
                ln_drawing_dot2.X1 = e.GetPosition(graphCanvas).X - 2;
                ln_drawing_dot2.Y1 = e.GetPosition(graphCanvas).Y + 2;

                ln_drawing_dot2.X2 = e.GetPosition(graphCanvas).X + 2;
                ln_drawing_dot2.Y2 = e.GetPosition(graphCanvas).Y - 2;

                if (LineAddedCommand != null)
                {
                    // For polar data the Cartesian click becomes magnitude and phase through
                    // System.Numerics.Complex, with the phase in (-π, π]. The click (0,1) gives
                    // r=1, φ=π/2, or 90 with IsGradus.
                    if (Items.isPolar)
                    {
                        if (IsGradus)
                        {
                            System.Numerics.Complex c = new System.Numerics.Complex(point.X, point.Y);
                             point.X = Math.Abs(c.Magnitude);
                             point.Y = c.Phase * 180 / Math.PI;
                        }
                        else
                        {
                            System.Numerics.Complex c = new System.Numerics.Complex(point.X, point.Y);
                            point.X = c.Magnitude;
                            point.Y = c.Phase ;
                        }
                    }
                    FigureAdded = true;
                    LineAddedCommand.Execute(point);
                }

                // Dropping the line reference makes the next Line click create a fresh line,
                // because the layer contains no null child.
                ln_drawing = null;
                
            }

            

        }

        /// <summary>
        /// Redraws crossing circles: clears the circle layer and, while a line marker exists, tests
        /// every segment of each chart with CounturType 1 or 2 against it in pixel coordinates.
        /// Each crossing gets an 8×8 circle centred on it, hence the 4-pixel offsets.
        /// </summary>
        private void NewMethod()
        {
            Charts charts = (Charts)Items;
            ViewModel.CirclesVisual.Children.Clear();
            foreach (Chart chart in charts)
            {
                if (chart.CounturType == 1 || chart.CounturType == 2)
                {
                    if (ln_drawing != null)
                    {

                        for (int i = 1; i < chart.Count; i++)
                        {
                            double x1 = ViewModel.getX(chart[i - 1].X);
                            double y1 = ViewModel.getY(chart[i - 1].Y);
                            double x2 = ViewModel.getX(chart[i].X);
                            double y2 = ViewModel.getY(chart[i].Y);
                            PointEx cr = Crossing(new PointEx(x1,y1), new PointEx(x2, y2),new PointEx(ln_drawing.X1, ln_drawing.Y1), new PointEx(ln_drawing.X2, ln_drawing.Y2));
                            if (cr != null)
                            {
                                System.Windows.Shapes.Ellipse l = new System.Windows.Shapes.Ellipse();
                                l.Width = 8;
                                l.Height = 8;
                                Canvas.SetTop(l, cr.Y-4);
                                Canvas.SetLeft(l, cr.X - 4) ;
                                l.SetResourceReference(System.Windows.Shapes.Line.StrokeProperty, "ActiveColor");
                                ViewModel.CirclesVisual.Children.Add(l);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the point where two segments strictly cross, or null. Segments (0,0)-(2,2) and
        /// (0,2)-(2,0) give A1=-2, B1=2, C1=0, A2=2, B2=2, C2=-4. Then D1=-4, D2=4, D3=4, D4=-4;
        /// both products are negative, and T1 = -4/(-8) = 0.5 yields (1,1).
        /// </summary>
        public static PointEx Crossing(PointEx start1, PointEx end1, PointEx start2, PointEx end2)
        {
            // Находим координаты направляющих векторов заданных прямых 
            PointEx d1 = new PointEx(end1.X - start1.X, end1.Y - start1.Y);
            PointEx d2 = new PointEx(end2.X - start2.X, end2.Y - start2.Y);
            // Находим коэффициенты уравнений заданных прямых (Ax+By+C=0) через нормаль 
            double A1 = -d1.Y;
            double B1 = +d1.X;
            double C1 = -(A1 * start1.X + B1 * start1.Y);
            double A2 = -d2.Y;
            double B2 = +d2.X;
            double C2 = -(A2 * start2.X + B2 * start2.Y);
            // Находим значение, имеющее разные знаки для разных сторон прямой 
            double D1 = A2 * start1.X + B2 * start1.Y + C2;
            double D2 = A2 * end1.X + B2 * end1.Y + C2;
            double D3 = A1 * start2.X + B1 * start2.Y + C1;
            double D4 = A1 * end2.X + B1 * end2.Y + C1;
            // Проверка. 
            if ((D1 * D2) >= 0 || (D3 * D4) >= 0)
            {
                //отрезки лежат по одну сторону одного из заданных отрезков либо на одной прямой 
                return null;
            }
            //  Вычленяем координаты вектора, указывающего на точку пересечения 
            double T1 = D1 / (D1 - D2);
            return new PointEx(start1.X + T1 * d1.X, start1.Y + T1 * d1.Y);
        }

        private void graphCanvasContainer_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {

        }

        /// <summary>
        /// Zooms only while a Ctrl key is held. A positive wheel delta enlarges and any other delta
        /// shrinks; the view model then announces PercentNewValue.
        /// </summary>
        private void graphCanvasContainer_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
            {
                if (e.Delta > 0)
                {
                    _viewModel.OnIncreaseExecute(null);
                }
                else
                {
                    _viewModel.OnreduceExecute(null);
                }
                _viewModel.RaisePropertyChanged("PercentNewValue");
            }
        }

        private void DockingControl_Unloaded_1(object sender, RoutedEventArgs e)
        {

        }

        private void Button_Click_3(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Public entry that runs the view model's optimize command with a null argument.
        /// </summary>
        public void Optimize()
        {
            _viewModel.OnOptimizeExecute(null);
        }

        private void Button_Click_4(object sender, RoutedEventArgs e)
        {

        }

        public void OpenData()
        {

        }

        /// <summary>
        /// When the control becomes visible after loading, the series and settings are rebuilt
        /// synchronously. Unlike ItemsRefresh, it adds every chart in order, ignoring CounturType
        /// and the cover-colour ordering, and recomputes bounds even during visualization.
        /// </summary>
        private void DockingControl_IsVisibleChanged_1(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (IsVisible && IsLoaded_Mine)
            {
                _viewModel.listSettings.Clear();
                _viewModel.ClearSeries();
                if (this.Showdefaultgraph)
                    if (Items != charts_def)
                        _viewModel.listSettings.Add(settingsPrototype);
                
                Charts charts = ((Charts)Items);
                if (MaximumCalculation)
                {
                    charts.MinX = double.MaxValue;
                    charts.MaxX = double.MinValue;
                    charts.MinY = double.MaxValue;
                    charts.MaxY = double.MinValue;
                    
                    ((Charts)Items).DeepCalculateMaximum();
                }

                Charts charts2 = (Charts)Items;
                // The view model is told the total chart count before any series are added.
                _viewModel.setCountAllItems(charts2.Count);
                int count = 0;

                if (!Items.isPolar)
                    _viewModel.CalculateZoom(charts2.MaxX, charts2.MinX, charts2.MaxY, charts2.MinY);
                else
                    _viewModel.CalculatePolarZoom(charts2.MaxPolar);

                if (!IsVisible)
                    return;

                if (!IsLoaded_Mine)
                    return;
                {
                    if (Items != null)
                        if (Items != charts_def)
                        {
                            count = _viewModel.listSettings.Count();
                            foreach (Chart chart in (Charts)Items)
                                {
                                    List<PointEx> points1 = chart.ToList();
                                    if (this.Items != charts_def)
                                        _viewModel.listSettings.Add(new SettingsModel(points1, this, chart.Name, "Chart" + count, count, settingsPrototype, chart.Color, chart.DashStyle, chart.Thickness));

                                    _viewModel.addItems(chart, count++, charts2.isPolar);
                                }
                        }

                }
                // Same remove-then-add pattern as ItemsRefresh, keeping a single subscription.
                if (Items != null)
                    if (Items is INotifyCollectionChanged)
                        ((INotifyCollectionChanged)Items).CollectionChanged -= VirtualAnalogChanels_PropertyCollectionChanged;

                if (Items != null)
                    if (Items is INotifyCollectionChanged)
                        ((INotifyCollectionChanged)Items).CollectionChanged += VirtualAnalogChanels_PropertyCollectionChanged;
            }

        }

        /// <summary>
        /// Reverts the first value change after a marker is committed. The flag is cleared before
        /// Value is reset, so the ValueChanged raised by that reset does not revert again.
        /// </summary>
        private void verticalScroll_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (FigureAdded)
            {
                FigureAdded = false;
                verticalScroll.Value = e.OldValue;
            }
            
        }

        private void horizontalScroll_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (FigureAdded)
            {
                FigureAdded = false;
                horizontalScroll.Value = e.OldValue;
            }
        }

        /// <summary>
        /// Keeps the drawing in step with Items without a full rebuild for additions. Nothing
        /// happens while the view model's _parent has EnableDrawChart off.
        /// </summary>
        private void VirtualAnalogChanels_PropertyCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (!_viewModel._parent.EnableDrawChart)
                return;
            switch (e.Action)
            {

                case NotifyCollectionChangedAction.Add:
                    Charts charts4 = (Charts)Items;
                    if (Items == null)
                        return;
                   
                    // New charts are numbered from the current settings count; with two entries,
                    // two added charts become "Chart2" and "Chart3".
                    count = _viewModel.listSettings.Count();
                    // The grid is redrawn only when DeepCalculateMaximum reports true.
                    if (charts4.DeepCalculateMaximum())
                        _viewModel.UpdateGrid(true,false);
                    foreach (object o in e.NewItems)
                    {
                        Chart chart = ((Chart)o);
                        List<PointEx> points1 = ((Chart)o).ToList();

                        // Each added chart is queued separately. Each delegate captures its own
                        // loop variable and increments the shared count field, so queued items get
                        // consecutive indexes in order.
                        Dispatcher.BeginInvoke(delegate ()
                        {
                            if (Items != charts_def)
                            {
                                _viewModel.listSettings.Add(new SettingsModel(points1, this, ((Chart)o).Name, "Chart" + count, count, settingsPrototype, ((Chart)o).Color, ((Chart)o).DashStyle, ((Chart)o).Thickness, null));

                                _viewModel.addItems(chart, count++, Items.isPolar);
                            }
                            else
                                _viewModel.UpdateAxisHeader();
                        });
                    }


                    break;

                // For each removed chart, bounds are recalculated and the series and settings
                // entry at its index within e.OldItems is disposed and removed. The remaining
                // settings are renumbered 0, 1, 2, … and ItemsRefresh rebuilds everything.
                case NotifyCollectionChangedAction.Remove:
                    foreach (Chart o in e.OldItems)
                    {
                        if (Items == null)
                            return;
                        ((Charts)Items).CalculateMaximum();
                                int index = e.OldItems.IndexOf(o);
                                {
                                    DrawingSeries ds = (DrawingSeries)_viewModel.Series.Children[index];
                                    ds.Dispose();
                                    _viewModel.Series.Children.RemoveAt(index);
                                    _viewModel.listSettings.RemoveAt(index);
                                    count = 0;
                                    foreach (SettingsModel sm in _viewModel.listSettings)
                                        sm.Index = count++;
                                    ItemsRefresh();
                                }

                    }

                    break;

                // Reset clears series and settings later on the dispatcher and re-adds the
                // prototype when needed; the next Add takes its index from the list size again.
                case NotifyCollectionChangedAction.Reset:
                    Dispatcher.BeginInvoke(delegate ()
                    {
                        _viewModel.ClearSeries();
                        _viewModel.listSettings.Clear();
                        if (this.Showdefaultgraph)
                            if (Items != charts_def)
                                _viewModel.listSettings.Add(settingsPrototype);
                        count = 0;
                   });
                    break;

                case NotifyCollectionChangedAction.Replace:

                    break;

                case NotifyCollectionChangedAction.Move:

                    break;

                default:

                    break;
            }
            
        }

        public void PointEx_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {

        }

        private void Grid_SizeChanged_1(object sender, SizeChangedEventArgs e)
        {

        }

    }
}
