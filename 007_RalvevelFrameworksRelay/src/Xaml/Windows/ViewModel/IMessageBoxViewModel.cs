/*
 * A dialog view model describing a WPF message box. Callers set the text, caption, buttons, icon
 * and default result, then read back the Result and the Owner window.
 */
using System.Windows;

namespace Ralvevel.Frameworks.Relay.Xaml.Windows.ViewModel
{
    public interface IMessageBoxViewModel : IDialog
    {
        object Text { get; set; }
        string Caption { get; set; }
        MessageBoxButton Button { get; set; }
        MessageBoxImage Icon { get; set; }
        MessageBoxResult DefaultResult { get; set; }
        MessageBoxResult Result { get; }
        Window Owner { get; }
    }
}
