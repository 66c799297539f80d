using System;
using System.Collections.Generic;

namespace ClientExtensions.Helpers
{
	/// <summary>
	/// Treats two filter entries as the same when their names are equal (ordinal), whatever their
	/// selection, so a rebuilt list can be compared with the shown one.
	/// </summary>
	public class FilterQualityComparer : IEqualityComparer<Filter>
	{
		public bool Equals(Filter x, Filter y)
		{
			if (ReferenceEquals(x, y)) return true;
			if (x == null || y == null) return false;
			return string.Equals(x.Name, y.Name, StringComparison.Ordinal);
		}

		public int GetHashCode(Filter obj) => obj?.Name?.GetHashCode() ?? 0;
	}
}
