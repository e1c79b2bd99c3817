using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace DranoVan.Windows.Base
{
    /// <summary>
    /// A command whose sole purpose is to
    /// relay its functionality to other
    /// objects by invoking delegates. The
    /// default return value for the CanExecute
    /// method is 'true'.
    /// </summary>
    public class RelayCommand : ICommand
    {
        #region Fields

        /// <summary>
        /// The execution logic. The delegate-taking constructors reject null, so a command built
        /// through them always has one.
        /// </summary>
        readonly Action<object> _execute;
        readonly Predicate<object> _canExecute;

        #endregion // Fields

        #region Constructors
        public RelayCommand()
        {
            _execute = parameter => { };
        }
        /// <summary>
        /// Creates a new command that can always execute.
        /// </summary>
        /// <param name="execute">The execution logic.</param>
        public RelayCommand(Action<Object> execute)
            : this(execute, null)
        {
        }

        /// <summary>
        /// Creates a new command.
        /// </summary>
        /// <param name="execute">The execution logic.</param>
        /// <param name="canExecute">The execution status logic.</param>
        public RelayCommand(Action<Object> execute, Predicate<Object> canExecute)
        {
            if (execute == null)
                throw new ArgumentNullException("execute");

            _execute = execute;
            _canExecute = canExecute;
        }
        #endregion // Constructors

        #region ICommand Members

        public bool CanExecute(Object parameter)
        {
            // When no predicate is given, the command is always enabled.
            return _canExecute == null ? true : _canExecute(parameter);
        }

        public event EventHandler CanExecuteChanged
        {
            // Subscribers are attached to CommandManager.RequerySuggested, which holds them
            // weakly. A handler that nothing else keeps alive can be collected and then stops
            // receiving notifications.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }


        public void Execute(Object parameter)
        {
            // CanExecute is not checked first. A caller that depends on the predicate has to check
            // it before calling this.
            _execute(parameter);
        }

        public void RaiseCanExecuteChanged()
        {
            //Если форма уже закрыта и нет диспетчера
            if (Application.Current == null)
                return;
            // The re-query is posted to the application dispatcher, so this can be called from any
            // thread. It refreshes every command, not only this one.
            Dispatcher dispatcher = Application.Current.Dispatcher;
            //Если нет диспетчера или он выключен
            if (dispatcher == null || dispatcher.HasShutdownStarted || dispatcher.HasShutdownFinished)
                return;
            //Запускаем обновление кнопок
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
              {
                  CommandManager.InvalidateRequerySuggested();
              }), null);
        }

        #endregion // ICommand Members
    }
}
