// Stand-in for Xceed.Wpf.Toolkit.Primitives.WindowContainer (Xceed's WPF toolkit): a canvas
// that hosts child windows inside a control's template.
using System.Windows.Controls;

namespace Xceed.Wpf.Toolkit.Primitives
{
    public class WindowContainer : Canvas
    {
    }
}
