/*
 * A WPF templated control that lists analog entries (channel and info objects from ItemsSource)
 * and turns user edits into selection updates and change notifications. The AnalogDataType,
 * ItemsSource and IsShowFreq callbacks, plus OnApplyTemplate, push the current values into an
 * ItemsViewModel that the template supplies; ShCSelectedValue pushes only its own value into it.
 * ChangeSelectCommand copies the clicked cell's data, kind, measure and step settings into
 * SelectedGroup. ChangeValueCommand filters ItemsSource by phase and by current or voltage wiring,
 * then raises ValueChangedEvent with the matches and the name of the edited quantity. Until the
 * template is applied the view model field is null, so these pushes wait until OnApplyTemplate
 * calls UpdateViewModelSources.
 */
using DranoVan.DockingControl;
using DranoVan.Windows.Base;
using DranoVan.Windows.Controls;
using QuaneDor.Info.Base;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.ComponentModel;
using DalriRex.AnalogOutput.ViewModel;
using DalriRex.Base.AnalogChanel;
using DalriRex.Base;
using System.Windows.Input;
using DalriRex.AnalogOutput.Base;
using RetBase.Sequencer;

namespace DalriRex.AnalogOutput
{
    /// <summary>
    /// Needs a template that provides the PART_DataProxy resource and the PART_ItemsViewModel part;
    /// the static constructor makes WPF look that template up by this type.
    /// </summary>
    public class ItemsView : LocalizationControl
    {
        #region Var
        private IList<object> _analogItems;
        /// <summary>
        /// The view model taken from the template in OnApplyTemplate. It is null before that, so
        /// property changes made earlier stay only in the dependency properties and are pushed
        /// across once the template is applied.
        /// </summary>
        private ItemsViewModel _viewModel;
        #endregion
        /// <summary>
        /// Its default is the zero value of SourceTypeEnum. Besides feeding the view model, this
        /// value decides which wiring filter DoChangeValueCommand uses: Current picks current
        /// entries, while Voltage, Power and Impedance all pick voltage entries.
        /// </summary>
        public static readonly DependencyProperty AnalogDataTypeProperty =
                DependencyProperty.Register("AnalogDataType", typeof(QuaneDor.Info.Base.SourceTypeEnum), typeof(ItemsView), new PropertyMetadata(default(QuaneDor.Info.Base.SourceTypeEnum), new PropertyChangedCallback(OnAnalogDataTypePropertyChange)));

        public QuaneDor.Info.Base.SourceTypeEnum AnalogDataType
        {
            get { return (QuaneDor.Info.Base.SourceTypeEnum)GetValue(AnalogDataTypeProperty); }
            set { SetValue(AnalogDataTypeProperty, value); }
        }
        private static void OnAnalogDataTypePropertyChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ItemsView Element = d as ItemsView;
            if (Element != null)
            {
                // Re-pushes ItemsSource, ShCSelectedValue and AnalogDataType together, so the view
                // model never gets a new type paired with a stale source list.
                Element.UpdateViewModelSources();
            }

        }

        /// <summary>
        /// Holds a mix of objects; only those that implement IAnalogChanel or IAnalogInfo can match
        /// the filters in DoChangeValueCommand. There is no default, so it is null until bound, and
        /// the value commands enumerate it, so they need it set.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty =
               DependencyProperty.Register("ItemsSource", typeof(ReadOnlyObservableCollection<object>), typeof(ItemsView), new PropertyMetadata(OnItemsSourcePropertyChanged));

        public ReadOnlyObservableCollection<object> ItemsSource
        {
            get { return (ReadOnlyObservableCollection<object>)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        private static void OnItemsSourcePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ItemsView Element = d as ItemsView;
            if (Element != null)
            {
                Element.UpdateViewModelSources();
            }

        }

        public static readonly DependencyProperty GroupProperty =
            DependencyProperty.Register("Group", typeof(object), typeof(ItemsView), new PropertyMetadata(OnGroupPropertyChanged));

        public object Group
        {
            get { return GetValue(GroupProperty); }
            set { SetValue(GroupProperty, value); }
        }

        private static void OnGroupPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ItemsView Element = d as ItemsView;
        }

        /// <summary>
        /// The target that DoChangeSelectCommand writes into; when it is null that command changes
        /// nothing.
        /// </summary>
        public static readonly DependencyProperty SelectedGroupProperty =
            DependencyProperty.Register("SelectedGroup", typeof(AnalogDataGroupItem), typeof(ItemsView), new PropertyMetadata(default(AnalogDataGroupItem), OnGroupNamePropertyChange));

        public AnalogDataGroupItem SelectedGroup
        {
            get { return (AnalogDataGroupItem)GetValue(SelectedGroupProperty); }
            set { SetValue(SelectedGroupProperty, value); }
        }

