/*
 * Exposes the current user's work-bonus state and a command for filing an after-hours work
 * statement. At construction it reads once whether the server allows overwork statements. It then
 * asynchronously fetches the user's profile, gets that profile's logic, subscribes to its
 * bonus-change event and loads the initial bonus value. After that, IsWorkBonusWork follows the
 * OnBonusChange events.
 */
using System.Threading.Tasks;
using ClientCommand;
using ClientExtensions.Helpers.Timers.ActionInterrupters;
using ClientLogic;
using CoreLogicC;
using Extensions;
using Extensions.CommonTypes.Analytics;
using Extensions.Enums.BackEnd;
using Extensions.LocalSettingsModels;
using Prism.Mvvm;
using Prism.Services.Dialogs;
using System;

namespace ClientUserControls.ViewModels.TopRightPanel
{
    public sealed class WorkBonusViewModel : BindableBase
    {
        #region Fields

        /// <summary>
        /// Holds the profile logic whose OnBonusChange event this view model is subscribed to; it
        /// stays null if the profile cannot be loaded.
        /// </summary>
        private Extensions.Interfaces.Logic.MainServer.IProfileLogic profile_logic;
        private bool is_work_bonus_work;
        private bool can_open_overwork_dialog;

        #endregion

        #region Properties

        public bool IsWorkBonusWork
        {
            get => is_work_bonus_work;
            set
            {
                if (is_work_bonus_work == value) return;
                is_work_bonus_work = value;
                RaisePropertyChanged();
            }
        }
        public bool CanOpenOverworkDialog
        {
            get => can_open_overwork_dialog;
            private set
            {
                if (can_open_overwork_dialog == value) return;
                can_open_overwork_dialog = value;
                RaisePropertyChanged();
            }
        }

        #endregion

        #region Commands

        public AsyncCommand CreateOverworkStatementAsyncCommand { get; }

        #endregion

        public WorkBonusViewModel()
        {
            // Opens the create-application dialog preset to the WorkAfterHours statement type
            // through the Enum1 parameter, then reads the Object1 result parameter as a
            // CommonStatement.
            CreateOverworkStatementAsyncCommand = new AsyncCommand(async _ =>
            {
                var parameters = new DialogParameters();
                parameters.Add("Enum1", StatementType.WorkAfterHours);
                var dialog_result = await LANROTODialog.Instace.PrismDialogLogic.ShowDialog(@"DialogCreateApplicationView", parameters: parameters);
                CommonStatement new_application = dialog_result.Parameters.GetValue<CommonStatement>("Object1");
            });

            // The capability is read synchronously and only once, so a later server-side change
            // shows only in a new instance.
            CanOpenOverworkDialog = CoreLogicFactory.Instance.SystemLogic.GlobalServerCan().OverWorkStatement;
            // Initialization runs without awaiting, so IsWorkBonusWork stays false until the bonus
            // is loaded.
            GeneralClass.ForgetSafely(InitAsync());
        }

        #region Methods

        private async Task InitAsync()
        {
            var info_logic = CoreLogicFactory.Instance.GeneralInfoLogic;
            // The finally block disposes the info logic whether the calls succeed or throw;
            // profile_logic, obtained separately, is not disposed here.
            try
            {
                if (info_logic != null)
                {
                    var my_profile = await info_logic.GetMyProfileAsync(default, true);
                    if (my_profile != null)
                    {
                        var my_profile_id = my_profile.Id;
                        profile_logic = CoreLogicFactory.Instance.GetProfileLogic(my_profile_id);
                        if (profile_logic != null)
                        {
                            // The handler is attached before the first fetch, so a change event
                            // that arrives during the fetch is applied. The fetched value then
                            // overwrites it.
                            profile_logic.OnBonusChange += OnBonusChange;
                            var my_bonus = await profile_logic.GetMyBonusAsync();
                            IsWorkBonusWork = my_bonus;
                        }
                    }
                }
            }
            finally
            {
                info_logic?.Dispose();
            }
        }
        
        private void OnBonusChange(object sender, Extensions.CommonTypes.GeneralType.CommonEventArgs<bool> e)
        {
            // UserObject carries the new bonus flag, which replaces the current value and raises
            // PropertyChanged only when it differs.
            IsWorkBonusWork = e.UserObject;
        }

        #endregion
    }
}
