/*
 * Hosts the editable DesignerItem children of a design surface and keeps their selection, moving,
 * resizing and canvas extent consistent. Mouse presses tunnel through OnPreviewMouseDown, which
 * picks the canvas that owns the clicked item, clears selection in the other canvases and pushes
 * hierarchy selection state up to ancestor items. Drag helpers such as DesignerMoveThumb call
 * MoveSelection or ResizeChild during a drag and ValidateSelection after it. Each of these goes
 * through GetAvaibleMove first and then triggers a fresh measure, so MeasureOverride can grow the
 * canvas to the new extent.
 */
using Ralvevel.Frameworks.Relay.Numeric;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Ralvevel.Frameworks.Relay.Xaml.Controls.Designer
{
    /// <summary>
    /// Children are placed by the Canvas Left/Top attached values, which DesignerItem.Left and Top
    /// are read and written against here.
    /// </summary>
    public class DesignerCanvas : Canvas
    {
        public double GridStep
        {
            get => (double)GetValue(GridStepProperty);
            set => SetValue(GridStepProperty, value);
        }

        /// <summary>
        /// Step used when drag and resize amounts are limited, and the overlap window used by
        /// ValidateSelection; the default is 10.
        /// </summary>
        public static readonly DependencyProperty GridStepProperty = DependencyProperty.Register("GridStep", typeof(double), typeof(DesignerCanvas), new FrameworkPropertyMetadata(10.0));

        public Thickness GridPadding
        {
            get => (Thickness)GetValue(GridPaddingProperty);
            set => SetValue(GridPaddingProperty, value);
        }

        /// <summary>
        /// Only Left and Top bound how far items may be dragged, and only Right and Bottom are
        /// added to the measured size.
        /// </summary>
        public static readonly DependencyProperty GridPaddingProperty = DependencyProperty.Register("GridPadding", typeof(Thickness), typeof(DesignerCanvas), new FrameworkPropertyMetadata(new Thickness(10.0)));

        public bool DataCollapsed
        {
            get => (bool)GetValue(DataCollapsedProperty);
            set => SetValue(DataCollapsedProperty, value);
        }

        public static readonly DependencyProperty DataCollapsedProperty = DependencyProperty.Register("DataCollapsed", typeof(bool), typeof(DesignerCanvas), new FrameworkPropertyMetadata(false));

        static DesignerCanvas()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(DesignerCanvas), new FrameworkPropertyMetadata(typeof(DesignerCanvas)));
        }

        /// <summary>
        /// Lazily filtered on every enumeration, so each access re-walks the visual children and
        /// reflects the current IsSelected flags; hidden items are never moved, resized or
        /// deselected.
        /// </summary>
        public IEnumerable<DesignerItem> SelectedItems => this.FindClosestVisualChildrens<DesignerItem>().Where(x => x.IsSelected && x.IsVisible);

        public IEnumerable<DesignerItem> UnselectedItems => this.FindClosestVisualChildrens<DesignerItem>().Where(x => !x.IsSelected && x.IsVisible);

        /// <summary>
        /// Clamps a requested shift so that no selected item ends left of GridPadding.Left or above
        /// GridPadding.Top, then limits both axes with GridStep. Example: an item at Left 25 with
        /// padding 10 and a request of -30 gives max(-30, -15) = -15, so the item lands at 10.
        /// </summary>
        public Point GetAvaibleMove(double horizontal, double vertical)
        {
            foreach (DesignerItem item in SelectedItems)
            {
                horizontal = Math.Max(horizontal, -item.Left.ToFinite() + GridPadding.Left);
                vertical = Math.Max(vertical, -item.Top.ToFinite() + GridPadding.Top);
            }
            return new Point(LimiterHelper.SetLimit(horizontal, double.NegativeInfinity, double.PositiveInfinity, GridStep),
                LimiterHelper.SetLimit(vertical, double.NegativeInfinity, double.PositiveInfinity, GridStep));
        }

        public void MoveSelection(double horizontal, double vertical)
        {
            // The same clamped shift is applied to every selected item, so the group keeps its
            // relative layout.
            var v = GetAvaibleMove(horizontal, vertical);
            foreach (DesignerItem item in SelectedItems)
            {
                item.Left = item.Left.ToFinite() + v.X;
                item.Top = item.Top.ToFinite() + v.Y;
            }
            InvalidateMeasure();
        }

        public void ValidateSelection()
        {
            // Items are pushed diagonally by at least 20, and by 2 × GridStep when GridStep
            // exceeds 10.
            var v = Math.Max(10, GridStep) * 2;
            foreach (DesignerItem item in SelectedItems)
            {
                var left = item.Left;
                var top = item.Top;
                // An unselected item counts as a collision when this item's corner lies within one
                // GridStep of its corner. Only unselected items are tested, and a NaN Left or Top
                // makes every comparison false, so that item stays put.
                while (UnselectedItems.Any(x => left > x.Left - GridStep && left < x.Left + GridStep && top >= x.Top - GridStep && top < x.Top + GridStep))
                {
                    left += v;
                    top += v;
                }
                item.Left = left;
                item.Top = top;
            }
            InvalidateMeasure();
        }

        public void ResizeChild(double horizontal, double vertical, bool fromLeft, bool fromTop)
        {
            var v = GetAvaibleMove(horizontal, vertical);
            foreach (DesignerItem item in SelectedItems)
            {
                // Growing from the left or top uses the padding-clamped shift and moves the edge,
                // while growing from the right or bottom uses the raw request limited by GridStep;
                // sizes never drop below the minimum plus 3.
                if (fromLeft)
                {
                    var temp = item.Width;
                    item.Width = Math.Max(item.MinWidth + 3, item.Width - v.X);
                    item.UpdateLayout();
                    // Left moves only when the width really changed, so the right edge stays
                    // fixed. Example: Width 100 with shift 20 gives Width 80 and Left + 20.
                    if (item.Width != temp)
                        item.Left += v.X;
                }
                else
                    item.Width = Math.Max(item.MinWidth + 3, item.Width + LimiterHelper.SetLimit(horizontal, double.NegativeInfinity, double.PositiveInfinity, GridStep));

                if (fromTop)
                {
                    var temp = item.Height;
                    item.Height = Math.Max(item.MinHeight + 3, item.Height - v.Y);
                    item.UpdateLayout();
                    if (item.Height != temp)
                        item.Top += v.Y;
                }
                else
                    item.Height = Math.Max(item.MinHeight + 3, item.Height + LimiterHelper.SetLimit(vertical, double.NegativeInfinity, double.PositiveInfinity, GridStep));
            }

            InvalidateMeasure();
        }

        private void DeselectAll()
        {
            foreach (var v in SelectedItems)
            {
                v.IsSelected = false;
                SetHierarchySelection(v, false);
            }
        }

        /// <summary>
        /// Clears this canvas and every nested canvas, except the ones passed in.
        /// </summary>
        private void HierarchicalDeselect(params DependencyObject[] exculde)
        {
            DeselectAll();
            foreach (var v in this.FindVisualChildrens<DesignerCanvas>(exculde))
                v.DeselectAll();
        }

        private void SetHierarchySelection(DesignerItem item, bool value)
        {
            var selection = SelectedItems.ToArray();
            // Snapshot of the current selection and the common type of the non-null DataContexts,
            // shared with the item and all its ancestor items.
            var type = TypesHelper.GetIntersectionType(selection.Select(x => x.DataContext).Where(y => y != null).Select(z => z.GetType()));

            for (DesignerItem parent = item; parent != null; parent = parent.FindParent<DesignerItem>())
            {
                parent.IsHierarchySelected = value;
                parent.HierarchySelection = selection;
                parent.HierarchySelectionType = type;
            }
        }

        /// <summary>
        /// Unlike the base Canvas, which reports no size, this reports the farthest child edge plus
        /// the right and bottom padding, so a surrounding scroll viewer can scroll to every item.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            var resultSize = new Size();
            foreach (UIElement element in Children)
            {
                var left = GetLeft(element);
                var top = GetTop(element);

                // Unpositioned children count as sitting at the origin.
                left = double.IsNaN(left) ? 0 : left;
                top = double.IsNaN(top) ? 0 : top;

                element.Measure(constraint);

                Size desiredSize = element.DesiredSize;
                if (!(double.IsNaN(desiredSize.Width) || double.IsNaN(desiredSize.Height)))
                {
                    resultSize.Width = Math.Max(resultSize.Width, left + desiredSize.Width);
                    resultSize.Height = Math.Max(resultSize.Height, top + desiredSize.Height);
                }
            }

            resultSize.Width += GridPadding.Right;
            resultSize.Height += GridPadding.Bottom;
            return resultSize;
        }

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDown(e);

            DesignerItem designerItem = (e.OriginalSource as FrameworkElement).FindParent<DesignerItem>();
            DesignerCanvas designerCanvas = designerItem?.FindParent<DesignerCanvas>();
            // The click belongs to a nested canvas or to no item, so this canvas drops its
            // selection; the canvas that owns the item is excluded and handles the press itself.
            if (designerCanvas != this)
            {
                HierarchicalDeselect(designerCanvas);
                return;
            }
            if (designerItem != null)
            {
                foreach (var v in this.FindVisualChildrens<DesignerCanvas>())
                    v.DeselectAll();
                // Ctrl or Shift toggles the item. Once the toggle is done, the item's own
                // hierarchy flag follows its selection, while its ancestors still get the shared
                // selection.
                if ((Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) != 0)
                {
                    designerItem.IsSelected = !designerItem.IsSelected;
                    if (SelectedItems.Any())
                    {
                        SetHierarchySelection(designerItem, true);
                        designerItem.IsHierarchySelected = designerItem.IsSelected;
                    }
                    else
                        SetHierarchySelection(designerItem, false);
                }
                else if (!designerItem.IsSelected)
                {
                    // A plain click on an unselected item makes it the only selection. A plain
                    // click on an already selected item keeps the whole selection, so a following
                    // drag moves all of it.
                    DeselectAll();
                    designerItem.IsSelected = true;
                    SetHierarchySelection(designerItem, true);
                }
            }
        }
    }
}
