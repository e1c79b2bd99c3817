// Stand-in for Xceed.Wpf.Toolkit.MessageBox (Xceed's WPF toolkit): shows the system message box.
using System.Windows;

namespace Xceed.Wpf.Toolkit
{
    /// <summary>
    /// Always shows the system box, while the toolkit's MessageBox is a styled WPF control of its
    /// own.
    /// </summary>
    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            return System.Windows.MessageBox.Show(messageText, caption, button, icon);
        }

        public static MessageBoxResult Show(Window owner, string messageText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            if (owner == null)
                return System.Windows.MessageBox.Show(messageText, caption, button, icon);
            return System.Windows.MessageBox.Show(owner, messageText, caption, button, icon);
        }
    }
}
