/*
 * Fills ItemsControls from a group of virtual analog channels set through the attached
 * "VirtualGroup" property, and rebuilds them as the group changes. The property-changed callback
 * stores the control in a static map keyed by the group, hooks CollectionChanged on the group and
 * its channels, and computes ItemsSource with a shared converter. A channel change then rebuilds
 * every control in the map. A group change first moves channel subscriptions and then rebuilds
 * only that group's control.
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

namespace DranoVan.RetomConfig.Base.AnalogOutputsBase {
    class AttachedRetomItemsSourceBehavior : DependencyObject {
        static VirtualChanelsToRetomListConverter _converter = null;

        /// <summary>
        /// Shared by every control that uses this property. Only the last control set for a group
        /// is kept.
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

        /// <summary>
        /// Registered in the static constructor, which runs before any Set or Get call can use it.
        /// </summary>
        public static readonly DependencyProperty AttachedVirtualGroupProperty;

        public static void SetVirtualGroup(DependencyObject obj, object value) {
            obj.SetValue(AttachedVirtualGroupProperty, value);
        }

        public static IAnalogInfo GetVirtualGroup(DependencyObject obj) {
            return (IAnalogInfo)obj.GetValue(AttachedVirtualGroupProperty);
        }

        static void OnAttachedVirtualGroupPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e) {
            ItemsControl itemsControl = dependencyObject as ItemsControl;
            if (itemsControl == null) return;
            // The registered property type already ensures an IAnalogInfo, but the group must also
            // enumerate its channels. If it does not, or the value is null because the property
            // was cleared, the callback stops before recording anything and the control keeps its
            // last list.
            IEnumerable<IAnalogInfo> enumerable = e.NewValue as IEnumerable<IAnalogInfo>;
            if (enumerable == null) return;
            var keyValue = (IAnalogInfo)enumerable;
            // Only the latest control bound to a group is recorded.
            if (keyValue != null) {
                _dictionary[keyValue] = itemsControl;
            }


            // If the group does not raise collection changes, this call watches neither the group
            // nor its channels.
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
            foreach (var keyValuePair in _dictionary) {
                // A channel's event carries no link to its group, so each mapped control is
                // recomputed from its own group.
                keyValuePair.Value.ItemsSource = (IEnumerable)_converter.Convert(keyValuePair.Key, typeof(Tuple<Retom, IList<IAnalogInfo>>), null, System.Globalization.CultureInfo.CurrentCulture);
            }
        }

        static void GroupCollectionChange_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            switch (e.Action) {
                case NotifyCollectionChangedAction.Add:
                    // New channels are hooked as they join, so later changes inside them also
                    // trigger a rebuild.
                    foreach (var item in e.NewItems) {
                        if (item is INotifyCollectionChanged) {
                            ((INotifyCollectionChanged)item).CollectionChanged += VirtualChanel_CollectionChanged;
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    // Removed channels are unhooked, so their later changes no longer trigger
                    // rebuilds.
                    foreach (var item in e.OldItems) {
                        if (item is INotifyCollectionChanged) {
                            ((INotifyCollectionChanged)item).CollectionChanged -= VirtualChanel_CollectionChanged;
                        }
                    }
                    break;
            }
            {
                // Here the sender is the group, so the lookup finds its recorded control and
                // rebuilds only that one.
                var virtualAnalogChanel = sender as IAnalogInfo;
                if (virtualAnalogChanel != null && _dictionary.Keys.Contains(virtualAnalogChanel)) {

                    var itemsControl = _dictionary[virtualAnalogChanel];
                    if (itemsControl != null) {
                        itemsControl.ItemsSource = (IEnumerable)_converter.Convert(virtualAnalogChanel, typeof(Tuple<Retom, IList<IAnalogInfo>>), null, System.Globalization.CultureInfo.CurrentCulture);
                    }
                }

            }
        }
    }
}
