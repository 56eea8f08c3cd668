/*
 * Holds a delegate-backed ICommand and a static wrapper around analytics calls. RelayCommand runs
 * a supplied action and asks an optional predicate whether it may run; bound controls learn of a
 * change only when UpdateCanExecuteCommand raises CanExecuteChanged. AuditHelper passes errors,
 * events, the session key and the version to the analytics Api and discards any exception those
 * calls throw, so a logging failure does not reach the caller.
 */
using System;
using System.Windows.Input;
using Caliburn.Micro;
using FlurryWP7SDK;

namespace Veldenor.Infra.UILogic.Helpers
{
    #region RelayCommand

    public class RelayCommand : ICommand
    {
        #region Fields

        readonly Action<object> _execute;
        readonly Predicate<object> _canExecute;

        #endregion // Fields

        #region Constructors

        public RelayCommand(Action<object> execute)
            : this(execute, null)
        {
        }

        public RelayCommand(Action<object> execute, Predicate<object> canExecute)
        {
            // A command with no action could never run, so a null action is rejected when the
            // command is built.
            if (execute == null)
                throw new ArgumentNullException("execute");

            _execute = execute;
            _canExecute = canExecute;
        }

        #endregion // Constructors

        #region ICommand Members

        [System.Diagnostics.DebuggerStepThrough]
        public bool CanExecute(object parameter)
        {
            // Without a predicate the command is always enabled.
            return _canExecute == null ? true : _canExecute(parameter);
        }

        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Does not check CanExecute first; code that calls this directly, rather than through a
        /// bound control, must check it itself.
        /// </summary>
        public void Execute(object parameter)
        {
            _execute(parameter);
        }

        /// <summary>
        /// Call this whenever the predicate's inputs change, because nothing else raises
        /// CanExecuteChanged.
        /// </summary>
        public void UpdateCanExecuteCommand()
        {
            if(CanExecuteChanged!=null)
            {
                CanExecuteChanged(this, new EventArgs());
            }
        }
        #endregion // ICommand Members
    }
    #endregion // RelayCommand

    public class AuditHelper
    {
        public static void LogError(string msg, Exception exception)
        {
            try
            {
                Api.LogError(msg, exception);                
            }            
            catch (Exception)
            {
                
            }


        }

        public static void LogEvent(string eventName)
        {
            try
            {
                Api.LogEvent(eventName);
                
            }
            catch (Exception){
                
            }
        }

        public static void StartSession(string apiKey)
        {
            try
            {
                Api.StartSession(apiKey);
            }
            catch (Exception)
            {
            }

        }

        public static void SetVersion(string version)
        {
            try
            {
                Api.SetVersion(version);
            }
            catch (Exception)
            {
            }

        }
    }

}
