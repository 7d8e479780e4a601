using System;
using System.Windows.Input;
using TorriTec.Logger;

namespace TorriTec.Commands
{
    /// <summary>
    /// A command whose sole purpose is to relay its functionality to other
    /// objects by invoking delegates. The default return value for the CanExecute
    /// method is 'true'. This class allows you to accept command parameters in the
    /// Execute and CanExecute callback methods.
    /// </summary>
    public class RelayCommandGeneral : ICommand
    {
        #region Fields

        /// <summary>
        /// Both fields are set only in the constructor. A null execute leaves both of them null.
        /// </summary>
        readonly Action<object> _execute;
        readonly Predicate<object> _canExecute;
        #endregion
        #region Constructors
        /// <summary>
        /// Construtor
        /// </summary>
        /// <param name="execute"></param>
        [System.Security.SecurityCritical]

        public RelayCommandGeneral(Action<object> execute)
            : this(execute, null, false)
        {
        }
        /// <summary>
        /// Create a new command.
        /// </summary>
        /// <param name="execute"></param>
        /// <param name="canExecute"></param>
        /// <param name="canExecuteCache"> Paylaşma Belleği Compilation taraflında olmadığından ihtiyaç kalmadı </param>
        [System.Security.SecurityCritical]
        public RelayCommandGeneral(Action<object> execute, Predicate<object> canExecute, bool canExecuteCache = false)
        {
            // A null execute is logged rather than thrown, so construction still succeeds.
            if (execute == null)
            {
                Log4Net.log4galtezo.Error("RelayCommand içerisinde hata ile karşılaşıldı");
                return;
            }
            this._execute = execute;
            this._canExecute = canExecute;
        }
        #endregion

        #region ICommand Members
        
        /// <summary>
        /// CanExecute değerinin performans arttırıcı hali
        /// </summary>
        /// <param name="parameter"></param>
        [System.Diagnostics.DebuggerStepThrough]
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions, System.Security.SecurityCritical]
        public bool CanExecute(object parameter)
        {
            // A null predicate means the command is always enabled. Otherwise the parameter goes
            // to the predicate unchanged.
            return this._canExecute == null || this._canExecute(parameter);
        }
        /// <summary>
        /// CommandManager objects so the
        /// CanExecuteChanged event already exists.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            // Handlers go to WPF's static CommandManager.RequerySuggested event instead of a
            // per-instance list, so bound controls re-query CanExecute whenever the manager
            // suggests it.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        /// <summary>
        /// CanExecute göstergeleri tarafından oluşturulan event
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions, System.Security.SecurityCritical]
        public void RaiseCanExecuteChanged()
        {
            // This invalidates every command hooked to CommandManager, not only this one. The
            // re-query runs later on the dispatcher.
            CommandManager.InvalidateRequerySuggested();
        }
        /// <summary>
        /// CanExecute bu fonksiyonu tetikliyor.
        /// </summary>
        /// <param name="parameter"></param>
        [System.Diagnostics.DebuggerStepThrough]
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions, System.Security.SecurityCritical]
        public void Execute(object parameter)
        {
            // The parameter is passed through as given. CanExecute is not checked here.
            this._execute(parameter);
        }
        #endregion
    }
}
