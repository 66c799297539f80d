using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ClientExtensions.Helpers.Collections
{
	public static class CollectionsHelper
	{
		/// <summary>
		/// Removes the entries whose keys are not among the given ones.
		/// </summary>
		public static void RemoveMissingValues<TKey, TValue>(IEnumerable<TKey> keys_to_keep, IDictionary<TKey, TValue> dictionary)
		{
			if (keys_to_keep == null) throw new ArgumentNullException(nameof(keys_to_keep));
			if (dictionary == null) throw new ArgumentNullException(nameof(dictionary));
			var keep = new HashSet<TKey>(keys_to_keep);
			foreach (var key in dictionary.Keys.Where(key => !keep.Contains(key)).ToList())
				dictionary.Remove(key);
		}

		/// <summary>
		/// Adds the items one after another, in their order.
		/// </summary>
		public static void AddRange<T>(this ObservableCollection<T> collection, IEnumerable<T> items)
		{
			if (collection == null) throw new ArgumentNullException(nameof(collection));
			if (items == null) return;
			foreach (var item in items.ToList())
				collection.Add(item);
		}

		/// <summary>
		/// Inserts the item before the first one that the comparer puts after it, so a sorted
		/// collection stays sorted and equal items keep their order of arrival.
		/// </summary>
		public static void AddSorted<T>(this ObservableCollection<T> collection, T item, IComparer<T> comparer)
		{
			if (collection == null) throw new ArgumentNullException(nameof(collection));
			if (comparer == null) throw new ArgumentNullException(nameof(comparer));
			int index = 0;
			while (index < collection.Count && comparer.Compare(collection[index], item) <= 0)
				index++;
			collection.Insert(index, item);
		}
	}
}
