/*
 * Plain data holder: an id, a width, two int-keyed maps and a set of int keys without duplicates.
 */
namespace Extensions.LocalSettingsModels
{
	using System;
	using System.Collections.Generic;

	public sealed class PrivateSettingsV2
	{
		public int Id { get; set; }
		public double PrivatesListWidth { get; set; }
		public IDictionary<int, string> MessageDrafts { get; set; }
		public IDictionary<int, DateTime> SavedPins { get; set; }
		public HashSet<int> OpenedPrivates { get; set; }
	}
}
