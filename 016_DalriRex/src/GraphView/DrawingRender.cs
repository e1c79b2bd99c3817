/*
 * Draws graph shapes into a WPF element that shows a list of DrawingVisual children. Callers work
 * in a fixed order: SetDrawingContext starts a new visual and opens its context, the Draw methods
 * render into that context, and AddDrawingVisual adds the finished visual to the children and
 * closes the context. WPF finds the children through VisualChildrenCount and GetVisualChild, which
 * both read the same collection.
 */
using System.Windows;
using System.Windows.Media;
using System;

namespace DalriRex.GraphView
{

    public class DrawingRender : FrameworkElement, IDisposable
    {
        public VisualCollection _objectChildrenList;

        private Brush _brush;
        private DrawingContext _drawingContext;
        private GraphViewModel _viewModel;
        private DrawingVisual drawingVisual;

        public DrawingRender(GraphViewModel viewModel)
        {
            // Passing this as the parent makes each added visual a child of this element.
            _objectChildrenList = new VisualCollection(this);
            _viewModel = viewModel;
        }

        protected override int VisualChildrenCount
        {
            get { return _objectChildrenList.Count; }
        }

        protected override Visual GetVisualChild(int index)
        {
            return _objectChildrenList[index];
        }

        /// <summary>
        /// Needs a visual from an earlier SetDrawingContext or RemoveElement call, or drawingVisual
        /// is null. It drops every child but reopens the current visual, which is not a child any
        /// more until AddDrawingVisual adds it again.
        /// </summary>
        public void ClearDrawingVisual()
        {
            _objectChildrenList.Clear();
            _drawingContext = drawingVisual.RenderOpen();
        }

        /// <summary>
        /// Throws if pos is outside the children; a new visual is opened right away so drawing can
        /// go on.
        /// </summary>
        public void RemoveElement(int pos)
        {
            _objectChildrenList.RemoveAt(pos);
            drawingVisual = new DrawingVisual();
            _drawingContext = drawingVisual.RenderOpen();
        }

        public void SetDrawingContext(Brush brush, double thickness)
        {
            drawingVisual = new DrawingVisual();
            _drawingContext = drawingVisual.RenderOpen();
            _brush = brush;
        }

        public void DrawEllipse(PointEx point, double radiusX, double radiusY, Pen pen)
        {
            // The fill is the brush saved by SetDrawingContext, so ellipses drawn on the same
            // visual share one fill.
            _drawingContext.DrawEllipse(_brush, pen, point, radiusX, radiusY);
        }

        public void DrawLine(PointEx point1, PointEx point2, Brush brush, double thickness, System.Collections.Generic.IEnumerable<double> dash_array)
        {
            Pen p = new Pen(brush, thickness);
            // The dash array is in multiples of the thickness, with an offset of 0.
            p.DashStyle = new System.Windows.Media.DashStyle(dash_array, 0);
            _drawingContext.DrawLine(p, point1, point2);
        }

        public void DrawText(string text, PointEx point, Brush brush)
        {
            // Text is always Verdana at size 12 in the current culture, left to right.
            FormattedText formattedText = new FormattedText(
            text,
            System.Globalization.CultureInfo.CurrentCulture,
            System.Windows.FlowDirection.LeftToRight,
            new Typeface("Verdana"),
            12,
            brush);

            _drawingContext.DrawText(formattedText, point);
        }

        public void AddDrawingVisual()
        {
            _objectChildrenList.Add(drawingVisual);
            // Any shape drawn after this needs a new SetDrawingContext, because the context is
            // closed.
            _drawingContext.Close();
        }

        public void CloseContext()
        {
            
        }

        #region IDisposable
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// This only sets the flag, so calling it again does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposed) return;

            disposed = true;
        }

        ~DrawingRender()
        {
            Dispose(false);
        }

        private bool disposed = false;
        #endregion IDisposable
    }
}
