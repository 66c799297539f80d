using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

namespace ClientCommand
{
    /// <summary>
    /// A command running a task. It stays enabled while running unless its check says otherwise;
    /// the check may read <see cref="Task"/>. Through ICommand.Execute the task is not awaited and
    /// its exception goes to the dispatcher; ExecuteAsync hands it to the caller.
    /// </summary>
    public class AsyncCommand : IAsyncCommand
    {
        private readonly Func<object, CancellationToken, Task> execute;
        private readonly Func<object, bool> can_execute;

        public AsyncCommand(Func<object, Task> execute, Func<object, bool> canExecute = null)
            : this((parameter, token) => execute(parameter), canExecute)
        {
        }

        public AsyncCommand(Func<object, CancellationToken, Task> execute, Func<object, bool> canExecute = null)
        {
            this.execute = execute;
            can_execute = canExecute;
        }

        public NotifyTaskCompletion Task { get; private set; } = new NotifyTaskCompletion(null);

        public event EventHandler CanExecuteChanged
        {
            add => Requery.Subscribe(value);
            remove => Requery.Unsubscribe(value);
        }

        public bool CanExecute(object parameter) => can_execute?.Invoke(parameter) ?? true;

        public async void Execute(object parameter = null) => await ExecuteAsync(parameter);

        public async Task ExecuteAsync(object parameter = null)
        {
            // No caller cancels a running command, so the task gets a token that is never cancelled.
            var task = execute(parameter, CancellationToken.None);
            Task = new NotifyTaskCompletion(task);
            RaiseCanExecuteChanged();
            try
            {
                await task;
            }
            finally
            {
                RaiseCanExecuteChanged();
            }
        }

        public void RaiseCanExecuteChanged() => Requery.Raise();
    }

    /// <summary>
    /// A command running a task on its typed parameter (null gives the type's default); otherwise as <see cref="AsyncCommand"/>.
    /// </summary>
    public class AsyncCommand<T> : IAsyncCommand<T>
    {
        private readonly Func<T, CancellationToken, Task> execute;
        private readonly Func<T, bool> can_execute;

        public AsyncCommand(Func<T, Task> execute, Func<T, bool> canExecute = null)
            : this((parameter, token) => execute(parameter), canExecute)
        {
        }

        public AsyncCommand(Func<T, CancellationToken, Task> execute, Func<T, bool> canExecute = null)
        {
            this.execute = execute;
            can_execute = canExecute;
        }

        public NotifyTaskCompletion Task { get; private set; } = new NotifyTaskCompletion(null);

        public event EventHandler CanExecuteChanged
        {
            add => Requery.Subscribe(value);
            remove => Requery.Unsubscribe(value);
        }

        public bool CanExecute(object parameter) => can_execute?.Invoke(parameter == null ? default : (T)parameter) ?? true;

        public async void Execute(object parameter) => await ExecuteAsync(parameter == null ? default : (T)parameter);

        public async Task ExecuteAsync(T parameter)
        {
            // No caller cancels a running command, so the task gets a token that is never cancelled.
            var task = execute(parameter, CancellationToken.None);
            Task = new NotifyTaskCompletion(task);
            Requery.Raise();
            try
            {
                await task;
            }
            finally
            {
                Requery.Raise();
            }
        }
    }
}
