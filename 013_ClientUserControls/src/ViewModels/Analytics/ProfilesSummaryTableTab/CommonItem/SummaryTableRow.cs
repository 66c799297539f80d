/*
 * Holds one row of a profiles summary table, used both for on-screen binding and for spreadsheet
 * export. The row is built from a profile record and a user, and most values are assigned
 * afterwards by outside code through the public setters and the Load methods. Setters raise
 * property-change notifications so bound views refresh. The exported columns come from the
 * ExcelAttribute annotations, whose nested paths reach into the wrapper objects. The Load methods
 * attach warnings, statements, productivity history and rating history, and the commands open a
 * profile, a private page or a dialog fed from that loaded data.
 */
using ClientExtensions;
using ClientExtensions.Contracts.Analytics.ProfilesSummaryTableTab;
using ClientExtensions.ExcelReporting.Utilities;
using ClientExtensions.Types.Profiles;
using ClientUserControls.ViewModels.Profiles.CommonItems.PrivateProfile.PropertyClasses.LastMonth;
using Extensions.CommonTypes;
using Extensions.CommonTypes.Analytics;
using Prism.Mvvm;

using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

using ClientCommand;
using ClientDialogControl;
using ClientLogic;
using ClientUserControls.ViewModels.Analytics.ProfilesSummaryTableTab.CommonItem.FlagDynamicData;
using ClientUserControls.ViewModels.TopRightPanel.TopRightPanelItems.League;
using Extensions.CommonTypes.GeneralType;
using Prism.Services.Dialogs;
using Extensions.Enums.FrontEnd.Analytic;
using System.Collections.Generic;



namespace ClientUserControls.ViewModels.Analytics.ProfilesSummaryTableTab.CommonItem
{
    /// <summary>
    /// One bindable table row per user, keyed by the profile's user id and current ranking place;
    /// the debugger display reads both through nested properties, so a row whose RankingPosition is
    /// still null shows an empty ranking there.
    /// </summary>
    [DebuggerDisplay("UserId = {PrivateProfileInfo.IdUser}; RankingCurrent = {RankingPosition.Current}")]
    public sealed class SummaryTableRow : BindableBase
    {
        #region Базовые

        /// <summary>
        /// Set once in the constructor and never null afterwards, because the constructor rejects
        /// null; it has no setter, so it never raises a change notification.
        /// </summary>
        public CommonPrivateProfileInfo PrivateProfileInfo { get; }

        /// <summary>
        /// The export path is built with nameof, so renaming RankingPosition or Current keeps the
        /// path in step at compile time; the column reads RankingPosition.Current rather than the
        /// wrapper object itself.
        /// </summary>
        [ExcelAttribute(84, ColumnName = "Место", NestedDataPropertyName = $"{nameof(RankingPosition)}.{nameof(RankingPosition.Current)}", Width = 6.0)]
        public RankingPosition RankingPosition
        {
            get => ranking_position;
            set
            {
                // The guard skips the notification when the new value equals the stored one by ==,
                // so assigning the same instance again does not refresh bindings.
                if (ranking_position == value) return;

                ranking_position = value;
                RaisePropertyChanged();
            }
        }
        private RankingPosition ranking_position;

        /// <summary>
        /// Exports the nested FullNameLong of the user; the setter is private, so the user is fixed
        /// by the constructor for the row's lifetime.
        /// </summary>
        [ExcelAttribute(103, ColumnName = "ФИО", NestedDataPropertyName = $"{nameof(User)}.{nameof(User.FullNameLong)}", Width = 30.0)]
        public CommonUser User
        {
            get => user;
            private set
            {
                if (user == value) return;

                user = value;
                RaisePropertyChanged();
            }
        }
        private CommonUser user;

        /// <summary>
        /// Unlike the other columns, this header text is not fixed: it is taken at export time from
        /// Score.ExcelColumnName, and the cell value from Score.Value.
        /// </summary>
        [ExcelAttribute(136, DynamicColumnNameSource = $"{nameof(Score)}.{nameof(Score.ExcelColumnName)}", NestedDataPropertyName = $"{nameof(Score)}.{nameof(Score.Value)}")]
        public ScoreCellFlagData Score
        {
            get => score;
            set
            {
                if (score == value) return;

                score = value;
                RaisePropertyChanged();
            }
        }
        private ScoreCellFlagData score;

