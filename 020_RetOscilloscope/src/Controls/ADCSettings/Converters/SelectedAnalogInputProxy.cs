/*
 * Binding helper that keeps a single Item in step with the SelectedAnalogInput list in both
 * directions. Setting the list moves the CollectionChanged subscription to it and, while Retom is
 * null, makes its first entry the Item. Setting Item queues, on the dispatcher, removal of the old
 * item from the list and addition of the new one. An Add raised by the list while Retom is null
 * makes the first added item the Item, which in turn queues removal of the previous Item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using QuaneDor.Info;
using System.Windows;

namespace RetOscilloscope.Controls.ADCSettings.Converters
{
    public class SelectedAnalogInputProxy : Freezable
    {
        /// <summary>
        /// Created once and then reused, so the same delegate instance can be removed from one
        /// collection and added to another.
        /// </summary>
        NotifyCollectionChangedEventHandler handler;
        public IList<AnalogInputInfo> SelectedAnalogInput
        {
            get { return (IList<AnalogInputInfo>)GetValue(SelectedAnalogInputProperty); }
            set { SetValue(SelectedAnalogInputProperty, value); }
        }

        public static readonly DependencyProperty SelectedAnalogInputProperty = DependencyProperty.Register("SelectedAnalogInput", typeof(IList<AnalogInputInfo>), typeof(SelectedAnalogInputProxy), new PropertyMetadata(null, OnSelectedAnalogInputChanged));

        public Retom Retom
        {
            get { return (Retom)GetValue(RetomProperty); }
            set { SetValue(RetomProperty, value); }
        }

        public static readonly DependencyProperty RetomProperty = DependencyProperty.Register("Retom", typeof(Retom), typeof(SelectedAnalogInputProxy));

        public AnalogInputInfo Item
        {
            get { return (AnalogInputInfo)GetValue(ItemProperty); }
            set { SetValue(ItemProperty, value); }
        }

        public static readonly DependencyProperty ItemProperty = DependencyProperty.Register("Item", typeof(AnalogInputInfo), typeof(SelectedAnalogInputProxy), new PropertyMetadata(null, OnItemChanged));

        static void OnSelectedAnalogInputChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SelectedAnalogInputProxy elem = d as SelectedAnalogInputProxy;
            if (elem == null)
                return;

            if (elem.handler == null)
                elem.handler = (sender, e1) => elem.collection_CollectionChanged(sender, e1);

            var collection = e.OldValue as INotifyCollectionChanged;
            if (collection != null)
                collection.CollectionChanged -= elem.handler;

            collection = e.NewValue as INotifyCollectionChanged;
            // A list that doesn't raise CollectionChanged stops here, so no first Item is ever
            // chosen for it automatically.
            if (collection == null)
                return;

            collection.CollectionChanged += elem.handler;

            IList<AnalogInputInfo> analogInputInfos = e.NewValue as IList<AnalogInputInfo>;
            if (analogInputInfos == null)
                return;

            // Auto-selection happens only without a Retom: with Retom null, the list {A1, A2}
            // gives Item A1.
            if (elem.Retom == null && analogInputInfos.Count > 0)
                elem.Item = analogInputInfos.First();
        }

        static void OnItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SelectedAnalogInputProxy elem = d as SelectedAnalogInputProxy;
            if (elem == null)
                return;
            // The handler is detached while the edits are queued and reattached at the end; the
            // queued edits themselves run later, after it is back.
            if (elem.SelectedAnalogInput is INotifyCollectionChanged)
                (elem.SelectedAnalogInput as INotifyCollectionChanged).CollectionChanged -= elem.handler;
            var oldItem = e.OldValue as AnalogInputInfo;
            if (oldItem != null && elem.SelectedAnalogInput != null)
            {
                // BeginInvoke defers the edit until the current change notification has finished.
                // The Remove is queued before the Add at the same priority, so it runs first.
                elem.Dispatcher.BeginInvoke(
                    new Action(() =>
                    {
                        elem.SelectedAnalogInput.Remove(oldItem);
                    }));
            }

            var newItem = e.NewValue as AnalogInputInfo;
            // Contains stops a second copy from being added when the item is already in the list,
            // as happens when the change came from collection_CollectionChanged.
            if (newItem != null && elem.SelectedAnalogInput != null && !elem.SelectedAnalogInput.Contains(newItem))
            {
                elem.Dispatcher.BeginInvoke(
                    new Action(() =>
                    {
                        elem.SelectedAnalogInput.Add(newItem);
                    }));
            }

            if (elem.SelectedAnalogInput is INotifyCollectionChanged)
                (elem.SelectedAnalogInput as INotifyCollectionChanged).CollectionChanged += elem.handler;
        }

        void collection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                // Only the first added item is looked at, because both branches break out of the
                // loop. With Item A1 and A3 added, Item becomes A3, and A1 is then removed from
                // the list.
                case NotifyCollectionChangedAction.Add:
                    if (Retom == null)
                        foreach (var item in e.NewItems)
                        {
                            // The queued Add from OnItemChanged raises this handler when it runs.
                            // Item already equals that item, so this break stops a second round of
                            // edits.
                            if (Item == item)
                                break;
                            Item = item as AnalogInputInfo;
                            break;

                        }
                    break;
            }
        }

        /// <summary>
        /// Freezable requires this factory so it can create fresh instances when it is cloned.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new SelectedAnalogInputProxy();
        }
    }
}
