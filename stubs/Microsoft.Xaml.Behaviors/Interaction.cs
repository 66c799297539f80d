// Stands in for Microsoft.Xaml.Behaviors.Wpf (Microsoft.Xaml.Behaviors.dll): Interaction.Behaviors and
// Interaction.Triggers, the attached collections through which XAML hangs behaviors and triggers on an element.
using System.Collections.Specialized;
using System.Windows;

namespace Microsoft.Xaml.Behaviors
{
    public static class Interaction
    {
        // Registered under another name than the accessors, so XAML adds to the collection GetBehaviors
        // returns instead of setting the property.
        private static readonly DependencyProperty BehaviorsProperty =
            DependencyProperty.RegisterAttached("ShadowBehaviors", typeof(BehaviorCollection), typeof(Interaction));

        private static readonly DependencyProperty TriggersProperty =
            DependencyProperty.RegisterAttached("ShadowTriggers", typeof(TriggerCollection), typeof(Interaction));

        public static BehaviorCollection GetBehaviors(DependencyObject obj)
        {
            if (obj.GetValue(BehaviorsProperty) is not BehaviorCollection behaviors)
            {
                behaviors = new BehaviorCollection(obj);
                obj.SetValue(BehaviorsProperty, behaviors);
            }
            return behaviors;
        }

        public static TriggerCollection GetTriggers(DependencyObject obj)
        {
            if (obj.GetValue(TriggersProperty) is not TriggerCollection triggers)
            {
                triggers = new TriggerCollection(obj);
                obj.SetValue(TriggersProperty, triggers);
            }
            return triggers;
        }
    }

    /// <summary>The behaviors of one element; each is attached to the element as it is added.</summary>
    public sealed class BehaviorCollection : FreezableCollection<Behavior>
    {
        internal BehaviorCollection(DependencyObject host)
        {
            ((INotifyCollectionChanged)this).CollectionChanged += (sender, e) =>
            {
                if (e.OldItems != null) foreach (Behavior behavior in e.OldItems) behavior.Detach();
                if (e.NewItems != null) foreach (Behavior behavior in e.NewItems) behavior.Attach(host);
            };
        }

        protected override Freezable CreateInstanceCore() => new BehaviorCollection(null);
    }

    /// <summary>The triggers of one element; each is attached to the element as it is added.</summary>
    public sealed class TriggerCollection : FreezableCollection<EventTrigger>
    {
        internal TriggerCollection(DependencyObject host)
        {
            ((INotifyCollectionChanged)this).CollectionChanged += (sender, e) =>
            {
                if (e.OldItems != null) foreach (EventTrigger trigger in e.OldItems) trigger.Detach();
                if (e.NewItems != null) foreach (EventTrigger trigger in e.NewItems) trigger.Attach(host);
            };
        }

        protected override Freezable CreateInstanceCore() => new TriggerCollection(null);
    }
}
