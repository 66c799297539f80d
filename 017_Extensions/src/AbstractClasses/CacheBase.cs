/*
 * Wraps a named MemoryCache whose entries have a sliding expiration, one day unless another period
 * is given. Every key is turned into its string form, so keys of different types with the same
 * text share an entry. GetValue fills a missing entry by calling the supplied factory inside
 * AtomicAgent's per-key section, rechecking the cache there first. Null results are never stored.
 */
using System;
using System.Runtime.Caching;
using System.Threading.Tasks;
using Extensions.Classes;

namespace Extensions.AbstractClasses
{
    public abstract class CacheBase
    {
        private readonly MemoryCache cache;
        private readonly TimeSpan expiration;

        protected CacheBase(string name)
        {
            cache = new MemoryCache(name);
            expiration = TimeSpan.FromDays(1);
        }

        protected CacheBase(string name, TimeSpan expiration)
        {
            cache = new MemoryCache(name);
            this.expiration = expiration;
        }

        public Task<T> GetValueAsync<T, TK>(TK key_k) where T : class
        {
            object cached_value = cache[$"{key_k}"];
            if (cached_value is T object_from_cache)
            {
                // The value is already known, so Task.Run only wraps it. A missing key, or a value
                // of another type, gives null.
                return Task.Run(() => object_from_cache);
            }

            return Task.Run(() => (T) null);
        }

        public T GetValue<T, TK>(TK key_k, Func<T> func) where T : class
        {
            // Unlocked fast path; the same check is repeated inside the atomic section before the
            // factory runs.
            if (cache[$"{key_k}"] is T object_from_cache)
                return object_from_cache;

            T result_func = null;
            AtomicAgent.ExecuteGlobalAtomicSync(() =>
            {
                if (cache[$"{key_k}"] is T cached_object)
                {
                    result_func = cached_object;
                    return;
                }

                result_func = func();

                if (result_func != null)
                    SetValue(result_func, key_k);
            }, AtomicAgent.AtomicScope.ById, $"{key_k}");

            return result_func;
        }

        public void SetValue<T, TK>(T value, TK key_k) where T : class
        {
            if (value != null)
            {
                // An entry that is read or written within the period stays cached. A null value is
                // ignored, so any older entry under that key is left in place.
                CacheItemPolicy policy = new CacheItemPolicy {SlidingExpiration = expiration};
                cache.Set($"{key_k}", value, policy);
            }
        }

        public void RemoveValue<TK>(TK key_k)
        {
            cache.Remove($"{key_k}");
        }

        public void Clear()
        {
            // Trim takes a percentage, so 100 asks MemoryCache to evict all entries.
            cache.Trim(100);
        }
    }
}
