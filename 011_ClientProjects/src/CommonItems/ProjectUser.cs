/*
 * Wraps a CommonUser as a bindable item with display flags for a project's user list. User is set
 * only in the constructor. The constructor also makes the item visible and derives HaveDepartment
 * once from whether CommonDepartment is set, so later department changes on the user are not
 * reflected.
 */
using Extensions.CommonTypes.GeneralType;
using Prism.Mvvm;

namespace ClientProjects.CommonItems
{
    public class ProjectUser : BindableBase
    {
        CommonUser user;
        bool is_visible;
        bool have_department;
        bool awaiting_confirmation;
        bool can_be_deleted;

        public CommonUser User
        {
            get => user;
            private set => SetProperty(ref user, value);
        }
        public bool IsVisible { get => is_visible; set => SetProperty(ref is_visible, value); }
        public bool HaveDepartment { get => have_department; set => SetProperty(ref have_department, value); }
        public bool AwaitingConfirmation { get => awaiting_confirmation; set => SetProperty(ref awaiting_confirmation, value); }
        public bool CanBeDeleted { get => can_be_deleted; set => SetProperty(ref can_be_deleted, value); }

        public ProjectUser(CommonUser user)
        {
            IsVisible = true;
            User = user;
            HaveDepartment = User.CommonDepartment != null;
        }

        /// <summary>
        /// Same effect as assigning AwaitingConfirmation, which raises PropertyChanged only when
        /// the flag actually changes.
        /// </summary>
        internal void SetAwaitingConfirmation(bool flag)
        {
            AwaitingConfirmation = flag;
        }
    }
}
