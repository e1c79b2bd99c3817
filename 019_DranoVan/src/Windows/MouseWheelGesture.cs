/*
 * Lets a WPF input binding react to the mouse wheel in one direction, optionally with modifier
 * keys. The base gesture is built for the wheel action, so base.Matches first filters on the wheel
 * event and the modifiers. Matches then reads the sign of the wheel delta to pick the direction.
 */
using System.Windows.Input;

namespace DranoVan.Windows
{
    public class MouseWheelGesture : MouseGesture
    {
        public enum WheelDirection
        {
            None,
            Up,
            Down,
        }

        public WheelDirection Direction { get; set; }

        /// <summary>
        /// Each of these four properties returns a new instance on every read, so callers never
        /// share or mutate a common gesture.
        /// </summary>
        public static MouseWheelGesture Up
        {
            get
            {
                return new MouseWheelGesture()
                {
                    Direction = WheelDirection.Up
                };
            }
        }

        public static MouseWheelGesture Down
        {
            get
            {
                return new MouseWheelGesture()
                {
                    Direction = WheelDirection.Down
                };
            }
        }

        public static MouseWheelGesture CtrlUp
        {
            get
            {
                return new MouseWheelGesture(ModifierKeys.Control)
                {
                    Direction = WheelDirection.Up
                };
            }
        }

        public static MouseWheelGesture CtrlDown
        {
            get
            {
                return new MouseWheelGesture(ModifierKeys.Control)
                {
                    Direction = WheelDirection.Down
                };
            }
        }

        public MouseWheelGesture()
            : base(MouseAction.WheelClick)
        {
        }

        public MouseWheelGesture(ModifierKeys modifiers)
            : base(MouseAction.WheelClick, modifiers)
        {
        }

        public override bool Matches(object targetElement, InputEventArgs inputEventArgs)
        {
            if (!base.Matches(targetElement, inputEventArgs))
                return false;

            // Events that are not wheel events are rejected even if the base test passed.
            var args = inputEventArgs as MouseWheelEventArgs;
            if (args == null)
                return false;

            // The sign of Delta decides: a notch forward such as +120 matches Up, -120 matches
            // Down, and None matches only a zero delta.
            switch (this.Direction)
            {
                case WheelDirection.None:
                    return args.Delta == 0;
                case WheelDirection.Up:
                    return args.Delta > 0;
                case WheelDirection.Down:
                    return args.Delta < 0;
                default:
                    return false;
            }
        }
    }
}
