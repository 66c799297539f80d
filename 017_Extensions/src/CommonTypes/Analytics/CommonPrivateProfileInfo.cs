/*
 * Holds one user's profile analytics as a read-only snapshot. The constructor takes every value
 * once and copies it into a readonly field, and each public property returns its field without
 * computing anything. The values cover the user id, two pairs of period dates, ranking, stars and
 * many metric records. Several metrics appear both in a plain form and in a ...Full or
 * ...CurrentMonth form. Two positional records nested at the end describe ranking position and
 * current-day rating. The class is marked Serializable, and runtime serialization driven by that
 * attribute works on fields, so renaming or retyping a field changes the serialized shape.
 */
namespace Extensions.CommonTypes.Analytics;

using System;
using System.Diagnostics.CodeAnalysis;

[Serializable]
public sealed partial class CommonPrivateProfileInfo
{
    #region fields

    /// <summary>
    /// Stored exactly as passed, with no range check, so a zero or negative id reaches IdUser
    /// unchanged.
    /// </summary>
    private readonly int id_user;
    /// <summary>
    /// Declared near the top but taken far down the constructor's parameter list, right after
    /// current_day_rating. Field order is no guide to argument order.
    /// </summary>
    private readonly bool is_not_developers;
    /// <summary>
    /// Only the array reference is kept. readonly stops the field from being reassigned, but it
    /// does not stop the array's elements from being changed by whoever else holds that reference.
    /// </summary>
    private readonly int[] achievements_ids;
    /// <summary>
    /// The four DateTime fields are assigned without any ordering check, so a start later than its
    /// end is accepted and returned as is.
    /// </summary>
    private readonly DateTime start_period;
    private readonly DateTime end_period;
    private readonly DateTime old_start_period;
    private readonly DateTime old_end_period;
    /// <summary>
    /// RRankingPosition carries both the current and the old position, score and total in one
    /// record, so this single field is enough for comparisons between the two.
    /// </summary>
    private readonly RRankingPosition ranking_position;
    private readonly RCurrentDayRating current_day_rating;
    /// <summary>
    /// A double with no bounds applied here, so fractional, negative or NaN values are all kept
    /// unchanged.
    /// </summary>
    private readonly double number_of_stars;
    /// <summary>
    /// The plain prod_rose_* fields are kept alongside the ...Full fields declared further down. In
    /// this class, prod_rose_tasks has no Full partner, and prod_rose_gip_work_full and
    /// prod_rose_delegation_and_agreement_full have no plain partner.
    /// </summary>
    private readonly RProdRoseDevelopment prod_rose_development;
    private readonly RProdRoseTasks prod_rose_tasks;
    private readonly RProdRoseAgreement prod_rose_agreement;
    private readonly RProdRoseSelfOrganization prod_rose_self_organization;
    private readonly RProdRoseDelegation prod_rose_delegation;
    private readonly RProdRoseDeadlines prod_rose_deadlines;
    private readonly RProdRoseTeamWork prod_rose_team_work;
    private readonly RDevDeveloped dev_developed;
    private readonly RDevJointDevelopment dev_joint_development;
    private readonly RDevContribution dev_contribution;
    private readonly RDevWorkOutsideTheTaldanex dev_work_outside_the_taldanex;
    private readonly RDeadlineKitWasDevelopedOnTime deadline_kit_was_developed_on_time;
    private readonly RDeadlineTaskCompletedOnTime deadline_task_completed_on_time;
    private readonly RTaskNumberOfTasksCompleted task_number_of_tasks_completed;
    private readonly RTaskNumberOfUrgentTasksCompleted task_number_of_urgent_tasks_completed;
    private readonly RTaskSpeedOfTaskExecution task_speed_of_task_execution;
    private readonly RTaskNumberOfTasksCreated task_number_of_tasks_created;
    private readonly RAgreementNumberOfKitsIsAgreed agreement_number_of_kits_is_agreed;
    private readonly RAgreementKitMatchingSpeed agreement_kit_matching_speed;
    private readonly ROrgTimeForFun org_time_for_fun;
    private readonly ROrgInternetTime org_internet_time;
    private readonly ROrgTimeAwayFromWork org_time_away_from_work;
    private readonly ROrgNumberOfTardiness org_number_of_tardiness;
    private readonly ROrgWorkOutsideHours org_work_outside_hours;
    private readonly RUserMedianFactor user_median_factor;
    /// <summary>
    /// The current-month org fields use types distinct from the whole-period org fields above.
    /// Passing a whole-period value where a current-month one is expected fails to compile rather
    /// than mixing silently.
    /// </summary>
    private readonly ROrgTimeForFunCurrentMonth org_time_for_fun_current_month;
    private readonly ROrgInternetTimeCurrentMonth org_internet_time_current_month;
    private readonly ROrgTimeAwayFromWorkCurrentMonth org_time_away_from_work_current_month;
    private readonly ROrgNumberOfTardinessCurrentMonth org_number_of_tardiness_current_month;
    private readonly ROrgWorkOutsideHoursCurrentMonth org_work_outside_hours_current_month;
    private readonly RMentorship mentorship;
    private readonly RNumberDaysWorked number_days_worked;
    private readonly RWorkingTimeUtilizationRate working_time_utilization_rate;
    private readonly RProdRoseDevelopmentFull prod_rose_development_full;
    private readonly RProdRoseAgreementFull prod_rose_agreement_full;
    private readonly RProdRoseSelfOrganizationFull prod_rose_self_organization_full;
    private readonly RProdRoseDelegationFull prod_rose_delegation_full;
    private readonly RProdRoseDeadlinesFull prod_rose_deadlines_full;
    private readonly RProdRoseTeamWorkFull prod_rose_team_work_full;
    private readonly RProdRoseGIPWorkFull prod_rose_gip_work_full;
    private readonly RCurrentDayRatingWithScore current_day_rating_with_score;
    /// <summary>
    /// These three current-day fields are bare numbers rather than records. The two uint counts
    /// cannot go below zero, while the double in between can hold fractions.
    /// </summary>
    private readonly uint current_day_dev_developed;
    private readonly double current_day_dev_work_outside_the_taldanex;
    private readonly uint current_day_agreement_number_of_kits_is_agreed;
    private readonly RDevContributionFull dev_contribution_full;
    private readonly RDeadlineKitWasDevelopedOnTimeFull deadline_kit_was_developed_on_time_full;
    private readonly RProdRoseDelegationAndAgreementFull prod_rose_delegation_and_agreement_full;

