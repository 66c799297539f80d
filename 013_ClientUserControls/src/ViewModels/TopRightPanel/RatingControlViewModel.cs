/*
 * Drives the rating panel. It loads the current user's private profile summary, shows the current
 * day's rating and two previous-period positions, and sets IsVisible to false on most load
 * failures. InitializeAsync runs once from the constructor and again every three hours from a time
 * event. Each run builds a fresh RatingLogic and listens to its IsRatingVisible changes to drive
 * IsVisible. The loaded summary is kept in profile_info_slim so LoadPrevDataAsyncCommand can
 * rebuild PreviousPosData later. LoadPrevDataWithTotalScoreAsync fills that list in one of two
 * ways, depending on the server's AlternativeNamesRating setting.
 */
using System;
using System.Threading.Tasks;
using Extensions;
using Prism.Mvvm;
using ClientCommand;
using Extensions.CommonTypes.Analytics;
using Extensions.CommonTypes.GeneralType;
using Extensions.CommonTypes;
using Extensions.Interfaces.Logic.MainServer;
using Extensions.Logger;
using CoreLogicC;
using Extensions.Interfaces.Logic;
using System.ServiceModel;
using ClientUserControls.ViewModels.Profiles.CommonItems.PrivateProfile.PropertyClasses.LastMonth;
using System.Collections.ObjectModel;
using static ClientUserControls.ViewModels.Profiles.CommonItems.PrivateProfile.PrivateProfileInfo;
using ClientUserControls.ViewModels.TopRightPanel.TopRightPanelItems.Rating;
using ClientUserControls.ViewModels.Analytics.ProfilesSummaryTableTab.CommonItem.FlagDynamicData;
using System.ComponentModel;
using ClientLogic;

namespace ClientUserControls.ViewModels.TopRightPanel
{
    public sealed class RatingControlViewModel : BindableBase
    {
        #region Public

        /// <summary>
        /// Unlike the other properties, this setter raises PropertyChanged on every assignment,
        /// even when the value is unchanged.
        /// </summary>
        public bool IsVisible
        {
            get => is_visible;

            private set
            {
                is_visible = value;

                RaisePropertyChanged();
            }
        }

        public ScoreHeaderColumnFlagData FlagScoreHeaderScoreHeaderColumnNameSource
        {
            get => flag_score_header_score_header_column_name_source;
            private set
            {
                if (flag_score_header_score_header_column_name_source == value)
                    return;

                flag_score_header_score_header_column_name_source = value;

                RaisePropertyChanged();
            }
        }

        public CurrentDayRating CurrentDayRating
        {
            get => current_day_rating;
            private set
            {
                if (current_day_rating == value)
                    return;

                current_day_rating = value;

                RaisePropertyChanged();
            }
        }

        public ObservableCollection<PreviousPositionData> PreviousPosData { get; private set; }

        public RatingLogic RatingLogic
        {
            get => rating_logic;
            private set
            {
                if (rating_logic == value)
                    return;

                rating_logic = value;

                RaisePropertyChanged();
            }
        }

        public bool AlternativeNamesFlag
        {
            get => alternative_names_flag;
            private set
            {
                if (alternative_names_flag == value)
                    return;

                alternative_names_flag = value;

                RaisePropertyChanged();
            }
        }

        public AsyncCommand LoadPrevDataAsyncCommand { get; private set; }

        #endregion

        //=========================================================================

        private IProfileLogic profile_logic;

        bool is_visible;

        private CurrentDayRating current_day_rating;

        private RatingLogic rating_logic;

        private CommonPrivateProfileInfoSlim profile_info_slim;

        private ScoreHeaderColumnFlagData flag_score_header_score_header_column_name_source;
        private bool alternative_names_flag;

        //=========================================================================

        public RatingControlViewModel()
        {
            PreviousPosData = new ObservableCollection<PreviousPositionData>();

            // Read once here, so AlternativeNamesFlag keeps its construction-time value, while
            // LoadPrevDataWithTotalScoreAsync reads the setting again on each call.
            AlternativeNamesFlag = CoreLogicFactory.Instance.SystemLogic.GlobalServerCan().AlternativeNamesRating;

            FlagScoreHeaderScoreHeaderColumnNameSource = new ScoreHeaderColumnFlagData(CoreLogicFactory.Instance.SystemLogic.GlobalServerCan());

            // Not awaited, so CurrentDayRating and PreviousPosData are empty until the first load
            // completes.
            GeneralClass.ForgetSafely(InitializeAsync());

            // Three-hour interval between full reloads.
            var time_event_logic = CoreLogicFactory.Instance.CreateTimeEvent(new TimeSpan(3, 0, 0));

            time_event_logic.OnTimeEvent += OnTimeEvent;

            GeneralClass.ForgetSafely(time_event_logic.StartAsync());

            LoadPrevDataAsyncCommand = new AsyncCommand(async _ =>
            {
                // Does nothing before a profile summary has been loaded, or after a load that
                // returned null.
                if (profile_info_slim == null)
                    return;

                await LoadPrevDataWithTotalScoreAsync(profile_info_slim);
            });
        }

        //=========================================================================

        private void OnTimeEvent(object sender, EventArgs e)
        {
            GeneralClass.ForgetSafely(InitializeAsync());
        }

