/*
 * Wraps a CommonUser as a bindable row for a project's user list, and each property raises change
 * notifications through Prism's SetProperty. The constructor fills the department name, leaves
 * confirmation undetermined, enables and shows the row, and builds a command that navigates to the
 * user's private page by id. The remaining flags are set from outside after construction.
 * Assigning the statement text also recomputes whether the user has active statements.
 */
using ClientLogic;
using ClientCommand;
using Extensions.CommonTypes.GeneralType;
using Prism.Mvvm;
using System;
using Extensions.CommonTypes.ProjectType;

namespace ClientUserControls.ViewModels.ProjectManager.ProjectControl
{
    public class ProjectControlUser : BindableBase
    {
        private CommonUser user;
        /// <summary>
        /// Three-state value: null means not yet determined, which is what the constructor sets.
        /// </summary>
        private bool? is_confirmed;
        private bool can_replaced;
        private bool is_selected;
        private bool is_my_profile;
        private bool can_match_kit;
        private string common_department_name;
        private bool is_user_have_active_statements;
        private string statement_info_string;
        private bool is_enabled;
        private bool is_visible;

        public CommonUser User
        {
            get => user;
            set => SetProperty(ref user, value);
        }

        public bool IsSelected
        {
            get => is_selected;
            set => SetProperty(ref is_selected, value);
        }

        public bool IsEnabled
        {
            get => is_enabled;
            set => SetProperty(ref is_enabled, value);
        }

        public bool IsVisible
        {
            get => is_visible;
            set => SetProperty(ref is_visible, value);
        }

        //Обновлять во вью моделе страницы 
        public bool? IsConfirmed
        {
            get => is_confirmed;
            set => SetProperty(ref is_confirmed, value);
        }

        //Обновлять во вью моделе страницы 
        public bool CanReplaced
        {
            get => can_replaced;
            set => SetProperty(ref can_replaced, value);
        }

        //Обновлять во вью моделе страницы 
        public bool IsMyProfile
        {
            get => is_my_profile;
            set => SetProperty(ref is_my_profile, value);
        }

        //Обновлять во вью моделе страницы 
        public bool CanMatchKit
        {
            get => can_match_kit;
            set => SetProperty(ref can_match_kit, value);
        }

        public string CommonDepartmentName
        {
            get => common_department_name;
            set => SetProperty(ref common_department_name, value);
        }

        //Обновлять во вью моделе страницы 
        public string StatementInfoString
        {
            get => statement_info_string;
            set
            {
                SetProperty(ref statement_info_string, value);
                // Runs after the text is stored: null, empty or whitespace-only text clears the
                // flag, and any other text such as "2 open" sets it. SetProperty raises a
                // notification only when the flag actually changes.
                IsUserHaveActiveStatements = !String.IsNullOrWhiteSpace(value);
            }
        }

        /// <summary>
        /// The public setter allows an independent value, but the next StatementInfoString
        /// assignment overwrites it.
        /// </summary>
        public bool IsUserHaveActiveStatements
        {
            get => is_user_have_active_statements;
            set => SetProperty(ref is_user_have_active_statements, value);
        }

        public SyncCommand OpenPrivateCommand { get; }

        public ProjectControlUser(CommonUser user)
        {
            User = user;

            // The "is object" test is a null check, so a user without a department shows a fixed
            // placeholder name rather than null; a null user throws here.
            CommonDepartmentName = user.CommonDepartment is object ? user.CommonDepartment.Name : "Без отдела";

            IsConfirmed = null;

            // The lambda reads User when executed, so a later User assignment redirects the
            // command to the new user's id.
            OpenPrivateCommand = new SyncCommand(() => LANROTONavigation.Instace.NavigationLogic.OpenPrivate(User.Id));
            // Bool fields default to false, so without these two assignments a new row would start
            // disabled and hidden.
            IsEnabled = true;
            IsVisible = true;
        }
    }
}
