/*
 * Keeps data items in a dictionary keyed by int id, guarded by an async reader-writer lock.
 * Lookups and listing take the shared mode, while add, remove and clear take the exclusive mode.
 * Derived classes hook into add and remove through DoAddItemAsync and DoRemoveItemAsync, which run
 * after the lock is released. A hook can therefore call back into the storage without waiting on a
 * lock its own call still holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Extensions.Classes;

namespace Extensions.AbstractClasses
{
    public abstract class BaseStorage<TDataItem> where TDataItem : class
    {
        protected readonly Dictionary<int, StorageItem> item_list;
        protected readonly AsyncOneManyLock async_lock;

        protected BaseStorage()
        {
            item_list = new Dictionary<int, StorageItem>();
            async_lock = new AsyncOneManyLock();
        }

        public virtual async Task AddAsync(int id, TDataItem item)
        {
            StorageItem storage_item = new StorageItem(item);
            await async_lock.WaitAsync(OneManyMode.Exclusive).ConfigureAwait(false);
            try
            {
                // Dictionary.Add throws ArgumentException for an id that is already present;
                // finally releases the lock, and DoAddItemAsync is not called.
                item_list.Add(id, storage_item);
            }
            finally
            {
                async_lock.Release();
            }

            await DoAddItemAsync(storage_item).ConfigureAwait(false);
        }

        public async Task<TDataItem> GetItemByIdAsync(int id)
        {
            await async_lock.WaitAsync(OneManyMode.Shared).ConfigureAwait(false);
            try
            {
                // A missing id leaves item null, so the result is null rather than an exception.
                item_list.TryGetValue(id, out StorageItem item);
                return item?.DataItem;
            }
            finally
            {
                async_lock.Release();
            }
        }

        public async Task ClearAsync()
        {
            await async_lock.WaitAsync(OneManyMode.Exclusive).ConfigureAwait(false);
            try
            {
                // Clear does not call DoRemoveItemAsync for the items it drops.
                item_list.Clear();
            }
            finally
            {
                async_lock.Release();
            }
        }

        public async Task<TDataItem[]> GetAllAsync()
        {
            await async_lock.WaitAsync(OneManyMode.Shared).ConfigureAwait(false);
            try
            {
                IEnumerable<TDataItem> find_items = item_list.Select(item => item.Value.DataItem);
                // ToArray copies the items under the shared lock, so the caller gets a snapshot
                // that later adds or removes do not change.
                TDataItem[] arr = find_items.ToArray();
                return arr;
            }
            finally
            {
                async_lock.Release();
            }
        }

        public async Task RemoveAsync(int id)
        {
            StorageItem item = null;
            await async_lock.WaitAsync(OneManyMode.Exclusive).ConfigureAwait(false);
            try
            {
                // Only an id that was present leads to DoRemoveItemAsync; removing an unknown id
                // does nothing.
                if (item_list.TryGetValue(id, out item))
                    item_list.Remove(id);
            }
            finally
            {
                async_lock.Release();
            }

            if (item != null)
                await DoRemoveItemAsync(item).ConfigureAwait(false);
        }

        protected virtual Task DoRemoveItemAsync(StorageItem item)
        {
            return Task.CompletedTask;
        }

        protected virtual Task DoAddItemAsync(StorageItem item)
        {
            return Task.CompletedTask;
        }

        public class StorageItem
        {
            private readonly TDataItem data_item;

            public StorageItem(TDataItem data_item)
            {
                this.data_item = data_item;
            }

            public TDataItem DataItem => data_item;
        }
    }
}
