/*
 * Moves the selection of the nearest DesignerCanvas while this thumb is dragged, and tidies
 * overlaps when the drag ends. MoveStarted and MoveCompleted are static, so one subscription hears
 * drags from every instance, and the static events keep each subscriber referenced.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace Ralvevel.Frameworks.Relay.Xaml.Controls.Designer
{
    public class DesignerMoveThumb : Thumb
    {
        public static event EventHandler MoveStarted;
        public static event EventHandler MoveCompleted;

        public DesignerMoveThumb()
        {
            DragStarted += OnDragStarted;
            DragDelta += OnDragDelta;
            DragCompleted += OnDragComleted;
        }

        private void OnDragStarted(object sender, DragStartedEventArgs e)
        {
            if (MoveStarted != null)
                MoveStarted(this, new EventArgs());
        }
        private void OnDragDelta(object sender, DragDeltaEventArgs e)
        {
            DesignerCanvas canvas = (sender as DependencyObject).FindParent<DesignerCanvas>();
            if (canvas != null)
            {
                // Each delta is passed straight to the canvas, which clamps and limits it.
                canvas.MoveSelection(e.HorizontalChange, e.VerticalChange);
                e.Handled = true;
            }
        }
        private void OnDragComleted(object sender, DragCompletedEventArgs e)
        {
            // Raised before ValidateSelection, so handlers see positions before overlapping items
            // are nudged apart.
            if (MoveCompleted != null)
                MoveCompleted(this, new EventArgs());
            DesignerCanvas canvas = (sender as DependencyObject).FindParent<DesignerCanvas>();
            if (canvas != null)
                canvas.ValidateSelection();
        }
    }
}
