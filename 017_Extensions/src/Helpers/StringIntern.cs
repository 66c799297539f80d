/*
 * Deduplicates strings through a concurrent cache keyed by hash code that holds weak references,
 * so cached strings can still be collected.
 */
namespace Extensions.Helpers
{
	using System.Collections.Concurrent;

	public static class StringIntern
	{
		private static readonly ConcurrentDictionary<int, System.WeakReference<string>> interned_strings = new ConcurrentDictionary<int, System.WeakReference<string>>();

		public static string Intern(string value)
		{
			if (value == null)
				return null;

			int hashcode = value.GetHashCode();
			if (interned_strings.TryGetValue(hashcode, out var weak_ref))
			{
				if (weak_ref.TryGetTarget(out var string_ref))
				{
					if (string_ref == value || string_ref.Equals(value))
					{
						return string_ref;
					}
				}
			}

			// A miss, a collected target or a hash collision overwrites the slot, so each hash
			// keeps only the latest string.
			interned_strings[hashcode] = new System.WeakReference<string>(value);

			return value;
		}

		public static void Clear()
		{
			interned_strings.Clear();
		}
	}
}
