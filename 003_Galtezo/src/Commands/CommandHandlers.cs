/*
 * Wraps delegates as WPF ICommand objects for data binding. RelayCommandGeneral runs a stored
 * action and asks an optional predicate whether it may run. RelayCommandSwitch runs its action
 * with no check. Both route CanExecuteChanged through CommandManager.RequerySuggested, so WPF
 * re-queries them on its own schedule and no command keeps its own subscriber list.
 */
using System;
using System.Windows.Input;
using Galtezo.Logger;

namespace Galtezo.Commands
{
    // General implementation of ICommand
    public class RelayCommandGeneral : ICommand
    {
        private readonly Action<object?> _execute;
        private readonly Predicate<object?>? _canExecute;

		/// <summary>
		/// Passes null for the predicate, so CanExecute returns true for every command built with
		/// this constructor.
		/// </summary>
		[System.Security.SecurityCritical]
		public RelayCommandGeneral(Action<object?> execute) : this(execute, null!, false) { }
		[System.Security.SecurityCritical]
		public RelayCommandGeneral(Action<object?> execute, Predicate<object?> canExecute, bool canExecuteCache = false)
        {
            // On a null execute delegate the error is logged and the constructor returns before
            // either field is assigned, so both delegates stay null.
            if(execute == null)
            {
                Log4Net.log4galtezo.Error("RelayCommand içerisinde hata ile karşılaşıldı");
				return;
            }
            _execute = execute;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            // Handlers attach to the WPF-wide RequerySuggested event instead of a per-command
            // list, so all commands share one change signal.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        [System.Diagnostics.DebuggerStepThrough]
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        [System.Security.SecurityCritical]
        public bool CanExecute(object? parameter)
        {
            // With no predicate the command is enabled. Otherwise the predicate decides, given the
            // same parameter that Execute receives.
            return _canExecute == null || _canExecute(parameter);
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        [System.Security.SecurityCritical]
        public void RaiseCanExecuteChanged()
        {
            // Makes WPF raise RequerySuggested, which re-queries CanExecute on every command
            // subscribed through CommandManager, not only on this one.
            CommandManager.InvalidateRequerySuggested();
        }

        [System.Diagnostics.DebuggerStepThrough]
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        [System.Security.SecurityCritical]
        public void Execute(object? parameter)
        {
            _execute(parameter);
        }
    }

    public class RelayCommandSwitch : ICommand
    {
        private Action<object?> _action;
		[System.Security.SecurityCritical]
		public RelayCommandSwitch(Action<object?> action)
        {
            if(action != null)
            {
                _action = action;
            }
        }
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        [System.Security.SecurityCritical]
        public bool CanExecute(object? parameter)
        {
            // Bound controls are never disabled by this command.
            return true;
        }
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        [System.Security.SecurityCritical]
        public void Execute(object? parameter)
        {
            _action(null);
        }
		public event EventHandler CanExecuteChanged
		{
			add { CommandManager.RequerySuggested += value; }
			remove { CommandManager.RequerySuggested -= value; }
		}
    }
}
