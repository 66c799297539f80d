using System.Collections.Generic;
using System.Linq;
using ClientExtensions.Helpers;
using ClientExtensions.Helpers.Collections;
using Xunit;

namespace Client.Tests.ClientExtensions
{
    public class FilterTests
    {
        [Fact]
        public void Filters_compare_by_name_and_stale_entries_are_found()
        {
            var shown = new[] { new Filter { Name = "А", IsSelected = true }, new Filter { Name = "Б" } };
            var rebuilt = new[] { new Filter { Name = "Б", IsSelected = true } };
            // The comparer matches by Name only. "Б" counts as present even though its IsSelected
            // differs, so only "А" is stale.
            var stale = shown.Except(rebuilt, new FilterQualityComparer()).ToList();
            Assert.Equal(new[] { "А" }, stale.Select(f => f.Name));
        }

        [Fact]
        public void Remove_missing_values_keeps_only_listed_keys()
        {
            var drafts = new Dictionary<int, string> { [1] = "a", [2] = "b", [3] = "c" };
            // Key 2 is removed because it is not listed. Listed key 9 has no entry and is ignored.
            CollectionsHelper.RemoveMissingValues(new[] { 3, 1, 9 }, drafts);
            Assert.Equal(new[] { 1, 3 }, drafts.Keys.OrderBy(k => k));
        }

        public class Holder
        {
            public List<Holder> Items { get; set; }

            public string Name { get; set; }
        }

        [Fact]
        public void Public_properties_skip_a_null_list_element()
        {
            var holder = new Holder { Items = new List<Holder> { null, new Holder { Name = "a" } } };

            var pairs = ReflectionHelper.GetPublicProperties(holder);

            // Items and Name of the holder, and of its one non-null element.
            Assert.Equal(4, pairs.Count);
        }

        [Fact]
        public void Upper_case_drive_letter_path_becomes_a_taldanex_url()
        {
            // The drive prefix is replaced by the scheme and host, and backslashes become forward
            // slashes.
            Assert.Equal("taldanex://path/dir/a.txt", @"Z:\dir\a.txt".ToUrlTaldanexPath('Z'));
        }
    }
}
