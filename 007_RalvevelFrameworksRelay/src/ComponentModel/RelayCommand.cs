/*
 * Wraps an execute delegate and an optional can-execute predicate as a WPF ICommand, and hands
 * re-query notification over to CommandManager.
 */
using System;
using System.Diagnostics;
using System.Windows.Input;

namespace Ralvevel.Frameworks.Relay.ComponentModel
{
	public class RelayCommand : ICommand
	{
		readonly Action<object> _execute;
		readonly Predicate<object> _canExecute;

		public RelayCommand(Action<object> execute) : this(execute, null) { }

		public RelayCommand(Action<object> execute, Predicate<object> canExecute)
		{
			if (execute == null) throw new ArgumentNullException("execute");

			_execute = execute;
			_canExecute = canExecute;
		}

		[DebuggerStepThrough]
		public bool CanExecute(object parameter)
		{
			// A missing predicate means the command is always enabled.
			return (_canExecute == null || _canExecute(parameter));
		}

		// http://stackoverflow.com/questions/4762351/command-manager-issue-specialised-to-mvvm
		// following code apparently prevents memory leaks - see 3.2 in articles listed in accepted answer.
		public event EventHandler CanExecuteChanged
		{
			// Handlers are not stored here; WPF raises RequerySuggested on its own input events,
			// and CommandManager.InvalidateRequerySuggested forces a re-query.
			add { CommandManager.RequerySuggested += value; }
			remove { CommandManager.RequerySuggested -= value; }
		}

		public void Execute(object parameter)
		{
			// Rechecks the predicate, so a direct call on a disabled command is silently skipped.
			if (CanExecute(parameter))
			{
				_execute(parameter);
			}
		}
	}
}
