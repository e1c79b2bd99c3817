/*
 * Dock panel that carries the oscilloscope ADC settings as dependency properties, so they can be
 * bound in its template and marked for XML serialization. Besides plain values it keeps
 * EnabledAnalogInputs, a filtered view of AnalogInputs that holds the inputs whose IsEnabled is
 * true. The view is rebuilt when AnalogInputs is set to a list, when that list raises
 * CollectionChanged, or when an input in it reports an IsEnabled change. To catch that last case,
 * the view subscribes to PropertyChanged on every input and keeps those subscriptions in step with
 * the list. Every rebuild runs OnEnabledAnalogInputsChandeg, which tops up SelectedAnalogInput.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;
using QuaneDor.Info;
using QuaneDor.Info.Base;
using QuaneDor.Info.Osilloscope;
using DranoVan.DockingControl;

namespace RetOscilloscope.Controls
{
    /// <summary>
    /// XmlSerializer writes this namespace string on the root element and expects the same one when
    /// reading.
    /// </summary>
    [XmlRoot(Namespace = "http://www.vendor.example/retoscilloscope/controls/adcsettings", IsNullable = false)]
    public class ADCSettingsView : DockingControl
    {
        #region Dependency Properties

        /// <summary>
        /// DependencyProperty for Mode
        /// </summary>
        public static readonly DependencyProperty ModeProperty = DependencyProperty.Register("Mode", typeof(OscilloscopeModeEnum), typeof(ADCSettingsView), new PropertyMetadata());
        /// <summary>
        /// DependencyProperty for Triggering
        /// </summary>
        public static readonly DependencyProperty TriggeringProperty = DependencyProperty.Register("Triggering", typeof(OscilloscopeTriggeringEnum), typeof(ADCSettingsView), new PropertyMetadata());
        /// <summary>
        /// DependencyProperty for SelectedDigitalInput
        /// </summary>
        public static readonly DependencyProperty SelectedDigitalInputProperty = DependencyProperty.Register("SelectedDigitalInput", typeof(IList<DigitalInputInfo>), typeof(ADCSettingsView), new PropertyMetadata());
        /// <summary>
        /// DependencyProperty for DigitalInputTriggering
        /// </summary>
        public static readonly DependencyProperty DigitalInputTriggeringProperty = DependencyProperty.Register("DigitalInputTriggering", typeof(OscilloscopeTriggeringLevelEnum), typeof(ADCSettingsView), new PropertyMetadata());
        /// <summary>
        /// DependencyProperty for SelectedAnalogInput
        /// </summary>
        public static readonly DependencyProperty SelectedAnalogInputProperty = DependencyProperty.Register("SelectedAnalogInput", typeof(IList<AnalogInputInfo>), typeof(ADCSettingsView), new PropertyMetadata());
        /// <summary>
        /// DependencyProperty for AnalogInputTriggering
        /// </summary>
        public static readonly DependencyProperty AnalogInputTriggeringProperty = DependencyProperty.Register("AnalogInputTriggering", typeof(OscilloscopeTriggeringLevelEnum), typeof(ADCSettingsView), new PropertyMetadata());
        /// <summary>
        /// DependencyProperty for UpdateTime
        /// </summary>
        public static readonly DependencyProperty UpdateTimeProperty = DependencyProperty.Register("UpdateTime", typeof(double), typeof(ADCSettingsView), new PropertyMetadata());
        /// <summary>
        /// DependencyProperty for ExternalSync
        /// </summary>
        public static readonly DependencyProperty ExternalSyncProperty = DependencyProperty.Register("ExternalSync", typeof(OscilloscopeExternalSyncEnum), typeof(ADCSettingsView), new PropertyMetadata());
        /// <summary>
        /// DependencyProperty for AnalogInputValueTriggering
        /// </summary>
        public static readonly DependencyProperty AnalogInputValueTriggeringProperty = DependencyProperty.Register("AnalogInputValueTriggering", typeof(double), typeof(ADCSettingsView), new PropertyMetadata());
        /// <summary>
        /// DependencyProperty for LoadInputBuffer
        /// </summary>
        public static readonly DependencyProperty LoadInputBufferProperty = DependencyProperty.Register("LoadInputBuffer", typeof(bool), typeof(ADCSettingsView), new PropertyMetadata());
        /// <summary>
        /// DependencyProperty for WorkingTime
        /// </summary>
        public static readonly DependencyProperty WorkingTimeProperty = DependencyProperty.Register("WorkingTime", typeof(double), typeof(ADCSettingsView), new PropertyMetadata());
        /// <summary>
        /// DependencyProperty for SamplingFreq
        /// </summary>
        public static readonly DependencyProperty SamplingFreqProperty = DependencyProperty.Register("SamplingFreq", typeof(double), typeof(ADCSettingsView), new PropertyMetadata());
        /// <summary>
        /// DependencyProperty for WorkingRetoms
        /// </summary>
        public static readonly DependencyProperty WorkingRetomsProperty = DependencyProperty.Register("WorkingRetoms", typeof(IList<Retom>), typeof(ADCSettingsView), new PropertyMetadata());
        /// <summary>
        /// DependencyProperty for AnalogInputs
        /// </summary>
        public static readonly DependencyProperty AnalogInputsProperty = DependencyProperty.Register("AnalogInputs", typeof(IList<AnalogInputInfo>), typeof(ADCSettingsView), new PropertyMetadata(OnAnalogInputsChandeg));

		/// <summary>
		/// DependencyProperty for DigitalInputs
		/// </summary>
        public static readonly DependencyProperty DigitalInputsProperty = DependencyProperty.Register("DigitalInputs", typeof(IList<DigitalInputInfo>), typeof(ADCSettingsView), new PropertyMetadata());
		/// <summary>
        /// DependencyProperty for EnabledAnalogInputs
        /// </summary>
        public static readonly DependencyProperty EnabledAnalogInputsProperty = DependencyProperty.Register("EnabledAnalogInputs", typeof(IEnumerable<AnalogInputInfo>), typeof(ADCSettingsView), new PropertyMetadata(OnEnabledAnalogInputsChandeg));
		/// <summary>
        /// DependencyProperty for IsAllowTriggering
        /// </summary>
        public static readonly DependencyProperty IsAllowTriggeringProperty = DependencyProperty.Register("IsAllowTriggering", typeof(bool), typeof(ADCSettingsView), new PropertyMetadata(false));
		
        #endregion

        #region Properties
        /// <summary>
        /// Each wrapper below only forwards to GetValue and SetValue. Bindings, styles and XAML set
        /// the registered property directly without calling these setters, so any reaction to a
        /// change belongs in a property-changed callback, as done for AnalogInputs and
        /// EnabledAnalogInputs. Properties registered with a bare PropertyMetadata start at their
        /// type's default: 0 for the doubles, false for LoadInputBuffer, the zero value for the
        /// enums and null for the lists.
        /// </summary>
        [XmlSerializable]
		[Bindable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public OscilloscopeModeEnum Mode
        {
            get { return (OscilloscopeModeEnum)GetValue(ModeProperty); }
            set { SetValue(ModeProperty, value); }
        }
        [XmlSerializable]
        public OscilloscopeTriggeringEnum Triggering
        {
            get { return (OscilloscopeTriggeringEnum)GetValue(TriggeringProperty); }
            set { SetValue(TriggeringProperty, value); }
        }
        [XmlSerializable]
        public IList<DigitalInputInfo> SelectedDigitalInput
        {
            get { return (IList<DigitalInputInfo>)GetValue(SelectedDigitalInputProperty); }
            set { SetValue(SelectedDigitalInputProperty, value); }
        }
        [XmlSerializable]
        public OscilloscopeTriggeringLevelEnum DigitalInputTriggering
        {
            get { return (OscilloscopeTriggeringLevelEnum)GetValue(DigitalInputTriggeringProperty); }
            set { SetValue(DigitalInputTriggeringProperty, value); }
        }
        [XmlSerializable]
        public IList<AnalogInputInfo> SelectedAnalogInput
        {
            get { return (IList<AnalogInputInfo>)GetValue(SelectedAnalogInputProperty); }
            set { SetValue(SelectedAnalogInputProperty, value); }
        }
        [XmlSerializable]
        public OscilloscopeTriggeringLevelEnum AnalogInputTriggering
        {
            get { return (OscilloscopeTriggeringLevelEnum)GetValue(AnalogInputTriggeringProperty); }
            set { SetValue(AnalogInputTriggeringProperty, value); }
        }
        [XmlSerializable]
        public double UpdateTime
        {
            // The cast unboxes the stored value. SetValue accepts only values of the registered
            // type, double here, so an int can't be stored and the cast holds.
            get { return (double)GetValue(UpdateTimeProperty); }
            set { SetValue(UpdateTimeProperty, value); }
        }
        [XmlSerializable]
        public OscilloscopeExternalSyncEnum ExternalSync
        {
            get { return (OscilloscopeExternalSyncEnum)GetValue(ExternalSyncProperty); }
            set { SetValue(ExternalSyncProperty, value); }
        }
        [XmlSerializable]
        public double AnalogInputValueTriggering
        {
            get
            {
                    return (double)GetValue(AnalogInputValueTriggeringProperty);
            }
            set { SetValue(AnalogInputValueTriggeringProperty, value); }
        }
        [XmlSerializable]
        public bool LoadInputBuffer
        {
            get { return (bool)GetValue(LoadInputBufferProperty); }
            set { SetValue(LoadInputBufferProperty, value); }
        }
        [XmlSerializable]
        public double WorkingTime
        {
            get { return (double)GetValue(WorkingTimeProperty); }
            set { SetValue(WorkingTimeProperty, value); }
        }
        [XmlSerializable]
        public double SamplingFreq
        {
            get { return (double)GetValue(SamplingFreqProperty); }
            set { SetValue(SamplingFreqProperty, value); }
        }
        [XmlSerializable]
        public IList<Retom> WorkingRetoms
        {
            get { return (IList<Retom>)GetValue(WorkingRetomsProperty); }
            set { SetValue(WorkingRetomsProperty, value); }
        }
        [XmlSerializable]
        public IList<AnalogInputInfo> AnalogInputs
        {
            get { return (IList<AnalogInputInfo>)GetValue(AnalogInputsProperty); }
            set 
            {
                // Going through SetValue means OnAnalogInputsChandeg runs whether the list arrives
                // through this setter or through a binding.
                SetValue(AnalogInputsProperty, value);
            }
        }
        /// <summary>
        /// Moves every subscription from the old list to the new one, meaning the list's
        /// CollectionChanged and each item's PropertyChanged, and then rebuilds
        /// EnabledAnalogInputs. Replacing {A1, A2} with {A3} unhooks A1 and A2 and hooks A3, so a
        /// later IsEnabled change on A1 no longer rebuilds the view.
        /// </summary>
        private static void OnAnalogInputsChandeg(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ADCSettingsView view = d as ADCSettingsView;
            if (view == null)
                return;

            // Handlers are removed from the replaced list, also when it is replaced by null, so its
            // items no longer update this view.
            if (e.OldValue != null && e.OldValue is IEnumerable<AnalogInputInfo>)
            {
                if (e.OldValue is INotifyCollectionChanged)
                    (e.OldValue as INotifyCollectionChanged).CollectionChanged -= view.ADCSettingsView_CollectionChanged;
                // Null entries are skipped, so a list holding nulls doesn't throw here.
                foreach (AnalogInputInfo info in (e.OldValue as IEnumerable<AnalogInputInfo>))
                {
                    if (info != null)
                        info.PropertyChanged -= view.ADCSettingsView_PropertyChanged;
                }
            }

            if (e.NewValue != null && e.NewValue is IEnumerable<AnalogInputInfo>)
            {
                IEnumerable<AnalogInputInfo> newValue = e.NewValue as IEnumerable<AnalogInputInfo>;
                // Items already in the list are hooked here. Items added later are hooked by
                // ADCSettingsView_CollectionChanged, which depends on the list-level subscription
                // made just below.
                foreach (AnalogInputInfo info in newValue)
                {
                    if (info != null)
                        info.PropertyChanged += view.ADCSettingsView_PropertyChanged;
                }
                // Later additions and removals are tracked only for lists that raise
                // CollectionChanged, such as ObservableCollection; for a plain List the set of
                // hooked items is fixed when the list is assigned.
                if (newValue is INotifyCollectionChanged)
                    (newValue as INotifyCollectionChanged).CollectionChanged += view.ADCSettingsView_CollectionChanged;
                // Where returns a lazy query: nothing is filtered now, and each enumeration reads
                // the list's current contents and IsEnabled values. The == true test leaves out
                // any input whose IsEnabled is not true.
                view.EnabledAnalogInputs = view.AnalogInputs.Where(p => p.IsEnabled == true);
            }
        }
        /// <summary>
        /// Keeps the per-item PropertyChanged subscriptions in step with the list, then rebuilds
        /// the enabled view whatever the action was.
        /// </summary>
        void ADCSettingsView_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                // Each added item is hooked, so a later IsEnabled toggle on it reaches
                // ADCSettingsView_PropertyChanged. Nulls and items that don't implement
                // INotifyPropertyChanged fail the is test and are skipped.
                case NotifyCollectionChangedAction.Add:
                    foreach (object temp in e.NewItems)
                    {
                        if (temp is INotifyPropertyChanged)
                            (temp as INotifyPropertyChanged).PropertyChanged += new PropertyChangedEventHandler(ADCSettingsView_PropertyChanged);
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (object oldItem in e.OldItems)
                    {
                        // Removing a newly created delegate works because delegates compare equal
                        // by target and method, so this undoes the matching += above.
                        if (oldItem is INotifyPropertyChanged)
                            (oldItem as INotifyPropertyChanged).PropertyChanged -= new PropertyChangedEventHandler(ADCSettingsView_PropertyChanged);
                    }
                    break;
                // Replace, Move and Reset change no item subscriptions here and lead only to the
                // rebuild below.
                default:
                    break;
            }
            // Each call assigns a new query object, so SetValue sees a new reference and
            // OnEnabledAnalogInputsChandeg runs after every collection change, even when the
            // enabled set stays the same.
            EnabledAnalogInputs = AnalogInputs.Where(p => p.IsEnabled == true);
        }
        void ADCSettingsView_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only IsEnabled affects the filter, so changes to other properties of an input are
            // ignored.
            if (e.PropertyName == "IsEnabled")
            {
                EnabledAnalogInputs = AnalogInputs.Where(p => p.IsEnabled == true);
            }
        }
        [XmlSerializable]
        public IList<DigitalInputInfo> DigitalInputs
        {
            get { return (IList<DigitalInputInfo>)GetValue(DigitalInputsProperty); }
            set { SetValue(DigitalInputsProperty, value); }
        }
		
        /// <summary>
        /// Unlike its neighbours this property has no XmlSerializable attribute; its value is
        /// derived from AnalogInputs and rebuilt whenever that list or an item's IsEnabled changes.
        /// </summary>
        public IEnumerable<AnalogInputInfo> EnabledAnalogInputs
        {
            get { return (IEnumerable<AnalogInputInfo>)GetValue(EnabledAnalogInputsProperty); }
            set
            {
                SetValue(EnabledAnalogInputsProperty, value);
            }
        }
        /// <summary>
        /// Makes sure an enabled input is selected when one exists and SelectedAnalogInput is set.
        /// For example, with enabled {A2, A3} and selected {A1}, A2 is appended and the selection
        /// becomes {A1, A2}. If the selection already contains an enabled input, it is left as is.
        /// </summary>
        private static void OnEnabledAnalogInputsChandeg(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ADCSettingsView view = d as ADCSettingsView;
            if (view == null)
                return;
            // The new value is normally the lazy Where query, so Count, Intersect and First below
            // each enumerate AnalogInputs again and read the current IsEnabled values.
            var enabledInputs = e.NewValue as IEnumerable<AnalogInputInfo>;
            // A SelectedAnalogInput that is still null (not bound yet) is left alone. A set one
            // must accept Add.
            if (enabledInputs != null && view.SelectedAnalogInput != null && (enabledInputs.Count() > 0 && enabledInputs.Intersect(view.SelectedAnalogInput).Count() == 0))
            {
                // Intersect matches inputs by AnalogInputInfo's equality, which is reference
                // equality unless that type overrides Equals.
                view.SelectedAnalogInput.Add(enabledInputs.First());
            }
        }
        [XmlSerializable]
		public bool IsAllowTriggering
        {
            get { return (bool)GetValue(IsAllowTriggeringProperty); }
            set { SetValue(IsAllowTriggeringProperty, value); }
        }

        #endregion

		/// <summary>
		/// Makes WPF look up this control's template in a default style keyed by ADCSettingsView
		/// instead of the base DockingControl's style; without such a style in the theme resources,
		/// the control gets no template.
		/// </summary>
		static ADCSettingsView()
        {
			DefaultStyleKeyProperty.OverrideMetadata(typeof(ADCSettingsView), new FrameworkPropertyMetadata(typeof(ADCSettingsView)));
		}
    }
}
