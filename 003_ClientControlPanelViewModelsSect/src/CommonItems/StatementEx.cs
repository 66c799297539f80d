using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CoreLogicC;
using Extensions;
using Extensions.CommonTypes.Analytics;
using Prism.Mvvm;

namespace ClientControlPanel.CommonItems
{
    /// <summary>
    /// A statement awaiting a decision: the statement, its author, what it is linked to (project
    /// or mentored user), which decisions its status allows, and whether the filters leave it
    /// visible.
    /// </summary>
    public class StatementEx : BindableBase
    {
        private string details;
        private bool can_be_rejected;
        private bool can_be_approved_as_officer;
        private bool can_be_approved_as_matching;
        private bool is_visible = true;

        public StatementEx(CommonStatement statement, UserEx user)
        {
            Statement = statement;
            User = user;
        }

        public CommonStatement Statement { get; }

        public UserEx User { get; }

        public string TypeName => Statement.StatementType.GetEnumDescription();

        /// <summary>Name of the linked project or of the mentored user; empty when there is none.</summary>
        public string Details { get => details; private set => SetProperty(ref details, value); }

        public bool CanBeRejected { get => can_be_rejected; set => SetProperty(ref can_be_rejected, value); }

        public bool CanBeApprovedAsOfficer { get => can_be_approved_as_officer; set => SetProperty(ref can_be_approved_as_officer, value); }

        public bool CanBeApprovedAsMatching { get => can_be_approved_as_matching; set => SetProperty(ref can_be_approved_as_matching, value); }

        public bool IsVisible { get => is_visible; set => SetProperty(ref is_visible, value); }

        /// <summary>Fetches the names of the linked project and mentored user.</summary>
        internal async Task InitializeAsync()
        {
            var general_info_logic = CoreLogicFactory.Instance.GeneralInfoLogic;
            string project = Statement.IdProject is int id_project
                ? (await general_info_logic.GetProjectByIdAsync(id_project, CancellationToken.None))?.ShortName
                : null;
            string beginner = Statement.IdBeginnerUser is int id_beginner
                ? (await general_info_logic.GetUserByIdAsync(id_beginner, CancellationToken.None))?.FullNameLong
                : null;
            Details = string.Join("; ", new[] { project, beginner }.Where(name => !string.IsNullOrEmpty(name)));
        }
    }
}
