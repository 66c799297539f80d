using System.Threading.Tasks;
using System.Windows.Input;

namespace ClientCommand
{
    /// <summary>
    /// A command whose work is a task: views run it through ICommand.Execute, code awaits ExecuteAsync.
    /// </summary>
    public interface IAsyncCommand : ICommand
    {
        /// <summary>The last execution (not running before the first one).</summary>
        NotifyTaskCompletion Task { get; }

        Task ExecuteAsync(object parameter = null);
    }

    /// <summary>
    /// A command with a typed parameter whose work is a task.
    /// </summary>
    public interface IAsyncCommand<T> : ICommand
    {
        /// <summary>The last execution (not running before the first one).</summary>
        NotifyTaskCompletion Task { get; }

        Task ExecuteAsync(T parameter);
    }
}