        private static void OnGroupNamePropertyChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ItemsView Element = d as ItemsView;
        }

        public static readonly DependencyProperty IsReadOnlyProperty =
           DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(ItemsView), new PropertyMetadata(default(bool), OnIsReadOnlyPropertyChange));

        public bool IsReadOnly
        {
            get { return (bool)GetValue(IsReadOnlyProperty); }
            set { SetValue(IsReadOnlyProperty, value); }
        }

        private static void OnIsReadOnlyPropertyChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ItemsView Element = d as ItemsView;
        }

        public static readonly DependencyProperty ModeProperty =
            DependencyProperty.Register("Mode", typeof(AnalogModeEnum), typeof(ItemsView), new PropertyMetadata(AnalogModeEnum.OutputMode, OnModePropertyChange));

        public AnalogModeEnum Mode
        {
            get { return (AnalogModeEnum)GetValue(ModeProperty); }
            set { SetValue(ModeProperty, value); }
        }

        private static void OnModePropertyChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ItemsView Element = d as ItemsView;
        }

        /// <summary>
        /// Changing this calls UpdateViewModelSources, which does not pass IsShowFreq itself but
        /// re-pushes the source list, short circuit and data type.
        /// </summary>
        public static readonly DependencyProperty IsShowFreqProperty =
            DependencyProperty.Register("IsShowFreq", typeof(bool), typeof(ItemsView), new PropertyMetadata(true, OnIsShowFreqPropertyChange));

        public bool IsShowFreq
        {
            get { return (bool)GetValue(IsShowFreqProperty); }
            set { SetValue(IsShowFreqProperty, value); }
        }

        private static void OnIsShowFreqPropertyChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ItemsView Element = d as ItemsView;
            if (Element != null)
            {
                Element.UpdateViewModelSources();
            }
        }

        /// <summary>
        /// No change callback is registered, so changing this value never touches the view model.
        /// </summary>
        public static readonly DependencyProperty IsEnabledFreqProperty =
               DependencyProperty.Register("IsEnabledFreq", typeof(bool), typeof(ItemsView), new PropertyMetadata(true));

        public bool IsEnabledFreq
        {
            get { return (bool)GetValue(IsEnabledFreqProperty); }
            set { SetValue(IsEnabledFreqProperty, value); }
        }

        /// <summary>
        /// Raised from DoChangeValueCommand. ChangedProperty is "Amp" or "Magnitude", "Angle" or
        /// "Phase", "Freq", an empty string, or null, depending on the path taken there.
        /// </summary>
        public event EventHandler<ValueChangedEventArg> ValueChangedEvent;

        /// <summary>
        /// The constructor is internal, so listeners cannot create these arguments themselves; the
        /// instances come from this control.
        /// </summary>
        public sealed class ValueChangedEventArg : EventArgs
        {
            internal ValueChangedEventArg(IEnumerable<object> item, string property)
            {
                _changed_item = item;
                _property_to_changed = property;
            }

            private IEnumerable<object> _changed_item;
            /// <summary>
            /// On the filtered path this is a deferred LINQ query over ItemsSource, not a copy, so
            /// each enumeration re-evaluates the filter against the collection's current contents.
            /// </summary>
            public IEnumerable<object> ChangedItem
            {
                get { return _changed_item; }
            }

            private string _property_to_changed;
            public string ChangedProperty
            {
                get { return _property_to_changed; }
            }
        }

        /// <summary>
        /// Defaults to Singl; a change goes straight to the view model's ShortCircuit instead of
        /// through UpdateViewModelSources.
        /// </summary>
        public static readonly DependencyProperty ShCSelectedValueProperty =
               DependencyProperty.Register("ShCSelectedValue", typeof(ShortCircuitEnum), typeof(ItemsView), new PropertyMetadata(ShortCircuitEnum.Singl, new PropertyChangedCallback(OnShCSelectedValuePropertyChanged)));

        public ShortCircuitEnum ShCSelectedValue
        {
            get { return (ShortCircuitEnum)GetValue(ShCSelectedValueProperty); }
            set { SetValue(ShCSelectedValueProperty, value); }
        }

        private static void OnShCSelectedValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ItemsView Element = d as ItemsView;
            if (Element == null)
            {
                return;
            }
            // Before the template is applied there is no view model; the value stays in the
            // property, and OnApplyTemplate later pushes it through UpdateViewModelSources.
            if (Element._viewModel != null)
            {
                Element._viewModel.ShortCircuit = (ShortCircuitEnum)e.NewValue;
            }
            if (Element.ValueChangedEvent != null)
            {
                if (Element.AnalogDataType == SourceTypeEnum.Current)
                {
                    var items = Element.ItemsSource.Where(p => (p is IAnalogChanel && (p as IAnalogChanel).Type == 0) || (p is IAnalogInfo && (p as IAnalogInfo).SourceType == SourceTypeEnum.Current));
                    if (items.Count() > 0)
                    {
                        return;
                    }
                }
                else if ((Element.AnalogDataType == SourceTypeEnum.Voltage))
                {
                    var items = Element.ItemsSource.Where(p => (p is IAnalogChanel && (p as IAnalogChanel).Type == 1) || (p is IAnalogInfo && (p as IAnalogInfo).SourceType == SourceTypeEnum.Voltage));
                    var count = items.Count();
                }
            }
        }


        public static readonly DependencyProperty ResetActionProperty = DependencyProperty.Register("ResetAction", typeof(IList<Action>), typeof(ItemsView), new PropertyMetadata(null, null));

        public IList<Action> ResetAction
        {
            get
            {
                return (IList<Action>)GetValue(ResetActionProperty);
            }

            set
            {
                SetValue(ResetActionProperty, value);

            }

        }

        /// <summary>
        /// A nullable bool, so besides true and false it has an unset state, which is also the
        /// default.
        /// </summary>
        public static readonly DependencyProperty AdvancedModeProperty = DependencyProperty.Register("AdvancedMode", typeof(bool?), typeof(ItemsView), new PropertyMetadata(null, null));

        public bool? AdvancedMode
        {
            get
            {
                return (bool?)GetValue(AdvancedModeProperty);
            }

            set
            {
                SetValue(AdvancedModeProperty, value);
            }

        }

        /// <summary>
        /// Points the default style key at ItemsView, so WPF resolves the implicit style and
        /// template keyed by this type instead of the base control's. The template parts that
        /// OnApplyTemplate looks for come from that template.
        /// </summary>
        static ItemsView()
        {

            DefaultStyleKeyProperty.OverrideMetadata(typeof(ItemsView), new FrameworkPropertyMetadata(typeof(ItemsView)));
        }

        public IList<object> AnalogItems
        {
            get { return _analogItems; }
        }

        /// <summary>
        /// Reacts only to the six listed property names; any other change is ignored, which spares
        /// a re-evaluation of the binding for unrelated edits.
        /// </summary>
        private void ItemsView_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("IsEnabled") || e.PropertyName.Equals("Name") || e.PropertyName.Equals("Phase") || e.PropertyName.Equals("Type") || e.PropertyName.Equals("SourceType") || e.PropertyName.Equals("ChanelType"))
            {
                if (Template != null)
                {
                    // Looks the proxy up by name in the applied template, under the name
                    // PARTAnalogItems rather than a resource key, so a template without an element
                    // of that name skips the refresh.
                    BindingProxy DataProxy = (BindingProxy)Template.FindName("PARTAnalogItems", this);

                    if (DataProxy != null)
                    {

                        // A MultiBinding does not re-run when a property inside one of its items
                        // changes, so UpdateTarget forces it to recompute Data from its current
                        // sources.
                        var be = BindingOperations.GetMultiBindingExpression(DataProxy, BindingProxy.DataProperty);
                        if (be != null)
                        {
                            be.UpdateTarget();
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Built lazily on first read and then reused, so every binding shares one command
        /// instance.
        /// </summary>
        private RelayCommand _changeSelectCommand;
        public ICommand ChangeSelectCommand
        {
            get
            {
                // The parameter may be a TextBoxValid from a value cell or a seven-item tuple
                // describing a channel; DoChangeSelectCommand handles both.
                if (_changeSelectCommand == null)
                    _changeSelectCommand = new RelayCommand(
                        param => this.DoChangeSelectCommand(param),
                        param => this.CanChangeSelectCommand);
                return _changeSelectCommand;
            }
        }

        /// <summary>
        /// Built lazily like ChangeSelectCommand; its can-execute check disables it for a null
        /// parameter.
        /// </summary>
        private RelayCommand _changeValueCommand;
        public ICommand ChangeValueCommand
        {
            get
            {
                if (_changeValueCommand == null)
                    _changeValueCommand = new RelayCommand(
                        param => this.DoChangeValueCommand(param),
                        param => this.CanChangeValueCommand(param));
                return _changeValueCommand;
            }
        }


        #region Protected
        /// <summary>
        /// Called by the AnalogDataType, ItemsSource and IsShowFreq callbacks and by
        /// OnApplyTemplate. It does nothing while _viewModel is null, so those calls only take
        /// effect after the template is applied.
        /// </summary>
        protected void UpdateViewModelSources()
        {
            if (_viewModel != null)
            {
                _viewModel.ItemsSource = ItemsSource;
                _viewModel.ShortCircuit = ShCSelectedValue;
                _viewModel.SourceType = AnalogDataType;
            }

        }
        #endregion
        /// <summary>
        /// Ties the template to the control: it gives the resource proxy a reference to this
        /// control, takes the view model part, sets its Parent and pushes the current property
        /// values.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Get our Binding Proxy and set its Data property
            BindingProxy DataProxy = Template.Resources["PART_DataProxy"] as BindingProxy;

            if (DataProxy != null)
            {
                // Resources are not in the visual tree, so bindings inside them cannot reach the
                // control through relative sources; setting Data here gives them a way to do so.
                DataProxy.Data = this;

            }

            // The template must contain a PART_ItemsViewModel of type ItemsViewModel, because the
            // next line uses the result without a null check.
            _viewModel = GetTemplateChild("PART_ItemsViewModel") as ItemsViewModel;
            _viewModel.Parent = this;
            // Pushes any values set before the template existed, such as ItemsSource or
            // ShCSelectedValue bound in markup.
            UpdateViewModelSources();
        }
        /// <summary>
        /// Fills SelectedGroup from one of two parameter shapes. A TextBoxValid supplies its Tag as
        /// the data and its measure settings, and the kind is worked out from where that data sits
        /// in its parent. The tuple supplies the kind, channel, data, measure settings and step
        /// directly. Any other parameter, or a null SelectedGroup, changes nothing.
        /// </summary>
        private void DoChangeSelectCommand(object parameter)
        {

            if (SelectedGroup != null)
            {
                // A TextBoxValid comes from a value cell; if the cast succeeds the method returns
                // after this branch and never tries the tuple.
                TextBoxValid p1 = parameter as TextBoxValid;
                if (p1 != null)
                {
                    // Assigned before the type checks, so a Tag that is not IAnalogData still
                    // clears Data to null, and SourceType then stays as it was because none of the
                    // branches below match.
                    SelectedGroup.Data = p1.Tag as IAnalogData;

                    var d = p1.Tag as IAnalogData;
                    // The source type comes from which slot of the parent holds the clicked data.
                    // The Phase slot always maps to Phase and the Freq slot to Freq.
                    if (d is AnalogItem.AnalogData)
                    {

                        var k = (d as AnalogItem.AnalogData).Parent;
                        if (k != null)
                        {
                            if (k.Magnitude == d)
                            {
                                // For a plain analog item the magnitude keeps the parent's own
                                // SourceType, so current and voltage items stay distinct. If no
                                // slot matches, SourceType is left as it was.
                                SelectedGroup.SourceType = k.SourceType;
                            }
                            else if (k.Phase == d)
                            {
                                SelectedGroup.SourceType = SourceTypeEnum.Phase;
                            }
                            else if (k.Freq == d)
                            {
                                SelectedGroup.SourceType = SourceTypeEnum.Freq;
                            }
                        }

                    }
                    else if (d is PowerItem.AnalogPowerData)
                    {
                        // Unlike plain analog data, power data whose parent holds it in none of
                        // the three slots still falls back to Power, so SourceType is always
                        // written once a parent exists. For example, the Phase cell of a power
                        // item gives Phase, and a data in no slot gives Power.
                        var k = (d as PowerItem.AnalogPowerData).Parent;
                        if (k != null)
                        {
                            if (k.Magnitude == d)
                            {
                                SelectedGroup.SourceType = SourceTypeEnum.Power;
                            }
                            else if (k.Phase == d)
                            {
                                SelectedGroup.SourceType = SourceTypeEnum.Phase;

                            }
                            else if (k.Freq == d)
                            {
                                SelectedGroup.SourceType = SourceTypeEnum.Freq;

                            }
                            else
                            {
                                SelectedGroup.SourceType = SourceTypeEnum.Power;

                            }
                        }
                    }
                    else if (d is ImpendanceItem.ImpendanceAnalogData)
                    {
                        // Follows the same rules as power data, with Impedance as both the
                        // magnitude kind and the fallback.
                        var k = (d as ImpendanceItem.ImpendanceAnalogData).Parent;
                        if (k != null)
                        {
                            if (k.Magnitude == d)
                            {
                                SelectedGroup.SourceType = SourceTypeEnum.Impedance;
                            }
                            else if (k.Phase == d)
                            {
                                SelectedGroup.SourceType = SourceTypeEnum.Phase;

                            }
                            else if (k.Freq == d)
                            {
                                SelectedGroup.SourceType = SourceTypeEnum.Freq;

                            }
                            else
                            {
                                SelectedGroup.SourceType = SourceTypeEnum.Impedance;

                            }
                        }
                    }

                    // As in the tuple path, the measure fields are written after SourceType so
                    // that they apply to the kind just chosen.
                    SelectedGroup.MeasureString = p1.MeasureString;
                    SelectedGroup.MeasureItemsSource = p1.MeasureItemsSource;
                    SelectedGroup.MeasureValue = p1.MeasureValue;

                    // A selection made from a value cell refers to data, not a channel, so any
                    // channel left from an earlier tuple selection is cleared here.
                    SelectedGroup.AnalogChanel = null;
                    // FixedPont on the group takes its value from the text box's FixedPoint.
                    SelectedGroup.FixedPont = p1.FixedPoint;
                    return;
                }


                // Layout: Item1 channel, Item2 kind, Item3 data, Item4 measure value, Item5
                // measure items source, Item6 measure string, Item7 step. The generic arguments
                // must match exactly; a tuple with any other element types casts to null and
                // nothing changes.
                Tuple<IAnalogChanel, SourceTypeEnum, IAnalogData, double,object, string, double> p2 = parameter as Tuple<IAnalogChanel, SourceTypeEnum, IAnalogData, double,object, string, double>;
                if (p2 != null)
                {
                    // The kind is set first, so the measure value lands in the new kind's slot.
                    SelectedGroup.SourceType = p2.Item2;
                    SelectedGroup.MeasureString = p2.Item6;
                    SelectedGroup.MeasureItemsSource = p2.Item5;
                    SelectedGroup.MeasureValue = p2.Item4;

                    SelectedGroup.Data = p2.Item3;
                    SelectedGroup.AnalogChanel = p2.Item1;
                    // Item7 goes to the step field that matches the kind. For example, a tuple
                    // with kind Phase and step 0.5 sets StepAngle to 0.5 and leaves StepAmp and
                    // StepFreq untouched; kinds with no case here set no step at all.
                    switch (p2.Item2)
                    {
                        case SourceTypeEnum.Current:
                        case SourceTypeEnum.Voltage:
                        case SourceTypeEnum.Power:
                        case SourceTypeEnum.Impedance:
                            // Current, Voltage, Power and Impedance are all amplitude-like and
                            // share StepAmp.
                            SelectedGroup.StepAmp = p2.Item7;
                            break;
                        case SourceTypeEnum.Phase:
                            SelectedGroup.StepAngle = p2.Item7;
                            break;
                        case SourceTypeEnum.Freq:
                            SelectedGroup.StepFreq = p2.Item7;
                            break;
                    }
                }


            }
        }
        /// <summary>
        /// Always true, so controls bound to ChangeSelectCommand are never disabled by it.
        /// </summary>
        private bool CanChangeSelectCommand
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Handles three cases. Analog item data with a parent, when ItemsSource is not empty,
        /// raises a filtered event named after the edited slot. Power data with a parent raises the
        /// whole ItemsSource with an empty name. Any other non-null parameter raises the whole
        /// ItemsSource with a null name.
        /// </summary>
        private void DoChangeValueCommand(object parameter)
        {
            // Execute can be called directly without the can-execute check, so null is rejected
            // here as well.
            if (parameter == null)
            {
                return;
            }

            var d = parameter as AnalogItem.AnalogData;

            // The non-empty check guarantees that First() below has an element. Analog data
            // without a parent, or any analog data when the list is empty, skips this block and
            // reaches the final fallback, which raises with a null name.
            if (d != null && d.Parent != null && ItemsSource.Count() > 0)
            {
                {
                    // Stays empty when the data sits in none of the parent's three slots; the
                    // event is still raised, with an empty property name.
                    string str = string.Empty;

                    if (d.Parent.Magnitude == d)
                    {
                        // Only the first element decides the naming: a list that starts with a
                        // channel uses Amp and Angle, any other list uses Magnitude and Phase, and
                        // Freq is the same for both.
                        str = ItemsSource.First() is IAnalogChanel ? "Amp" : "Magnitude";
                    }
                    else if (d.Parent.Phase == d)
                    {
                        str = ItemsSource.First() is IAnalogChanel ? "Angle" : "Phase";
                    }
                    else if (d.Parent.Freq == d)
                    {
                        str = "Freq";
                    }


                    // The parent's VirtualType picks the channel IDs, and AnalogDataType picks the
                    // wiring filter. For example, editing the Phase of a PahseB item in Current
                    // mode, when the first entry is an IAnalogChanel, raises "Angle" with the
                    // current (Type 0) B channels plus the B infos whose SourceType is Current. Other
                    // AnalogDataType values, such as Phase or Freq, raise nothing. A
                    // VirtualType with no case here also raises nothing.
                    switch (d.Parent.VirtualType)
                    {
                        case VirtualTypeEnum.PhaseDC:
                            // Current matches current channels (Type 0), or infos whose SourceType
                            // is Current. The other branch matches voltage channels (Type 1), or
                            // infos with SourceType Voltage.
                            if (AnalogDataType == SourceTypeEnum.Current)
                            {
                                var items = ItemsSource.Where(p => (p is IAnalogChanel && (p as IAnalogChanel).Phase == (int)AnalogChanelIDEnum.DC && (p as IAnalogChanel).Type == 0) || (p is IAnalogInfo && (p as IAnalogInfo).ChanelType == AnalogChanelIDEnum.DC && (p as IAnalogInfo).SourceType == SourceTypeEnum.Current));
                                // The event is raised only when at least one entry matches.
                                // Count() runs the query once here, and each listener that
                                // enumerates ChangedItem runs it again.
                                if (items.Count() > 0)
                                {
                                    if (ValueChangedEvent != null)
                                    {
                                        ValueChangedEvent.Invoke(this, new ValueChangedEventArg(items, str));
                                    }
                                }
                            }
                            else if ((AnalogDataType == SourceTypeEnum.Voltage) || (AnalogDataType == SourceTypeEnum.Power)|| (AnalogDataType == SourceTypeEnum.Impedance))
                            {
                                // Power and Impedance modes reuse the voltage filter, so they
                                // match Type 1 channels and infos whose SourceType is Voltage, not
                                // infos of kind Power or Impedance.
                                var items = ItemsSource.Where(p => (p is IAnalogChanel && (p as IAnalogChanel).Phase == (int)AnalogChanelIDEnum.DC && (p as IAnalogChanel).Type == 1) || (p is IAnalogInfo && (p as IAnalogInfo).ChanelType == AnalogChanelIDEnum.DC && (p as IAnalogInfo).SourceType == SourceTypeEnum.Voltage));
                                if (items.Count() > 0)
                                {
                                    if (ValueChangedEvent != null)
                                    {
                                        ValueChangedEvent.Invoke(this, new ValueChangedEventArg(items, str));
                                    }
                                }
                            }
                            break;
                        // Follows the same pattern as PhaseDC, with phase A as the wanted ID:
                        // channels compare their int Phase with the enum value cast to int, and
                        // infos compare ChanelType directly.
                        case VirtualTypeEnum.PahseA:
                            if (AnalogDataType == SourceTypeEnum.Current)
                            {
                                var items = ItemsSource.Where(p => (p is IAnalogChanel && (p as IAnalogChanel).Phase == (int)AnalogChanelIDEnum.A && (p as IAnalogChanel).Type == 0) || (p is IAnalogInfo && (p as IAnalogInfo).ChanelType == AnalogChanelIDEnum.A && (p as IAnalogInfo).SourceType == SourceTypeEnum.Current));
                                if (items.Count() > 0)
                                {
                                    if (ValueChangedEvent != null)
                                    {
                                        ValueChangedEvent.Invoke(this, new ValueChangedEventArg(items, str));
                                    }
                                }
                            }
                            else if ((AnalogDataType == SourceTypeEnum.Voltage) || (AnalogDataType == SourceTypeEnum.Power) || (AnalogDataType == SourceTypeEnum.Impedance))
                            {
                                var items = ItemsSource.Where(p => (p is IAnalogChanel && (p as IAnalogChanel).Phase == (int)AnalogChanelIDEnum.A && (p as IAnalogChanel).Type == 1) || (p is IAnalogInfo && (p as IAnalogInfo).ChanelType == AnalogChanelIDEnum.A && (p as IAnalogInfo).SourceType == SourceTypeEnum.Voltage));
                                if (items.Count() > 0)
                                {
                                    if (ValueChangedEvent != null)
                                    {
                                        ValueChangedEvent.Invoke(this, new ValueChangedEventArg(items, str));
                                    }
                                }
                            }
                            break;
                        // Follows the same pattern, with phase B as the wanted ID.
                        case VirtualTypeEnum.PahseB:
                            if (AnalogDataType == SourceTypeEnum.Current)
                            {
                                var items = ItemsSource.Where(p => (p is IAnalogChanel && (p as IAnalogChanel).Phase == (int)AnalogChanelIDEnum.B && (p as IAnalogChanel).Type == 0) || (p is IAnalogInfo && (p as IAnalogInfo).ChanelType == AnalogChanelIDEnum.B && (p as IAnalogInfo).SourceType == SourceTypeEnum.Current));
                                if (items.Count() > 0)
                                {
                                    if (ValueChangedEvent != null)
                                    {
                                        ValueChangedEvent.Invoke(this, new ValueChangedEventArg(items, str));
                                    }
                                }
                            }
                            else if ((AnalogDataType == SourceTypeEnum.Voltage) || (AnalogDataType == SourceTypeEnum.Power) || (AnalogDataType == SourceTypeEnum.Impedance))
                            {
                                var items = ItemsSource.Where(p => (p is IAnalogChanel && (p as IAnalogChanel).Phase == (int)AnalogChanelIDEnum.B && (p as IAnalogChanel).Type == 1) || (p is IAnalogInfo && (p as IAnalogInfo).ChanelType == AnalogChanelIDEnum.B && (p as IAnalogInfo).SourceType == SourceTypeEnum.Voltage));
                                if (items.Count() > 0)
                                {
                                    if (ValueChangedEvent != null)
                                    {
                                        ValueChangedEvent.Invoke(this, new ValueChangedEventArg(items, str));
                                    }
                                }
                            }
                            break;
                        // Follows the same pattern, with phase C as the wanted ID.
                        case VirtualTypeEnum.PahseC:
                            if (AnalogDataType == SourceTypeEnum.Current)
                            {
                                var items = ItemsSource.Where(p => (p is IAnalogChanel && (p as IAnalogChanel).Phase == (int)AnalogChanelIDEnum.C && (p as IAnalogChanel).Type == 0) || (p is IAnalogInfo && (p as IAnalogInfo).ChanelType == AnalogChanelIDEnum.C && (p as IAnalogInfo).SourceType == SourceTypeEnum.Current));
                                if (items.Count() > 0)
                                {
                                    if (ValueChangedEvent != null)
                                    {
                                        ValueChangedEvent.Invoke(this, new ValueChangedEventArg(items, str));
                                    }
                                }
                            }
                            else if ((AnalogDataType == SourceTypeEnum.Voltage) || (AnalogDataType == SourceTypeEnum.Power) || (AnalogDataType == SourceTypeEnum.Impedance))
                            {
                                var items = ItemsSource.Where(p => (p is IAnalogChanel && (p as IAnalogChanel).Phase == (int)AnalogChanelIDEnum.C && (p as IAnalogChanel).Type == 1) || (p is IAnalogInfo && (p as IAnalogInfo).ChanelType == AnalogChanelIDEnum.C && (p as IAnalogInfo).SourceType == SourceTypeEnum.Voltage));
                                if (items.Count() > 0)
                                {
                                    if (ValueChangedEvent != null)
                                    {
                                        ValueChangedEvent.Invoke(this, new ValueChangedEventArg(items, str));
                                    }
                                }
                            }
                            break;
                        // The Pahse0 virtual type is matched against the N channel ID.
                        case VirtualTypeEnum.Pahse0:
                            if (AnalogDataType == SourceTypeEnum.Current)
                            {
                                var items = ItemsSource.Where(p => (p is IAnalogChanel && (p as IAnalogChanel).Phase == (int)AnalogChanelIDEnum.N && (p as IAnalogChanel).Type == 0) || (p is IAnalogInfo && (p as IAnalogInfo).ChanelType == AnalogChanelIDEnum.N && (p as IAnalogInfo).SourceType == SourceTypeEnum.Current));
                                if (items.Count() > 0)
                                {
                                    if (ValueChangedEvent != null)
                                    {
                                        ValueChangedEvent.Invoke(this, new ValueChangedEventArg(items, str));
                                    }
                                }
                            }
                            else if ((AnalogDataType == SourceTypeEnum.Voltage) || (AnalogDataType == SourceTypeEnum.Power) || (AnalogDataType == SourceTypeEnum.Impedance))
                            {
                                var items = ItemsSource.Where(p => (p is IAnalogChanel && (p as IAnalogChanel).Phase == (int)AnalogChanelIDEnum.N && (p as IAnalogChanel).Type == 1) || (p is IAnalogInfo && (p as IAnalogInfo).ChanelType == AnalogChanelIDEnum.N && (p as IAnalogInfo).SourceType == SourceTypeEnum.Voltage));
                                if (items.Count() > 0)
                                {
                                    if (ValueChangedEvent != null)
                                    {
                                        ValueChangedEvent.Invoke(this, new ValueChangedEventArg(items, str));
                                    }
                                }
                            }
                            break;
                        // Line types match entries on either of two phases. For example, LineAB in
                        // Voltage mode raises with every Type 1 channel on A or B plus every A or
                        // B info whose SourceType is Voltage.
                        case VirtualTypeEnum.LineAB:
                            if (AnalogDataType == SourceTypeEnum.Current)
                            {
                                var items = ItemsSource.Where(p => (p is IAnalogChanel && ((p as IAnalogChanel).Phase == (int)AnalogChanelIDEnum.A || (p as IAnalogChanel).Phase == (int)AnalogChanelIDEnum.B) && (p as IAnalogChanel).Type == 0) || (p is IAnalogInfo && ((p as IAnalogInfo).ChanelType == AnalogChanelIDEnum.A || (p as IAnalogInfo).ChanelType == AnalogChanelIDEnum.B) && (p as IAnalogInfo).SourceType == SourceTypeEnum.Current));
                                if (items.Count() > 0)
                                {
                                    if (ValueChangedEvent != null)
                                    {
                                        ValueChangedEvent.Invoke(this, new ValueChangedEventArg(items, str));
                                    }
                                }
                            }
                            else if ((AnalogDataType == SourceTypeEnum.Voltage) || (AnalogDataType == SourceTypeEnum.Power) || (AnalogDataType == SourceTypeEnum.Impedance))
                            {
                                var items = ItemsSource.Where(p => (p is IAnalogChanel && ((p as IAnalogChanel).Phase == (int)AnalogChanelIDEnum.A || (p as IAnalogChanel).Phase == (int)AnalogChanelIDEnum.B) && (p as IAnalogChanel).Type == 1) || (p is IAnalogInfo && ((p as IAnalogInfo).ChanelType == AnalogChanelIDEnum.A || (p as IAnalogInfo).ChanelType == AnalogChanelIDEnum.B) && (p as IAnalogInfo).SourceType == SourceTypeEnum.Voltage));
                                if (items.Count() > 0)
                                {
                                    if (ValueChangedEvent != null)
                                    {
                                        ValueChangedEvent.Invoke(this, new ValueChangedEventArg(items, str));
                                    }
                                }
                            }
                            break;
                        // Follows the same two-phase pattern as LineAB, using B and C.
                        case VirtualTypeEnum.LineBC:
                            if (AnalogDataType == SourceTypeEnum.Current)
                            {
                                var items = ItemsSource.Where(p => (p is IAnalogChanel && ((p as IAnalogChanel).Phase == (int)AnalogChanelIDEnum.B || (p as IAnalogChanel).Phase == (int)AnalogChanelIDEnum.C) && (p as IAnalogChanel).Type == 0) || (p is IAnalogInfo && ((p as IAnalogInfo).ChanelType == AnalogChanelIDEnum.B || (p as IAnalogInfo).ChanelType == AnalogChanelIDEnum.C) && (p as IAnalogInfo).SourceType == SourceTypeEnum.Current));
                                if (items.Count() > 0)
                                {
                                    if (ValueChangedEvent != null)
                                    {
                                        ValueChangedEvent.Invoke(this, new ValueChangedEventArg(items, str));
                                    }
                                }
                            }
                            else if ((AnalogDataType == SourceTypeEnum.Voltage) || (AnalogDataType == SourceTypeEnum.Power) || (AnalogDataType == SourceTypeEnum.Impedance))
                            {
                                var items = ItemsSource.Where(p => (p is IAnalogChanel && ((p as IAnalogChanel).Phase == (int)AnalogChanelIDEnum.B || (p as IAnalogChanel).Phase == (int)AnalogChanelIDEnum.C) && (p as IAnalogChanel).Type == 1) || (p is IAnalogInfo && ((p as IAnalogInfo).ChanelType == AnalogChanelIDEnum.B || (p as IAnalogInfo).ChanelType == AnalogChanelIDEnum.C) && (p as IAnalogInfo).SourceType == SourceTypeEnum.Voltage));
                                if (items.Count() > 0)
                                {
                                    if (ValueChangedEvent != null)
                                    {
                                        ValueChangedEvent.Invoke(this, new ValueChangedEventArg(items, str));
                                    }
                                }
                            }
                            break;
                        // Follows the same two-phase pattern, using C and A.
                        case VirtualTypeEnum.LineCA:
                            if (AnalogDataType == SourceTypeEnum.Current)
                            {
                                var items = ItemsSource.Where(p => (p is IAnalogChanel && ((p as IAnalogChanel).Phase == (int)AnalogChanelIDEnum.C || (p as IAnalogChanel).Phase == (int)AnalogChanelIDEnum.A) && (p as IAnalogChanel).Type == 0) || (p is IAnalogInfo && ((p as IAnalogInfo).ChanelType == AnalogChanelIDEnum.C || (p as IAnalogInfo).ChanelType == AnalogChanelIDEnum.A) && (p as IAnalogInfo).SourceType == SourceTypeEnum.Current));
                                if (items.Count() > 0)
                                {
                                    if (ValueChangedEvent != null)
                                    {
                                        ValueChangedEvent.Invoke(this, new ValueChangedEventArg(items, str));
                                    }
                                }
                            }
                            else if ((AnalogDataType == SourceTypeEnum.Voltage) || (AnalogDataType == SourceTypeEnum.Power) || (AnalogDataType == SourceTypeEnum.Impedance))
                            {
                                var items = ItemsSource.Where(p => (p is IAnalogChanel && ((p as IAnalogChanel).Phase == (int)AnalogChanelIDEnum.C || (p as IAnalogChanel).Phase == (int)AnalogChanelIDEnum.A) && (p as IAnalogChanel).Type == 1) || (p is IAnalogInfo && ((p as IAnalogInfo).ChanelType == AnalogChanelIDEnum.C || (p as IAnalogInfo).ChanelType == AnalogChanelIDEnum.A) && (p as IAnalogInfo).SourceType == SourceTypeEnum.Voltage));
                                if (items.Count() > 0)
                                {
                                    if (ValueChangedEvent != null)
                                    {
                                        ValueChangedEvent.Invoke(this, new ValueChangedEventArg(items, str));
                                    }
                                }
                            }
                            break;
                        // The symmetrical components and ABC ignore phase entirely, so every
                        // current entry (or every voltage entry, in the other modes) goes to the
                        // listener.
                        case VirtualTypeEnum.Symmetrical1:
                        case VirtualTypeEnum.Symmetrical2:
                        case VirtualTypeEnum.Symmetrical0:
                        case VirtualTypeEnum.ABC:
                            if (AnalogDataType == SourceTypeEnum.Current)
                            {
                                var items = ItemsSource.Where(p => (p is IAnalogChanel && (p as IAnalogChanel).Type == 0) || (p is IAnalogInfo && (p as IAnalogInfo).SourceType == SourceTypeEnum.Current));
                                if (items.Count() > 0)
                                {
                                    if (ValueChangedEvent != null)
                                    {
                                        ValueChangedEvent.Invoke(this, new ValueChangedEventArg(items, str));
                                    }
                                }
                            }
                            else if ((AnalogDataType == SourceTypeEnum.Voltage) || (AnalogDataType == SourceTypeEnum.Power) || (AnalogDataType == SourceTypeEnum.Impedance))
                            {
                                var items = ItemsSource.Where(p => (p is IAnalogChanel && (p as IAnalogChanel).Type == 1) || (p is IAnalogInfo && (p as IAnalogInfo).SourceType == SourceTypeEnum.Voltage));
                                if (items.Count() > 0)
                                {
                                    if (ValueChangedEvent != null)
                                    {
                                        ValueChangedEvent.Invoke(this, new ValueChangedEventArg(items, str));
                                    }
                                }
                            }
                            break;
                    }


                }
                // Returns whether or not an event was raised, so analog data that got this far
                // never reaches the fallback below.
                return;
            }

            // Power data is not filtered by phase or wiring; its parent only has to exist.
            var d2 = parameter as PowerItem.AnalogPowerData;
            if (d2 != null && d2.Parent != null)
            {
                {
                    string str = string.Empty;

                    if (ValueChangedEvent != null)
                    {
                        // The listener receives the ItemsSource collection itself, with an empty
                        // string as the property name.
                        ValueChangedEvent.Invoke(this, new ValueChangedEventArg(ItemsSource, str));
                    }

                }
                return;
            }

            // Reached by any other non-null parameter, including analog data without a parent and
            // analog data when ItemsSource is empty.
            if (ValueChangedEvent != null)
            {
                // The null property name tells a listener that no particular quantity was
                // identified.
                ValueChangedEvent.Invoke(this, new ValueChangedEventArg(ItemsSource, null));
            }
        }
        /// <summary>
        /// Only a null parameter disables ChangeValueCommand; the parameter's type is not checked
        /// here.
        /// </summary>
        private bool CanChangeValueCommand(object parameter)
        {
            if (parameter == null)
            {
                return false;
            }
            return true;
        }
    }
}
