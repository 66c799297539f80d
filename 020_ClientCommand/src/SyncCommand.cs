using System;
using System.Windows.Input;

namespace ClientCommand
{
    /// <summary>
    /// A command running an action at once; the optional check enables it.
    /// </summary>
    public class SyncCommand : ICommand
    {
        private readonly Action execute;
        private readonly Func<bool> can_execute;

        public SyncCommand(Action execute, Func<bool> canExecute = null)
        {
            this.execute = execute;
            can_execute = canExecute;
        }

        /// <summary>
        /// Handlers are kept by the shared Requery, not by this command.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add => Requery.Subscribe(value);
            remove => Requery.Unsubscribe(value);
        }

        /// <summary>
        /// With no check given, the command is always enabled.
        /// </summary>
        public bool CanExecute(object parameter) => can_execute?.Invoke() ?? true;

        public void Execute(object parameter) => execute();
    }

    /// <summary>
    /// A command running an action on its parameter (null gives the type's default).
    /// </summary>
    public class SyncCommand<T> : ICommand
    {
        private readonly Action<T> execute;
        private readonly Func<T, bool> can_execute;

        public SyncCommand(Action<T> execute, Func<T, bool> canExecute = null)
        {
            this.execute = execute;
            can_execute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add => Requery.Subscribe(value);
            remove => Requery.Unsubscribe(value);
        }

        /// <summary>
        /// A null parameter becomes default(T), for example 0 for int. A non-null parameter that is
        /// not a T throws InvalidCastException.
        /// </summary>
        public bool CanExecute(object parameter) => can_execute?.Invoke(parameter == null ? default : (T)parameter) ?? true;

        public void Execute(object parameter) => execute(parameter == null ? default : (T)parameter);
    }
}
