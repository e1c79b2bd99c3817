/*
 * A resize handle that passes drag deltas to the nearest ancestor DesignerCanvas through
 * ResizeChild. The handle's alignment chooses the axes and edges: a Stretch axis sends 0, and Left
 * or Top alignment marks that the near edge is dragged.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Controls.Primitives;

namespace Ralvevel.Frameworks.Relay.Xaml.Controls.Designer
{
    public class DesignerResizeThumb : Thumb
    {
        public DesignerResizeThumb()
        {
            DragDelta += new DragDeltaEventHandler(OnDragDelta);
        }

        private void OnDragDelta(object sender, DragDeltaEventArgs e)
        {
            var parent = sender as DependencyObject;
            var designerCanvas = parent.FindParent<DesignerCanvas>(false);
            if (designerCanvas != null)
            {
                designerCanvas.ResizeChild(
                    HorizontalAlignment == HorizontalAlignment.Stretch ? 0 : e.HorizontalChange,
                    VerticalAlignment == VerticalAlignment.Stretch ? 0 : e.VerticalChange,
                    HorizontalAlignment == HorizontalAlignment.Left,
                    VerticalAlignment == VerticalAlignment.Top);
                // The drag is marked handled only when a canvas took the resize.
                e.Handled = true;
            }
        }
    }
}
