// Stands in for Prism (Prism.Wpf): CommandBehaviorBase, which runs a command for events of a control.
using System.Windows;
using System.Windows.Input;

namespace Prism.Interactivity
{
    public class CommandBehaviorBase<T> where T : UIElement
    {
        public CommandBehaviorBase(T targetObject)
        {
            TargetObject = targetObject;
        }

        protected T TargetObject { get; }

        public ICommand Command { get; set; }

        /// <summary>Runs Command with the parameter when it can run.</summary>
        protected virtual void ExecuteCommand(object parameter)
        {
            ICommand command = Command;
            if (command != null && command.CanExecute(parameter)) command.Execute(parameter);
        }
    }
}
