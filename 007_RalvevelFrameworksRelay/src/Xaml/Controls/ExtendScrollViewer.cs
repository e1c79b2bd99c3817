/*
 * Adds two gestures to a scroll viewer. Shift with the wheel goes to the first ZoomContainer among
 * its visual descendants instead of scrolling, and a left-button drag pans the content.
 * MovePosition carries the drag: it is set on button down, advanced on each move and cleared on
 * button up.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Ralvevel.Frameworks.Relay.Xaml.Controls
{
    public class ExtendScrollViewer : ScrollViewer
    {
        private Point? MovePosition;

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            if (Keyboard.Modifiers == ModifierKeys.Shift)
            {
                var zoomContainer = XamlHelper.FindVisualChild<ZoomContainer>(this);
                if (zoomContainer != null)
                    zoomContainer.EvaluateZoom(e.Delta);
            }
            else base.OnMouseWheel(e);
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // A drag starts only when the content overflows; capturing the mouse keeps move and up
            // events arriving after the pointer leaves the control.
            if (ScrollableWidth > 0 || ScrollableHeight > 0)
            {
                Point point = e.GetPosition(this);
                MovePosition = point;
                Cursor = System.Windows.Input.Cursors.ScrollAll;
                Mouse.Capture(this);
            }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            Cursor = System.Windows.Input.Cursors.Arrow;
            MovePosition = null;
            ReleaseMouseCapture();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (MovePosition != null)
            {
                Point point = e.GetPosition(this);
                double deltaHorizontal = point.X - MovePosition.Value.X;
                double deltaVertical = point.Y - MovePosition.Value.Y;
                MovePosition = point;
                // Offsets move against the pointer so the content follows it: a 10-pixel move to
                // the right lowers HorizontalOffset by 10.
                ScrollToHorizontalOffset(HorizontalOffset - deltaHorizontal);
                ScrollToVerticalOffset(VerticalOffset - deltaVertical);
            }
        }
    }
}
