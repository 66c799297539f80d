#pragma warning disable
// ------------------------------------------------------------------------------
//  Contract of the main server (an outside host), rebuilt from the calls that
//  MainHostClient makes and the callback contract IMainHostCallback beside it.
//  Actions are WCF's defaults (http://tempuri.org/IMainHost/<operation>), as in
//  the callback; each XAsync method is the task form of operation X.
// ------------------------------------------------------------------------------
using Extensions.AbstractClasses;
using Extensions.CommonTypes;
using Extensions.CommonTypes.Analytics;
using Extensions.CommonTypes.ChatType;
using Extensions.CommonTypes.FileType;
using Extensions.CommonTypes.GeneralType;
using Extensions.CommonTypes.LaborCostsType;
using Extensions.CommonTypes.LetterType;
using Extensions.CommonTypes.ProjectKit;
using Extensions.CommonTypes.ProjectMilestone;
using Extensions.CommonTypes.ProjectType;
using Extensions.CommonTypes.ControlPanel;
using Extensions.Enums.BackEnd;
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;
using Extensions.Exceptions.Net;

namespace GarleRo.MainService
{
    /// <summary>
    /// A required session needs a session-capable binding. The callback contract makes the channel
    /// duplex, so it must be opened with an IMainHostCallback instance, and the host can call back
    /// at any time while the session lives.
    /// </summary>
    [ServiceContract(ConfigurationName="MainService.IMainHost", CallbackContract=typeof(IMainHostCallback), SessionMode=SessionMode.Required)]
    public interface IMainHost
    {
        /// <summary>
        /// Each operation's Action is built from its method name, and each parameter name becomes
        /// an element name in the request. Renaming either breaks calls to the running host even
        /// when the types stay the same.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void AddUserToBlackList(int id_user_from, int id_user_to);

        /// <summary>
        /// This and the method above are one operation on the wire. The Async suffix is dropped
        /// from the operation name, so their parameter lists must stay identical.
        /// </summary>
        [OperationContract]
        Task AddUserToBlackListAsync(int id_user_from, int id_user_to);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void DeleteUserFromBlackList(int id_user_from, int id_user_to);

        [OperationContract]
        Task DeleteUserFromBlackListAsync(int id_user_from, int id_user_to);

        /// <summary>
        /// Takes no arguments; which user the list belongs to is settled by the host, not by the
        /// request.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        BlackList[] GetBlackList();

        [OperationContract]
        Task<BlackList[]> GetBlackListAsync();

        /// <summary>
        /// A separate operation from Remove2FA further down: this one returns nothing, that one
        /// returns the updated user.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void RemoveTwoFactorAuthentication(int id_user);

        [OperationContract]
        Task RemoveTwoFactorAuthenticationAsync(int id_user);

        /// <summary>
        /// A separate operation from GetUserWith2FA further down, with the same result type.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonUser[] GetAllUsersWithTwoFactorAuthentication();

        [OperationContract]
        Task<CommonUser[]> GetAllUsersWithTwoFactorAuthenticationAsync();

        /// <summary>
        /// Start and end go as TimeSpan, so no date or time zone travels with them.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void SetUserWorkSchedule(int id_user, TimeSpan start_work, TimeSpan end_work);

        [OperationContract]
        Task SetUserWorkScheduleAsync(int id_user, TimeSpan start_work, TimeSpan end_work);

        /// <summary>
        /// Same shape as SetUserWorkSchedule, but the first argument is a department id.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void SetDepartmentWorkSchedule(int id_department, TimeSpan start_work, TimeSpan end_work);

        [OperationContract]
        Task SetDepartmentWorkScheduleAsync(int id_department, TimeSpan start_work, TimeSpan end_work);

        /// <summary>
        /// The Can* queries return only a yes or no. They do not perform the action they ask about.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        bool CanShowSuperAdminControl();

        [OperationContract]
        Task<bool> CanShowSuperAdminControlAsync();

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        bool CanShowAdminControl();

        [OperationContract]
        Task<bool> CanShowAdminControlAsync();

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        bool CanShowContractorControl();

        [OperationContract]
        Task<bool> CanShowContractorControlAsync();

        /// <summary>
        /// Unlike the other control checks, this one is scoped to one project.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        bool CanShowGIPControl(int id_project);

        [OperationContract]
        Task<bool> CanShowGIPControlAsync(int id_project);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void AddUserToArchivistGroup(int id_user);

        [OperationContract]
        Task AddUserToArchivistGroupAsync(int id_user);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void DeleteUserFromArchivistGroup(int id_user);

        [OperationContract]
        Task DeleteUserFromArchivistGroupAsync(int id_user);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonUser[] GetAllUserFromArchivistGroup();

        [OperationContract]
        Task<CommonUser[]> GetAllUserFromArchivistGroupAsync();

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void SystemMessageToChannel(int id_project, string message);

        [OperationContract]
        Task SystemMessageToChannelAsync(int id_project, string message);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void DeleteUserFromAllProjects(int id_user);

        [OperationContract]
        Task DeleteUserFromAllProjectsAsync(int id_user);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void DeleteUserFromContractorsGroup(int id_user);

        [OperationContract]
        Task DeleteUserFromContractorsGroupAsync(int id_user);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonUser[] GetAllUserFromContractorsGroup();

        [OperationContract]
        Task<CommonUser[]> GetAllUserFromContractorsGroupAsync();

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        ControlPanelFunctionality[] GetControlPanelFunctionality();

        [OperationContract]
        Task<ControlPanelFunctionality[]> GetControlPanelFunctionalityAsync();

        /// <summary>
        /// A reason is added by name and description but deleted by its id.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void AddBill25(string reason_name, string description);

        [OperationContract]
        Task AddBill25Async(string reason_name, string description);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void DeleteBill25(int id_bill25);

        [OperationContract]
        Task DeleteBill25Async(int id_bill25);

        /// <summary>
        /// A separate operation from GetAllBill25Reasons further down, with the same result type.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        Bill25Reason[] GetAllBill25ReasonsControlPanel();

        [OperationContract]
        Task<Bill25Reason[]> GetAllBill25ReasonsControlPanelAsync();

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void UnbindDomainAccount(int id_user);

        [OperationContract]
        Task UnbindDomainAccountAsync(int id_user);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonUser[] GetUsersWithDomainAccount();

        [OperationContract]
        Task<CommonUser[]> GetUsersWithDomainAccountAsync();

        /// <summary>
        /// Returns the statement as it stands after the change, so callers can replace their copy
        /// instead of fetching it again.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonStatement ConfirmOfStatement(int id_statement);

        [OperationContract]
        Task<CommonStatement> ConfirmOfStatementAsync(int id_statement);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonStatement ApprovalOfStatement(int id_statement);

        [OperationContract]
        Task<CommonStatement> ApprovalOfStatementAsync(int id_statement);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonStatement[] GetStatementsForDecisionMaking();

        [OperationContract]
        Task<CommonStatement[]> GetStatementsForDecisionMakingAsync();

        /// <summary>
        /// The parameter names mark the bounds as UTC. DataContractSerializer carries each
        /// DateTime's kind with it, so a Local value arrives with the client's offset rather than
        /// as UTC.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonStatement[] GetStatementsByPeriod(DateTime start_period_utc, DateTime end_period_utc);

        [OperationContract]
        Task<CommonStatement[]> GetStatementsByPeriodAsync(DateTime start_period_utc, DateTime end_period_utc);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void DeleteTardinessById(int id_tardiness);

        [OperationContract]
        Task DeleteTardinessByIdAsync(int id_tardiness);

        /// <summary>
        /// The V2 form names its bounds as local time. GetTardinessByIdUser below names no kind;
        /// the two are separate operations.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonTardiness[] GetTardinessByIdUserV2(int id_user, DateTime start_period_local, DateTime end_period_local);

        [OperationContract]
        Task<CommonTardiness[]> GetTardinessByIdUserV2Async(int id_user, DateTime start_period_local, DateTime end_period_local);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonTardiness[] GetTardinessByIdUser(int id_user, DateTime start_period, DateTime end_period);

        [OperationContract]
        Task<CommonTardiness[]> GetTardinessByIdUserAsync(int id_user, DateTime start_period, DateTime end_period);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void DeleteTimeForFunById(int id_time_for_fun);

        [OperationContract]
        Task DeleteTimeForFunByIdAsync(int id_time_for_fun);

        /// <summary>
        /// Same split as the tardiness queries: V2 names local bounds, the other form names none.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonTimeForFun[] GetTimeForFunByIdUserV2(int id_user, DateTime start_period_local, DateTime end_period_local);

        [OperationContract]
        Task<CommonTimeForFun[]> GetTimeForFunByIdUserV2Async(int id_user, DateTime start_period_local, DateTime end_period_local);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonTimeForFun[] GetTimeForFunByIdUser(int id_user, DateTime start_period, DateTime end_period);

        [OperationContract]
        Task<CommonTimeForFun[]> GetTimeForFunByIdUserAsync(int id_user, DateTime start_period, DateTime end_period);

        /// <summary>
        /// The period bounds are named as local time, while the editing and creating operations
        /// below name their single instant as UTC.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonLaborCosts[] GetLaborCostsByIdUser(int id_user, DateTime start_period_local, DateTime end_period_local);

        [OperationContract]
        Task<CommonLaborCosts[]> GetLaborCostsByIdUserAsync(int id_user, DateTime start_period_local, DateTime end_period_local);

        /// <summary>
        /// Either id may be null. The updated record is returned.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonLaborCosts EditLaborCosts(int id, DateTime date_time_utc, Nullable<int> id_project, Nullable<int> id_bill25);

        [OperationContract]
        Task<CommonLaborCosts> EditLaborCostsAsync(int id, DateTime date_time_utc, Nullable<int> id_project, Nullable<int> id_bill25);

