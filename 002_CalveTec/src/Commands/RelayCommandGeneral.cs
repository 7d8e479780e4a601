/*
 * Wraps a delegate as a WPF ICommand: Execute hands the parameter to the stored action, CanExecute
 * asks the optional predicate, and change notification goes through CommandManager, so WPF
 * re-queries enablement on its own or when RaiseCanExecuteChanged is called.
 */
using System;
using System.Windows.Input;
using Newtonsoft.Json;
using CalveTec.Logger;
using System.Windows;

namespace CalveTec.Commands
{
    public class RelayCommandGeneral : ICommand
    {
        #region Fields
        private readonly Action<object> _execute;
        /// <summary>
        /// When null, CanExecute returns true, so the command is always enabled.
        /// </summary>
        private readonly Predicate<object> _canExecute;
        #endregion

        #region Constructors
        public RelayCommandGeneral(Action<object> execute)
         : this(execute, null, false)
        {
        }

        public RelayCommandGeneral(Action<object> execute, Predicate<object> canExecute, bool canExecuteCache = false)
        {
            if (execute == null)
            {
                Log4Net.log4galtezo.Error($"RelayCommand içerisinde hata ile karşılaşıldı");
                return;
            }
            _execute = execute;
            _canExecute = canExecute;
        }
        #endregion // Constructors

        #region ICommand Members

        [System.Diagnostics.DebuggerStepThrough]
        public bool CanExecute(object parameter)
        {
            return _canExecute == null ? true : _canExecute(parameter);
        }

        public event EventHandler CanExecuteChanged
        {
            // Handlers join the global RequerySuggested event, so bound controls re-check
            // CanExecute whenever WPF sees input or focus changes.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public void RaiseCanExecuteChanged()
        {
            // Makes every RequerySuggested subscriber, for all commands, re-query; call it after
            // state behind the predicate changes.
            CommandManager.InvalidateRequerySuggested();
        }

        [System.Diagnostics.DebuggerStepThrough]
        public void Execute(object parameter)
        {
            _execute(parameter);
        }

        #endregion // ICommand Members
    }
}
