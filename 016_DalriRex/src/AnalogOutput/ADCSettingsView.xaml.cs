/*
 * Window that edits an oscilloscope trigger mode and time through two dependency properties. The
 * change callback of each one copies the new value into the ADCSettingsViewModel found as the
 * DataContext of the window's root content, then raises IsDataChange. The constructor looks the
 * view model up right after InitializeComponent and gives it the window as its Parent, and the
 * callbacks repeat that lookup if it has not happened yet. Dispose releases the view model before
 * the base window.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using QuaneDor.Info.Base;
using DalriRex.AnalogOutput.ViewModel;
using DranoVan.Windows;

namespace DalriRex.AnalogOutput
{
    /// <summary>
    /// Interaction logic for ADCSettingsView.xaml
    /// </summary>
    public partial class ADCSettingsView : RetWindow
    {
        /// <summary>
        /// View model shared by both callbacks and the constructor. It is taken from the content's
        /// DataContext, not created here, yet it is disposed together with this window.
        /// </summary>
        private ADCSettingsViewModel _adcViewModel;

        #region TriggerMode

        [Description("Триггер осциллографа")]
        [Category("Attributes")]
        public static readonly DependencyProperty
                                  OscillTriggerProperty =
                                  DependencyProperty.Register("OscillTrigger",
                                  typeof(OscillTriggerEnum),
                                  typeof(ADCSettingsView),
                                  new PropertyMetadata(OscillTriggerEnum.Off, OnOscillTriggerChange));

        public OscillTriggerEnum OscillTrigger
        {
            get { return (OscillTriggerEnum)GetValue(OscillTriggerProperty); }
            set { SetValue(OscillTriggerProperty, value); }
        }

        /// <summary>
        /// A value applied while InitializeComponent is still loading the XAML can arrive before
        /// the constructor's lookup. For that reason the view model is fetched and parented here as
        /// well, before the new trigger value is copied to it.
        /// </summary>
        private static void OnOscillTriggerChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ADCSettingsView c = d as ADCSettingsView;
            if (c == null) return;
            if (c._adcViewModel == null)
            {
                c._adcViewModel = (ADCSettingsViewModel)((FrameworkElement)(c.Content)).DataContext;
                c._adcViewModel.Parent = c;
            }
            if (c._adcViewModel != null) c._adcViewModel.OscillTrigger = (OscillTriggerEnum)e.NewValue;
            // Set on every trigger or time change; nothing in this class clears it.
            c.IsDataChange = true;
        }

        #endregion

        #region OscillTime

        [Category("Attributes")]
        [Description("Время осциллографирования")]
        public static readonly DependencyProperty
                                  OscillTimeProperty =
                                  DependencyProperty.Register("OscillTime",
                                  typeof(double),
                                  typeof(ADCSettingsView),
                                  new PropertyMetadata(0.0, OnOscillTimeChange));

        public double OscillTime
        {
            get { return (double)GetValue(OscillTimeProperty); }
            set { SetValue(OscillTimeProperty, value); }
        }

        /// <summary>
        /// Same order as the trigger callback: make sure the view model is known, copy the time
        /// into it, then flag the change.
        /// </summary>
        private static void OnOscillTimeChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ADCSettingsView c = d as ADCSettingsView;
            if (c == null) return;
            if (c._adcViewModel == null)
            {
                c._adcViewModel = (ADCSettingsViewModel)((FrameworkElement)(c.Content)).DataContext;
                c._adcViewModel.Parent = c;
            }
            if (c._adcViewModel != null) c._adcViewModel.OscillTime = (double)e.NewValue;
            c.IsDataChange = true;
        }

        #endregion

        #region IsChange

        public static readonly DependencyProperty
                                  IsDataChangeProperty =
                                  DependencyProperty.Register("IsDataChange",
                                  typeof(bool),
                                  typeof(ADCSettingsView),
                                  new PropertyMetadata(false));

        public bool IsDataChange
        {
            get { return (bool)GetValue(IsDataChangeProperty); }
            set { SetValue(IsDataChangeProperty, value); }
        }

        #endregion

        /// <summary>
        /// InitializeComponent has to run first, because the root Content and its DataContext only
        /// exist once the XAML is loaded.
        /// </summary>
        public ADCSettingsView()
        {
            InitializeComponent();
            if (_adcViewModel == null)
            {
                _adcViewModel = (ADCSettingsViewModel)((FrameworkElement)(Content)).DataContext;
                _adcViewModel.Parent = this;
            }
        }

        /// <summary>
        /// The view model is disposed only on an explicit dispose, before the base window cleans
        /// up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && _adcViewModel != null) _adcViewModel.Dispose();
            base.Dispose(disposing);
        }
    }
}