    #endregion

    /// <summary>
    /// Assigns each argument straight to its field, with no validation, null checks or copying. Any
    /// record argument may be null, and the matching property then returns null. Arguments bind
    /// only by position, so adjacent parameters of the same type can be swapped without a compile
    /// error. Examples are the four DateTime values after achievements_ids and the two uint values
    /// around current_day_dev_work_outside_the_taldanex. Passing named arguments guards against
    /// that.
    /// </summary>
    public CommonPrivateProfileInfo(int id_user, int[] achievements_ids, DateTime start_period,
        DateTime end_period, DateTime old_start_period, DateTime old_end_period,
        RRankingPosition ranking_position,
        double number_of_stars,
        RProdRoseDevelopment prod_rose_development, RProdRoseTasks prod_rose_tasks,
        RProdRoseAgreement prod_rose_agreement, RProdRoseSelfOrganization prod_rose_self_organization,
        RProdRoseDelegation prod_rose_delegation, RProdRoseDeadlines prod_rose_deadlines,
        RProdRoseTeamWork prod_rose_team_work, RDevDeveloped dev_developed,
        RDevJointDevelopment dev_joint_development, RDevContribution dev_contribution,
        RDevWorkOutsideTheTaldanex dev_work_outside_the_taldanex,
        RDeadlineKitWasDevelopedOnTime deadline_kit_was_developed_on_time,
        RDeadlineTaskCompletedOnTime deadline_task_completed_on_time,
        RTaskNumberOfTasksCompleted task_number_of_tasks_completed,
        RTaskNumberOfUrgentTasksCompleted task_number_of_urgent_tasks_completed,
        RTaskSpeedOfTaskExecution task_speed_of_task_execution,
        RTaskNumberOfTasksCreated task_number_of_tasks_created,
        RAgreementNumberOfKitsIsAgreed agreement_number_of_kits_is_agreed,
        RAgreementKitMatchingSpeed agreement_kit_matching_speed,
        ROrgTimeForFun org_time_for_fun,
        ROrgInternetTime org_internet_time, ROrgTimeAwayFromWork org_time_away_from_work,
        ROrgNumberOfTardiness org_number_of_tardiness, ROrgWorkOutsideHours org_work_outside_hours,
        RCurrentDayRating current_day_rating, bool is_not_developers, RUserMedianFactor user_median_factor,
        ROrgTimeForFunCurrentMonth org_time_for_fun_current_month,
        ROrgInternetTimeCurrentMonth org_internet_time_current_month,
        ROrgTimeAwayFromWorkCurrentMonth org_time_away_from_work_current_month,
        ROrgNumberOfTardinessCurrentMonth org_number_of_tardiness_current_month,
        ROrgWorkOutsideHoursCurrentMonth org_work_outside_hours_current_month,
        RMentorship mentorship,
        RNumberDaysWorked number_days_worked,
        RWorkingTimeUtilizationRate working_time_utilization_rate,
        RProdRoseDevelopmentFull prod_rose_development_full,
        RProdRoseAgreementFull prod_rose_agreement_full,
        RProdRoseSelfOrganizationFull prod_rose_self_organization_full,
        RProdRoseDelegationFull prod_rose_delegation_full,
        RProdRoseDeadlinesFull prod_rose_deadlines_full,
        RProdRoseTeamWorkFull prod_rose_team_work_full,
        RProdRoseGIPWorkFull prod_rose_gip_work_full,
        RCurrentDayRatingWithScore current_day_rating_with_score,
        uint current_day_dev_developed,
        double current_day_dev_work_outside_the_taldanex,
        uint current_day_agreement_number_of_kits_is_agreed,
        RDevContributionFull dev_contribution_full,
        RDeadlineKitWasDevelopedOnTimeFull deadline_kit_was_developed_on_time_full,
        RProdRoseDelegationAndAgreementFull prod_rose_delegation_and_agreement_full)
    {
        // The assignments follow the parameter list, not the field declarations. Their order has
        // no effect because each one is independent.
        this.id_user = id_user;
        // The caller's array itself is stored, so later edits to that array by the caller show up
        // through AchievementsIds.
        this.achievements_ids = achievements_ids;
        this.start_period = start_period;
        this.end_period = end_period;
        this.old_start_period = old_start_period;
        this.old_end_period = old_end_period;
        this.ranking_position = ranking_position;
        this.number_of_stars = number_of_stars;
        this.prod_rose_development = prod_rose_development;
        this.prod_rose_tasks = prod_rose_tasks;
        this.prod_rose_agreement = prod_rose_agreement;
        this.prod_rose_self_organization = prod_rose_self_organization;
        this.prod_rose_delegation = prod_rose_delegation;
        this.prod_rose_deadlines = prod_rose_deadlines;
        this.prod_rose_team_work = prod_rose_team_work;
        this.dev_developed = dev_developed;
        this.dev_joint_development = dev_joint_development;
        this.dev_contribution = dev_contribution;
        this.dev_work_outside_the_taldanex = dev_work_outside_the_taldanex;
        this.deadline_kit_was_developed_on_time = deadline_kit_was_developed_on_time;
        this.deadline_task_completed_on_time = deadline_task_completed_on_time;
        this.task_number_of_tasks_completed = task_number_of_tasks_completed;
        this.task_number_of_urgent_tasks_completed = task_number_of_urgent_tasks_completed;
        this.task_speed_of_task_execution = task_speed_of_task_execution;
        this.task_number_of_tasks_created = task_number_of_tasks_created;
        this.agreement_number_of_kits_is_agreed = agreement_number_of_kits_is_agreed;
        this.agreement_kit_matching_speed = agreement_kit_matching_speed;
        this.org_time_for_fun = org_time_for_fun;
        this.org_internet_time = org_internet_time;
        this.org_time_away_from_work = org_time_away_from_work;
        this.org_number_of_tardiness = org_number_of_tardiness;
        this.org_work_outside_hours = org_work_outside_hours;
        this.current_day_rating = current_day_rating;
        this.is_not_developers = is_not_developers;
        this.user_median_factor = user_median_factor;
        this.org_time_for_fun_current_month = org_time_for_fun_current_month;
        this.org_internet_time_current_month = org_internet_time_current_month;
        this.org_time_away_from_work_current_month = org_time_away_from_work_current_month;
        this.org_number_of_tardiness_current_month = org_number_of_tardiness_current_month;
        this.org_work_outside_hours_current_month = org_work_outside_hours_current_month;
        this.mentorship = mentorship;
        this.number_days_worked = number_days_worked;
        this.working_time_utilization_rate = working_time_utilization_rate;
        this.prod_rose_development_full = prod_rose_development_full;
        this.prod_rose_agreement_full = prod_rose_agreement_full;
        this.prod_rose_self_organization_full = prod_rose_self_organization_full;
        this.prod_rose_delegation_full = prod_rose_delegation_full;
        this.prod_rose_deadlines_full = prod_rose_deadlines_full;
        this.prod_rose_team_work_full = prod_rose_team_work_full;
        this.prod_rose_gip_work_full = prod_rose_gip_work_full;
        this.current_day_rating_with_score = current_day_rating_with_score;
        this.current_day_dev_developed = current_day_dev_developed;
        this.current_day_dev_work_outside_the_taldanex = current_day_dev_work_outside_the_taldanex;
        this.current_day_agreement_number_of_kits_is_agreed = current_day_agreement_number_of_kits_is_agreed;
        this.dev_contribution_full = dev_contribution_full;
        this.deadline_kit_was_developed_on_time_full = deadline_kit_was_developed_on_time_full;
        this.prod_rose_delegation_and_agreement_full = prod_rose_delegation_and_agreement_full;
    }

