/*
 * Text box that accepts only letters A to Z in either case, underscores and digits. An edit that
 * brings in anything else is undone by restoring the last accepted text and the selection recorded
 * before the edit. Empty text is accepted.
 */
using System.Windows.Controls;
using System.Windows;
using System;

namespace Ralvevel.Frameworks.Relay.Xaml.Controls
{
    public class KeyTextBox : TextBox
    {
        private string TextBefore = "";
        private int SelectionStartBefore;
        private int SelectionLengthBefore;

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            if (!IsValidInputIdentifer(Text))
            {
                // Assigning Text here raises another text change, which passes validation and
                // stores the restored text again.
                Text = TextBefore;
                Select(SelectionStartBefore, SelectionLengthBefore);
                e.Handled = true;
            }

            else
                TextBefore = Text;

            base.OnTextChanged(e);
        }

        protected override void OnSelectionChanged(RoutedEventArgs e)
        {
            SelectionStartBefore = SelectionStart;
            SelectionLengthBefore = SelectionLength;
            base.OnSelectionChanged(e);
        }

        private static bool IsValidInputIdentifer(string id)
        {
            if (string.IsNullOrEmpty(id))
                return true;

            int length = id.Length;
            for (int i = 0; i < length; i++)
            {
                char inputChar = id[i];
                // char.IsDigit accepts decimal digits from any script, not only 0 to 9.
                if (!System.Char.IsDigit(inputChar) && inputChar != '_' && (inputChar < 'a' || inputChar > 'z') && (inputChar < 'A' || inputChar > 'Z'))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
