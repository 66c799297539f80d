/*
 * Serializable map from string keys to objects, with chained adds and typed reads.
 */
using System;
using System.Collections.Generic;

namespace Extensions.CommonTypes.GeneralType
{
    [Serializable]
    public sealed class CommonSerializedContainer
    {
        /// <summary>
        ///     Хранит в себе ключ, объект
        /// </summary>
        private readonly Dictionary<string, object> container;

        public CommonSerializedContainer()
        {
            container = new Dictionary<string, object>();
        }

        /// <summary>
        /// Stores the given dictionary itself, not a copy.
        /// </summary>
        public CommonSerializedContainer(Dictionary<string, object> container)
        {
            this.container = container;
        }

        /// <summary>
        /// Returns this so calls can be chained; a duplicate or null key throws from
        /// Dictionary.Add.
        /// </summary>
        public CommonSerializedContainer Add(string name, object _object)
        {
            container.Add(name, _object);

            return this;
        }

        /// <summary>
        /// Throws KeyNotFoundException for a missing key and InvalidCastException when the stored
        /// value is not a T.
        /// </summary>
        public T Get<T>(string name)
        {
            return (T) container[name];
        }
    }
}