    #region properties

    /// <summary>
    /// The class is not a record and overrides no equality members here, so two instances holding
    /// identical values compare unequal unless they are the same object. The nested records compare
    /// by value.
    /// </summary>
    public int IdUser => this.id_user;
    /// <summary>
    /// Returns the same array instance held in the field, so callers can change elements that every
    /// other reader of this object will then see.
    /// </summary>
    public int[] AchievementsIds => this.achievements_ids;
    public DateTime StartPeriod => this.start_period;
    public DateTime EndPeriod => this.end_period;
    public DateTime OldStartPeriod => this.old_start_period;
    public DateTime OldEndPeriod => this.old_end_period;
    /// <summary>
    /// Returns the stored record reference. Because records are immutable by default, its Current
    /// and Old values cannot be changed through it.
    /// </summary>
    public RRankingPosition RankingPosition => this.ranking_position;

    /// <summary>
    /// Reading this property raises a compiler warning, not an error, because no error flag is
    /// given to Obsolete. The value is still stored by the constructor and returned normally.
    /// CurrentDayRatingWithScore is also held for the same object.
    /// </summary>
    [Obsolete("16 ноября 2023 г.")]
    public RCurrentDayRating CurrentDayRating => this.current_day_rating;
    public double NumberOfStars => this.number_of_stars;

