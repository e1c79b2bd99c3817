/*
 * Hosts a vector diagram control whose dependency properties feed a VectorViewModel created in the
 * constructor. Changes to Items, MaxU, MaxI and IsManualMode reach the view model through
 * property-changed callbacks and setters: zoom limits go to its ZoomManager, automatic mode
 * re-fits the zoom with OptimizeValue, and each of these paths ends in updateItems, which rebuilds
 * the drawing. When the assigned Items collection raises CollectionChanged, the control listens to
 * it, so adding or removing channels also redraws. ItemsConverter passes a channel sequence
 * through unchanged for one-way bindings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DalriRex.VectorView.ViewModel;
using RetBase.Sequencer;
using System.Collections.Specialized;
using System.ComponentModel;
using DranoVan.DockingControl;
using DalriRex.VectorView.Model;
using System.Windows.Markup;
using System.Xml.Schema;
using DranoVan.Tools;
using QuaneDor.Info;
using RetBase;
using System.Runtime.CompilerServices;
using System.Windows.Interactivity;
using System.Xml.Serialization;

namespace DalriRex.VectorView
{
    /// <summary>
    /// Логика взаимодействия для VectorView.xaml
    /// </summary>
    
    public partial class VectorView : DockingControl
    {


        #region Default propertis
        /// <summary>
        /// Данные на вход, обавтоматически создётся переменная
        /// </summary>
        [Category("Attributes"), Description("Данные")]
        public static readonly DependencyProperty ItemsProperty =
          DependencyProperty.Register("Items", typeof(IEnumerable<IAnalogChanel>), typeof(VectorView), new FrameworkPropertyMetadata(null, OnAnalogItemsPropertyChange)); 
        [XmlSerializable]
        public IEnumerable<IAnalogChanel> Items
        {
            get { return (IEnumerable<IAnalogChanel>)GetValue(ItemsProperty); } 
            // Bindings, styles and XAML write through SetValue directly and skip this setter, so
            // OnAnalogItemsPropertyChange is the only step certain to run. A code assignment of a
            // new collection therefore reaches updateItems twice: once from the callback and once
            // here.
            set
            {
                SetValue(VectorView.ItemsProperty, value);
                if (_viewModel != null)
                {
                    _viewModel.updateItems();
                }
            }
        }

        /// <summary>
        /// The handler is removed from the old collection taken from the change arguments. The
        /// subscribe that follows then attaches the handler to the new collection once.
        /// </summary>
        private static void OnAnalogItemsPropertyChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            VectorView vectorView = d as VectorView;
            if (vectorView == null)
                return;

            if(e.OldValue != null && e.OldValue is INotifyCollectionChanged) 
                (e.OldValue as INotifyCollectionChanged).CollectionChanged -= vectorView.VirtualAnalogChanels_PropertyCollectionChanged;


            if (e.NewValue != null && e.NewValue is INotifyCollectionChanged)
                (e.NewValue as INotifyCollectionChanged).CollectionChanged += vectorView.VirtualAnalogChanels_PropertyCollectionChanged;

            // A null collection redraws nothing, and updateItems keeps its previous channel list
            // while Items is null, so the old drawing stays. In automatic mode the zoom is fitted
            // before updateItems, so the ZoomU and ZoomI notifications that updateItems raises
            // already carry the new limits.
            if (e.NewValue!= null)
            {
                if (!vectorView.IsManualMode)
                {
                    vectorView._viewModel.OptimizeValue();
                }
                vectorView._viewModel.updateItems();
                
            }
         

        }




        /// <summary>
        /// Данные на вход, обавтоматически создётся переменная
        /// </summary>
        [Description("MaxU")]
        public static readonly DependencyProperty MaxUProperty =
          DependencyProperty.Register("MaxU", typeof(double), typeof(VectorView), new FrameworkPropertyMetadata(0.01, OnMaximusUPropertyChange));
        [XmlSerializable]
        public double MaxU
        {
            get { return (double)GetValue(MaxUProperty); }
            // The write is kept only when ViewModel.ApplyZooming is true. That property is the
            // negation of the view model's applyZooming flag, so this means manual mode; in
            // automatic mode assignments are dropped. The view model's ZoomU getter assigns this
            // property on every read. SetValue with an unchanged value raises no callback, which
            // keeps that write from recursing through OnMaximusUPropertyChange.
            set { if(ViewModel.ApplyZooming) SetValue(MaxUProperty, value); }
        }



        /// <summary>
        /// Данные на вход, обавтоматически создётся переменная
        /// </summary>
        [Description("MaxI")]
        public static readonly DependencyProperty MaxIProperty =
          DependencyProperty.Register("MaxI", typeof(double), typeof(VectorView), new FrameworkPropertyMetadata(0.01, OnMaximusIPropertyChange));
        [XmlSerializable]
        public double MaxI
        {
            get { return (double)GetValue(MaxIProperty); }
            // Same manual-mode gate as MaxU; the view model's ZoomI getter writes here on every
            // read.
            set { if(ViewModel.ApplyZooming) SetValue(MaxIProperty, value); }
        }

        public void setMaxI(double maxi)
        {
            // Magnitudes below 1e-13 become 0.001 because the drawing divides by the zoom value
            // (150 / Maximum in BuildLineArrow). Example: setMaxI(0) and setMaxI(-5e-14) both
            // store 0.001, while setMaxI(-2) passes -2 unchanged.
            if (Math.Abs(maxi) < 1e-13)
                maxi = 0.001;
            ViewModel.zoomManager.Current_Zoom_I.setVal(maxi);
        }

        public void setMaxU(double maxu)
        {
            // Same near-zero guard as setMaxI, applied to the voltage zoom.
            if (Math.Abs(maxu) < 1e-13)
                maxu = 0.001;
            ViewModel.zoomManager.Current_Zoom_U.setVal(maxu);
        }




        private static void OnMaximusUPropertyChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            

            // CheckAccess tells whether the caller is on the control's dispatcher thread. Off that
            // thread, Dispatcher.Invoke runs the same two steps synchronously on it and blocks the
            // caller until they finish. The default zoom is set before updateItems, so the ZoomU
            // notification that updateItems raises reads the new limit.
            if (d.CheckAccess())
            {
                (d as VectorView)._viewModel.zoomManager.setDefaultZoomU((double)e.NewValue);
              
                (d as VectorView)._viewModel.updateItems();

                return;
            }

            d.Dispatcher.Invoke(new Action(() => {
                (d as VectorView)._viewModel.zoomManager.setDefaultZoomU((double)e.NewValue);
                (d as VectorView)._viewModel.updateItems();
                
            }));
           
        }

        private static void OnMaximusIPropertyChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
         
            

            // Mirrors OnMaximusUPropertyChange for the current zoom, with the same thread check
            // and the same order of steps.
            if (d.CheckAccess())
            {
                (d as VectorView)._viewModel.zoomManager.setDefaultZoomI((double)e.NewValue);
                
                (d as VectorView)._viewModel.updateItems();

                return;
            }

            d.Dispatcher.Invoke(new Action(() => {
                (d as VectorView)._viewModel.zoomManager.setDefaultZoomI((double)e.NewValue);
                
                (d as VectorView)._viewModel.updateItems();
                
            }));

        }
          

        /// <summary>
        /// Данные на вход, обавтоматически создётся переменная
        /// </summary>
        [Description("IsRadian")]
        public static readonly DependencyProperty IsRadianProperty =
          DependencyProperty.Register("IsRadian", typeof(bool), typeof(VectorView), new FrameworkPropertyMetadata(false, OnRadianPropertyChange));
        [XmlSerializable]
        public bool IsRadian
        {
            get {
                return (bool)GetValue(IsRadianProperty);
            }
            set {
                // The value is read only by VectorViewModel.updateItems, so switching between
                // degrees and radians takes effect at the next redraw.
                SetValue(IsRadianProperty, value);
            }
        }

      
        private static void OnRadianPropertyChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            VectorView vectorView = d as VectorView;
        }





        /// <summary>
        /// Данные на вход, обавтоматически создётся переменная
        /// </summary>
        [Description("IsManualMode")]
        public static readonly DependencyProperty IsManualModeProperty =
          DependencyProperty.Register("IsManualMode", typeof(bool), typeof(VectorView), new FrameworkPropertyMetadata(false, OnManualModePropertyPropertyChange));
        [XmlSerializable]
        public bool IsManualMode
        {
            get { return (bool)GetValue(IsManualModeProperty); }
            set { 
                SetValue(IsManualModeProperty, value); 



                // OnManualModePropertyPropertyChange already sets applyZooming to the inverse of
                // the new value and redraws. This extra pass runs only when code assigns a return
                // to automatic mode; bindings bypass the setter and get just the callback.
                if (!value)
                {
                    _viewModel.applyZooming = !value;
                    
                    _viewModel.updateItems();
                }
                
            }
        }

        private static void OnManualModePropertyPropertyChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            VectorView vectorView = d as VectorView;
            if (vectorView == null)
                return;

            if (e.NewValue != null)
            {
                // applyZooming is the inverse of IsManualMode. Manual mode true gives applyZooming
                // false, which hides the AutomaticZooming controls and stops the converters from
                // fitting the zoom.
                vectorView._viewModel.applyZooming = !(bool)e.NewValue;
                  vectorView._viewModel.updateItems();
            }

        }


        #endregion

        private VectorViewModel _viewModel = null;

        public VectorViewModel ViewModel
        {
            get
            {
                return _viewModel;
            }
        }

        QuaneDor.Info.Info _info = QuaneDor.Info.Info.GetInfo();
        public VectorView()
        {
            // The view model is created before InitializeComponent because property values set in
            // XAML fire the callbacks above, and those callbacks dereference _viewModel.
            if (_viewModel == null)
            {
                _viewModel = new VectorViewModel(this);
            }


            InitializeComponent();

            this.Loaded += VectorView_Loaded;
   
        }


        private void Grid_SizeChanged_1(object sender, SizeChangedEventArgs e)
        {
          
        }


        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
        }

        void VirtualAnalogChanels_PropertyCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {

            

            // A change of any kind to the observed collection leads to a full rebuild. In
            // automatic mode the zoom is first fitted to the largest amplitude among the new
            // channels.
            if (_viewModel != null && Items != null)
            {
                if (!IsManualMode)
                {
                    _viewModel.OptimizeValue();
                }
                _viewModel.updateItems();
            }
        }

        void VectorView_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void DockingControl_SizeChanged_1(object sender, SizeChangedEventArgs e)
        {

        }

        protected override void Dispose(bool disposing)
        {
            _viewModel.Dispose();
            base.Dispose(disposing);
        }

      
    }




    public class ItemsConverter : IValueConverter
    {
        /// <summary>
        /// Returns a lazy Select over the same channel objects, so the target receives a new
        /// sequence instance without any elements being copied. Any other input, null included,
        /// yields null. ConvertBack always throws, so the converter supports one-way bindings only.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            
            if(value is IEnumerable<IAnalogChanel>)
            {
                return (value as IEnumerable<IAnalogChanel>).Select(element =>  element );
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
        System.Globalization.CultureInfo culture)
        {
            throw new InvalidOperationException("IsNullConverter can only be used OneWay.");
        }
    }
}
