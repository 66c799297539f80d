using ClientExtensions.Contracts.Logic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Client.Tests.ClientLogic;
using ClientGipTable.ViewModels;
using ClientUserControls.Models.ProjectManager;
using ClientUserControls.ViewModels.CommonItem;
using Extensions.CommonTypes.ProjectMilestone;
using Extensions.LocalSettingsModels;
using Xunit;
using static Extensions.AbstractClasses.BaseProjectMilestoneAction;

namespace Client.Tests.GipTable
{
    public class GipTableTests
    {
        private static readonly CommonAvailableProjectMilestoneAction Available =
            new CommonAvailableProjectMilestoneAction(3, "Отчёт", "Файл", EResultType.UploadDocument, 1, false);

        /// <summary>
        /// A client result makes the action count as proof loaded; passing null leaves both result
        /// fields empty, and IsProofLoaded is false.
        /// </summary>
        private static CommonProjectMilestoneAction Action(int id, string name, EResultType? client_result) =>
            new CommonProjectMilestoneAction(id, name, "Файл", EResultType.UploadDocument, 1, false, 5, 2, Available, client_result.HasValue ? 40 : (int?)null, client_result, "");

        private static GipTableGroup CreatedGroup(ProjectGipTableModel model)
        {
            var available = new CommonAvailableProjectMilestone(1, "Стадия П", "");
            var group = new GipTableGroup(available, model, new CommonProjectMilestone(2, "Стадия П", "", 5, available));
            group.AvailableActionsCollection.Add(new GipTableAvailableMilestoneAction(group, Available));
            return group;
        }

        [Fact]
        public void Rows_keep_the_rules_of_the_table_cells_and_a_group_gets_whole_percents_once_created()
        {
            var group = CreatedGroup(null);
            // A row built without an action is a dummy: it stays hidden even when IsVisible is set
            // to true.
            var dummy = new GipTableMilestone(group) { IsVisible = true };
            var done = new GipTableMilestone(group, Action(7, "Сдать отчёт", EResultType.UploadDocument));

            Assert.False(dummy.IsVisible);
            Assert.Equal(10002, dummy.Position);
            Assert.True(done.CreatedAction.IsProofLoaded);
            Assert.False(new GipTableMilestone(group, Action(8, "Проверка", null)).CreatedAction.IsProofLoaded);
            Assert.Same(group.AvailableActionsCollection[0], done.AvailableAction);

            // 100 / 3.0 * 2 is 66.67, and Progress reads 66, so the fraction is cut off rather
            // than rounded up to 67.
            group.SetProgress(100 / 3.0 * 2);
            Assert.Equal(66, group.Progress);
            var not_created = new GipTableGroup(new CommonAvailableProjectMilestone(4, "Стадия Р", ""), null);
            not_created.SetProgress(50);
            Assert.Equal(0, not_created.Progress);
        }

        /// <summary>
        /// The table model reaches the WPF client logic when it is built, so the test gives it
        /// only what the filter uses: the table settings and a settings store.
        /// </summary>
        private static ProjectGipTableModel Model(ILocalSettingsLogic settings)
        {
            // GetUninitializedObject skips every constructor, so only the two fields set below
            // hold values. The names must match the private fields exactly, or GetField returns
            // null and SetValue throws.
            var model = (ProjectGipTableModel)FormatterServices.GetUninitializedObject(typeof(ProjectGipTableModel));
            typeof(ProjectGipTableModel).GetField("local_settings", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(model, settings);
            typeof(ProjectGipTableModel).GetField("gip_table_settings", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(model, new GipTableSettings());
            return model;
        }

        [Fact]
        public void Filter_hides_actions_whose_name_lacks_it_keeps_dummy_rows_and_stores_the_filter_once()
        {
            var settings = SettingsStore.ForNewUser();
            int saves = 0;
            // Counting SettingsChanged shows how many times the filter was written to the store.
            settings.SettingsChanged += (_, _) => saves++;
            var view_model = new GipTableViewModel { Model = Model(settings) };
            var group = CreatedGroup(view_model.Model);
            // The upper-case name against the lower-case filter checks that the match ignores
            // case.
            view_model.MilestonesCollection.Add(new GipTableMilestone(group, Action(7, "Сдать ОТЧЁТ", null)));
            view_model.MilestonesCollection.Add(new GipTableMilestone(group, Action(8, "Проверка", null)));
            view_model.MilestonesCollection.Add(new GipTableMilestone(group));

            view_model.FilterString = "отчёт";
            // Setting the same value a second time must not save again, so saves stays at 1.
            view_model.FilterString = "отчёт";

            Assert.True(view_model.IsFiltering);
            // The dummy row stays hidden while filtering, like any row that does not match.
            Assert.Equal(new[] { true, false, false }, view_model.MilestonesCollection.Select(m => m.IsVisible));
            Assert.Equal("отчёт", settings.GetState<GipTableSettings>(typeof(GipTableSettings)).Filter);
            Assert.Equal(1, saves);

            view_model.FilterString = "";
            Assert.False(view_model.IsFiltering);
            // An empty filter shows every action row again, but the dummy row is still hidden.
            Assert.Equal(new[] { true, true, false }, view_model.MilestonesCollection.Select(m => m.IsVisible));
        }
    }
}
