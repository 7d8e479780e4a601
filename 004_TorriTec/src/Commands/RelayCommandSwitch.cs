/*
 * Wraps one delegate as a WPF command that is always enabled and, when run, calls that delegate
 * with null rather than the command parameter. Its enabled state is re-queried through
 * CommandManager.
 */
using System;
using System.Runtime;
using System.Windows.Input;
using TorriTec.Logger;

namespace TorriTec.Commands
{
    public class RelayCommandSwitch : ICommand
    {
        private Action<object> _action;


        [System.Security.SecurityCritical]
        public RelayCommandSwitch(Action<object> action)
        {

            if (action != null)
            {
                _action = action;
            }
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions, System.Security.SecurityCritical]
        public bool CanExecute(object parameter)
        {
            return true;
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions, System.Security.SecurityCritical]
        public void Execute(object parameter)
        {
            // The parameter passed to Execute is dropped, and the stored action always receives
            // null.
            _action(null);
        }

        /// <summary>
        /// CommandManager objects so the
        /// CanExecuteChanged event already exists.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            // Handlers are attached to CommandManager.RequerySuggested, so WPF re-queries
            // CanExecute on its own input events without this class raising anything.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }
    }
}
