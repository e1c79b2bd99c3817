/*
 * Keeps a list box's selection on a visible item. New items are selected and scrolled into view.
 * After removals, resets or selection changes, a missing or hidden selection moves to the nearest
 * visible item around the last known index. Selection writes are deferred to Loaded priority so
 * containers exist, and IsChanged stops the selection handler from reacting to the control's own
 * writes.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Ralvevel.Frameworks.Relay.Xaml.Controls
{
    public class ExtendedListBox : ListBox
    {
        private bool IsChanged = false;
        private int PreviousSelectedIndex = -1;

        protected override void OnItemsChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        IsChanged = true;
                        // When several items are added at once, only the first is selected.
                        this.SelectedItem = e.NewItems[0];
                        PreviousSelectedIndex = this.SelectedIndex;
                        ScrollIntoView(this.SelectedItem);
                        IsChanged = false;
                    }), DispatcherPriority.Loaded);
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Move:
                    ScrollIntoView(this.SelectedItem);
                    break;
                default:
                    UpdateSelectedItem();
                    break;

            }
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            UpdateSelectedItem();
        }

        private void UpdateSelectedItem()
        {
            if (IsChanged) return;
            // A container that has not been generated, for example one virtualized out of view,
            // also counts as not visible here.
            if (this.SelectedItem == null || !IsItemVisible(this.SelectedIndex))
            {
                if (this.HasItems)
                {
                    IsChanged = true;
                    // The index is copied before deferring, so the action uses the index as it was
                    // when the selection was lost.
                    int previousIndex = PreviousSelectedIndex;
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.SelectedIndex = GetFirstVisible(previousIndex);
                        PreviousSelectedIndex = this.SelectedIndex;
                        IsChanged = false;

                    }), DispatcherPriority.Loaded);
                    return;
                }
            }
            // An item is selected here but has no index, so the last good index is kept for the
            // next recovery.
            if (this.SelectedItem != null && this.SelectedIndex == -1)
            {
                return;
            }
            PreviousSelectedIndex = this.SelectedIndex;
        }

        private bool IsItemVisible(int index)
        {
            var item = this.ItemContainerGenerator.ContainerFromIndex(index) as ListBoxItem;
            if (item == null) return false;
            return item.Visibility == System.Windows.Visibility.Visible;
        }

        private int GetFirstVisible(int index)
        {
            int count = this.Items.Count;
            // Searches down from the clamped index, then up past it. With 5 items and index 2 it
            // checks 2, 1 and 0, then 3 and 4, and returns -1 if none of them is visible.
            int i = Math.Max(0, Math.Min(index, count - 1));
            for (; i >= 0; i--)
            {
                if (IsItemVisible(i)) break;
            }
            if (i == -1)
            {
                i = index + 1;
                for (; i < count; i++)
                {
                    if (IsItemVisible(i)) break;
                }
            }
            return i == count ? -1 : i;
        }
    }


}
