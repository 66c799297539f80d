/*
 * Turns one CommonPrivateProfileInfo snapshot into a bindable private-profile view model. The
 * constructor copies scalar values and wraps each metric group (ratings, development, tasks,
 * deadlines, agreements, organisation and current-month figures) in its own object, mostly pairing
 * a current value with an old one. It keeps the snapshot so the spider chart can be rebuilt later,
 * and it rebuilds that chart on every main-window resize. It starts a fire-and-forget task that
 * fills the previous-position rows, with or without all-user score sums depending on a global
 * server flag. SafeDispose removes the resize handler that the constructor attached.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using ClientExtensions.AbstractClasses;
using ClientUserControls.ViewModels.Analytics.ProfilesSummaryTableTab.CommonItem.FlagDynamicData;
using ClientUserControls.ViewModels.Profiles.CommonItems.PrivateProfile.PropertyClasses.CurrentMonth;
using ClientUserControls.ViewModels.Profiles.CommonItems.PrivateProfile.PropertyClasses.LastMonth;
using ClientUserControls.ViewModels.Profiles.CommonItems.PrivateProfile.SpiderChartData;
using CoreLogicC;
using Extensions;
using Extensions.CommonTypes.Analytics;

namespace ClientUserControls.ViewModels.Profiles.CommonItems.PrivateProfile
{
    /// <summary>
    /// Almost every value is fixed at construction; only SpiderChartData, UserMedianFactor,
    /// Mentorship and PreviousPosData have setters, and the first three raise PropertyChanged only
    /// when the new value differs under ==.
    /// </summary>
    public sealed class PrivateProfileInfo : BindableDisposableBase
    {
        /// <summary>
        /// The source snapshot is kept because LoadSpiderChartData reads the delegation and
        /// agreement figures from it again on each resize. It stays null when the constructor gets
        /// null.
        /// </summary>
        private readonly CommonPrivateProfileInfo private_profile_info;

        private readonly int id_user;
        public int IdUser => id_user;

        private readonly bool is_not_developer;
        public bool IsNotDeveloper => is_not_developer;

        private readonly int[] achievements_ids;
        public int[] AchievementsIds => achievements_ids;

        private readonly DateTime start_period;
        public DateTime StartPeriod => start_period;

        private readonly DateTime end_period;
        public DateTime EndPeriod => end_period;

        /// <summary>
        /// The old period bounds describe the earlier period; OldStartPeriod labels the second
        /// PreviousPosData row.
        /// </summary>
        private readonly DateTime old_start_period;
        public DateTime OldStartPeriod => old_start_period;

        private readonly DateTime old_end_period;
        public DateTime OldEndPeriod => old_end_period;

        private readonly CurrentDayRating current_day_rating;
        public CurrentDayRating CurrentDayRating => current_day_rating;

        private readonly RankingPosition ranking_position;
        public RankingPosition RankingPosition => ranking_position;

        private readonly double number_of_stars;
        public double NumberOfStars => number_of_stars;

        private readonly ProdRoseDevelopment prod_rose_development;
        public ProdRoseDevelopment ProdRoseDevelopment => prod_rose_development;

        private readonly ProdRoseTasks prod_rose_tasks;
        public ProdRoseTasks ProdRoseTasks => prod_rose_tasks;

        private readonly ProdRoseTeamWork prod_rose_team_work;
        public ProdRoseTeamWork ProdRoseTeamWork => prod_rose_team_work;

        private readonly ProdRoseGipWork prod_rose_gip_work;
        public ProdRoseGipWork ProdRoseGipWork => prod_rose_gip_work;

        private readonly ProdRoseSelfOrganization prod_rose_self_organization;
        public ProdRoseSelfOrganization ProdRoseSelfOrganization => prod_rose_self_organization;

        private readonly ProdRoseDeadlines prod_rose_deadlines;
        public ProdRoseDeadlines ProdRoseDeadlines => prod_rose_deadlines;

        /// <summary>
        /// SpiderChartData is replaced as a whole, never mutated, so views follow it only through
        /// the PropertyChanged raised by this setter.
        /// </summary>
        private SpiderChartDataViewModel spider_chart_data;
        public SpiderChartDataViewModel SpiderChartData
        {
            get => spider_chart_data;
            private set
            {
                if (spider_chart_data == value) return;
                spider_chart_data = value;
                RaisePropertyChanged();
            }
        }
        
        /// <summary>
        /// StartCurrentPeriod is the local clock time at construction, not a value from the
        /// snapshot, so it does not move while the instance lives.
        /// </summary>
        private readonly DateTime start_current_period;
        public DateTime StartCurrentPeriod => start_current_period;

        private readonly OrgTimeForFunCurrentMonth org_time_for_fun_current_month;
        public OrgTimeForFunCurrentMonth OrgTimeForFunCurrentMonth => org_time_for_fun_current_month;
        
        private readonly OrgInternetTimeCurrentMonth org_internet_time_current_month;
        public OrgInternetTimeCurrentMonth OrgInternetTimeCurrentMonth => org_internet_time_current_month;
        
        private readonly OrgTimeAwayFromWorkCurrentMonth org_time_away_from_work_current_month;
        public OrgTimeAwayFromWorkCurrentMonth OrgTimeAwayFromWorkCurrentMonth => org_time_away_from_work_current_month;
        
        private readonly OrgNumberOfTardinessCurrentMonth org_number_of_tardiness_current_month;
        public OrgNumberOfTardinessCurrentMonth OrgNumberOfTardinessCurrentMonth => org_number_of_tardiness_current_month;
        
        private readonly OrgWorkOutsideHoursCurrentMonth org_work_outside_hours_current_month;
        public OrgWorkOutsideHoursCurrentMonth OrgWorkOutsideHoursCurrentMonth => org_work_outside_hours_current_month;
     
        private readonly OrgNumberDaysWorkedCurrentMonth org_number_days_worked_current;
        public OrgNumberDaysWorkedCurrentMonth OrgNumberDaysWorkedCurrent => org_number_days_worked_current;
        
        private readonly OrgWorkingTimeUtilizationRateCurrentMonth org_working_time_utilization_rate_current_month;
        public OrgWorkingTimeUtilizationRateCurrentMonth OrgWorkingTimeUtilizationRateCurrentMonth => org_working_time_utilization_rate_current_month;

        /// <summary>
        /// MedianCurrentMonth is read from CurrentUserMedian at the end of the constructor.
        /// </summary>
        private readonly double median_current_month;
        public double MedianCurrentMonth => median_current_month;
        
        /// <summary>
        /// Three medians are kept: MedianCurrentMonth from CurrentUserMedian, MedianLastMonth from
        /// UserMedian and MedianLastLastMonth from OldUserMedian.
        /// </summary>
        private readonly double median_last_last_month;
        public double MedianLastLastMonth => median_last_last_month;
        
        private readonly DevDeveloped dev_developed;
        public DevDeveloped DevDeveloped => dev_developed;
        
        private readonly DevJointDevelopment dev_joint_development;
        public DevJointDevelopment DevJointDevelopment => dev_joint_development;
        
        private readonly DevContribution dev_contribution;
        public DevContribution DevContribution => dev_contribution;
        
        private readonly DevWorkOutsideTheTALDANEX dev_work_outside_the_taldanex;
        public DevWorkOutsideTheTALDANEX DevWorkOutsideTheTALDANEX => dev_work_outside_the_taldanex;

        private readonly double median_last_month;
        public double MedianLastMonth => median_last_month;

        /// <summary>
        /// Unlike the read-only metrics, this setter is public, so outside code may swap the factor
        /// object and bound views will be notified.
        /// </summary>
        private UserMedianFactor user_median_factor;
        public UserMedianFactor UserMedianFactor
        {
            get => user_median_factor;
            set
            {
                if (user_median_factor == value) return;
                user_median_factor = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The setter is private and the constructor writes the field directly, so no notification
        /// is raised for the initial value.
        /// </summary>
        private Mentorship mentorship;
        public Mentorship Mentorship
        {
            get => mentorship;
            private set
            {
                if (mentorship == value) return;
                mentorship = value;
                RaisePropertyChanged();
            }
        }
        
        private readonly DeadlineKitWasDevelopedOnTime deadline_kit_was_developed_on_time;
        public DeadlineKitWasDevelopedOnTime DeadlineKitWasDevelopedOnTime => deadline_kit_was_developed_on_time;
        
        private readonly KitDevelopingKitDispensing kit_developing_kit_dispensing;
        public KitDevelopingKitDispensing KitDevelopingKitDispensing => kit_developing_kit_dispensing;
        
        private readonly DeadlineTaskCompletedOnTime deadline_task_completed_on_time;
        public DeadlineTaskCompletedOnTime DeadlineTaskCompletedOnTime => deadline_task_completed_on_time;
        
        private readonly TaskNumberOfTasksCompleted task_number_of_tasks_completed;
        public TaskNumberOfTasksCompleted TaskNumberOfTasksCompleted=> task_number_of_tasks_completed;
        
        private readonly TaskNumberOfUrgentTasksCompleted task_number_of_urgent_tasks_completed;
        public TaskNumberOfUrgentTasksCompleted TaskNumberOfUrgentTasksCompleted => task_number_of_urgent_tasks_completed;

        private readonly TaskSpeedOfTaskExecution task_speed_of_task_execution;
        public TaskSpeedOfTaskExecution TaskSpeedOfTaskExecution => task_speed_of_task_execution;

        private readonly TaskNumberOfTasksCreated task_number_of_tasks_created;
        public TaskNumberOfTasksCreated TaskNumberOfTasksCreated => task_number_of_tasks_created;

        private readonly AgreementNumberOfKitsIsAgreed agreement_number_of_kits_is_agreed;
        public AgreementNumberOfKitsIsAgreed AgreementNumberOfKitsIsAgreed => agreement_number_of_kits_is_agreed;

        private readonly AgreementKitMatchingSpeed agreement_kit_matching_speed;
        public AgreementKitMatchingSpeed AgreementKitMatchingSpeed => agreement_kit_matching_speed;
        
        private readonly OrgTimeForFun org_time_for_fun;
        public OrgTimeForFun OrgTimeForFun => org_time_for_fun;
        
        private readonly OrgInternetTime org_internet_time;
        public OrgInternetTime OrgInternetTime => org_internet_time;
        
        private readonly OrgTimeAwayFromWork org_time_away_from_work;
        public OrgTimeAwayFromWork OrgTimeAwayFromWork => org_time_away_from_work;
        
        private readonly OrgNumberOfTardiness org_number_of_tardiness;
        public OrgNumberOfTardiness OrgNumberOfTardiness => org_number_of_tardiness;
        
        private readonly OrgWorkOutsideHours org_work_outside_hours;
        public OrgWorkOutsideHours OrgWorkOutsideHours => org_work_outside_hours;
        
        private readonly OrgNumberDaysWorked org_number_days_worked;
        public OrgNumberDaysWorked OrgNumberDaysWorked => org_number_days_worked;
        
        private readonly OrgWorkingTimeUtilizationRate org_working_time_utilization_rate;
        public OrgWorkingTimeUtilizationRate OrgWorkingTimeUtilizationRate => org_working_time_utilization_rate;

        /// <summary>
        /// The setter raises no notification, so views see only the collection instance created in
        /// the constructor; rows appear through the collection's own change events.
        /// </summary>
        private ObservableCollection<PreviousPositionData> previous_pos_data;
        public ObservableCollection<PreviousPositionData> PreviousPosData
        {
            get => previous_pos_data;
            private set => previous_pos_data = value;
        }

        /// <summary>
        /// With a null snapshot the constructor returns at once. Every field keeps its default,
        /// PreviousPosData and SpiderChartData stay null, and no resize handler is attached.
        /// </summary>
        public PrivateProfileInfo(CommonPrivateProfileInfo pp_info)
        {
            if (pp_info == null) return;
            
            // The snapshot must be stored before LoadSpiderChartData runs, because that method
            // dereferences it.
            private_profile_info = pp_info;

            id_user = pp_info.IdUser;
            is_not_developer = pp_info.IsNotDevelopers;
            achievements_ids = pp_info.AchievementsIds;
            start_period = pp_info.StartPeriod;
            end_period = pp_info.EndPeriod;
            old_start_period = pp_info.OldStartPeriod;
            old_end_period = pp_info.OldEndPeriod;
            
            // The day rating combines today's position and total with yesterday's position and
            // total.
            current_day_rating = new CurrentDayRating(pp_info.CurrentDayRatingWithScore.Current, 
                pp_info.CurrentDayRatingWithScore.CurrentTotalNumber, pp_info.CurrentDayRatingWithScore.Yesterday, 
                pp_info.CurrentDayRatingWithScore.YesterdayTotalNumber);
            
            // These same six ranking values feed the two rows that LoadPreviousPosDataAsync
            // builds.
            ranking_position = new RankingPosition(pp_info.RankingPosition.Current, pp_info.RankingPosition.Score,
                pp_info.RankingPosition.TotalNumber, pp_info.RankingPosition.Old, pp_info.RankingPosition.OldScore,
                pp_info.RankingPosition.OldTotalNumber);

            number_of_stars = pp_info.NumberOfStars;

            // MedianLastMonth and MedianLastLastMonth come from the user-median group, not from
            // the ranking or organisation groups.
            median_last_month = pp_info.UserMedianFactor.UserMedian;
            median_last_last_month = pp_info.UserMedianFactor.OldUserMedian;

            // The factor object pairs the current and last-month medians with the tardiness and
            // time-for-fun factors and the business-trip bonus.
            user_median_factor = new UserMedianFactor(pp_info.UserMedianFactor.CurrentUserMedian, pp_info.UserMedianFactor.UserMedian,
                pp_info.UserMedianFactor.FactorTardiness, pp_info.UserMedianFactor.FactorTimeForFun, pp_info.UserMedianFactor.BusinessTripBonus);
            
            mentorship = new Mentorship(pp_info.Mentorship.Current, pp_info.Mentorship.Old,
                                        pp_info.Mentorship.ValueBeginnerUsers, pp_info.Mentorship.OldValueBeginnerUsers);

            dev_developed = new DevDeveloped(pp_info.DevDeveloped.Current, pp_info.DevDeveloped.Old);
            dev_joint_development = new DevJointDevelopment(pp_info.DevJointDevelopment.Current, pp_info.DevJointDevelopment.Old);
            // Contribution reads CurrentMonth and OldMonth from its Full group, where most other
            // development metrics read Current and Old.
            dev_contribution = new DevContribution(pp_info.DevContributionFull.CurrentMonth, pp_info.DevContributionFull.OldMonth);
            dev_work_outside_the_taldanex = new DevWorkOutsideTheTALDANEX(pp_info.DevWorkOutsideTheTALDANEX.Current, pp_info.DevWorkOutsideTheTALDANEX.Old);
            // The old-month count is cast to uint here. The current month and percent are passed
            // as they are.
            deadline_kit_was_developed_on_time = new DeadlineKitWasDevelopedOnTime(pp_info.DeadlineKitWasDevelopedOnTimeFull.CurrentMonth,
                (uint)pp_info.DeadlineKitWasDevelopedOnTimeFull.OldMonth, pp_info.DeadlineKitWasDevelopedOnTimeFull.Percent);
            // The kit dispensing ratios are taken from the deadline-kit group, not from a group of
            // their own.
            kit_developing_kit_dispensing = new KitDevelopingKitDispensing(pp_info.DeadlineKitWasDevelopedOnTimeFull.CurrentMonthKitDispensingEfficiencyRatio,
                pp_info.DeadlineKitWasDevelopedOnTimeFull.OldMonthKitDispensingEfficiencyRatio);
            deadline_task_completed_on_time = new DeadlineTaskCompletedOnTime(pp_info.DeadlineTaskCompletedOnTime.Current,
                pp_info.DeadlineTaskCompletedOnTime.Old, pp_info.DeadlineTaskCompletedOnTime.Percent);
            task_number_of_tasks_completed = new TaskNumberOfTasksCompleted(pp_info.TaskNumberOfTasksCompleted.Current, 
                pp_info.TaskNumberOfTasksCompleted.Old, pp_info.TaskNumberOfTasksCompleted.Percent);
            task_number_of_urgent_tasks_completed = new TaskNumberOfUrgentTasksCompleted(pp_info.TaskNumberOfUrgentTasksCompleted.Current,
                pp_info.TaskNumberOfUrgentTasksCompleted.Old, pp_info.TaskNumberOfUrgentTasksCompleted.Percent);
            task_speed_of_task_execution = new TaskSpeedOfTaskExecution(pp_info.TaskSpeedOfTaskExecution.Current,
                pp_info.TaskSpeedOfTaskExecution.Old);
            task_number_of_tasks_created = new TaskNumberOfTasksCreated(pp_info.TaskNumberOfTasksCreated.Current, 
                pp_info.TaskNumberOfTasksCreated.Old, pp_info.TaskNumberOfTasksCreated.Percent);
            agreement_number_of_kits_is_agreed = new AgreementNumberOfKitsIsAgreed(pp_info.AgreementNumberOfKitsIsAgreed.Current,
                pp_info.AgreementNumberOfKitsIsAgreed.Old, pp_info.AgreementNumberOfKitsIsAgreed.Percent);
            agreement_kit_matching_speed = new AgreementKitMatchingSpeed(pp_info.AgreementKitMatchingSpeed.Current, 
                pp_info.AgreementKitMatchingSpeed.Old);
            org_time_for_fun = new OrgTimeForFun(pp_info.OrgTimeForFun.Current, pp_info.OrgTimeForFun.Old,
                pp_info.OrgTimeForFun.Avg, pp_info.OrgTimeForFun.Median, pp_info.OrgTimeForFun.PenaltyTimes,
                pp_info.OrgTimeForFun.OldPenaltyTimes);
            org_internet_time = new OrgInternetTime(pp_info.OrgInternetTime.Current, pp_info.OrgInternetTime.Old,
                pp_info.OrgInternetTime.Avg, pp_info.OrgInternetTime.Median);
            org_time_away_from_work = new OrgTimeAwayFromWork(pp_info.OrgTimeAwayFromWork.Current, pp_info.OrgTimeAwayFromWork.Old, 
                pp_info.OrgTimeAwayFromWork.Median);
            org_number_of_tardiness = new OrgNumberOfTardiness(pp_info.OrgNumberOfTardiness.Current, pp_info.OrgNumberOfTardiness.Old, 
                pp_info.OrgNumberOfTardiness.Avg, pp_info.OrgNumberOfTardiness.Median, pp_info.OrgNumberOfTardiness.PenaltyTimes,
                pp_info.OrgNumberOfTardiness.OldPenaltyTimes);
            // Work outside hours is reported twice, by time and by files, for both the current and
            // the old period.
            org_work_outside_hours = new OrgWorkOutsideHours(pp_info.OrgWorkOutsideHours.CurrentByTime,
                pp_info.OrgWorkOutsideHours.OldByTime, pp_info.OrgWorkOutsideHours.CurrentByFiles,
                pp_info.OrgWorkOutsideHours.OldByFiles);
            org_number_days_worked = new OrgNumberDaysWorked(pp_info.NumberDaysWorked.CurrentMonth,
                pp_info.NumberDaysWorked.OldMonth);
            // The utilization rate reference value is read from the global server settings once,
            // here, and is not refreshed later.
            org_working_time_utilization_rate = new OrgWorkingTimeUtilizationRate(pp_info.WorkingTimeUtilizationRate.CurrentMonth,
                                                                                  pp_info.WorkingTimeUtilizationRate.OldMonth,
                                                                                  CoreLogicFactory.Instance.SystemLogic.GlobalServerCan().WorkingTimeUtilizationRate);

            // These five axes must be assigned before LoadSpiderChartData runs below, because the
            // chart takes them from these fields.
            prod_rose_development = new ProdRoseDevelopment(pp_info.ProdRoseDevelopmentFull.CurrentMonth, pp_info.ProdRoseDevelopmentFull.CurrentMonthMedian);
            prod_rose_team_work = new ProdRoseTeamWork(pp_info.ProdRoseTeamWorkFull.CurrentMonth, pp_info.ProdRoseTeamWorkFull.CurrentMonthMedian);
            prod_rose_gip_work = new ProdRoseGipWork(pp_info.ProdRoseGIPWorkFull.CurrentMonth, pp_info.ProdRoseGIPWorkFull.CurrentMonthMedian);
            prod_rose_self_organization = new ProdRoseSelfOrganization(pp_info.ProdRoseSelfOrganizationFull.CurrentMonth, pp_info.ProdRoseSelfOrganizationFull.CurrentMonthMedian);
            prod_rose_deadlines = new ProdRoseDeadlines(pp_info.ProdRoseDeadlinesFull.CurrentMonth, pp_info.ProdRoseDeadlinesFull.CurrentMonthMedian);

            // The collection must exist before LoadPreviousPosDataAsync starts, because that
            // method adds rows to it.
            PreviousPosData = new ObservableCollection<PreviousPositionData>();
            
            // The chart is built once here; later rebuilds come only from MainWindowOnSizeChanged.
            LoadSpiderChartData();
            
            // The task is not awaited. When the alternative-names flag is off, the method has no
            // await and both rows are added before this line returns. When it is on, rows are
            // added only after the score sums arrive, after construction has finished.
            LoadPreviousPosDataAsync(pp_info).ForgetSafely();

            //current period
            start_current_period = DateTime.Now;
            
            // The current-month organisation objects carry only current, average, median and
            // penalty values, with no old counterpart.
            org_time_for_fun_current_month = new OrgTimeForFunCurrentMonth(pp_info.OrgTimeForFunCurrentMonth.Current,
                                                                           pp_info.OrgTimeForFunCurrentMonth.Avg,
                                                                           pp_info.OrgTimeForFunCurrentMonth.Median,
                                                                           pp_info.OrgTimeForFunCurrentMonth.PenaltyTimes);
            org_internet_time_current_month = new OrgInternetTimeCurrentMonth(pp_info.OrgInternetTimeCurrentMonth.Current,
                                                                              pp_info.OrgInternetTimeCurrentMonth.Avg,
                                                                              pp_info.OrgInternetTimeCurrentMonth.Median);
            org_time_away_from_work_current_month = new OrgTimeAwayFromWorkCurrentMonth(pp_info.OrgTimeAwayFromWorkCurrentMonth.Current,
                                                                                        pp_info.OrgTimeAwayFromWorkCurrentMonth.Median);
            org_number_of_tardiness_current_month = new OrgNumberOfTardinessCurrentMonth(pp_info.OrgNumberOfTardinessCurrentMonth.Current,
                                                                                         pp_info.OrgNumberOfTardinessCurrentMonth.Avg,
                                                                                         pp_info.OrgNumberOfTardinessCurrentMonth.Median,
                                                                                         pp_info.OrgNumberOfTardinessCurrentMonth.PenaltyTimes);
            org_work_outside_hours_current_month = new OrgWorkOutsideHoursCurrentMonth(pp_info.OrgWorkOutsideHoursCurrentMonth.CurrentByTime,
                                                                                       pp_info.OrgWorkOutsideHoursCurrentMonth.CurrentByFiles);
            // The current-period days-worked figure reads NumberDaysWorked.CurrentDay, not
            // CurrentMonth.
            org_number_days_worked_current = new OrgNumberDaysWorkedCurrentMonth(pp_info.NumberDaysWorked.CurrentDay);
            // The current-day utilization rate is paired with the same global server reference
            // value as the monthly one, fetched again here.
            org_working_time_utilization_rate_current_month = new OrgWorkingTimeUtilizationRateCurrentMonth(pp_info.WorkingTimeUtilizationRate.CurrentDay, 
                                                                                                            CoreLogicFactory.Instance.SystemLogic.GlobalServerCan().WorkingTimeUtilizationRate);

            median_current_month = pp_info.UserMedianFactor.CurrentUserMedian;
            
            //events subscribe
            System.Windows.Application.Current.MainWindow.SizeChanged += MainWindowOnSizeChanged;
        }

        /// <summary>
        /// Adds exactly two rows, the latest period (StartPeriod, current rank) first and the older
        /// period (OldStartPeriod, old rank) second. The rows differ only in whether the score cell
        /// also gets the sum of all users' scores for that month.
        /// </summary>
        private async Task LoadPreviousPosDataAsync(CommonPrivateProfileInfo pp_info)
        {
            // The flag is read again on each call, not cached, so the chosen branch reflects the
            // server setting at the time of the call.
            var alternative_names_rating = CoreLogicFactory.Instance.SystemLogic.GlobalServerCan().AlternativeNamesRating;
            
            if (alternative_names_rating)
            {
                // The await has no ConfigureAwait, so the following Add calls run on the captured
                // synchronization context, which is the UI thread when the view model is built
                // there.
                CommonPrivateProfileInfo.RSumScoreAllUsers scores = 
                    await CoreLogicFactory.Instance.ProfileSummaryTableLogic.GetSumScoreAllUsersAsync();
                // The last-month sum goes with the current row and the before-last-month sum with
                // the old row. For example, with sums of 500 and 450, the current row's score cell
                // gets its own score and 500, and the old row's gets its own score and 450.
                int total_last_month_score = scores.LastMonthScoreSum;
                int tot_before_last_month_score = scores.BeforeLastMonthScoreSum;
                PreviousPosData.Add(new PreviousPositionData(StartPeriod, 
                    pp_info.RankingPosition.Current, 
                    pp_info.RankingPosition.Score, total_last_month_score, pp_info.RankingPosition.TotalNumber));
            
                PreviousPosData.Add(new PreviousPositionData(OldStartPeriod, 
                    pp_info.RankingPosition.Old, 
                    pp_info.RankingPosition.OldScore, tot_before_last_month_score,
                    pp_info.RankingPosition.OldTotalNumber));
            }
            else
            {
                // Without the flag, the four-argument constructor is used and the score cell gets
                // only the user's own score.
                PreviousPosData.Add(new PreviousPositionData(StartPeriod, 
                    pp_info.RankingPosition.Current, 
                    pp_info.RankingPosition.Score, pp_info.RankingPosition.TotalNumber));
            
                PreviousPosData.Add(new PreviousPositionData(OldStartPeriod, 
                    pp_info.RankingPosition.Old, 
                    pp_info.RankingPosition.OldScore,
                    pp_info.RankingPosition.OldTotalNumber));
            }
        }

        /// <summary>
        /// Every resize event rebuilds the whole chart, including three new prod-rose objects, so a
        /// drag-resize creates one SpiderChartDataViewModel per event.
        /// </summary>
        private void MainWindowOnSizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            LoadSpiderChartData();
        }

        /// <summary>
        /// Delegation, agreement and their joint value are rebuilt from the stored snapshot on each
        /// call, while the other five axes reuse the fields built in the constructor.
        /// </summary>
        private void LoadSpiderChartData()
        {
            var delegation = new ProdRoseDelegation(private_profile_info.ProdRoseDelegationFull.CurrentMonth,
                private_profile_info.ProdRoseDelegationFull.CurrentMonthMedian);
            
            var agreement = new ProdRoseAgreement(private_profile_info.ProdRoseAgreementFull.CurrentMonth,
                private_profile_info.ProdRoseAgreementFull.CurrentMonthMedian);
            
            var joint_delegation_and_agreement = 
                new ProdRoseDelegationAndAgreement(private_profile_info.ProdRoseDelegationAndAgreementFull.CurrentMonth,
                private_profile_info.ProdRoseDelegationAndAgreementFull.CurrentMonthMedian);
            
            // The arguments are positional: joint delegation and agreement goes fifth, between
            // self-organisation and deadlines, and delegation and agreement go last, so this order
            // must match the SpiderChartDataViewModel constructor.
            SpiderChartData = new SpiderChartDataViewModel(
                prod_rose_development,
                prod_rose_team_work,
                prod_rose_gip_work,
                prod_rose_self_organization,
                joint_delegation_and_agreement,
                prod_rose_deadlines,
                delegation,
                agreement);
        }

        /// <summary>
        /// Removing the handler ends the main window's reference to this instance through the
        /// event. It requires Application.Current.MainWindow to be non-null at dispose time, just
        /// as the constructor required it.
        /// </summary>
        protected override void SafeDispose()
        {
            System.Windows.Application.Current.MainWindow.SizeChanged -= MainWindowOnSizeChanged;
        }
        
        /// <summary>
        /// Holds one row of the previous-position list: a period start, a ranking position, a total
        /// count and a score cell.
        /// </summary>
        public class PreviousPositionData
        {
            private readonly ushort ranking_position;
            public ushort RankingPosition => ranking_position;

            private readonly ScoreCellFlagData score;
            public ScoreCellFlagData Score => score;

            private readonly DateTime start_period;
            private readonly ushort total_number;

            public ushort TotalNumber => total_number;
            public DateTime StartPeriod => start_period;

            /// <summary>
            /// The label is formatted on each read with the current culture as the full month name
            /// followed by the four-digit year, so it follows culture changes made after
            /// construction.
            /// </summary>
            public string Month => start_period.ToString("MMMM yyyy", System.Globalization.CultureInfo.CurrentCulture);

            /// <summary>
            /// Used when all-user score sums are not requested; the score cell gets only the user's
            /// score.
            /// </summary>
            public PreviousPositionData(DateTime day_of_period, ushort ranking_position, int score, ushort total_number)
            {
                start_period = day_of_period;
                this.ranking_position = ranking_position;
                this.score = new ScoreCellFlagData(score);
                this.total_number = total_number;
            }
            
            /// <summary>
            /// Used with all-user score sums; the score cell gets both the user's score and the sum
            /// for that month.
            /// </summary>
            public PreviousPositionData(DateTime day_of_period, ushort ranking_position, int score,
                int total_score, ushort total_number)
            {
                start_period = day_of_period;
                this.ranking_position = ranking_position;
                this.score = new ScoreCellFlagData(score, total_score);
                this.total_number = total_number;
            }

            /// <summary>
            /// For a row with rank 3, this gives "RankingPosition: 3, Month: " followed by the
            /// Month label.
            /// </summary>
            public override string ToString()
            {
                return $"{nameof(RankingPosition)}: {RankingPosition}, {nameof(Month)}: {Month}";
            }
        }
        
    }
}