        /// <summary>
        /// No nested path is given, so the exported cell is the string itself; the constructor
        /// fills it from the user's department name.
        /// </summary>
        [ExcelAttribute(152, ColumnName = "Отдел", CellStyleIndex = 114)]
        public string Department
        {
            get => department;
            set
            {
                // Unlike the other setters, this one has no equality guard and raises the
                // notification on every assignment, including an unchanged value.
                department = value;
                RaisePropertyChanged();
            }
        }
        private string department;

        /// <summary>
        /// The path reaches four levels deep, LeagueInfo.LeaguePosition.CurrentPosition.Position;
        /// this column and the ranking column share the same header text and are told apart only by
        /// their attribute arguments.
        /// </summary>
        [ExcelAttribute(168, ColumnName = "Место", NestedDataPropertyName = $"{nameof(LeagueInfo)}.{nameof(LeagueInfo.LeaguePosition)}.{nameof(LeagueInfo.LeaguePosition.CurrentPosition)}.{nameof(LeagueInfo.LeaguePosition.CurrentPosition.Position)}", Width = 6.0)]
        public LeagueInfo LeagueInfo
        {
            get => league_info;
            set
            {
                if (league_info == value) return;

                league_info = value;
                RaisePropertyChanged();
            }
        }
        private LeagueInfo league_info;

        #endregion

        #region Analytics Fields

        /// <summary>
        /// Each analytics column below wraps its data in a two-value holder and exports only the
        /// second value, PropTwo, which is a double here; the string first value is not part of the
        /// exported cell.
        /// </summary>
        [ExcelAttribute(187, ColumnName = "Разработка", NestedDataPropertyName = $"{nameof(ProdRoseDevelopment)}.{nameof(ProdRoseDevelopment.PropTwo)}", Width = 9.0, CellStyleIndex = 118)]
        public TwoPropClass<string, double> ProdRoseDevelopment
        {
            get => prod_rose_development;
            set
            {
                if (prod_rose_development == value) return;

                prod_rose_development = value;
                RaisePropertyChanged();
            }
        }
        private TwoPropClass<string, double> prod_rose_development;

        /// <summary>
        /// WithPercent is set on this column and on a few others, while most analytics columns
        /// leave it unset.
        /// </summary>
        [ExcelAttribute(206, ColumnName = "Общий вклад в разработку", NestedDataPropertyName = $"{nameof(DevContribution)}.{nameof(DevContribution.PropTwo)}", WithPercent = true, Width = 9.0, CellStyleIndex = 116)]
        public TwoPropClass<string, double> DevContribution
        {
            get => dev_contribution;
            set
            {
                if (dev_contribution == value) return;

                dev_contribution = value;
                RaisePropertyChanged();
            }
        }
        private TwoPropClass<string, double> dev_contribution;

        [ExcelAttribute(225, ColumnName = "Следование плану", NestedDataPropertyName = $"{nameof(ProdRoseDeadlines)}.{nameof(ProdRoseDeadlines.PropTwo)}", Width = 9.0, CellStyleIndex = 118)]
        public TwoPropClass<string, double> ProdRoseDeadlines
        {
            get => prod_rose_deadlines;
            set
            {
                if (prod_rose_deadlines == value) return;

                prod_rose_deadlines = value;
                RaisePropertyChanged();
            }
        }
        private TwoPropClass<string, double> prod_rose_deadlines;

        /// <summary>
        /// This column and two others use the visibility variant of the holder, but export in the
        /// same way through PropTwo.
        /// </summary>
        [ExcelAttribute(244, ColumnName = "Делегирование", NestedDataPropertyName = $"{nameof(ProdRoseDelegation)}.{nameof(ProdRoseDelegation.PropTwo)}", Width = 9.0)]
        public TwoPropVisibilityClass<string, double> ProdRoseDelegation
        {
            get => prod_rose_delegation;
            set
            {
                if (prod_rose_delegation == value) return;

                prod_rose_delegation = value;
                RaisePropertyChanged();
            }
        }
        private TwoPropVisibilityClass<string, double> prod_rose_delegation;

