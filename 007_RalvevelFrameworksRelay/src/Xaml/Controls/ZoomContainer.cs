/*
 * Scales its content through a ScaleTransform used as the layout transform, so zooming changes the
 * space the content takes in layout. Zoom drives both axes and is kept within MinZoom and MaxZoom:
 * a value outside that range is not applied, and a later dispatcher pass replaces it with the
 * clamped value. Commands step Zoom by StepZoom or reset it to 1.0. Shift with the mouse wheel
 * goes through EvaluateZoom, which a hosting scroll viewer can also call.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using Ralvevel.Frameworks.Relay.ComponentModel;

namespace Ralvevel.Frameworks.Relay.Xaml.Controls
{
    public class ZoomContainer : System.Windows.Controls.ContentControl
    {
        /// <summary>
        /// All four properties share one callback, so changing a bound or the step also re-checks
        /// Zoom and pulls it back inside the range when it has fallen outside.
        /// </summary>
        public static readonly DependencyProperty ZoomProperty = DependencyProperty.Register("Zoom", typeof(double), typeof(ZoomContainer), new PropertyMetadata(1.0, new PropertyChangedCallback(ZoomChanged)));
        public static readonly DependencyProperty MinZoomProperty = DependencyProperty.Register("MinZoom", typeof(double), typeof(ZoomContainer), new PropertyMetadata(0.5, new PropertyChangedCallback(ZoomChanged)));
        public static readonly DependencyProperty MaxZoomProperty = DependencyProperty.Register("MaxZoom", typeof(double), typeof(ZoomContainer), new PropertyMetadata(2.0, new PropertyChangedCallback(ZoomChanged)));
        public static readonly DependencyProperty StepZoomProperty = DependencyProperty.Register("StepZoom", typeof(double), typeof(ZoomContainer), new PropertyMetadata(0.1, new PropertyChangedCallback(ZoomChanged)));
        private ICommand _ZoomInCommand, _ZoomOutCommand, _ZoomNormalCommand;
        ScaleTransform Scale = new ScaleTransform();

        public ZoomContainer()
        {
            LayoutTransform = Scale;
            // Applies the starting Zoom, since the property callback runs only on changes.
            RefreshScale();
        }

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);
            if (Keyboard.Modifiers == ModifierKeys.Shift) EvaluateZoom(e.Delta);
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            Scale.CenterX = ActualWidth / 2;
        }

        public double Zoom
        {
            set { SetValue(ZoomProperty, value); }
            get { return (double)GetValue(ZoomProperty); }
        }

        public double MinZoom
        {
            set { SetValue(MinZoomProperty, value); }
            get { return (double)GetValue(MinZoomProperty); }
        }

        public double MaxZoom
        {
            set { SetValue(MaxZoomProperty, value); }
            get { return (double)GetValue(MaxZoomProperty); }
        }

        public double StepZoom
        {
            set { SetValue(StepZoomProperty, value); }
            get { return (double)GetValue(StepZoomProperty); }
        }

        private static void ZoomChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ZoomContainer control = sender as ZoomContainer;
            // Example: Zoom 0.55 stepped down by 0.1 gives 0.45, below MinZoom 0.5. The scale
            // stays at 0.55 until the deferred write sets 0.5, and this callback then runs again
            // and applies it.
            if (control.Zoom < control.MinZoom || control.Zoom > control.MaxZoom)
                control.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    control.Zoom = System.Math.Max(control.MinZoom, System.Math.Min(control.MaxZoom, control.Zoom));
                }));
            else
                control.RefreshScale();
        }

        public void EvaluateZoom(int delta)
        {
            // A negative delta runs ZoomInCommand, which lowers Zoom, and any other delta runs
            // ZoomOutCommand, which raises it. Execute is called without checking CanExecute, and
            // any overshoot is corrected by the clamp in ZoomChanged.
            if (delta < 0) ZoomInCommand.Execute(null);
            else ZoomOutCommand.Execute(null);
        }

        public ICommand ZoomInCommand
        {
            get
            {
                // Each command is built once on first access and cached, so bindings see a single
                // instance whose availability follows the current Zoom.
                _ZoomInCommand = _ZoomInCommand ?? new RelayCommand(x => ZoomInCommandEval(), x => CanZoomInCommandEval());
                return _ZoomInCommand;
            }
        }
        private void ZoomInCommandEval()
        {
            Zoom -= StepZoom;
        }
        private bool CanZoomInCommandEval()
        {
            return Zoom > MinZoom;
        }


        public ICommand ZoomOutCommand
        {
            get
            {
                _ZoomOutCommand = _ZoomOutCommand ?? new RelayCommand(x => ZoomOutCommandEval(), x => CanZoomOutCommandEval());
                return _ZoomOutCommand;
            }
        }
        private void ZoomOutCommandEval()
        {
            Zoom += StepZoom;
        }
        private bool CanZoomOutCommandEval()
        {
            return Zoom < MaxZoom;
        }


        public ICommand ZoomNormalCommand
        {
            get
            {
                _ZoomNormalCommand = _ZoomNormalCommand ?? new RelayCommand(x => ZoomNormalCommandEval());
                return _ZoomNormalCommand;
            }
        }
        private void ZoomNormalCommandEval()
        {
            // Not checked against the range here; ZoomChanged clamps 1.0 if it lies outside
            // MinZoom to MaxZoom.
            Zoom = 1.0;
        }


        private void RefreshScale()
        {
            Scale.ScaleX = Zoom;
            Scale.ScaleY = Zoom;
        }
    }
}
