/*
 * Shows or collapses its content according to IsOpen. The constructor starts it collapsed, and the
 * Open and Close commands only set IsOpen. The property-changed callback then sets Visibility and
 * raises StateChanged. IsOpen binds two-way by default, so a bound source follows the commands.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ralvevel.Frameworks.Relay.ComponentModel;

namespace Ralvevel.Frameworks.Relay.Xaml.Controls
{
    /// <summary>
    /// A window shown inside the page: visible while IsOpen; Open and Close commands switch it and
    /// StateChanged tells of each switch.
    /// </summary>
    public class WindowControl : ContentControl
    {
        /// <summary>
        /// WPF calls the callback only when the value really changes, so setting IsOpen to its
        /// current value raises no StateChanged.
        /// </summary>
        public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register(
            "IsOpen", typeof(bool), typeof(WindowControl), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsOpenChanged));

        private ICommand _Open;
        private ICommand _Close;

        public WindowControl()
        {
            Visibility = Visibility.Collapsed;
        }

        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        public event EventHandler StateChanged;

        public ICommand Open
        {
            // The command is created on first read and then reused, so every binding gets the same
            // instance.
            get { return _Open = _Open ?? new RelayCommand(param => IsOpen = true); }
        }

        public ICommand Close
        {
            get { return _Close = _Close ?? new RelayCommand(param => IsOpen = false); }
        }

        private static void OnIsOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (WindowControl)d;
            control.Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed;
            if (control.StateChanged != null)
                control.StateChanged(control, EventArgs.Empty);
        }
    }
}
