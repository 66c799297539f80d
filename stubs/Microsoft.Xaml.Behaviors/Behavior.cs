// Stands in for Microsoft.Xaml.Behaviors.Wpf (Microsoft.Xaml.Behaviors.dll): Behavior<T>, the base of the
// project's behaviors, and the XAML namespace http://schemas.microsoft.com/xaml/behaviors.
using System.Windows;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/xaml/behaviors", "Microsoft.Xaml.Behaviors")]

namespace Microsoft.Xaml.Behaviors
{
    /// <summary>A piece of behavior hung on one element of type T; the subclass hooks the element in OnAttached.</summary>
    public abstract class Behavior<T> : DependencyObject where T : DependencyObject
    {
        protected T AssociatedObject { get; private set; }

        public void Attach(DependencyObject dependencyObject)
        {
            AssociatedObject = (T)dependencyObject;
            OnAttached();
        }

        public void Detach()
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
