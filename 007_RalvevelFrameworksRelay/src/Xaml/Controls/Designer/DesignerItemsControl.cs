/*
 * Places child DesignerItem elements whose Left or Top is NaN into the first free grid spot that
 * avoids already-positioned items. Nested DesignerItemsControl instances are placed first. The
 * work is deferred after each items change until layout has given the items their actual sizes.
 */
using System;
using System.Windows;
using System.Linq;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Ralvevel.Frameworks.Relay.Xaml.Controls.Designer
{
    public class DesignerItemsControl : ItemsControl
    {
        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            // Loaded priority runs after layout, so the new containers already have ActualWidth
            // and ActualHeight.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                UpdateDesignerItems();
            }), System.Windows.Threading.DispatcherPriority.Loaded);
        }

        /// <summary>
        /// The scan goes column by column: x grows by the step, and y runs from the top padding up
        /// to 600. With step 10, an existing 50x50 item at (0,0) and a new 20x20 item, y = 50 still
        /// touches the existing item and counts as intersecting, so the result is (0,60).
        /// </summary>
        private static Point GetPosition(Size itemSize, List<Rect> existAreas, double step, Thickness margin)
        {
            if (existAreas.Count == 0)
            {
                return new Point(margin.Left, margin.Top);
            }

            for (double x = margin.Left; x < Double.PositiveInfinity; x += step)
            {
                for (double y = margin.Top; y < 600; y += step)
                {
                    var point = new Point(x, y);
                    var rect = new Rect(point, itemSize);
                    if (existAreas.All(area => !area.IntersectsWith(rect)))
                    {
                        return point;
                    }
                }
            }

            return new Point();
        }

        protected void UpdateDesignerItems()
        {
            //update designer subs:
            foreach (var designerItemsControl in this.FindClosestVisualChildrens<DesignerItemsControl>())
            {
                designerItemsControl.UpdateDesignerItems();
            }

            // Items that already have a position become obstacles, and items with NaN coordinates
            // are queued for placement.
            var existAreas = new List<Rect>();
            var newItems = new List<DesignerItem>();

            foreach (var designerItem in this.FindClosestVisualChildrens<DesignerItem>())
            {
                if (Double.IsNaN(designerItem.Left) || Double.IsNaN(designerItem.Top))
                {
                    newItems.Add(designerItem);
                }
                else
                {
                    existAreas.Add(new Rect(designerItem.Left, designerItem.Top, designerItem.ActualWidth, designerItem.ActualHeight));
                }
            }

            if (newItems.Count == 0)
            {
                return;
            }

            var canvas = this.FindVisualChild<DesignerCanvas>();
            // The step is never below 10, even without a canvas or with a finer grid.
            var step = Math.Max(10.0, canvas == null ? 0.0 : canvas.GridStep);

            foreach (var item in newItems)
            {
                var itemSize = new Size(item.ActualWidth, item.ActualHeight);
                var point = GetPosition(itemSize, existAreas, step, canvas == null ? new Thickness() : canvas.GridPadding);
                item.Left = point.X;
                item.Top = point.Y;
                // Each placed item is recorded so that later new items avoid it.
                existAreas.Add(new Rect(point, itemSize));
            }

            if (canvas != null)
            {
                // The canvas measures again so that it picks up the new positions.
                canvas.InvalidateMeasure();
                canvas.UpdateLayout();
            }
        }
    }
}