        [ExcelAttribute(263, ColumnName = "Согласование и делегирование", NestedDataPropertyName = $"{nameof(ProdRoseDelegationAndAgreement)}.{nameof(ProdRoseDelegationAndAgreement.PropTwo)}", Width = 9.0, CellStyleIndex = 118)]
        public TwoPropClass<string, double> ProdRoseDelegationAndAgreement
        {
            get => prod_rose_delegation_and_agreement;
            set
            {
                if (prod_rose_delegation_and_agreement == value) return;

                prod_rose_delegation_and_agreement = value;
                RaisePropertyChanged();
            }
        }
        private TwoPropClass<string, double> prod_rose_delegation_and_agreement;

        [ExcelAttribute(282, ColumnName = "Самоорганизованность", NestedDataPropertyName = $"{nameof(ProdRoseSelfOrganization)}.{nameof(ProdRoseSelfOrganization.PropTwo)}", Width = 9.0, CellStyleIndex = 118)]
        public TwoPropClass<string, double> ProdRoseSelfOrganization
        {
            get => prod_rose_self_organization;
            set
            {
                if (prod_rose_self_organization == value) return;

                prod_rose_self_organization = value;
                RaisePropertyChanged();
            }
        }
        private TwoPropClass<string, double> prod_rose_self_organization;

        [ExcelAttribute(301, ColumnName = "Согласования", NestedDataPropertyName = $"{nameof(ProdRoseAgreement)}.{nameof(ProdRoseAgreement.PropTwo)}", Width = 9.0, CellStyleIndex = 118)]
        public TwoPropVisibilityClass<string, double> ProdRoseAgreement
        {
            get => prod_rose_agreement;
            set
            {
                if (prod_rose_agreement == value) return;

                prod_rose_agreement = value;
                RaisePropertyChanged();
            }
        }
        private TwoPropVisibilityClass<string, double> prod_rose_agreement;

        [ExcelAttribute(320, ColumnName = "Работа ГИПа", NestedDataPropertyName = $"{nameof(ProdRoseGipWork)}.{nameof(ProdRoseGipWork.PropTwo)}", Width = 9.0, CellStyleIndex = 118)]
        public TwoPropClass<string, double> ProdRoseGipWork
        {
            get => prod_rose_gip_work;
            set
            {
                if (prod_rose_gip_work == value) return;

                prod_rose_gip_work = value;
                RaisePropertyChanged();
            }
        }
        private TwoPropClass<string, double> prod_rose_gip_work;

        [ExcelAttribute(339, ColumnName = "Командная работа", NestedDataPropertyName = $"{nameof(ProdRoseTeamWork)}.{nameof(ProdRoseTeamWork.PropTwo)}", Width = 9.0, CellStyleIndex = 118)]
        public TwoPropClass<string, double> ProdRoseTeamWork
        {
            get => prod_rose_team_work;
            set
            {
                if (prod_rose_team_work == value) return;

                prod_rose_team_work = value;
                RaisePropertyChanged();
            }
        }
        private TwoPropClass<string, double> prod_rose_team_work;

        /// <summary>
        /// A percent column like the contribution column, but without a CellStyleIndex, so it takes
        /// whatever default style the exporter applies.
        /// </summary>
        [ExcelAttribute(358, ColumnName = "Работа вне СДП", NestedDataPropertyName = $"{nameof(DevWorkOutsideTheTALDANEX)}.{nameof(DevWorkOutsideTheTALDANEX.PropTwo)}", WithPercent = true, Width = 9.0)]
        public TwoPropClass<string, double> DevWorkOutsideTheTALDANEX
        {
            get => dev_work_outside_the_taldanex;
            set
            {
                if (dev_work_outside_the_taldanex == value) return;

                dev_work_outside_the_taldanex = value;
                RaisePropertyChanged();
            }
        }
        private TwoPropClass<string, double> dev_work_outside_the_taldanex;

