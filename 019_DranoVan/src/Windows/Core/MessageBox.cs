/*
 * Routes every Show overload to the five-argument one. The shorter overloads fill in a null owner,
 * an empty caption, OK and no icon where they leave these out. The five-argument overload moves
 * the call to the owner's dispatcher thread when it runs elsewhere, then shows the Xceed WPF
 * Toolkit message box and returns the button the user chose.
 */
using System.Windows;

namespace DranoVan.Windows.Core
{
    /// <summary>
    /// Message box of the framework's windows. With an owner, the box is shown over it and on
    /// its dispatcher thread.
    /// </summary>
    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageText)
        {
            return Show(null, messageText, string.Empty, MessageBoxButton.OK, MessageBoxImage.None);
        }

        public static MessageBoxResult Show(string messageText, string caption)
        {
            return Show(null, messageText, caption, MessageBoxButton.OK, MessageBoxImage.None);
        }

        public static MessageBoxResult Show(string messageText, string caption, MessageBoxButton button)
        {
            return Show(null, messageText, caption, button, MessageBoxImage.None);
        }

        public static MessageBoxResult Show(string messageText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            return Show(null, messageText, caption, button, icon);
        }

        public static MessageBoxResult Show(Window owner, string messageText)
        {
            return Show(owner, messageText, string.Empty, MessageBoxButton.OK, MessageBoxImage.None);
        }

        public static MessageBoxResult Show(Window owner, string messageText, string caption)
        {
            return Show(owner, messageText, caption, MessageBoxButton.OK, MessageBoxImage.None);
        }

        public static MessageBoxResult Show(Window owner, string messageText, string caption, MessageBoxButton button)
        {
            return Show(owner, messageText, caption, button, MessageBoxImage.None);
        }

        public static MessageBoxResult Show(Window owner, string messageText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            // Invoke waits for the re-entered call, which now passes CheckAccess on the owner's
            // thread, so the caller still gets the result. Without an owner, no thread switch is
            // made and the box opens on the calling thread.
            if (owner != null && !owner.Dispatcher.CheckAccess())
                return owner.Dispatcher.Invoke(new System.Func<MessageBoxResult>(() => Show(owner, messageText, caption, button, icon)));
            // A null caption is turned into an empty string before it reaches the toolkit.
            return Xceed.Wpf.Toolkit.MessageBox.Show(owner, messageText, caption ?? string.Empty, button, icon);
        }
    }
}