        /// <summary>
        /// Unlike EditLaborCosts, this returns nothing; the new record has to be read back with
        /// another query.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void CreateLaborCost(int id_user, DateTime date_time_utc, Nullable<int> id_project, Nullable<int> id_bill25);

        [OperationContract]
        Task CreateLaborCostAsync(int id_user, DateTime date_time_utc, Nullable<int> id_project, Nullable<int> id_bill25);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void DeleteLaborCost(int id);

        [OperationContract]
        Task DeleteLaborCostAsync(int id);

        /// <summary>
        /// from_id may be null.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonWorkingWithFiles[] GetWorkingWithFile(DateTime start_period_utc, DateTime end_period_utc, Nullable<int> from_id);

        [OperationContract]
        Task<CommonWorkingWithFiles[]> GetWorkingWithFileAsync(DateTime start_period_utc, DateTime end_period_utc, Nullable<int> from_id);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void RejectStatement(int id_statement);

        [OperationContract]
        Task RejectStatementAsync(int id_statement);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonUser[] GetUsersGip();

        [OperationContract]
        Task<CommonUser[]> GetUsersGipAsync();

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonProjectByGipInfo[] GetProjectInfoByGipId(int id_user_gip);

        [OperationContract]
        Task<CommonProjectByGipInfo[]> GetProjectInfoByGipIdAsync(int id_user_gip);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonProjectByGipInfo GetProjectInfoByIdProject(int id_project);

        [OperationContract]
        Task<CommonProjectByGipInfo> GetProjectInfoByIdProjectAsync(int id_project);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonProjectStageByGipInfo[] GetProjectStageInfoByIdProject(int id_project);

        [OperationContract]
        Task<CommonProjectStageByGipInfo[]> GetProjectStageInfoByIdProjectAsync(int id_project);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonProjectNote[] GetProjectNoteByIdProject(int id_project);

        [OperationContract]
        Task<CommonProjectNote[]> GetProjectNoteByIdProjectAsync(int id_project);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void AddProjectNote(int id_project, string note);

        [OperationContract]
        Task AddProjectNoteAsync(int id_project, string note);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void EditProjectNote(int id_note, string note);

        [OperationContract]
        Task EditProjectNoteAsync(int id_note, string note);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void DeleteProjectNote(int id_note);

        [OperationContract]
        Task DeleteProjectNoteAsync(int id_note);

        /// <summary>
        /// The three stage flags take a stage id and a bool. Passing false is a valid call, not a
        /// no-op.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void SetDocumentationSent(int id_stage, bool flag_b);

        [OperationContract]
        Task SetDocumentationSentAsync(int id_stage, bool flag_b);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void SetConfirmFlag(int id_stage, bool flag_b);

        [OperationContract]
        Task SetConfirmFlagAsync(int id_stage, bool flag_b);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void SetActsSigned(int id_stage, bool flag_b);

        [OperationContract]
        Task SetActsSignedAsync(int id_stage, bool flag_b);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonSystemNotification[] GetUnprocessedNotifications(int id_project);

        [OperationContract]
        Task<CommonSystemNotification[]> GetUnprocessedNotificationsAsync(int id_project);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonProjectStageByMonthInfo[] GetAllRootStages();

        [OperationContract]
        Task<CommonProjectStageByMonthInfo[]> GetAllRootStagesAsync();

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonProjectStageByMonthInfo[] GetRootStageByIdProject(int id_project);

        [OperationContract]
        Task<CommonProjectStageByMonthInfo[]> GetRootStageByIdProjectAsync(int id_project);

        /// <summary>
        /// The three file fields may each be null; the name and caption are plain strings.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void SetActiveWindowInformation(string exe_name, string window_caption, Nullable<bool> file_from_taldanex, Nullable<long> file_size, string file_path);

        [OperationContract]
        Task SetActiveWindowInformationAsync(string exe_name, string window_caption, Nullable<bool> file_from_taldanex, Nullable<long> file_size, string file_path);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonProgramInfo GetProgramInfoByExeName(string exe_name);

        [OperationContract]
        Task<CommonProgramInfo> GetProgramInfoByExeNameAsync(string exe_name);

        /// <summary>
        /// The first-generation statement operations take unsuffixed period bounds and no user id.
        /// Each kind of statement has its own operation, and the StatementType is sent alongside as
        /// well.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonStatement CreateStatement(DateTime start_period, DateTime end_period, string manager_name, StatementType statement_type, string user_text);

        [OperationContract]
        Task<CommonStatement> CreateStatementAsync(DateTime start_period, DateTime end_period, string manager_name, StatementType statement_type, string user_text);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonStatement CreateStatementAndLinkProject(DateTime start_period, DateTime end_period, string manager_name, StatementType statement_type, string user_text, int id_project);

        [OperationContract]
        Task<CommonStatement> CreateStatementAndLinkProjectAsync(DateTime start_period, DateTime end_period, string manager_name, StatementType statement_type, string user_text, int id_project);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonStatement CreateStatementMentorship(DateTime start_period, DateTime end_period, string manager_name, StatementType statement_type, string user_text, int id_beginner_user, EngineerCategory engineer_category);

        [OperationContract]
        Task<CommonStatement> CreateStatementMentorshipAsync(DateTime start_period, DateTime end_period, string manager_name, StatementType statement_type, string user_text, int id_beginner_user, EngineerCategory engineer_category);

        /// <summary>
        /// Takes a set of date ranges instead of one period.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonStatement CreateStatementWorkAfterHours(DateRange[] date_range, string manager_name, StatementType statement_type, string user_text);

        [OperationContract]
        Task<CommonStatement> CreateStatementWorkAfterHoursAsync(DateRange[] date_range, string manager_name, StatementType statement_type, string user_text);

        /// <summary>
        /// The reason id may be null.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonStatement CreateStatementAndLinkIssue(DateTime start_period, DateTime end_period, string manager_name, StatementType statement_type, string user_text, Nullable<int> id_bill25_reason);

        [OperationContract]
        Task<CommonStatement> CreateStatementAndLinkIssueAsync(DateTime start_period, DateTime end_period, string manager_name, StatementType statement_type, string user_text, Nullable<int> id_bill25_reason);

        /// <summary>
        /// The V2 forms name their bounds as UTC and add the user id as the last parameter. They
        /// are separate operations from the forms above, not overloads.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonStatement CreateStatementV2(DateTime start_period_utc, DateTime end_period_utc, string manager_name, StatementType statement_type, string user_text, int id_user);

        [OperationContract]
        Task<CommonStatement> CreateStatementV2Async(DateTime start_period_utc, DateTime end_period_utc, string manager_name, StatementType statement_type, string user_text, int id_user);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonStatement CreateStatementAndLinkProjectV2(DateTime start_period_utc, DateTime end_period_utc, string manager_name, StatementType statement_type, string user_text, int id_project, int id_user);

        [OperationContract]
        Task<CommonStatement> CreateStatementAndLinkProjectV2Async(DateTime start_period_utc, DateTime end_period_utc, string manager_name, StatementType statement_type, string user_text, int id_project, int id_user);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonStatement CreateStatementMentorshipV2(DateTime start_period_utc, DateTime end_period_utc, string manager_name, StatementType statement_type, string user_text, int id_beginner_user, EngineerCategory engineer_category, int id_user);

        [OperationContract]
        Task<CommonStatement> CreateStatementMentorshipV2Async(DateTime start_period_utc, DateTime end_period_utc, string manager_name, StatementType statement_type, string user_text, int id_beginner_user, EngineerCategory engineer_category, int id_user);

        /// <summary>
        /// The ranges are named as UTC here, unlike the first-generation form.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonStatement CreateStatementWorkAfterHoursV2(DateRange[] date_range_utc, string manager_name, StatementType statement_type, string user_text, int id_user);

        [OperationContract]
        Task<CommonStatement> CreateStatementWorkAfterHoursV2Async(DateRange[] date_range_utc, string manager_name, StatementType statement_type, string user_text, int id_user);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonStatement CreateStatementAndLinkIssueV2(DateTime start_period_utc, DateTime end_period_utc, string manager_name, StatementType statement_type, string user_text, Nullable<int> id_bill25_reason, int id_user);

        [OperationContract]
        Task<CommonStatement> CreateStatementAndLinkIssueV2Async(DateTime start_period_utc, DateTime end_period_utc, string manager_name, StatementType statement_type, string user_text, Nullable<int> id_bill25_reason, int id_user);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonUser[] GetPersonnelOfficers();

        [OperationContract]
        Task<CommonUser[]> GetPersonnelOfficersAsync();

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonStatement[] GetMyStatements();

        [OperationContract]
        Task<CommonStatement[]> GetMyStatementsAsync();

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonStatement[] GetStatementByAcceptingUser();

        [OperationContract]
        Task<CommonStatement[]> GetStatementByAcceptingUserAsync();

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonStatement[] GetStatementByIdUserAndDateTime(int id_user, DateTime start_period, DateTime end_period);

        [OperationContract]
        Task<CommonStatement[]> GetStatementByIdUserAndDateTimeAsync(int id_user, DateTime start_period, DateTime end_period);

        /// <summary>
        /// The resolution is an enum nested in CommonStatement.AcceptingUser, so changing its
        /// members changes what this operation accepts.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void ResolutionAction(int id_statement, CommonStatement.AcceptingUser.EResolution resolution);

        [OperationContract]
        Task ResolutionActionAsync(int id_statement, CommonStatement.AcceptingUser.EResolution resolution);

        /// <summary>
        /// Addresses the statement by a link code string instead of an id.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void ConfirmationOfStatement(string link_code, StatementStatus statement_status);

        [OperationContract]
        Task ConfirmationOfStatementAsync(string link_code, StatementStatus statement_status);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        bool CanConfirmationOfStatements();

