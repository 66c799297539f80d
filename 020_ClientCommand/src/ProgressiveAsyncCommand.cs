using System;
using System.Threading;
using System.Threading.Tasks;

namespace ClientCommand
{
    /// <summary>
    /// An <see cref="AsyncCommand"/> whose task also gets a progress reporter; each report reaches
    /// progress_changed on the thread that started the command (the UI thread for a view's command).
    /// </summary>
    public class ProgressiveAsyncCommand<TProgress> : AsyncCommand
    {
        public ProgressiveAsyncCommand(Func<object, CancellationToken, IProgress<TProgress>, Task> execute, Action<TProgress> progress_changed,
            Func<object, bool> canExecute = null)
            : base((parameter, token) => execute(parameter, token, new Progress<TProgress>(progress_changed)), canExecute)
        {
        }
    }
}
