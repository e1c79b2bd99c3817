/*
 * Hosts at most one visual as its only visual child, so a page visual can be placed in the WPF
 * layout.
 */
using System.Windows;
using System.Windows.Media;

namespace Ralvevel.Frameworks.Relay.Xaml.Controls
{
    /// <summary>
    /// Element that shows one visual (a page of a paginated document).
    /// </summary>
    public class VisualHost : FrameworkElement
    {
        private Visual _Child;

        public Visual Child
        {
            get { return _Child; }
            set
            {
                // The old visual is detached first, so it loses this host as its visual parent
                // before the new one is added.
                if (_Child != null)
                    RemoveVisualChild(_Child);
                _Child = value;
                if (_Child != null)
                    AddVisualChild(_Child);
            }
        }

        protected override int VisualChildrenCount
        {
            get { return _Child == null ? 0 : 1; }
        }

        protected override Visual GetVisualChild(int index)
        {
            return _Child;
        }
    }
}