        [ExcelAttribute(377, ColumnName = "Показатель эффективности выдачи комплектов", NestedDataPropertyName = $"{nameof(KitDispensingEfficiencyRatio)}.{nameof(KitDispensingEfficiencyRatio.PropTwo)}", Width = 9.0, CellStyleIndex = 118)]
        public TwoPropClass<string, double> KitDispensingEfficiencyRatio
        {
            get => kit_dispensing_efficiency_ratio;
            set
            {
                if (kit_dispensing_efficiency_ratio == value) return;

                kit_dispensing_efficiency_ratio = value;
                RaisePropertyChanged();
            }
        }
        private TwoPropClass<string, double> kit_dispensing_efficiency_ratio;

        [ExcelAttribute(396, ColumnName = "Разработано комплектов в срок", NestedDataPropertyName = $"{nameof(DeadlineKitWasDevelopedOnTime)}.{nameof(DeadlineKitWasDevelopedOnTime.PropTwo)}", Width = 9.0)]
        public TwoPropClass<string, double> DeadlineKitWasDevelopedOnTime
        {
            get => deadline_kit_was_developed_on_time;
            set
            {
                if (deadline_kit_was_developed_on_time == value) return;

                deadline_kit_was_developed_on_time = value;
                RaisePropertyChanged();
            }
        }
        private TwoPropClass<string, double> deadline_kit_was_developed_on_time;

        /// <summary>
        /// Count columns such as this one carry uint in PropTwo rather than double, so the exported
        /// cell is a whole number.
        /// </summary>
        [ExcelAttribute(415, ColumnName = "Всего комплектов разработано", NestedDataPropertyName = $"{nameof(DevDeveloped)}.{nameof(DevDeveloped.PropTwo)}", Width = 9.0)]
        public TwoPropClass<string, uint> DevDeveloped
        {
            get => dev_developed;
            set
            {
                if (dev_developed == value) return;

                dev_developed = value;
                RaisePropertyChanged();
            }
        }
        private TwoPropClass<string, uint> dev_developed;

        [ExcelAttribute(434, ColumnName = "Комплектов согласовано", NestedDataPropertyName = $"{nameof(AgreementNumberOfKitsIsAgreed)}.{nameof(AgreementNumberOfKitsIsAgreed.PropTwo)}", Width = 9.0)]
        public TwoPropClass<string, uint> AgreementNumberOfKitsIsAgreed
        {
            get => agreement_number_of_kits_is_agreed;
            set
            {
                if (agreement_number_of_kits_is_agreed == value) return;

                agreement_number_of_kits_is_agreed = value;
                RaisePropertyChanged();
            }
        }
        private TwoPropClass<string, uint> agreement_number_of_kits_is_agreed;

        [ExcelAttribute(453, ColumnName = "Доля всех согл. комплектов орг.", NestedDataPropertyName = $"{nameof(AgreementNumberOfKitsIsAgreedPercent)}.{nameof(AgreementNumberOfKitsIsAgreedPercent.PropTwo)}", WithPercent = true, Width = 9.0)]
        public TwoPropClass<string, double> AgreementNumberOfKitsIsAgreedPercent
        {
            get => agreement_number_of_kits_is_agreed_percent;
            set
            {
                if (agreement_number_of_kits_is_agreed_percent == value) return;

                agreement_number_of_kits_is_agreed_percent = value;
                RaisePropertyChanged();
            }
        }
        private TwoPropClass<string, double> agreement_number_of_kits_is_agreed_percent;

        [ExcelAttribute(472, ColumnName = " Количество отработанных дней", NestedDataPropertyName = $"{nameof(NumberDaysWorked)}.{nameof(NumberDaysWorked.PropTwo)}", Width = 9.0, CellStyleIndex = 118)]
        public TwoPropClass<string, double> NumberDaysWorked
        {
            get => number_days_worked;
            set
            {
                if (number_days_worked == value) return;

                number_days_worked = value;
                RaisePropertyChanged();
            }
        }
        private TwoPropClass<string, double> number_days_worked;

        /// <summary>
        /// The TimeSpan-valued columns are all given width 12.0 and style index 112, wider than the
        /// 9.0 used by the numeric analytics columns.
        /// </summary>
        [ExcelAttribute(491, ColumnName = "Развлечения", NestedDataPropertyName = $"{nameof(OrgTimeForFun)}.{nameof(OrgTimeForFun.PropTwo)}", Width = 12.0, CellStyleIndex = 112)]
        public TwoPropClass<string, TimeSpan> OrgTimeForFun
        {
            get => org_time_for_fun;
            set
            {
                if (org_time_for_fun == value) return;

                org_time_for_fun = value;
                RaisePropertyChanged();
            }
        }
        private TwoPropClass<string, TimeSpan> org_time_for_fun;

