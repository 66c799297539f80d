/*
 * Builds the summary table of private profiles for the previous month. InitAsync loads all
 * profiles and rejects the batch if any public property value is NaN. It then sorts ranked users
 * first, fetches each user concurrently, and turns every profile into a SummaryTableRow through
 * ConfigurePrivateProfileInfo and SetScoreInfo. Once the rows exist it fills the remaining
 * sections, with league data matched back to rows by user id. UtilizationRateFlag, GipTableFlag,
 * LeagueFlag and ServerFlags come from the base class and decide which columns get values and how
 * scores are shown.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using ClientDialogControl;
using ClientExtensions;
using ClientExtensions.Helpers;
using ClientUserControls.AbstractClasses.ProfilesSummaryTable;
using ClientUserControls.Helpers.PrivateProfile;
using ClientUserControls.ViewModels.Analytics.ProfilesSummaryTableTab.CommonItem.FlagDynamicData;
using ClientUserControls.ViewModels.Profiles.CommonItems.PrivateProfile.PropertyClasses.LastMonth;
using ClientUserControls.ViewModels.TopRightPanel.TopRightPanelItems.League;
using ClientUserControls.ViewModels.TopRightPanel.TopRightPanelItems.League.Positions;
using CoreLogicC;
using Extensions;
using Extensions.CommonTypes.Analytics;
using Extensions.CommonTypes.GeneralType;
using Extensions.Enums;
using Extensions.Enums.BackEnd;
using Extensions.Helpers;
using Extensions.Interfaces.Logic.MainServer;
using Humanizer;

namespace ClientUserControls.ViewModels.Analytics.ProfilesSummaryTableTab.CommonItem.Tables
{
    public sealed class LastMonthTable : SummaryTableBase
    {
        public LastMonthTable()
        {
            TableType = SummaryProfilesTableType.LastMonth;

            SetTableName();
        }

        protected override void SetTableName()
        {
            // Full name of the previous month in the current culture. AddMonths clamps the day, so
            // on 31 March it gives 28 or 29 February and still yields February.
            TableName = DateTime.Now.AddMonths(-1).ToString("MMMM");
        }

        /// <summary>
        /// Copies the profile's month values into a new row, each as display text plus raw value.
        /// Most values use two decimals in the current culture. The DevWorkOutsideTheTALDANEX share
        /// uses one decimal with a percent sign, counts use plain ToString, and durations go
        /// through TimeSpanHelper.HumanizeTimeSpan. Throws ArgumentNullException when pp_info is
        /// null; common_user is passed to the row as given.
        /// </summary>
        private protected override SummaryTableRow ConfigurePrivateProfileInfo(CommonPrivateProfileInfo pp_info, CommonUser common_user)
        {
            if (pp_info == null) throw new ArgumentNullException(nameof(pp_info));

            SummaryTableRow row = new(pp_info, common_user)
            {
                RankingPositionExInfoVisible = true,

                RankingPosition = new RankingPosition(pp_info.RankingPosition.Current, pp_info.RankingPosition.Score,
                    pp_info.RankingPosition.TotalNumber, pp_info.RankingPosition.Old,
                    pp_info.RankingPosition.OldScore, pp_info.RankingPosition.OldTotalNumber),

                ProdRoseDevelopment = new TwoPropClass<string, double>(
                    pp_info.ProdRoseDevelopmentFull.CurrentMonth.ToString("0.00", CultureInfo.CurrentCulture),
                    pp_info.ProdRoseDevelopmentFull.CurrentMonth),
                DevContribution = new TwoPropClass<string, double>(
                    pp_info.DevContributionFull.CurrentMonth.ToString("0.00", CultureInfo.CurrentCulture),
                    pp_info.DevContributionFull.CurrentMonth),
                ProdRoseDeadlines = new TwoPropClass<string, double>(
                    pp_info.ProdRoseDeadlinesFull.CurrentMonth.ToString("0.00", CultureInfo.CurrentCulture),
                    pp_info.ProdRoseDeadlinesFull.CurrentMonth),
                ProdRoseSelfOrganization = new TwoPropClass<string, double>(
                    pp_info.ProdRoseSelfOrganizationFull.CurrentMonth.ToString("0.00", CultureInfo.CurrentCulture),
                    pp_info.ProdRoseSelfOrganizationFull.CurrentMonth),
                ProdRoseTeamWork = new TwoPropClass<string, double>(
                    pp_info.ProdRoseTeamWorkFull.CurrentMonth.ToString("0.00", CultureInfo.CurrentCulture),
                    pp_info.ProdRoseTeamWorkFull.CurrentMonth),
                DevWorkOutsideTheTALDANEX = new TwoPropClass<string, double>(
                    pp_info.DevWorkOutsideTheTALDANEX.Current.ToString("0.0", CultureInfo.CurrentCulture) + "%",
                    pp_info.DevWorkOutsideTheTALDANEX.Current),
                DeadlineKitWasDevelopedOnTime = new TwoPropClass<string, double>(
                    pp_info.DeadlineKitWasDevelopedOnTimeFull.CurrentMonth.ToString("0.00", CultureInfo.CurrentCulture),
                    pp_info.DeadlineKitWasDevelopedOnTimeFull.CurrentMonth),
                KitDispensingEfficiencyRatio = new TwoPropClass<string, double>(
                    pp_info.DeadlineKitWasDevelopedOnTimeFull.CurrentMonthKitDispensingEfficiencyRatio.ToString("0.00", CultureInfo.CurrentCulture),
                    pp_info.DeadlineKitWasDevelopedOnTimeFull.CurrentMonthKitDispensingEfficiencyRatio),
                DevDeveloped = new TwoPropClass<string, uint>(pp_info.DevDeveloped.Current.ToString(), pp_info.DevDeveloped.Current),
                AgreementNumberOfKitsIsAgreed = new TwoPropClass<string, uint>(
                    pp_info.AgreementNumberOfKitsIsAgreed.Current.ToString(), pp_info.AgreementNumberOfKitsIsAgreed.Current),
                AgreementNumberOfKitsIsAgreedPercent = new TwoPropClass<string, double>(
                    pp_info.AgreementNumberOfKitsIsAgreed.Percent + "%", pp_info.AgreementNumberOfKitsIsAgreed.Percent),
                OrgTimeForFun = new TwoPropClass<string, TimeSpan>(TimeSpanHelper.HumanizeTimeSpan(pp_info.OrgTimeForFun.Current),
                    pp_info.OrgTimeForFun.Current),
                NumberDaysWorked = new TwoPropClass<string, double>(
                    pp_info.NumberDaysWorked.CurrentMonth.ToString("0.00"), pp_info.NumberDaysWorked.CurrentMonth),

                OrgWorkingTimeUtilizationRate = new TwoPropVisibilityClass<string, double>(
                    pp_info.WorkingTimeUtilizationRate.CurrentMonth.ToString(), pp_info.WorkingTimeUtilizationRate.CurrentMonth,
                    UtilizationRateFlag),
                OrgNumberOfTardiness = new TwoPropClass<string, uint>(pp_info.OrgNumberOfTardiness.Current.ToString(), pp_info.OrgNumberOfTardiness.Current),
                OrgNumberOfTardinessAvg = new TwoPropClass<string, TimeSpan>(
                    TimeSpanHelper.HumanizeTimeSpan(pp_info.OrgNumberOfTardiness.Avg), pp_info.OrgNumberOfTardiness.Avg),
                OrgWorkOutsideHoursCurrentByFiles = new TwoPropClass<string, TimeSpan>(
                    TimeSpanHelper.HumanizeTimeSpan(pp_info.OrgWorkOutsideHours.CurrentByFiles), pp_info.OrgWorkOutsideHours.CurrentByFiles),
                OrgWorkOutsideHoursCurrentByTime = new TwoPropClass<string, TimeSpan>(
                    TimeSpanHelper.HumanizeTimeSpan(pp_info.OrgWorkOutsideHours.CurrentByTime), pp_info.OrgWorkOutsideHours.CurrentByTime),
            };

            // Replaces the utilization value set in the initializer: with the flag on it becomes
            // two-decimal text marked visible, with the flag off the cell is null.
            if (UtilizationRateFlag)
            {
                row.OrgWorkingTimeUtilizationRate = new TwoPropVisibilityClass<string, double>(
                    pp_info.WorkingTimeUtilizationRate.CurrentMonth.ToString("0.00", CultureInfo.CurrentCulture), pp_info.WorkingTimeUtilizationRate.CurrentMonth,
                    true);
            }
            else
                row.OrgWorkingTimeUtilizationRate = null;

            // GipTableFlag picks one of two column sets: either GIP work plus combined
            // delegation-and-agreement, or delegation and agreement separately. The pair not in
            // use is set to null.
            if (GipTableFlag)
            {
                row.ProdRoseDelegation = null;
                row.ProdRoseAgreement = null;

                row.ProdRoseGipWork = new TwoPropVisibilityClass<string, double>(
                    pp_info.ProdRoseGIPWorkFull.CurrentMonth.ToString("0.00", CultureInfo.CurrentCulture),
                    pp_info.ProdRoseGIPWorkFull.CurrentMonth, true);
                row.ProdRoseDelegationAndAgreement = new TwoPropVisibilityClass<string, double>(
                    pp_info.ProdRoseDelegationAndAgreementFull.CurrentMonth.ToString("0.00", CultureInfo.CurrentCulture),
                    pp_info.ProdRoseDelegationAndAgreementFull.CurrentMonth, true);
            }
            else
            {
                row.ProdRoseGipWork = null;
                row.ProdRoseDelegationAndAgreement = null;

                row.ProdRoseDelegation = new TwoPropVisibilityClass<string, double>(
                    pp_info.ProdRoseDelegationFull.CurrentMonth.ToString("0.00", CultureInfo.CurrentCulture),
                    pp_info.ProdRoseDelegationFull.CurrentMonth, true);
                row.ProdRoseAgreement = new TwoPropVisibilityClass<string, double>(
                    pp_info.ProdRoseAgreementFull.CurrentMonth.ToString("0.00", CultureInfo.CurrentCulture),
                    pp_info.ProdRoseAgreementFull.CurrentMonth, true);
            }

            return row;
        }

        /// <summary>
        /// Rows are cleared and rebuilt first because InitLeagueInfoAsync, called later, looks rows
        /// up in PrivateProfilesRows. An empty profile list returns right after the clear, leaving
        /// an empty table and skipping every later step, including the notification.
        /// </summary>
        protected override async Task InitAsync()
        {
            if (PrivateProfilesRows == null) throw new ArgumentNullException(nameof(PrivateProfilesRows));
            if (SummaryTableLogic == null) throw new ArgumentNullException(nameof(SummaryTableLogic));
            PrivateProfilesRows.Clear();

            // The logic object stays alive across all awaits below and is disposed only after the
            // last step finishes.
            using (IGeneralInfoLogic general_info_logic = CoreLogicFactory.Instance.GeneralInfoLogic)
            {
                CommonPrivateProfileInfo[] common_private_profile_infos =
                    await GeneralClass.ExecuteWithDelayAsync(SummaryTableLogic.GetPrivateProfilesAsync());

                if (common_private_profile_infos.Length == 0)
                    return;
                
                // Gathers every public property of every profile, paired with its owner, so one
                // bad value anywhere aborts the whole load before any row is added.
                List<(object, PropertyInfo)> props = new();
                foreach (var profile in common_private_profile_infos)
                {
                    props.AddRange(ReflectionHelper.GetPublicProperties(profile));
                }

                var values_from_props = ReflectionHelper.GetValuesFormPropertyInfos(props);
                // Only double values are checked; throwing here leaves PrivateProfilesRows already
                // cleared.
                var any_nan = values_from_props.OfType<double>().Any(double.IsNaN);
                if (any_nan)
                {
                    throw new ArgumentException("GetPrivateProfilesAsync одно из значений пришло NaN");
                }
                
                // False sorts before true, so profiles with a nonzero position come first in
                // ascending order and unranked ones (position 0) go last: positions 0, 3, 1 become
                // 1, 3, 0.
                CommonPrivateProfileInfo[] sorted_profiles = common_private_profile_infos.OrderBy(p => p.RankingPosition.Current == 0)
                    .ThenBy(p => p.RankingPosition.Current).ToArray();

                // One request per profile, all started together and awaited as a group; if any
                // request fails, WhenAll throws and no rows are built.
                Task<CommonUser>[] common_user_tasks =
                    sorted_profiles.Select(i => general_info_logic.GetUserByIdAsync(i.IdUser)).ToArray();
                CommonUser[] users = await Task.WhenAll(common_user_tasks);

                CommonPrivateProfileInfo.RSumScoreAllUsers scores = await SummaryTableLogic.GetSumScoreAllUsersAsync();
                // The month's total of all users' scores, used as the denominator for percentage
                // scores.
                int sum_of_scores = scores.LastMonthScoreSum;

                foreach (CommonPrivateProfileInfo profile_info in sorted_profiles)
                {
                    // Single throws unless exactly one entry in users has this profile's id.
                    SummaryTableRow private_row_info = ConfigurePrivateProfileInfo(profile_info,
                        users.Single(u => u.Id == profile_info.IdUser));

                    SetScoreInfo(private_row_info, profile_info, sum_of_scores);

                    PrivateProfilesRows.Add(private_row_info);
                }

                // These two steps run concurrently; the ones after them run one at a time in the
                // order shown.
                await Task.WhenAll(InitProductivityOverTimeAsync(),
                    InitHistoriesRatingAsync(DateScope.Month));
                

                await InitInvalidProjectsAsync();

                await InitExceedingMediansAsync();

                await InitDecreasedProductivityAsync();

                await InitLeagueInfoAsync();

                // Called only after every section has been filled.
                NotifyAnalyticNotification();
            }
        }

        /// <summary>
        /// Attaches league data to existing rows, so it must run after the rows are built. A null
        /// result changes nothing. Leagues for users without a row are skipped by the
        /// null-conditional call, while two rows with the same user make SingleOrDefault throw.
        /// </summary>
        protected override async Task InitLeagueInfoAsync()
        {
            if (PrivateProfilesRows == null) throw new ArgumentNullException(nameof(PrivateProfilesRows));

            CommonLeagueInfo[] common_league_infos =
                await summary_table_logic.GetCommonLeagueInfosAsync();
            if (common_league_infos != null)
            {
                foreach (CommonLeagueInfo league_info in common_league_infos)
                {
                    SummaryTableRow row = PrivateProfilesRows.SingleOrDefault(p =>
                        p.PrivateProfileInfo.IdUser == league_info.IdUser);
                    // Only two position types come from here: NotRanking when last month's league
                    // type is NotRanking, and NoChange for every other type.
                    LeaguePositionType league_position_type = league_info.LastMonthInfo.LastMonthLeagueType ==
                                                              CommonLeagueInfo.ELeagueType.NotRanking
                        ? LeaguePositionType.NotRanking
                        : LeaguePositionType.NoChange;

                    row?.LoadLeagueInfo(new LeagueInfo(league_info, league_position_type, LeagueFlag), LeagueFlag);
                }
            }
        }

        /// <summary>
        /// With AlternativeNamesRating the cell shows the user's share of sum_of_scores as a
        /// percentage, e.g. 30 of 120 gives 25.000; otherwise it shows the raw score and
        /// sum_of_scores is unused.
        /// </summary>
        protected override void SetScoreInfo(SummaryTableRow row_info, CommonPrivateProfileInfo profile_info, int sum_of_scores)
        {
            if (ServerFlags.AlternativeNamesRating)
            {
                row_info.Score = new ScoreCellFlagData(profile_info.RankingPosition.Score, sum_of_scores);
            }
            else
            {
                row_info.Score = new ScoreCellFlagData(profile_info.RankingPosition.Score);
            }
        }
    }
}
