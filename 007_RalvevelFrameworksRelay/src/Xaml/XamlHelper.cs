using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Ralvevel.Frameworks.Relay.Xaml
{
    public static class XamlHelper
    {
        private static ResourceDictionary _Resources;

        /// <summary>
        /// The resource of the application, else of this library's resources (Resources.xaml); an
        /// empty string when none has the key. It is dynamic, as callers both join the texts and
        /// cast the result to the type they expect.
        /// </summary>
        public static dynamic TryGetResource(object key)
        {
            var application = Application.Current;
            var result = application == null ? null : application.TryFindResource(key);
            if (result != null)
                return result;

            if (_Resources == null)
                _Resources = EvaluationHelper.TryGet(() => (ResourceDictionary)Application.LoadComponent(new Uri("/Ret_FrameworkRelay;component/Themes/Resources.xaml", UriKind.Relative)));

            return _Resources != null && _Resources.Contains(key) ? _Resources[key] : string.Empty;
        }

        private static DependencyObject GetParent(DependencyObject element)
        {
            return element is Visual || element is System.Windows.Media.Media3D.Visual3D
                ? VisualTreeHelper.GetParent(element) ?? LogicalTreeHelper.GetParent(element)
                : LogicalTreeHelper.GetParent(element);
        }

        /// <summary>
        /// The nearest ancestor of type T (the element itself first when includeSelf).
        /// </summary>
        public static T FindParent<T>(this DependencyObject element, bool includeSelf = false) where T : DependencyObject
        {
            for (var current = includeSelf ? element : (element == null ? null : GetParent(element)); current != null; current = GetParent(current))
                if (current is T)
                    return (T)current;
            return null;
        }

        private static IEnumerable<DependencyObject> GetVisualChildren(DependencyObject element)
        {
            int count = element is Visual || element is System.Windows.Media.Media3D.Visual3D ? VisualTreeHelper.GetChildrenCount(element) : 0;
            for (int i = 0; i < count; i++)
                yield return VisualTreeHelper.GetChild(element, i);
        }

        /// <summary>
        /// All visual descendants of type T; the subtrees of the excluded elements are skipped.
        /// </summary>
        public static IEnumerable<T> FindVisualChildrens<T>(this DependencyObject element, params DependencyObject[] exclude) where T : DependencyObject
        {
            foreach (var child in GetVisualChildren(element))
            {
                if (exclude != null && exclude.Contains(child))
                    continue;
                if (child is T)
                    yield return (T)child;
                foreach (var item in FindVisualChildrens<T>(child, exclude))
                    yield return item;
            }
        }

        /// <summary>
        /// The nearest visual descendants of type T: the search does not go below a found one.
        /// </summary>
        public static IEnumerable<T> FindClosestVisualChildrens<T>(this DependencyObject element) where T : DependencyObject
        {
            foreach (var child in GetVisualChildren(element))
            {
                if (child is T)
                    yield return (T)child;
                else
                    foreach (var item in FindClosestVisualChildrens<T>(child))
                        yield return item;
            }
        }

        public static T FindVisualChild<T>(this DependencyObject element) where T : DependencyObject
        {
            return FindVisualChildrens<T>(element).FirstOrDefault();
        }

        /// <summary>
        /// The tree item that shows the data item, searched through the generated containers.
        /// </summary>
        public static TreeViewItem GetTreeViewItem(ItemsControl container, object item)
        {
            if (container == null || item == null)
                return null;

            var result = container.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;
            if (result != null)
                return result;

            foreach (var child in container.Items)
            {
                var childContainer = container.ItemContainerGenerator.ContainerFromItem(child) as ItemsControl;
                result = GetTreeViewItem(childContainer, item);
                if (result != null)
                    return result;
            }
            return null;
        }

        /// <summary>
        /// Expands the tree along the path of data items (root first) and selects the last one. With
        /// virtualization the containers are brought into view before the next level is searched.
        /// </summary>
        public static void SelectItem(ItemsControl container, Queue<object> path, bool isVirtualizing)
        {
            if (container == null || path.Count == 0)
                return;

            var item = path.Dequeue();
            var itemContainer = container.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;
            if (itemContainer == null)
            {
                // The root may be the data of the tree itself: then the path goes on from its children.
                if (path.Count > 0)
                    SelectItem(container, path, isVirtualizing);
                return;
            }

            if (path.Count == 0)
            {
                itemContainer.IsSelected = true;
                itemContainer.BringIntoView();
                return;
            }

            itemContainer.IsExpanded = true;
            if (isVirtualizing)
                itemContainer.BringIntoView();

            if (itemContainer.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                SelectItem(itemContainer, path, isVirtualizing);
            }
            else
            {
                EventHandler handler = null;
                handler = (sender, e) =>
                {
                    if (itemContainer.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                    {
                        itemContainer.ItemContainerGenerator.StatusChanged -= handler;
                        SelectItem(itemContainer, path, isVirtualizing);
                    }
                };
                itemContainer.ItemContainerGenerator.StatusChanged += handler;
            }
        }
    }
}
