/*
 * Lazily creates a single PasteImage routed command owned by XamlCommands.
 */
using System.Windows.Input;

namespace Ralvevel.Frameworks.Relay.Xaml.Windows
{
    public static class XamlCommands
    {
        static RoutedUICommand _PasteImage;
        public static RoutedUICommand PasteImage
        {
            get 
            {
                // The instance is created on first read and then reused for every binding.
                if (_PasteImage == null)
                {
                    _PasteImage = new RoutedUICommand("PasteImage", "PasteImage", typeof(XamlCommands));
                }
                return _PasteImage;
            }
        }
    }
}
