/*
 * Lets the user drag a connection segment on its DesignerConnectionCanvas. The thumb sets the
 * pointer cursor from the segment orientation reported by the canvas. While dragging, it forwards
 * the movement in GridStep-limited increments, bracketed by MoveStarted and MoveCompleted. The
 * canvas is looked up lazily and looked up again at every drag start.
 */
using Ralvevel.Frameworks.Relay.Numeric;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Ralvevel.Frameworks.Relay.Xaml.Controls.Designer
{
    public class DesignerConnectionMoveThumb : Thumb
    {
        private DesignerConnectionCanvas _Canvas = null;
        /// <summary>
        /// Last change reported by DragDelta.
        /// </summary>
        private double horizontal, vertical;
        /// <summary>
        /// Total already passed to the canvas during the current drag.
        /// </summary>
        private double horizontalSend, verticalSend;
        private bool dragStarted = false;

        public DesignerConnectionMoveThumb()
        {
            DragStarted += OnDragStarted;
            DragDelta += OnDragDelta;
            DragCompleted += OnDragComleted;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // The cursor is frozen for the whole drag.
            if (dragStarted || Visibility != Visibility.Visible)
                return;
            if (_Canvas == null)
                UpdateCanvas();
            if (_Canvas != null)
            {
                switch (_Canvas.GetOrientation(e.GetPosition(this)))
                {
                    // A vertical segment can only move sideways, hence the west-east cursor; a
                    // horizontal one gets north-south.
                    case DesignerConnectionCanvas.Orientation.Vertical: Cursor = Cursors.SizeWE; break;
                    case DesignerConnectionCanvas.Orientation.Horizontal: Cursor = Cursors.SizeNS; break;
                    default: Cursor = Cursors.Arrow; break;
                }
            }
            else
                Cursor = Cursors.Arrow;
        }

        private void OnDragStarted(object sender, DragStartedEventArgs e)
        {
            dragStarted = true;
            horizontal = 0;
            vertical = 0;
            horizontalSend = 0;
            verticalSend = 0;
            UpdateCanvas();
            if (_Canvas != null)
                _Canvas.MoveStarted(new Point(e.HorizontalOffset, e.VerticalOffset));
            e.Handled = true;
        }
        private void OnDragDelta(object sender, DragDeltaEventArgs e)
        {
            if (_Canvas != null)
            {
                // The limit applies to the change stored by the previous event, and this event's
                // change is stored only afterwards.
                var vx = LimiterHelper.SetLimit(horizontal, double.NegativeInfinity, double.PositiveInfinity, _Canvas.GridStep);
                var vy = LimiterHelper.SetLimit(vertical, double.NegativeInfinity, double.PositiveInfinity, _Canvas.GridStep);
                if (horizontalSend != vx || verticalSend != vy)
                {
                    // Only the difference from what was already sent goes out, so the vectors sum
                    // to the limited total. For example, if the limit yields 20 and 10 was sent,
                    // Move receives 10.
                    _Canvas.Move(new Vector(vx - horizontalSend, vy - verticalSend));
                    horizontalSend = vx;
                    verticalSend = vy;
                }
            }
            horizontal = e.HorizontalChange;
            vertical = e.VerticalChange;
            e.Handled = true;
        }
        private void OnDragComleted(object sender, DragCompletedEventArgs e)
        {
            dragStarted = false;
            if (_Canvas != null)
                _Canvas.MoveCompleted(horizontalSend == 0 && verticalSend == 0);
        }
        private void UpdateCanvas()
        {
            _Canvas = this.FindParent<DesignerConnectionCanvas>();
        }
    }
}
