// Stands in for Microsoft.Xaml.Behaviors.Wpf (Microsoft.Xaml.Behaviors.dll): InvokeCommandAction, which runs
// a command when its trigger fires.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace Microsoft.Xaml.Behaviors
{
    public sealed class InvokeCommandAction : Animatable
    {
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register(nameof(Command), typeof(ICommand), typeof(InvokeCommandAction));

        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.Register(nameof(CommandParameter), typeof(object), typeof(InvokeCommandAction));

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        /// <summary>When set and no CommandParameter is given, the command gets the event's args converted by it.</summary>
        public IValueConverter EventArgsConverter { get; set; }

        internal void Invoke(EventArgs e)
        {
            ICommand command = Command;
            if (command == null) return;
            object parameter = ReadLocalValue(CommandParameterProperty) == DependencyProperty.UnsetValue && EventArgsConverter != null
                ? EventArgsConverter.Convert(e, typeof(object), null, CultureInfo.CurrentCulture)
                : CommandParameter;
            if (command.CanExecute(parameter)) command.Execute(parameter);
        }

        protected override Freezable CreateInstanceCore() => new InvokeCommandAction();

        // Never frozen: a template must not share one instance between the elements it builds.
        protected override bool FreezeCore(bool isChecking) => false;
    }
}
