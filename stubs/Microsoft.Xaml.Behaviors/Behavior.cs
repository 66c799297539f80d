// Stands in for Microsoft.Xaml.Behaviors.Wpf (Microsoft.Xaml.Behaviors.dll): Behavior<T>, the base of the
// project's behaviors, and the XAML namespace http://schemas.microsoft.com/xaml/behaviors.
using System;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media.Animation;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/xaml/behaviors", "Microsoft.Xaml.Behaviors")]

namespace Microsoft.Xaml.Behaviors
{
    /// <summary>
    /// What Interaction.Behaviors holds. A Freezable, so bindings on a behavior find the host's DataContext
    /// through the collection it sits in.
    /// </summary>
    public abstract class Behavior : Animatable
    {
        public abstract void Attach(DependencyObject dependencyObject);

        public abstract void Detach();

        protected override Freezable CreateInstanceCore() => (Freezable)Activator.CreateInstance(GetType());

        // Never frozen: a template must not share one instance between the elements it builds.
        protected override bool FreezeCore(bool isChecking) => false;
    }

    /// <summary>A piece of behavior hung on one element of type T; the subclass hooks the element in OnAttached.</summary>
    public abstract class Behavior<T> : Behavior where T : DependencyObject
    {
        protected T AssociatedObject { get; private set; }

        public override void Attach(DependencyObject dependencyObject)
        {
            AssociatedObject = (T)dependencyObject;
            OnAttached();
        }

        public override void Detach()
        {
            OnDetaching();
            AssociatedObject = null;
        }

        /// <summary>Hook for subclasses, called once AssociatedObject is set.</summary>
        protected virtual void OnAttached() { }

        /// <summary>Hook for subclasses, called while AssociatedObject is still set.</summary>
        protected virtual void OnDetaching() { }
    }
}
