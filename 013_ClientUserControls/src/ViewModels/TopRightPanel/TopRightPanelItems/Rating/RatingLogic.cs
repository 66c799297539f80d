/*
 * Decides whether the rating panel is shown and lets the user hide it until the next month. Hiding
 * is stored in the local ApplicationSettings as a timestamped flag; ProcessShowRating clears that
 * flag and shows the panel on the first day of a month, or when it was hidden before the current
 * month began. Init reads the server capability for the context menu and recomputes CanHideRating
 * and visibility, and a daily time event calls Init again when it fires on the first of the month.
 */
using ClientCommand;
using ClientLogic;
using Extensions;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Windows.Input;
using CoreLogicC;
using Extensions.LocalSettingsModels;
using Extensions.Interfaces.Logic;
using ClientExtensions.Contracts;
using ClientExtensions.AbstractClasses;
using ClientLogic.PublicLogic;
using Extensions.CommonTypes.Analytics;
using ClientUserControls.ViewModels.TopRightPanel.TopRightPanelItems.League.Positions;

namespace ClientUserControls.ViewModels.TopRightPanel.TopRightPanelItems.Rating
{
    public class RatingLogic : BindableBase
    {
        private readonly ApplicationSettings application_settings;
        private ClientExtensions.Contracts.Logic.ILocalSettingsLogic local_settings;

        private bool is_context_menu_enabled;
        private bool is_rating_visible;
        private bool can_hide_rating;

        public bool CanHideRating
        {
            get
            {
                return can_hide_rating;
            }
            private set
            {
                if (can_hide_rating == value) return;
                can_hide_rating = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Unlike the other properties, this setter raises PropertyChanged even when the value does
        /// not change.
        /// </summary>
        public bool IsRatingVisible
        {
            get
            {
                return is_rating_visible;
            }
            private set
            {
                is_rating_visible = value;
                RaisePropertyChanged();
            }
        }

        public bool IsContextMenuEnabled
        {
            get
            {
                return is_context_menu_enabled;
            }
            private set
            {
                if (is_context_menu_enabled == value) return;
                is_context_menu_enabled = value;
                RaisePropertyChanged();
            }
        }

        public ICommand HideRatingCommand { get; private set; }

        public RatingLogic()
        {
            local_settings = LANROTOGeneral.Instace.LocalSettingsLogic;
            application_settings = local_settings.GetState<ApplicationSettings>(typeof(ApplicationSettings));

            // Hiding updates the panel at once and then saves the flag with the current time,
            // which ProcessShowRating later compares against the start of the month; CanHide is
            // passed alongside and returns false on the first day of a month.
            HideRatingCommand = new SyncCommand(() =>
            {
                this.IsRatingVisible = false;
                var date_time = DateTime.Now;
                application_settings.IsUserRatingHidden = new RUserRatingHidden(date_time, true);
                local_settings.SaveState(application_settings);
            }, CanHide);

            // The constructor leaves IsContextMenuEnabled, CanHideRating and IsRatingVisible at
            // false; they are only computed once Init runs.
            UpdateRatingVisibilityByEvent();
        }


        internal void Init()
        {
            IsContextMenuEnabled = CoreLogicFactory.Instance.SystemLogic.GlobalServerCan().CloseRatingFromMainWindow;

            // Update Rating Button
            CanHideRating = CanHide();

            // Process Show Rating Button
            ProcessShowRating();
        }

        private bool CanHide()
        {
            var is_first_day_month = IsTodayIsFirstDayInCurrentMonth();
            return !is_first_day_month;
        }

        private void ProcessShowRating()
        {
            // A missing record is created and written into the settings object, though not saved
            // here, so later reads see the same instance.
            var user_rating_stays_hidden = application_settings.IsUserRatingHidden ?? (application_settings.IsUserRatingHidden = new RUserRatingHidden());
            // Example: hidden on 20 March and checked on 5 April, the stored time is before 1
            // April, so the panel is shown again and the flag is saved as not hidden; hidden on 2
            // April, it stays hidden until 1 May.
            if (IsTodayIsFirstDayInCurrentMonth() || (user_rating_stays_hidden.IsHidden && user_rating_stays_hidden.DateTime < FirstDayInCurrentMonth()))
            {
                var date_time = DateTime.Now;
                application_settings.IsUserRatingHidden = new RUserRatingHidden(date_time, false);
                local_settings.SaveState(application_settings);

                IsRatingVisible = true;
            }
            else
            {
                IsRatingVisible = !user_rating_stays_hidden.IsHidden;
            }
        }

        private bool IsTodayIsFirstDayInCurrentMonth()
        {
            return DateTime.Today.Day == 1;
        }

        private void UpdateRatingVisibilityByEvent()
        {
            int hour = 7;

            // Same schedule as LeagueLogic: today at hour 7 converted with MSKToLocalTime, keeping
            // only the local time of day.
            var time = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, hour, 0, 0);
            var time_in_local = Extensions.GeneralClass.MSKToLocalTime(time);
            var time_of_day = time_in_local.TimeOfDay;

            ITimeEventLogic time_event_logic = CoreLogicC.CoreLogicFactory.Instance.CreateTimeEvent(time_of_day);

            // The handler only acts on the first day of a month, re-running Init so that a rating
            // hidden last month reappears.
            time_event_logic.OnTimeEvent += (sender, args) =>
            {
                if (IsTodayIsFirstDayInCurrentMonth())
                {
                    Init();
                }
            };

            time_event_logic.StartAsync().ForgetSafely();
        }

        private DateTime FirstDayInCurrentMonth()
        {
            var date = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
            return date;
        }

        private DateTime FirstDayInNextMonth()
        {
            var date = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(1);
            return date;
        }
    }
}
