/*
 * Draws a vertical marker line that is dragged left and right by its label to read an X value. The
 * right edge of the label, transform.X plus toggle.ActualWidth, marks the position. Because of
 * that, every conversion between _X and the offset adds or subtracts the label's width. Displayed
 * values come from util.getCurrentValueWithMeasurement against the chart's MaxX.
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
    /// Логика взаимодействия для VerticalMarker.xaml
    /// </summary>
    public partial class VerticalMarker : UserControl
    {
        public static readonly DependencyProperty canvasWidthProperty =
           DependencyProperty.Register("CanvasWidth", typeof(double), typeof(VerticalMarker),
                       new FrameworkPropertyMetadata(0.0, new PropertyChangedCallback(OnCanvasWidthPropertyChange)));

        public static readonly DependencyProperty canvasHeightProperty =
            DependencyProperty.Register("CanvasHeight", typeof(double), typeof(VerticalMarker),
                        new FrameworkPropertyMetadata(0.0, new PropertyChangedCallback(OnCanvasHeightPropertyChange)));
        private PointEx clickPosition;
        private double _X;
        private GraphViewModel _viewModelGraph;

        private TranslateTransform transform; 
        private bool isDragging;

        
        public VerticalMarker(GraphViewModel viewModelGraph)
        {
            InitializeComponent();
            transform = this.RenderTransform as TranslateTransform;
            if (transform == null)
            {
                
                transform = new TranslateTransform();
                this.RenderTransform = transform;
            }
            // Starts at the chart's minimum X; Items must be a Charts or the cast throws
            // InvalidCastException.
            _X = ((Charts)viewModelGraph._parent.Items).MinX;
            toggle.FontSize = 10;
            _viewModelGraph = viewModelGraph;

            double mesure = util.getCurrentValueWithMeasurement(_X, _viewModelGraph._parent.Items.MaxX);
            // Uses the same rounding and format as the horizontal marker, with
            // TextHorizontalLength setting the decimals. That length plus 2 must stay within
            // Math.Round's limit of 15.
            toggle.Text = String.Format("{0:#################0.###################}", Math.Round(mesure, _viewModelGraph.TextHorizontalLength + 2));


            //событие при отдалении графика
            viewModelGraph.OnZoomChange += (sender, e) =>
            {
                // Places the label so its right edge sits on the zoomed pixel position of _X,
                // truncated to whole pixels.
                transform.X = (int)(viewModelGraph.getX(_X)-toggle.ActualWidth);

            };

            this.PreviewMouseLeftButtonDown += (sender, e) =>
            {
                // Only a press on the label starts a drag; mouse capture keeps events flowing here
                // until the button is released.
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

                    // Subtracting the grab point keeps the label under the cursor at the point
                    // where it was pressed.
                    transform.X = currentPosition.X - clickPosition.X;

                    _X = _viewModelGraph.getPointDecart(transform.X+toggle.ActualWidth, 0).X;


                    // Keeps the label's right edge between 0 and Canvas_width. With a 40-wide
                    // label and Canvas_width 500, an offset of -60 becomes -40 and 480 becomes
                    // 460.
                    if (transform.X +toggle.ActualWidth < 0)
                    {
                        transform.X = -toggle.ActualWidth;
                    }
                    if (transform.X + toggle.ActualWidth > _viewModelGraph.Canvas_width)
                    {
                        transform.X = _viewModelGraph.Canvas_width - toggle.ActualWidth;
                    }
                    // Read again after clamping so _X and the label text match the final position.
                    _X = _viewModelGraph.getPointDecart(transform.X + toggle.ActualWidth, 0).X;


                    mesure = util.getCurrentValueWithMeasurement(_X, _viewModelGraph._parent.Items.MaxX);
                    toggle.Text = String.Format("{0:#################0.###################}", Math.Round(mesure, _viewModelGraph.TextHorizontalLength + 2));

                }
            };

            //событие при изменении текста
            toggle.SizeChanged += (sender, e) =>
            {
                double value = viewModelGraph.getX(_X) - toggle.ActualWidth;
                // Unlike the zoom handler, this offset is not truncated, so fractional pixels are
                // kept when the label resizes.
                transform.X = value;
            };
        }
        public static void OnCanvasWidthPropertyChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
           
        }

        public static void OnCanvasHeightPropertyChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as VerticalMarker).Height = (double)e.NewValue + 25 + 20;
            Thickness margin = (d as VerticalMarker).Margin;
            margin.Top = -(double)e.NewValue;
            (d as VerticalMarker).Margin = margin;
        }

        private void MenuItem_Click_1(object sender, RoutedEventArgs e)
        {
            // Removes this marker from the graph's vertical marker panel.
            _viewModelGraph.VerticalMarkersComponents.Children.Remove(this);
        }

        private void MenuItem_Click_2(object sender, RoutedEventArgs e)
        {
            double mesure = util.getCurrentValueWithMeasurement(Math.Round(_X,_viewModelGraph.TextHorizontalLength), _viewModelGraph._parent.Items.MaxX);
            double measureMin = util.getCurrentValueWithMeasurement(_viewModelGraph._parent.Items.MinX, _viewModelGraph._parent.Items.MaxX);
            double measureMax = util.getCurrentValueWithMeasurement(_viewModelGraph._parent.Items.MaxX, _viewModelGraph._parent.Items.MaxX);

            // The minimum, maximum and prefilled value are all scaled against MaxX, so the user
            // edits in displayed units. A null result leaves the marker as it was.
            double? value = fmInputData.GetNumber(measureMin, measureMax, mesure);

            if (value.HasValue)
            {

                // Turns the entered display value back into a data X. The label is then
                // repositioned and its text rebuilt from this stored value rather than from the
                // raw input.
                _X = util.getAbsoluteValueWithMeasurement((double)value, _viewModelGraph._parent.Items.MaxX);

                transform.X = (int)(_viewModelGraph.getX(_X) - toggle.ActualWidth);
                   

                mesure = util.getCurrentValueWithMeasurement(_X, _viewModelGraph._parent.Items.MaxX);

                toggle.Text = String.Format("{0:#################0.###################}", Math.Round(mesure, _viewModelGraph.TextHorizontalLength + 2));


            }
        }
    }
}