        [OperationContract]
        Task<bool> CanConfirmationOfStatementsAsync();

        /// <summary>
        /// Returns the link for one statement; ValidateLinkCode below takes a code back.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        string GetStatementLink(int id_statement);

        [OperationContract]
        Task<string> GetStatementLinkAsync(int id_statement);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void DeleteStatement(int id_statement);

        [OperationContract]
        Task DeleteStatementAsync(int id_statement);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        bool ValidateLinkCode(string link_code);

        [OperationContract]
        Task<bool> ValidateLinkCodeAsync(string link_code);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        Bill25Reason[] GetAllBill25Reasons();

        [OperationContract]
        Task<Bill25Reason[]> GetAllBill25ReasonsAsync();

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        Bill25Reason GetBill25Reason(int id_bill25_reason);

        [OperationContract]
        Task<Bill25Reason> GetBill25ReasonAsync(int id_bill25_reason);

        /// <summary>
        /// The date is unsuffixed and both ids may be null.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void SendLaborCosts(DateTime date_time, Nullable<int> id_project, Nullable<int> id_bill_reason);

        [OperationContract]
        Task SendLaborCostsAsync(DateTime date_time, Nullable<int> id_project, Nullable<int> id_bill_reason);

        /// <summary>
        /// working_hours_only is sent as is and filters on the host.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        LaborCostsUser[] GetLaborCostsUserByDate(int id_user, DateTime start_period_local, DateTime end_period_local, bool working_hours_only);

        [OperationContract]
        Task<LaborCostsUser[]> GetLaborCostsUserByDateAsync(int id_user, DateTime start_period_local, DateTime end_period_local, bool working_hours_only);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        LaborCostsTotal[] GetLaborCostsTotalByDate(DateTime start_period_local, DateTime end_period_local, bool working_hours_only);

        [OperationContract]
        Task<LaborCostsTotal[]> GetLaborCostsTotalByDateAsync(DateTime start_period_local, DateTime end_period_local, bool working_hours_only);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void ManualRequestLaborCosts();

        [OperationContract]
        Task ManualRequestLaborCostsAsync();

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void UnSubscribeRefresh(int id_dir);

        [OperationContract]
        Task UnSubscribeRefreshAsync(int id_dir);

        /// <summary>
        /// Returns edit records for a file. RestorePreviousVersion below takes one record's id
        /// together with a new name.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonFileEditInfo[] GetPreviousVersions(int id_file);

        [OperationContract]
        Task<CommonFileEditInfo[]> GetPreviousVersionsAsync(int id_file);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void RestorePreviousVersion(string new_name, int id_recoverable_entry);

        [OperationContract]
        Task RestorePreviousVersionAsync(string new_name, int id_recoverable_entry);

        /// <summary>
        /// include_dirs decides whether directories appear among the entries.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonEnumerateEntries[] EnumerateEntries(string base_path, bool include_dirs);

        [OperationContract]
        Task<CommonEnumerateEntries[]> EnumerateEntriesAsync(string base_path, bool include_dirs);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonFileSystemEntryFileManager[] SearchFiles(string search_word, string dir_path);

        [OperationContract]
        Task<CommonFileSystemEntryFileManager[]> SearchFilesAsync(string search_word, string dir_path);

        /// <summary>
        /// A file outside any project yields null.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        Nullable<int> GetProjectByIdFile(int id_file);

        [OperationContract]
        Task<Nullable<int>> GetProjectByIdFileAsync(int id_file);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        BasePermissionUnion[] GetPermissionByIdFile(int id_file);

        [OperationContract]
        Task<BasePermissionUnion[]> GetPermissionByIdFileAsync(int id_file);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        bool IsInheritanceEnabled(int id_file);

        [OperationContract]
        Task<bool> IsInheritanceEnabledAsync(int id_file);

        /// <summary>
        /// Returns the permission set that applies after the change, so the caller need not query
        /// again.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        BasePermissionUnion[] EnabledInheritance(int id_file);

        [OperationContract]
        Task<BasePermissionUnion[]> EnabledInheritanceAsync(int id_file);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        bool CanSetFilePermissions(int id_file);

        [OperationContract]
        Task<bool> CanSetFilePermissionsAsync(int id_file);

        /// <summary>
        /// Sends a whole permission set and receives the resulting set back.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        BasePermissionUnion[] SetPermissionByIdFile(int id_file, BasePermissionUnion[] permission_unions);

        [OperationContract]
        Task<BasePermissionUnion[]> SetPermissionByIdFileAsync(int id_file, BasePermissionUnion[] permission_unions);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonMailbox[] GetMailbox();

        [OperationContract]
        Task<CommonMailbox[]> GetMailboxAsync();

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonMailbox GetMailboxById(int id_mailbox);

        [OperationContract]
        Task<CommonMailbox> GetMailboxByIdAsync(int id_mailbox);

        /// <summary>
        /// Direction, starting id and count may each be null.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonLetter[] GetLetters(int id_mailbox, Nullable<CommonLetter.LDirection> l_direction, Nullable<int> starting_id, Nullable<int> count);

        [OperationContract]
        Task<CommonLetter[]> GetLettersAsync(int id_mailbox, Nullable<CommonLetter.LDirection> l_direction, Nullable<int> starting_id, Nullable<int> count);

        /// <summary>
        /// The direction is required here, unlike in GetLetters.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonLetter GetLetter(int id_letter, CommonLetter.LDirection l_direction);

        [OperationContract]
        Task<CommonLetter> GetLetterAsync(int id_letter, CommonLetter.LDirection l_direction);

        /// <summary>
        /// Attachments are passed as file ids uploaded beforehand; sender and recipient are mailbox
        /// ids.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonLetter CreateLettersFromToTALDANEXUsers(CommonLetter.LType l_type, string external_number, string theme, string body, int[] id_file_attachments, int id_mailbox_sender, int id_mailbox_recipient, string hash);

        [OperationContract]
        Task<CommonLetter> CreateLettersFromToTALDANEXUsersAsync(CommonLetter.LType l_type, string external_number, string theme, string body, int[] id_file_attachments, int id_mailbox_sender, int id_mailbox_recipient, string hash);

        /// <summary>
        /// Thirteen parameters, several of them strings in a row. Swapping two of the same type
        /// compiles but sends wrong data.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonLetter CreateLetterByManager(CommonLetter.LType l_type, string external_number, CommonLetter.LDirection l_direction, string theme, string body, int[] id_file_attachments, int id_mailbox, string hash, string name_sender, string name_recipient, string letter_number, DateTime create_date_time, bool notify_outgoing);

        [OperationContract]
        Task<CommonLetter> CreateLetterByManagerAsync(CommonLetter.LType l_type, string external_number, CommonLetter.LDirection l_direction, string theme, string body, int[] id_file_attachments, int id_mailbox, string hash, string name_sender, string name_recipient, string letter_number, DateTime create_date_time, bool notify_outgoing);

        /// <summary>
        /// Returns the booked number as text.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        string BookLetterNumber(DateTime create_date);

        [OperationContract]
        Task<string> BookLetterNumberAsync(DateTime create_date);

        /// <summary>
        /// Returns pairs of a letter and an int. DataContractSerializer sends each pair as its
        /// Item1 and Item2 fields.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        ValueTuple<CommonLetter, int>[] SetReadLetter(int id_letter);

        [OperationContract]
        Task<ValueTuple<CommonLetter, int>[]> SetReadLetterAsync(int id_letter);

        /// <summary>
        /// count limits the number of mailboxes returned.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonMailbox[] SearchMailboxFts(string text, int count);

        [OperationContract]
        Task<CommonMailbox[]> SearchMailboxFtsAsync(string text, int count);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        bool CanCreateLetter(int id_mailbox);

        [OperationContract]
        Task<bool> CanCreateLetterAsync(int id_mailbox);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        bool CanManageLetter();

        [OperationContract]
        Task<bool> CanManageLetterAsync();

        /// <summary>
        /// Returns pairs of a user and that user's read mark for one letter in one mailbox.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        ValueTuple<CommonUser, bool>[] GetUsersWithReadMarks(int id_letter, int id_mailbox);

        [OperationContract]
        Task<ValueTuple<CommonUser, bool>[]> GetUsersWithReadMarksAsync(int id_letter, int id_mailbox);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        string GetBodyLetterById(int id_letter);

        [OperationContract]
        Task<string> GetBodyLetterByIdAsync(int id_letter);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        byte[] GetBodyFileById(int id_file);

        [OperationContract]
        Task<byte[]> GetBodyFileByIdAsync(int id_file);

        /// <summary>
        /// The returned file id may be null.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        Nullable<int> SendBodyFile(byte[] bytes, int id_mailbox, string file_name_cl);

        [OperationContract]
        Task<Nullable<int>> SendBodyFileAsync(byte[] bytes, int id_mailbox, string file_name_cl);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonProjectKit[] GetKitsByProjectStageId(int id_project_stage);

        [OperationContract]
        Task<CommonProjectKit[]> GetKitsByProjectStageIdAsync(int id_project_stage);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonProjectKit[] GetObsoleteKitsByProjectStageId(int id_project_stage);

        [OperationContract]
        Task<CommonProjectKit[]> GetObsoleteKitsByProjectStageIdAsync(int id_project_stage);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonKitSeparator[] GetKitSeparatorsByProjectStageId(int id_stage);

        [OperationContract]
        Task<CommonKitSeparator[]> GetKitSeparatorsByProjectStageIdAsync(int id_stage);

        /// <summary>
        /// index_number is a ushort, so it ranges from 0 to 65535. The separator id may be null.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        int CreateProjectKit(int id_project_stage, string code, ushort index_number, Nullable<int> id_separator);

        [OperationContract]
        Task<int> CreateProjectKitAsync(int id_project_stage, string code, ushort index_number, Nullable<int> id_separator);

