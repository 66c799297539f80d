using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using ClientProjectControl.CommonItems;
using ClientProjectControl.Extensions;
using ClientProjectControl.Models.ModelParts;
using Extensions.CommonTypes.ProjectKit;
using Extensions.CommonTypes.ProjectType;
using Xunit;
using static Client.Tests.Analytics.AnalyticsData;
using UID = Extensions.CommonTypes.ProjectKit.CommonProjectKit.KitStatus.UID;

namespace Client.Tests.ProjectControl
{
    public class ProjectControlTests
    {
        private static readonly CommonProjectStage stage = new CommonProjectStage(1, 1, DateTime.Today, null, "Р");
        private static readonly CommonProjectStage other_stage = new CommonProjectStage(2, 2, DateTime.Today, null, "П");

        /// <summary>
        /// Kits fall into `stage` unless another one is given; `index` becomes the kit's KitIndex.
        /// </summary>
        private static ProjectControlKit Kit(int id, string code, ushort index, UID status = UID.InDesigning, CommonProjectStage kit_stage = null) =>
            new ProjectControlKit(null, kit_stage ?? stage, new CommonProjectKit(id, 1, (kit_stage ?? stage).Id.Value, 0, code, "Комплект " + code, null,
                DateTime.Today, null, null, null, index, null, null, new CommonProjectKit.KitStatus(status, status.ToString(), "")));

        [Fact]
        public void Filters_hide_working_kits_by_code_user_status_and_obsolete_flag()
        {
            var ar = Kit(1, "АР-1", 1);
            var kr = Kit(2, "КР-1", 2, UID.InternalConfirmation);
            var old = Kit(3, "АР-0", 3, UID.Obsolete);
            ar.AllResponsibleUsers.Add(new ProjectControlUser(User(1, "Иванов")));
            old.AllResponsibleUsers.Add(new ProjectControlUser(User(1, "Иванов")));
            // "ар" matches "АР-1" and "АР-0", so code matching ignores case.
            var filters = new FilterManager { CodeFilter = "ар" };

            foreach (var kit in new[] { ar, kr, old }) filters.FilterKit(kit);
            // An obsolete kit stays visible until the hide-obsolete filter is selected.
            Assert.Equal(new[] { true, false, true }, new[] { ar.IsVisible, kr.IsVisible, old.IsVisible });

            filters.AdditionalFilters.Single(f => f.Name == FilterManager.HideObsoleteFilter).IsSelected = true;
            filters.ResponsibleFilter = "иван";
            foreach (var kit in new[] { ar, old }) filters.FilterKit(kit);
            // The old kit matches the responsible filter but is hidden anyway, because every
            // active filter must pass.
            Assert.Equal(new[] { true, false }, new[] { ar.IsVisible, old.IsVisible });

            // A ticked status group lets only its statuses through; clearing shows every kit again.
            filters.ClearFilters();
            filters.StatusFilters.Single(f => f.Name == "На согласовании").IsSelected = true;
            foreach (var kit in new[] { ar, kr }) filters.FilterKit(kit);
            Assert.Equal(new[] { false, true }, new[] { ar.IsVisible, kr.IsVisible });
        }

        [Fact]
        public async Task Sorting_numbers_working_kits_of_each_stage_in_natural_code_order_and_returns_the_moved_ones()
        {
            var a10 = Kit(1, "А-10", 1);
            var a2 = Kit(2, "А-2", 2);
            var a1 = Kit(3, "А-1", 3);
            var obsolete = Kit(4, "А-0", 4, UID.Obsolete);
            var sorted = Kit(5, "Б-1", 1, kit_stage: other_stage);
            var filters = new FilterManager();

            // Natural order puts А-1, А-2, А-10 at indexes 1, 2, 3. The obsolete kit keeps index
            // 4, and the other stage is already in order.
            var moved = await filters.SortKits(new List<ProjectControlKit> { a10, a2, a1, obsolete, sorted }, new List<CommonProjectStage> { stage, other_stage });

            Assert.Equal(new[] { 3, 2, 1, 4 }, new[] { a10.KitIndex, a2.KitIndex, a1.KitIndex, obsolete.KitIndex });
            // Only kits whose index changed are returned, one list per stage: А-1 (3→1) and А-10
            // (1→3). А-2 keeps index 2.
            Assert.Equal(new[] { new[] { 3, 1 } }, moved.Select(list => list.Select(kit => kit.Kit.Id).ToArray()));
            // Once every kit already stands in its place, sorting reports nothing to move.
            Assert.Null(await filters.SortKits(new List<ProjectControlKit> { sorted }, new List<CommonProjectStage> { other_stage }));
        }

        [Fact]
        public void Rights_follow_the_selected_working_kits_only()
        {
            var stopped = Kit(1, "АР-1", 1, UID.Suspended);
            var working = Kit(2, "АР-2", 2);
            (stopped.IsSelected, stopped.CanBeResumed, stopped.CanEditExecutor, working.CanBeStopped) = (true, true, true, true);
            var kits = new ObservableCollection<ProjectControlKit> { stopped, working };
            var rights = new ProjectControlRights { CanUserEditKits = true };

            // Only the suspended kit is selected, so the unselected working kit's CanBeStopped
            // does not count.
            rights.CheckSomeRights(kits);
            Assert.True(rights.CanChangeExecutors && rights.CanChangePlannedDate && rights.CanKitsBeResumed(kits));
            Assert.False(rights.CanKitsBeStopped(kits));

            // One selected kit that cannot do it blocks the action for the whole selection.
            working.IsSelected = true;
            rights.CheckSomeRights(kits);
            Assert.False(rights.CanChangeExecutors || rights.CanKitsBeResumed(kits));
        }
    }
}