        [ExcelAttribute(510, ColumnName = "Опоздания", NestedDataPropertyName = $"{nameof(OrgNumberOfTardiness)}.{nameof(OrgNumberOfTardiness.PropTwo)}", Width = 9.0)]
        public TwoPropClass<string, uint> OrgNumberOfTardiness
        {
            get => org_number_of_tardiness;
            set
            {
                if (org_number_of_tardiness == value) return;

                org_number_of_tardiness = value;
                RaisePropertyChanged();
            }
        }
        private TwoPropClass<string, uint> org_number_of_tardiness;

        [ExcelAttribute(529, ColumnName = "Опоздания среднее", NestedDataPropertyName = $"{nameof(OrgNumberOfTardinessAvg)}.{nameof(OrgNumberOfTardinessAvg.PropTwo)}", Width = 12.0, CellStyleIndex = 112)]
        public TwoPropClass<string, TimeSpan> OrgNumberOfTardinessAvg
        {
            get => org_number_of_tardiness_avg;
            set
            {
                if (org_number_of_tardiness_avg == value) return;

                org_number_of_tardiness_avg = value;
                RaisePropertyChanged();
            }
        }
        private TwoPropClass<string, TimeSpan> org_number_of_tardiness_avg;

        [ExcelAttribute(548, ColumnName = "Коэффициент использования рабочего времени", NestedDataPropertyName = $"{nameof(OrgWorkingTimeUtilizationRate)}.{nameof(OrgWorkingTimeUtilizationRate.PropTwo)}", Width = 9.0, CellStyleIndex = 118)]
        public TwoPropVisibilityClass<string, double> OrgWorkingTimeUtilizationRate
        {
            get => org_working_time_utilization_rate;
            set
            {
                if (org_working_time_utilization_rate == value) return;

                org_working_time_utilization_rate = value;
                RaisePropertyChanged();
            }
        }
        private TwoPropVisibilityClass<string, double> org_working_time_utilization_rate;

        [ExcelAttribute(567, ColumnName = "Фактическая переработка", NestedDataPropertyName = $"{nameof(OrgWorkOutsideHoursCurrentByFiles)}.{nameof(OrgWorkOutsideHoursCurrentByFiles.PropTwo)}", Width = 12.0, CellStyleIndex = 112)]
        public TwoPropClass<string, TimeSpan> OrgWorkOutsideHoursCurrentByFiles
        {
            get => org_work_outside_hours_current_by_files;
            set
            {
                if (org_work_outside_hours_current_by_files == value) return;

                org_work_outside_hours_current_by_files = value;
                RaisePropertyChanged();
            }
        }
        private TwoPropClass<string, TimeSpan> org_work_outside_hours_current_by_files;

        [ExcelAttribute(586, ColumnName = "Переработка по времени", NestedDataPropertyName = $"{nameof(OrgWorkOutsideHoursCurrentByTime)}.{nameof(OrgWorkOutsideHoursCurrentByTime.PropTwo)}", Width = 12.0, CellStyleIndex = 112)]
        public TwoPropClass<string, TimeSpan> OrgWorkOutsideHoursCurrentByTime
        {
            get => org_work_outside_hours_current_by_time;
            set
            {
                if (org_work_outside_hours_current_by_time == value) return;

                org_work_outside_hours_current_by_time = value;
                RaisePropertyChanged();
            }
        }
        private TwoPropClass<string, TimeSpan> org_work_outside_hours_current_by_time;

        #endregion

        /// <summary>
        /// Has no export attribute; only its formatted text reaches the spreadsheet, through
        /// StatementInfoExcel. It is assigned only by LoadStatementInfoAsync and stays null until
        /// then.
        /// </summary>
        public ProfilesTableStatementInfo Statement
        {
            get => statement;
            private set
            {
                if (statement == value) return;

                statement = value;
                RaisePropertyChanged();
            }
        }
        private ProfilesTableStatementInfo statement = null;

