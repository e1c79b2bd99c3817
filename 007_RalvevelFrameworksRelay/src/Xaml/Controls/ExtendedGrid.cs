/*
 * Grid that switches itself into a shared-size scope and straight back out each time keyboard
 * focus is lost inside it.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace Ralvevel.Frameworks.Relay.Xaml.Controls
{
    public class ExtendedGrid : Grid
    {
        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
            // Both changes go through Grid's IsSharedSizeScope change handling, and the property
            // always ends up false.
            SetIsSharedSizeScope(this, true);
            SetIsSharedSizeScope(this, false);
        }
    }
}
