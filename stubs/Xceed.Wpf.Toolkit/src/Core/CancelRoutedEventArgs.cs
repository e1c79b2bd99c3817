// Stand-in for Xceed.Wpf.Toolkit.Core.CancelRoutedEventArgs (Xceed's WPF toolkit): routed event
// arguments whose handler can cancel the action, such as a wizard moving to the next page.
using System.Windows;

namespace Xceed.Wpf.Toolkit.Core
{
    public class CancelRoutedEventArgs : RoutedEventArgs
    {
        public CancelRoutedEventArgs()
        {
        }

        public CancelRoutedEventArgs(RoutedEvent routedEvent)
            : base(routedEvent)
        {
        }

        public bool Cancel { get; set; }
    }
}
