/*
 * Draws a horizontal marker line on a graph that the user drags up and down by its label, toggle,
 * to read a Y value. The pixel offset in transform and the data value in _Y are kept in step.
 * Dragging turns the offset into _Y, while zooming, label resizing and the edit menu turn _Y back
 * into an offset through getY. The label shows _Y scaled against the chart's MaxY.
 */
using DalriRex.GraphView;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DalriRex.GraphicView.Marker
{
    /// <summary>
    /// Логика взаимодействия для HorizontalMarker.xaml
    /// </summary>
    public partial class HorizontalMarker : UserControl
    {

        public static readonly DependencyProperty canvasHeightProperty =
            DependencyProperty.Register("CanvasHeight", typeof(double), typeof(HorizontalMarker),
                        new FrameworkPropertyMetadata(0.0, new PropertyChangedCallback(OnCanvasHeightPropertyChange)));

        public static readonly DependencyProperty canvasWidthProperty =
            DependencyProperty.Register("CanvasWidth", typeof(double), typeof(HorizontalMarker),
                        new FrameworkPropertyMetadata(0.0, new PropertyChangedCallback(OnCanvasWidthPropertyChange)));
        private PointEx clickPosition;
        private double _Y;
        private GraphViewModel _viewModelGraph;

        private TranslateTransform transform;
        private bool isDragging;
        
        public HorizontalMarker(GraphViewModel viewModelGraph)
        {
            InitializeComponent();
            // Reuses a TranslateTransform set in markup if there is one; otherwise it installs a
            // new one so every later position change has a transform to write to.
            transform = this.RenderTransform as TranslateTransform;
            if (transform == null)
            {
                transform = new TranslateTransform();
                this.RenderTransform = transform;
            }

            // The marker starts at the chart's minimum Y; the cast throws InvalidCastException if
            // Items is not a Charts.
            _Y = ((Charts)viewModelGraph._parent.Items).MinY;
            toggle.FontSize = 10;
            _viewModelGraph = viewModelGraph;

            util.Measure mesure = util.getMeasurement(_Y, _viewModelGraph._parent.Items.MaxY);

            // Rounds to TextVerticalLength + 2 decimals, then prints at least one integer digit
            // and drops trailing zeros, so 12.50 shows as 12.5. Math.Round accepts only 0 to 15
            // digits.
            toggle.Text =  String.Format("{0:#################0.###################}", Math.Round(mesure.Value, _viewModelGraph.TextVerticalLength + 2));


            //событие при отдалении графика
            viewModelGraph.OnZoomChange += (sender, e) =>
            {
                // Recomputes the offset from the stored data value, so the line stays on the same
                // Y after a zoom; the cast drops fractional pixels.
                transform.Y = (int)viewModelGraph.getY(_Y);

            };                            

            this.PreviewMouseLeftButtonDown += (sender, e) =>
            {
                // A drag starts only when the press lands on the label; capturing the mouse keeps
                // move and up events arriving after the pointer leaves the control.
                if (toggle.IsMouseOver)
                {
                    isDragging = true;
                    clickPosition = (PointEx)e.GetPosition(this);

                    this.CaptureMouse();
                }
            };
            this.PreviewMouseLeftButtonUp += (sender, e) =>
            {
                isDragging = false;
                this.ReleaseMouseCapture();
                
            };
            this.PreviewMouseMove += (sender, e) =>
            {
                if (isDragging)
                {
                    //смена положения
                    PointEx currentPosition = (PointEx)e.GetPosition(Parent as UIElement);

                    // Subtracting the grab point keeps the label under the cursor at the spot
                    // where it was pressed.
                    transform.Y = currentPosition.Y - clickPosition.Y;

                    _Y = _viewModelGraph.getPointDecart(0, transform.Y).Y;


                    // Clamps the offset to the range -Canvas_height to 0. With Canvas_height 300,
                    // a drag to 40 becomes 0 and a drag to -350 becomes -300.
                    if (transform.Y  > 0)
                    {
                        transform.Y = 0;
                    }
                    if (transform.Y < -_viewModelGraph.Canvas_height)
                    {
                        
                        transform.Y = (int)-_viewModelGraph.Canvas_height;
                    }

                    // Recomputed after clamping so the value shown matches where the line actually
                    // stops.
                    _Y = _viewModelGraph.getPointDecart(0, transform.Y).Y;

                    mesure = util.getMeasurement(_Y, _viewModelGraph._parent.Items.MaxY);

                    toggle.Text = String.Format("{0:#################0.###################}", Math.Round(mesure.Value, _viewModelGraph.TextVerticalLength + 2));


                }
            };


            //событие при изменении текста
            toggle.SizeChanged += (sender, e) =>
            {

                // Re-derives the offset from _Y whenever the label is resized, truncated to whole
                // pixels as on zoom.
                double value = viewModelGraph.getY(_Y);                

                transform.Y = (int)value;
            };
        }



        public static void OnCanvasHeightPropertyChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        public static void OnCanvasWidthPropertyChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            HorizontalMarker hMarker = d as HorizontalMarker;
            // Makes the marker 45 units wider than the canvas width it receives.
            hMarker.Width = (double)e.NewValue + 45;
        }

        private void MenuItem_Click_1(object sender, RoutedEventArgs e)
        {
            _viewModelGraph.HorizontalMarkersComponents.Children.Remove(this);
        }

        private void MenuItem_Click_2(object sender, RoutedEventArgs e)
        {
            util.Measure mesure = util.getMeasurement(Math.Round(_Y,_viewModelGraph.TextVerticalLength), _viewModelGraph._parent.Items.MaxY);
            util.Measure measureMin = util.getMeasurement(_viewModelGraph._parent.Items.MinY,_viewModelGraph._parent.Items.MaxY);
            util.Measure measureMax = util.getMeasurement(_viewModelGraph._parent.Items.MaxY, _viewModelGraph._parent.Items.MaxY);

            // The input is bounded by MinY and MaxY and prefilled with the current value, all in
            // units scaled against MaxY. A null result leaves the marker unchanged.
            double? value = fmInputData.GetNumber(measureMin.Value, measureMax.Value, mesure.Value);

            if (value.HasValue)
            {

                // Converts the entered number back to data units: with degree 3, entering 2.5
                // gives _Y = 2500.
                _Y = (double)value * Math.Pow(10, mesure.degree);

                transform.Y = (int)_viewModelGraph.getY(_Y);

                toggle.Text = String.Format("{0:#################0.###################}", Math.Round((double)value, _viewModelGraph.TextVerticalLength + 2));


            }
        }
    }
}
