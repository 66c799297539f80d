// Stands in for Prism (Prism.Core, Prism.Wpf): the key/value parameters that navigation and dialogs pass.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Prism.Common
{
    /// <summary>
    /// An ordered list of entries; a key may be added more than once and lookups take the first
    /// entry. Values are converted to the asked type where they are not of it already.
    /// </summary>
    public abstract class ParametersBase : IEnumerable<KeyValuePair<string, object>>
    {
        private readonly List<KeyValuePair<string, object>> entries = new List<KeyValuePair<string, object>>();

        public object this[string key] => entries.FirstOrDefault(e => e.Key == key).Value;

        public IEnumerable<string> Keys => entries.Select(e => e.Key);

        public void Add(string key, object value) => entries.Add(new KeyValuePair<string, object>(key, value));

        public bool ContainsKey(string key) => entries.Any(e => e.Key == key);

        /// <summary>The first value under the key as T; default(T) when the key is missing.</summary>
        public T GetValue<T>(string key)
        {
            foreach (var entry in entries)
                if (entry.Key == key) return Convert<T>(entry.Value);
            return default;
        }

        public bool TryGetValue<T>(string key, out T value)
        {
            foreach (var entry in entries)
            {
                if (entry.Key != key) continue;
                value = Convert<T>(entry.Value);
                return true;
            }
            value = default;
            return false;
        }

        private static T Convert<T>(object value)
        {
            if (value == null) return default;
            if (value is T typed) return typed;
            Type type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (type.IsEnum) return (T)Enum.Parse(type, value.ToString());
            return (T)System.Convert.ChangeType(value, type);
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => entries.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
