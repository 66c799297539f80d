// Stands in for Microsoft.Xaml.Behaviors.Wpf (Microsoft.Xaml.Behaviors.dll): EventTrigger, which runs its
// actions whenever the named event of the element it hangs on is raised.
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media.Animation;

namespace Microsoft.Xaml.Behaviors
{
    [ContentProperty("Actions")]
    public sealed class EventTrigger : Animatable
    {
        private static readonly DependencyPropertyKey ActionsPropertyKey =
            DependencyProperty.RegisterReadOnly("Actions", typeof(FreezableCollection<InvokeCommandAction>), typeof(EventTrigger), new PropertyMetadata(null));

        public static readonly DependencyProperty ActionsProperty = ActionsPropertyKey.DependencyProperty;

        private static readonly MethodInfo OnEventMethod = typeof(EventTrigger).GetMethod(nameof(OnEvent), BindingFlags.Instance | BindingFlags.NonPublic);

        private string event_name;
        private object source;
        private EventInfo event_info;
        private Delegate handler;

        public EventTrigger()
        {
            // Held as a property value so the actions take this trigger (and through it the element) as
            // the place their bindings look for a DataContext.
            SetValue(ActionsPropertyKey, new FreezableCollection<InvokeCommandAction>());
        }

        /// <summary>The element's event that fires the actions; may be set before or after the trigger is attached.</summary>
        public string EventName
        {
            get => event_name;
            set
            {
                Unhook();
                event_name = value;
                Hook();
            }
        }

        public FreezableCollection<InvokeCommandAction> Actions => (FreezableCollection<InvokeCommandAction>)GetValue(ActionsProperty);

        internal void Attach(DependencyObject host)
        {
            source = host;
            Hook();
        }

        internal void Detach()
        {
            Unhook();
            source = null;
        }

        private void Hook()
        {
            if (source == null || event_name == null) return;
            event_info = source.GetType().GetEvent(event_name) ?? throw new ArgumentException($"{source.GetType().Name} has no event {event_name}");
            handler = Delegate.CreateDelegate(event_info.EventHandlerType, this, OnEventMethod);
            event_info.AddEventHandler(source, handler);
        }

        private void Unhook()
        {
            event_info?.RemoveEventHandler(source, handler);
            event_info = null;
            handler = null;
        }

        private void OnEvent(object sender, EventArgs e)
        {
            foreach (InvokeCommandAction action in Actions) action.Invoke(e);
        }

        protected override Freezable CreateInstanceCore() => new EventTrigger();

        // Never frozen: a template must not share one instance between the elements it builds.
        protected override bool FreezeCore(bool isChecking) => false;
    }
}
