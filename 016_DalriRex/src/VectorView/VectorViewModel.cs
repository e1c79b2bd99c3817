/*
 * Converts the parent control's analog channels into shapes for a vector diagram centred at canvas
 * point (150,150), where 150 pixels equal the current zoom value. updateItems snapshots the
 * channels into a CollectionView grouped by parent GUID and then by Type, assigns per-channel
 * brushes, and raises notifications so bound views re-read the arrow, label and grid collections.
 * Each shape carries MultiBindings whose converters rebuild its geometry or position when
 * amplitude, angle or zoom change. The geometry converters can also call voidAutomaticOptimization
 * to move the zoom kept in ZoomManager. Commands rotate the axes, relabel angles, step the zoom
 * and open the color dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Shapes;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Numerics;
using System.Reflection;
using System.Collections.ObjectModel;
using RetBase.Sequencer;
using QuaneDor.Info.Base;
using DranoVan.Windows.Base;
using System.Windows.Interactivity;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using TypeAnalogChanel = QuaneDor.Sequencer.Core.emAnalogChannelType;

namespace DalriRex.VectorView
{
    public class VectorViewModel : ViewModelBase
    {
        #region FIELDS

        private QuaneDor.Info.Info _info = QuaneDor.Info.Info.GetInfo();
        private const double CANVAS_WIDTH = 300;
        private const double CANVAS_HEIGHT = 300;
        private VectorView _parent;
        /// <summary>
        /// Channel list drawn by the enumerations. updateItems replaces it with the parent's Items
        /// whenever those are non-null, and Dispose clears it.
        /// </summary>
        private IEnumerable<IAnalogChanel> _items;
        /// <summary>
        /// Rebuilt by SetDefaultStyles on each updateItems, with one SettingsModel per channel in
        /// _items order.
        /// </summary>
        public List<SettingsModel> listSettings;
        /// <summary>
        /// True for automatic zoom. The parent's callback and OnApplyZoomingChange keep it as the
        /// inverse of the parent's IsManualMode. The converters and voidAutomaticOptimization read
        /// it directly, and ApplyZooming exposes its negation.
        /// </summary>
        public bool applyZooming = true;

        /// <summary>
        /// Top-level groups of the CollectionView built in updateItems. Each group holds sub-groups
        /// by Type, and the items of a sub-group are the channels sorted by Phase. Arrows and
        /// TextItems walk it without a null check once Items is non-null, so updateItems must have
        /// run before they are read; assigning the Items property alone does not set it.
        /// </summary>
        private IList<object> groupItems;
        private BlurEffect blurEffect;
        /// <summary>
        /// Separate display modes: one for current channels and one for every other channel type.
        /// The converters read them through the view model instance they receive.
        /// </summary>
        private ViewMode currentViewMode = ViewMode.Phase;
        private ViewMode voltageViewMode = ViewMode.Phase;

        private bool isRadian;
        //углы и направление ветора
        private double turnGradus = 0;
        private string _labelGradusRight = "0º";
        private string _labelGradusTop = "90º";
        private string _labelGradusLeft = "180º";
        private string _labelGradusDown = "270º";
        /// <summary>
        /// Chooses the angle label set: false labels the axes from 0 to 270 degrees, true labels
        /// them from -90 to 180 degrees.
        /// </summary>
        private bool _absolutUgol = false;
        // Толщина стрелок
        static double StrokeThickness;
        
        private RelayCommand _applyZoomingCommand;
        private RelayCommand _turnAxisCommand;
        private RelayCommand _absolutUgolCommand;
        private RelayCommand _optimizeCommand;
        private RelayCommand _increaseCommand;
        private RelayCommand _reduceCommand;
        private RelayCommand _ChangeColorCommand;
        public ColorSettingsDialog dialog;
        /// <summary>
        /// Set while the color dialog is open. A second ChangeColorCommand, or a switch to manual
        /// mode during ShowDialog, then returns at once instead of opening another dialog.
        /// </summary>
        private bool dialog_executetd = false;
        private RelayCommand _ChangeCheckedViewModeCommand;
        
        public ZoomManager zoomManager;
        //счетчик
        private int count1 = 0;
        /// <summary>
        /// Scratch fields written by the shape enumerations for the brush key and the group being
        /// walked. Each enumerator overwrites them as it advances.
        /// </summary>
        private string str;
        private string strBrush;
        private ReadOnlyObservableCollection<object> l1;
        private ReadOnlyObservableCollection<object> groupParent;

        #endregion

        #region PROPERTIES
        /// <summary>
        /// Only an assignment of true changes anything. Assigning false while Phase is selected
        /// re-selects Phase, and assigning false in another mode is ignored because it equals the
        /// current state. A radio-button group can therefore bind all three flags, and the newly
        /// checked button decides the mode.
        /// </summary>
        public bool isViewModeCurrentPhase
        {
            get { return currentViewMode == ViewMode.Phase; }
            set
            {
                if (isViewModeCurrentPhase != value)
                {
                    currentViewMode = ViewMode.Phase;
                    ViewModeCurrentUpdate();
                    RaisePropertyChanged("isViewModeCurrentPhase");

                }
            }
        }

        public bool isViewModeCurrentSimmetric
        {
            get { return currentViewMode == ViewMode.Symmetric; }
            set
            {
                if (isViewModeCurrentSimmetric != value)
                {
                    currentViewMode = ViewMode.Symmetric;
                    ViewModeCurrentUpdate();
                    RaisePropertyChanged("isViewModeCurrentSimmetric");
                }
            }
        }

        public bool isViewModeCurrentLineal
        {
            get { return currentViewMode == ViewMode.Lineal; }
            set
            {
                if (isViewModeCurrentLineal != value)
                {
                    currentViewMode = ViewMode.Lineal;
                    ViewModeCurrentUpdate();
                    RaisePropertyChanged("isViewModeCurrentLineal");

                }
            }
        }

        public bool isViewModeVoltagePhase
        {
            get { return voltageViewMode == ViewMode.Phase; }
            set
            {
                if (isViewModeVoltagePhase != value)
                {
                    voltageViewMode = ViewMode.Phase;
                    ViewModeVoltageUpdate();
                    RaisePropertyChanged("isViewModeVoltagePhase");
                }
            }
        }

        public bool isViewModeVoltageLineal
        {
            get { return voltageViewMode == ViewMode.Lineal; }
            set
            {
                if (isViewModeVoltageLineal != value)
                {
                    voltageViewMode = ViewMode.Lineal;
                    ViewModeVoltageUpdate();
                    RaisePropertyChanged("isViewModeVoltageLineal");

                }
            }
        }

        public bool isViewModeVoltageSimmetric
        {
            get { return voltageViewMode == ViewMode.Symmetric; }
            set
            {
                if (isViewModeVoltageSimmetric != value)
                {
                    voltageViewMode = ViewMode.Symmetric;
                    ViewModeVoltageUpdate();
                    RaisePropertyChanged("isViewModeVoltageSimmetric");

                }
            }
        }

        /// <summary>
        /// Raises all three flags because selecting one mode unchecks the other two. Only the flags
        /// are refreshed here. The shape collections are re-read when ChangeCheckedViewModeCommand
        /// raises them, and the rebuilt shapes capture the mode as a fixed binding source.
        /// </summary>
        private void ViewModeCurrentUpdate()
        {
            RaisePropertyChanged("isViewModeCurrentSimmetric");
            RaisePropertyChanged("isViewModeCurrentPhase");
            RaisePropertyChanged("isViewModeCurrentLineal");
        }

        /// <summary>
        /// Voltage counterpart of ViewModeCurrentUpdate.
        /// </summary>
        private void ViewModeVoltageUpdate()
        {
            RaisePropertyChanged("isViewModeVoltagePhase");
            RaisePropertyChanged("isViewModeVoltageLineal");
            RaisePropertyChanged("isViewModeVoltageSimmetric");
        }


        /// <summary>
        /// The setter raises Arrows and TextItems but leaves groupItems as the last updateItems
        /// built it. The next updateItems overwrites _items with the parent's Items whenever those
        /// are non-null.
        /// </summary>
        public IEnumerable<IAnalogChanel> Items
        {
            get
            {
                return _items;
            }
            set
            {
                if (_items != value)
                {
                    _items = value;
                    RaisePropertyChanged("Arrows");
                    RaisePropertyChanged("TextItems");
                    RaisePropertyChanged("Items");

                }
            }
        }

        public void updateItems()
        {
            // The parent's Items take precedence. When they are null the previously stored list is
            // kept, and when both are null the method does nothing.
            if (_parent != null && _parent.Items != null) {
                _items = _parent.Items;
            }

            if (this._items == null)
            {
                return;
            }

            this.isRadian = _parent.IsRadian;
            // ToList makes a fresh snapshot, so GetDefaultView returns a new view each time and
            // the group and sort descriptions below are never stacked onto an old view. Channels
            // added later appear only after the next updateItems. Example: Ia, Ib, Ic (Current)
            // and Ua, Ub, Uc (Voltage) under one parent give one top group holding two Type
            // sub-groups, each ordered by Phase.
            var view = (CollectionView)CollectionViewSource.GetDefaultView(this._items.ToList());
            view.GroupDescriptions.Add(new PropertyGroupDescription(null, new GroupConverter()));
            view.GroupDescriptions.Add(new PropertyGroupDescription("Type"));
            view.SortDescriptions.Add(new SortDescription("Phase", ListSortDirection.Ascending));

            groupItems = view.Groups;
             
            // Brushes must exist before the shape collections are raised, because Arrows and
            // TextItems look up each channel's brush by the identifier that SetDefaultStyles
            // assigns.
            SetDefaultStyles();
            RaisePropertyChanged("ZoomI");
            RaisePropertyChanged("ZoomU");
            RaisePropertyChanged("Arrows");
            RaisePropertyChanged("TextItems");
            RaisePropertyChanged("LinealArrows");
            RaisePropertyChanged("SymmetricalArrows");
            RaisePropertyChanged("ZoomCircles");
            RaisePropertyChanged("ZoomLines");
            RaisePropertyChanged("ZoomU");
            RaisePropertyChanged("ZoomI");
            
        }


        /// <summary>
        /// Converts a channel angle to radians unless isRadian, as copied in the last updateItems,
        /// says the angles already are radians. Example: with isRadian false, 120 becomes 2.094;
        /// with isRadian true, 120 is returned unchanged.
        /// </summary>
        private double getAngleInRadian( double angle) {
            return isRadian ? angle : angle * Math.PI / 180;
        }


        /// <summary>
        /// Builds the resource key of a channel's brush. Example: identifier Ia_Group0 gives
        /// Ia_Group0Color. A null or empty identifier falls back to CurrentColor for current
        /// channels and to VoltageColor for any other type; these are the keys of the default
        /// brushes.
        /// </summary>
        public static string getNameColorResource(string str, int type)
        {

            if (String.IsNullOrEmpty(str))
                str = (type == (int)TypeAnalogChanel.Current ? "Current" : "Voltage");
            return str + "Color";
        }

        public void SetDefaultStyles()
        {
            SolidColorBrush brush;
            string str;
            // TryFindResource returns null for a missing key, and the casts below then yield null
            // brushes. FindResource throws instead, so ArrowStrokeThickness and blurEffect must be
            // defined in the control's resource scope.
            object Current = _parent.TryFindResource("CurrentColor");
            object Voltage = _parent.TryFindResource("VoltageColor");
            // StrokeThickness is static, so every instance shares the value loaded last. The
            // static BuildLineArrow reads it to offset the shaft edges by half a stroke on either
            // side.
            StrokeThickness = (double)_parent.FindResource("ArrowStrokeThickness");
            blurEffect = (BlurEffect)_parent.FindResource("blurEffect");
            SolidColorBrush currentColor = (SolidColorBrush)Current;
            SolidColorBrush voltageColor = (SolidColorBrush)Voltage;
            this.listSettings = new List<SettingsModel>();


            int iter = 0;
            foreach (IAnalogChanel channel in this._items)
            {
                // The identifier depends on the channel's position in _items, not on the grouped
                // order, and is written back onto the channel. Example: channels Ia, Ib, Ua get
                // Ia_Group0, Ib_Group1 and Ua_Group2, so their brushes live under Ia_Group0Color
                // and so on. Reordering the list maps a channel to a different key.
                channel.Identifier = channel.Name + "_Group" + iter.ToString();
                str = getNameColorResource(channel.Identifier, channel.Type);
                if (_parent.CheckAccess())
                {
                    // Each channel gets its own clone of the default brush, so editing one
                    // channel's color does not alter the shared default. A key that already exists
                    // is left alone, which keeps colors changed earlier across redraws.
                    brush = (channel.Type == (int)TypeAnalogChanel.Current ? currentColor.Clone() : voltageColor.Clone());

                    if (_parent.Resources[str] == null)
                    {
                        _parent.Resources.Add(str, brush);
                    }
                }
                else
                {
                    // if I can’t, we need to use thе Dispatcher to access the thread 
                    _parent.Dispatcher.Invoke(() =>
                    {
                        // Invoke is synchronous, so the lambda sees the current iteration's str
                        // and channel before the loop moves on.
                        brush = (channel.Type == (int)TypeAnalogChanel.Current ? currentColor.Clone() : voltageColor.Clone());

                        if (_parent.Resources[str] == null)
                        {
                            _parent.Resources.Add(str, brush);
                        }
                    });
                }
                // SettingsModel receives the channel after its Identifier has been set.
                this.listSettings.Add(new SettingsModel(channel, _parent));
                iter++;
            }
        }

        /// <summary>
        /// True after an odd number of TurnAxisCommand runs, since turnGradus alternates only
        /// between 0 and 90.
        /// </summary>
        public bool isTurned
        {
            get { return turnGradus == 90; }
        }

        public bool isAbsolutUgol { get { return _absolutUgol; } }

        /// <summary>
        /// Always false. Arrows binds PhaseUUpdate or PhaseIUpdate as an extra input of each
        /// arrow's MultiBinding, so raising a change for it re-runs the path converter without
        /// changing any data.
        /// </summary>
        public bool PhaseIUpdate { get { return false; } }

        public bool PhaseUUpdate { get { return false; } }

        public bool LinealIUpdate { get { return false; } }

        public bool LinealUUpdate { get { return false; } }

        public bool SimmetricalIUpdate { get { return false; } }

        public bool SimmetricalUUpdate { get { return false; } }

        public string labelGradusRight
        {
            get { return _labelGradusRight; }
            set
            {
                if (_labelGradusRight != value)
                {
                    _labelGradusRight = value;
                    RaisePropertyChanged("labelGradusRight");
                }
            }
        }

        public string labelGradusTop
        {
            get { return _labelGradusTop; }
            set
            {
                if (_labelGradusTop != value)
                {
                    _labelGradusTop = value;
                    RaisePropertyChanged("labelGradusTop");
                }
            }
        }

        public string labelGradusLeft
        {
            get { return _labelGradusLeft; }
            set
            {
                if (_labelGradusLeft != value)
                {
                    _labelGradusLeft = value;
                    RaisePropertyChanged("labelGradusLeft");
                }
            }
        }

        public string labelGradusDown
        {
            get { return _labelGradusDown; }
            set
            {
                if (_labelGradusDown != value)
                {
                    _labelGradusDown = value;
                    RaisePropertyChanged("labelGradusDown");
                }
            }
        }
        #endregion

        #region CONSTRUCTORS

        public VectorViewModel() : this(null) { }

        /// <summary>
        /// The parameterless constructor passes null, but updateItems, SetDefaultStyles, the grid
        /// collections and the commands all dereference _parent, so a parent is required before any
        /// of them is used. Each ChangeColorCommand run replaces the dialog created here with a new
        /// one.
        /// </summary>
        public VectorViewModel(VectorView parent = null)
        {
            //create Dialog
            _parent = parent;
            dialog = new ColorSettingsDialog(_parent);
            zoomManager = new ZoomManager();
            currentViewMode = ViewMode.Phase;
            voltageViewMode = ViewMode.Phase;
        }
        #endregion

        #region IDisposable Implementation
        protected override void Dispose(bool disposing)
        {
            ((INotifyCollectionChanged)_info.VirtualAnalogOutputChanels).CollectionChanged -= VirtualAnalogChanels_CollectionChanged;
            // Clearing _items makes later Arrows and TextItems enumerations yield nothing.
            // groupItems keeps the groups as last built.
            if (_items != null)
            {
                _items = null;
            }
            base.Dispose(disposing);
        }

        void VirtualAnalogChanels_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            updateItems();
        }
        #endregion

        public Visibility AutomaticZooming {
            get
            {
                // Hidden rather than Collapsed, so the automatic-zoom controls keep their layout
                // space in manual mode.
                if (applyZooming) {
                    return Visibility.Visible;
                }else{
                    return Visibility.Hidden;
                }
            }
        }

        public Boolean ApplyZooming {
            get
            {
                // Negation of applyZooming, so it is true in manual mode. Example: automatic mode
                // gives applyZooming true and ApplyZooming false. The parent's MaxU and MaxI
                // setters accept writes only when this is true. Each shape binding also uses it as
                // an input, so a mode switch re-runs the converters.
                return !applyZooming;
            }
        }

        public System.Windows.Input.ICommand ApplyZoomingCommand
        {
            get
            {
                if (_applyZoomingCommand == null)
                {
                    _applyZoomingCommand = new RelayCommand(
                        param => this.OnApplyZoomingChange(param),
                        param => this.CanApplyZooming
                        );
                }
                return _applyZoomingCommand;
            }
        }


        /// <summary>
        /// The parameter must be a boxed bool holding the manual-mode state; the cast throws
        /// otherwise. Assigning IsManualMode runs the parent's callback, which sets applyZooming to
        /// the same value and redraws. Example: true gives applyZooming false and opens the modal
        /// color dialog, which blocks here until it is closed. False fits both zooms with
        /// OptimizeValue instead.
        /// </summary>
        public void OnApplyZoomingChange(object parameter) {
            applyZooming = !(Boolean)parameter;
            _parent.IsManualMode = !applyZooming;
            if (applyZooming) {
                OptimizeValue();
            }else{
                OnChangeColorExecute(null);
            }
            
            RaisePropertyChanged("ApplyZooming");
            RaisePropertyChanged("AutomaticZooming");
            // This second assignment repeats an unchanged value, so SetValue raises no callback.
            // In automatic mode the parent setter's own branch still runs updateItems once more.
            _parent.IsManualMode = !applyZooming;
            RaisePropertyChanged("MaxU");
            RaisePropertyChanged("MaxI");
            RaisePropertyChanged("ApplyZooming");
        }

        private bool CanApplyZooming
        {
            get
            {
                return true;
            }
        }
       


        /*Поворот осей*/
        public System.Windows.Input.ICommand TurnAxisCommand
        {
            get
            {
                if (_turnAxisCommand == null)
                {
                    _turnAxisCommand = new RelayCommand(
                        param => this.OnTurnAxisCommandExecute(param),
                        param => this.CanTurnAxisCommandExecute
                        );
                }
                return _turnAxisCommand;
            }
        }

        public void OnTurnAxisCommandExecute(object parameter)
        {


            // turnGradus is only ever 0 or 90. Its value in degrees is added to every channel
            // angle before plotting. Because the canvas y axis is flipped (150 minus the imaginary
            // part), 90 turns the diagram a quarter turn counter-clockwise on screen.
            turnGradus = (turnGradus == 90) ? 0 : 90;
            // Bindings built by the shape enumerations capture turnGradus as a fixed boxed value
            // and never see the new angle. Raising the collections below makes the views enumerate
            // them again and build new shapes with the rotated value.
            UgolCalculate();

            RaisePropertyChanged("labelGradusRight");
            RaisePropertyChanged("labelGradusTop");
            RaisePropertyChanged("labelGradusLeft");
            RaisePropertyChanged("labelGradusDown");
            RaisePropertyChanged("Arrows");
            RaisePropertyChanged("TextItems");

            RaisePropertyChanged("ZoomLines");

            RaisePropertyChanged("ZoomU");
            RaisePropertyChanged("ZoomI");

            RaisePropertyChanged("LinealArrows");
            RaisePropertyChanged("SymmetricalArrows");

            RaisePropertyChanged("isTurned");
        }

        private bool CanTurnAxisCommandExecute
        {
            get
            {
                return true;
            }
        }

        //Метод вычисляющий углы
        void UgolCalculate()
        {
            //угол 0
            if (turnGradus == 0 && !(_absolutUgol))
            {
                // Exactly one of the four blocks applies, because turnGradus is only 0 or 90. Each
                // string names the angle shown at the right, top, left and bottom of the diagram.
                // Turning by 90 moves 0 to the top, and absolute mode shows -90 where relative
                // mode shows 270. The backing fields are written directly, so callers raise the
                // label notifications themselves.
                _labelGradusRight = "0º";
                _labelGradusTop = "90º";
                _labelGradusLeft = "180º";
                _labelGradusDown = "270º";
            }

            if (turnGradus == 0 && (_absolutUgol))
            {
                _labelGradusRight = "0º";
                _labelGradusTop = "90º";
                _labelGradusLeft = "180º";
                _labelGradusDown = "-90º";
            }

            if (turnGradus == 90 && (_absolutUgol))
            {
                _labelGradusRight = "-90º";
                _labelGradusTop = "0º";
                _labelGradusLeft = "90º";
                _labelGradusDown = "180º";
            }

            if (turnGradus == 90 && !(_absolutUgol))
            {
                _labelGradusRight = "270º";
                _labelGradusTop = "0º";
                _labelGradusLeft = "90º";
                _labelGradusDown = "180º";
            }
        }

        /*Изменение границы начала отсчета угла*/
        public System.Windows.Input.ICommand AbsolutUgolCommand
        {
            get
            {
                if (_absolutUgolCommand == null)
                {
                    _absolutUgolCommand = new RelayCommand(
                        param => this.OnAbsolutUgolCommandExecute(param),
                        param => this.CanAbsolutUgolCommandExecute
                        );
                }
                return _absolutUgolCommand;
            }
        }

        public void OnAbsolutUgolCommandExecute(object parameter)
        {
            // Only the labels change. Arrows and their bindings stay as they are, because this
            // flag alters no plotted angle.
            _absolutUgol = !_absolutUgol;
            UgolCalculate();

            RaisePropertyChanged("labelGradusRight");
            RaisePropertyChanged("labelGradusTop");
            RaisePropertyChanged("labelGradusLeft");
            RaisePropertyChanged("labelGradusDown");
        }

        private bool CanAbsolutUgolCommandExecute
        {
            get
            {
                return true;
            }
        }

        /*Оптимизация*/
        public System.Windows.Input.ICommand OptimizeCommand
        {
            get
            {
                if (_optimizeCommand == null)
                {
                    _optimizeCommand = new RelayCommand(
                        param => this.OnOptimizeExecute(param),
                        param => this.CanOptimize
                        );
                }
                return _optimizeCommand;
            }
        }

        public void OnOptimizeExecute(object parameter)
        {
            // Fits both zooms to the largest current and voltage amplitudes whatever the zoom
            // mode, then raises every collection that depends on the zoom.
            OptimizeValue();

            RaisePropertyChanged("Arrows");
            RaisePropertyChanged("TextItems");
            RaisePropertyChanged("ZoomCircles");
            RaisePropertyChanged("ZoomLines");
            RaisePropertyChanged("ZoomU");
            RaisePropertyChanged("ZoomI");

            RaisePropertyChanged("LinealArrows");
            RaisePropertyChanged("SymmetricalArrows");
        }

        private bool CanOptimize
        {
            get
            {
                return true;
            }
        }

        /*Увеличение*/
        public System.Windows.Input.ICommand IncreaseCommand
        {
            get
            {
                if (_increaseCommand == null)
                {
                    _increaseCommand = new RelayCommand(
                        param => this.OnIncreaseExecute(param),
                        param => this.CanIncrease
                        );
                }
                return _increaseCommand;
            }
        }

        public void OnIncreaseExecute(object parameter)
        {
            // Plotted length is amplitude / zoom * 150 pixels, so a smaller zoom value draws
            // longer arrows. This command calls the ZoomReduce pair and ReduceCommand calls the
            // ZoomIncrease pair. The current and voltage zooms always move together.
            zoomManager.ZoomReduce_I();
            zoomManager.ZoomReduce_U();
            RaisePropertyChanged("Arrows");
            RaisePropertyChanged("TextItems");
            RaisePropertyChanged("ZoomCircles");
            RaisePropertyChanged("ZoomLines");
            RaisePropertyChanged("ZoomU");
            RaisePropertyChanged("ZoomI");

            RaisePropertyChanged("LinealArrows");
            RaisePropertyChanged("SymmetricalArrows");

        }

        private bool CanIncrease
        {
            get
            {
                return true;
            }
        }

        /*Уменьшение*/
        public System.Windows.Input.ICommand ReduceCommand
        {
            get
            {
                if (_reduceCommand == null)
                {
                    _reduceCommand = new RelayCommand(
                        param => this.OnreduceExecute(param),
                        param => this.CanReduce
                        );
                }
                return _reduceCommand;
            }
        }

        public void OnreduceExecute(object parameter)
        {
            // Mirror of OnIncreaseExecute that uses the ZoomIncrease pair.
            zoomManager.ZoomIncrease_I();
            zoomManager.ZoomIncrease_U();
            RaisePropertyChanged("Arrows");
            RaisePropertyChanged("TextItems");
            RaisePropertyChanged("ZoomCircles");
            RaisePropertyChanged("ZoomLines");
            RaisePropertyChanged("ZoomU");
            RaisePropertyChanged("ZoomI");

            RaisePropertyChanged("LinealArrows");
            RaisePropertyChanged("SymmetricalArrows");
        }

        private bool CanReduce
        {
            get
            {
                return true;
            }
        }

        public System.Windows.Input.ICommand ChangeColorCommand
        {
            get
            {
                if (_ChangeColorCommand == null)
                {
                    _ChangeColorCommand = new RelayCommand(
                        param => this.OnChangeColorExecute(param),
                        param => this.CanChangeColor
                        );
                }
                return _ChangeColorCommand;
            }
        }

        public void OnChangeColorExecute(object parameter)
        {
            // ApplyZooming is raised before the re-entry check, so its bindings refresh even when
            // a dialog is already open. ShowDialog is modal and returns only when the dialog
            // closes. The grid is then rebuilt with whatever GridStyle and GridColor the parent's
            // resources hold at that point.
            RaisePropertyChanged("ApplyZooming");


            if (dialog_executetd) return;
            dialog_executetd = true;
            dialog = new ColorSettingsDialog(_parent);
            dialog.ShowDialog();
            RaisePropertyChanged("ZoomCircles");
            RaisePropertyChanged("ZoomLines");
            dialog_executetd = false;
        }

        private bool CanChangeColor
        {
            get
            {
                return true;
            }
        }

        public System.Windows.Input.ICommand ChangeCheckedViewModeCommand
        {
            get
            {
                if (_ChangeCheckedViewModeCommand == null)
                {
                    _ChangeCheckedViewModeCommand = new RelayCommand(
                        param => this.OnChangeCheckedViewModeExecute(param),
                        param => this.CanChangeCheckedViewModeColor
                        );
                }
                return _ChangeCheckedViewModeCommand;
            }
        }

        public void OnChangeCheckedViewModeExecute(object parameter)
        {
            // Only re-raises the shape collections. The mode itself changes through the bound
            // isViewMode flags, and the rebuilt shapes capture the new mode as a fixed binding
            // source.
            RaisePropertyChanged("Arrows");
            RaisePropertyChanged("TextItems");

            RaisePropertyChanged("LinealArrows");
            RaisePropertyChanged("SymmetricalArrows");
        }

        private bool CanChangeCheckedViewModeColor
        {
            get
            {
                return true;
            }
        }

        //Считаем ZOOM вручную карту тока и напряжения
        public double ZoomU {
            get
            {
                // Every read writes the zoom back into the parent's MaxU. In automatic mode the
                // parent's setter drops the write. In manual mode SetValue fires
                // OnMaximusUPropertyChange only when the value differs, and that callback calls
                // setDefaultZoomU and updateItems.
                _parent.MaxU = zoomManager.Current_Zoom_U.Value;
                return zoomManager.Current_Zoom_U.Value;
            }
        }

        public double ZoomI
        {
            get
            {
                // Same write-back to the parent's MaxI as in ZoomU.
                _parent.MaxI = zoomManager.Current_Zoom_I.Value;
                return zoomManager.Current_Zoom_I.Value;
            }
        }

        public void OptimizeValue()
        {
            // double.MinValue is the starting maximum, so with no channels of a type that sentinel
            // reaches SetZoom_U or SetZoom_I unchanged. Every non-current type counts as voltage
            // here. Example: currents 2 and -5 with a voltage of 100 give SetZoom_I(5) and
            // SetZoom_U(100).
            double tempU= double.MinValue;
            double tempI = double.MinValue;
            if (_items != null)
            {
                foreach (IAnalogChanel channel in _items)
                {
                    if (channel.Type == (int)TypeAnalogChanel.Current)
                    {
                        if (Math.Abs(channel.Amp) > tempI)
                        {
                            tempI = Math.Abs(channel.Amp);
                        }
                    }
                    else
                    {
                        if (Math.Abs(channel.Amp) > tempU)
                        {
                            tempU = Math.Abs(channel.Amp);
                        }
                    }
                }
            }

            zoomManager.SetZoom_U(tempU);
            zoomManager.SetZoom_I(tempI);
        }

        public void OptimizeI()
        {
            // Current-only variant of OptimizeValue. voidAutomaticOptimization calls it when the
            // current zoom may shrink, and it always writes through SetZoom_I.
            double temp = double.MinValue;

            if (_items != null)
            {
                foreach (IAnalogChanel channel in _items)
                {

                    if (channel.Type == (int)TypeAnalogChanel.Current)
                    {
                        if (Math.Abs(channel.Amp) > temp)
                        {
                            temp = Math.Abs(channel.Amp);
                        }
                    }
                }
            }
            zoomManager.SetZoom_I(temp);
        }

        public void OptimizeU()
        {
            double temp = double.MinValue;

            if (_items != null)
            {
                foreach (IAnalogChanel channel in _items)
                {

                    if (channel.Type != (int)TypeAnalogChanel.Current)
                    {
                        if (Math.Abs(channel.Amp) > temp)
                        {
                            temp = Math.Abs(channel.Amp);
                        }
                    }
                }
            }

            // In automatic mode the fitted value goes through SetZoom_U. Otherwise it goes through
            // the parent's setMaxU, which stores it with setVal after its near-zero guard.
            if (applyZooming)
            {
                zoomManager.SetZoom_U(temp);
            }
            else
            {
                _parent.setMaxU(temp);
            }   
        }

        public IEnumerable<Ellipse> ZoomCircles
        {
            get
            {
                //рассчет шага окружностей
                int count_circle = applyZooming ? zoomManager.Current_Zoom_U.Count_circle : 5;

                // Automatic mode takes the circle count from the current voltage zoom step; manual
                // mode always uses 5. The step is 150 / count, and count - 1 circles are yielded,
                // leaving out the one at radius 150. Example: count 5 gives a step of 30 and
                // circles of radius 30, 60, 90 and 120; count 1 yields none.
                double difference_radius = 150.0 / count_circle;
                double current_radius = difference_radius;

                // The Resources indexer searches only this control's own dictionary and returns
                // null for a missing key, unlike FindResource.
                Style st = (Style)_parent.Resources["GridStyle"];
                SolidColorBrush color = (SolidColorBrush)_parent.Resources["GridColor"];
                for (int i = 0; i < count_circle - 1; i++)
                {

                    Ellipse elips = new Ellipse();
                    // Width and height are the diameter and the top-left corner is offset by the
                    // radius, so each circle is centred on (150,150).
                    elips.Width = elips.Height = current_radius * 2;

                    Canvas.SetLeft(elips, 150 - current_radius);
                    Canvas.SetTop(elips, 150 - current_radius);

                    elips.Style = st;
                    elips.Stroke = color;
                    // yield makes the collection lazy, so each enumeration by a view creates new
                    // Ellipse objects.
                    yield return elips;
                    current_radius += difference_radius;
                }
            }
        }

        public IEnumerable<System.Windows.Shapes.Line> ZoomLines
        {
            get
            {
                int angle = 0;
                Style style_grid = (Style)_parent.Resources["GridStyle"];
                SolidColorBrush color_grid = (SolidColorBrush)_parent.Resources["GridColor"];
                Style style_axis = (Style)_parent.Resources["AxisStyle"];
                SolidColorBrush color_axis = (SolidColorBrush)_parent.Resources["AxisColor"];
                while (angle < 360)
                {

                    // Spokes every 30 degrees give 12 lines from the centre out to radius 150. y
                    // is 150 minus the imaginary part, so positive angles point up. Example: angle
                    // 30 ends at (279.9, 75). turnGradus is not applied, and a quarter turn leaves
                    // the same set of spokes in any case.
                    System.Numerics.Complex value = Complex.FromPolarCoordinates(150, angle * Math.PI / 180);
                    System.Windows.Shapes.Line myLine = new System.Windows.Shapes.Line();

                    myLine.X1 = 150;
                    myLine.X2 = 150 + value.Real;
                    myLine.Y1 = 150;
                    myLine.Y2 = 150 - value.Imaginary;

                    // The four axis directions use AxisStyle and AxisColor; the other eight spokes
                    // use the grid resources.
                    if (angle == 0 || angle == 90 || angle == 180 || angle == 270)
                    {
                        myLine.Style = style_axis;
                        myLine.Stroke = color_axis;
                    }
                    else
                    {
                        myLine.Style = style_grid;
                        myLine.Stroke = color_grid;
                    }


                    yield return myLine;
                    angle += 30; // step
                }
            }
        }

        #region ДЛЯ ФАЗОРА
        public IEnumerable<Path> Arrows
        {
            get
            {
                // Walks top groups, then Type sub-groups, then channels, and yields one arrow per
                // channel in every mode. The converter returns no geometry when the channel's type
                // is not in Phase mode. Each enumeration builds new Path objects and new converter
                // instances.
                if (this.Items != null)
                {
                    count1 = count1 + 1;

                    foreach (var g1 in groupItems)
                    {
                        var g = (CollectionViewGroup)g1;

                        groupParent = g.Items;
                        foreach (var g2 in groupParent)
                        {
                            CollectionViewGroup collectionViewGroup = (CollectionViewGroup)g2;
                            l1 = collectionViewGroup.Items;
                            foreach (var item in l1)
                            {
                                IAnalogChanel channel = (IAnalogChanel)item;

                                Path path = null;

                                path = new Path();
                                // Initial visibility only. The Visibility binding set below
                                // replaces it with the same Amp != 0 rule and then follows changes
                                // to Amp.
                                path.Visibility = channel.Amp == 0 ? Visibility.Hidden : Visibility.Visible;
                                //генерируем имя brush по identifier и type.
                                str = getNameColorResource(channel.Identifier,  channel.Type);
                                path.StrokeThickness = StrokeThickness;
                                path.Stroke = (Brush)_parent.Resources[str];
                                path.Fill = (Brush)_parent.Resources[str];
                                PathGeometry geometry = new PathGeometry();
                                path.Data = geometry;

                                // Voltage and every other non-current type use the voltage zoom.
                                // The angle is converted to radians and rotated by turnGradus.
                                // Example: a 30 degree channel with turnGradus 90 is plotted at
                                // 120 degrees.
                                double current_zoom = (channel.Type != (int)TypeAnalogChanel.Current) ? zoomManager.Current_Zoom_U.Value : zoomManager.Current_Zoom_I.Value;
                                Complex p0 = new Complex(0, 0);
                                Complex p1 = p0 + Complex.FromPolarCoordinates(channel.Amp, getAngleInRadian(channel.Angle) + turnGradus * (Math.PI) / 180);
                                // This draws into a new geometry with the current zoom. SetBinding
                                // below replaces path.Data with the converter's output once the
                                // binding resolves.
                                BuildLineArrow(p0, p1, current_zoom, geometry, channel.Type != (int)TypeAnalogChanel.Current ? voltageViewMode : currentViewMode);

                                // Positions matter: ComplexToPathConverter reads Amp at 0, Angle
                                // at 1, Type at 3, turnGradus at 6, the view mode at 7 and this
                                // view model at 8. The Amp, Angle, Type and zoom inputs are bound
                                // by path, so they update when their sources raise change
                                // notifications.
                                MultiBinding b00 = new MultiBinding();
                                b00.Converter = new ComplexToPathConverter();
                                b00.Bindings.Add(new Binding() { Source = channel, Path = new PropertyPath("Amp", new object[0]) });
                                b00.Bindings.Add(new Binding() { Source = channel, Path = new PropertyPath("Angle", new object[0]) });
                                b00.Bindings.Add(new Binding() { Source = this, Path = channel.Type != (int)TypeAnalogChanel.Current ? new PropertyPath("MaxU_manual", new object[0]) : new PropertyPath("MaxI_manual", new object[0]) });
                                b00.Bindings.Add(new Binding() { Source = channel, Path = new PropertyPath("Type", new object[0]) });
                                b00.Bindings.Add(new Binding() { Source = this, Path = new PropertyPath("ApplyZooming", new object[0]) });
                                b00.Bindings.Add(new Binding() { Source = this, Path = channel.Type != (int)TypeAnalogChanel.Current ? new PropertyPath("ZoomU", new object[0]) : new PropertyPath("ZoomI", new object[0]) });
                                // A binding with a source and no path passes that boxed value as
                                // it was when the arrow was built. Later rotations or mode changes
                                // reach the drawing only when the collection is rebuilt.
                                b00.Bindings.Add(new Binding() { Source = turnGradus });
                                b00.Bindings.Add(new Binding() { Source = channel.Type != (int)TypeAnalogChanel.Current ? voltageViewMode : currentViewMode });
                                b00.Bindings.Add(new Binding() { Source = this });
                                b00.Bindings.Add(new Binding() { Source = this, Path = channel.Type != (int)TypeAnalogChanel.Current ? new PropertyPath("PhaseUUpdate", new object[0]) : new PropertyPath("PhaseIUpdate", new object[0]) });

                                path.SetBinding(Path.DataProperty, b00);

                                MultiBinding b0 = new MultiBinding();
                                b0.Converter = new ComplexToVisibleCanvasConverter();
                                b0.Bindings.Add(new Binding() { Source = channel, Path = new PropertyPath("Amp", new object[0]) });
                                path.SetBinding(Path.VisibilityProperty, b0);

                                yield return path;
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region ДЛЯ ВЕКТОРОВ ТЕКСТА ФАЗОРА

        public IEnumerable<TextBlock> TextItems
        {
            get
            {
                if (this.Items != null)
                {
                    foreach (var g1 in groupItems)
                    {
                        var g = (CollectionViewGroup)g1;

                        groupParent = g.Items;
                        foreach (var g2 in groupParent)
                        {
                            CollectionViewGroup collectionViewGroup = (CollectionViewGroup)g2;
                            l1 = collectionViewGroup.Items;
                            foreach (var item in l1)
                            {
                                IAnalogChanel channel = (IAnalogChanel)item;
                                // Keeps a channel only if it is a current channel while currents
                                // are in Phase mode, or a voltage channel while voltages are in
                                // Phase mode. A channel whose Type is neither current nor voltage
                                // is always skipped here, although Arrows draws it with the
                                // voltage zoom.
                                if ((channel.Type != (int)TypeAnalogChanel.Current || currentViewMode != ViewMode.Phase)
                                  && (channel.Type != (int)TypeAnalogChanel.Voltage || voltageViewMode != ViewMode.Phase))
                                {
                                    continue;
                                }

                                TextBlock textblock = null;

                                textblock = new TextBlock();

                                textblock.Text = channel.Name;
                                textblock.Visibility = channel.Amp == 0 ? Visibility.Hidden : Visibility.Visible;
                                //текст
                                textblock.Style = (Style)_parent.Resources["ArrowFontStyle"];
                                textblock.Foreground = (Brush)_parent.Resources[getNameColorResource(channel.Identifier, channel.Type)];


                                Complex p0 = new Complex(0, 0);
                                Complex p1 = p0 + Complex.FromPolarCoordinates(channel.Amp, getAngleInRadian(channel.Angle) + turnGradus * (Math.PI) / 180);

                                double current_zoom = (channel.Type != (int)TypeAnalogChanel.Current) ? zoomManager.Current_Zoom_U.Value : zoomManager.Current_Zoom_I.Value;

                                // Initial label position at the arrow tip. Example: Amp 50, angle
                                // 0 and zoom 100 give left 225 and top 150. The Canvas.Left and
                                // Canvas.Top bindings below then replace these values with the
                                // converter results, which add the label offsets.
                                Canvas.SetLeft(textblock, 150 + p1.Real / current_zoom * 150);
                                Canvas.SetTop(textblock, 150 - p1.Imaginary / current_zoom * 150);

                                // Same input layout as the arrow binding, but without the tenth
                                // input. The label converters read the zoom at 5, turnGradus at 6
                                // and this view model at 8.
                                MultiBinding b0 = new MultiBinding();
                                b0.Converter = new ComplexToLeftCanvasConverter();
                                b0.Bindings.Add(new Binding() { Source = channel, Path = new PropertyPath("Amp", new object[0]) });
                                b0.Bindings.Add(new Binding() { Source = channel, Path = new PropertyPath("Angle", new object[0]) });
                                b0.Bindings.Add(new Binding() { Source = this, Path = channel.Type != (int)TypeAnalogChanel.Current ? new PropertyPath("MaxU_manual", new object[0]) : new PropertyPath("MaxI_manual", new object[0]) });
                                b0.Bindings.Add(new Binding() { Source = channel, Path = new PropertyPath("Type", new object[0]) });
                                b0.Bindings.Add(new Binding() { Source = this, Path = new PropertyPath("ApplyZooming", new object[0]) });
                                b0.Bindings.Add(new Binding() { Source = this, Path = channel.Type != (int)TypeAnalogChanel.Current ? new PropertyPath("ZoomU", new object[0]) : new PropertyPath("ZoomI", new object[0]) });
                                Binding b_ = new Binding() { Source = turnGradus };
                                Binding b_view_mode = new Binding() { Source = channel.Type != (int)TypeAnalogChanel.Current ? voltageViewMode : currentViewMode };
                                b0.Bindings.Add(b_);
                                b0.Bindings.Add(b_view_mode);
                                b0.Bindings.Add(new Binding() { Source = this });
                                textblock.SetBinding(Canvas.LeftProperty, b0);

                                MultiBinding b1 = new MultiBinding();
                                b1.Converter = new ComplexToTopCanvasConverter();
                                b1.Bindings.Add(new Binding() { Source = channel, Path = new PropertyPath("Amp", new object[0]) });
                                b1.Bindings.Add(new Binding() { Source = channel, Path = new PropertyPath("Angle", new object[0]) });
                                b1.Bindings.Add(new Binding() { Source = this, Path = channel.Type != (int)TypeAnalogChanel.Current ? new PropertyPath("MaxU_manual", new object[0]) : new PropertyPath("MaxI_manual", new object[0]) });
                                b1.Bindings.Add(new Binding() { Source = channel, Path = new PropertyPath("Type", new object[0]) });
                                b1.Bindings.Add(new Binding() { Source = this, Path = new PropertyPath("ApplyZooming", new object[0]) });
                                b1.Bindings.Add(new Binding() { Source = this, Path = channel.Type != (int)TypeAnalogChanel.Current ? new PropertyPath("ZoomU", new object[0]) : new PropertyPath("ZoomI", new object[0]) });
                                Binding b_1 = new Binding() { Source = turnGradus };
                                b1.Bindings.Add(b_1);
                                b1.Bindings.Add(new Binding() { Source = channel.Type != (int)TypeAnalogChanel.Current ? voltageViewMode : currentViewMode });
                                b1.Bindings.Add(new Binding() { Source = this });

                                textblock.SetBinding(Canvas.TopProperty, b1);

                                MultiBinding b2 = new MultiBinding();
                                b2.Converter = new ComplexToVisibleCanvasConverter();
                                b2.Bindings.Add(new Binding() { Source = channel, Path = new PropertyPath("Amp", new object[0]) });
                                textblock.SetBinding(TextBlock.VisibilityProperty, b2);

                                yield return textblock;
                            }
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Maps plot values to canvas pixels with x = 150 + Real * 150 / Maximum and y = 150 -
        /// Imaginary * 150 / Maximum. It appends to geometry one open figure that outlines a shaft
        /// StrokeThickness wide, plus an arrowhead 10 pixels long and 4 pixels to each side, ending
        /// at p1. The figure is appended rather than substituted, so callers clear a reused
        /// geometry first. A frozen geometry is returned untouched.
        /// </summary>
        public static System.Windows.Media.PathGeometry BuildLineArrow(System.Numerics.Complex p0, System.Numerics.Complex p1,
            double Maximum, System.Windows.Media.PathGeometry geometry, VectorViewModel.ViewMode viewMode)
        {
            double p = 10, l = 4; // ширина и высота наконечника стрелки

            double maxHeight = 150;// Высота графика
            double maxWidth = 150; // Ширина графика

            double k_w = maxWidth / Maximum;
            double k_h = maxHeight / Maximum;

            double cos0 = Math.Cos(p1.Phase);
            double sin0 = Math.Sin(p1.Phase);

            List<LineSegment> list = new List<LineSegment>();

            //Координаты для стрелки-наконечника
            double dx = p1.Real - p0.Real;
            double dy = p1.Imaginary - p0.Imaginary;

            // cos0 and sin0 become the direction from p0 to p1, with their signs restored from dx
            // and dy. The Phase-based values above are overwritten.
            cos0 = Math.Abs(dx) / Math.Sqrt(dx * dx + dy * dy);
            sin0 = Math.Abs(dy) / Math.Sqrt(dx * dx + dy * dy);

            if (dx < 0)
                cos0 = -cos0;
            if (dy < 0)
                sin0 = -sin0;

            // The head shrinks in proportion when |p1| in pixels is under 10. Example: Maximum 100
            // and |p1| = 4 give 6 pixels, so p becomes 6 and l becomes 4 * 6 / 10 = 2.4.
            if (p > p1.Magnitude * k_w)
            {
                double nt = Math.Abs(p1.Magnitude) * k_w;
                l = nt * l / p;
                p = nt;
            }


            // The points run from the tail on one side of the shaft to the head base, out to the
            // first head corner, to the tip, to the other corner, then back along the other side
            // of the shaft to the tail. Example: p0 = 0, p1 = 50 at angle 0 and Maximum 100 put
            // the tip at (225,150), the head base at x = 215 and the corners at (215,154) and
            // (215,146).
            list.Add(new LineSegment(new Point(maxWidth + p0.Real * k_w - 0.5 * StrokeThickness * sin0,
                                               maxHeight - p0.Imaginary * k_h - 0.5 * StrokeThickness * cos0), true));
            list.Add(new LineSegment(new Point(maxHeight - 0.5 * StrokeThickness * sin0 + p1.Real * k_w - p * cos0,
                                               maxWidth - 0.5 * StrokeThickness * cos0 - p1.Imaginary * k_h + p * sin0), true));
            list.Add(new LineSegment(new Point(maxHeight + p1.Real * k_w - p * cos0 + l * sin0,
                                               maxWidth - p1.Imaginary * k_h + p * sin0 + l * cos0), true));
            list.Add(new LineSegment(new Point(maxWidth + p1.Real * k_w,
                                               maxHeight - p1.Imaginary * k_h), true));
            list.Add(new LineSegment(new Point(maxHeight + p1.Real * k_w - p * cos0 - l * sin0,
                                               maxWidth - p1.Imaginary * k_h + p * sin0 - l * cos0), true));
            list.Add(new LineSegment(new Point(maxHeight + 0.5 * StrokeThickness * sin0 + p1.Real * k_w - p * cos0,
                                               maxWidth + 0.5 * StrokeThickness * cos0 - p1.Imaginary * k_h + p * sin0), true));
            list.Add(new LineSegment(new Point(maxHeight + p0.Real * k_w + 0.5 * StrokeThickness * sin0,
                                               maxWidth - p0.Imaginary * k_h + 0.5 * StrokeThickness * cos0), true));
            if (geometry.IsFrozen)
                return geometry;
            PathFigure figure = new PathFigure(new Point(maxWidth + p0.Real * k_w, maxHeight - p0.Imaginary * k_h),
                list, false);
            geometry.Figures.Add(figure);

            return geometry;
        }

        /// <summary>
        /// Adjusts the zoom while the converters run and returns the zoom the caller should draw
        /// with. It acts only in automatic mode and works on absolute values. When the value
        /// exceeds the current limit of its type, the zoom is set to that value; when the value has
        /// only changed, a scan of all channels may shrink the zoom. Any exception is swallowed,
        /// and the zoomValue passed in is then returned.
        /// </summary>
        public static double voidAutomaticOptimization(VectorViewModel md, double value, double zoomValue, double maxU, double maxI, int type, ref double value_old)
        {
            //цель - активировать биндинги
            //геометрия изменяется при изменении зума, значит, для активации биндингов
            //достаточно изменить зум
            try
            {
                value = Math.Abs(value);
                value_old = Math.Abs(value_old);
                if (md.applyZooming)
                {
                    // The paired comparison reduces to value + 1e-11 > limit, so a value within
                    // 1e-11 below the limit also qualifies unless it equals the limit exactly. The
                    // value must also differ from value_old by more than 1e-11. Example: voltage
                    // limit 100, value 120 and previous value 90 call SetZoom_U(120); a value of
                    // exactly 100 falls through to the shrink branch.
                    if (
                        (((value - 0.00000000001) > maxU) || ((value + 0.00000000001) > maxU))
                        && value != maxU
                        && (Math.Abs(value - value_old) > 0.00000000001)
                        &&
                        type != (int)TypeAnalogChanel.Current
                        ||
                        (((value - 0.00000000001) > maxI) || ((value + 0.00000000001) > maxI))
                        && value != maxI
                        && (Math.Abs(value - value_old) > 0.00000000001)
                        &&
                        type == (int)TypeAnalogChanel.Current)
                    {
                        //меняем Zoom.
                        if (type != (int)TypeAnalogChanel.Current)
                        {
                            md.zoomManager.SetZoom_U(value);
                        }
                        if (type == (int)TypeAnalogChanel.Current)
                        {
                            md.zoomManager.SetZoom_I(value);
                        }
                        // The zoom to draw with is read back from ZoomManager after SetZoom rather
                        // than taken from value. value_old is passed by ref, but every caller
                        // assigns its own copy again right after this call returns.
                        value_old = value;

                        //тут происходит перерисовка
                        zoomValue = type == (int)TypeAnalogChanel.Current ? md.zoomManager.Current_Zoom_I.Value : md.zoomManager.Current_Zoom_U.Value;
                        md.RaisePropertyChanged("ZoomCircles");
                        md.RaisePropertyChanged("ZoomLines");
                        if (type != (int)TypeAnalogChanel.Current)
                        {
                            md.RaisePropertyChanged("ZoomU");
                        }
                        else
                        {
                            md.RaisePropertyChanged("ZoomI");
                        }

                    }
                    else if (Math.Abs(value - value_old) > 0.00000000001)
                    {
                        //новое значение меньше старого
                        value_old = value;
                        bool changed = false;
                        // Shrinking is considered only when the current zoom lies above the step
                        // just below the one GetZoomByValue picks for this value. OptimizeU then
                        // refits to the largest voltage amplitude across all channels, so one
                        // shrinking channel cannot drop the zoom below another channel's
                        // amplitude.
                        if (type != (int)TypeAnalogChanel.Current
                           && md.zoomManager.Current_Zoom_U.Value > md.zoomManager.zooms_U.PreviousElementFor(md.zoomManager.zooms_U.GetZoomByValue(value)).Value
                            )
                        {
                            md.OptimizeU();
                            changed = zoomValue != md.zoomManager.Current_Zoom_U.Value ? true : false;
                            zoomValue = md.zoomManager.Current_Zoom_U.Value;
                        }
                        if (type == (int)TypeAnalogChanel.Current
                            && md.zoomManager.Current_Zoom_I.Value > md.zoomManager.zooms_I.PreviousElementFor(md.zoomManager.zooms_I.GetZoomByValue(value)).Value
                            )
                        {
                            md.OptimizeI();
                            changed = zoomValue != md.zoomManager.Current_Zoom_I.Value ? true : false;
                            zoomValue = md.zoomManager.Current_Zoom_I.Value;
                        }
                        // Notifications are raised only when the refit changed the zoom, so a
                        // steady value does not re-trigger the bindings.
                        if (changed == true)
                        {
                            md.RaisePropertyChanged("ZoomCircles");
                            md.RaisePropertyChanged("ZoomLines");
                            if (type != (int)TypeAnalogChanel.Current)
                            {
                                md.RaisePropertyChanged("ZoomU");
                            }
                            else
                            {
                                md.RaisePropertyChanged("ZoomI");
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return zoomValue;
        }

        #region ДЛЯ ПРОЕКЦИЙ ФАЗОРА

        public IEnumerable<FrameworkElement> LinealArrows
        {
            get
            {
                // Nothing is produced unless at least one of the two modes is Lineal. Each channel
                // is filtered again below against the mode of its own type.
                if (currentViewMode == ViewMode.Lineal || voltageViewMode == ViewMode.Lineal)
                {
                    if (groupItems != null)
                    {
                        foreach (var g1 in groupItems)
                        {
                            var g = (CollectionViewGroup)g1;


                            groupParent = g.Items;
                            foreach (var g2 in groupParent)
                            {
                                CollectionViewGroup CollectionViewGroup = (CollectionViewGroup)g2;
                                l1 = CollectionViewGroup.Items;
                                // A sub-group whose first item is itself a group ends the walk of
                                // the current top group.
                                if (l1[0] is CollectionViewGroup)
                                {
                                    break;
                                }
                                List<VectorLine> v = new List<VectorLine>();

                                // Pairs are formed cyclically over the Phase-sorted sub-group.
                                // With four channels the first three are paired 0-1, 1-2 and 2-0,
                                // and the fourth is passed as the third argument of each
                                // VectorLine. With three the same pairs have no third channel;
                                // with two the result is 0-1 and 1 alone; with one, the channel
                                // alone. Five or more channels yield no line arrows.
                                if (l1.Count == 4)
                                {
                                    v.Add(new VectorLine((IAnalogChanel)l1[0], (IAnalogChanel)l1[1], (IAnalogChanel)l1[3]));
                                    v.Add(new VectorLine((IAnalogChanel)l1[1], (IAnalogChanel)l1[2], (IAnalogChanel)l1[3]));
                                    v.Add(new VectorLine((IAnalogChanel)l1[2], (IAnalogChanel)l1[0], (IAnalogChanel)l1[3]));
                                }
                                if (l1.Count == 3)
                                {
                                    v.Add(new VectorLine((IAnalogChanel)l1[0], (IAnalogChanel)l1[1], null));
                                    v.Add(new VectorLine((IAnalogChanel)l1[1], (IAnalogChanel)l1[2], null));
                                    v.Add(new VectorLine((IAnalogChanel)l1[2], (IAnalogChanel)l1[0], null));
                                }
                                if (l1.Count == 2)
                                {
                                    v.Add(new VectorLine((IAnalogChanel)l1[0], (IAnalogChanel)l1[1], null));
                                    v.Add(new VectorLine((IAnalogChanel)l1[1], null, null));
                                }
                                if (l1.Count == 1)
                                {
                                    v.Add(new VectorLine((IAnalogChanel)l1[0], null, null));
                                }
                                foreach (VectorLine vl in v)
                                {
                                    IAnalogChanel channel = vl.P1;
                                    IAnalogChanel channel0 = vl.P0;
                                    IAnalogChanel channeln = vl.Pn;

                                    // Same Type filter as TextItems, applied to vl.P1 and the
                                    // Lineal mode.
                                    if ((channel.Type != (int)TypeAnalogChanel.Current || currentViewMode != ViewMode.Lineal)
                                        && (channel.Type != (int)TypeAnalogChanel.Voltage || voltageViewMode != ViewMode.Lineal))
                                    {
                                        continue;
                                    }

                                    Path path = null;

                                    path = new Path();
                                    strBrush = channel.Type == (int)TypeAnalogChanel.Current ? "LinealCurrentColor" : "LinealVoltageColor";
                                    path.StrokeThickness = StrokeThickness;
                                    path.Stroke = (Brush)_parent.Resources[strBrush];
                                    path.Fill = (Brush)_parent.Resources[strBrush];
                                    path.Effect = blurEffect;
                                    PathGeometry geometry = new PathGeometry();
                                    path.Data = geometry;

                                    double current_zoom = (channel.Type != (int)TypeAnalogChanel.Current) ? zoomManager.Current_Zoom_U.Value : zoomManager.Current_Zoom_I.Value;

                                    // The arrow runs from the vl.P0 phasor, or the origin when
                                    // there is none, to the vl.P1 phasor, both rotated by
                                    // turnGradus. When vl.Pn exists its phasor is added to both
                                    // ends, which shifts the arrow without changing its direction
                                    // or length.
                                    Complex p0 = (channel0 != null) ? Complex.FromPolarCoordinates(channel0.Amp, getAngleInRadian(channel0.Angle) + turnGradus * (Math.PI) / 180) : new System.Numerics.Complex(0, 0);
                                    Complex p1 = Complex.FromPolarCoordinates(channel.Amp, getAngleInRadian(channel.Angle) + turnGradus * (Math.PI) / 180);

                                    if (channeln != null)
                                    {
                                        Complex pn = Complex.FromPolarCoordinates(channeln.Amp, getAngleInRadian(channeln.Angle) + turnGradus * (Math.PI) / 180);
                                        p0 = p0 + pn;
                                        p1 = p1 + pn;
                                    }
                                    BuildLineArrow(p0, p1, current_zoom, geometry, ViewMode.Lineal);

                                    MultiBinding b1 = new MultiBinding();
                                    b1.Converter = new ComplexLinealToPathConverter();
                                    b1.Bindings.Add(new Binding() { Source = channel, Path = new PropertyPath("Amp", new object[0]) });
                                    b1.Bindings.Add(new Binding() { Source = channel, Path = new PropertyPath("Angle", new object[0]) });
                                    b1.Bindings.Add(new Binding() { Source = this, Path = channel.Type != (int)TypeAnalogChanel.Current ? new PropertyPath("MaxU_manual", new object[0]) : new PropertyPath("MaxI_manual", new object[0]) });
                                    b1.Bindings.Add(new Binding() { Source = channel, Path = new PropertyPath("Type", new object[0]) });
                                    // Positions 4 to 7 carry the tail and offset channels, and
                                    // ComplexLinealToPathConverter reads
                                    // DependencyProperty.UnsetValue there as 0. It reads Type at
                                    // 3, turnGradus at 10, the mode at 11 and this view model at
                                    // 12.
                                    b1.Bindings.Add(new Binding() { Source = channel0, Path = new PropertyPath("Amp", new object[0]) });
                                    b1.Bindings.Add(new Binding() { Source = channel0, Path = new PropertyPath("Angle", new object[0]) });
                                    b1.Bindings.Add(new Binding() { Source = channeln, Path = new PropertyPath("Amp", new object[0]) });
                                    b1.Bindings.Add(new Binding() { Source = channeln, Path = new PropertyPath("Angle", new object[0]) });
                                    b1.Bindings.Add(new Binding() { Source = this, Path = new PropertyPath("ApplyZooming", new object[0]) });
                                    // l1[0] decides between ZoomU and ZoomI and between the two
                                    // modes. All channels in a Type sub-group share one type, so
                                    // this matches the drawn channel.
                                    b1.Bindings.Add(new Binding() { Source = this, Path = ((IAnalogChanel)l1[0]).Type != (int)TypeAnalogChanel.Current ? new PropertyPath("ZoomU", new object[0]) : new PropertyPath("ZoomI", new object[0]) });

                                    Binding b_ = new Binding() { Source = turnGradus };
                                    Binding b_view_mode = new Binding() { Source = (((IAnalogChanel)l1[0]).Type != (int)TypeAnalogChanel.Current) ? voltageViewMode : currentViewMode };
                                    b1.Bindings.Add(b_);
                                    b1.Bindings.Add(b_view_mode);
                                    b1.Bindings.Add(new Binding() { Source = this });

                                    path.SetBinding(Path.DataProperty, b1);


                                    yield return path;

                                    // подпись линейной величины
                                    TextBlock textblock = new TextBlock();
                                    // The label joins the tip name with the tail name stripped of
                                    // every U and I. Example: tip Ua and tail Ub give Uab; without
                                    // a tail only the tip name remains.
                                    textblock.Text = channel.Name + (channel0 != null ? channel0.Name.Replace("U", "").Replace("I", "") : "");
                                    textblock.Style = (Style)_parent.Resources["ArrowFontStyle"];
                                    textblock.Foreground = (Brush)_parent.Resources[strBrush];

                                    // The label is nudged away from the arrow. When the arrow
                                    // points left it moves left by 20 pixels scaled by the
                                    // horizontal share; when it points up it moves up by 20 pixels
                                    // scaled by the vertical share. Example: an arrow pointing
                                    // straight left moves its label 20 pixels left.
                                    double dx = p1.Real - p0.Real;
                                    double dy = p1.Imaginary - p0.Imaginary;
                                    double cos_korrekt = Math.Abs(dx) / Math.Sqrt(dx * dx + dy * dy);
                                    double sin_korrekt = Math.Abs(dy) / Math.Sqrt(dx * dx + dy * dy);
                                    double left_korrekt = 0;
                                    double top_korrekt = 0;
                                    if (dx < 0)
                                    {
                                        left_korrekt = -20 * cos_korrekt;
                                    }
                                    if (dy > 0)
                                    {
                                        top_korrekt = 20 * sin_korrekt;
                                    }

                                    Canvas.SetLeft(textblock, 150 + p1.Real / current_zoom * 150 + left_korrekt);
                                    Canvas.SetTop(textblock, 150 - p1.Imaginary / current_zoom * 150 - top_korrekt);

                                    textblock.SetBinding(Canvas.LeftProperty, CreateLinealBinding(new LinealComplexToLeftCanvasConverter(), channel, channel0, channeln, (IAnalogChanel)l1[0]));
                                    textblock.SetBinding(Canvas.TopProperty, CreateLinealBinding(new LinealComplexToTopCanvasConverter(), channel, channel0, channeln, (IAnalogChanel)l1[0]));

                                    yield return textblock;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the 13-input binding used by the lineal label converters. The order must match
        /// the indices they read: Amp 0, Angle 1, Type 3, tail Amp and Angle 4 and 5, offset Amp
        /// and Angle 6 and 7, turnGradus 10, mode 11 and view model 12.
        /// </summary>
        private MultiBinding CreateLinealBinding(IMultiValueConverter converter, IAnalogChanel channel, IAnalogChanel channel0, IAnalogChanel channeln, IAnalogChanel firstChannel)
        {
            MultiBinding binding = new MultiBinding();
            binding.Converter = converter;
            binding.Bindings.Add(new Binding() { Source = channel, Path = new PropertyPath("Amp", new object[0]) });
            binding.Bindings.Add(new Binding() { Source = channel, Path = new PropertyPath("Angle", new object[0]) });
            binding.Bindings.Add(new Binding() { Source = this, Path = channel.Type != (int)TypeAnalogChanel.Current ? new PropertyPath("MaxU_manual", new object[0]) : new PropertyPath("MaxI_manual", new object[0]) });
            binding.Bindings.Add(new Binding() { Source = channel, Path = new PropertyPath("Type", new object[0]) });
            binding.Bindings.Add(new Binding() { Source = channel0, Path = new PropertyPath("Amp", new object[0]) });
            binding.Bindings.Add(new Binding() { Source = channel0, Path = new PropertyPath("Angle", new object[0]) });
            binding.Bindings.Add(new Binding() { Source = channeln, Path = new PropertyPath("Amp", new object[0]) });
            binding.Bindings.Add(new Binding() { Source = channeln, Path = new PropertyPath("Angle", new object[0]) });
            binding.Bindings.Add(new Binding() { Source = this, Path = new PropertyPath("ApplyZooming", new object[0]) });
            binding.Bindings.Add(new Binding() { Source = this, Path = firstChannel.Type != (int)TypeAnalogChanel.Current ? new PropertyPath("ZoomU", new object[0]) : new PropertyPath("ZoomI", new object[0]) });
            binding.Bindings.Add(new Binding() { Source = turnGradus });
            binding.Bindings.Add(new Binding() { Source = firstChannel.Type != (int)TypeAnalogChanel.Current ? voltageViewMode : currentViewMode });
            binding.Bindings.Add(new Binding() { Source = this });
            return binding;
        }

        public IEnumerable<FrameworkElement> SymmetricalArrows
        {
            get
            {
                // Unlike LinealArrows, this walk runs in every mode. The per-entry filter below
                // drops entries whose type is not in Symmetric mode.
                if (groupItems != null)
                {
                    foreach (var g1 in groupItems)
                    {
                        var g = (CollectionViewGroup)g1;
                        ReadOnlyObservableCollection<object> groupParent = g.Items;
                        foreach (var g2 in groupParent)
                        {
                            CollectionViewGroup collectionViewGroup = (CollectionViewGroup)g2;
                            ReadOnlyObservableCollection<object> l1 = collectionViewGroup.Items;
                            if (l1[0] is CollectionViewGroup)
                            {
                                break;
                            }
                            List<VectorSymmetrical> v = new List<VectorSymmetrical>();

                            System.Numerics.Complex Z = new System.Numerics.Complex();

                            //По умолчанию есть транс-я линии
                            IAnalogChanel ZC = null;

                            // A fourth channel becomes the offset Z. The initial arrows start at
                            // Z, and Z is added to every component. Z uses the channel's angle
                            // without turnGradus.
                            if (l1.Count == 4)
                            {
                                Z = Complex.FromPolarCoordinates(((IAnalogChanel)l1[3]).Amp, getAngleInRadian(((IAnalogChanel)l1[3]).Angle));
                                ZC = (IAnalogChanel)l1[3];
                            }

                            // Missing channels and channels with Phase -1 contribute a zero phasor
                            // to the three inputs of the FromPhaseToSymmetrical calls.
                            System.Numerics.Complex z0 = ((IAnalogChanel)l1[0]).Phase != -1 ? Complex.FromPolarCoordinates(((IAnalogChanel)l1[0]).Amp, getAngleInRadian(((IAnalogChanel)l1[0]).Angle) + turnGradus * (Math.PI) / 180) : new System.Numerics.Complex(0, 0);

                            System.Numerics.Complex z1;
                            if (l1.Count >= 2)
                            {
                                z1 = ((IAnalogChanel)l1[1]).Phase != -1 ? Complex.FromPolarCoordinates(((IAnalogChanel)l1[1]).Amp, getAngleInRadian(((IAnalogChanel)l1[1]).Angle) + turnGradus * (Math.PI) / 180) : new System.Numerics.Complex(0, 0);
                            }
                            else
                            {
                                z1 = new System.Numerics.Complex();
                            }

                            System.Numerics.Complex z2;
                            if (l1.Count >= 3)
                            {
                                z2 = ((IAnalogChanel)l1[2]).Phase != -1 ? Complex.FromPolarCoordinates(((IAnalogChanel)l1[2]).Amp, getAngleInRadian(((IAnalogChanel)l1[2]).Angle) + turnGradus * (Math.PI) / 180) : new System.Numerics.Complex(0, 0);
                            }
                            else
                            {
                                z2 = new System.Numerics.Complex();
                            }

                            System.Numerics.Complex current0 = Z + QuaneDor.Info.GarsaVex.FromPhaseToSymmetrical0(z0, z1, z2);
                            System.Numerics.Complex current1 = Z + QuaneDor.Info.GarsaVex.FromPhaseToSymmetrical1(z0, z1, z2);
                            System.Numerics.Complex current2 = Z + QuaneDor.Info.GarsaVex.FromPhaseToSymmetrical2(z0, z1, z2);

                            // The list order is component 1, component 2, component 0. Each entry
                            // is tagged with a channel of the sub-group only to supply its Type,
                            // falling back to l1[0] when the sub-group is short.
                            v.Add(new VectorSymmetrical(current1, l1.Count > 1 ? (IAnalogChanel)l1[1] : (IAnalogChanel)l1[0]));
                            v.Add(new VectorSymmetrical(current2, l1.Count > 2 ? (IAnalogChanel)l1[2] : (IAnalogChanel)l1[0]));
                            v.Add(new VectorSymmetrical(current0, (IAnalogChanel)l1[0]));

                            // i counts the entries actually drawn. The same number becomes the
                            // label suffix and the symType passed to the converters, which pick
                            // FromPhaseToSymmetrical0, 1 or 2 by comparing it with the
                            // SymmetryType values. Example: when all three entries are drawn, the
                            // voltage labels are U0, U1 and U2 in list order.
                            int i = 0;
                            int j = 0;
                            foreach (VectorSymmetrical vl in v)
                            {
                                j++;
                                if (j == 4)
                                {
                                    break;
                                }
                                if ((vl.phase_vector.Type != (int)TypeAnalogChanel.Current || currentViewMode != ViewMode.Symmetric)
                                    && (vl.phase_vector.Type != (int)TypeAnalogChanel.Voltage || voltageViewMode != ViewMode.Symmetric))
                                {
                                    continue;
                                }
                                Path path = null;

                                path = new Path();
                                string strBrush = vl.phase_vector.Type == (int)TypeAnalogChanel.Current ? "SymmetricCurrentColor" : "SymmetricVoltageColor";
                                path.StrokeThickness = StrokeThickness;
                                path.Stroke = (Brush)_parent.Resources[strBrush];
                                path.Fill = (Brush)_parent.Resources[strBrush];
                                path.Effect = blurEffect;
                                PathGeometry geometry = new PathGeometry();
                                path.Data = geometry;

                                double current_zoom = (vl.phase_vector.Type != (int)TypeAnalogChanel.Current) ? zoomManager.Current_Zoom_U.Value : zoomManager.Current_Zoom_I.Value;

                                // Initial geometry from Z to the component's end. The Data binding
                                // below replaces it with the converter's arrow, which starts at
                                // the origin.
                                BuildLineArrow(Z, vl.P, current_zoom, geometry, ViewMode.Symmetric);

                                MultiBinding b1 = new MultiBinding();
                                b1.Converter = new ComplexSymmetricToPathConverter();
                                b1.Bindings.Add(new Binding() { Source = (IAnalogChanel)l1[0], Path = new PropertyPath("Amp", new object[0]) });
                                b1.Bindings.Add(new Binding() { Source = (IAnalogChanel)l1[0], Path = new PropertyPath("Angle", new object[0]) });
                                b1.Bindings.Add(new Binding() { Source = this, Path = ((IAnalogChanel)l1[0]).Type != (int)TypeAnalogChanel.Current ? new PropertyPath("MaxU_manual", new object[0]) : new PropertyPath("MaxI_manual", new object[0]) });
                                b1.Bindings.Add(new Binding() { Source = (IAnalogChanel)l1[0], Path = new PropertyPath("Type", new object[0]) });
                                b1.Bindings.Add(new Binding() { Source = l1.Count >= 2 ? (IAnalogChanel)l1[1] : null, Path = l1.Count >= 2 ? new PropertyPath("Amp", new object[0]) : null });
                                b1.Bindings.Add(new Binding() { Source = l1.Count >= 2 ? (IAnalogChanel)l1[1] : null, Path = l1.Count >= 2 ? new PropertyPath("Angle", new object[0]) : null });
                                b1.Bindings.Add(new Binding() { Source = l1.Count >= 3 ? (IAnalogChanel)l1[2] : null, Path = l1.Count >= 3 ? new PropertyPath("Amp", new object[0]) : null });
                                b1.Bindings.Add(new Binding() { Source = l1.Count >= 3 ? (IAnalogChanel)l1[2] : null, Path = l1.Count >= 3 ? new PropertyPath("Angle", new object[0]) : null });
                                b1.Bindings.Add(new Binding() { Source = this, Path = new PropertyPath("ApplyZooming", new object[0]) });
                                b1.Bindings.Add(new Binding() { Source = this, Path = ((IAnalogChanel)l1[0]).Type != (int)TypeAnalogChanel.Current ? new PropertyPath("ZoomU", new object[0]) : new PropertyPath("ZoomI", new object[0]) });

                                Binding b_ = new Binding() { Source = turnGradus };
                                Binding b_view_mode = new Binding() { Source = (((IAnalogChanel)l1[0]).Type != (int)TypeAnalogChanel.Current) ? voltageViewMode : currentViewMode };
                                b1.Bindings.Add(b_);
                                b1.Bindings.Add(b_view_mode);
                                b1.Bindings.Add(new Binding() { Source = this });
                                // Index 13 is the fixed symType. Indices 14 to 16 are the Phase
                                // values of the first three channels, which the converters compare
                                // with -1. Indices 17 and 18 are the fourth channel's Amp and
                                // Angle, or constant zeros.
                                b1.Bindings.Add(new Binding() { Source = i });
                                b1.Bindings.Add(new Binding() { Source = (IAnalogChanel)l1[0], Path = new PropertyPath("Phase", new object[0]) });
                                b1.Bindings.Add(new Binding() { Source = l1.Count >= 2 ? (IAnalogChanel)l1[1] : null, Path = l1.Count >= 2 ? new PropertyPath("Phase", new object[0]) : null });
                                b1.Bindings.Add(new Binding() { Source = l1.Count >= 3 ? (IAnalogChanel)l1[2] : null, Path = l1.Count >= 3 ? new PropertyPath("Phase", new object[0]) : null });
                                //Если используется линия, то дополнительно есть два дополнительных параметра
                                if (ZC != null)
                                {
                                    b1.Bindings.Add(new Binding() { Source = l1[3], Path = new PropertyPath("Amp", new object[0]) });
                                    b1.Bindings.Add(new Binding() { Source = l1[3], Path = new PropertyPath("Angle", new object[0]) });
                                }
                                else
                                {
                                    b1.Bindings.Add(new Binding() { Source = 0.0 });
                                    b1.Bindings.Add(new Binding() { Source = 0.0 });
                                }

                                path.SetBinding(Path.DataProperty, b1);
                                yield return path;

                                // подпись симметричной составляющей
                                TextBlock textblock = new TextBlock();
                                textblock.Text = (vl.phase_vector.Type != (int)TypeAnalogChanel.Current ? "U" : "I") + i;
                                textblock.Style = (Style)_parent.Resources["ArrowFontStyle"];
                                textblock.Foreground = (Brush)_parent.Resources[strBrush];

                                double top_korrekt = 0;
                                // Labels are pushed 15 pixels outward: up by 15·sin when the
                                // component points into the upper half, and left by 15·|cos| when
                                // it points left. Example: a component at 180 degrees moves 15
                                // pixels left and does not move vertically.
                                if (vl.P.Phase > 0 && vl.P.Phase < Math.PI)
                                {
                                    top_korrekt = Math.Sin(vl.P.Phase) * 15;
                                }
                                double left_korrekt = 0;
                                if (vl.P.Phase > Math.PI / 2 || vl.P.Phase < -Math.PI / 2)
                                {
                                    left_korrekt = Math.Cos(vl.P.Phase) * 15;
                                }

                                Canvas.SetLeft(textblock, 150 + vl.P.Real / current_zoom * 150 + left_korrekt);
                                Canvas.SetTop(textblock, 150 - vl.P.Imaginary / current_zoom * 150 - top_korrekt);

                                textblock.SetBinding(Canvas.LeftProperty, CreateSymmetricBinding(new SymmetricComplexToLeftCanvasConverter(), l1, ZC, i));
                                textblock.SetBinding(Canvas.TopProperty, CreateSymmetricBinding(new SymmetricComplexToTopCanvasConverter(), l1, ZC, i));

                                i++;
                                yield return textblock;
                            }


                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the 19-input binding for the symmetric label converters, in the same order as the
        /// path binding in SymmetricalArrows. When fewer than three channels exist, the missing
        /// positions get bindings with neither source nor path; the converters test those inputs
        /// for null and use 0.
        /// </summary>
        private MultiBinding CreateSymmetricBinding(IMultiValueConverter converter, ReadOnlyObservableCollection<object> items, IAnalogChanel lineChannel, int symType)
        {
            IAnalogChanel first = (IAnalogChanel)items[0];
            MultiBinding binding = new MultiBinding();
            binding.Converter = converter;
            binding.Bindings.Add(new Binding() { Source = first, Path = new PropertyPath("Amp", new object[0]) });
            binding.Bindings.Add(new Binding() { Source = first, Path = new PropertyPath("Angle", new object[0]) });
            binding.Bindings.Add(new Binding() { Source = this, Path = first.Type != (int)TypeAnalogChanel.Current ? new PropertyPath("MaxU_manual", new object[0]) : new PropertyPath("MaxI_manual", new object[0]) });
            binding.Bindings.Add(new Binding() { Source = first, Path = new PropertyPath("Type", new object[0]) });
            binding.Bindings.Add(new Binding() { Source = items.Count >= 2 ? (IAnalogChanel)items[1] : null, Path = items.Count >= 2 ? new PropertyPath("Amp", new object[0]) : null });
            binding.Bindings.Add(new Binding() { Source = items.Count >= 2 ? (IAnalogChanel)items[1] : null, Path = items.Count >= 2 ? new PropertyPath("Angle", new object[0]) : null });
            binding.Bindings.Add(new Binding() { Source = items.Count >= 3 ? (IAnalogChanel)items[2] : null, Path = items.Count >= 3 ? new PropertyPath("Amp", new object[0]) : null });
            binding.Bindings.Add(new Binding() { Source = items.Count >= 3 ? (IAnalogChanel)items[2] : null, Path = items.Count >= 3 ? new PropertyPath("Angle", new object[0]) : null });
            binding.Bindings.Add(new Binding() { Source = this, Path = new PropertyPath("ApplyZooming", new object[0]) });
            binding.Bindings.Add(new Binding() { Source = this, Path = first.Type != (int)TypeAnalogChanel.Current ? new PropertyPath("ZoomU", new object[0]) : new PropertyPath("ZoomI", new object[0]) });
            binding.Bindings.Add(new Binding() { Source = turnGradus });
            binding.Bindings.Add(new Binding() { Source = first.Type != (int)TypeAnalogChanel.Current ? voltageViewMode : currentViewMode });
            binding.Bindings.Add(new Binding() { Source = this });
            binding.Bindings.Add(new Binding() { Source = symType });
            binding.Bindings.Add(new Binding() { Source = first, Path = new PropertyPath("Phase", new object[0]) });
            binding.Bindings.Add(new Binding() { Source = items.Count >= 2 ? (IAnalogChanel)items[1] : null, Path = items.Count >= 2 ? new PropertyPath("Phase", new object[0]) : null });
            binding.Bindings.Add(new Binding() { Source = items.Count >= 3 ? (IAnalogChanel)items[2] : null, Path = items.Count >= 3 ? new PropertyPath("Phase", new object[0]) : null });
            if (lineChannel != null)
            {
                binding.Bindings.Add(new Binding() { Source = items[3], Path = new PropertyPath("Amp", new object[0]) });
                binding.Bindings.Add(new Binding() { Source = items[3], Path = new PropertyPath("Angle", new object[0]) });
            }
            else
            {
                binding.Bindings.Add(new Binding() { Source = 0.0 });
                binding.Bindings.Add(new Binding() { Source = 0.0 });
            }
            return binding;
        }

        #endregion


        #region КОНВЕРТЕРЫ
        public class GroupConverter : ConvertorBase
        {
            public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                // Key for the first grouping level: the GUID string of the channel's Parent when
                // that object implements IAnalogInfo, otherwise null, so all channels without such
                // a parent share one group. The property is found by reflection on the runtime
                // type, so any channel class with a Parent property works.
                PropertyInfo prop = value.GetType().GetProperty("Parent");
                if (prop == null)
                    return null;

                object Parent = prop.GetValue(value, null);

                if (Parent == null)
                    return Parent;

                IAnalogInfo T = Parent as IAnalogInfo;
                if (T == null)
                {
                    return T;
                }
                return T.GUID.ToString();
            }
        }
        #endregion


        #region ДЛЯ ФАЗОРА

        [ValueConversion(typeof(Complex), typeof(Geometry))]
        public class ComplexToPathConverter : IMultiValueConverter
        {

            /// <summary>
            /// Arrows creates a new converter instance for each arrow, so value_old (the amplitude
            /// at the previous conversion) and the reused geometry are per-arrow state.
            /// </summary>
            double value_old = 0;
            public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                VectorViewModel md = (VectorViewModel)values[8];
                VectorViewModel.ViewMode viewMode = (VectorViewModel.ViewMode)values[7];
                double value = (double)values[0];

                Complex p1 = values[0] != null && values[1] != null ? Complex.FromPolarCoordinates((double)values[0], md.getAngleInRadian((double)values[1]) + (double)values[6] * (Math.PI) / 180) : Complex.Zero;
                double value_2 = (double)values[0];

                double current_zoom;

                double maxTempU = 0;
                double maxTempI = 0;

                int type = (int)values[3];
                maxTempU = md.zoomManager.Current_Zoom_U.Value;
                maxTempI = md.zoomManager.Current_Zoom_I.Value;

                current_zoom = type == (int)TypeAnalogChanel.Current ? md.zoomManager.Current_Zoom_I.Value : md.zoomManager.Current_Zoom_U.Value;

                // The amplitude may move the zoom only in automatic mode and only while this
                // channel's type is shown as phasors. The returned zoom is used for this drawing
                // even if the notifications raised inside trigger another pass.
                if (md.applyZooming)
                {

                    if (md.voltageViewMode == ViewMode.Phase && type != (int)TypeAnalogChanel.Current
                        || md.currentViewMode == ViewMode.Phase && type == (int)TypeAnalogChanel.Current)
                    {
                        current_zoom = VectorViewModel.voidAutomaticOptimization(md, value, current_zoom, maxTempU, maxTempI, type, ref value_old);
                    }
                }
                value_old = value;

                // The same PathGeometry object is cleared, refilled and returned on every call, so
                // the Path keeps one geometry instance across updates.
                geometry.Clear();

                PathGeometry path = VectorViewModel.BuildLineArrow(new Complex(0, 0), p1, current_zoom, geometry, viewMode);

                //Когда напряжение или ток 0 - ничего не рисуем, если фазор
                //Также - если линейный или симметричный
                if (value == 0 || viewMode == VectorViewModel.ViewMode.Lineal || viewMode == VectorViewModel.ViewMode.Symmetric)
                {
                    // Null Data hides the arrow when the amplitude is zero and in Lineal or
                    // Symmetric mode, where LinealArrows and SymmetricalArrows draw instead. The
                    // view mode at index 7 is the value captured when the arrow was built.
                    return null;
                }

                return path;
            }

            public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
            {
                throw new NotSupportedException();
            }

            private PathGeometry geometry = new PathGeometry();
        }

        [ValueConversion(typeof(Complex), typeof(Geometry))]
        public class ComplexToLeftCanvasConverter : IMultiValueConverter
        {
            public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                VectorViewModel md = (VectorViewModel)values[8];
                Complex p1 = values[0] != null && values[1] != null ? Complex.FromPolarCoordinates((double)values[0], md.getAngleInRadian((double)values[1]) + (double)values[6] * (Math.PI) / 180) : Complex.Zero;
                // Uses the bound zoom at index 5 rather than reading ZoomManager.
                double current_zoom = (double)values[5];

                double phi_korrekt = 0;
                // Labels of arrows pointing left move left by 20·|cos|. Positions above 150 are
                // then pulled back 30 pixels, and negative positions are pushed forward 30.
                // Example: Amp 50, angle 0 and zoom 100 give 225, reduced to 195; Amp 100 at angle
                // 180 gives 150 - 150 - 20 = -20, raised to 10.
                if (p1.Phase > Math.PI / 2 | p1.Phase < -Math.PI / 2)
                {
                    phi_korrekt = Math.Cos(p1.Phase) * 20;
                }

                double canvas = 150 + p1.Real / current_zoom * 150 + phi_korrekt;

                if (canvas > 150)
                {
                    canvas = canvas - 30;
                }
                if (canvas < 0)
                {
                    canvas = canvas + 30;
                }

                return canvas;
            }

            public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
            {
                throw new NotSupportedException();
            }
        }

        [ValueConversion(typeof(Complex), typeof(Geometry))]
        public class ComplexToTopCanvasConverter : IMultiValueConverter
        {
            public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                VectorViewModel md = (VectorViewModel)values[8];
                Complex p1 = values[0] != null && values[1] != null ? Complex.FromPolarCoordinates((double)values[0], md.getAngleInRadian((double)values[1]) + (double)values[6] * (Math.PI) / 180) : Complex.Zero;
                double current_zoom = (double)values[5];

                double phi_korrekt = 0;
                // Labels of arrows in the upper half move up by 20·sin, then the same 30-pixel
                // folding applies. Example: Amp 100 at 90 degrees with zoom 100 gives 150 - 150 -
                // 20 = -20, raised to 10.
                if (p1.Phase > 0 & p1.Phase < Math.PI)
                {
                    phi_korrekt = Math.Sin(p1.Phase) * 20;
                }

                double canvas = 150 - p1.Imaginary / current_zoom * 150 - phi_korrekt;

                if (canvas > 150)
                {
                    canvas = canvas - 30;
                }
                if (canvas < 0)
                {
                    canvas = canvas + 30;
                }

                return canvas;
            }

            public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
            {
                throw new NotSupportedException();
            }
        }

        [ValueConversion(typeof(Complex), typeof(Geometry))]
        public class ComplexToVisibleCanvasConverter : IMultiValueConverter
        {
            public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                // Zero amplitude hides the element; any non-zero value, negative included, shows
                // it.
                return ((double)values[0] != 0) ? Visibility.Visible : Visibility.Hidden;
            }

            public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
            {
                throw new NotSupportedException();
            }
        }
        #endregion

        #region ДЛЯ ПРОЕКЦИЙ ФАЗОРА

        [ValueConversion(typeof(Complex), typeof(Geometry))]
        public class ComplexLinealToPathConverter : IMultiValueConverter
        {

            double value_old = 0;
            public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                double VA = (double)values[0];
                double VA_N = (double)values[1];
                Complex p0;
                Complex pn;
                Complex p1;

                int type = (int)values[3];
                // Indices 4 to 7 default to 0 when unset, so a missing tail puts p0 at the origin
                // and a missing offset leaves pn at zero.
                double A0 = (values[4] != DependencyProperty.UnsetValue) ? (double)values[4] : 0;
                double AN0 = (values[5] != DependencyProperty.UnsetValue) ? (double)values[5] : 0;
                double ANGLE_AN0 = (values[6] != DependencyProperty.UnsetValue) ? (double)values[6] : 0;
                double ANGLE_ZERO = (values[7] != DependencyProperty.UnsetValue) ? (double)values[7] : 0;
                bool ZeroIsNull = (bool)values[8];
                double phase = (double)values[9];
                double grad = (double)values[10];
                ViewMode viewMode = (ViewMode)values[11];
                VectorViewModel md = (VectorViewModel)values[12];


                p0 = Complex.FromPolarCoordinates(A0, md.getAngleInRadian(AN0) + grad * (Math.PI) / 180);
                p1 = Complex.FromPolarCoordinates(VA, md.getAngleInRadian(VA_N) + grad * (Math.PI) / 180);

                // geom is the larger magnitude of the two rotated ends before the offset is added,
                // and this value is what may move the zoom.
                double geom = Math.Abs(Math.Max((p0).Magnitude, (p1).Magnitude));


                pn = Complex.FromPolarCoordinates(ANGLE_AN0, md.getAngleInRadian(ANGLE_ZERO));


                p0 = p0 + pn;
                p1 = p1 + pn;


                geometry.Clear();

                double current_zoom;

                double maxTempU = 0;
                double maxTempI = 0;

                maxTempU = md.zoomManager.Current_Zoom_U.Value;
                maxTempI = md.zoomManager.Current_Zoom_I.Value;

                current_zoom = type == (int)TypeAnalogChanel.Current ? md.zoomManager.Current_Zoom_I.Value : md.zoomManager.Current_Zoom_U.Value;

                // There is no applyZooming test here, because voidAutomaticOptimization returns
                // the zoom unchanged in manual mode.
                if ((md.voltageViewMode == ViewMode.Lineal && type != (int)TypeAnalogChanel.Current
                    || md.currentViewMode == ViewMode.Lineal && type == (int)TypeAnalogChanel.Current)
                )
                {
                    current_zoom = VectorViewModel.voidAutomaticOptimization(md, geom, current_zoom, maxTempU, maxTempI, type, ref value_old);
                }
                value_old = geom;

                // Null Data hides the line arrow whenever the captured mode is not Lineal.
                if (viewMode != ViewMode.Lineal)
                {
                    return null;
                }

                return VectorViewModel.BuildLineArrow(p0, p1, current_zoom, geometry, ViewMode.Lineal);
            }

            public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
            {
                throw new NotSupportedException();
            }


            private PathGeometry geometry = new PathGeometry();
        }
        [ValueConversion(typeof(Complex), typeof(Geometry))]
        public class LinealComplexToLeftCanvasConverter : IMultiValueConverter
        {
            public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                double VA = (double)values[0];
                double VA_N = (double)values[1];
                Complex p0;
                Complex pn;
                Complex p1;

                int type = (int)values[3];

                double A0 = (values[4] != DependencyProperty.UnsetValue) ? (double)values[4] : 0;
                double AN0 = (values[5] != DependencyProperty.UnsetValue) ? (double)values[5] : 0;
                double ANGLE_AN0 = (values[6] != DependencyProperty.UnsetValue) ? (double)values[6] : 0;
                double ANGLE_ZERO = (values[7] != DependencyProperty.UnsetValue) ? (double)values[7] : 0;

                bool ZeroIsNull = (bool)values[8];
                double phase = (double)values[9];
                double grad = (double)values[10];
                ViewMode viewMode = (ViewMode)values[11];
                VectorViewModel md = (VectorViewModel)values[12];

                // The label converters take the zoom from ZoomManager rather than from the bound
                // ZoomU or ZoomI value at index 9. That binding still makes a zoom change re-run
                // them.
                double current_zoom = (type == (int)TypeAnalogChanel.Current) ? md.zoomManager.Current_Zoom_I.Value : md.zoomManager.Current_Zoom_U.Value;


                p0 = Complex.FromPolarCoordinates(A0, md.getAngleInRadian(AN0) + grad * (Math.PI) / 180);
                p1 = Complex.FromPolarCoordinates(VA, md.getAngleInRadian(VA_N) + grad * (Math.PI) / 180);

                pn = Complex.FromPolarCoordinates(ANGLE_AN0, md.getAngleInRadian(ANGLE_ZERO));


                p0 = p0 + pn;
                p1 = p1 + pn;

                double Realmax = p1.Real - p0.Real;
                double Imamax = p1.Imaginary - p0.Imaginary;

                double MAXIMUM_REAL;
                double phi_korrekt = 0;
                // Horizontal share of the arrow's direction. When the arrow points left the label
                // moves left by up to 20 pixels, then the 30-pixel folding applies. Example: a tip
                // at Real 50 with zoom 100, pointing right, gives 225, folded to 195.
                MAXIMUM_REAL = Math.Abs(Realmax) / Math.Sqrt(Realmax * Realmax + Imamax * Imamax);
                if (Realmax < 0)
                {
                    phi_korrekt = -20 * MAXIMUM_REAL;
                }

                double canvas = 150 + p1.Real / current_zoom * 150 + phi_korrekt;
                if (canvas > 150)
                {
                    canvas = canvas - 30;
                }
                if (canvas < 0)
                {
                    canvas = canvas + 30;
                }

                return canvas;

            }

            public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
            {
                throw new NotSupportedException();
            }
        }
        [ValueConversion(typeof(Complex), typeof(Geometry))]
        public class LinealComplexToTopCanvasConverter : IMultiValueConverter
        {
            public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                double VA = (double)values[0];
                double VA_N = (double)values[1];
                Complex p0;
                Complex pn;
                Complex p1;

                int type = (int)values[3];

                double A0 = (values[4] != DependencyProperty.UnsetValue) ? (double)values[4] : 0;
                double AN0 = (values[5] != DependencyProperty.UnsetValue) ? (double)values[5] : 0;
                double ANGLE_AN0 = (values[6] != DependencyProperty.UnsetValue) ? (double)values[6] : 0;
                double ANGLE_ZERO = (values[7] != DependencyProperty.UnsetValue) ? (double)values[7] : 0;

                bool ZeroIsNull = (bool)values[8];
                double phase = (double)values[9];
                double grad = (double)values[10];
                ViewMode viewMode = (ViewMode)values[11];
                VectorViewModel md = (VectorViewModel)values[12];

                double current_zoom = (type == (int)TypeAnalogChanel.Current) ? md.zoomManager.Current_Zoom_I.Value : md.zoomManager.Current_Zoom_U.Value;


                p0 = Complex.FromPolarCoordinates(A0, md.getAngleInRadian(AN0) + grad * (Math.PI) / 180);
                p1 = Complex.FromPolarCoordinates(VA, md.getAngleInRadian(VA_N) + grad * (Math.PI) / 180);

                pn = Complex.FromPolarCoordinates(ANGLE_AN0, md.getAngleInRadian(ANGLE_ZERO));


                p0 = p0 + pn;
                p1 = p1 + pn;

                double Realmax = p1.Real - p0.Real;
                double Imamax = p1.Imaginary - p0.Imaginary;

                double MAXIMUM_REAL;
                double phi_korrekt = 0;
                // Vertical share of the direction. Arrows pointing up move their label up by up to
                // 20 pixels before the same folding.
                MAXIMUM_REAL = Math.Abs(Imamax) / Math.Sqrt(Realmax * Realmax + Imamax * Imamax);
                if (Imamax > 0)
                {
                    phi_korrekt = 20 * MAXIMUM_REAL;
                }

                double canvas = 150 - p1.Imaginary / current_zoom * 150 - phi_korrekt;
                if (canvas > 150)
                {
                    canvas = canvas - 30;
                }
                if (canvas < 0)
                {
                    canvas = canvas + 30;
                }

                return canvas;

            }

            public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
            {
                throw new NotSupportedException();
            }
        }
        #endregion

        #region ДЛЯ ПРОЕКЦИЙ ВЕКТОРОВ ТЕКСТА ФАЗОРА
        #region ДЛЯ СИММЕТРИЗИРОВАННЫХ СОСТАВЛЯЮЩИХ

        #region ДЛЯ ФАЗОРА

        [ValueConversion(typeof(Complex), typeof(Geometry))]
        public class ComplexSymmetricToPathConverter : IMultiValueConverter
        {

            double value_old = 0;
            public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                double VA = (double)values[0];
                double VA_N = (double)values[1];

                int type = (int)values[3];
                // Missing second and third channels arrive as null and count as zero amplitude and
                // angle.
                double PRE_ZA = (values[4] != null) ? (double)values[4] : 0;
                double ZA = (values[5] != null) ? (double)values[5] : 0;
                double PRE_ZB = (values[6] != null) ? (double)values[6] : 0;
                double ZB = (values[7] != null) ? (double)values[7] : 0;
                bool ZeroIsNull = (bool)values[8];
                double phase = (double)values[9];
                double grad = (double)values[10];
                ViewMode viewMode = (ViewMode)values[11];
                VectorViewModel md = (VectorViewModel)values[12];
                int symtype = (int)values[13];

                int ZA_TYPE = (values[14] != null) ? (int)values[14] : 0;
                int ZB_TYPE = (values[15] != null) ? (int)values[15] : 0;
                int ZC_TYPE = (values[16] != null) ? (int)values[16] : 0;

                // A channel whose Phase is -1 contributes a zero phasor, as in SymmetricalArrows.
                // A missing Phase counts as 0 and keeps the channel.
                Complex ZA_EXPORT = (ZA_TYPE != -1) ? Complex.FromPolarCoordinates(VA, md.getAngleInRadian(VA_N) + grad * (Math.PI) / 180) : Complex.FromPolarCoordinates(0, 0);
                Complex ZB_EXPORT = (ZB_TYPE != -1) ? Complex.FromPolarCoordinates(PRE_ZA, md.getAngleInRadian(ZA) + grad * (Math.PI) / 180) : Complex.FromPolarCoordinates(0, 0);
                Complex ZC_EXPORT = (ZC_TYPE != -1) ? Complex.FromPolarCoordinates(PRE_ZB, md.getAngleInRadian(ZB) + grad * (Math.PI) / 180) : Complex.FromPolarCoordinates(0, 0);

                Complex ZF = new Complex();
                // symtype selects which component this arrow shows; a value that matches no case
                // leaves ZF at zero.
                switch (symtype)
                {
                    case (int)SymmetryType.Zero:
                        ZF = QuaneDor.Info.GarsaVex.FromPhaseToSymmetrical0(ZA_EXPORT, ZB_EXPORT, ZC_EXPORT);
                        break;
                    case (int)SymmetryType.Forward:
                        ZF = QuaneDor.Info.GarsaVex.FromPhaseToSymmetrical1(ZA_EXPORT, ZB_EXPORT, ZC_EXPORT);
                        break;
                    case (int)SymmetryType.Reverse:
                        ZF = QuaneDor.Info.GarsaVex.FromPhaseToSymmetrical2(ZA_EXPORT, ZB_EXPORT, ZC_EXPORT);
                        break;
                }

                double current_zoom;

                double maxTempU = 0;
                double maxTempI = 0;

                maxTempU = md.zoomManager.Current_Zoom_U.Value;
                maxTempI = md.zoomManager.Current_Zoom_I.Value;

                current_zoom = type == (int)TypeAnalogChanel.Current ? md.zoomManager.Current_Zoom_I.Value : md.zoomManager.Current_Zoom_U.Value;

                if ((md.voltageViewMode == ViewMode.Symmetric && type != (int)TypeAnalogChanel.Current
                    || md.currentViewMode == ViewMode.Symmetric && type == (int)TypeAnalogChanel.Current)
                )
                {
                    // The real part of the component, made absolute inside
                    // voidAutomaticOptimization, is what may move the zoom here.
                    current_zoom = VectorViewModel.voidAutomaticOptimization(md, ZF.Real, current_zoom, maxTempU, maxTempI, type, ref value_old);
                }
                value_old = ZF.Real;

                geometry.Clear();

                if (viewMode != ViewMode.Symmetric)
                {
                    return null;
                }

                // Unlike the initial geometry built in SymmetricalArrows, the bound arrow starts
                // at the origin.
                return VectorViewModel.BuildLineArrow(new Complex(0, 0), ZF, current_zoom, geometry, ViewMode.Symmetric);
            }

            public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
            {
                throw new NotSupportedException();
            }


            private PathGeometry geometry = new PathGeometry();
        }
        [ValueConversion(typeof(Complex), typeof(Geometry))]
        public class SymmetricComplexToLeftCanvasConverter : IMultiValueConverter
        {
            public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                double VA = (double)values[0];
                double VA_N = (double)values[1];

                int type = (int)values[3];

                double PRE_ZA = (values[4] != null) ? (double)values[4] : 0;
                double ZA = (values[5] != null) ? (double)values[5] : 0;
                double PRE_ZB = (values[6] != null) ? (double)values[6] : 0;
                double ZB = (values[7] != null) ? (double)values[7] : 0;

                bool ZeroIsNull = (bool)values[8];
                double phase = (double)values[9];
                double grad = (double)values[10];
                ViewMode viewMode = (ViewMode)values[11];
                VectorViewModel md = (VectorViewModel)values[12];
                int symtype = (int)values[13];


                int ZA_TYPE = (values[14] != null) ? (int)values[14] : 0;
                int ZB_TYPE = (values[15] != null) ? (int)values[15] : 0;
                int ZC_TYPE = (values[16] != null) ? (int)values[16] : 0;

                double current_zoom = (type == (int)TypeAnalogChanel.Current) ? md.zoomManager.Current_Zoom_I.Value : md.zoomManager.Current_Zoom_U.Value;

                Complex ZA_EXPORT = (ZA_TYPE != -1) ? Complex.FromPolarCoordinates(VA, md.getAngleInRadian(VA_N) + grad * (Math.PI) / 180) : Complex.FromPolarCoordinates(0, 0);
                Complex ZB_EXPORT = (ZB_TYPE != -1) ? Complex.FromPolarCoordinates(PRE_ZA, md.getAngleInRadian(ZA) + grad * (Math.PI) / 180) : Complex.FromPolarCoordinates(0, 0);
                Complex ZC_EXPORT = (ZC_TYPE != -1) ? Complex.FromPolarCoordinates(PRE_ZB, md.getAngleInRadian(ZB) + grad * (Math.PI) / 180) : Complex.FromPolarCoordinates(0, 0);

                Complex ZF = new Complex();
                switch (symtype)
                {
                    case (int)SymmetryType.Zero:
                        ZF = QuaneDor.Info.GarsaVex.FromPhaseToSymmetrical0(ZA_EXPORT, ZB_EXPORT, ZC_EXPORT);
                        break;
                    case (int)SymmetryType.Forward:
                        ZF = QuaneDor.Info.GarsaVex.FromPhaseToSymmetrical1(ZA_EXPORT, ZB_EXPORT, ZC_EXPORT);
                        break;
                    case (int)SymmetryType.Reverse:
                        ZF = QuaneDor.Info.GarsaVex.FromPhaseToSymmetrical2(ZA_EXPORT, ZB_EXPORT, ZC_EXPORT);
                        break;
                }

                // Same offset and folding as ComplexToLeftCanvasConverter, applied to the selected
                // component ZF. Example: ZF = 60 at 0 degrees with zoom 100 gives 240, folded to
                // 210.
                double phi_korrekt = 0;
                if (ZF.Phase > Math.PI / 2 | ZF.Phase < -Math.PI / 2)
                {
                    phi_korrekt = Math.Cos(ZF.Phase) * 20;
                }

                double canvas = 150 + ZF.Real / current_zoom * 150 + phi_korrekt;
                if (canvas > 150)
                {
                    canvas = canvas - 30;
                }
                if (canvas < 0)
                {
                    canvas = canvas + 30;
                }
                return canvas;
            }

            public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
            {
                throw new NotSupportedException();
            }
        }
        [ValueConversion(typeof(Complex), typeof(Geometry))]
        public class SymmetricComplexToTopCanvasConverter : IMultiValueConverter
        {
            public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                double VA = (double)values[0];
                double VA_N = (double)values[1];

                int type = (int)values[3];

                double PRE_ZA = (values[4] != null) ? (double)values[4] : 0;
                double ZA = (values[5] != null) ? (double)values[5] : 0;
                double PRE_ZB = (values[6] != null) ? (double)values[6] : 0;
                double ZB = (values[7] != null) ? (double)values[7] : 0;

                bool ZeroIsNull = (bool)values[8];
                double phase = (double)values[9];
                double grad = (double)values[10];
                ViewMode viewMode = (ViewMode)values[11];
                VectorViewModel md = (VectorViewModel)values[12];
                int symtype = (int)values[13];
                int ZA_TYPE = (values[14] != null) ? (int)values[14] : 0;
                int ZB_TYPE = (values[15] != null) ? (int)values[15] : 0;
                int ZC_TYPE = (values[16] != null) ? (int)values[16] : 0;

                double current_zoom = (type == (int)TypeAnalogChanel.Current) ? md.zoomManager.Current_Zoom_I.Value : md.zoomManager.Current_Zoom_U.Value;


                Complex ZA_EXPORT = (ZA_TYPE != -1) ? Complex.FromPolarCoordinates(VA, md.getAngleInRadian(VA_N) + grad * (Math.PI) / 180) : Complex.FromPolarCoordinates(0, 0);
                Complex ZB_EXPORT = (ZB_TYPE != -1) ? Complex.FromPolarCoordinates(PRE_ZA, md.getAngleInRadian(ZA) + grad * (Math.PI) / 180) : Complex.FromPolarCoordinates(0, 0);
                Complex ZC_EXPORT = (ZC_TYPE != -1) ? Complex.FromPolarCoordinates(PRE_ZB, md.getAngleInRadian(ZB) + grad * (Math.PI) / 180) : Complex.FromPolarCoordinates(0, 0);

                Complex ZF = new Complex();
                switch (symtype)
                {
                    case (int)SymmetryType.Zero:
                        ZF = QuaneDor.Info.GarsaVex.FromPhaseToSymmetrical0(ZA_EXPORT, ZB_EXPORT, ZC_EXPORT);
                        break;
                    case (int)SymmetryType.Forward:
                        ZF = QuaneDor.Info.GarsaVex.FromPhaseToSymmetrical1(ZA_EXPORT, ZB_EXPORT, ZC_EXPORT);
                        break;
                    case (int)SymmetryType.Reverse:
                        ZF = QuaneDor.Info.GarsaVex.FromPhaseToSymmetrical2(ZA_EXPORT, ZB_EXPORT, ZC_EXPORT);
                        break;
                }


                // Same upward offset and folding as ComplexToTopCanvasConverter, applied to ZF.
                double phi_korrekt = 0;
                if (ZF.Phase > 0 & ZF.Phase < Math.PI)
                {
                    phi_korrekt = Math.Sin(ZF.Phase) * 20;
                }

                double canvas = 150 - ZF.Imaginary / current_zoom * 150 - phi_korrekt;
                if (canvas > 150)
                {
                    canvas = canvas - 30;
                }
                if (canvas < 0)
                {
                    canvas = canvas + 30;
                }

                return canvas;
            }

            public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
            {
                throw new NotSupportedException();
            }
        }

        #endregion

        #endregion

        #endregion






        public double MaxI
        {
            get
            {
                // Reads through _parent.ViewModel, the view model that the parent created for
                // itself.
                return _parent.ViewModel.zoomManager.Current_Zoom_I.Value;
            }


            set
            {
                // Assigning the current value does nothing. Otherwise setMaxI stores the value
                // after its near-zero guard, and updateItems redraws with it. Example: MaxI = 0
                // reaches setVal as 0.001.
                if (MaxI != value)
                {
                    _parent.setMaxI(value);
                    _parent.ViewModel.dialog.ViewModel.Modify = true; // инициируем изменение схемы
                    this._parent.ViewModel.updateItems();

                    RaisePropertyChanged("MaxI");
                }
            }
        }

        public double MaxU
        {
            get
            {
                return _parent.ViewModel.zoomManager.Current_Zoom_U.Value;
            }
            set
            {
                // Voltage counterpart of MaxI, with the same guard and redraw.
                if (MaxU != value)
                {
                    _parent.setMaxU(value);
                    _parent.ViewModel.dialog.ViewModel.Modify = true; // инициируем изменение схемы
                    this._parent.ViewModel.updateItems();

                    RaisePropertyChanged("MaxU");
                }

            }
        }


        #region STRUCTURES
        /// <summary>
        /// Display mode, chosen separately for current and voltage channels. Phase draws each
        /// channel's phasor, Lineal draws arrows between pairs of phasors, and Symmetric draws the
        /// three components from FromPhaseToSymmetrical0, 1 and 2. Shapes capture the value as a
        /// fixed binding source when they are built.
        /// </summary>
        public enum ViewMode
        {
            Phase = 0,
            Lineal,
            Symmetric
        }
        #endregion


    }
}
