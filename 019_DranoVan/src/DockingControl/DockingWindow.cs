using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace DranoVan.DockingControl
{
    /// <summary>
    /// Floating window of a DockingControl. Dragging its header ("PART_Header" thumb of the
    /// template) moves the window and reports the drag to the control, which shows where it would
    /// dock; letting the header go docks it there.
    /// </summary>
    public class DockingWindow : Window
    {
        public event DragDeltaEventHandler HeaderDragDeltaEvent;
        public event MouseButtonEventHandler HeaderMouseLeftButtonUpEvent;

        static DockingWindow()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DockingWindow), new FrameworkPropertyMetadata(typeof(DockingWindow)));
        }

        /// <summary>
        /// Shows control in a new floating window at the given screen place and size.
        /// </summary>
        public static DockingWindow Show(Window owner, DockingControl control, double left, double top, double width, double height)
        {
            var window = new DockingWindow
            {
                Owner = owner,
                Content = control,
                WindowStartupLocation = WindowStartupLocation.Manual,
                Left = left,
                Top = top,
                ShowInTaskbar = false
            };
            if (width > 0)
                window.Width = width;
            if (height > 0)
                window.Height = height;
            if (control.Header != null)
                window.Title = control.Header.ToString();
            window.HeaderDragDeltaEvent += (o, e) => control.OnHeaderDragDelta(e);
            window.HeaderMouseLeftButtonUpEvent += (o, e) => control.OnHeaderMouseLeftButtonUp(e);
            window.Show();
            return window;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            var header = GetTemplateChild("PART_Header") as Thumb;
            if (header != null)
            {
                header.DragDelta += (sender, e) =>
                {
                    Left += e.HorizontalChange;
                    Top += e.VerticalChange;
                    DragDeltaEventHandler handler = HeaderDragDeltaEvent;
                    if (handler != null)
                        handler(this, e);
                };
                header.PreviewMouseLeftButtonUp += (sender, e) =>
                {
                    MouseButtonEventHandler handler = HeaderMouseLeftButtonUpEvent;
                    if (handler != null)
                        handler(this, e);
                };
            }
        }
    }
}
