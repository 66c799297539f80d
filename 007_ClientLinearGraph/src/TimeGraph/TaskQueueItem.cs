using System;
using System.Threading.Tasks;

namespace ClientLinearGraph.TimeGraph
{
    /// <summary>
    /// A job for the TaskManager: the lower the priority number, the sooner it runs. The id names
    /// what the job is for (a project, a kit); 0 names nothing.
    /// </summary>
    public class TaskQueueItem
    {
        public TaskQueueItem(Func<Task> action, int priority, int id)
        {
            Action = action ?? throw new ArgumentNullException(nameof(action));
            Priority = priority;
            Id = id;
        }

        public Func<Task> Action { get; }
        public int Priority { get; }
        public int Id { get; }
    }
}
