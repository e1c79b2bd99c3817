using System.Windows;
using System.Windows.Controls;

namespace DranoVan.Windows.Controls
{
    /// <summary>
    /// Small window with a message, shown while a long search runs. The caller shows it with
    /// ShowDialog and closes it from the worker when the work is done.
    /// </summary>
    public class WaitingPopup : Window
    {
        /// <summary>
        /// Makes the popup over owner; content is shown under the message (a LoadingAnimation
        /// when null).
        /// </summary>
        public static WaitingPopup ShowMessage(Window owner, string message, object content = null)
        {
            var panel = new StackPanel { Margin = new Thickness(16) };
            panel.Children.Add(new TextBlock { Text = message, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 0, 0, 8) });
            panel.Children.Add(content as UIElement ?? new ContentControl { Content = content ?? new LoadingAnimation { Width = 64, Height = 64 } });

            var popup = new WaitingPopup
            {
                Content = panel,
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStyle = WindowStyle.ToolWindow,
                ResizeMode = ResizeMode.NoResize,
                ShowInTaskbar = false,
                Title = message
            };
            if (owner != null && owner.IsLoaded)
            {
                popup.Owner = owner;
                popup.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            else
            {
                popup.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            return popup;
        }
    }
}