        /// <summary>
        /// Same as CreateProjectKit plus a trailing name. Both return the new kit's id.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        int CreateProjectKitWithName(int id_project_stage, string code, ushort index_number, Nullable<int> id_separator, string name);

        [OperationContract]
        Task<int> CreateProjectKitWithNameAsync(int id_project_stage, string code, ushort index_number, Nullable<int> id_separator, string name);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void EditKitName(int id, string name);

        [OperationContract]
        Task EditKitNameAsync(int id, string name);

        /// <summary>
        /// Sets a single date per kit.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void EditPlannedTerm(int id, DateTime planned_term);

        [OperationContract]
        Task EditPlannedTermAsync(int id, DateTime planned_term);

        /// <summary>
        /// Sends the complete new list of users rather than a change.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void EditMatchingUsers(int id, int[] new_id_users);

        [OperationContract]
        Task EditMatchingUsersAsync(int id, int[] new_id_users);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void EditKitCode(int id, string new_kit_code);

        [OperationContract]
        Task EditKitCodeAsync(int id, string new_kit_code);

        /// <summary>
        /// Returns the new separator's id; its index number is a ushort, like the kits'.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        int CreateKitSeparator(int id_stage, ushort index_number, string name);

        [OperationContract]
        Task<int> CreateKitSeparatorAsync(int id_stage, ushort index_number, string name);

        /// <summary>
        /// Kits and letters travel as two separate id arrays.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void AddChanges(int[] id_kits, int[] id_letters);

        [OperationContract]
        Task AddChangesAsync(int[] id_kits, int[] id_letters);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void RollBackChanges(int id_kit);

        [OperationContract]
        Task RollBackChangesAsync(int id_kit);

        /// <summary>
        /// Sets the index number and the name in one call.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void EditKitSeparator(int id_kit_separator, ushort index_number, string new_name);

        [OperationContract]
        Task EditKitSeparatorAsync(int id_kit_separator, ushort index_number, string new_name);

        /// <summary>
        /// Sends the complete new letter list for the kit.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void EditPermissionLetters(int id_kit, int[] id_new_letters);

        [OperationContract]
        Task EditPermissionLettersAsync(int id_kit, int[] id_new_letters);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonProjectKit[] SearchKitsByCode(string search_words);

        [OperationContract]
        Task<CommonProjectKit[]> SearchKitsByCodeAsync(string search_words);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonProjectKit[] SearchKitsByName(string search_words);

        [OperationContract]
        Task<CommonProjectKit[]> SearchKitsByNameAsync(string search_words);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void SetStatusSuspended(int id_kit);

        [OperationContract]
        Task SetStatusSuspendedAsync(int id_kit);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void ResumeKit(int id_kit);

        [OperationContract]
        Task ResumeKitAsync(int id_kit);

        /// <summary>
        /// Takes both the project id and the stage id.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void SetDefaultDate(int id_project, int id_stage, DateTime default_date);

        [OperationContract]
        Task SetDefaultDateAsync(int id_project, int id_stage, DateTime default_date);

        /// <summary>
        /// One operation serves both outcomes: is_confirm chooses which, and the comment goes with
        /// either.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void ApproveKit(int id_kit, bool is_confirm, string comment);

        [OperationContract]
        Task ApproveKitAsync(int id_kit, bool is_confirm, string comment);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonApprovalKitHistory[] GetApprovalHistory(int id_kit);

        [OperationContract]
        Task<CommonApprovalKitHistory[]> GetApprovalHistoryAsync(int id_kit);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonProjectKit.MatchingUser[] GetMatchingUser(int id_kit);

        [OperationContract]
        Task<CommonProjectKit.MatchingUser[]> GetMatchingUserAsync(int id_kit);

        /// <summary>
        /// The three path queries each take a kit id and return a path as a string.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        string GetPathToFinishedDocumentation(int id_kit);

        [OperationContract]
        Task<string> GetPathToFinishedDocumentationAsync(int id_kit);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        string GetPathBasedOnStatus(int id_kit);

        [OperationContract]
        Task<string> GetPathBasedOnStatusAsync(int id_kit);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        string GetPathToDraftDir(int id_kit);

        [OperationContract]
        Task<string> GetPathToDraftDirAsync(int id_kit);

        /// <summary>
        /// The reverse lookup: finds a kit by a path.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonProjectKit GetKitByPath(string path_s);

        [OperationContract]
        Task<CommonProjectKit> GetKitByPathAsync(string path_s);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonProjectKit GetKitById(int id_kit);

        [OperationContract]
        Task<CommonProjectKit> GetKitByIdAsync(int id_kit);

        /// <summary>
        /// Takes the same files, kit and optional guid as SortAndLoad below; this one returns move
        /// records and takes no comment.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonMoveFileInfo[] SortPreview(int[] id_files, int id_kit, Nullable<Guid> guid);

        [OperationContract]
        Task<CommonMoveFileInfo[]> SortPreviewAsync(int[] id_files, int id_kit, Nullable<Guid> guid);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void SortAndLoad(int[] id_files, int id_kit, string comment, Nullable<Guid> guid);

        [OperationContract]
        Task SortAndLoadAsync(int[] id_files, int id_kit, string comment, Nullable<Guid> guid);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        Extensions.CommonTypes.ProjectKit.Sorter.CommonFileSorterConfiguration[] GetConfigurations();

        [OperationContract]
        Task<Extensions.CommonTypes.ProjectKit.Sorter.CommonFileSorterConfiguration[]> GetConfigurationsAsync();

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        bool CanCancelSorter();

        [OperationContract]
        Task<bool> CanCancelSorterAsync();

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonProjectKit.LetterAndResponseLetter[] GetLettersAndResponseLetters(int id_kit);

        [OperationContract]
        Task<CommonProjectKit.LetterAndResponseLetter[]> GetLettersAndResponseLettersAsync(int id_kit);

        /// <summary>
        /// Questions and answers are each a single string.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void AddUsersResponses(int id_project, int id_letter, string questions, string answers);

        [OperationContract]
        Task AddUsersResponsesAsync(int id_project, int id_letter, string questions, string answers);

        /// <summary>
        /// A null separator id is a valid argument.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void AddKitsToSeparator(Nullable<int> id_separator, int[] id_kits);

        [OperationContract]
        Task AddKitsToSeparatorAsync(Nullable<int> id_separator, int[] id_kits);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void EditUsersResponses(int id_user_response, int id_project, string questions, string answers);

        [OperationContract]
        Task EditUsersResponsesAsync(int id_user_response, int id_project, string questions, string answers);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void EditResponsibleUser(int id_kit, int[] id_new_responsible_users);

        [OperationContract]
        Task EditResponsibleUserAsync(int id_kit, int[] id_new_responsible_users);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void EditExecutorUser(int id_kit, int[] id_new_executor_users);

        [OperationContract]
        Task EditExecutorUserAsync(int id_kit, int[] id_new_executor_users);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void DeleteUserResponses(int[] ids_responses, int id_project);

        [OperationContract]
        Task DeleteUserResponsesAsync(int[] ids_responses, int id_project);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void DeleteKitSeparator(int id_kit_separator);

        [OperationContract]
        Task DeleteKitSeparatorAsync(int id_kit_separator);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void DeleteKit(int id_kit);

        [OperationContract]
        Task DeleteKitAsync(int id_kit);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void ReplaceMatchingUser(int id_kit, int id_new_matching_user);

        [OperationContract]
        Task ReplaceMatchingUserAsync(int id_kit, int id_new_matching_user);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonUserResponse[] GetUserResponsesByLetterId(int id_letter);

        [OperationContract]
        Task<CommonUserResponse[]> GetUserResponsesByLetterIdAsync(int id_letter);

        /// <summary>
        /// Ten parameters, several strings in a row; their order must match the host's exactly.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void CreateFinalLetterResponse(int id_project, int id_letter, int[] id_file_attachments, string letter_number, string external_number, string body, string theme, string name_recipient, DateTime create_date_time, bool notify_outgoing);

        [OperationContract]
        Task CreateFinalLetterResponseAsync(int id_project, int id_letter, int[] id_file_attachments, string letter_number, string external_number, string body, string theme, string name_recipient, DateTime create_date_time, bool notify_outgoing);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonUser[] GetUsersEditByIdKit(int id_kit);

        [OperationContract]
        Task<CommonUser[]> GetUsersEditByIdKitAsync(int id_kit);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonUser[] GetResponsibleUsersByIdKit(int id_kit);

        [OperationContract]
        Task<CommonUser[]> GetResponsibleUsersByIdKitAsync(int id_kit);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonUser[] GetExecutorUsersByIdKit(int id_kit);

        [OperationContract]
        Task<CommonUser[]> GetExecutorUsersByIdKitAsync(int id_kit);

        /// <summary>
        /// The whole set of new numbers goes in one call.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void RenumberingKits(RenumberingKitValue[] project_kits);

        [OperationContract]
        Task RenumberingKitsAsync(RenumberingKitValue[] project_kits);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonProjectKit.LetterAndResponseLetter[] GetLettersAndResponseLettersByIdProject(int id_project);

        [OperationContract]
        Task<CommonProjectKit.LetterAndResponseLetter[]> GetLettersAndResponseLettersByIdProjectAsync(int id_project);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        bool CanCreateKit(int id_project);

        [OperationContract]
        Task<bool> CanCreateKitAsync(int id_project);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        bool CanEditMatchingUsers(int id_kit);

        [OperationContract]
        Task<bool> CanEditMatchingUsersAsync(int id_kit);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        bool CanReplaceMatchingUsers(int id_kit);

        [OperationContract]
        Task<bool> CanReplaceMatchingUsersAsync(int id_kit);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonUser[] GetUsersWithUnconfirmedMail();

