/*
 * Extension methods that await a task or task factory and turn cancellation and WCF fault
 * exceptions into an informational dialog instead of letting them propagate. The four public
 * overloads only wrap their arguments into CatchDelegate lambdas and hand them to Catcher, which
 * does the awaiting and the catching. On a caught exception, Catcher runs the optional before
 * callback, shows the dialog through the WPF dispatcher, then runs the optional after callback. On
 * success neither callback runs. Any other exception type reaches the caller unchanged.
 */
using System;
using System.Windows;
using System.Threading;
using System.Threading.Tasks;
using System.ServiceModel;
using Extensions;

namespace ClientLogic.PublicLogic
{
    public static class ClientExceptionHandler
    {
        /// <summary>
        /// Parameterless async callback used for the wrapped work and for both hooks.
        /// </summary>
        public delegate Task CatchDelegate();

        /// <summary>
        /// The Task is already running when it is passed in, so this only observes its outcome. The
        /// wrapper lambdas turn null callbacks into no-ops.
        /// </summary>
        async public static Task HandleMethodExceptions(this Task task,
            CatchDelegate task_before_catch = null,
            CatchDelegate task_after_catch = null,
            CancellationTokenSource token_source = null)
        {
            await Catcher(
                task: async () =>
                {
                    await task;
                },
                task_before_catch: async () =>
                {
                    if (task_before_catch != null)
                    {
                        await task_before_catch();
                    }
                },
                task_after_catch: async () =>
                {
                    if (task_after_catch != null)
                    {
                        await task_after_catch();
                    }
                },
                token_source: token_source);
        }

        /// <summary>
        /// Returns the task's value on success. When a handled exception is caught, the assignment
        /// never runs and default(T) is returned, for example 0 for int or null for a reference
        /// type.
        /// </summary>
        async public static Task<T> HandleMethodExceptions<T>(this Task<T> task,
            CatchDelegate task_before_catch = null,
            CatchDelegate task_after_catch = null,
            CancellationTokenSource token_source = null)
        {
            T result = default(T);

            await Catcher(
                task: async () =>
                {
                    result = await task;
                },
                task_before_catch: async () =>
                {
                    if (task_before_catch != null)
                    {
                        await task_before_catch();
                    }
                },
                task_after_catch: async () =>
                {
                    if (task_after_catch != null)
                    {
                        await task_after_catch();
                    }
                },
                token_source: token_source);

            return result;
        }

        /// <summary>
        /// Takes a factory, so the work starts inside Catcher's try block. A cancellation or fault
        /// thrown synchronously by the factory is therefore caught as well.
        /// </summary>
        async public static Task HandleMethodException(this Func<Task> task,
            Func<Task> task_before_catch = null,
            Func<Task> task_after_catch = null,
            CancellationTokenSource token_source = null)
        {
            await Catcher(
                task: async () =>
                {
                    await task();
                },
                task_before_catch: async () =>
                {
                    if (task_before_catch != null)
                    {
                        await task_before_catch();
                    }
                },
                task_after_catch: async () =>
                {
                    if (task_after_catch != null)
                    {
                        await task_after_catch();
                    }
                },
                token_source: token_source);
        }

        /// <summary>
        /// Factory form of the generic overload; here too, a handled exception yields default(T).
        /// </summary>
        async public static Task<T> HandleMethodExceptions<T>(this Func<Task<T>> task,
            Func<Task> task_before_catch = null,
            Func<Task> task_after_catch = null,
            CancellationTokenSource token_source = null)
        {
            T result = default(T);
            await Catcher(
                task: async () =>
                {
                    result = await task();
                },
                task_before_catch: async () =>
                {
                    if (task_before_catch != null)
                    {
                        await task_before_catch();
                    }
                },
                task_after_catch: async () =>
                {
                    if (task_after_catch != null)
                    {
                        await task_after_catch();
                    }
                },
                token_source: token_source);

            return result;
        }

        async private static Task Catcher(CatchDelegate task, CatchDelegate task_before_catch = null, CatchDelegate task_after_catch = null, CancellationTokenSource token_source = null)
        {
            // The token only goes to the dialog; the wrapped work never receives it.
            CancellationToken cancellation_token = CancellationToken.None;

            if (token_source != null)
            {
                cancellation_token = token_source.Token;
            }

            try
            {
                // Only the two exception types below are caught. Anything else propagates, as does
                // anything thrown by the callbacks or by the dialog inside a catch block.
                await task();
            }
            catch (OperationCanceledException) // Операция прервана системой
            {
                // TaskCanceledException derives from OperationCanceledException and lands here
                // too. A fixed message is shown rather than the exception text.
                if (task_before_catch != null)
                {
                    await task_before_catch();
                }

                await ShowMessageTroughDispatcher("Операция прервана системой", cancellation_token);

                if (task_after_catch != null)
                {
                    await task_after_catch();
                }
            }
            catch (FaultException exception)
            {
                // The generic FaultException<TDetail> types derive from FaultException and land
                // here too; the fault's own message text is shown.
                if (task_before_catch != null)
                {
                    await task_before_catch();
                }

                await ShowMessageTroughDispatcher(exception.Message, cancellation_token);

                if (task_after_catch != null)
                {
                    await task_after_catch();
                }
            }
        }

        async static private Task ShowMessageTroughDispatcher(string message, CancellationToken cancellation_token)
        {
            // Dispatcher.Invoke runs the lambda on the UI thread and returns the Task it produces.
            // The outer await therefore waits for the dialog call to complete, not just to start.
            await Application.Current.Dispatcher.Invoke(async () =>
            {
                await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog(message, cancellation_token, "Внимание", "Ок", true);
            });
        }
    }
}