    /// <summary>
    /// This and the following Obsolete prod-rose properties still return whatever the constructor
    /// received. The constructor's parameters themselves carry no Obsolete mark, so callers must
    /// keep supplying these values.
    /// </summary>
    [Obsolete("16 ноября 2023 г.")]
    public RProdRoseDevelopment ProdRoseDevelopment => this.prod_rose_development;

    [Obsolete("16 ноября 2023 г.")]
    public RProdRoseTasks ProdRoseTasks => this.prod_rose_tasks;

    [Obsolete("16 ноября 2023 г.")]
    public RProdRoseAgreement ProdRoseAgreement => this.prod_rose_agreement;

    [Obsolete("16 ноября 2023 г.")]
    public RProdRoseSelfOrganization ProdRoseSelfOrganization => this.prod_rose_self_organization;

    [Obsolete("16 ноября 2023 г.")]
    public RProdRoseDelegation ProdRoseDelegation => this.prod_rose_delegation;

    [Obsolete("16 ноября 2023 г.")]
    public RProdRoseDeadlines ProdRoseDeadlines => this.prod_rose_deadlines;

    [Obsolete("16 ноября 2023 г.")]
    public RProdRoseTeamWork ProdRoseTeamWork => this.prod_rose_team_work;
    /// <summary>
    /// Not marked Obsolete, unlike its neighbours, and there is no DevDevelopedFull property in
    /// this class. A separate current-day count is exposed as CurrentDayDevDeveloped.
    /// </summary>
    public RDevDeveloped DevDeveloped => this.dev_developed;
    public RDevJointDevelopment DevJointDevelopment => this.dev_joint_development;

