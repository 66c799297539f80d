/*
 * Builds the "current day" summary table: one row per private profile, filled with each metric's
 * current-day value as both a formatted string and the raw number. InitAsync drives the flow. It
 * clears the rows, loads all profiles, rejects the batch if any value is NaN, and sorts the
 * profiles by day rank. It then fetches each user, builds rows through ConfigurePrivateProfileInfo
 * and SetScoreInfo, and finally runs the base-class loaders and InitLeagueInfoAsync. Several
 * columns depend on inherited flags (CurrentDayPointsFlag, UtilizationRateFlag, GipTableFlag,
 * LeagueFlag) and on ServerFlags.AlternativeNamesRating.
 */
using ClientExtensions;
using ClientUserControls.AbstractClasses.ProfilesSummaryTable;
using ClientUserControls.ViewModels.Profiles.CommonItems.PrivateProfile.PropertyClasses.LastMonth;
using CoreLogicC;
using Extensions;
using Extensions.CommonTypes.Analytics;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace ClientUserControls.ViewModels.Analytics.ProfilesSummaryTableTab.CommonItem.Tables
{
    /// <summary>
    /// Таблица с показателями за текущий день
    /// </summary>
    public sealed class DayTable : SummaryTableBase
    {
        /// <summary>
        /// Экземпляр
        /// </summary>
        public DayTable()
        {
            // The table type is set before the name so the instance is fully identified as the day
            // variant as soon as construction ends.
            TableType = SummaryProfilesTableType.Day;

            // The name is assigned through the overridable SetTableName rather than directly, so
            // each table variant supplies its own caption.
            SetTableName();
        }

        #region Методы

        /// <summary>
        /// Задает имя для таблицы
        /// </summary>
        protected override void SetTableName()
        {
            // Fixed caption shown for this table, meaning "current day".
            TableName = "Текущий день";
        }

        /// <summary>
        /// Задает информацию для строки с приватным профилем
        /// </summary>
        /// <param name="pp_info">Приватный профиль пользователя</param>
        /// <param name="common_user">Пользователь</param>
        /// <returns>Строка с данными от приватного профиля</returns>
        private protected override SummaryTableRow ConfigurePrivateProfileInfo(CommonPrivateProfileInfo pp_info,
            Extensions.CommonTypes.GeneralType.CommonUser common_user)
        {
            // Every cell below reads from pp_info, so a null profile is rejected up front instead
            // of failing partway through the initializer.
            if (pp_info is null)
                throw new ArgumentNullException(nameof(pp_info));

            //Собирает данные из приватного профиля в строку таблицы
            var row = new SummaryTableRow(pp_info, common_user)
            {
                RankingPositionExInfoVisible = true,
                ProdRoseDevelopment = new TwoPropClass<string, double>
                    (pp_info.ProdRoseDevelopmentFull.CurrentDay.ToString("0.00", System.Globalization.CultureInfo.CurrentCulture),
                    pp_info.ProdRoseDevelopmentFull.CurrentDay),
                DevContribution = new TwoPropClass<string, double>
                    (pp_info.DevContributionFull.CurrentDay.ToString("0.00", System.Globalization.CultureInfo.CurrentCulture),
                    pp_info.DevContributionFull.CurrentDay),
                ProdRoseDeadlines = new TwoPropClass<string, double>
                    (pp_info.ProdRoseDeadlinesFull.CurrentDay.ToString("0.00", System.Globalization.CultureInfo.CurrentCulture),
                    pp_info.ProdRoseDeadlinesFull.CurrentDay),
                ProdRoseSelfOrganization = new TwoPropClass<string, double>
                    (pp_info.ProdRoseSelfOrganizationFull.CurrentDay.ToString("0.00", System.Globalization.CultureInfo.CurrentCulture),
                    pp_info.ProdRoseSelfOrganizationFull.CurrentDay),
                ProdRoseTeamWork = new TwoPropClass<string, double>
                    (pp_info.ProdRoseTeamWorkFull.CurrentDay.ToString("0.00", System.Globalization.CultureInfo.CurrentCulture),
                    pp_info.ProdRoseTeamWorkFull.CurrentDay),
                DevWorkOutsideTheTALDANEX =
                    new TwoPropClass<string, double>(pp_info.CurrentDayDevWorkOutsideTheTALDANEX.ToString("0.0",
                        System.Globalization.CultureInfo.CurrentCulture) + "%",
                        pp_info.CurrentDayDevWorkOutsideTheTALDANEX),
                DeadlineKitWasDevelopedOnTime = new TwoPropClass<string, double>(pp_info.DeadlineKitWasDevelopedOnTimeFull.CurrentDay.ToString(System.Globalization.CultureInfo.CurrentCulture),
                    pp_info.DeadlineKitWasDevelopedOnTimeFull.CurrentDay),
                KitDispensingEfficiencyRatio = new TwoPropClass<string, double>(pp_info.DeadlineKitWasDevelopedOnTimeFull.CurrentDayKitDispensingEfficiencyRatio.ToString("0.00",
                    System.Globalization.CultureInfo.CurrentCulture), pp_info.DeadlineKitWasDevelopedOnTimeFull.CurrentDayKitDispensingEfficiencyRatio),
                DevDeveloped = new TwoPropClass<string, uint>(pp_info.CurrentDayDevDeveloped.ToString(),
                    pp_info.CurrentDayDevDeveloped),
                AgreementNumberOfKitsIsAgreed = new TwoPropClass<string, uint>
                    (pp_info.CurrentDayAgreementNumberOfKitsIsAgreed.ToString(),
                    pp_info.CurrentDayAgreementNumberOfKitsIsAgreed),
                AgreementNumberOfKitsIsAgreedPercent = new TwoPropClass<string, double>("-", 0),
                OrgTimeForFun = new TwoPropClass<string, TimeSpan>(Helpers.PrivateProfile.TimeSpanHelper.HumanizeTimeSpan(
                    pp_info.OrgTimeForFunCurrentMonth.Current,
                    "один", "1",
                    "ru-RU"), pp_info.OrgTimeForFunCurrentMonth.Current),
                NumberDaysWorked = new TwoPropClass<string, double> (pp_info.NumberDaysWorked.CurrentDay.ToString
                    ("0.00", System.Globalization.CultureInfo.CurrentCulture),
                        pp_info.NumberDaysWorked.CurrentDay),
                OrgNumberOfTardiness = new TwoPropClass<string, uint>(pp_info.OrgNumberOfTardinessCurrentMonth.Current.ToString(),
                    pp_info.OrgNumberOfTardinessCurrentMonth.Current),
                OrgNumberOfTardinessAvg = new TwoPropClass<string, TimeSpan>(Helpers.PrivateProfile.TimeSpanHelper.HumanizeTimeSpan(pp_info.OrgNumberOfTardinessCurrentMonth.Avg, "один", "1", "ru-RU"),
                    pp_info.OrgNumberOfTardinessCurrentMonth.Avg),
                OrgWorkOutsideHoursCurrentByFiles = new TwoPropClass<string, TimeSpan>(Helpers.PrivateProfile.TimeSpanHelper.HumanizeTimeSpan(pp_info.OrgWorkOutsideHoursCurrentMonth.CurrentByFiles, "один", "1", "ru-RU"),
                    pp_info.OrgWorkOutsideHoursCurrentMonth.CurrentByFiles),
                OrgWorkOutsideHoursCurrentByTime = new TwoPropClass<string, TimeSpan>(Helpers.PrivateProfile.TimeSpanHelper.HumanizeTimeSpan(pp_info.OrgWorkOutsideHoursCurrentMonth.CurrentByTime, "один", "1", "ru-RU"),
                    pp_info.OrgWorkOutsideHoursCurrentMonth.CurrentByTime)
            };

            #region Флаги

            #region Рэнг

            //Если этот флаг активен, мы можем показать сколько очков он
            //заработал за текущий день, что дает возможность оценить
            //вклад каждого разработчика в обшее дело
            var score = CurrentDayPointsFlag ? pp_info.CurrentDayRatingWithScore.CurrentScore : 0;


            //Позовляет отобразить, насколько изменяется рэнг каждого пи
            row.RankingPosition = new RankingPosition(
                    pp_info.CurrentDayRatingWithScore.Current, score, pp_info.CurrentDayRatingWithScore.CurrentTotalNumber,
                    pp_info.CurrentDayRatingWithScore.Yesterday,
                    pp_info.CurrentDayRatingWithScore.YesterdayScore,
                    pp_info.CurrentDayRatingWithScore.YesterdayTotalNumber);

            #endregion

            #region Коэффициент загруженности

            //Коэффициент загруженности
            if (UtilizationRateFlag)
            {
                // The utilization cell is created as visible only when UtilizationRateFlag is set,
                // for example the value 0.8 becomes "0.80" with the current culture's decimal
                // separator.
                row.OrgWorkingTimeUtilizationRate =
                    new TwoPropVisibilityClass<string, double>(
                        pp_info.WorkingTimeUtilizationRate.CurrentDay.ToString("0.00",
                            System.Globalization.CultureInfo.CurrentCulture),
                        pp_info.WorkingTimeUtilizationRate.CurrentDay, true);
            }
            else
            {
                // With the flag off the cell is left without a value object instead of holding a
                // stale one from a previous configuration.
                row.OrgWorkingTimeUtilizationRate = null;
            }
            #endregion

            #region Роза производства

            //Скрывает или отображает столбцы розы производства в зависимости от того является ли
            //разработчик гипом или нет
            if (GipTableFlag)
            {
                // In the GIP layout the separate delegation and agreement cells are cleared,
                // because they are replaced by the combined cell set below.
                row.ProdRoseDelegation = null;
                // Cleared for the same reason as delegation: only one of the two column layouts
                // may carry values at a time.
                row.ProdRoseAgreement = null;
                // GIP-only column with the current-day GIP work value, formatted to two decimals.
                row.ProdRoseGipWork = new TwoPropVisibilityClass<string, double>(
                    pp_info.ProdRoseGIPWorkFull.CurrentDay.ToString("0.00",
                        System.Globalization.CultureInfo.CurrentCulture),
                        pp_info.ProdRoseGIPWorkFull.CurrentDay, true);
                // Combined delegation-and-agreement value, which in the GIP layout takes the place
                // of the two separate columns.
                row.ProdRoseDelegationAndAgreement =
                    new TwoPropVisibilityClass<string, double>(pp_info.ProdRoseDelegationAndAgreementFull.CurrentDay.ToString("0.00",
                        System.Globalization.CultureInfo.CurrentCulture),
                        pp_info.ProdRoseDelegationAndAgreementFull.CurrentDay, true);
            }
            else
            {
                // Outside the GIP layout the GIP-specific cells are cleared so that exactly one
                // set of production-rose columns holds data.
                row.ProdRoseGipWork = null;
                // Cleared together with the GIP work cell; the two separate columns below take its
                // place.
                row.ProdRoseDelegationAndAgreement = null;
                // Separate delegation column for the non-GIP layout, current-day value to two
                // decimals.
                row.ProdRoseDelegation = new TwoPropVisibilityClass<string, double>(
                    pp_info.ProdRoseDelegationFull.CurrentDay.ToString("0.00",
                        System.Globalization.CultureInfo.CurrentCulture),
                        pp_info.ProdRoseDelegationFull.CurrentDay, true);
                // Separate agreement column, paired with delegation above.
                row.ProdRoseAgreement =
                    new TwoPropVisibilityClass<string, double>(pp_info.ProdRoseAgreementFull.CurrentDay.ToString("0.00",
                        System.Globalization.CultureInfo.CurrentCulture),
                        pp_info.ProdRoseAgreementFull.CurrentDay, true);
            }
            #endregion

            #endregion

            // The row is returned to the caller, InitAsync, which still sets its score cell and
            // then adds it to the table.
            return row;
        }

        /// <summary>
        /// Задает информацию для каждой строки
        /// </summary>
        /// <returns>Задача</returns>
        protected override async Task InitAsync()
        {
            // The row collection must exist, because it is cleared and filled below.
            ThrowExceptionIfNull(PrivateProfilesRows, nameof(PrivateProfilesRows));

            // SummaryTableLogic supplies both the profiles and the score totals, so it is checked
            // before any await.
            ThrowExceptionIfNull(SummaryTableLogic, nameof(SummaryTableLogic));

            // Old rows are removed first, so a failure later in this method leaves the table empty
            // rather than mixed with stale rows.
            PrivateProfilesRows.Clear();

            // The using declaration disposes this logic object only when the method ends, after
            // every user lookup started from it has been awaited; if the factory returns null, an
            // ArgumentNullException is thrown.
            using var general_info_logic = CoreLogicFactory.Instance.GeneralInfoLogic ??
                                     throw new ArgumentNullException("general_info_logic");

            // Get all private profiles
            var common_private_profile_infos = await
                SummaryTableLogic.GetPrivateProfilesAsync().ExecuteWithDelayAsync();

            // With no profiles nothing else runs, so the league data, the other loaders and the
            // notification are all skipped.
            if (common_private_profile_infos.Length is not 0)
            {
                //Check for private profiles with all NaN too.
                var props = new System.Collections.Generic.List<(object obj, System.Reflection.PropertyInfo prop)>();
                // Public properties of every profile are gathered into one list, so a single pass
                // can inspect the whole batch.
                foreach (CommonPrivateProfileInfo profile in common_private_profile_infos)
                {
                    // Each entry pairs the profile object with one of its properties, so the
                    // values can be read later in one call.
                    props.AddRange(ClientExtensions.Helpers.ReflectionHelper.GetPublicProperties(profile));
                }
                // Property values are read for all profiles at once, producing a flat sequence to
                // scan.
                var values_from_props = ClientExtensions.Helpers.ReflectionHelper.GetValuesFormPropertyInfos(props);
                // Only values that are doubles are tested; one NaN anywhere in the batch is enough
                // to trip the check.
                bool any_nan = values_from_props.OfType<double>().Any(double.IsNaN);
                // The check runs before sorting and before any row is built, so no partial table
                // is produced from bad data.
                if (any_nan)
                {
                    // Throwing here aborts initialization for the whole table, not just the faulty
                    // profile.
                    throw new ArgumentException("GetPrivateProfilesAsync одно из значений пришло NaN");
                }
                // Sort profiles and score to 0 last
                var sorted_profiles = common_private_profile_infos
                        .OrderBy(p => p.CurrentDayRatingWithScore.Current == 0)
                        .ThenBy(p => p.CurrentDayRatingWithScore.Current)
                        .ToArray();

                // Get users info
                var common_user_tasks =
                    sorted_profiles.Select(i => general_info_logic.GetUserByIdAsync(i.IdUser)).ToArray();

                // All user lookups run concurrently and are awaited together, one task per sorted
                // profile.
                var users = await Task.WhenAll(common_user_tasks);

                // Get score info
                var scores = await SummaryTableLogic.GetSumScoreAllUsersAsync();

                // The day's total score for all users is fetched once and passed to every row's
                // score cell.
                var sum_of_scores = scores.TodayScoreSum;

                // Profiles are ordered by the key (rank == 0) and then by rank; since false orders
                // before true, ranks 3, 0, 1 become 1, 3, 0, putting unranked profiles last. Each
                // row's user is found with Single, which throws if no user, or more than one user,
                // matches the profile's IdUser.
                foreach (CommonPrivateProfileInfo profile_info in sorted_profiles)
                {
                    // Configure data for private profile
                    var private_row_info = ConfigurePrivateProfileInfo(profile_info,
                        users.Single(u => u.Id == profile_info.IdUser));

                    // Configure score for private profile
                    SetScoreInfo(private_row_info, profile_info, sum_of_scores);

                    // Add to table
                    PrivateProfilesRows.Add(private_row_info);
                }

                //Wait for all inits.
                await Task.WhenAll(new Task[]
                {
                    InitProductivityOverTimeAsync(),
                    InitNearestStatementsAsync(),
                    InitHistoriesRatingAsync(Extensions.Enums.BackEnd.DateScope.Month)
                });

                // This loader, like the two after it, starts only after the three parallel loaders
                // above have finished, and each one completes before the next begins.
                await InitInvalidProjectsAsync();
                // Awaited in sequence after the invalid-projects step.
                await InitExceedingMediansAsync();
                // Last of the sequential loaders before the league data is applied.
                await InitDecreasedProductivityAsync();

                #region Лига

                //Среди Разработчиков, показывает Лигу
                //В которой состоит разработчик
                //А также его, Очки Лиги
                await InitLeagueInfoAsync();

                #endregion

                // The notification is raised only once the rows and all loaders have completed,
                // and only when at least one profile was loaded.
                NotifyAnalyticNotification();
            }
        }

        /// <summary>
        /// Инициализирует данные для лиг
        /// </summary>
        /// <returns>Задача</returns>
        protected override async Task InitLeagueInfoAsync()
        {
            // League data is attached to existing rows, so the row collection must already exist.
            ThrowExceptionIfNull(PrivateProfilesRows, nameof(PrivateProfilesRows));

            // League data comes from the summary_table_logic field, whereas InitAsync uses the
            // SummaryTableLogic property.
            var common_league_infos =
                await summary_table_logic.GetCommonLeagueInfosAsync();

            // A null result leaves every row without league information and raises no error.
            if (common_league_infos is not null)
            {
                // Each league entry is matched to at most one row by user id.
                foreach (var league_info in common_league_infos)
                {
                    // SingleOrDefault yields null when no row has this user, and such entries are
                    // skipped by the null-conditional call below; it throws if two rows share the
                    // same user id.
                    var row = PrivateProfilesRows.SingleOrDefault(p => p.PrivateProfileInfo.IdUser == league_info.IdUser);
                    // Only the Successful league type maps to the Successful position; every other
                    // value maps to Unsuccessful.
                    var league_position_type = league_info.TodayInfo.TodayLeagueType is CommonLeagueInfo.ELeagueType.Successful
                                                   ? ClientUserControls.ViewModels.TopRightPanel.TopRightPanelItems.League.Positions.LeaguePositionType.Successful
                                                   : ClientUserControls.ViewModels.TopRightPanel.TopRightPanelItems.League.Positions.LeaguePositionType.Unsuccessful;

                    // Set league information to row
                    row?.LoadLeagueInfo(new ClientUserControls.ViewModels.TopRightPanel.TopRightPanelItems.League.LeagueInfo(league_info,
                        league_position_type, LeagueFlag), LeagueFlag);
                }
            }
        }

        /// <summary>
        /// Задает информацию для ячейки Очков
        /// </summary>
        /// <param name="row_info">Информация для строки</param>
        /// <param name="profile_info">Приватный профиль пользователя</param>
        /// <param name="sum_of_scores">Колличество очков за текущий день у всех пользователей</param>
        protected override void SetScoreInfo(SummaryTableRow row_info, CommonPrivateProfileInfo profile_info, int sum_of_scores)
        {

            // The server flag decides whether the score cell also receives the day's total across
            // all users.
            if(ServerFlags.AlternativeNamesRating)
            {
                // With the flag on, the cell gets both the user's current-day score and
                // sum_of_scores, for example 15 out of a total of 120.
                row_info.Score = new ClientUserControls.ViewModels.Analytics.ProfilesSummaryTableTab.CommonItem.FlagDynamicData.ScoreCellFlagData
                    (profile_info.CurrentDayRatingWithScore.CurrentScore, sum_of_scores);
            } 
            else
            {
                // Without the flag only the user's own current-day score is passed, and the day
                // total is not used.
                row_info.Score = new ClientUserControls.ViewModels.Analytics.ProfilesSummaryTableTab.CommonItem.FlagDynamicData.ScoreCellFlagData
                    (profile_info.CurrentDayRatingWithScore.CurrentScore);
            }
           
        }

        #endregion
    }
}
