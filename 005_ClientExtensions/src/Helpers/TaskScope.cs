/*
 * Runs a group of tasks that share one cancellation token and waits for all of them before
 * CreateAsync completes. A task started through Run that fails with anything but
 * OperationCanceledException cancels the shared token, so sibling tasks watching it stop, and the
 * failure then surfaces from the wait. Disposal cancels the token and waits again.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace ClientExtensions.Helpers
{
  public class TaskScope
  {
    private readonly CancellationTokenSource cts = new CancellationTokenSource();
    private readonly ConcurrentBag<Task> tasks = new ConcurrentBag<Task>();

    private TaskScope()
    {
      
    }

    public static async Task CreateAsync(Func<TaskScope, Task> action)
    {
      await using var scope = new TaskScope();
      await action(scope);
      await scope.WaitForAllAsync();
    }

    public static async Task CreateAsync(Action<TaskScope> action)
    {
      await using var scope = new TaskScope();
      action(scope);
      await scope.WaitForAllAsync();
    }

    public async Task DisposeAsync()
    {
      cts.Cancel();
      await WaitForAllAsync();
    }

    /// <summary>
    /// The wrapper runs on the thread pool and is recorded before being returned, so the wait in
    /// CreateAsync includes it.
    /// </summary>
    public Task Run(Func<CancellationToken, Task> action)
    {
      async Task Action()
      {
        try
        {
          await action(cts.Token);
        }
        catch (Exception e) when (!(e is OperationCanceledException))
        {
          cts.Cancel();
          throw;
        }
      }

      var task = Task.Run(Action);
      tasks.Add(task);
      return task;
    }

    private async Task WaitForAllAsync()
    {
      try
      {
        // Waits on a snapshot of the tasks registered so far; awaiting WhenAll rethrows the first
        // failure.
        await Task.WhenAll(tasks.ToArray());
      }
      catch (Exception e) when (!(e is OperationCanceledException))
      {
        throw;
      }
    }
  }
}