    /// <summary>
    /// Marked Obsolete, while DevContributionFull further down is not. Both are set from separate
    /// constructor arguments, so the two can disagree for the same user.
    /// </summary>
    [Obsolete("19 ноября 2023 г.")]
    public RDevContribution DevContribution => this.dev_contribution;
    /// <summary>
    /// The property name spells the suffix as TALDANEX while the field and type use a different
    /// casing. Callers bind to this exact name, so renaming it would break them.
    /// </summary>
    public RDevWorkOutsideTheTaldanex DevWorkOutsideTheTALDANEX => this.dev_work_outside_the_taldanex;

    /// <summary>
    /// Obsolete like DevContribution. DeadlineKitWasDevelopedOnTimeFull is stored separately and
    /// filled from its own constructor argument.
    /// </summary>
    [Obsolete("19 ноября 2023 г.")]
    public RDeadlineKitWasDevelopedOnTime DeadlineKitWasDevelopedOnTime => this.deadline_kit_was_developed_on_time;
    public RDeadlineTaskCompletedOnTime DeadlineTaskCompletedOnTime => this.deadline_task_completed_on_time;
    public RTaskNumberOfTasksCompleted TaskNumberOfTasksCompleted => this.task_number_of_tasks_completed;
    public RTaskNumberOfUrgentTasksCompleted TaskNumberOfUrgentTasksCompleted => this.task_number_of_urgent_tasks_completed;
    public RTaskSpeedOfTaskExecution TaskSpeedOfTaskExecution => this.task_speed_of_task_execution;
    public RTaskNumberOfTasksCreated TaskNumberOfTasksCreated => this.task_number_of_tasks_created;
    public RAgreementNumberOfKitsIsAgreed AgreementNumberOfKitsIsAgreed => this.agreement_number_of_kits_is_agreed;
    public RAgreementKitMatchingSpeed AgreementKitMatchingSpeed => this.agreement_kit_matching_speed;
    public ROrgTimeForFun OrgTimeForFun => this.org_time_for_fun;
    public ROrgInternetTime OrgInternetTime => this.org_internet_time;
    public ROrgTimeAwayFromWork OrgTimeAwayFromWork => this.org_time_away_from_work;
    public ROrgNumberOfTardiness OrgNumberOfTardiness => this.org_number_of_tardiness;
    public ROrgWorkOutsideHours OrgWorkOutsideHours => this.org_work_outside_hours;
    /// <summary>
    /// Returns the flag exactly as passed, and nothing in this class changes behaviour based on it.
    /// </summary>
    public bool IsNotDevelopers => this.is_not_developers;
    public RUserMedianFactor UserMedianFactor => this.user_median_factor;
    /// <summary>
    /// These current-month properties read fields of types that differ from the whole-period ones
    /// above. A caller reading both sets gets two independent records that the constructor never
    /// cross-checks.
    /// </summary>
    public ROrgTimeForFunCurrentMonth OrgTimeForFunCurrentMonth => this.org_time_for_fun_current_month;
    public ROrgInternetTimeCurrentMonth OrgInternetTimeCurrentMonth => this.org_internet_time_current_month;
    public ROrgTimeAwayFromWorkCurrentMonth OrgTimeAwayFromWorkCurrentMonth => this.org_time_away_from_work_current_month;
    public ROrgNumberOfTardinessCurrentMonth OrgNumberOfTardinessCurrentMonth => this.org_number_of_tardiness_current_month;
    public ROrgWorkOutsideHoursCurrentMonth OrgWorkOutsideHoursCurrentMonth => this.org_work_outside_hours_current_month;
    public RMentorship Mentorship => this.mentorship;
    public RNumberDaysWorked NumberDaysWorked => this.number_days_worked;
    public RWorkingTimeUtilizationRate WorkingTimeUtilizationRate => this.working_time_utilization_rate;
    /// <summary>
    /// Each ...Full property returns the record passed in for it, with no link back to the plain,
    /// obsolete property of the similar name.
    /// </summary>
    public RProdRoseDevelopmentFull ProdRoseDevelopmentFull => this.prod_rose_development_full;
    public RProdRoseAgreementFull ProdRoseAgreementFull => this.prod_rose_agreement_full;
    public RProdRoseSelfOrganizationFull ProdRoseSelfOrganizationFull => this.prod_rose_self_organization_full;
    public RProdRoseDelegationFull ProdRoseDelegationFull => this.prod_rose_delegation_full;
    public RProdRoseDeadlinesFull ProdRoseDeadlinesFull => this.prod_rose_deadlines_full;
    public RProdRoseTeamWorkFull ProdRoseTeamWorkFull => this.prod_rose_team_work_full;
    public RProdRoseGIPWorkFull ProdRoseGIPWorkFull => this.prod_rose_gip_work_full;
    /// <summary>
    /// Set independently of the obsolete CurrentDayRating. Both are held at once, and nothing here
    /// keeps them consistent.
    /// </summary>
    public RCurrentDayRatingWithScore CurrentDayRatingWithScore => this.current_day_rating_with_score;
    /// <summary>
    /// uint values cannot be negative, so a count of zero is the smallest value representable here.
    /// The paired CurrentDayDevWorkOutsideTheTALDANEX is a double and so can hold fractions.
    /// </summary>
    public uint CurrentDayDevDeveloped => this.current_day_dev_developed;
    public double CurrentDayDevWorkOutsideTheTALDANEX => this.current_day_dev_work_outside_the_taldanex;
    /// <summary>
    /// A uint like CurrentDayDevDeveloped, so a count below zero cannot be stored.
    /// </summary>
    public uint CurrentDayAgreementNumberOfKitsIsAgreed => this.current_day_agreement_number_of_kits_is_agreed;
    public RDevContributionFull DevContributionFull => this.dev_contribution_full;
    public RDeadlineKitWasDevelopedOnTimeFull DeadlineKitWasDevelopedOnTimeFull => this.deadline_kit_was_developed_on_time_full;
    /// <summary>
    /// The last constructor argument. It is the only combined delegation-and-agreement metric and
    /// has no plain counterpart.
    /// </summary>
    public RProdRoseDelegationAndAgreementFull ProdRoseDelegationAndAgreementFull => this.prod_rose_delegation_and_agreement_full;

    #endregion

    #region classes internal

    /// <summary>
    /// Positional records get init-only properties, value equality and deconstruction. The ushort
    /// members cap position and totals at 65535, while Score and OldScore are int and may be
    /// negative. For example, (3, 120, 40, 5, 90, 38) deconstructs to Current 3, Score 120,
    /// TotalNumber 40, Old 5, OldScore 90 and OldTotalNumber 38. RCurrentDayRating below follows
    /// the same pattern with four ushort members for today and yesterday. Outside code names both
    /// records through the enclosing class, such as CommonPrivateProfileInfo.RRankingPosition.
    /// </summary>
    [Serializable]
    public record RRankingPosition
        (ushort Current, int Score, ushort TotalNumber, ushort Old, int OldScore, ushort OldTotalNumber);
    [Serializable]
    public partial record RCurrentDayRating
        (ushort Current, ushort TotalNumber, ushort Yesterday, ushort YesterdayTotalNumber);
    #endregion
}