        /// <summary>
        /// The private setter raises no notification, so a view bound to this property will not see
        /// updates; it serves as the export value.
        /// </summary>
        [ExcelAttribute(626, ColumnName = "Заявления", Width = 22.0)]
        public string StatementInfoExcel
        {
            get => statement_info_excel;
            private set => statement_info_excel = value;
        }
        /// <summary>
        /// Marked volatile because it is written after an await in LoadStatementInfoAsync, which
        /// may resume on another thread than the one reading it.
        /// </summary>
        private volatile string statement_info_excel = null;

        /// <summary>
        /// Accumulated text of all loaded warnings, joined with a semicolon and two spaces after
        /// each entry; like StatementInfoExcel, its setter raises no notification.
        /// </summary>
        [ExcelAttribute(641, ColumnName = "Предупреждения", Width = 14.0)]
        public string WarningInfos
        {
            get => warning_infos;
            private set => warning_infos = value;
        }
        /// <summary>
        /// Initialised to an empty string in the constructor, so the first += produces just the
        /// first warning's text and its separator.
        /// </summary>
        private volatile string warning_infos = null;

        /// <summary>
        /// A display flag with no setter logic beyond the equality guard; nothing in this class
        /// sets it.
        /// </summary>
        public bool RankingPositionExInfoVisible
        {
            get => ranking_position_ex_info_visible;
            set
            {
                if (ranking_position_ex_info_visible == value)
                    return;

                ranking_position_ex_info_visible = value;
                RaisePropertyChanged();
            }
        }
        private bool ranking_position_ex_info_visible=false;
        /// <summary>
        /// Stored as text. The constructor writes the backing field directly as "0", so no
        /// notification is raised for that initial value.
        /// </summary>
        public string Awards
        {
            get => awards;
            set
            {
                if (awards == value)
                    return;

                awards = value;
                RaisePropertyChanged();
            }
        }
        private string awards;

        /// <summary>
        /// Assigned only through LoadProductivityOverTimeInfo; it is read lazily by the
        /// productivity dialog command, so whatever value is current when the command runs is the
        /// one passed on.
        /// </summary>
        public ProductivityOverTime ProductivityOverTimeData
        {
            get => productivity_over_time_data;
            private set
            {
                if (productivity_over_time_data == value) return;

                productivity_over_time_data = value;
                RaisePropertyChanged();
            }
        }
        private ProductivityOverTime productivity_over_time_data=null;

        public bool ProductivityOverTimeDataVisible
        {
            get => productivity_over_time_data_visible;
            set
            {
                if (productivity_over_time_data_visible == value)
                    return;

                productivity_over_time_data_visible = value;
                RaisePropertyChanged();
            }
        }
        private bool productivity_over_time_data_visible = false;

        /// <summary>
        /// Private and without notification: the rating history reaches the user interface only as
        /// a dialog parameter, never through binding.
        /// </summary>
        private RatingHistory[] HistoryRating
        {
            get => history_rating;
            set => history_rating = value;
        }
        private RatingHistory[] history_rating = null;

        public bool HistoryRatingVisible
        {
            get => history_rating_visible;
            set
            {
                if (history_rating_visible == value)
                    return;

                history_rating_visible = value;
                RaisePropertyChanged();
            }
        }
        private bool history_rating_visible = false;

        /// <summary>
        /// Created empty in the constructor and filled by the Load warning methods; the getter-only
        /// property means the same collection instance is kept, so a view bound to it sees Add and
        /// Remove as collection changes.
        /// </summary>
        public ObservableCollection<IWarning> Warnings { get; }

        private bool league_info_visible=false;

