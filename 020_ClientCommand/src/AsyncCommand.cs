using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

namespace ClientCommand
{
    /// <summary>
    /// A command running a task on its parameter (null gives the type's default). It stays enabled
    /// while running unless its check says otherwise; the check may read <see cref="Task"/>. Through
    /// ICommand.Execute the task is not awaited and its exception goes to the dispatcher; ExecuteAsync
    /// hands it to the caller.
    /// </summary>
    public abstract class AsyncCommandBase<TParameter> : ICommand
    {
        private readonly Func<TParameter, CancellationToken, Task> execute;
        private readonly Func<TParameter, bool> can_execute;

        protected AsyncCommandBase(Func<TParameter, CancellationToken, Task> execute, Func<TParameter, bool> canExecute)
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

        public bool CanExecute(object parameter) => can_execute?.Invoke(parameter == null ? default : (TParameter)parameter) ?? true;

        public async void Execute(object parameter = null) => await RunAsync(parameter == null ? default : (TParameter)parameter);

        protected async Task RunAsync(TParameter parameter)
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

    /// <summary>
    /// A command running a task; see <see cref="AsyncCommandBase{TParameter}"/>.
    /// </summary>
    public class AsyncCommand : AsyncCommandBase<object>, IAsyncCommand
    {
        public AsyncCommand(Func<object, Task> execute, Func<object, bool> canExecute = null)
            : this((parameter, token) => execute(parameter), canExecute)
        {
        }

        public AsyncCommand(Func<object, CancellationToken, Task> execute, Func<object, bool> canExecute = null)
            : base(execute, canExecute)
        {
        }

        public Task ExecuteAsync(object parameter = null) => RunAsync(parameter);

        public void RaiseCanExecuteChanged() => Requery.Raise();
    }

    /// <summary>
    /// A command running a task on its typed parameter; see <see cref="AsyncCommandBase{TParameter}"/>.
    /// </summary>
    public class AsyncCommand<T> : AsyncCommandBase<T>, IAsyncCommand<T>
    {
        public AsyncCommand(Func<T, Task> execute, Func<T, bool> canExecute = null)
            : this((parameter, token) => execute(parameter), canExecute)
        {
        }

        public AsyncCommand(Func<T, CancellationToken, Task> execute, Func<T, bool> canExecute = null)
            : base(execute, canExecute)
        {
        }

        public Task ExecuteAsync(T parameter) => RunAsync(parameter);
    }
}
