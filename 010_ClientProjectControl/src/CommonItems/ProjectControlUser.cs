using Extensions.CommonTypes.GeneralType;
using Prism.Mvvm;

namespace ClientProjectControl.CommonItems
{
    /// <summary>
    /// One user in a kit's responsible, executor or matching list, and in the column user lists.
    /// IsSelected is three-state: a column list shows null when only some selected rows hold the user.
    /// </summary>
    public class ProjectControlUser : BindableBase
    {
        private bool? is_selected;
        private bool? is_confirmed;
        private bool can_replaced;
        private bool is_my_profile;
        private bool can_match_kit;
        private string statement_info_string;
        private string approval_comment;

        public CommonUser User { get; }

        /// <summary>Department name the user lists group by; users without one share "Без отдела".</summary>
        public string CommonDepartmentName { get; }

        public bool? IsSelected { get => is_selected; set => SetProperty(ref is_selected, value); }

        /// <summary>Matching decision: null while the user has not decided.</summary>
        public bool? IsConfirmed { get => is_confirmed; set => SetProperty(ref is_confirmed, value); }

        public bool CanReplaced { get => can_replaced; set => SetProperty(ref can_replaced, value); }

        public bool IsMyProfile { get => is_my_profile; set => SetProperty(ref is_my_profile, value); }

        public bool CanMatchKit { get => can_match_kit; set => SetProperty(ref can_match_kit, value); }

        /// <summary>Text about the user's current or nearest absence; empty when there is none.</summary>
        public string StatementInfoString { get => statement_info_string; set => SetProperty(ref statement_info_string, value); }

        /// <summary>The user's matching comments with their times.</summary>
        public string ApprovalComment { get => approval_comment; set => SetProperty(ref approval_comment, value); }

        public ProjectControlUser(CommonUser user)
        {
            User = user;
            CommonDepartmentName = user.CommonDepartment is object ? user.CommonDepartment.Name : "Без отдела";
        }

        public override string ToString() => User.FullName;
    }
}