        [OperationContract]
        Task<CommonUser[]> GetUsersWithUnconfirmedMailAsync();

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonUser ConfirmMail(int id_user);

        [OperationContract]
        Task<CommonUser> ConfirmMailAsync(int id_user);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonUser[] GetUsersWithMaxLoginAttempts();

        [OperationContract]
        Task<CommonUser[]> GetUsersWithMaxLoginAttemptsAsync();

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonUser ResetLoginAttempts(int id_user);

        [OperationContract]
        Task<CommonUser> ResetLoginAttemptsAsync(int id_user);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonUser[] GetUserWith2FA();

        [OperationContract]
        Task<CommonUser[]> GetUserWith2FAAsync();

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonUser Remove2FA(int id_user);

        [OperationContract]
        Task<CommonUser> Remove2FAAsync(int id_user);

        /// <summary>
        /// The password travels only as the salt_hash string. GetSalt below returns a user's salt.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void ResetPassword(int id_user, string salt_hash);

        [OperationContract]
        Task ResetPasswordAsync(int id_user, string salt_hash);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        string GetSalt(int id_user);

        [OperationContract]
        Task<string> GetSaltAsync(int id_user);

        /// <summary>
        /// Name, surname and patronymic are three strings in that order. The updated user is
        /// returned.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonUser RenameUser(int id_user, string name, string surname, string patronymic);

        [OperationContract]
        Task<CommonUser> RenameUserAsync(int id_user, string name, string surname, string patronymic);

        /// <summary>
        /// The notification type is an enum nested in CommonSystemNotification.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void SendSystemMessage(CommonSystemNotification.TypeSN type_sn, string message);

        [OperationContract]
        Task SendSystemMessageAsync(CommonSystemNotification.TypeSN type_sn, string message);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void SetAdminRights(int id_user);

        [OperationContract]
        Task SetAdminRightsAsync(int id_user);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void SetCreateProjectRights(int id_user);

        [OperationContract]
        Task SetCreateProjectRightsAsync(int id_user);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void SetCustomer(int id_user);

        [OperationContract]
        Task SetCustomerAsync(int id_user);

        /// <summary>
        /// clients_count is an int and the expiry is a DateTime of unnamed kind.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void CreateContractor(int id_user, string name, string description, DateTime expiry_date, int clients_count);

        [OperationContract]
        Task CreateContractorAsync(int id_user, string name, string description, DateTime expiry_date, int clients_count);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void AddUserToProjectCreatorGroup(int id_user, int id_project);

        [OperationContract]
        Task AddUserToProjectCreatorGroupAsync(int id_user, int id_project);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void AddUserToDepartmentHeadGroup(int id_user, int id_department);

        [OperationContract]
        Task AddUserToDepartmentHeadGroupAsync(int id_user, int id_department);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void AddUserToLetterManagersGroup(int id_user);

        [OperationContract]
        Task AddUserToLetterManagersGroupAsync(int id_user);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void AddUserToCancelSorterGroup(int id_user);

        [OperationContract]
        Task AddUserToCancelSorterGroupAsync(int id_user);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void DeleteUserFromCancelSorterGroup(int id_user);

        [OperationContract]
        Task DeleteUserFromCancelSorterGroupAsync(int id_user);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonUser[] GetAllUserFromCancelSorterGroup();

        [OperationContract]
        Task<CommonUser[]> GetAllUserFromCancelSorterGroupAsync();

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void AddUserToProfilePivotTableUserGroup(int id_user);

        [OperationContract]
        Task AddUserToProfilePivotTableUserGroupAsync(int id_user);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void DeleteUserFromProfilePivotTableUserGroup(int id_user);

        [OperationContract]
        Task DeleteUserFromProfilePivotTableUserGroupAsync(int id_user);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonUser[] GetAllUserFromProfilePivotTableUserGroup();

        [OperationContract]
        Task<CommonUser[]> GetAllUserFromProfilePivotTableUserGroupAsync();

        /// <summary>
        /// The single bool is named is_visibility although the operation is named Invisible.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void Invisible(bool is_visibility);

        [OperationContract]
        Task InvisibleAsync(bool is_visibility);

        /// <summary>
        /// The delay goes as a TimeSpan along with a message for the user.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void ClientRestart(int id_user, TimeSpan time_to_restart, string message);

        [OperationContract]
        Task ClientRestartAsync(int id_user, TimeSpan time_to_restart, string message);

        /// <summary>
        /// Takes a command string and returns the host's reply as a string.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        string Console(string command);

        [OperationContract]
        Task<string> ConsoleAsync(string command);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void AddUserToPersonnelOfficerGroup(int id_user);

        [OperationContract]
        Task AddUserToPersonnelOfficerGroupAsync(int id_user);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void DeleteUserFromPersonnelOfficerGroup(int id_user);

        [OperationContract]
        Task DeleteUserFromPersonnelOfficerGroupAsync(int id_user);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonUser[] GetAllUserFromPersonnelOfficerGroup();

        [OperationContract]
        Task<CommonUser[]> GetAllUserFromPersonnelOfficerGroupAsync();

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void DeleteCreateProjectRights(int id_user);

        [OperationContract]
        Task DeleteCreateProjectRightsAsync(int id_user);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonUser[] GetAllCreateProjectRights();

        [OperationContract]
        Task<CommonUser[]> GetAllCreateProjectRightsAsync();

        /// <summary>
        /// Takes the user being removed, the new user, and the project, all as ints in that order;
        /// swapping any two still compiles.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void DeleteProjectCreatorWithReplacement(int id_user, int id_new_gip, int id_project);

        [OperationContract]
        Task DeleteProjectCreatorWithReplacementAsync(int id_user, int id_new_gip, int id_project);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void DeleteProjectCreator(int id_user, int id_project);

        [OperationContract]
        Task DeleteProjectCreatorAsync(int id_user, int id_project);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonUser[] GetAllProjectCreator(int id_project);

        [OperationContract]
        Task<CommonUser[]> GetAllProjectCreatorAsync(int id_project);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonProject[] GetProjectsAvailableForUserToEditGip(int id_user);

        [OperationContract]
        Task<CommonProject[]> GetProjectsAvailableForUserToEditGipAsync(int id_user);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        bool CanUsingDeleteProjectCreatorWithReplacement(int id_project);

        [OperationContract]
        Task<bool> CanUsingDeleteProjectCreatorWithReplacementAsync(int id_project);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        bool CanUsingDeleteProjectCreator(int id_project);

        [OperationContract]
        Task<bool> CanUsingDeleteProjectCreatorAsync(int id_project);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void DeleteUserFromDepartmentHeadGroup(int id_user, int id_department);

        [OperationContract]
        Task DeleteUserFromDepartmentHeadGroupAsync(int id_user, int id_department);

        /// <summary>
        /// Returns DepartmentHead records, unlike the other group queries, which return users.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        DepartmentHead[] GetAllUserFromDepartmentHeadGroup();

        [OperationContract]
        Task<DepartmentHead[]> GetAllUserFromDepartmentHeadGroupAsync();

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void DeleteUserFromLetterManagersGroup(int id_user);

        [OperationContract]
        Task DeleteUserFromLetterManagersGroupAsync(int id_user);

        /// <summary>
        /// Returns bare user ids, unlike the other group queries, which return users.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        int[] GetAllUserFromLetterManagersGroup();

        [OperationContract]
        Task<int[]> GetAllUserFromLetterManagersGroupAsync();

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void DeleteUserFromCustomerGroup(int id_user);

        [OperationContract]
        Task DeleteUserFromCustomerGroupAsync(int id_user);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonUser[] GetAllUserFromCustomerGroup();

        [OperationContract]
        Task<CommonUser[]> GetAllUserFromCustomerGroupAsync();

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void DeleteUserFromAdministratorsGroup(int id_user);

        [OperationContract]
        Task DeleteUserFromAdministratorsGroupAsync(int id_user);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonUser[] GetAllUserFromAdministratorsGroup();

        [OperationContract]
        Task<CommonUser[]> GetAllUserFromAdministratorsGroupAsync();

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void AddUserToModeratorGroup(int id_user);

        [OperationContract]
        Task AddUserToModeratorGroupAsync(int id_user);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void DeleteUserFromModeratorGroup(int id_user);

        [OperationContract]
        Task DeleteUserFromModeratorGroupAsync(int id_user);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonUser[] GetAllUserFromModeratorGroup();

        [OperationContract]
        Task<CommonUser[]> GetAllUserFromModeratorGroupAsync();

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void UnblockUser(int id_user);

        [OperationContract]
        Task UnblockUserAsync(int id_user);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void BlockedUsers(int id_user);

        [OperationContract]
        Task BlockedUsersAsync(int id_user);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonUser[] GetAllBlockedUsers();

        [OperationContract]
        Task<CommonUser[]> GetAllBlockedUsersAsync();

        /// <summary>
        /// Takes the session token as a Guid. Like every synchronous operation here, it declares
        /// TokenNotValidException as its fault.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void OpenSession(Guid token);

        [OperationContract]
        Task OpenSessionAsync(Guid token);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void CloseSession();

        [OperationContract]
        Task CloseSessionAsync();

        /// <summary>
        /// Takes and returns nothing.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void Ping();

        [OperationContract]
        Task PingAsync();

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonUser GetMyProfile();

        [OperationContract]
        Task<CommonUser> GetMyProfileAsync();

        /// <summary>
        /// Returns a pair: a nullable date and a statement.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        ValueTuple<Nullable<DateTime>, CommonStatement> GetPendingStatus(int id_user);

        [OperationContract]
        Task<ValueTuple<Nullable<DateTime>, CommonStatement>> GetPendingStatusAsync(int id_user);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonPrivateProfileInfo GetPrivateProfile(int id_user);