        /// <summary>
        /// Both arguments are required; each null check throws ArgumentNullException before any
        /// field is set. Backing fields for the warning text and awards are written directly, so
        /// those initial values raise no notifications.
        /// </summary>
        public SummaryTableRow(CommonPrivateProfileInfo pp_info, CommonUser user)
        {
            this.PrivateProfileInfo = pp_info ?? throw new ArgumentNullException(nameof(pp_info));
            this.User = user ?? throw new ArgumentNullException(nameof(user));
            // Reads the department name through the user, so a user whose CommonDepartment is null
            // throws here, after User has already been assigned.
            this.Department = user.CommonDepartment.Name;
            this.Warnings = new ObservableCollection<IWarning>();
            warning_infos = string.Empty;
            awards = 0.ToString();

            // The lambda reads User.Id when the command executes, not when it is created; the tab
            // name selects which profile tab opens.
            OpenPrivateProfileCommand = new SyncCommand(() =>
            {
                LANROTONavigation.Instace.NavigationLogic.OpenUserProfile(User.Id, ProfileTabName.Analytics_PrivateProfile, 0);
            });
            // The id comes from the command parameter supplied by the view, not from this row.
            OpenPrivateCommand = new SyncCommand<int>((id) =>
            {
                LANROTONavigation.Instace.NavigationLogic.OpenPrivate(id);
            });
            // The user is taken from the command parameter, and ProductivityOverTimeData is read
            // when the command runs, so data loaded after construction is still passed. The string
            // keys are the names the dialog side uses to read its parameters.
            OpenProductivityOverTimeAsyncCommand = new AsyncCommand<CommonUser>(async (common_user) =>
            {
                var parameters = new DialogParameters()
                {
                    { "Object1", common_user },
                    { "Object2", ProductivityOverTimeData }
                };

                // The dialog is opened with no cancellation, so the command completes only when
                // the dialog logic finishes.
                await LANROTODialog.Instace.PrismDialogLogic.ShowExternalDialog("DialogProductivityOverTimeView", System.Threading.CancellationToken.None, parameters);
            });
            // Mirrors the productivity command, but passes the private HistoryRating array under
            // an array key; it may be null if LoadHistoryRating was never called or was given
            // null.
            OpenRatingHistoriesAsyncCommand = new AsyncCommand<CommonUser>(async (common_user) =>
            {
                var parameters = new DialogParameters()
                    {
                        { "Object1", common_user },
                        { "Array1", HistoryRating }
                    };

                await LANROTODialog.Instace.PrismDialogLogic.ShowExternalDialog("DialogRatingHistoriesView", System.Threading.CancellationToken.None, parameters);
            });
        }

        public AsyncCommand<CommonUser> OpenProductivityOverTimeAsyncCommand { get; }
        public AsyncCommand<CommonUser> OpenRatingHistoriesAsyncCommand { get; }
        public SyncCommand OpenPrivateProfileCommand { get; }
        public SyncCommand<int>  OpenPrivateCommand { get; }

        /// <summary>
        /// Only the league info is applied here; null throws ArgumentNullException and leaves the
        /// previous value in place.
        /// </summary>
        public void LoadLeagueInfo(LeagueInfo league_info, bool league_info_visible)
        {
            this.LeagueInfo = league_info ?? throw new ArgumentNullException(nameof(league_info));
        }

