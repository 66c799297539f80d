using System;
using System.Collections.Generic;
using System.Linq;
using ClientUserControls.Models.SettingsManager;
using ClientUserControls.ViewModels.FileManager;
using ClientUserControls.ViewModels.SettingsManager;
using Xunit;

namespace Client.Tests.ClientUserControls
{
    public class FilesRulesTests
    {
        [Fact]
        public void A_column_sorts_ascending_then_reverses_and_another_column_starts_ascending()
        {
            var sort = new FileItemSort();
            var calls = new List<string>();
            // Each call records which of the two sort actions the sorter picked. Exactly one
            // should run per Sort call.
            Func<object> Record(string call) => () => { calls.Add(call); return null; };

            sort.Sort(SortingType.Name, Record("name up"), Record("name down"));
            sort.Sort(SortingType.Name, Record("name up"), Record("name down"));
            sort.Sort(SortingType.Name, Record("name up"), Record("name down"));
            sort.Sort(SortingType.Size, Record("size up"), Record("size down"));
            // Coming back to Name after Size starts ascending again, not from where Name left off.
            sort.Sort(SortingType.Name, Record("name up"), Record("name down"));

            Assert.Equal(new[] { "name up", "name down", "name up", "size up", "name up" }, calls);
        }

        [Fact]
        public void Check_boxes_of_one_setting_add_and_remove_only_their_own_value()
        {
            var collection = new SettingsCollectionModel();
            var first = new CheckSettingViewModel(collection, 5, value: "a");
            var second = new CheckSettingViewModel(collection, 5, value: "b");

            first.Value = true;
            second.Value = true;
            first.Value = false;
            // Setting an already checked box again must not add a second "b". Clearing the first
            // box removed only "a".
            second.Value = true;

            Assert.Equal(new object[] { "b" }, collection.Settings.Select(s => s.Value));
            Assert.False((bool)first.Value);
            Assert.True((bool)second.Value);
        }

        [Fact]
        public void A_text_setting_keeps_one_value_and_blank_text_removes_it()
        {
            var collection = new SettingsCollectionModel();
            var text = new TextSettingViewModel(collection, 7);

            text.Value = "first";
            text.Value = "second";
            Assert.Equal(new object[] { "second" }, collection.Settings.Select(s => s.Value));

            // Whitespace-only text counts as blank. It removes the entry and resets the value to
            // null.
            text.Value = "   ";
            Assert.Empty(collection.Settings);
            Assert.Null(text.Value);
        }
    }
}