        [OperationContract]
        Task<CommonPrivateProfileInfo> GetPrivateProfileAsync(int id_user);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonPrivateProfileInfoSlim GetPrivateProfileSlim(int id_user);

        [OperationContract]
        Task<CommonPrivateProfileInfoSlim> GetPrivateProfileSlimAsync(int id_user);

        /// <summary>
        /// Sends one bool named idle.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void SetMyStatus(bool idle);

        [OperationContract]
        Task SetMyStatusAsync(bool idle);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void SetUserViolation(string type, string description);

        [OperationContract]
        Task SetUserViolationAsync(string type, string description);

        /// <summary>
        /// Seventeen arguments, mostly strings. EditProfileV2 below keeps the same first seventeen
        /// in the same order and appends six more.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void EditProfile(int id_user, Nullable<int> id_department, string phone, string vk, string skype, string telegram, string viber, string whats_app, string facebook, Nullable<DateTime> birthdate, string town, string fl_courses, string fl_education, string fl_experience, string fl_software, string fl_speciality, string fl_works);

        [OperationContract]
        Task EditProfileAsync(int id_user, Nullable<int> id_department, string phone, string vk, string skype, string telegram, string viber, string whats_app, string facebook, Nullable<DateTime> birthdate, string town, string fl_courses, string fl_education, string fl_experience, string fl_software, string fl_speciality, string fl_works);

        /// <summary>
        /// The six extra strings come after the original seventeen, so a call to the old operation
        /// cannot be turned into a call to this one by position alone.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void EditProfileV2(int id_user, Nullable<int> id_department, string phone, string vk, string skype, string telegram, string viber, string whats_app, string facebook, Nullable<DateTime> birthdate, string town, string fl_courses, string fl_education, string fl_experience, string fl_software, string fl_speciality, string fl_works, string discord, string job_title, string personnel_number, string name, string surname, string patronymic);

        [OperationContract]
        Task EditProfileV2Async(int id_user, Nullable<int> id_department, string phone, string vk, string skype, string telegram, string viber, string whats_app, string facebook, Nullable<DateTime> birthdate, string town, string fl_courses, string fl_education, string fl_experience, string fl_software, string fl_speciality, string fl_works, string discord, string job_title, string personnel_number, string name, string surname, string patronymic);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void EditEmail(int id_user, string new_email);

        [OperationContract]
        Task EditEmailAsync(int id_user, string new_email);

        /// <summary>
        /// The pin code travels as an int.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void ConfirmationEmail(string email, int pin_code);

        [OperationContract]
        Task ConfirmationEmailAsync(string email, int pin_code);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void EditPassword(int id_user, string salt_hash);

        [OperationContract]
        Task EditPasswordAsync(int id_user, string salt_hash);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        bool LinkedDomain(int id_user);

        [OperationContract]
        Task<bool> LinkedDomainAsync(int id_user);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonDepartment[] GetAllDepartments();

        [OperationContract]
        Task<CommonDepartment[]> GetAllDepartmentsAsync();

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        bool CanEditProfile(int id_user);

        [OperationContract]
        Task<bool> CanEditProfileAsync(int id_user);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        bool CanLoadPrivateProfile(int id_user);

        [OperationContract]
        Task<bool> CanLoadPrivateProfileAsync(int id_user);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonAvatar GetUserAvatar(int id_user);

        [OperationContract]
        Task<CommonAvatar> GetUserAvatarAsync(int id_user);

        /// <summary>
        /// The avatar goes as raw bytes and the stored avatar is returned.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonAvatar SetUserAvatar(int id_user, byte[] body);

        [OperationContract]
        Task<CommonAvatar> SetUserAvatarAsync(int id_user, byte[] body);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        bool GetMyBonus();

        [OperationContract]
        Task<bool> GetMyBonusAsync();

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonPrivateProfileInfo[] GetPrivateProfiles();

        [OperationContract]
        Task<CommonPrivateProfileInfo[]> GetPrivateProfilesAsync();

        /// <summary>
        /// Results are keyed by an int.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        System.Collections.Generic.Dictionary<int, InvalidProject[]> GetInvalidProjects();

        [OperationContract]
        Task<System.Collections.Generic.Dictionary<int, InvalidProject[]>> GetInvalidProjectsAsync();

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        InvalidProject[] GetInvalidProjectById(int id_user);

        [OperationContract]
        Task<InvalidProject[]> GetInvalidProjectByIdAsync(int id_user);

        /// <summary>
        /// Returns the same type as GetInvalidProjectById.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        InvalidProject[] GetValidProjectById(int id_user);

        [OperationContract]
        Task<InvalidProject[]> GetValidProjectByIdAsync(int id_user);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        System.Collections.Generic.Dictionary<int, ExceedingMedian[]> GetExceedingMedian();

        [OperationContract]
        Task<System.Collections.Generic.Dictionary<int, ExceedingMedian[]>> GetExceedingMedianAsync();

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        System.Collections.Generic.Dictionary<int, DecreasedProductivityComplex> GetDecreasedProductivity();

        [OperationContract]
        Task<System.Collections.Generic.Dictionary<int, DecreasedProductivityComplex>> GetDecreasedProductivityAsync();

        /// <summary>
        /// The scope of the period is chosen by a DateScope value.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        System.Collections.Generic.Dictionary<int, RatingHistory[]> GetRatingHistories(DateScope date_scope);

        [OperationContract]
        Task<System.Collections.Generic.Dictionary<int, RatingHistory[]>> GetRatingHistoriesAsync(DateScope date_scope);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonStatement[] GetNearestStatements();

        [OperationContract]
        Task<CommonStatement[]> GetNearestStatementsAsync();

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void SetValidPath(int id_user, string file_path);

        [OperationContract]
        Task SetValidPathAsync(int id_user, string file_path);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void UnSetValidPath(int id_user, string file_path);

        [OperationContract]
        Task UnSetValidPathAsync(int id_user, string file_path);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonUser[] GetOnlineUsers();

        [OperationContract]
        Task<CommonUser[]> GetOnlineUsersAsync();

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonUser GetUserById(int id_user);

        [OperationContract]
        Task<CommonUser> GetUserByIdAsync(int id_user);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonProject GetProjectById(int id_project);

        [OperationContract]
        Task<CommonProject> GetProjectByIdAsync(int id_project);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        bool IsAcceptedLicenseAgreement();

        [OperationContract]
        Task<bool> IsAcceptedLicenseAgreementAsync();

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void SetAcceptedLicenseAgreement();

        [OperationContract]
        Task SetAcceptedLicenseAgreementAsync();

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonProject[] GetMyProject();

        [OperationContract]
        Task<CommonProject[]> GetMyProjectAsync();

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        ShortProjectInfo GetShortProjectInfoById(int id_project);

        [OperationContract]
        Task<ShortProjectInfo> GetShortProjectInfoByIdAsync(int id_project);

        /// <summary>
        /// Takes an array of days and answers with one pair of day and flag for each.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        ValueTuple<DateTime, bool>[] IsHoliday(DateTime[] days);

        [OperationContract]
        Task<ValueTuple<DateTime, bool>[]> IsHolidayAsync(DateTime[] days);

        /// <summary>
        /// only_virtual narrows the result on the host.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonProject[] GetAllProject(bool only_virtual);

        [OperationContract]
        Task<CommonProject[]> GetAllProjectAsync(bool only_virtual);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void ClearCache();

        [OperationContract]
        Task ClearCacheAsync();

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void ReInitCacheProfile();

        [OperationContract]
        Task ReInitCacheProfileAsync();

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonUser[] SearchUsers(string search_word);

        [OperationContract]
        Task<CommonUser[]> SearchUsersAsync(string search_word);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonSystemNotification[] GetSystemNotifications();

        [OperationContract]
        Task<CommonSystemNotification[]> GetSystemNotificationsAsync();

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonUser[] GetUsersByIdDepartment(int id_department);

        [OperationContract]
        Task<CommonUser[]> GetUsersByIdDepartmentAsync(int id_department);

        /// <summary>
        /// Paging is by count plus a starting message id.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonProjectMessage[] GetMessagesByCount(int id_project, int count, int from_id);

        [OperationContract]
        Task<CommonProjectMessage[]> GetMessagesByCountAsync(int id_project, int count, int from_id);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonProjectMessage[] GetMessagesByDateTime(int id_project, DateTime from_date_time, DateTime to_date_time);

        [OperationContract]
        Task<CommonProjectMessage[]> GetMessagesByDateTimeAsync(int id_project, DateTime from_date_time, DateTime to_date_time);

        /// <summary>
        /// max_amount caps how many unread messages come back.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonProjectMessage[] GetUnreadProjectMessages(int id_project, int max_amount);

        [OperationContract]
        Task<CommonProjectMessage[]> GetUnreadProjectMessagesAsync(int id_project, int max_amount);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void DeleteMessage(int id_project, int id_message);

        [OperationContract]
        Task DeleteMessageAsync(int id_project, int id_message);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void EditMessage(int id_project, int id_message, string message);

        [OperationContract]
        Task EditMessageAsync(int id_project, int id_message, string message);

        /// <summary>
        /// The option flags and the content array travel with the text.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void SendMessage(int id_project, string message, BaseChatMessage.EOptionalType optional_type, CommonChatContent[] common_chat_contents);

        [OperationContract]
        Task SendMessageAsync(int id_project, string message, BaseChatMessage.EOptionalType optional_type, CommonChatContent[] common_chat_contents);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonUser[] GetUsers(int id_project);

        [OperationContract]
        Task<CommonUser[]> GetUsersAsync(int id_project);

        /// <summary>
        /// Returns a CanEditMsgResult, not a plain bool, unlike the other Can* checks.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CanEditMsgResult CanEditProjectMessage(int id_message);

