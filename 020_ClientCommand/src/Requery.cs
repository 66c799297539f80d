using System;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace ClientCommand
{
    /// <summary>
    /// Re-query of can-execute through WPF's CommandManager: the views re-read CanExecute on user
    /// input, and the async commands ask for a re-query when an execution starts and ends.
    /// </summary>
    internal static class Requery
    {
        // Set once a view listens; before that no can-execute is shown, so there is nothing to re-query.
        private static volatile bool listened;

        internal static void Subscribe(EventHandler handler)
        {
            listened = true;
            CommandManager.RequerySuggested += handler;
        }

        internal static void Unsubscribe(EventHandler handler) => CommandManager.RequerySuggested -= handler;

        internal static void Raise()
        {
            if (listened) Invalidate();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void Invalidate() => CommandManager.InvalidateRequerySuggested();
    }
}
