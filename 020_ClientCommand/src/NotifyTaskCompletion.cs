using System.Threading.Tasks;

namespace ClientCommand
{
    /// <summary>
    /// State of one execution of an async command, read by can-execute checks.
    /// </summary>
    public sealed class NotifyTaskCompletion
    {
        private readonly Task task;

        internal NotifyTaskCompletion(Task task)
        {
            this.task = task;
        }

        /// <summary>True before the first execution and once the execution has ended, whatever its outcome.</summary>
        public bool IsNotRunning => task == null || task.IsCompleted;

        /// <summary>True when the execution ended without an exception or a cancellation.</summary>
        public bool IsSuccessfullyCompleted => task != null && task.Status == TaskStatus.RanToCompletion;
    }
}
