/*
 * Keeps the settings of a message box as properties. ShowDialog shows the box, owned by Owner when
 * one is given. It stores the pressed button in Result with a change notification and maps that
 * button to a nullable bool.
 */
using System.Windows;
using Ralvevel.Frameworks.Relay.ComponentModel;

namespace Ralvevel.Frameworks.Relay.Xaml.Windows.ViewModel
{
    /// <summary>
    /// Message box settings; ShowDialog shows the system message box. The dialog result is true for
    /// OK and Yes, false for No and Cancel.
    /// </summary>
    public class MessageBoxViewModel : NotificationBaseObject, IMessageBoxViewModel
    {
        public MessageBoxViewModel(object text, string caption = "", MessageBoxButton button = MessageBoxButton.OK, MessageBoxImage image = MessageBoxImage.None, MessageBoxResult defaultResult = MessageBoxResult.None, Window owner = null)
        {
            Text = text;
            Caption = caption;
            Button = button;
            Icon = image;
            DefaultResult = defaultResult;
            // Owner has a private setter, so it can be given only here.
            Owner = owner;
        }

        public object Text { get; set; }
        public string Caption { get; set; }
        public MessageBoxButton Button { get; set; }
        public MessageBoxImage Icon { get; set; }
        public MessageBoxResult DefaultResult { get; set; }
        public MessageBoxResult Result { get; private set; }
        public Window Owner { get; private set; }

        public bool? ShowDialog()
        {
            // Text is any object and is shown through ToString. Null shows an empty message.
            var text = Text == null ? string.Empty : Text.ToString();
            // Result is set only by ShowDialog, so it stays None until the box has been shown.
            Result = Owner != null
                ? MessageBox.Show(Owner, text, Caption ?? string.Empty, Button, Icon, DefaultResult)
                : MessageBox.Show(text, Caption ?? string.Empty, Button, Icon, DefaultResult);
            OnPropertyChanged("Result");

            switch (Result)
            {
                case MessageBoxResult.OK:
                case MessageBoxResult.Yes:
                    return true;
                case MessageBoxResult.No:
                case MessageBoxResult.Cancel:
                    return false;
                // Any other value, such as None, gives null. A caller that compares the answer
                // with true treats this as a refusal.
                default:
                    return null;
            }
        }
    }
}
