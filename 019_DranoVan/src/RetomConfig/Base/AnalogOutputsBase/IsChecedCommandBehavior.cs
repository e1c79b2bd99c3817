/*
 * Ties a ToggleButton to whether one AnalogInfo channel (tuple Item2) belongs to an AnalogInfo
 * collection (tuple Item1), both read from the button's DataContext. OnAttached installs a
 * RelayCommand and subscribes to the static grouping events, and InitDataContext reads the tuple,
 * sets IsChecked from the channel's Parent GUID and sets IsEnabled from source-type and grouping
 * rules. A click runs DoCommand, which moves the channel into or out of the collection. The
 * collection's CollectionChanged and PropertyChanged handlers then keep the button current. All of
 * these share the two channel fields and _isEnabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DranoVan.Windows.Base;
using QuaneDor.Info;
using System.Windows.Interactivity;
using QuaneDor.Info.ViewModel;
using System.Windows.Controls.Primitives;
using System.Windows;
using System.Collections.Specialized;
using DranoVan.RetomConfig.Converters.BinaryInputsConverters;
using System.ComponentModel;
using QuaneDor.Info.Enums;
using QuaneDor.Info.Extensions;
using QuaneDor.Info.Base;

namespace DranoVan.RetomConfig.Base.AnalogOutputsBase
{
    /// <summary>
    /// The same enabling rule appears in three places: the button is disabled when the collection
    /// has a SourceType other than None that differs from the channel's, or when the device
    /// grouping for the channel's source type is not DO_NOT_GROUP and the collection already holds
    /// members.
    /// </summary>
    public class IsChecedCommandBehavior : Behavior<ToggleButton>
    {
        /// <summary>
        /// Created once and set as the button's Command, so each click runs DoCommand after
        /// ToggleButton has already flipped IsChecked.
        /// </summary>
        private RelayCommand _command = null;

        /// <summary>
        /// The collection from tuple Item1, whose events this behavior listens to; null when the
        /// DataContext is not a tuple.
        /// </summary>
        private AnalogInfo _virtualAnalogChanel = null;
        /// <summary>
        /// The channel from tuple Item2 whose membership the button toggles.
        /// </summary>
        private AnalogInfo _retomAnalogChanel = null;
        private static IsCheckedConverter _converter = new IsCheckedConverter();
        /// <summary>
        /// Set only from a three-item tuple's Item3; null and true both count as enabled, false
        /// keeps the button disabled.
        /// </summary>
        private bool? _isEnabled = null;

        public IsChecedCommandBehavior()
        {
            _command = new RelayCommand((param) => DoCommand(param));

            
        }

        /// <summary>
        /// A grouping change can flip the DO_NOT_GROUP test, so the whole DataContext is evaluated
        /// again.
        /// </summary>
        private void RetomAnalogGroupingExtension_CurrentGroupChangedEvent(RetomAnalogGroupingEventArg e)
        {
            InitDataContext(base.AssociatedObject.DataContext);
        }

        private void RetomAnalogGroupingExtension_VoltageGroupChangedEvent(RetomAnalogGroupingEventArg e)
        {
            InitDataContext(base.AssociatedObject.DataContext);
        }

        private void OnCurrentGroupChanged(object sender, RetomAnalogGroupingEventArg e)
        {
            RetomAnalogGroupingExtension_CurrentGroupChangedEvent(e);
        }

        private void OnVoltageGroupChanged(object sender, RetomAnalogGroupingEventArg e)
        {
            RetomAnalogGroupingExtension_VoltageGroupChangedEvent(e);
        }

        protected override void OnAttached()
        {
            // The command is installed before InitDataContext runs, so the first evaluation
            // already applies to a wired button.
            base.AssociatedObject.Command = _command;

            // These events are static, so they hold a reference to this behavior until OnDetaching
            // removes the handlers.
            RetomAnalogGroupingExtension.CurrentGroupChangedEvent += OnCurrentGroupChanged;
            RetomAnalogGroupingExtension.VoltageGroupChangedEvent += OnVoltageGroupChanged;
            base.AssociatedObject.DataContextChanged += (sender, e) => { InitDataContext(e.NewValue); };
            // Runs once for a DataContext that was set before the behavior was attached.
            InitDataContext(base.AssociatedObject.DataContext);

            base.OnAttached();
            this.AssociatedObject.DataContextChanged += (s, e) => AssociatedObject_DataContextChanged(e);
        }

        private void AssociatedObject_DataContextChanged(DependencyPropertyChangedEventArgs e)
        {
            InitDataContext(e.NewValue);
        }

        protected override void OnDetaching()
        {
            base.AssociatedObject.DataContextChanged -= (s,e)=>AssociatedObject_DataContextChanged(e);
            RetomAnalogGroupingExtension.CurrentGroupChangedEvent -= OnCurrentGroupChanged;
            RetomAnalogGroupingExtension.VoltageGroupChangedEvent -= OnVoltageGroupChanged;
        }

        private void InitDataContext(object value)
        {
            // Handlers on the previous collection are removed first, so a collection that has been
            // replaced no longer updates this button.
            if (_virtualAnalogChanel != null)
            {
                _virtualAnalogChanel.CollectionChanged -= _virtualAnalogChanel_CollectionChanged;
                _virtualAnalogChanel.PropertyChanged -= _virtualAnalogChanel_PropertyChanged;
            }

            if (value is Tuple<object, object>)
            {
                Tuple<object, object> parameter = (Tuple<object, object>)value;

                _virtualAnalogChanel = parameter.Item1 as AnalogInfo;
                _retomAnalogChanel = parameter.Item2 as AnalogInfo;

                // If either item is not an AnalogInfo, the fields are still overwritten, but no
                // handlers are added and the button state is left unchanged.
                if (_virtualAnalogChanel != null && _retomAnalogChanel != null)
                {
                    // Stays DO_NOT_GROUP when the channel has no ParentRetom or its SourceType is
                    // neither Current nor Voltage.
                    DefaultVirtualOutputConfigEnum defaultVirtualOutputConfig = DefaultVirtualOutputConfigEnum.DO_NOT_GROUP;

                    if (_retomAnalogChanel.ParentRetom != null && _retomAnalogChanel.SourceType == SourceTypeEnum.Current)
                    {
                        defaultVirtualOutputConfig = _retomAnalogChanel.ParentRetom.CurrentOutputsGrouping;
                    }

                    if (_retomAnalogChanel.ParentRetom != null && _retomAnalogChanel.SourceType == SourceTypeEnum.Voltage)
                    {
                        defaultVirtualOutputConfig = _retomAnalogChanel.ParentRetom.VoltageOutputsGrouping;
                    }

                    // Checked only when the channel's Parent has the same GUID as this collection.
                    base.AssociatedObject.IsChecked = _retomAnalogChanel.Parent != null && _virtualAnalogChanel.GUID.Equals(_retomAnalogChanel.Parent.GUID);
                    _virtualAnalogChanel.CollectionChanged += _virtualAnalogChanel_CollectionChanged;
                    _virtualAnalogChanel.PropertyChanged += _virtualAnalogChanel_PropertyChanged;

                    // Examples: a Voltage collection with a Current channel is disabled; a None
                    // collection with Count 2 under a grouping other than DO_NOT_GROUP is
                    // disabled; an empty None collection is enabled.
                    if ((_virtualAnalogChanel.SourceType != SourceTypeEnum.None && _virtualAnalogChanel.SourceType != _retomAnalogChanel.SourceType) ||
                        (defaultVirtualOutputConfig != DefaultVirtualOutputConfigEnum.DO_NOT_GROUP && _virtualAnalogChanel.Count > 0))
                    {
                        base.AssociatedObject.IsEnabled = false;
                    }
                    else
                    {
                        base.AssociatedObject.IsEnabled = true;
                    }
                }
            }
            else if (value is Tuple<object, object, object>)
            {
                Tuple<object, object, object> parameter = (Tuple<object, object, object>)value;

                _virtualAnalogChanel = parameter.Item1 as AnalogInfo;
                _retomAnalogChanel = parameter.Item2 as AnalogInfo;
                // The unboxing cast accepts a null or a bool and throws InvalidCastException for
                // any other Item3.
                _isEnabled = (bool?)parameter.Item3;

                if (_virtualAnalogChanel != null && _retomAnalogChanel != null)
                {
                    DefaultVirtualOutputConfigEnum defaultVirtualOutputConfig = DefaultVirtualOutputConfigEnum.DO_NOT_GROUP;

                    if (_retomAnalogChanel.ParentRetom != null && _retomAnalogChanel.SourceType == SourceTypeEnum.Current)
                    {
                        defaultVirtualOutputConfig = _retomAnalogChanel.ParentRetom.CurrentOutputsGrouping;
                    }

                    if (_retomAnalogChanel.ParentRetom != null && _retomAnalogChanel.SourceType == SourceTypeEnum.Voltage)
                    {
                        defaultVirtualOutputConfig = _retomAnalogChanel.ParentRetom.VoltageOutputsGrouping;
                    }

                    base.AssociatedObject.IsChecked = _retomAnalogChanel.Parent != null && _virtualAnalogChanel.GUID.Equals(_retomAnalogChanel.Parent.GUID);
                    _virtualAnalogChanel.CollectionChanged += _virtualAnalogChanel_CollectionChanged;
                    _virtualAnalogChanel.PropertyChanged += _virtualAnalogChanel_PropertyChanged;

                    if ((_virtualAnalogChanel.SourceType != SourceTypeEnum.None && _virtualAnalogChanel.SourceType != _retomAnalogChanel.SourceType) ||
                        (defaultVirtualOutputConfig != DefaultVirtualOutputConfigEnum.DO_NOT_GROUP && _virtualAnalogChanel.Count > 0))
                    {
                        base.AssociatedObject.IsEnabled = false;
                    }
                    else
                    {
                        // Even when the rules allow it, an Item3 of false keeps the button
                        // disabled.
                        base.AssociatedObject.IsEnabled = !_isEnabled.HasValue || _isEnabled.Value;
                    }
                }
            }
            else
            {
                _virtualAnalogChanel = null;
                _retomAnalogChanel = null;
            }
        }

        /// <summary>
        /// Reacts only to the collection's SourceType changing, for example back to None after it
        /// empties, and updates IsEnabled but not IsChecked.
        /// </summary>
        void _virtualAnalogChanel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("SourceType"))
            {
                DefaultVirtualOutputConfigEnum defaultVirtualOutputConfig = DefaultVirtualOutputConfigEnum.DO_NOT_GROUP;

                if (_retomAnalogChanel.ParentRetom != null && _retomAnalogChanel.SourceType == SourceTypeEnum.Current)
                {
                    defaultVirtualOutputConfig = _retomAnalogChanel.ParentRetom.CurrentOutputsGrouping;
                }

                if (_retomAnalogChanel.ParentRetom != null && _retomAnalogChanel.SourceType == SourceTypeEnum.Voltage)
                {
                    defaultVirtualOutputConfig = _retomAnalogChanel.ParentRetom.VoltageOutputsGrouping;
                }

                if ((_virtualAnalogChanel.SourceType != SourceTypeEnum.None && _virtualAnalogChanel.SourceType != _retomAnalogChanel.SourceType) ||
                    (defaultVirtualOutputConfig != DefaultVirtualOutputConfigEnum.DO_NOT_GROUP && _virtualAnalogChanel.Count > 0))
                {
                    base.AssociatedObject.IsEnabled = false;
                }
                else
                {
                    base.AssociatedObject.IsEnabled = !_isEnabled.HasValue || _isEnabled.Value;
                }


            }
        }

        /// <summary>
        /// Runs for any add or remove in the collection, including those made by other buttons
        /// bound to the same collection.
        /// </summary>
        private void _virtualAnalogChanel_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (_virtualAnalogChanel != null && _retomAnalogChanel != null)
            {
                // The checked state follows whether this group still holds the channel.
                base.AssociatedObject.IsChecked = _virtualAnalogChanel.Contains(_retomAnalogChanel);

                // An empty collection is reset to None, so the next channel added in DoCommand
                // sets its type again.
                if (_virtualAnalogChanel.Count == 0)
                {
                    _virtualAnalogChanel.SourceType = SourceTypeEnum.None;
                }
            }
        }

        /// <summary>
        /// IsChecked already holds the post-click state. The channel is first detached from
        /// whatever collection holds it, then added here only if the button is now checked.
        /// </summary>
        public void DoCommand(object param)
        {
            bool isSet = (base.AssociatedObject.IsChecked == true);

            if (_virtualAnalogChanel != null && _retomAnalogChanel != null)
            {
                // This removal is also how unchecking takes the channel out of this collection.
                if (_retomAnalogChanel.Parent != null)
                {
                    _retomAnalogChanel.Parent.Remove(_retomAnalogChanel);
                }

                if (isSet)
                {
                    // For input channels, members with the same ParentRetom are evicted first, so
                    // the collection ends with only this channel from that device.
                    if (_retomAnalogChanel is AnalogInputInfo)
                    {
                        // ToList copies the matches, so the removals below do not change the
                        // sequence being enumerated.
                        var removeThis = _virtualAnalogChanel.Where(x => x.ParentRetom.Equals(_retomAnalogChanel.ParentRetom)).ToList();

                        foreach (IAnalogInfo item in removeThis)
                        {
                            _virtualAnalogChanel.Remove(item);
                        }
                    }

                    _virtualAnalogChanel.Add(_retomAnalogChanel);
                    _retomAnalogChanel.IsEnabled = !_isEnabled.HasValue || _isEnabled.Value;

                    // The first channel added to an untyped collection gives it its type. For
                    // example, adding a Current channel to an empty None collection makes it
                    // Current, and buttons bound to Voltage channels are then disabled through
                    // PropertyChanged.
                    if (_virtualAnalogChanel.SourceType == SourceTypeEnum.None)
                    {
                        _virtualAnalogChanel.SourceType = _retomAnalogChanel.SourceType;
                    }
                }
                else
                {
                    // The removal above may have left this collection empty.
                    if (_virtualAnalogChanel.Count == 0)
                    {
                        _virtualAnalogChanel.SourceType = SourceTypeEnum.None;
                    }
                }
            }
            else
            {
                // When the DataContext is a bare AnalogInfo rather than a tuple, checking is
                // refused by setting IsChecked back to false, and unchecking only detaches the
                // channel from its Parent.
                _retomAnalogChanel = base.AssociatedObject.DataContext as AnalogInfo;

                if (_retomAnalogChanel != null)
                {
                    if (isSet)
                    {
                        base.AssociatedObject.IsChecked = false;
                        return;
                    }

                    if (_retomAnalogChanel.Parent != null)
                    {
                        _retomAnalogChanel.Parent.Remove(_retomAnalogChanel);
                    }
                }
            }
        }
    }
}