        /// <summary>
        /// The projects array is required; the two flags travel in the payload and are passed
        /// unchanged to the warning constructor.
        /// </summary>
        public void LoadInvalidProjectsWarnings((InvalidProject[] projects, bool j, bool key) payload)
        {
            if (payload.projects == null)
                throw new ArgumentNullException(nameof(payload.projects));

            if (payload.projects != null && payload.projects.Length > 0)
            {
                // This method removes any existing InvalidProjects warning before adding a new
                // one, so it keeps at most one of its own; SingleOrDefault would throw
                // InvalidOperationException if two were ever present.
                var existing_warning = Warnings.SingleOrDefault(w => w.WarningType == AnalyticWarningType.InvalidProjects);
                if (existing_warning != null)
                {
                    Warnings.Remove(existing_warning);
                }

                // The whole payload tuple is handed to the warning, so the warning sees the same
                // flags as this method.
                var warning = new InvalidProjectsWarning(User,payload);
                Warnings.Add(warning);

                // The text only grows: replacing the collection entry does not remove its earlier
                // text. For example, two calls whose warnings have short texts "A" and "B" leave
                // "A;  B;  ".
                WarningInfos += warning.ShortWarningInfo + ";  ";
            }
            else
            {
                // An empty array clears the current InvalidProjects warning from the collection,
                // so the view hides it; WarningInfos keeps any text appended before.
                var stale_warning = Warnings.SingleOrDefault(w => w.WarningType == AnalyticWarningType.InvalidProjects);
                if (stale_warning != null)
                    Warnings.Remove(stale_warning);
            }
        }
        /// <summary>
        /// Null medians throw; an empty array does nothing at all. Each call with a non-empty array
        /// appends a new warning and more text, and no earlier warning of this kind is removed.
        /// </summary>
        public void LoadExceedMedianWarnings((ExceedingMedian[] medians, bool j, bool k) payload)
        {
            if (payload.medians == null)
                throw new ArgumentNullException(nameof(payload.medians));

            if (payload.medians.Length != 0)
            {
                var warning = new ExceedMedianWarning(User,payload);
                Warnings.Add(warning);

                // Shares the same separator as the other warning loaders, so texts from different
                // warning kinds are joined in the order the Load calls happen.
                WarningInfos += warning.ShortWarningInfo + ";  ";
            }
        }
        /// <summary>
        /// The first tuple element is unnamed and is read as Item1; only its
        /// DecreasedProductivities array is checked, and the full payload goes to the warning.
        /// </summary>
        public void LoadDecreaseProductivity((DecreasedProductivityComplex, bool j, bool k) payload)
        {

            // A null array throws even though the complex object itself may be present; an empty
            // array is accepted and adds nothing.
            if (payload.Item1.DecreasedProductivities == null)
                throw new ArgumentNullException(nameof(payload.Item1.DecreasedProductivities));


            // As with the median warnings, repeated calls append a new warning each time rather
            // than replacing an earlier one.
            if (payload.Item1.DecreasedProductivities != null && payload.Item1.DecreasedProductivities.Length != 0)
            {
                var warning = new DecreaseProductivityWarning(User, payload);
                Warnings.Add(warning);
                WarningInfos += warning.ShortWarningInfo + ";  ";
            }
        }

        /// <summary>
        /// The order matters: Statement is assigned first, which notifies bindings, then processed,
        /// and only after processing completes is the export text copied from it.
        /// </summary>
        public async Task LoadStatementInfoAsync(CommonStatement common_statement)
        {
            if (common_statement == null)
                throw new ArgumentNullException(nameof(common_statement));

            Statement = new ProfilesTableStatementInfo(common_statement);
            // If processing throws, Statement stays set but StatementInfoExcel keeps its previous
            // value, because the copy below is never reached.
            await Statement.ProcessStatementInfoAsync();
            // Takes a snapshot of the formatted short text; later changes inside Statement are not
            // reflected here unless this method runs again.
            StatementInfoExcel = Statement.FormattedShortCellTextInfo;
        }

        /// <summary>
        /// Null is accepted and clears the data; the visibility flag is then derived from the
        /// stored value.
        /// </summary>
        public void LoadProductivityOverTimeInfo(ProductivityOverTime productivity)
        {
            ProductivityOverTimeData = productivity;
            // Example: passing an object sets the flag to true, and a later call with null sets it
            // back to false, so the view hides the dialog entry point.
            ProductivityOverTimeDataVisible = ProductivityOverTimeData != null;
        }

        /// <summary>
        /// The tuple's first item is the user id the history belongs to, and the second is the
        /// history array, which may be null.
        /// </summary>
        public void LoadHistoryRating((int, RatingHistory[]) rating_history)
        {
            // Rejects history meant for another user, so rows cannot receive a neighbour's data
            // when results arrive out of order; for example, an id of 5 on a row whose User.Id is
            // 7 throws.
            if (rating_history.Item1 != User.Id)
            {
                throw new ArgumentException("LoadHistoryRating id пользователей не совпадают");
            }
            // Stored without notification, because only the rating dialog command reads it.
            HistoryRating = rating_history.Item2;
            // A null array hides the history entry point; an empty, non-null array still counts as
            // visible.
            HistoryRatingVisible = rating_history.Item2 != null;
        }

        /// <summary>
        /// Uses null-conditional access, so a row whose RankingPosition is still null prints an
        /// empty ranking instead of throwing.
        /// </summary>
        public override string ToString()
        {
            return $"{nameof(User)}: {User?.FullName}; {nameof(RankingPosition)}: {RankingPosition?.Current}";
        }
    }
}
