/*
 * Tree view that can select its first top-level item whenever its items change, takes keyboard
 * focus on a left click, and keeps Shift+Tab out of its own key handling.
 */
using System.Windows.Controls;
using System.Windows.Threading;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Input;

namespace Ralvevel.Frameworks.Relay.Xaml.Controls
{
    public class ExtendedTreeView : TreeView
    {
        public static readonly DependencyProperty IsAutoSelectProperty = DependencyProperty.Register("IsAutoSelect", typeof(bool), typeof(ExtendedTreeView));

        public bool IsAutoSelect
        {
            get { return (bool)GetValue(IsAutoSelectProperty); }
            set { SetValue(IsAutoSelectProperty, value); }
        }

        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            // Runs on every items change, so the selection returns to the first item each time. It
            // is deferred to Background priority so the first container has been generated; if
            // that container still does not exist, nothing is selected.
            if (IsAutoSelect)
                Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    var firstElem = ItemContainerGenerator.ContainerFromIndex(0) as TreeViewItem;
                    if (firstElem != null)
                        firstElem.IsSelected = true;
                }), DispatcherPriority.Background);
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            Focus();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Returning before the base handler leaves Shift+Tab unprocessed by the tree view.
            if ((Keyboard.Modifiers & ModifierKeys.Shift) != 0 && e.Key == Key.Tab) return;
            base.OnKeyDown(e);
        }

    }

}
