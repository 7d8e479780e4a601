/*
 * Wraps one action as a WPF ICommand that is always enabled and always calls the action with null,
 * ignoring any command parameter from the binding.
 */
using System;
using System.Windows.Input;

namespace CalveTec.Commands
{
    public class RelayCommandSwitch : ICommand
    {
        #region Variables
        private Action<object> _action;
        #endregion

        #region Constructor
        public RelayCommandSwitch(Action<object> action)
        {
            if (action != null)
            {
                _action = action;
            }
        }
        #endregion

        #region ICommand Members
        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            _action(null);
        }

        public event EventHandler CanExecuteChanged
        {
            // Routed to CommandManager.RequerySuggested; because CanExecute is constant, a
            // re-query never changes the enabled state.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }
        #endregion
    }
}