        [OperationContract]
        Task<CanEditMsgResult> CanEditProjectMessageAsync(int id_message);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void SetReadProjectMessage(int id_project);

        [OperationContract]
        Task SetReadProjectMessageAsync(int id_project);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        int[] GetProjectWithUnreadMessages();

        [OperationContract]
        Task<int[]> GetProjectWithUnreadMessagesAsync();

        /// <summary>
        /// All three paging values are ushort, so each ranges from 0 to 65535.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonSearchProjectMessageResult SearchProjectMessage(string search_word, int id_project, ushort number_per_page, ushort page_number, ushort number_of_additional_messages);

        [OperationContract]
        Task<CommonSearchProjectMessageResult> SearchProjectMessageAsync(string search_word, int id_project, ushort number_per_page, ushort page_number, ushort number_of_additional_messages);

        /// <summary>
        /// A private conversation is addressed by two user ids.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonPrivateMessage[] GetPrivateMessagesByCount(int from_user, int to_user, int count, int from_id);

        [OperationContract]
        Task<CommonPrivateMessage[]> GetPrivateMessagesByCountAsync(int from_user, int to_user, int count, int from_id);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonPrivateMessage[] GetPrivateMessagesByDateTime(int from_user, int to_user, DateTime from_date_time, DateTime to_date_time);

        [OperationContract]
        Task<CommonPrivateMessage[]> GetPrivateMessagesByDateTimeAsync(int from_user, int to_user, DateTime from_date_time, DateTime to_date_time);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void DeletePrivateMessage(int id_message);

        [OperationContract]
        Task DeletePrivateMessageAsync(int id_message);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void EditPrivateMessage(int id_message, string new_message);

        [OperationContract]
        Task EditPrivateMessageAsync(int id_message, string new_message);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void SendPrivateMessage(int to_user, string message, BaseChatMessage.EOptionalType optional_type, CommonChatContent[] common_chat_contents);

        [OperationContract]
        Task SendPrivateMessageAsync(int to_user, string message, BaseChatMessage.EOptionalType optional_type, CommonChatContent[] common_chat_contents);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void SetReadPrivateMessage(int to_user);

        [OperationContract]
        Task SetReadPrivateMessageAsync(int to_user);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CanEditMsgResult CanEditPrivateMessage(int id_message);

        [OperationContract]
        Task<CanEditMsgResult> CanEditPrivateMessageAsync(int id_message);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonPrivateMessage[] GetUnreadPrivateMessages(int from_user, int to_user, int max_amount);

        [OperationContract]
        Task<CommonPrivateMessage[]> GetUnreadPrivateMessagesAsync(int from_user, int to_user, int max_amount);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        int[] GetPrivatesWithUnreadMessages();

        [OperationContract]
        Task<int[]> GetPrivatesWithUnreadMessagesAsync();

        /// <summary>
        /// The ushort limits of the channel search apply here as well.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonSearchPrivateMessageResult SearchPrivateMessage(string search_word, int from_id, int to_id, ushort number_per_page, ushort page_number, ushort number_of_additional_messages);

        [OperationContract]
        Task<CommonSearchPrivateMessageResult> SearchPrivateMessageAsync(string search_word, int from_id, int to_id, ushort number_per_page, ushort page_number, ushort number_of_additional_messages);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonChatContentPreview GetContentPreviewById(int id_file);

        [OperationContract]
        Task<CommonChatContentPreview> GetContentPreviewByIdAsync(int id_file);

        /// <summary>
        /// V3 below is V2 plus a trailing order and suborder; the first nine parameters must stay
        /// in the same order.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonProject CreateProjectV2(string short_name, string name, string info, bool is_virtual, string ch_pass, bool ch_show_offline, bool is_default, string code, int man_hours);

        [OperationContract]
        Task<CommonProject> CreateProjectV2Async(string short_name, string name, string info, bool is_virtual, string ch_pass, bool ch_show_offline, bool is_default, string code, int man_hours);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonProject CreateProjectV3(string short_name, string name, string info, bool is_virtual, string ch_pass, bool ch_show_offline, bool is_default, string code, int man_hours, string order, string suborder);

        [OperationContract]
        Task<CommonProject> CreateProjectV3Async(string short_name, string name, string info, bool is_virtual, string ch_pass, bool ch_show_offline, bool is_default, string code, int man_hours, string order, string suborder);

        /// <summary>
        /// Like creation, but led by the project id and with the GIP user id before man_hours. V3
        /// again appends order and suborder.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonProject EditProjectV2(int id_project, string short_name, string name, string info, string ch_pass, bool ch_show_offline, bool is_default, string code, int id_user_gip, int man_hours);

        [OperationContract]
        Task<CommonProject> EditProjectV2Async(int id_project, string short_name, string name, string info, string ch_pass, bool ch_show_offline, bool is_default, string code, int id_user_gip, int man_hours);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonProject EditProjectV3(int id_project, string short_name, string name, string info, string ch_pass, bool ch_show_offline, bool is_default, string code, int id_user_gip, int man_hours, string order, string suborder);

        [OperationContract]
        Task<CommonProject> EditProjectV3Async(int id_project, string short_name, string name, string info, string ch_pass, bool ch_show_offline, bool is_default, string code, int id_user_gip, int man_hours, string order, string suborder);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonUser[] GetUserFromCreatorGroup(int id_project);

        [OperationContract]
        Task<CommonUser[]> GetUserFromCreatorGroupAsync(int id_project);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonProjectStage[] GetStages(int id_project, bool include_dir_info);

        [OperationContract]
        Task<CommonProjectStage[]> GetStagesAsync(int id_project, bool include_dir_info);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void SetStages(int id_project, CommonProjectStage[] common_project_stages);

        [OperationContract]
        Task SetStagesAsync(int id_project, CommonProjectStage[] common_project_stages);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonProjectHistory[] GetHistory(int id_project, Nullable<int> count);

        [OperationContract]
        Task<CommonProjectHistory[]> GetHistoryAsync(int id_project, Nullable<int> count);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonUser[] GetProjectUsers(int id_project);

        [OperationContract]
        Task<CommonUser[]> GetProjectUsersAsync(int id_project);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonUser[] GetMyUsers(int id_contractor);

        [OperationContract]
        Task<CommonUser[]> GetMyUsersAsync(int id_contractor);

        /// <summary>
        /// Takes a user id array, then the project id, then the contractor id.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void SetUsersToProject(int[] ids_user, int id_project, int id_contractor);

        [OperationContract]
        Task SetUsersToProjectAsync(int[] ids_user, int id_project, int id_contractor);

        /// <summary>
        /// Returns the pending changes as raw bytes.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        byte[] GetPendingChanges(int id_project);

        [OperationContract]
        Task<byte[]> GetPendingChangesAsync(int id_project);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void SetReadHistory(int id_project);

        [OperationContract]
        Task SetReadHistoryAsync(int id_project);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        bool CanCreateDefProject();

        [OperationContract]
        Task<bool> CanCreateDefProjectAsync();

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        bool CanCreateProject();

        [OperationContract]
        Task<bool> CanCreateProjectAsync();

        /// <summary>
        /// Answers per project field rather than with one flag. The V2 form below has the same
        /// shape.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        System.Collections.Generic.Dictionary<ProjectField, bool> CanEditProject(int id_project);

        [OperationContract]
        Task<System.Collections.Generic.Dictionary<ProjectField, bool>> CanEditProjectAsync(int id_project);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        System.Collections.Generic.Dictionary<ProjectField, bool> CanEditProjectV2(int id_project);

        [OperationContract]
        Task<System.Collections.Generic.Dictionary<ProjectField, bool>> CanEditProjectV2Async(int id_project);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        bool CanCompleteCreation(int id_project);

        [OperationContract]
        Task<bool> CanCompleteCreationAsync(int id_project);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        bool CanCloseProject(int id_project);

        [OperationContract]
        Task<bool> CanCloseProjectAsync(int id_project);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        bool CanConfirmCreate(int id_project);

        [OperationContract]
        Task<bool> CanConfirmCreateAsync(int id_project);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        bool CanOpenProject(int id_project);

        [OperationContract]
        Task<bool> CanOpenProjectAsync(int id_project);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        bool CanConfirmOpen(int id_project);

        [OperationContract]
        Task<bool> CanConfirmOpenAsync(int id_project);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        bool CanEditMember(int id_project);

        [OperationContract]
        Task<bool> CanEditMemberAsync(int id_project);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        bool CanConfirmEditMember(int id_project);

        [OperationContract]
        Task<bool> CanConfirmEditMemberAsync(int id_project);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        bool CanEditStages(int id_project);

        [OperationContract]
        Task<bool> CanEditStagesAsync(int id_project);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        bool CanConfirmEditStages(int id_project);

        [OperationContract]
        Task<bool> CanConfirmEditStagesAsync(int id_project);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        bool CanDeleteProject(int id_project);

        [OperationContract]
        Task<bool> CanDeleteProjectAsync(int id_project);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        bool CanShowProjectEditPage(int id_project);

        [OperationContract]
        Task<bool> CanShowProjectEditPageAsync(int id_project);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        bool CanShowEmployersElements(int id_project);

        [OperationContract]
        Task<bool> CanShowEmployersElementsAsync(int id_project);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void ManageCompleteCreation(int id_project);

        [OperationContract]
        Task ManageCompleteCreationAsync(int id_project);

        /// <summary>
        /// Two bools in a row, confirm then control_member; swapping them compiles and sends the
        /// wrong answer.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void ManageConfirmCreate(bool confirm, bool control_member, int id_project);

        [OperationContract]
        Task ManageConfirmCreateAsync(bool confirm, bool control_member, int id_project);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void ManageCloseProject(int id_project);

        [OperationContract]
        Task ManageCloseProjectAsync(int id_project);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void ManageArchiveProject(int id_project);

