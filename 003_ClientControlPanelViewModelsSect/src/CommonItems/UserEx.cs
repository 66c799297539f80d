using System;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using ClientExtensions.AbstractClasses;
using Extensions.CommonTypes.GeneralType;

namespace ClientControlPanel.CommonItems
{
    /// <summary>
    /// A user as the control panel sections show it: the user, whether the local search leaves it
    /// visible, and the values an administrator enters for it in a section (new name, restart
    /// delay, contractor data, cache size, schedule, GIP buttons). Entered numbers and names are
    /// checked by their attributes, and HasErrors keeps the section's command from sending them.
    /// </summary>
    public class UserEx : BindableValidableBase
    {
        /// <summary>
        /// Latin and Cyrillic letters, hyphen and space. The * lets an empty string pass.
        /// </summary>
        private const string NamePattern = @"^[A-Za-zА-Яа-яЁё\- ]*$";
        /// <summary>
        /// Any count of digits, including none, passes.
        /// </summary>
        private const string NumberPattern = @"^\d*$";

        /// <summary>
        /// A new entry is visible until the local search hides it.
        /// </summary>
        private bool is_visible = true;
        private string new_password_taldanex;
        private string new_user_name;
        private string new_user_sur_name;
        private string new_user_patronymic;
        private bool result_string_visible;
        /// <summary>
        /// The restart delay starts at 0 days, 0 hours and 0 minutes.
        /// </summary>
        private string time_to_restart_days = "0";
        private string time_to_restart_hours = "0";
        private string time_to_restart_minutes = "0";
        private string restart_message;
        private string contractor_name;
        private string contractor_description;
        /// <summary>
        /// The licence ends one year from today by default, and the user count starts at 1.
        /// </summary>
        private DateTime contractor_license_end_date = DateTime.Today.AddYears(1);
        private string contractor_users_amount = "1";
        private string local_cache_size;
        private int? recommended_size;
        private string recommended_size_tool_tip;
        private string schedule_start_work;
        private string schedule_end_work;
        private bool is_gip;
        private bool is_add_gip_button_visible;
        private bool is_replace_gip_button_visible;
        private bool is_delete_gip_button_visible;
        private bool is_set_gip_details_open;

        /// <summary>
        /// With a null user, the name and schedule fields stay null.
        /// </summary>
        public UserEx(CommonUser user)
        {
            User = user;
            new_user_name = user?.Name;
            new_user_sur_name = user?.Surname;
            new_user_patronymic = user?.Patronymic;
            // The colon is escaped as TimeSpan custom formats require, so 8 h 30 min gives
            // "08:30".
            schedule_start_work = user?.StartWork.ToString(@"hh\:mm");
            schedule_end_work = user?.EndWork.ToString(@"hh\:mm");
        }

        public CommonUser User { get; }

        public bool IsVisible { get => is_visible; set => SetProperty(ref is_visible, value); }

        /// <summary>Users blocked from writing to this user (the private channel black list section).</summary>
        public ObservableCollection<UserEx> PrivateChatBlackList { get; } = new ObservableCollection<UserEx>();

        /// <summary>
        /// This field has no attribute and is never validated.
        /// </summary>
        public string NewPasswordTaldanex { get => new_password_taldanex; set => SetProperty(ref new_password_taldanex, value); }

        [RegularExpression(NamePattern, ErrorMessage = "Только буквы, пробел и дефис")]
        public string NewUserName { get => new_user_name; set => SetValidated(ref new_user_name, value); }

        [RegularExpression(NamePattern, ErrorMessage = "Только буквы, пробел и дефис")]
        public string NewUserSurName { get => new_user_sur_name; set => SetValidated(ref new_user_sur_name, value); }

        [RegularExpression(NamePattern, ErrorMessage = "Только буквы, пробел и дефис")]
        public string NewUserPatronymic { get => new_user_patronymic; set => SetValidated(ref new_user_patronymic, value); }

        public bool ResultStringVisible { get => result_string_visible; set => SetProperty(ref result_string_visible, value); }

        [RegularExpression(NumberPattern, ErrorMessage = "Только цифры")]
        public string TimeToRestartDays { get => time_to_restart_days; set => SetValidated(ref time_to_restart_days, value); }

        [RegularExpression(NumberPattern, ErrorMessage = "Только цифры")]
        public string TimeToRestartHours { get => time_to_restart_hours; set => SetValidated(ref time_to_restart_hours, value); }

        [RegularExpression(NumberPattern, ErrorMessage = "Только цифры")]
        public string TimeToRestartMinutes { get => time_to_restart_minutes; set => SetValidated(ref time_to_restart_minutes, value); }

        public string RestartMessage { get => restart_message; set => SetProperty(ref restart_message, value); }

        public string ContractorName { get => contractor_name; set => SetProperty(ref contractor_name, value); }

        public string ContractorDescription { get => contractor_description; set => SetProperty(ref contractor_description, value); }

        public DateTime ContractorLicenseEndDate { get => contractor_license_end_date; set => SetProperty(ref contractor_license_end_date, value); }

        [RegularExpression(NumberPattern, ErrorMessage = "Только цифры")]
        public string ContractorUsersAmount { get => contractor_users_amount; set => SetValidated(ref contractor_users_amount, value); }

        /// <summary>Local file cache size in MB as typed; empty when the server gave none.</summary>
        [RegularExpression(NumberPattern, ErrorMessage = "Только цифры")]
        public string LocalCacheSize { get => local_cache_size; set => SetValidated(ref local_cache_size, value); }

        public int? RecommendedSize { get => recommended_size; set => SetProperty(ref recommended_size, value); }

        public string RecommendedSizeToolTip { get => recommended_size_tool_tip; set => SetProperty(ref recommended_size_tool_tip, value); }

        /// <summary>Work start and end as "hh:mm", starting from the user's current schedule.</summary>
        public string ScheduleStartWork { get => schedule_start_work; set => SetProperty(ref schedule_start_work, value); }

        public string ScheduleEndWork { get => schedule_end_work; set => SetProperty(ref schedule_end_work, value); }

        public bool IsGip { get => is_gip; set => SetProperty(ref is_gip, value); }

        public bool IsAddGipButtonVisible { get => is_add_gip_button_visible; set => SetProperty(ref is_add_gip_button_visible, value); }

        public bool IsReplaceGipButtonVisible { get => is_replace_gip_button_visible; set => SetProperty(ref is_replace_gip_button_visible, value); }

        public bool IsDeleteGipButtonVisible { get => is_delete_gip_button_visible; set => SetProperty(ref is_delete_gip_button_visible, value); }

        public bool IsSetGipDetailsOpen { get => is_set_gip_details_open; set => SetProperty(ref is_set_gip_details_open, value); }

        /// <summary>
        /// Validate runs only when the value actually changed. Fields set in the constructor skip
        /// it, so the starting names are checked only once edited.
        /// </summary>
        private void SetValidated(ref string field, string value, [System.Runtime.CompilerServices.CallerMemberName] string property_name = null)
        {
            if (SetProperty(ref field, value, property_name))
                Validate(value, property_name);
        }
    }
}
