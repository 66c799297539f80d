using ClientExtensions.Contracts.Settings;
using Prism.Ioc;
using System;
using System.Collections.Concurrent;

namespace ClientExtensions
{
    /// <summary>
    /// Container of the parts shared by the whole client: each type is built once and the same
    /// instance is given to every caller. IRedirectionPropertyManager&lt;T&gt; is served here; any
    /// other type comes from the application's container.
    /// </summary>
    public sealed class CompositionContainerContainer : IContainerProvider
    {
        private readonly ConcurrentDictionary<Type, object> parts = new ConcurrentDictionary<Type, object>();

        public static CompositionContainerContainer Instance { get; } = new CompositionContainerContainer();

        private CompositionContainerContainer()
        {
        }

        public object Resolve(Type type) => parts.GetOrAdd(type, Create);

        public object Resolve(Type type, string name) => ContainerLocator.Current.Resolve(type, name);

        private static object Create(Type type)
        {
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IRedirectionPropertyManager<>))
                return Activator.CreateInstance(typeof(RedirectionPropertyManager<>).MakeGenericType(type.GetGenericArguments()));

            return ContainerLocator.Current.Resolve(type);
        }
    }
}