        [OperationContract]
        Task ManageArchiveProjectAsync(int id_project);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void ManageUnArchiveProject(int id_project);

        [OperationContract]
        Task ManageUnArchiveProjectAsync(int id_project);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void ManageOpenProject(int id_project);

        [OperationContract]
        Task ManageOpenProjectAsync(int id_project);

        /// <summary>
        /// The confirm flag comes first and the project id last, as in the other confirm
        /// operations.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void ManageConfirmOpen(bool confirm, int id_project);

        [OperationContract]
        Task ManageConfirmOpenAsync(bool confirm, int id_project);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void ManageEditMember(int id_project, int[] ids_user, int id_contractor);

        [OperationContract]
        Task ManageEditMemberAsync(int id_project, int[] ids_user, int id_contractor);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void ManageConfirmEditMember(bool confirm, int id_project);

        [OperationContract]
        Task ManageConfirmEditMemberAsync(bool confirm, int id_project);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void ManageEditStages(int id_project, CommonProjectStage[] common_project_stages);

        [OperationContract]
        Task ManageEditStagesAsync(int id_project, CommonProjectStage[] common_project_stages);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void ManageConfirmEditStages(bool confirm, int id_project);

        [OperationContract]
        Task ManageConfirmEditStagesAsync(bool confirm, int id_project);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void ManageDeleteProject(int id_project);

        [OperationContract]
        Task ManageDeleteProjectAsync(int id_project);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonAvailableProjectMilestone[] GetAvailableProjectMilestone();

        [OperationContract]
        Task<CommonAvailableProjectMilestone[]> GetAvailableProjectMilestoneAsync();

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonAvailableProjectMilestoneAction[] GetAvailableMilestoneAction(int id_available_milestone);

        [OperationContract]
        Task<CommonAvailableProjectMilestoneAction[]> GetAvailableMilestoneActionAsync(int id_available_milestone);

        /// <summary>
        /// The milestone template goes as a whole object, not as an id.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonProjectMilestone CreateProjectMilestone(int id_project, CommonAvailableProjectMilestone available_milestone);

        [OperationContract]
        Task<CommonProjectMilestone> CreateProjectMilestoneAsync(int id_project, CommonAvailableProjectMilestone available_milestone);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonProjectMilestoneAction CreateProjectMilestoneAction(int id_project, CommonProjectMilestone common_project_milestone, CommonAvailableProjectMilestoneAction available_project_milestone_action);

        [OperationContract]
        Task<CommonProjectMilestoneAction> CreateProjectMilestoneActionAsync(int id_project, CommonProjectMilestone common_project_milestone, CommonAvailableProjectMilestoneAction available_project_milestone_action);

        /// <summary>
        /// The whole action object goes along with the new text, and the updated action is
        /// returned.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonProjectMilestoneAction EditTextProjectMilestoneAction(CommonProjectMilestoneAction project_milestone_action, string new_text);

        [OperationContract]
        Task<CommonProjectMilestoneAction> EditTextProjectMilestoneActionAsync(CommonProjectMilestoneAction project_milestone_action, string new_text);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void DeleteProjectMilestone(CommonProjectMilestone common_project_milestone);

        [OperationContract]
        Task DeleteProjectMilestoneAsync(CommonProjectMilestone common_project_milestone);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void DeleteProjectMilestoneAction(CommonProjectMilestoneAction common_project_milestone_action);

        [OperationContract]
        Task DeleteProjectMilestoneActionAsync(CommonProjectMilestoneAction common_project_milestone_action);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonProjectMilestone[] GetProjectMilestonesByProjectId(int id_project);

        [OperationContract]
        Task<CommonProjectMilestone[]> GetProjectMilestonesByProjectIdAsync(int id_project);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonProjectMilestoneAction[] GetProjectMilestoneActions(CommonProjectMilestone common_project_milestone);

        [OperationContract]
        Task<CommonProjectMilestoneAction[]> GetProjectMilestoneActionsAsync(CommonProjectMilestone common_project_milestone);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonProjectMilestoneAction GetProjectMilestoneActionById(CommonProjectMilestoneAction common_project_milestone_action);

        [OperationContract]
        Task<CommonProjectMilestoneAction> GetProjectMilestoneActionByIdAsync(CommonProjectMilestoneAction common_project_milestone_action);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        bool CanEditProjectMilestoneTable(int id_project);

        [OperationContract]
        Task<bool> CanEditProjectMilestoneTableAsync(int id_project);

        /// <summary>
        /// The result type is an enum nested in BaseProjectMilestoneAction; the proof is a file id.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonProjectMilestoneAction UploadProof(BaseProjectMilestoneAction.EResultType client_result_type, CommonProjectMilestoneAction project_milestone_action, int id_proof);

        [OperationContract]
        Task<CommonProjectMilestoneAction> UploadProofAsync(BaseProjectMilestoneAction.EResultType client_result_type, CommonProjectMilestoneAction project_milestone_action, int id_proof);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonProjectMilestoneAction DeleteProof(CommonProjectMilestoneAction common_project_milestone_action);

        [OperationContract]
        Task<CommonProjectMilestoneAction> DeleteProofAsync(CommonProjectMilestoneAction common_project_milestone_action);

        /// <summary>
        /// The path form and the id form below return the same entry type.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonFileSystemEntryFileManager GetFileSystemEntry(string path_s);

        [OperationContract]
        Task<CommonFileSystemEntryFileManager> GetFileSystemEntryAsync(string path_s);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonFileSystemEntryFileManager GetFileSystemEntryById(int id_file);

        [OperationContract]
        Task<CommonFileSystemEntryFileManager> GetFileSystemEntryByIdAsync(int id_file);

        /// <summary>
        /// The file operations in this group address entries by path string, not by id.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void Delete(string file_path);

        [OperationContract]
        Task DeleteAsync(string file_path);

        /// <summary>
        /// replace decides what happens when the target path already exists. Move below has the
        /// same flag.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void Copy(string old_path, string new_path, bool replace);

        [OperationContract]
        Task CopyAsync(string old_path, string new_path, bool replace);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void Move(string old_path, string new_path, bool replace);

        [OperationContract]
        Task MoveAsync(string old_path, string new_path, bool replace);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void Rename(string old_path, string new_name);

        [OperationContract]
        Task RenameAsync(string old_path, string new_name);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        CommonFileEditInfo[] GetFileEditInfo(int id_file);

        [OperationContract]
        Task<CommonFileEditInfo[]> GetFileEditInfoAsync(int id_file);

        // Operations the main-server logics call that the generated reference lacked (named after those logics).

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        bool CanEditKit(int id_project);

        /// <summary>
        /// Task here is the same type as in the other async forms; only the spelling is fully
        /// qualified.
        /// </summary>
        [OperationContract]
        System.Threading.Tasks.Task<bool> CanEditKitAsync(int id_project);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        Extensions.CommonTypes.RKitsAndNote[] GetUploadDocHistory(int id_kit);

        [OperationContract]
        System.Threading.Tasks.Task<Extensions.CommonTypes.RKitsAndNote[]> GetUploadDocHistoryAsync(int id_kit);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        Extensions.CommonTypes.UserContribution[] GetUsersContributionByIdKit(int id_kit);

        [OperationContract]
        System.Threading.Tasks.Task<Extensions.CommonTypes.UserContribution[]> GetUsersContributionByIdKitAsync(int id_kit);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        Extensions.CommonTypes.BrandKit[] GetAllBrandKits();

        [OperationContract]
        System.Threading.Tasks.Task<Extensions.CommonTypes.BrandKit[]> GetAllBrandKitsAsync();

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        Extensions.CommonTypes.Analytics.CommonLeagueInfo GetCommonLeagueInfo(int id_user);

        [OperationContract]
        System.Threading.Tasks.Task<Extensions.CommonTypes.Analytics.CommonLeagueInfo> GetCommonLeagueInfoAsync(int id_user);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        Extensions.CommonTypes.Analytics.CommonLeagueInfo[] GetCommonLeagueInfos();

        [OperationContract]
        System.Threading.Tasks.Task<Extensions.CommonTypes.Analytics.CommonLeagueInfo[]> GetCommonLeagueInfosAsync();

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        Extensions.CommonTypes.Analytics.CommonPrivateProfileInfo.RSumScoreAllUsers GetSumScoreAllUsers();

        [OperationContract]
        System.Threading.Tasks.Task<Extensions.CommonTypes.Analytics.CommonPrivateProfileInfo.RSumScoreAllUsers> GetSumScoreAllUsersAsync();

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        System.Collections.Generic.Dictionary<int, Extensions.CommonTypes.ProductivityOverTime> GetProductivityOverTime();

        [OperationContract]
        System.Threading.Tasks.Task<System.Collections.Generic.Dictionary<int, Extensions.CommonTypes.ProductivityOverTime>> GetProductivityOverTimeAsync();

        /// <summary>
        /// The size is an int; its unit is settled by the host.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void SetFileCacheSize(int id_user, int size_cache);

        [OperationContract]
        System.Threading.Tasks.Task SetFileCacheSizeAsync(int id_user, int size_cache);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        void ClearFileCache(int id_user);

        [OperationContract]
        System.Threading.Tasks.Task ClearFileCacheAsync(int id_user);

        /// <summary>
        /// May return null instead of a size.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        System.Nullable<int> GetFileCacheSize(int id_user);

        [OperationContract]
        System.Threading.Tasks.Task<System.Nullable<int>> GetFileCacheSizeAsync(int id_user);

        [OperationContract]
        [FaultContract(typeof(TokenNotValidException))]
        System.Nullable<int> GetRecommendedCacheSize(int id_user);

        [OperationContract]
        System.Threading.Tasks.Task<System.Nullable<int>> GetRecommendedCacheSizeAsync(int id_user);
    }
}
