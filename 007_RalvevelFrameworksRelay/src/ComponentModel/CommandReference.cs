/*
 * A Freezable ICommand that forwards CanExecute and Execute to whatever ICommand is held in its
 * Command dependency property, so the target can be supplied by data binding or in XAML. When
 * Command changes, OnCommandChanged moves the handlers registered on CanExecuteChanged from the
 * old command to the new one. CreateInstanceCore lets the Freezable machinery create copies of the
 * type.
 */
using System;
using System.Windows;
using System.Windows.Input;
namespace Ralvevel.Frameworks.Relay.ComponentModel
{
    public class CommandReference : Freezable, ICommand
    {
        private EventHandler _CanExecuteChanged;

        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register(
            "Command",
            typeof(ICommand),
            typeof(CommandReference),
            new PropertyMetadata(null, OnCommandChanged));

        public CommandReference()
        {
        }

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        /// <summary>
        /// Reports false while no command is set, so bound controls stay disabled until one
        /// arrives.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return Command != null && Command.CanExecute(parameter);
        }

        public void Execute(object parameter)
        {
            Command.Execute(parameter);
        }

        /// <summary>
        /// Subscriptions use the same lock-free CompareExchange loop as the collection events; only
        /// the handlers stored when Command changes are passed to the command.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add
            {
                var handler = this._CanExecuteChanged;
                EventHandler comparand;
                do
                {
                    comparand = handler;
                    EventHandler copy = (EventHandler)MulticastDelegate.Combine(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this._CanExecuteChanged, copy, comparand);
                } while (handler != comparand);
            }
            remove
            {
                var disposable = this._CanExecuteChanged;
                EventHandler comparand;
                do
                {
                    comparand = disposable;
                    EventHandler copy = (EventHandler)MulticastDelegate.Remove(comparand, value);
                    disposable = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this._CanExecuteChanged, copy, comparand);
                } while (disposable != comparand);
            }
        }

        /// <summary>
        /// Detaches the stored handlers from the previous command and attaches them to the new one;
        /// a null old or new value skips that side.
        /// </summary>
        private static void OnCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var commandReference = d as CommandReference;
            var oldCommand = e.OldValue as ICommand;
            var newCommand = e.NewValue as ICommand;

            if (oldCommand != null)
                oldCommand.CanExecuteChanged -= commandReference._CanExecuteChanged;
            if (newCommand != null)
                newCommand.CanExecuteChanged += commandReference._CanExecuteChanged;
        }

        protected override Freezable CreateInstanceCore()
        {
            return new CommandReference();
        }
    }
}
