using ClientExtensions.Contracts.Settings;
using System.Collections.Concurrent;

namespace ClientExtensions
{
    /// <summary>
    /// Keeps one RedirectionProperty per name: the first request creates it, later ones get the same.
    /// </summary>
    public sealed class RedirectionPropertyManager<T> : IRedirectionPropertyManager<T>
    {
        private readonly ConcurrentDictionary<string, RedirectionProperty<T>> properties = new ConcurrentDictionary<string, RedirectionProperty<T>>();

        public RedirectionProperty<T> GetProperty(string name) =>
            properties.GetOrAdd(name, n => new RedirectionProperty<T>(n));
    }
}
