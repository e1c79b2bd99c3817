/*
 * List of functions that pastes a call into another input element on double-click. The paste
 * command writes the selected function's name, followed by default values for its parameters in
 * parentheses, to the clipboard as Unicode text. It then runs the Paste command against
 * PasteTarget. When IsWindowClosed is set, the hosting window closes afterwards.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;

using Ralvevel.Frameworks.Relay.ComponentModel;
using Ralvevel.Frameworks.Relay.Formula.Functions;
using System.Globalization;
using System.Linq;

namespace Ralvevel.Frameworks.Relay.Xaml.Controls
{
    public class FunctionListBox : ListBox
    {
        public static readonly DependencyProperty IsWindowClosedProperty = DependencyProperty.Register("IsWindowClosed", typeof(bool), typeof(FunctionListBox));
        public static readonly DependencyProperty PasteTargetProperty = DependencyProperty.Register("PasteTarget", typeof(IInputElement), typeof(FunctionListBox));

        private ICommand _PasteCommand;

        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            // Runs only when CanExecute is true; the paste handler reads SelectedItem as a
            // Function.
            if (PasteCommand.CanExecute(null)) PasteCommand.Execute(null);
            // The window closes even when the paste did not run.
            if (IsWindowClosed)
            {
                var window = Window.GetWindow(this);
                if (window != null) window.Close();
            }
        }

        public bool IsWindowClosed
        {
            set { SetValue(IsWindowClosedProperty, value); }
            get { return (bool)GetValue(IsWindowClosedProperty); }
        }

        public IInputElement PasteTarget
        {
            set { SetValue(PasteTargetProperty, value); }
            get { return GetValue(PasteTargetProperty) as IInputElement; }
        }

        private static string GenerateDefaultParameters(Function function)
        {
            // Each parameter becomes the text of what TypesHelper.GetDefault returns for it, or
            // "null" when that is null. A function named Max with two parameters whose defaults
            // print as 0 gives "Max(0, 0)"; one with no parameters gives "Max()".
            return string.Join(", ", function.Parameters.Select(x => TypesHelper.GetDefault(x) == null ? "null" : ConvertionHelper.ConvertToString(TypesHelper.GetDefault(x), false, null)).ToArray());
        }

        public ICommand PasteCommand
        {
            get
            {
                // Built once on first access and cached, so every caller gets the same command
                // instance.
                _PasteCommand = _PasteCommand ?? new RelayCommand(x => PasteCommandEval(), x => CanPasteCommandEval());           
                return _PasteCommand;
            }
        }
        private void PasteCommandEval()
        {
            var function = SelectedItem as Function;
            // This replaces whatever the clipboard held before.
            Clipboard.SetData(DataFormats.UnicodeText, function.Name + "(" + GenerateDefaultParameters(function) + ")");
            ApplicationCommands.Paste.Execute(null, PasteTarget);
        }
        private bool CanPasteCommandEval()
        {
            return PasteTarget != null && SelectedItem is Function;
        }
    }
}
