/*
 * Wraps an execute delegate and an optional availability predicate as a WPF ICommand.
 * CanExecuteChanged is forwarded to CommandManager.RequerySuggested, so bound controls re-check
 * availability whenever WPF suggests a requery, not when the view-model raises anything.
 */
using System;
using System.Windows.Input;

namespace Sequencer.Helpers
{
    /// <summary>
    /// Команда, передающая выполнение и проверку доступности делегатам view-model.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action<object> _execute;
        private readonly Predicate<object> _canExecute;

        public RelayCommand(Action<object> execute, Predicate<object> canExecute = null)
        {
            if (execute == null)
                throw new ArgumentNullException("execute");
            _execute = execute;
            _canExecute = canExecute;
        }

        public bool CanExecute(object parameter)
        {
            // With no predicate supplied, the command is always available.
            return _canExecute == null || _canExecute(parameter);
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public void Execute(object parameter)
        {
            _execute(parameter);
        }
    }
}
