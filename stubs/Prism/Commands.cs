// Stands in for Prism (Prism.Core): DelegateCommand and CompositeCommand.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Prism.Commands
{
    public class DelegateCommand : ICommand
    {
        private readonly Action execute_method;

        public DelegateCommand(Action executeMethod)
        {
            execute_method = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => execute_method();
    }

    /// <summary>Runs every registered command; it can run only while all of them can.</summary>
    public class CompositeCommand : ICommand
    {
        private readonly List<ICommand> commands = new List<ICommand>();

        public event EventHandler CanExecuteChanged;

        public void RegisterCommand(ICommand command)
        {
            // Registering a command twice, or the composite itself, is not refused here; Prism
            // throws for both.
            lock (commands) commands.Add(command);
            command.CanExecuteChanged += OnRegisteredCommandCanExecuteChanged;
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        private void OnRegisteredCommandCanExecuteChanged(object sender, EventArgs e) => CanExecuteChanged?.Invoke(this, EventArgs.Empty);

        public bool CanExecute(object parameter)
        {
            ICommand[] registered;
            lock (commands) registered = commands.ToArray();
            return registered.Length > 0 && registered.All(c => c.CanExecute(parameter));
        }

        public void Execute(object parameter)
        {
            ICommand[] registered;
            lock (commands) registered = commands.ToArray();
            foreach (ICommand command in registered) command.Execute(parameter);
        }
    }
}
