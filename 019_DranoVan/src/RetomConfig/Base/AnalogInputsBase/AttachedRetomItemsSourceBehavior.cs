/*
 * Keeps ItemsControls in step with a group of virtual analog channels through an attached
 * "VirtualGroup" property. Setting the property records the control against the group in a shared
 * static map. It also subscribes to change events on the group and on each channel in it, and
 * fills ItemsSource from the converter. Later change events rebuild ItemsSource from that map, so
 * a control refreshes only after its group has been set through the property at least once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using QuaneDor.Info;
using QuaneDor.Info.Base;
using DranoVan.RetomConfig.Converters.AnalogOutputsConverters;

namespace DranoVan.RetomConfig.Base.AnalogInputsBase {
    class AttachedRetomItemsSourceBehavior : DependencyObject {
        /// <summary>
        /// One converter instance, created in the static constructor, serves every control and both
        /// change handlers.
        /// </summary>
        static VirtualChanelsToRetomListConverter _converter = null;

        /// <summary>
        /// Maps each group to the control last bound to it. The handlers read this map to find
        /// which controls to rebuild.
        /// </summary>
        static Dictionary<IAnalogInfo, ItemsControl> _dictionary = new Dictionary<IAnalogInfo, ItemsControl>(); 

        static AttachedRetomItemsSourceBehavior() {
            _converter = new VirtualChanelsToRetomListConverter();
            if (AttachedVirtualGroupProperty == null) {
                AttachedVirtualGroupProperty = DependencyProperty.RegisterAttached("VirtualGroup", typeof(IAnalogInfo), 
                                                                                typeof(AttachedRetomItemsSourceBehavior), 
                                                                                new UIPropertyMetadata(null, OnAttachedVirtualGroupPropertyChanged));
            }
        }

        public static readonly DependencyProperty AttachedVirtualGroupProperty;

        /// <summary>
        /// The parameter is object, but the property is registered as IAnalogInfo, so WPF rejects a
        /// value of any other type when it is set.
        /// </summary>
        public static void SetVirtualGroup(DependencyObject obj, object value) {
            obj.SetValue(AttachedVirtualGroupProperty, value);
        }

        public static IAnalogInfo GetVirtualGroup(DependencyObject obj) {
            return (IAnalogInfo)obj.GetValue(AttachedVirtualGroupProperty);
        }

        static void OnAttachedVirtualGroupPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e) {
            ItemsControl itemsControl = dependencyObject as ItemsControl;
            if (itemsControl == null) return;

            // The value must also enumerate its channels. A null value, or a group that is not a
            // sequence, leaves the control unchanged.
            IEnumerable<IAnalogInfo> enumerable = e.NewValue as IEnumerable<IAnalogInfo>;
            if (enumerable == null) return;
            var keyValue = (IAnalogInfo)enumerable;
            // Only the latest control bound to a group is kept; binding the same group to a second
            // control replaces the first.
            if (keyValue != null) {
                _dictionary[keyValue] = itemsControl;
            }
            

            // The group's event reports channels being added or removed, and each channel's event
            // reports changes inside it. Channels are hooked only if the group itself raises
            // collection changes.
            if (enumerable is INotifyCollectionChanged) {
                ((INotifyCollectionChanged)enumerable).CollectionChanged += GroupCollectionChange_CollectionChanged;
                foreach (IAnalogInfo analogInfo in enumerable) {
                    if (analogInfo is INotifyCollectionChanged) {
                        ((INotifyCollectionChanged)analogInfo).CollectionChanged += VirtualChanel_CollectionChanged;
                    }
                }
            }
            
            itemsControl.ItemsSource = (IEnumerable)_converter.Convert(enumerable, typeof(Tuple<Retom, IList<IAnalogInfo>>), null, System.Globalization.CultureInfo.CurrentCulture);
        }

        static void VirtualChanel_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            // The event does not say which group holds the sender, so every recorded control is
            // rebuilt. For example, with two groups bound to two lists, a change in one channel
            // rebuilds both lists.
            foreach (var keyValuePair in _dictionary) {
                keyValuePair.Value.ItemsSource = (IEnumerable)_converter.Convert(keyValuePair.Key, typeof(Tuple<Retom, IList<IAnalogInfo>>), null, System.Globalization.CultureInfo.CurrentCulture);
            }
        }

        static void GroupCollectionChange_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            // Only Add and Remove move subscriptions. Other actions leave them as they are but
            // still fall through to the rebuild below.
            switch (e.Action) {
                case NotifyCollectionChangedAction.Add:
                    foreach (var item in e.NewItems) {
                        if (item is INotifyCollectionChanged) {
                            ((INotifyCollectionChanged)item).CollectionChanged += VirtualChanel_CollectionChanged;
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (var item in e.OldItems) {
                        if (item is INotifyCollectionChanged) {
                            ((INotifyCollectionChanged)item).CollectionChanged -= VirtualChanel_CollectionChanged;
                        }
                    }
                    break;
            }
            // Here the sender is the group itself, so only the control recorded for it is rebuilt.
            var virtualAnalogChanel = sender as IAnalogInfo;
            if(virtualAnalogChanel != null && _dictionary.Keys.Contains(virtualAnalogChanel)) {

                var itemsControl = _dictionary[virtualAnalogChanel];
                if(itemsControl != null) {
                    itemsControl.ItemsSource = (IEnumerable)_converter.Convert(virtualAnalogChanel, typeof(Tuple<Retom, IList<IAnalogInfo>>), null, System.Globalization.CultureInfo.CurrentCulture);
                }
            }
               
        }
    }
}
