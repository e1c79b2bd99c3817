/*
 * Keeps one current digital input, Item, in step with a bound list of selected inputs,
 * SelectedAnalogInput. When the list is replaced, the proxy moves one shared collection-change
 * handler from the old list to the new one. If Retom is null, it also makes the new list's first
 * element the Item. Setting Item queues, on the dispatcher, removal of the old item from the list
 * and addition of the new one. Items added to the list later become the Item only while Retom is
 * null.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Collections.Specialized;
using QuaneDor.Info;
using System.Linq;
using System.Windows.Threading;

namespace RetOscilloscope.Controls.ADCSettings.Converters
{
    public class SelectedDigitalInputProxy : Freezable
    {
        /// <summary>
        /// Прокси значении выбранного цифрового входа
        /// будет синхронизировать SelectedAnalogInput и Item.
        /// </summary>
        /// 
        public static readonly DependencyProperty SelectedAnalogInputProperty =
            DependencyProperty.Register("SelectedAnalogInput", typeof(IList<DigitalInputInfo>), typeof(SelectedDigitalInputProxy),
                                        new PropertyMetadata(null, OnSelectedAnalogInputChanged));

        /// <summary>
        /// Ретом
        /// </summary>
        public static readonly DependencyProperty RetomProperty =
            DependencyProperty.Register("Retom", typeof(Retom), typeof(SelectedDigitalInputProxy));

        /// <summary>
        /// Текущий выбранный цифровой вход
        /// </summary>
        public static readonly DependencyProperty ItemProperty =
            DependencyProperty.Register("Item", typeof(DigitalInputInfo), typeof(SelectedDigitalInputProxy),
                                        new PropertyMetadata(null, OnItemChanged));

        /// <summary>
        /// Список выбранных цифровых входов
        /// </summary>
        public IList<DigitalInputInfo> SelectedAnalogInput
        {
            get { return (IList<DigitalInputInfo>)GetValue(SelectedAnalogInputProperty); }
            set { SetValue(SelectedAnalogInputProperty, value); }
        }

        /// <summary>
        /// Ретом
        /// </summary>
        public Retom Retom
        {
            get { return (Retom)GetValue(RetomProperty); }
            set { SetValue(RetomProperty, value); }
        }

        /// <summary>
        /// Текущий выбранный цифровой вход
        /// </summary>
        public DigitalInputInfo Item
        {
            get { return (DigitalInputInfo)GetValue(ItemProperty); }
            set { SetValue(ItemProperty, value); }
        }

        /// <summary>
        /// Created once per proxy and reused, so the same delegate instance that was added to one
        /// list can later be removed from it with -=.
        /// </summary>
        private NotifyCollectionChangedEventHandler handler;

        private static void OnSelectedAnalogInputChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SelectedDigitalInputProxy elem = d as SelectedDigitalInputProxy;

            if (elem == null)
            {
                return;
            }

            // The change callback is static, so the handler is built here, where the instance is
            // known, and is kept for every later list swap.
            if (elem.handler == null)
            {
                elem.handler = (sender, e1) =>
                {
                    elem.collection_CollectionChanged(sender, e1);
                };
            }

            INotifyCollectionChanged oldCollection = e.OldValue as INotifyCollectionChanged;

            if (oldCollection != null)
            {
                oldCollection.CollectionChanged -= elem.handler;
            }

            INotifyCollectionChanged newCollection = e.NewValue as INotifyCollectionChanged;

            // A list that raises no change notifications stops here. It is not watched and is not
            // used to pick a first Item.
            if (newCollection == null)
            {
                return;
            }

            newCollection.CollectionChanged += elem.handler;

            IList<DigitalInputInfo> list = e.NewValue as IList<DigitalInputInfo>;

            if (list == null)
            {
                return;
            }

            // With no Retom, the first element becomes the Item. For example, a new list [A, B]
            // sets Item to A, which runs OnItemChanged. Nothing happens if Item is already A.
            if (elem.Retom == null && list.Count > 0)
            {
                elem.Item = list.First();
            }
        }

        private static void OnItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SelectedDigitalInputProxy elem = d as SelectedDigitalInputProxy;

            if (elem == null)
            {
                return;
            }

            // The handler is detached while the list is edited. Because the edits below run later
            // through BeginInvoke, it is already attached again when they happen. The queued Add
            // of newItem then reaches collection_CollectionChanged, where the Item == item check
            // stops it from setting Item again.
            if (elem.SelectedAnalogInput is INotifyCollectionChanged)
            {
                (elem.SelectedAnalogInput as INotifyCollectionChanged).CollectionChanged -= elem.handler;
            }

            DigitalInputInfo oldItem = e.OldValue as DigitalInputInfo;

            if (oldItem != null && elem.SelectedAnalogInput != null)
            {
                // The removal is queued on the dispatcher rather than done inside the
                // property-change callback.
                elem.Dispatcher.BeginInvoke(() =>
                {
                    elem.SelectedAnalogInput.Remove(oldItem);
                });
            }

            DigitalInputInfo newItem = e.NewValue as DigitalInputInfo;

            if (newItem != null && elem.SelectedAnalogInput != null)
            {
                // The new item is added only if it is missing, so the list never gets it twice
                // from this path.
                if (!elem.SelectedAnalogInput.Contains(newItem))
                {
                    elem.Dispatcher.BeginInvoke(() =>
                        {
                            elem.SelectedAnalogInput.Add(newItem);
                        });
                }
            }

            if (elem.SelectedAnalogInput is INotifyCollectionChanged)
            {
                (elem.SelectedAnalogInput as INotifyCollectionChanged).CollectionChanged += elem.handler;
            }
        }

        /// <summary>
        /// Only Add actions are handled, and only while Retom is null. Both branches of the loop
        /// break, so only the first new item counts. For example, adding [C, D] sets Item to C, and
        /// adding the current Item leaves it unchanged. A first item that is not a DigitalInputInfo
        /// sets Item to null.
        /// </summary>
        void collection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:

                    if (Retom != null)
                    {
                        return;
                    }

                    foreach (object item in e.NewItems)
                    {
                        if (Item == item)
                        {
                            break;
                        }

                        Item = item as DigitalInputInfo;

                        break;
                    }

                    break;
            }
        }

        /// <summary>
        /// Freezable requires this factory so that WPF can create new instances when it clones or
        /// freezes the proxy.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new SelectedDigitalInputProxy();
        }
    }
}