        // Начальные данные.
        private async Task InitializeAsync()
        {
            // The handler is attached before Init runs, so a visibility change raised during Init
            // already reaches IsVisible.
            RatingLogic = new RatingLogic();

            RatingLogic.PropertyChanged += RatingLogic_PropertyChanged;

            RatingLogic.Init();

            // Returning here skips the try block, so CurrentDayRating and PreviousPosData from an
            // earlier run stay as they were.
            if (!RatingLogic.IsRatingVisible)
                return;

            try
            {
                // Очищаем данные.
                PreviousPosData.Clear();

                // The using block disposes the general info logic on every exit, including the
                // early returns and exceptions.
                using (var general_info_logic = CoreLogicFactory.Instance.GeneralInfoLogic)
                {
                    var my_profile = await general_info_logic
                        .GetMyProfileAsync(using_cache: true);

                    if (my_profile == null)
                    {
                        Log.Instance.ForMethod().Warn("Произошла ошибка загрузки данных.\r\n my_profile");

                        IsVisible = false;

                        return;
                    }

                    profile_logic = CoreLogicFactory.Instance.GetProfileLogic(my_profile.Id);

                    if (profile_logic == null)
                    {
                        Log.Instance.ForMethod().Warn("Произошла ошибка загрузки данных.\r\n profile_logic");

                        IsVisible = false;

                        return;
                    }

                    // IsVisible takes the check's result directly; the branch below only logs and
                    // returns when it is false.
                    IsVisible = await profile_logic.CanLoadPrivateProfileAsync();

                    if (!IsVisible)
                    {
                        Log.Instance.ForMethod().Warn("Произошла ошибка загрузки данных.\r\n profile_logic.CanLoadPrivateProfileAsync()");

                        IsVisible = false;

                        return;
                    }

                    // Перехватываем ошибку.
                    try
                    {
                        // Загрузка инфы.
                        var profile_slim = await profile_logic.GetPrivateProfileSlimAsync();

                        // Assigned before the null check, so a null result also leaves the command
                        // with nothing to reload.
                        profile_info_slim = profile_slim;

                        // Проверяем на пустоту.
                        if (profile_slim == null)
                        {
                            Log.Instance.ForMethod().Warn("Произошла ошибка загрузки данных.\r\n profile_slim");

                            IsVisible = false;

                            return;
                        }

                        // Устанавливаем данные на текущий день в рейтинге.
                        CurrentDayRating = new CurrentDayRating(profile_slim.CurrentDayRating.Current,
                            profile_slim.CurrentDayRating.TotalNumber, profile_slim.CurrentDayRating.Yesterday,
                            profile_slim.CurrentDayRating.YesterdayTotalNumber);

                        // Not awaited: InitializeAsync finishes while the previous data loads, and
                        // errors from that load are not caught by the handlers here.
                        GeneralClass.ForgetSafely(LoadPrevDataWithTotalScoreAsync(profile_slim));
                    }
                    catch (FaultException ex)
                    {
                        // Отображаем окно уведомления для пользователя.
                        await ClientLogic.LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog(ex.Message, default, "Внимание", "Ок", true);
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception not handled inside lands here and hides the panel. This includes a
                // FaultException from the profile or permission calls before the inner try.
                Log.Instance.ForMethod().Warn($"Произошла ошибка загрузки данных.\r\n {e.ToString()}");

                IsVisible = false;

                return;
            }
        }

        // Загрузка предыдущих данных общего кол-ва очков.
        private async Task LoadPrevDataWithTotalScoreAsync(CommonPrivateProfileInfoSlim profile_slim)
        {
            // Read again on each call instead of reusing AlternativeNamesFlag.
            var alternative_names_rating = CoreLogicFactory.Instance.SystemLogic.GlobalServerCan().AlternativeNamesRating;

            // Очищаем данные.
            PreviousPosData.Clear();

            if (alternative_names_rating)
            {
                // Получаем сумму очков за последние два месяца.
                var scores = await CoreLogicFactory.Instance.ProfileSummaryTableLogic.GetSumScoreAllUsersAsync();

                // Null scores leave PreviousPosData empty, since it was cleared above.
                if (scores == null)
                    return;

                int total_last_month_score = scores.LastMonthScoreSum;
                int tot_before_last_month_score = scores.BeforeLastMonthScoreSum;

                // Current period first, previous period second; this branch passes the all-users
                // score sum for each period as an extra argument.
                PreviousPosData.Add(new PreviousPositionData(profile_slim.StartPeriod,
                    profile_slim.RankingPosition.Current, profile_slim.RankingPosition.CurrentScore,
                    total_last_month_score,
                    profile_slim.RankingPosition.TotalNumber));

                PreviousPosData.Add(new PreviousPositionData(profile_slim.OldStartPeriod,
                    profile_slim.RankingPosition.Old, profile_slim.RankingPosition.OldCurrentScore,
                    tot_before_last_month_score,
                    profile_slim.RankingPosition.OldTotalNumber));
            }
            else
            {
                // The same two rows as above, built without the all-users score sums.
                PreviousPosData.Add(new PreviousPositionData(profile_slim.StartPeriod,
                    profile_slim.RankingPosition.Current, profile_slim.RankingPosition.CurrentScore,
                    profile_slim.RankingPosition.TotalNumber));

                PreviousPosData.Add(new PreviousPositionData(profile_slim.OldStartPeriod,
                    profile_slim.RankingPosition.Old, profile_slim.RankingPosition.OldCurrentScore,
                    profile_slim.RankingPosition.OldTotalNumber));
            }

        }

        private void RatingLogic_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(RatingLogic.IsRatingVisible))
            {
                // Handlers attached to RatingLogic instances from earlier runs also land here; the
                // sender cast reads visibility from whichever instance raised the event.
                IsVisible = ((RatingLogic)sender).IsRatingVisible;
            }
        }

        //=========================================================================
    }
}
