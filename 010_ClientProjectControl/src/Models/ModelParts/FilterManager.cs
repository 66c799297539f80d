using ClientExtensions.Helpers;
using ClientProjectControl.CommonItems;
using Prism.Mvvm;
using Extensions.Classes;
using Extensions.CommonTypes.ProjectType;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using UID = Extensions.CommonTypes.ProjectKit.CommonProjectKit.KitStatus.UID;

namespace ClientProjectControl.Models.ModelParts
{
    /// <summary>
    /// Filters of the project control table. A working kit stays visible only when it passes every
    /// set filter: the code and name texts, the texts on the responsible, executor and matching
    /// users, the ticked statuses (none ticked lets every status through) and each ticked
    /// additional filter. Drafts and the "add new" rows are never filtered.
    /// </summary>
    public class FilterManager : BindableBase
    {
        public const string HideObsoleteFilter = "Не показывать Аннулирован";
        public const string DelayedFilter = "Просроченные";
        public const string MyKitsFilter = "Мои комплекты";

        private string code_filter, name_filter, responsible_filter, executor_filter, matching_filter;

        public string CodeFilter { get => code_filter; set => SetProperty(ref code_filter, value); }
        public string NameFilter { get => name_filter; set => SetProperty(ref name_filter, value); }
        public string ResponsibleFilter { get => responsible_filter; set => SetProperty(ref responsible_filter, value); }
        public string ExecutorFilter { get => executor_filter; set => SetProperty(ref executor_filter, value); }
        public string MatchingFilter { get => matching_filter; set => SetProperty(ref matching_filter, value); }

        /// <summary>Status groups; AdditionalData holds the kit statuses of the group.</summary>
        public ObservableCollection<Filter> StatusFilters { get; } = new ObservableCollection<Filter>
        {
            new Filter { Name = "В разработке", AdditionalData = new[] { UID.None, UID.InDesigning, UID.ReDesigning } },
            new Filter { Name = "На согласовании", AdditionalData = new[] { UID.InternalConfirmation, UID.ExternalConfirmation } },
            new Filter { Name = "Согласован", AdditionalData = new[] { UID.OnDigitalSignature, UID.OnRegArchive, UID.Archived, UID.IssuedToCustomer } },
            new Filter { Name = "Приостановлен", AdditionalData = new[] { UID.Suspended } },
            new Filter { Name = "Аннулирован", AdditionalData = new[] { UID.Obsolete } },
        };

        public ObservableCollection<Filter> AdditionalFilters { get; } = new ObservableCollection<Filter>
        {
            new Filter { Name = HideObsoleteFilter },
            new Filter { Name = DelayedFilter },
            new Filter { Name = MyKitsFilter },
        };

        public void FilterKit(ProjectControlKit kit)
        {
            // Empty rows keep their visibility as it is.
            if (kit.IsEmpty)
            {
                return;
            }

            // No ticked status means no status condition at all.
            List<Filter> statuses = StatusFilters.Where(filter => filter.IsSelected).ToList();
            bool is_visible = Contains(kit.KitCode, CodeFilter)
                && Contains(kit.KitName, NameFilter)
                && HasUser(kit.AllResponsibleUsers, ResponsibleFilter)
                && HasUser(kit.AllExecutorUsers, ExecutorFilter)
                && HasUser(kit.AllMatchingUsers, MatchingFilter)
                && (statuses.Count == 0 || statuses.Any(filter => ((UID[])filter.AdditionalData).Contains(kit.Kit.KitStat.Uid)));

            // Each ticked additional filter can only narrow the result; an unknown name lets every
            // kit through.
            foreach (Filter filter in AdditionalFilters.Where(filter => filter.IsSelected))
            {
                is_visible &= filter.Name switch
                {
                    HideObsoleteFilter => !kit.IsObsolete,
                    DelayedFilter => kit.PlannedTermDelay,
                    MyKitsFilter => kit.AllResponsibleUsers.Concat(kit.AllExecutorUsers).Concat(kit.AllMatchingUsers).Any(user => user.IsMyProfile),
                    _ => true
                };
            }

            kit.IsVisible = is_visible;
        }

        public void ClearFilters()
        {
            // An empty string counts as no filter, the same as null.
            CodeFilter = NameFilter = ResponsibleFilter = ExecutorFilter = MatchingFilter = string.Empty;
            foreach (Filter filter in StatusFilters.Concat(AdditionalFilters))
            {
                filter.IsSelected = false;
            }
        }

        /// <summary>
        /// Orders the working kits of each stage by code in natural order ("A-2" before "A-10") and
        /// numbers them from 1. Returns, per stage, the kits whose number differs from the stored one,
        /// or null when no kit changed its place.
        /// </summary>
        public Task<List<List<ProjectControlKit>>> SortKits(List<ProjectControlKit> kits, List<CommonProjectStage> stages)
        {
            NaturalStringComparer comparer = new NaturalStringComparer();
            List<List<ProjectControlKit>> moved_kits = new List<List<ProjectControlKit>>();

            foreach (CommonProjectStage stage in stages)
            {
                // Empty and obsolete kits are left out, so they neither get a number nor take a
                // place.
                List<ProjectControlKit> stage_kits = kits
                    .Where(kit => !kit.IsEmpty && !kit.IsObsolete && kit.Stage.Id == stage.Id)
                    .OrderBy(kit => kit.KitCode, comparer)
                    .ToList();

                for (int i = 0; i < stage_kits.Count; i++)
                {
                    // Codes "A-10" and "A-2" in one stage get numbers 2 and 1, since natural order
                    // puts "A-2" first.
                    stage_kits[i].KitIndex = i + 1;
                }

                // Only kits whose new number differs from the stored IndexNumber are reported.
                List<ProjectControlKit> moved = stage_kits.Where(kit => kit.KitIndex != kit.Kit.IndexNumber).ToList();
                if (moved.Count > 0)
                {
                    moved_kits.Add(moved);
                }
            }

            // Null, not an empty list, when no kit moved in any stage.
            return Task.FromResult(moved_kits.Count > 0 ? moved_kits : null);
        }

        private static bool Contains(string value, string filter)
            => string.IsNullOrWhiteSpace(filter) || (value ?? string.Empty).IndexOf(filter.Trim(), System.StringComparison.CurrentCultureIgnoreCase) >= 0;

        private static bool HasUser(IEnumerable<ProjectControlUser> users, string filter)
            => string.IsNullOrWhiteSpace(filter) || users.Any(user => Contains(user.User.FullName, filter));
    }
}
