/*
 * Merges the elements of an attached collection into an ItemsControl, next to the items it already
 * shows. When the attached value changes, the FrameworkElements of the old collection are taken
 * out and those of the new one are added. The new ones go in at once if the control is loaded, or
 * on its first Loaded event otherwise. If the new collection raises change notifications, later
 * adds and removes are mirrored into the control. Each step either edits Items directly or
 * replaces ItemsSource with a new list, depending on whether ItemsSource is set.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace DranoVan.RetomConfig.Base
{
    /// <summary>
    /// 数据网格物品扩展
    /// </summary>
    public class AttachedMenuItemsBehavior
    {
        /// <summary>
        /// Registered with a null default, so the change callback first runs when a collection is
        /// assigned; the Get and Set methods below are the accessors for the attached property
        /// syntax.
        /// </summary>
        public static readonly DependencyProperty AttachedMenuItemsProperty =
            DependencyProperty.RegisterAttached("AttachedMenuItems", typeof(System.Collections.IEnumerable), typeof(AttachedMenuItemsBehavior),
            new UIPropertyMetadata(null, OnAttachedMenuItemsPropertyChanged));


        /// <summary>
        /// Runs whenever the attached value changes on any object; targets that are not
        /// ItemsControls are ignored.
        /// </summary>
        private static void OnAttachedMenuItemsPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            var itemsControl = dependencyObject as ItemsControl;
            if (itemsControl == null)
                return;

            // Only FrameworkElement entries of the old collection are taken out; any other objects
            // from it stay in the control.
            if (e.OldValue != null && e.OldValue is System.Collections.IEnumerable)
            {
                List<object> itemsControlItems = null;

                if (itemsControl.ItemsSource != null)
                {
                    // Items is read-only while ItemsSource is set, so the bound list is copied,
                    // trimmed and set back as its current value, keeping the data items and the
                    // binding.
                    itemsControlItems = new List<object>(itemsControl.ItemsSource.Cast<object>());

                    // List.Remove drops only the first match. Example: bound [A, M, B] with old
                    // collection [M] becomes [A, B].
                    foreach (var o in e.OldValue as System.Collections.IEnumerable)
                    {
                        if (o is FrameworkElement)
                            itemsControlItems.Remove((FrameworkElement)o);
                    }

                    itemsControl.SetCurrentValue(ItemsControl.ItemsSourceProperty, itemsControlItems);
                }
                else
                {
                    foreach (var o in e.OldValue as System.Collections.IEnumerable)
                    {
                        if (o is FrameworkElement)
                            itemsControl.Items.Remove((FrameworkElement)o);
                    }
                }
            }

            if (e.NewValue == null)
                return;

            // A collection that reports its changes is subscribed to, so later edits reach the
            // control without assigning the property again.
            var items = e.NewValue as INotifyCollectionChanged;
            if (items != null)
            {
                items.CollectionChanged += (sneder, arg) =>
                {
                    switch (arg.Action)
                    {
                        case NotifyCollectionChangedAction.Add:
                            // Unlike the initial merge, notified additions are not filtered to
                            // FrameworkElements; any object added is passed to the control.
                            foreach (var z in arg.NewItems)
                            {
                                // While ItemsSource is set, Items is read-only, so the bound list
                                // is copied, extended and assigned back.
                                if (itemsControl.ItemsSource != null)
                                    itemsControl.SetCurrentValue(ItemsControl.ItemsSourceProperty, new List<object>(itemsControl.ItemsSource.Cast<object>()) { z });
                                else
                                    itemsControl.Items.Add(z);
                            }
                            break;
                        case NotifyCollectionChangedAction.Remove:
                            // On the ItemsSource path every entry equal to the removed item is
                            // filtered out. Example: bound [A, M, B, M] with M removed becomes [A,
                            // B].
                            foreach (var z in arg.OldItems)
                            {
                                if (itemsControl.ItemsSource != null)
                                    itemsControl.SetCurrentValue(ItemsControl.ItemsSourceProperty, itemsControl.ItemsSource.Cast<object>().Where(x => !Equals(x, z)).ToList());
                                else
                                    itemsControl.Items.Remove(z);
                            }
                            break;
                        // Replace, Move and Reset notifications are not mirrored into the control.
                        default:
                            break;
                    }
                };
            }

            var elements = e.NewValue as System.Collections.IEnumerable;
            if (elements != null)
            {
                // Before load the merge is deferred to Loaded; the handler detaches itself after
                // its first run, so later loads do not add the elements again.
                if (!itemsControl.IsLoaded)
                {
                    RoutedEventHandler onLoaded = null;
                    // The handler is stored in a local before the lambda is built, so the lambda
                    // can refer to it when it unsubscribes.
                    onLoaded = (sender, arg) =>
                    {
                        itemsControl.Loaded -= onLoaded;
                        List<object> itemsControlItems = null;

                        if (itemsControl.ItemsSource != null)
                        {
                            // The elements go after the data items. Example: bound [A, B] with
                            // attached [M1, M2] becomes a new list [A, B, M1, M2].
                            itemsControlItems = new List<object>(itemsControl.ItemsSource.Cast<object>());

                            foreach (var o in elements)
                            {
                                if (o is FrameworkElement)
                                    itemsControlItems.Add((FrameworkElement)o);
                            }

                            itemsControl.SetCurrentValue(ItemsControl.ItemsSourceProperty, itemsControlItems);
                        }
                        else
                        {
                            foreach (var o in elements)
                            {
                                if (o is FrameworkElement)
                                    itemsControl.Items.Add((FrameworkElement)o);
                            }
                        }

                        // Clearing and then reassigning the same template makes the control apply
                        // it again, rebuilding its visual tree after the merge.
                        var template = itemsControl.Template;
                        itemsControl.Template = null;
                        itemsControl.Template = template;
                    };
                    itemsControl.Loaded += onLoaded;
                }
                else
                {
                    // When the control is already loaded, the merge runs immediately by the same
                    // rules as the deferred path, but without the template reset.
                    List<object> itemsControlItems = null;

                    if (itemsControl.ItemsSource != null)
                    {
                        itemsControlItems = new List<object>(itemsControl.ItemsSource.Cast<object>());

                        foreach (var o in elements)
                        {
                            if (o is FrameworkElement)
                                itemsControlItems.Add((FrameworkElement)o);
                        }

                        itemsControl.SetCurrentValue(ItemsControl.ItemsSourceProperty, itemsControlItems);
                    }
                    else
                    {
                        foreach (var o in elements)
                        {
                            if (o is FrameworkElement)
                                itemsControl.Items.Add((FrameworkElement)o);
                        }
                    }
                }

                itemsControl.Unloaded += (sender, arg) =>
                {
                };
            }
        }


        /// <summary>
        /// Returns null when nothing has been attached, since that is the registered default.
        /// </summary>
        public static System.Collections.IEnumerable GetAttachedMenuItems(DependencyObject dataGrid)
        {
            return (System.Collections.IEnumerable)dataGrid.GetValue(AttachedMenuItemsBehavior.AttachedMenuItemsProperty);
        }

        /// <summary>
        /// Assigning a different collection runs the change callback, which swaps the old
        /// collection's elements for the new ones.
        /// </summary>
        public static void SetAttachedMenuItems(DependencyObject dataGrid, System.Collections.IEnumerable value)
        {
            dataGrid.SetValue(AttachedMenuItemsBehavior.AttachedMenuItemsProperty, value);
        }

    }
}
