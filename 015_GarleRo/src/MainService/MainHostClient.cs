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
using System.Diagnostics.CodeAnalysis;
using System.ServiceModel;
using System.ServiceModel.Security;
using System.Threading.Tasks;

namespace GarleRo.MainService
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [SuppressMessage("Style", "IDE1006:Стили именования", Justification = "<Ожидание>")]
    public class MainHostClient : DuplexClientBase<IMainHost>, IMainHost
    {
        
        public MainHostClient(InstanceContext callbackInstance) : 
                base(callbackInstance)
        {
        }

        public MainHostClient(InstanceContext callbackInstance, string endpointConfigurationName) : 
                base(callbackInstance, endpointConfigurationName)
        {
        }
        
        public MainHostClient(InstanceContext callbackInstance, string endpointConfigurationName, string remoteAddress) : 
                base(callbackInstance, endpointConfigurationName, remoteAddress)
        {
        }
        
        public MainHostClient(InstanceContext callbackInstance, string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(callbackInstance, endpointConfigurationName, remoteAddress)
        {
        }
        
        public MainHostClient(InstanceContext callbackInstance, System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(callbackInstance, binding, remoteAddress)
        {
        }
        
        public void AddUserToBlackList(int id_user_from, int id_user_to)
        {
            base.Channel.AddUserToBlackList(id_user_from, id_user_to);
        }
        
        public System.Threading.Tasks.Task AddUserToBlackListAsync(int id_user_from, int id_user_to)
        {
            return base.Channel.AddUserToBlackListAsync(id_user_from, id_user_to);
        }
        
        public void DeleteUserFromBlackList(int id_user_from, int id_user_to)
        {
            base.Channel.DeleteUserFromBlackList(id_user_from, id_user_to);
        }
        
        public System.Threading.Tasks.Task DeleteUserFromBlackListAsync(int id_user_from, int id_user_to)
        {
            return base.Channel.DeleteUserFromBlackListAsync(id_user_from, id_user_to);
        }
        
        public Extensions.CommonTypes.BlackList[] GetBlackList()
        {
            return base.Channel.GetBlackList();
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.BlackList[]> GetBlackListAsync()
        {
            return base.Channel.GetBlackListAsync();
        }
        
        public void RemoveTwoFactorAuthentication(int id_user)
        {
            base.Channel.RemoveTwoFactorAuthentication(id_user);
        }
        
        public System.Threading.Tasks.Task RemoveTwoFactorAuthenticationAsync(int id_user)
        {
            return base.Channel.RemoveTwoFactorAuthenticationAsync(id_user);
        }
        
        public Extensions.CommonTypes.GeneralType.CommonUser[] GetAllUsersWithTwoFactorAuthentication()
        {
            return base.Channel.GetAllUsersWithTwoFactorAuthentication();
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.GeneralType.CommonUser[]> GetAllUsersWithTwoFactorAuthenticationAsync()
        {
            return base.Channel.GetAllUsersWithTwoFactorAuthenticationAsync();
        }
        
        public void SetUserWorkSchedule(int id_user, System.TimeSpan start_work, System.TimeSpan end_work)
        {
            base.Channel.SetUserWorkSchedule(id_user, start_work, end_work);
        }
        
        public System.Threading.Tasks.Task SetUserWorkScheduleAsync(int id_user, System.TimeSpan start_work, System.TimeSpan end_work)
        {
            return base.Channel.SetUserWorkScheduleAsync(id_user, start_work, end_work);
        }
        
        public void SetDepartmentWorkSchedule(int id_department, System.TimeSpan start_work, System.TimeSpan end_work)
        {
            base.Channel.SetDepartmentWorkSchedule(id_department, start_work, end_work);
        }
        
        public System.Threading.Tasks.Task SetDepartmentWorkScheduleAsync(int id_department, System.TimeSpan start_work, System.TimeSpan end_work)
        {
            return base.Channel.SetDepartmentWorkScheduleAsync(id_department, start_work, end_work);
        }
        
        public bool CanShowSuperAdminControl()
        {
            return base.Channel.CanShowSuperAdminControl();
        }
        
        public System.Threading.Tasks.Task<bool> CanShowSuperAdminControlAsync()
        {
            return base.Channel.CanShowSuperAdminControlAsync();
        }
        
        public bool CanShowAdminControl()
        {
            return base.Channel.CanShowAdminControl();
        }
        
        public System.Threading.Tasks.Task<bool> CanShowAdminControlAsync()
        {
            return base.Channel.CanShowAdminControlAsync();
        }
        
        public bool CanShowContractorControl()
        {
            return base.Channel.CanShowContractorControl();
        }
        
        public System.Threading.Tasks.Task<bool> CanShowContractorControlAsync()
        {
            return base.Channel.CanShowContractorControlAsync();
        }
        
        public bool CanShowGIPControl(int id_project)
        {
            return base.Channel.CanShowGIPControl(id_project);
        }
        
        public System.Threading.Tasks.Task<bool> CanShowGIPControlAsync(int id_project)
        {
            return base.Channel.CanShowGIPControlAsync(id_project);
        }
        
        public void AddUserToArchivistGroup(int id_user)
        {
            base.Channel.AddUserToArchivistGroup(id_user);
        }
        
        public System.Threading.Tasks.Task AddUserToArchivistGroupAsync(int id_user)
        {
            return base.Channel.AddUserToArchivistGroupAsync(id_user);
        }
        
        public void DeleteUserFromArchivistGroup(int id_user)
        {
            base.Channel.DeleteUserFromArchivistGroup(id_user);
        }
        
        public System.Threading.Tasks.Task DeleteUserFromArchivistGroupAsync(int id_user)
        {
            return base.Channel.DeleteUserFromArchivistGroupAsync(id_user);
        }
        
        public Extensions.CommonTypes.GeneralType.CommonUser[] GetAllUserFromArchivistGroup()
        {
            return base.Channel.GetAllUserFromArchivistGroup();
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.GeneralType.CommonUser[]> GetAllUserFromArchivistGroupAsync()
        {
            return base.Channel.GetAllUserFromArchivistGroupAsync();
        }
        
        public void SystemMessageToChannel(int id_project, string message)
        {
            base.Channel.SystemMessageToChannel(id_project, message);
        }
        
        public System.Threading.Tasks.Task SystemMessageToChannelAsync(int id_project, string message)
        {
            return base.Channel.SystemMessageToChannelAsync(id_project, message);
        }
        
        public void DeleteUserFromAllProjects(int id_user)
        {
            base.Channel.DeleteUserFromAllProjects(id_user);
        }
        
        public System.Threading.Tasks.Task DeleteUserFromAllProjectsAsync(int id_user)
        {
            return base.Channel.DeleteUserFromAllProjectsAsync(id_user);
        }
        
        public void DeleteUserFromContractorsGroup(int id_user)
        {
            base.Channel.DeleteUserFromContractorsGroup(id_user);
        }
        
        public System.Threading.Tasks.Task DeleteUserFromContractorsGroupAsync(int id_user)
        {
            return base.Channel.DeleteUserFromContractorsGroupAsync(id_user);
        }
        
        public Extensions.CommonTypes.GeneralType.CommonUser[] GetAllUserFromContractorsGroup()
        {
            return base.Channel.GetAllUserFromContractorsGroup();
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.GeneralType.CommonUser[]> GetAllUserFromContractorsGroupAsync()
        {
            return base.Channel.GetAllUserFromContractorsGroupAsync();
        }
        
        public Extensions.CommonTypes.ControlPanelFunctionality[] GetControlPanelFunctionality()
        {
            return base.Channel.GetControlPanelFunctionality();
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.ControlPanelFunctionality[]> GetControlPanelFunctionalityAsync()
        {
            return base.Channel.GetControlPanelFunctionalityAsync();
        }
        
        public void AddBill25(string reason_name, string description)
        {
            base.Channel.AddBill25(reason_name, description);
        }
        
        public System.Threading.Tasks.Task AddBill25Async(string reason_name, string description)
        {
            return base.Channel.AddBill25Async(reason_name, description);
        }
        
        public void DeleteBill25(int id_bill25)
        {
            base.Channel.DeleteBill25(id_bill25);
        }
        
        public System.Threading.Tasks.Task DeleteBill25Async(int id_bill25)
        {
            return base.Channel.DeleteBill25Async(id_bill25);
        }
        
        public Extensions.CommonTypes.Bill25Reason[] GetAllBill25ReasonsControlPanel()
        {
            return base.Channel.GetAllBill25ReasonsControlPanel();
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.Bill25Reason[]> GetAllBill25ReasonsControlPanelAsync()
        {
            return base.Channel.GetAllBill25ReasonsControlPanelAsync();
        }
        
        public void UnbindDomainAccount(int id_user)
        {
            base.Channel.UnbindDomainAccount(id_user);
        }
        
        public System.Threading.Tasks.Task UnbindDomainAccountAsync(int id_user)
        {
            return base.Channel.UnbindDomainAccountAsync(id_user);
        }
        
        public Extensions.CommonTypes.GeneralType.CommonUser[] GetUsersWithDomainAccount()
        {
            return base.Channel.GetUsersWithDomainAccount();
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.GeneralType.CommonUser[]> GetUsersWithDomainAccountAsync()
        {
            return base.Channel.GetUsersWithDomainAccountAsync();
        }
        
        public Extensions.CommonTypes.Analytics.CommonStatement ConfirmOfStatement(int id_statement)
        {
            return base.Channel.ConfirmOfStatement(id_statement);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.Analytics.CommonStatement> ConfirmOfStatementAsync(int id_statement)
        {
            return base.Channel.ConfirmOfStatementAsync(id_statement);
        }
        
        public Extensions.CommonTypes.Analytics.CommonStatement ApprovalOfStatement(int id_statement)
        {
            return base.Channel.ApprovalOfStatement(id_statement);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.Analytics.CommonStatement> ApprovalOfStatementAsync(int id_statement)
        {
            return base.Channel.ApprovalOfStatementAsync(id_statement);
        }
        
        public Extensions.CommonTypes.Analytics.CommonStatement[] GetStatementsForDecisionMaking()
        {
            return base.Channel.GetStatementsForDecisionMaking();
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.Analytics.CommonStatement[]> GetStatementsForDecisionMakingAsync()
        {
            return base.Channel.GetStatementsForDecisionMakingAsync();
        }
        
        public Extensions.CommonTypes.Analytics.CommonStatement[] GetStatementsByPeriod(System.DateTime start_period_utc, System.DateTime end_period_utc)
        {
            return base.Channel.GetStatementsByPeriod(start_period_utc, end_period_utc);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.Analytics.CommonStatement[]> GetStatementsByPeriodAsync(System.DateTime start_period_utc, System.DateTime end_period_utc)
        {
            return base.Channel.GetStatementsByPeriodAsync(start_period_utc, end_period_utc);
        }
        
        public void DeleteTardinessById(int id_tardiness)
        {
            base.Channel.DeleteTardinessById(id_tardiness);
        }
        
        public System.Threading.Tasks.Task DeleteTardinessByIdAsync(int id_tardiness)
        {
            return base.Channel.DeleteTardinessByIdAsync(id_tardiness);
        }
        
        public Extensions.CommonTypes.ControlPanel.CommonTardiness[] GetTardinessByIdUserV2(int id_user, System.DateTime start_period_local, System.DateTime end_period_local)
        {
            return base.Channel.GetTardinessByIdUserV2(id_user, start_period_local, end_period_local);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.ControlPanel.CommonTardiness[]> GetTardinessByIdUserV2Async(int id_user, System.DateTime start_period_local, System.DateTime end_period_local)
        {
            return base.Channel.GetTardinessByIdUserV2Async(id_user, start_period_local, end_period_local);
        }
        
        public Extensions.CommonTypes.ControlPanel.CommonTardiness[] GetTardinessByIdUser(int id_user, System.DateTime start_period, System.DateTime end_period)
        {
            return base.Channel.GetTardinessByIdUser(id_user, start_period, end_period);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.ControlPanel.CommonTardiness[]> GetTardinessByIdUserAsync(int id_user, System.DateTime start_period, System.DateTime end_period)
        {
            return base.Channel.GetTardinessByIdUserAsync(id_user, start_period, end_period);
        }
        
        public void DeleteTimeForFunById(int id_time_for_fun)
        {
            base.Channel.DeleteTimeForFunById(id_time_for_fun);
        }
        
        public System.Threading.Tasks.Task DeleteTimeForFunByIdAsync(int id_time_for_fun)
        {
            return base.Channel.DeleteTimeForFunByIdAsync(id_time_for_fun);
        }
        
        public Extensions.CommonTypes.ControlPanel.CommonTimeForFun[] GetTimeForFunByIdUserV2(int id_user, System.DateTime start_period_local, System.DateTime end_period_local)
        {
            return base.Channel.GetTimeForFunByIdUserV2(id_user, start_period_local, end_period_local);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.ControlPanel.CommonTimeForFun[]> GetTimeForFunByIdUserV2Async(int id_user, System.DateTime start_period_local, System.DateTime end_period_local)
        {
            return base.Channel.GetTimeForFunByIdUserV2Async(id_user, start_period_local, end_period_local);
        }
        
        public Extensions.CommonTypes.ControlPanel.CommonTimeForFun[] GetTimeForFunByIdUser(int id_user, System.DateTime start_period, System.DateTime end_period)
        {
            return base.Channel.GetTimeForFunByIdUser(id_user, start_period, end_period);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.ControlPanel.CommonTimeForFun[]> GetTimeForFunByIdUserAsync(int id_user, System.DateTime start_period, System.DateTime end_period)
        {
            return base.Channel.GetTimeForFunByIdUserAsync(id_user, start_period, end_period);
        }
        
        public Extensions.CommonTypes.LaborCostsType.CommonLaborCosts[] GetLaborCostsByIdUser(int id_user, System.DateTime start_period_local, System.DateTime end_period_local)
        {
            return base.Channel.GetLaborCostsByIdUser(id_user, start_period_local, end_period_local);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.LaborCostsType.CommonLaborCosts[]> GetLaborCostsByIdUserAsync(int id_user, System.DateTime start_period_local, System.DateTime end_period_local)
        {
            return base.Channel.GetLaborCostsByIdUserAsync(id_user, start_period_local, end_period_local);
        }
        
        public Extensions.CommonTypes.LaborCostsType.CommonLaborCosts EditLaborCosts(int id, System.DateTime date_time_utc, Nullable<int> id_project, Nullable<int> id_bill25)
        {
            return base.Channel.EditLaborCosts(id, date_time_utc, id_project, id_bill25);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.LaborCostsType.CommonLaborCosts> EditLaborCostsAsync(int id, System.DateTime date_time_utc, Nullable<int> id_project, Nullable<int> id_bill25)
        {
            return base.Channel.EditLaborCostsAsync(id, date_time_utc, id_project, id_bill25);
        }
        
        public void CreateLaborCost(int id_user, System.DateTime date_time_utc, Nullable<int> id_project, Nullable<int> id_bill25)
        {
            base.Channel.CreateLaborCost(id_user, date_time_utc, id_project, id_bill25);
        }
        
        public System.Threading.Tasks.Task CreateLaborCostAsync(int id_user, System.DateTime date_time_utc, Nullable<int> id_project, Nullable<int> id_bill25)
        {
            return base.Channel.CreateLaborCostAsync(id_user, date_time_utc, id_project, id_bill25);
        }
        
        public void DeleteLaborCost(int id)
        {
            base.Channel.DeleteLaborCost(id);
        }
        
        public System.Threading.Tasks.Task DeleteLaborCostAsync(int id)
        {
            return base.Channel.DeleteLaborCostAsync(id);
        }
        
        public Extensions.CommonTypes.ControlPanel.CommonWorkingWithFiles[] GetWorkingWithFile(System.DateTime start_period_utc, System.DateTime end_period_utc, Nullable<int> from_id)
        {
            return base.Channel.GetWorkingWithFile(start_period_utc, end_period_utc, from_id);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.ControlPanel.CommonWorkingWithFiles[]> GetWorkingWithFileAsync(System.DateTime start_period_utc, System.DateTime end_period_utc, Nullable<int> from_id)
        {
            return base.Channel.GetWorkingWithFileAsync(start_period_utc, end_period_utc, from_id);
        }
        
        public void RejectStatement(int id_statement)
        {
            base.Channel.RejectStatement(id_statement);
        }
        
        public System.Threading.Tasks.Task RejectStatementAsync(int id_statement)
        {
            return base.Channel.RejectStatementAsync(id_statement);
        }
        
        public Extensions.CommonTypes.GeneralType.CommonUser[] GetUsersGip()
        {
            return base.Channel.GetUsersGip();
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.GeneralType.CommonUser[]> GetUsersGipAsync()
        {
            return base.Channel.GetUsersGipAsync();
        }
        
        public Extensions.CommonTypes.Analytics.CommonProjectByGipInfo[] GetProjectInfoByGipId(int id_user_gip)
        {
            return base.Channel.GetProjectInfoByGipId(id_user_gip);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.Analytics.CommonProjectByGipInfo[]> GetProjectInfoByGipIdAsync(int id_user_gip)
        {
            return base.Channel.GetProjectInfoByGipIdAsync(id_user_gip);
        }
        
        public Extensions.CommonTypes.Analytics.CommonProjectByGipInfo GetProjectInfoByIdProject(int id_project)
        {
            return base.Channel.GetProjectInfoByIdProject(id_project);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.Analytics.CommonProjectByGipInfo> GetProjectInfoByIdProjectAsync(int id_project)
        {
            return base.Channel.GetProjectInfoByIdProjectAsync(id_project);
        }
        
        public Extensions.CommonTypes.Analytics.CommonProjectStageByGipInfo[] GetProjectStageInfoByIdProject(int id_project)
        {
            return base.Channel.GetProjectStageInfoByIdProject(id_project);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.Analytics.CommonProjectStageByGipInfo[]> GetProjectStageInfoByIdProjectAsync(int id_project)
        {
            return base.Channel.GetProjectStageInfoByIdProjectAsync(id_project);
        }
        
        public Extensions.CommonTypes.Analytics.CommonProjectNote[] GetProjectNoteByIdProject(int id_project)
        {
            return base.Channel.GetProjectNoteByIdProject(id_project);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.Analytics.CommonProjectNote[]> GetProjectNoteByIdProjectAsync(int id_project)
        {
            return base.Channel.GetProjectNoteByIdProjectAsync(id_project);
        }
        
        public void AddProjectNote(int id_project, string note)
        {
            base.Channel.AddProjectNote(id_project, note);
        }
        
        public System.Threading.Tasks.Task AddProjectNoteAsync(int id_project, string note)
        {
            return base.Channel.AddProjectNoteAsync(id_project, note);
        }
        
        public void EditProjectNote(int id_note, string note)
        {
            base.Channel.EditProjectNote(id_note, note);
        }
        
        public System.Threading.Tasks.Task EditProjectNoteAsync(int id_note, string note)
        {
            return base.Channel.EditProjectNoteAsync(id_note, note);
        }
        
        public void DeleteProjectNote(int id_note)
        {
            base.Channel.DeleteProjectNote(id_note);
        }
        
        public System.Threading.Tasks.Task DeleteProjectNoteAsync(int id_note)
        {
            return base.Channel.DeleteProjectNoteAsync(id_note);
        }
        
        public void SetDocumentationSent(int id_stage, bool flag_b)
        {
            base.Channel.SetDocumentationSent(id_stage, flag_b);
        }
        
        public System.Threading.Tasks.Task SetDocumentationSentAsync(int id_stage, bool flag_b)
        {
            return base.Channel.SetDocumentationSentAsync(id_stage, flag_b);
        }
        
        public void SetConfirmFlag(int id_stage, bool flag_b)
        {
            base.Channel.SetConfirmFlag(id_stage, flag_b);
        }
        
        public System.Threading.Tasks.Task SetConfirmFlagAsync(int id_stage, bool flag_b)
        {
            return base.Channel.SetConfirmFlagAsync(id_stage, flag_b);
        }
        
        public void SetActsSigned(int id_stage, bool flag_b)
        {
            base.Channel.SetActsSigned(id_stage, flag_b);
        }
        
        public System.Threading.Tasks.Task SetActsSignedAsync(int id_stage, bool flag_b)
        {
            return base.Channel.SetActsSignedAsync(id_stage, flag_b);
        }
        
        public Extensions.CommonTypes.GeneralType.CommonSystemNotification[] GetUnprocessedNotifications(int id_project)
        {
            return base.Channel.GetUnprocessedNotifications(id_project);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.GeneralType.CommonSystemNotification[]> GetUnprocessedNotificationsAsync(int id_project)
        {
            return base.Channel.GetUnprocessedNotificationsAsync(id_project);
        }
        
        public Extensions.CommonTypes.Analytics.CommonProjectStageByMonthInfo[] GetAllRootStages()
        {
            return base.Channel.GetAllRootStages();
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.Analytics.CommonProjectStageByMonthInfo[]> GetAllRootStagesAsync()
        {
            return base.Channel.GetAllRootStagesAsync();
        }
        
        public Extensions.CommonTypes.Analytics.CommonProjectStageByMonthInfo[] GetRootStageByIdProject(int id_project)
        {
            return base.Channel.GetRootStageByIdProject(id_project);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.Analytics.CommonProjectStageByMonthInfo[]> GetRootStageByIdProjectAsync(int id_project)
        {
            return base.Channel.GetRootStageByIdProjectAsync(id_project);
        }
        
        public void SetActiveWindowInformation(string exe_name, string window_caption, Nullable<bool> file_from_taldanex, Nullable<long> file_size, string file_path)
        {
            base.Channel.SetActiveWindowInformation(exe_name, window_caption, file_from_taldanex, file_size, file_path);
        }
        
        public System.Threading.Tasks.Task SetActiveWindowInformationAsync(string exe_name, string window_caption, Nullable<bool> file_from_taldanex, Nullable<long> file_size, string file_path)
        {
            return base.Channel.SetActiveWindowInformationAsync(exe_name, window_caption, file_from_taldanex, file_size, file_path);
        }
        
        public Extensions.CommonTypes.Analytics.CommonProgramInfo GetProgramInfoByExeName(string exe_name)
        {
            return base.Channel.GetProgramInfoByExeName(exe_name);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.Analytics.CommonProgramInfo> GetProgramInfoByExeNameAsync(string exe_name)
        {
            return base.Channel.GetProgramInfoByExeNameAsync(exe_name);
        }
        
        public Extensions.CommonTypes.Analytics.CommonStatement CreateStatement(System.DateTime start_period, System.DateTime end_period, string manager_name, Extensions.Enums.BackEnd.StatementType statement_type, string user_text)
        {
            return base.Channel.CreateStatement(start_period, end_period, manager_name, statement_type, user_text);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.Analytics.CommonStatement> CreateStatementAsync(System.DateTime start_period, System.DateTime end_period, string manager_name, Extensions.Enums.BackEnd.StatementType statement_type, string user_text)
        {
            return base.Channel.CreateStatementAsync(start_period, end_period, manager_name, statement_type, user_text);
        }
        
        public Extensions.CommonTypes.Analytics.CommonStatement CreateStatementAndLinkProject(System.DateTime start_period, System.DateTime end_period, string manager_name, Extensions.Enums.BackEnd.StatementType statement_type, string user_text, int id_project)
        {
            return base.Channel.CreateStatementAndLinkProject(start_period, end_period, manager_name, statement_type, user_text, id_project);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.Analytics.CommonStatement> CreateStatementAndLinkProjectAsync(System.DateTime start_period, System.DateTime end_period, string manager_name, Extensions.Enums.BackEnd.StatementType statement_type, string user_text, int id_project)
        {
            return base.Channel.CreateStatementAndLinkProjectAsync(start_period, end_period, manager_name, statement_type, user_text, id_project);
        }
        
        public Extensions.CommonTypes.Analytics.CommonStatement CreateStatementMentorship(System.DateTime start_period, System.DateTime end_period, string manager_name, Extensions.Enums.BackEnd.StatementType statement_type, string user_text, int id_beginner_user, Extensions.Enums.BackEnd.EngineerCategory engineer_category)
        {
            return base.Channel.CreateStatementMentorship(start_period, end_period, manager_name, statement_type, user_text, id_beginner_user, engineer_category);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.Analytics.CommonStatement> CreateStatementMentorshipAsync(System.DateTime start_period, System.DateTime end_period, string manager_name, Extensions.Enums.BackEnd.StatementType statement_type, string user_text, int id_beginner_user, Extensions.Enums.BackEnd.EngineerCategory engineer_category)
        {
            return base.Channel.CreateStatementMentorshipAsync(start_period, end_period, manager_name, statement_type, user_text, id_beginner_user, engineer_category);
        }
        
        public Extensions.CommonTypes.Analytics.CommonStatement CreateStatementWorkAfterHours(Extensions.CommonTypes.DateRange[] date_range, string manager_name, Extensions.Enums.BackEnd.StatementType statement_type, string user_text)
        {
            return base.Channel.CreateStatementWorkAfterHours(date_range, manager_name, statement_type, user_text);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.Analytics.CommonStatement> CreateStatementWorkAfterHoursAsync(Extensions.CommonTypes.DateRange[] date_range, string manager_name, Extensions.Enums.BackEnd.StatementType statement_type, string user_text)
        {
            return base.Channel.CreateStatementWorkAfterHoursAsync(date_range, manager_name, statement_type, user_text);
        }
        
        public Extensions.CommonTypes.Analytics.CommonStatement CreateStatementAndLinkIssue(System.DateTime start_period, System.DateTime end_period, string manager_name, Extensions.Enums.BackEnd.StatementType statement_type, string user_text, Nullable<int> id_bill25_reason)
        {
            return base.Channel.CreateStatementAndLinkIssue(start_period, end_period, manager_name, statement_type, user_text, id_bill25_reason);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.Analytics.CommonStatement> CreateStatementAndLinkIssueAsync(System.DateTime start_period, System.DateTime end_period, string manager_name, Extensions.Enums.BackEnd.StatementType statement_type, string user_text, Nullable<int> id_bill25_reason)
        {
            return base.Channel.CreateStatementAndLinkIssueAsync(start_period, end_period, manager_name, statement_type, user_text, id_bill25_reason);
        }
        
        public Extensions.CommonTypes.Analytics.CommonStatement CreateStatementV2(System.DateTime start_period_utc, System.DateTime end_period_utc, string manager_name, Extensions.Enums.BackEnd.StatementType statement_type, string user_text, int id_user)
        {
            return base.Channel.CreateStatementV2(start_period_utc, end_period_utc, manager_name, statement_type, user_text, id_user);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.Analytics.CommonStatement> CreateStatementV2Async(System.DateTime start_period_utc, System.DateTime end_period_utc, string manager_name, Extensions.Enums.BackEnd.StatementType statement_type, string user_text, int id_user)
        {
            return base.Channel.CreateStatementV2Async(start_period_utc, end_period_utc, manager_name, statement_type, user_text, id_user);
        }
        
        public Extensions.CommonTypes.Analytics.CommonStatement CreateStatementAndLinkProjectV2(System.DateTime start_period_utc, System.DateTime end_period_utc, string manager_name, Extensions.Enums.BackEnd.StatementType statement_type, string user_text, int id_project, int id_user)
        {
            return base.Channel.CreateStatementAndLinkProjectV2(start_period_utc, end_period_utc, manager_name, statement_type, user_text, id_project, id_user);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.Analytics.CommonStatement> CreateStatementAndLinkProjectV2Async(System.DateTime start_period_utc, System.DateTime end_period_utc, string manager_name, Extensions.Enums.BackEnd.StatementType statement_type, string user_text, int id_project, int id_user)
        {
            return base.Channel.CreateStatementAndLinkProjectV2Async(start_period_utc, end_period_utc, manager_name, statement_type, user_text, id_project, id_user);
        }
        
        public Extensions.CommonTypes.Analytics.CommonStatement CreateStatementMentorshipV2(System.DateTime start_period_utc, System.DateTime end_period_utc, string manager_name, Extensions.Enums.BackEnd.StatementType statement_type, string user_text, int id_beginner_user, Extensions.Enums.BackEnd.EngineerCategory engineer_category, int id_user)
        {
            return base.Channel.CreateStatementMentorshipV2(start_period_utc, end_period_utc, manager_name, statement_type, user_text, id_beginner_user, engineer_category, id_user);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.Analytics.CommonStatement> CreateStatementMentorshipV2Async(System.DateTime start_period_utc, System.DateTime end_period_utc, string manager_name, Extensions.Enums.BackEnd.StatementType statement_type, string user_text, int id_beginner_user, Extensions.Enums.BackEnd.EngineerCategory engineer_category, int id_user)
        {
            return base.Channel.CreateStatementMentorshipV2Async(start_period_utc, end_period_utc, manager_name, statement_type, user_text, id_beginner_user, engineer_category, id_user);
        }
        
        public Extensions.CommonTypes.Analytics.CommonStatement CreateStatementWorkAfterHoursV2(Extensions.CommonTypes.DateRange[] date_range_utc, string manager_name, Extensions.Enums.BackEnd.StatementType statement_type, string user_text, int id_user)
        {
            return base.Channel.CreateStatementWorkAfterHoursV2(date_range_utc, manager_name, statement_type, user_text, id_user);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.Analytics.CommonStatement> CreateStatementWorkAfterHoursV2Async(Extensions.CommonTypes.DateRange[] date_range_utc, string manager_name, Extensions.Enums.BackEnd.StatementType statement_type, string user_text, int id_user)
        {
            return base.Channel.CreateStatementWorkAfterHoursV2Async(date_range_utc, manager_name, statement_type, user_text, id_user);
        }
        
        public Extensions.CommonTypes.Analytics.CommonStatement CreateStatementAndLinkIssueV2(System.DateTime start_period_utc, System.DateTime end_period_utc, string manager_name, Extensions.Enums.BackEnd.StatementType statement_type, string user_text, Nullable<int> id_bill25_reason, int id_user)
        {
            return base.Channel.CreateStatementAndLinkIssueV2(start_period_utc, end_period_utc, manager_name, statement_type, user_text, id_bill25_reason, id_user);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.Analytics.CommonStatement> CreateStatementAndLinkIssueV2Async(System.DateTime start_period_utc, System.DateTime end_period_utc, string manager_name, Extensions.Enums.BackEnd.StatementType statement_type, string user_text, Nullable<int> id_bill25_reason, int id_user)
        {
            return base.Channel.CreateStatementAndLinkIssueV2Async(start_period_utc, end_period_utc, manager_name, statement_type, user_text, id_bill25_reason, id_user);
        }
        
        public Extensions.CommonTypes.GeneralType.CommonUser[] GetPersonnelOfficers()
        {
            return base.Channel.GetPersonnelOfficers();
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.GeneralType.CommonUser[]> GetPersonnelOfficersAsync()
        {
            return base.Channel.GetPersonnelOfficersAsync();
        }
        
        public Extensions.CommonTypes.Analytics.CommonStatement[] GetMyStatements()
        {
            return base.Channel.GetMyStatements();
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.Analytics.CommonStatement[]> GetMyStatementsAsync()
        {
            return base.Channel.GetMyStatementsAsync();
        }
        
        public Extensions.CommonTypes.Analytics.CommonStatement[] GetStatementByAcceptingUser()
        {
            return base.Channel.GetStatementByAcceptingUser();
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.Analytics.CommonStatement[]> GetStatementByAcceptingUserAsync()
        {
            return base.Channel.GetStatementByAcceptingUserAsync();
        }
        
        public Extensions.CommonTypes.Analytics.CommonStatement[] GetStatementByIdUserAndDateTime(int id_user, System.DateTime start_period, System.DateTime end_period)
        {
            return base.Channel.GetStatementByIdUserAndDateTime(id_user, start_period, end_period);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.Analytics.CommonStatement[]> GetStatementByIdUserAndDateTimeAsync(int id_user, System.DateTime start_period, System.DateTime end_period)
        {
            return base.Channel.GetStatementByIdUserAndDateTimeAsync(id_user, start_period, end_period);
        }
        
        public void ResolutionAction(int id_statement, Extensions.CommonTypes.Analytics.CommonStatement.AcceptingUser.EResolution resolution)
        {
            base.Channel.ResolutionAction(id_statement, resolution);
        }
        
        public System.Threading.Tasks.Task ResolutionActionAsync(int id_statement, Extensions.CommonTypes.Analytics.CommonStatement.AcceptingUser.EResolution resolution)
        {
            return base.Channel.ResolutionActionAsync(id_statement, resolution);
        }
        
        public void ConfirmationOfStatement(string link_code, Extensions.Enums.BackEnd.StatementStatus statement_status)
        {
            base.Channel.ConfirmationOfStatement(link_code, statement_status);
        }
        
        public System.Threading.Tasks.Task ConfirmationOfStatementAsync(string link_code, Extensions.Enums.BackEnd.StatementStatus statement_status)
        {
            return base.Channel.ConfirmationOfStatementAsync(link_code, statement_status);
        }
        
        public bool CanConfirmationOfStatements()
        {
            return base.Channel.CanConfirmationOfStatements();
        }
        
        public System.Threading.Tasks.Task<bool> CanConfirmationOfStatementsAsync()
        {
            return base.Channel.CanConfirmationOfStatementsAsync();
        }
        
        public string GetStatementLink(int id_statement)
        {
            return base.Channel.GetStatementLink(id_statement);
        }
        
        public System.Threading.Tasks.Task<string> GetStatementLinkAsync(int id_statement)
        {
            return base.Channel.GetStatementLinkAsync(id_statement);
        }
        
        public void DeleteStatement(int id_statement)
        {
            base.Channel.DeleteStatement(id_statement);
        }
        
        public System.Threading.Tasks.Task DeleteStatementAsync(int id_statement)
        {
            return base.Channel.DeleteStatementAsync(id_statement);
        }
        
        public bool ValidateLinkCode(string link_code)
        {
            return base.Channel.ValidateLinkCode(link_code);
        }
        
        public System.Threading.Tasks.Task<bool> ValidateLinkCodeAsync(string link_code)
        {
            return base.Channel.ValidateLinkCodeAsync(link_code);
        }
        
        public Extensions.CommonTypes.Bill25Reason[] GetAllBill25Reasons()
        {
            return base.Channel.GetAllBill25Reasons();
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.Bill25Reason[]> GetAllBill25ReasonsAsync()
        {
            return base.Channel.GetAllBill25ReasonsAsync();
        }
        
        public Extensions.CommonTypes.Bill25Reason GetBill25Reason(int id_bill25_reason)
        {
            return base.Channel.GetBill25Reason(id_bill25_reason);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.Bill25Reason> GetBill25ReasonAsync(int id_bill25_reason)
        {
            return base.Channel.GetBill25ReasonAsync(id_bill25_reason);
        }
        
        public void SendLaborCosts(System.DateTime date_time, Nullable<int> id_project, Nullable<int> id_bill_reason)
        {
            base.Channel.SendLaborCosts(date_time, id_project, id_bill_reason);
        }
        
        public System.Threading.Tasks.Task SendLaborCostsAsync(System.DateTime date_time, Nullable<int> id_project, Nullable<int> id_bill_reason)
        {
            return base.Channel.SendLaborCostsAsync(date_time, id_project, id_bill_reason);
        }
        
        public Extensions.CommonTypes.LaborCostsType.LaborCostsUser[] GetLaborCostsUserByDate(int id_user, System.DateTime start_period_local, System.DateTime end_period_local, bool working_hours_only)
        {
            return base.Channel.GetLaborCostsUserByDate(id_user, start_period_local, end_period_local, working_hours_only);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.LaborCostsType.LaborCostsUser[]> GetLaborCostsUserByDateAsync(int id_user, System.DateTime start_period_local, System.DateTime end_period_local, bool working_hours_only)
        {
            return base.Channel.GetLaborCostsUserByDateAsync(id_user, start_period_local, end_period_local, working_hours_only);
        }
        
        public Extensions.CommonTypes.LaborCostsType.LaborCostsTotal[] GetLaborCostsTotalByDate(System.DateTime start_period_local, System.DateTime end_period_local, bool working_hours_only)
        {
            return base.Channel.GetLaborCostsTotalByDate(start_period_local, end_period_local, working_hours_only);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.LaborCostsType.LaborCostsTotal[]> GetLaborCostsTotalByDateAsync(System.DateTime start_period_local, System.DateTime end_period_local, bool working_hours_only)
        {
            return base.Channel.GetLaborCostsTotalByDateAsync(start_period_local, end_period_local, working_hours_only);
        }
        
        public void ManualRequestLaborCosts()
        {
            base.Channel.ManualRequestLaborCosts();
        }
        
        public System.Threading.Tasks.Task ManualRequestLaborCostsAsync()
        {
            return base.Channel.ManualRequestLaborCostsAsync();
        }
        
        public void UnSubscribeRefresh(int id_dir)
        {
            base.Channel.UnSubscribeRefresh(id_dir);
        }
        
        public System.Threading.Tasks.Task UnSubscribeRefreshAsync(int id_dir)
        {
            return base.Channel.UnSubscribeRefreshAsync(id_dir);
        }
        
        public Extensions.CommonTypes.FileType.CommonFileEditInfo[] GetPreviousVersions(int id_file)
        {
            return base.Channel.GetPreviousVersions(id_file);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.FileType.CommonFileEditInfo[]> GetPreviousVersionsAsync(int id_file)
        {
            return base.Channel.GetPreviousVersionsAsync(id_file);
        }
        
        public void RestorePreviousVersion(string new_name, int id_recoverable_entry)
        {
            base.Channel.RestorePreviousVersion(new_name, id_recoverable_entry);
        }
        
        public System.Threading.Tasks.Task RestorePreviousVersionAsync(string new_name, int id_recoverable_entry)
        {
            return base.Channel.RestorePreviousVersionAsync(new_name, id_recoverable_entry);
        }
        
        public Extensions.CommonTypes.FileType.CommonEnumerateEntries[] EnumerateEntries(string base_path, bool include_dirs)
        {
            return base.Channel.EnumerateEntries(base_path, include_dirs);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.FileType.CommonEnumerateEntries[]> EnumerateEntriesAsync(string base_path, bool include_dirs)
        {
            return base.Channel.EnumerateEntriesAsync(base_path, include_dirs);
        }
        
        public Extensions.CommonTypes.FileType.CommonFileSystemEntryFileManager[] SearchFiles(string search_word, string dir_path)
        {
            return base.Channel.SearchFiles(search_word, dir_path);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.FileType.CommonFileSystemEntryFileManager[]> SearchFilesAsync(string search_word, string dir_path)
        {
            return base.Channel.SearchFilesAsync(search_word, dir_path);
        }
        
        public Nullable<int> GetProjectByIdFile(int id_file)
        {
            return base.Channel.GetProjectByIdFile(id_file);
        }
        
        public System.Threading.Tasks.Task<Nullable<int>> GetProjectByIdFileAsync(int id_file)
        {
            return base.Channel.GetProjectByIdFileAsync(id_file);
        }
        
        public Extensions.AbstractClasses.BasePermissionUnion[] GetPermissionByIdFile(int id_file)
        {
            return base.Channel.GetPermissionByIdFile(id_file);
        }
        
        public System.Threading.Tasks.Task<Extensions.AbstractClasses.BasePermissionUnion[]> GetPermissionByIdFileAsync(int id_file)
        {
            return base.Channel.GetPermissionByIdFileAsync(id_file);
        }
        
        public bool IsInheritanceEnabled(int id_file)
        {
            return base.Channel.IsInheritanceEnabled(id_file);
        }
        
        public System.Threading.Tasks.Task<bool> IsInheritanceEnabledAsync(int id_file)
        {
            return base.Channel.IsInheritanceEnabledAsync(id_file);
        }
        
        public Extensions.AbstractClasses.BasePermissionUnion[] EnabledInheritance(int id_file)
        {
            return base.Channel.EnabledInheritance(id_file);
        }
        
        public System.Threading.Tasks.Task<Extensions.AbstractClasses.BasePermissionUnion[]> EnabledInheritanceAsync(int id_file)
        {
            return base.Channel.EnabledInheritanceAsync(id_file);
        }
        
        public bool CanSetFilePermissions(int id_file)
        {
            return base.Channel.CanSetFilePermissions(id_file);
        }
        
        public System.Threading.Tasks.Task<bool> CanSetFilePermissionsAsync(int id_file)
        {
            return base.Channel.CanSetFilePermissionsAsync(id_file);
        }
        
        public Extensions.AbstractClasses.BasePermissionUnion[] SetPermissionByIdFile(int id_file, Extensions.AbstractClasses.BasePermissionUnion[] permission_unions)
        {
            return base.Channel.SetPermissionByIdFile(id_file, permission_unions);
        }
        
        public System.Threading.Tasks.Task<Extensions.AbstractClasses.BasePermissionUnion[]> SetPermissionByIdFileAsync(int id_file, Extensions.AbstractClasses.BasePermissionUnion[] permission_unions)
        {
            return base.Channel.SetPermissionByIdFileAsync(id_file, permission_unions);
        }
        
        public Extensions.CommonTypes.LetterType.CommonMailbox[] GetMailbox()
        {
            return base.Channel.GetMailbox();
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.LetterType.CommonMailbox[]> GetMailboxAsync()
        {
            return base.Channel.GetMailboxAsync();
        }
        
        public Extensions.CommonTypes.LetterType.CommonMailbox GetMailboxById(int id_mailbox)
        {
            return base.Channel.GetMailboxById(id_mailbox);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.LetterType.CommonMailbox> GetMailboxByIdAsync(int id_mailbox)
        {
            return base.Channel.GetMailboxByIdAsync(id_mailbox);
        }
        
        public Extensions.CommonTypes.LetterType.CommonLetter[] GetLetters(int id_mailbox, Nullable<Extensions.CommonTypes.LetterType.CommonLetter.LDirection> l_direction, Nullable<int> starting_id, Nullable<int> count)
        {
            return base.Channel.GetLetters(id_mailbox, l_direction, starting_id, count);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.LetterType.CommonLetter[]> GetLettersAsync(int id_mailbox, Nullable<Extensions.CommonTypes.LetterType.CommonLetter.LDirection> l_direction, Nullable<int> starting_id, Nullable<int> count)
        {
            return base.Channel.GetLettersAsync(id_mailbox, l_direction, starting_id, count);
        }
        
        public Extensions.CommonTypes.LetterType.CommonLetter GetLetter(int id_letter, Extensions.CommonTypes.LetterType.CommonLetter.LDirection l_direction)
        {
            return base.Channel.GetLetter(id_letter, l_direction);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.LetterType.CommonLetter> GetLetterAsync(int id_letter, Extensions.CommonTypes.LetterType.CommonLetter.LDirection l_direction)
        {
            return base.Channel.GetLetterAsync(id_letter, l_direction);
        }
        
        public Extensions.CommonTypes.LetterType.CommonLetter CreateLettersFromToTALDANEXUsers(Extensions.CommonTypes.LetterType.CommonLetter.LType l_type, string external_number, string theme, string body, int[] id_file_attachments, int id_mailbox_sender, int id_mailbox_recipient, string hash)
        {
            return base.Channel.CreateLettersFromToTALDANEXUsers(l_type, external_number, theme, body, id_file_attachments, id_mailbox_sender, id_mailbox_recipient, hash);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.LetterType.CommonLetter> CreateLettersFromToTALDANEXUsersAsync(Extensions.CommonTypes.LetterType.CommonLetter.LType l_type, string external_number, string theme, string body, int[] id_file_attachments, int id_mailbox_sender, int id_mailbox_recipient, string hash)
        {
            return base.Channel.CreateLettersFromToTALDANEXUsersAsync(l_type, external_number, theme, body, id_file_attachments, id_mailbox_sender, id_mailbox_recipient, hash);
        }
        
        public Extensions.CommonTypes.LetterType.CommonLetter CreateLetterByManager(Extensions.CommonTypes.LetterType.CommonLetter.LType l_type, string external_number, Extensions.CommonTypes.LetterType.CommonLetter.LDirection l_direction, string theme, string body, int[] id_file_attachments, int id_mailbox, string hash, string name_sender, string name_recipient, string letter_number, System.DateTime create_date_time, bool notify_outgoing)
        {
            return base.Channel.CreateLetterByManager(l_type, external_number, l_direction, theme, body, id_file_attachments, id_mailbox, hash, name_sender, name_recipient, letter_number, create_date_time, notify_outgoing);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.LetterType.CommonLetter> CreateLetterByManagerAsync(Extensions.CommonTypes.LetterType.CommonLetter.LType l_type, string external_number, Extensions.CommonTypes.LetterType.CommonLetter.LDirection l_direction, string theme, string body, int[] id_file_attachments, int id_mailbox, string hash, string name_sender, string name_recipient, string letter_number, System.DateTime create_date_time, bool notify_outgoing)
        {
            return base.Channel.CreateLetterByManagerAsync(l_type, external_number, l_direction, theme, body, id_file_attachments, id_mailbox, hash, name_sender, name_recipient, letter_number, create_date_time, notify_outgoing);
        }
        
        public string BookLetterNumber(System.DateTime create_date)
        {
            return base.Channel.BookLetterNumber(create_date);
        }
        
        public System.Threading.Tasks.Task<string> BookLetterNumberAsync(System.DateTime create_date)
        {
            return base.Channel.BookLetterNumberAsync(create_date);
        }
        
        public System.ValueTuple<Extensions.CommonTypes.LetterType.CommonLetter, int>[] SetReadLetter(int id_letter)
        {
            return base.Channel.SetReadLetter(id_letter);
        }
        
        public System.Threading.Tasks.Task<System.ValueTuple<Extensions.CommonTypes.LetterType.CommonLetter, int>[]> SetReadLetterAsync(int id_letter)
        {
            return base.Channel.SetReadLetterAsync(id_letter);
        }
        
        public Extensions.CommonTypes.LetterType.CommonMailbox[] SearchMailboxFts(string text, int count)
        {
            return base.Channel.SearchMailboxFts(text, count);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.LetterType.CommonMailbox[]> SearchMailboxFtsAsync(string text, int count)
        {
            return base.Channel.SearchMailboxFtsAsync(text, count);
        }
        
        public bool CanCreateLetter(int id_mailbox)
        {
            return base.Channel.CanCreateLetter(id_mailbox);
        }
        
        public System.Threading.Tasks.Task<bool> CanCreateLetterAsync(int id_mailbox)
        {
            return base.Channel.CanCreateLetterAsync(id_mailbox);
        }
        
        public bool CanManageLetter()
        {
            return base.Channel.CanManageLetter();
        }
        
        public System.Threading.Tasks.Task<bool> CanManageLetterAsync()
        {
            return base.Channel.CanManageLetterAsync();
        }
        
        public System.ValueTuple<Extensions.CommonTypes.GeneralType.CommonUser, bool>[] GetUsersWithReadMarks(int id_letter, int id_mailbox)
        {
            return base.Channel.GetUsersWithReadMarks(id_letter, id_mailbox);
        }
        
        public System.Threading.Tasks.Task<System.ValueTuple<Extensions.CommonTypes.GeneralType.CommonUser, bool>[]> GetUsersWithReadMarksAsync(int id_letter, int id_mailbox)
        {
            return base.Channel.GetUsersWithReadMarksAsync(id_letter, id_mailbox);
        }
        
        public string GetBodyLetterById(int id_letter)
        {
            return base.Channel.GetBodyLetterById(id_letter);
        }
        
        public System.Threading.Tasks.Task<string> GetBodyLetterByIdAsync(int id_letter)
        {
            return base.Channel.GetBodyLetterByIdAsync(id_letter);
        }
        
        public byte[] GetBodyFileById(int id_file)
        {
            return base.Channel.GetBodyFileById(id_file);
        }
        
        public System.Threading.Tasks.Task<byte[]> GetBodyFileByIdAsync(int id_file)
        {
            return base.Channel.GetBodyFileByIdAsync(id_file);
        }
        
        public Nullable<int> SendBodyFile(byte[] bytes, int id_mailbox, string file_name_cl)
        {
            return base.Channel.SendBodyFile(bytes, id_mailbox, file_name_cl);
        }
        
        public System.Threading.Tasks.Task<Nullable<int>> SendBodyFileAsync(byte[] bytes, int id_mailbox, string file_name_cl)
        {
            return base.Channel.SendBodyFileAsync(bytes, id_mailbox, file_name_cl);
        }
        
        public Extensions.CommonTypes.ProjectKit.CommonProjectKit[] GetKitsByProjectStageId(int id_project_stage)
        {
            return base.Channel.GetKitsByProjectStageId(id_project_stage);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.ProjectKit.CommonProjectKit[]> GetKitsByProjectStageIdAsync(int id_project_stage)
        {
            return base.Channel.GetKitsByProjectStageIdAsync(id_project_stage);
        }
        
        public Extensions.CommonTypes.ProjectKit.CommonProjectKit[] GetObsoleteKitsByProjectStageId(int id_project_stage)
        {
            return base.Channel.GetObsoleteKitsByProjectStageId(id_project_stage);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.ProjectKit.CommonProjectKit[]> GetObsoleteKitsByProjectStageIdAsync(int id_project_stage)
        {
            return base.Channel.GetObsoleteKitsByProjectStageIdAsync(id_project_stage);
        }
        
        public Extensions.CommonTypes.ProjectKit.CommonKitSeparator[] GetKitSeparatorsByProjectStageId(int id_stage)
        {
            return base.Channel.GetKitSeparatorsByProjectStageId(id_stage);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.ProjectKit.CommonKitSeparator[]> GetKitSeparatorsByProjectStageIdAsync(int id_stage)
        {
            return base.Channel.GetKitSeparatorsByProjectStageIdAsync(id_stage);
        }
        
        public int CreateProjectKit(int id_project_stage, string code, ushort index_number, Nullable<int> id_separator)
        {
            return base.Channel.CreateProjectKit(id_project_stage, code, index_number, id_separator);
        }
        
        public System.Threading.Tasks.Task<int> CreateProjectKitAsync(int id_project_stage, string code, ushort index_number, Nullable<int> id_separator)
        {
            return base.Channel.CreateProjectKitAsync(id_project_stage, code, index_number, id_separator);
        }
        
        public int CreateProjectKitWithName(int id_project_stage, string code, ushort index_number, Nullable<int> id_separator, string name)
        {
            return base.Channel.CreateProjectKitWithName(id_project_stage, code, index_number, id_separator, name);
        }
        
        public System.Threading.Tasks.Task<int> CreateProjectKitWithNameAsync(int id_project_stage, string code, ushort index_number, Nullable<int> id_separator, string name)
        {
            return base.Channel.CreateProjectKitWithNameAsync(id_project_stage, code, index_number, id_separator, name);
        }
        
        public void EditKitName(int id, string name)
        {
            base.Channel.EditKitName(id, name);
        }
        
        public System.Threading.Tasks.Task EditKitNameAsync(int id, string name)
        {
            return base.Channel.EditKitNameAsync(id, name);
        }
        
        public void EditPlannedTerm(int id, System.DateTime planned_term)
        {
            base.Channel.EditPlannedTerm(id, planned_term);
        }
        
        public System.Threading.Tasks.Task EditPlannedTermAsync(int id, System.DateTime planned_term)
        {
            return base.Channel.EditPlannedTermAsync(id, planned_term);
        }
        
        public void EditMatchingUsers(int id, int[] new_id_users)
        {
            base.Channel.EditMatchingUsers(id, new_id_users);
        }
        
        public System.Threading.Tasks.Task EditMatchingUsersAsync(int id, int[] new_id_users)
        {
            return base.Channel.EditMatchingUsersAsync(id, new_id_users);
        }
        
        public void EditKitCode(int id, string new_kit_code)
        {
            base.Channel.EditKitCode(id, new_kit_code);
        }
        
        public System.Threading.Tasks.Task EditKitCodeAsync(int id, string new_kit_code)
        {
            return base.Channel.EditKitCodeAsync(id, new_kit_code);
        }
        
        public int CreateKitSeparator(int id_stage, ushort index_number, string name)
        {
            return base.Channel.CreateKitSeparator(id_stage, index_number, name);
        }
        
        public System.Threading.Tasks.Task<int> CreateKitSeparatorAsync(int id_stage, ushort index_number, string name)
        {
            return base.Channel.CreateKitSeparatorAsync(id_stage, index_number, name);
        }
        
        public void AddChanges(int[] id_kits, int[] id_letters)
        {
            base.Channel.AddChanges(id_kits, id_letters);
        }
        
        public System.Threading.Tasks.Task AddChangesAsync(int[] id_kits, int[] id_letters)
        {
            return base.Channel.AddChangesAsync(id_kits, id_letters);
        }
        
        public void RollBackChanges(int id_kit)
        {
            base.Channel.RollBackChanges(id_kit);
        }
        
        public System.Threading.Tasks.Task RollBackChangesAsync(int id_kit)
        {
            return base.Channel.RollBackChangesAsync(id_kit);
        }
        
        public void EditKitSeparator(int id_kit_separator, ushort index_number, string new_name)
        {
            base.Channel.EditKitSeparator(id_kit_separator, index_number, new_name);
        }
        
        public System.Threading.Tasks.Task EditKitSeparatorAsync(int id_kit_separator, ushort index_number, string new_name)
        {
            return base.Channel.EditKitSeparatorAsync(id_kit_separator, index_number, new_name);
        }
        
        public void EditPermissionLetters(int id_kit, int[] id_new_letters)
        {
            base.Channel.EditPermissionLetters(id_kit, id_new_letters);
        }
        
        public System.Threading.Tasks.Task EditPermissionLettersAsync(int id_kit, int[] id_new_letters)
        {
            return base.Channel.EditPermissionLettersAsync(id_kit, id_new_letters);
        }
        
        public Extensions.CommonTypes.ProjectKit.CommonProjectKit[] SearchKitsByCode(string search_words)
        {
            return base.Channel.SearchKitsByCode(search_words);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.ProjectKit.CommonProjectKit[]> SearchKitsByCodeAsync(string search_words)
        {
            return base.Channel.SearchKitsByCodeAsync(search_words);
        }
        
        public Extensions.CommonTypes.ProjectKit.CommonProjectKit[] SearchKitsByName(string search_words)
        {
            return base.Channel.SearchKitsByName(search_words);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.ProjectKit.CommonProjectKit[]> SearchKitsByNameAsync(string search_words)
        {
            return base.Channel.SearchKitsByNameAsync(search_words);
        }
        
        public void SetStatusSuspended(int id_kit)
        {
            base.Channel.SetStatusSuspended(id_kit);
        }
        
        public System.Threading.Tasks.Task SetStatusSuspendedAsync(int id_kit)
        {
            return base.Channel.SetStatusSuspendedAsync(id_kit);
        }
        
        public void ResumeKit(int id_kit)
        {
            base.Channel.ResumeKit(id_kit);
        }
        
        public System.Threading.Tasks.Task ResumeKitAsync(int id_kit)
        {
            return base.Channel.ResumeKitAsync(id_kit);
        }
        
        public void SetDefaultDate(int id_project, int id_stage, System.DateTime default_date)
        {
            base.Channel.SetDefaultDate(id_project, id_stage, default_date);
        }
        
        public System.Threading.Tasks.Task SetDefaultDateAsync(int id_project, int id_stage, System.DateTime default_date)
        {
            return base.Channel.SetDefaultDateAsync(id_project, id_stage, default_date);
        }
        
        public void ApproveKit(int id_kit, bool is_confirm, string comment)
        {
            base.Channel.ApproveKit(id_kit, is_confirm, comment);
        }
        
        public System.Threading.Tasks.Task ApproveKitAsync(int id_kit, bool is_confirm, string comment)
        {
            return base.Channel.ApproveKitAsync(id_kit, is_confirm, comment);
        }
        
        public Extensions.CommonTypes.ProjectKit.CommonApprovalKitHistory[] GetApprovalHistory(int id_kit)
        {
            return base.Channel.GetApprovalHistory(id_kit);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.ProjectKit.CommonApprovalKitHistory[]> GetApprovalHistoryAsync(int id_kit)
        {
            return base.Channel.GetApprovalHistoryAsync(id_kit);
        }
        
        public Extensions.CommonTypes.ProjectKit.CommonProjectKit.MatchingUser[] GetMatchingUser(int id_kit)
        {
            return base.Channel.GetMatchingUser(id_kit);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.ProjectKit.CommonProjectKit.MatchingUser[]> GetMatchingUserAsync(int id_kit)
        {
            return base.Channel.GetMatchingUserAsync(id_kit);
        }
        
        public string GetPathToFinishedDocumentation(int id_kit)
        {
            return base.Channel.GetPathToFinishedDocumentation(id_kit);
        }
        
        public System.Threading.Tasks.Task<string> GetPathToFinishedDocumentationAsync(int id_kit)
        {
            return base.Channel.GetPathToFinishedDocumentationAsync(id_kit);
        }
        
        public string GetPathBasedOnStatus(int id_kit)
        {
            return base.Channel.GetPathBasedOnStatus(id_kit);
        }
        
        public System.Threading.Tasks.Task<string> GetPathBasedOnStatusAsync(int id_kit)
        {
            return base.Channel.GetPathBasedOnStatusAsync(id_kit);
        }
        
        public string GetPathToDraftDir(int id_kit)
        {
            return base.Channel.GetPathToDraftDir(id_kit);
        }
        
        public System.Threading.Tasks.Task<string> GetPathToDraftDirAsync(int id_kit)
        {
            return base.Channel.GetPathToDraftDirAsync(id_kit);
        }
        
        public Extensions.CommonTypes.ProjectKit.CommonProjectKit GetKitByPath(string path_s)
        {
            return base.Channel.GetKitByPath(path_s);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.ProjectKit.CommonProjectKit> GetKitByPathAsync(string path_s)
        {
            return base.Channel.GetKitByPathAsync(path_s);
        }
        
        public Extensions.CommonTypes.ProjectKit.CommonProjectKit GetKitById(int id_kit)
        {
            return base.Channel.GetKitById(id_kit);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.ProjectKit.CommonProjectKit> GetKitByIdAsync(int id_kit)
        {
            return base.Channel.GetKitByIdAsync(id_kit);
        }
        
        public Extensions.CommonTypes.ProjectKit.CommonMoveFileInfo[] SortPreview(int[] id_files, int id_kit, Nullable<System.Guid> guid)
        {
            return base.Channel.SortPreview(id_files, id_kit, guid);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.ProjectKit.CommonMoveFileInfo[]> SortPreviewAsync(int[] id_files, int id_kit, Nullable<System.Guid> guid)
        {
            return base.Channel.SortPreviewAsync(id_files, id_kit, guid);
        }
        
        public void SortAndLoad(int[] id_files, int id_kit, string comment, Nullable<System.Guid> guid)
        {
            base.Channel.SortAndLoad(id_files, id_kit, comment, guid);
        }
        
        public System.Threading.Tasks.Task SortAndLoadAsync(int[] id_files, int id_kit, string comment, Nullable<System.Guid> guid)
        {
            return base.Channel.SortAndLoadAsync(id_files, id_kit, comment, guid);
        }
        
        public Extensions.CommonTypes.ProjectKit.Sorter.CommonFileSorterConfiguration[] GetConfigurations()
        {
            return base.Channel.GetConfigurations();
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.ProjectKit.Sorter.CommonFileSorterConfiguration[]> GetConfigurationsAsync()
        {
            return base.Channel.GetConfigurationsAsync();
        }
        
        public bool CanCancelSorter()
        {
            return base.Channel.CanCancelSorter();
        }
        
        public System.Threading.Tasks.Task<bool> CanCancelSorterAsync()
        {
            return base.Channel.CanCancelSorterAsync();
        }
        
        public Extensions.CommonTypes.ProjectKit.CommonProjectKit.LetterAndResponseLetter[] GetLettersAndResponseLetters(int id_kit)
        {
            return base.Channel.GetLettersAndResponseLetters(id_kit);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.ProjectKit.CommonProjectKit.LetterAndResponseLetter[]> GetLettersAndResponseLettersAsync(int id_kit)
        {
            return base.Channel.GetLettersAndResponseLettersAsync(id_kit);
        }
        
        public void AddUsersResponses(int id_project, int id_letter, string questions, string answers)
        {
            base.Channel.AddUsersResponses(id_project, id_letter, questions, answers);
        }
        
        public System.Threading.Tasks.Task AddUsersResponsesAsync(int id_project, int id_letter, string questions, string answers)
        {
            return base.Channel.AddUsersResponsesAsync(id_project, id_letter, questions, answers);
        }
        
        public void AddKitsToSeparator(Nullable<int> id_separator, int[] id_kits)
        {
            base.Channel.AddKitsToSeparator(id_separator, id_kits);
        }
        
        public System.Threading.Tasks.Task AddKitsToSeparatorAsync(Nullable<int> id_separator, int[] id_kits)
        {
            return base.Channel.AddKitsToSeparatorAsync(id_separator, id_kits);
        }
        
        public void EditUsersResponses(int id_user_response, int id_project, string questions, string answers)
        {
            base.Channel.EditUsersResponses(id_user_response, id_project, questions, answers);
        }
        
        public System.Threading.Tasks.Task EditUsersResponsesAsync(int id_user_response, int id_project, string questions, string answers)
        {
            return base.Channel.EditUsersResponsesAsync(id_user_response, id_project, questions, answers);
        }
        
        public void EditResponsibleUser(int id_kit, int[] id_new_responsible_users)
        {
            base.Channel.EditResponsibleUser(id_kit, id_new_responsible_users);
        }
        
        public System.Threading.Tasks.Task EditResponsibleUserAsync(int id_kit, int[] id_new_responsible_users)
        {
            return base.Channel.EditResponsibleUserAsync(id_kit, id_new_responsible_users);
        }
        
        public void EditExecutorUser(int id_kit, int[] id_new_executor_users)
        {
            base.Channel.EditExecutorUser(id_kit, id_new_executor_users);
        }
        
        public System.Threading.Tasks.Task EditExecutorUserAsync(int id_kit, int[] id_new_executor_users)
        {
            return base.Channel.EditExecutorUserAsync(id_kit, id_new_executor_users);
        }
        
        public void DeleteUserResponses(int[] ids_responses, int id_project)
        {
            base.Channel.DeleteUserResponses(ids_responses, id_project);
        }
        
        public System.Threading.Tasks.Task DeleteUserResponsesAsync(int[] ids_responses, int id_project)
        {
            return base.Channel.DeleteUserResponsesAsync(ids_responses, id_project);
        }
        
        public void DeleteKitSeparator(int id_kit_separator)
        {
            base.Channel.DeleteKitSeparator(id_kit_separator);
        }
        
        public System.Threading.Tasks.Task DeleteKitSeparatorAsync(int id_kit_separator)
        {
            return base.Channel.DeleteKitSeparatorAsync(id_kit_separator);
        }
        
        public void DeleteKit(int id_kit)
        {
            base.Channel.DeleteKit(id_kit);
        }
        
        public System.Threading.Tasks.Task DeleteKitAsync(int id_kit)
        {
            return base.Channel.DeleteKitAsync(id_kit);
        }
        
        public void ReplaceMatchingUser(int id_kit, int id_new_matching_user)
        {
            base.Channel.ReplaceMatchingUser(id_kit, id_new_matching_user);
        }
        
        public System.Threading.Tasks.Task ReplaceMatchingUserAsync(int id_kit, int id_new_matching_user)
        {
            return base.Channel.ReplaceMatchingUserAsync(id_kit, id_new_matching_user);
        }
        
        public Extensions.CommonTypes.ProjectKit.CommonUserResponse[] GetUserResponsesByLetterId(int id_letter)
        {
            return base.Channel.GetUserResponsesByLetterId(id_letter);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.ProjectKit.CommonUserResponse[]> GetUserResponsesByLetterIdAsync(int id_letter)
        {
            return base.Channel.GetUserResponsesByLetterIdAsync(id_letter);
        }
        
        public void CreateFinalLetterResponse(int id_project, int id_letter, int[] id_file_attachments, string letter_number, string external_number, string body, string theme, string name_recipient, System.DateTime create_date_time, bool notify_outgoing)
        {
            base.Channel.CreateFinalLetterResponse(id_project, id_letter, id_file_attachments, letter_number, external_number, body, theme, name_recipient, create_date_time, notify_outgoing);
        }
        
        public System.Threading.Tasks.Task CreateFinalLetterResponseAsync(int id_project, int id_letter, int[] id_file_attachments, string letter_number, string external_number, string body, string theme, string name_recipient, System.DateTime create_date_time, bool notify_outgoing)
        {
            return base.Channel.CreateFinalLetterResponseAsync(id_project, id_letter, id_file_attachments, letter_number, external_number, body, theme, name_recipient, create_date_time, notify_outgoing);
        }
        
        public Extensions.CommonTypes.GeneralType.CommonUser[] GetUsersEditByIdKit(int id_kit)
        {
            return base.Channel.GetUsersEditByIdKit(id_kit);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.GeneralType.CommonUser[]> GetUsersEditByIdKitAsync(int id_kit)
        {
            return base.Channel.GetUsersEditByIdKitAsync(id_kit);
        }
        
        public Extensions.CommonTypes.GeneralType.CommonUser[] GetResponsibleUsersByIdKit(int id_kit)
        {
            return base.Channel.GetResponsibleUsersByIdKit(id_kit);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.GeneralType.CommonUser[]> GetResponsibleUsersByIdKitAsync(int id_kit)
        {
            return base.Channel.GetResponsibleUsersByIdKitAsync(id_kit);
        }
        
        public Extensions.CommonTypes.GeneralType.CommonUser[] GetExecutorUsersByIdKit(int id_kit)
        {
            return base.Channel.GetExecutorUsersByIdKit(id_kit);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.GeneralType.CommonUser[]> GetExecutorUsersByIdKitAsync(int id_kit)
        {
            return base.Channel.GetExecutorUsersByIdKitAsync(id_kit);
        }
        
        public void RenumberingKits(Extensions.CommonTypes.ProjectKit.RenumberingKitValue[] project_kits)
        {
            base.Channel.RenumberingKits(project_kits);
        }
        
        public System.Threading.Tasks.Task RenumberingKitsAsync(Extensions.CommonTypes.ProjectKit.RenumberingKitValue[] project_kits)
        {
            return base.Channel.RenumberingKitsAsync(project_kits);
        }
        
        public Extensions.CommonTypes.ProjectKit.CommonProjectKit.LetterAndResponseLetter[] GetLettersAndResponseLettersByIdProject(int id_project)
        {
            return base.Channel.GetLettersAndResponseLettersByIdProject(id_project);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.ProjectKit.CommonProjectKit.LetterAndResponseLetter[]> GetLettersAndResponseLettersByIdProjectAsync(int id_project)
        {
            return base.Channel.GetLettersAndResponseLettersByIdProjectAsync(id_project);
        }
        
        public bool CanCreateKit(int id_project)
        {
            return base.Channel.CanCreateKit(id_project);
        }
        
        public System.Threading.Tasks.Task<bool> CanCreateKitAsync(int id_project)
        {
            return base.Channel.CanCreateKitAsync(id_project);
        }
        
        public bool CanEditMatchingUsers(int id_kit)
        {
            return base.Channel.CanEditMatchingUsers(id_kit);
        }
        
        public System.Threading.Tasks.Task<bool> CanEditMatchingUsersAsync(int id_kit)
        {
            return base.Channel.CanEditMatchingUsersAsync(id_kit);
        }
        
        public bool CanReplaceMatchingUsers(int id_kit)
        {
            return base.Channel.CanReplaceMatchingUsers(id_kit);
        }
        
        public System.Threading.Tasks.Task<bool> CanReplaceMatchingUsersAsync(int id_kit)
        {
            return base.Channel.CanReplaceMatchingUsersAsync(id_kit);
        }
        
        public Extensions.CommonTypes.GeneralType.CommonUser[] GetUsersWithUnconfirmedMail()
        {
            return base.Channel.GetUsersWithUnconfirmedMail();
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.GeneralType.CommonUser[]> GetUsersWithUnconfirmedMailAsync()
        {
            return base.Channel.GetUsersWithUnconfirmedMailAsync();
        }
        
        public Extensions.CommonTypes.GeneralType.CommonUser ConfirmMail(int id_user)
        {
            return base.Channel.ConfirmMail(id_user);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.GeneralType.CommonUser> ConfirmMailAsync(int id_user)
        {
            return base.Channel.ConfirmMailAsync(id_user);
        }
        
        public Extensions.CommonTypes.GeneralType.CommonUser[] GetUsersWithMaxLoginAttempts()
        {
            return base.Channel.GetUsersWithMaxLoginAttempts();
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.GeneralType.CommonUser[]> GetUsersWithMaxLoginAttemptsAsync()
        {
            return base.Channel.GetUsersWithMaxLoginAttemptsAsync();
        }
        
        public Extensions.CommonTypes.GeneralType.CommonUser ResetLoginAttempts(int id_user)
        {
            return base.Channel.ResetLoginAttempts(id_user);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.GeneralType.CommonUser> ResetLoginAttemptsAsync(int id_user)
        {
            return base.Channel.ResetLoginAttemptsAsync(id_user);
        }
        
        public Extensions.CommonTypes.GeneralType.CommonUser[] GetUserWith2FA()
        {
            return base.Channel.GetUserWith2FA();
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.GeneralType.CommonUser[]> GetUserWith2FAAsync()
        {
            return base.Channel.GetUserWith2FAAsync();
        }
        
        public Extensions.CommonTypes.GeneralType.CommonUser Remove2FA(int id_user)
        {
            return base.Channel.Remove2FA(id_user);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.GeneralType.CommonUser> Remove2FAAsync(int id_user)
        {
            return base.Channel.Remove2FAAsync(id_user);
        }
        
        public void ResetPassword(int id_user, string salt_hash)
        {
            base.Channel.ResetPassword(id_user, salt_hash);
        }
        
        public System.Threading.Tasks.Task ResetPasswordAsync(int id_user, string salt_hash)
        {
            return base.Channel.ResetPasswordAsync(id_user, salt_hash);
        }
        
        public string GetSalt(int id_user)
        {
            return base.Channel.GetSalt(id_user);
        }
        
        public System.Threading.Tasks.Task<string> GetSaltAsync(int id_user)
        {
            return base.Channel.GetSaltAsync(id_user);
        }
        
        public Extensions.CommonTypes.GeneralType.CommonUser RenameUser(int id_user, string name, string surname, string patronymic)
        {
            return base.Channel.RenameUser(id_user, name, surname, patronymic);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.GeneralType.CommonUser> RenameUserAsync(int id_user, string name, string surname, string patronymic)
        {
            return base.Channel.RenameUserAsync(id_user, name, surname, patronymic);
        }
        
        public void SendSystemMessage(Extensions.CommonTypes.GeneralType.CommonSystemNotification.TypeSN type_sn, string message)
        {
            base.Channel.SendSystemMessage(type_sn, message);
        }
        
        public System.Threading.Tasks.Task SendSystemMessageAsync(Extensions.CommonTypes.GeneralType.CommonSystemNotification.TypeSN type_sn, string message)
        {
            return base.Channel.SendSystemMessageAsync(type_sn, message);
        }
        
        public void SetAdminRights(int id_user)
        {
            base.Channel.SetAdminRights(id_user);
        }
        
        public System.Threading.Tasks.Task SetAdminRightsAsync(int id_user)
        {
            return base.Channel.SetAdminRightsAsync(id_user);
        }
        
        public void SetCreateProjectRights(int id_user)
        {
            base.Channel.SetCreateProjectRights(id_user);
        }
        
        public System.Threading.Tasks.Task SetCreateProjectRightsAsync(int id_user)
        {
            return base.Channel.SetCreateProjectRightsAsync(id_user);
        }
        
        public void SetCustomer(int id_user)
        {
            base.Channel.SetCustomer(id_user);
        }
        
        public System.Threading.Tasks.Task SetCustomerAsync(int id_user)
        {
            return base.Channel.SetCustomerAsync(id_user);
        }
        
        public void CreateContractor(int id_user, string name, string description, System.DateTime expiry_date, int clients_count)
        {
            base.Channel.CreateContractor(id_user, name, description, expiry_date, clients_count);
        }
        
        public System.Threading.Tasks.Task CreateContractorAsync(int id_user, string name, string description, System.DateTime expiry_date, int clients_count)
        {
            return base.Channel.CreateContractorAsync(id_user, name, description, expiry_date, clients_count);
        }
        
        public void AddUserToProjectCreatorGroup(int id_user, int id_project)
        {
            base.Channel.AddUserToProjectCreatorGroup(id_user, id_project);
        }
        
        public System.Threading.Tasks.Task AddUserToProjectCreatorGroupAsync(int id_user, int id_project)
        {
            return base.Channel.AddUserToProjectCreatorGroupAsync(id_user, id_project);
        }
        
        public void AddUserToDepartmentHeadGroup(int id_user, int id_department)
        {
            base.Channel.AddUserToDepartmentHeadGroup(id_user, id_department);
        }
        
        public System.Threading.Tasks.Task AddUserToDepartmentHeadGroupAsync(int id_user, int id_department)
        {
            return base.Channel.AddUserToDepartmentHeadGroupAsync(id_user, id_department);
        }
        
        public void AddUserToLetterManagersGroup(int id_user)
        {
            base.Channel.AddUserToLetterManagersGroup(id_user);
        }
        
        public System.Threading.Tasks.Task AddUserToLetterManagersGroupAsync(int id_user)
        {
            return base.Channel.AddUserToLetterManagersGroupAsync(id_user);
        }
        
        public void AddUserToCancelSorterGroup(int id_user)
        {
            base.Channel.AddUserToCancelSorterGroup(id_user);
        }
        
        public System.Threading.Tasks.Task AddUserToCancelSorterGroupAsync(int id_user)
        {
            return base.Channel.AddUserToCancelSorterGroupAsync(id_user);
        }
        
        public void DeleteUserFromCancelSorterGroup(int id_user)
        {
            base.Channel.DeleteUserFromCancelSorterGroup(id_user);
        }
        
        public System.Threading.Tasks.Task DeleteUserFromCancelSorterGroupAsync(int id_user)
        {
            return base.Channel.DeleteUserFromCancelSorterGroupAsync(id_user);
        }
        
        public Extensions.CommonTypes.GeneralType.CommonUser[] GetAllUserFromCancelSorterGroup()
        {
            return base.Channel.GetAllUserFromCancelSorterGroup();
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.GeneralType.CommonUser[]> GetAllUserFromCancelSorterGroupAsync()
        {
            return base.Channel.GetAllUserFromCancelSorterGroupAsync();
        }
        
        public void AddUserToProfilePivotTableUserGroup(int id_user)
        {
            base.Channel.AddUserToProfilePivotTableUserGroup(id_user);
        }
        
        public System.Threading.Tasks.Task AddUserToProfilePivotTableUserGroupAsync(int id_user)
        {
            return base.Channel.AddUserToProfilePivotTableUserGroupAsync(id_user);
        }
        
        public void DeleteUserFromProfilePivotTableUserGroup(int id_user)
        {
            base.Channel.DeleteUserFromProfilePivotTableUserGroup(id_user);
        }
        
        public System.Threading.Tasks.Task DeleteUserFromProfilePivotTableUserGroupAsync(int id_user)
        {
            return base.Channel.DeleteUserFromProfilePivotTableUserGroupAsync(id_user);
        }
        
        public Extensions.CommonTypes.GeneralType.CommonUser[] GetAllUserFromProfilePivotTableUserGroup()
        {
            return base.Channel.GetAllUserFromProfilePivotTableUserGroup();
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.GeneralType.CommonUser[]> GetAllUserFromProfilePivotTableUserGroupAsync()
        {
            return base.Channel.GetAllUserFromProfilePivotTableUserGroupAsync();
        }
        
        public void Invisible(bool is_visibility)
        {
            base.Channel.Invisible(is_visibility);
        }
        
        public System.Threading.Tasks.Task InvisibleAsync(bool is_visibility)
        {
            return base.Channel.InvisibleAsync(is_visibility);
        }
        
        public void ClientRestart(int id_user, System.TimeSpan time_to_restart, string message)
        {
            base.Channel.ClientRestart(id_user, time_to_restart, message);
        }
        
        public System.Threading.Tasks.Task ClientRestartAsync(int id_user, System.TimeSpan time_to_restart, string message)
        {
            return base.Channel.ClientRestartAsync(id_user, time_to_restart, message);
        }
        
        public string Console(string command)
        {
            return base.Channel.Console(command);
        }
        
        public System.Threading.Tasks.Task<string> ConsoleAsync(string command)
        {
            return base.Channel.ConsoleAsync(command);
        }
        
        public void AddUserToPersonnelOfficerGroup(int id_user)
        {
            base.Channel.AddUserToPersonnelOfficerGroup(id_user);
        }
        
        public System.Threading.Tasks.Task AddUserToPersonnelOfficerGroupAsync(int id_user)
        {
            return base.Channel.AddUserToPersonnelOfficerGroupAsync(id_user);
        }
        
        public void DeleteUserFromPersonnelOfficerGroup(int id_user)
        {
            base.Channel.DeleteUserFromPersonnelOfficerGroup(id_user);
        }
        
        public System.Threading.Tasks.Task DeleteUserFromPersonnelOfficerGroupAsync(int id_user)
        {
            return base.Channel.DeleteUserFromPersonnelOfficerGroupAsync(id_user);
        }
        
        public Extensions.CommonTypes.GeneralType.CommonUser[] GetAllUserFromPersonnelOfficerGroup()
        {
            return base.Channel.GetAllUserFromPersonnelOfficerGroup();
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.GeneralType.CommonUser[]> GetAllUserFromPersonnelOfficerGroupAsync()
        {
            return base.Channel.GetAllUserFromPersonnelOfficerGroupAsync();
        }
        
        public void DeleteCreateProjectRights(int id_user)
        {
            base.Channel.DeleteCreateProjectRights(id_user);
        }
        
        public System.Threading.Tasks.Task DeleteCreateProjectRightsAsync(int id_user)
        {
            return base.Channel.DeleteCreateProjectRightsAsync(id_user);
        }
        
        public Extensions.CommonTypes.GeneralType.CommonUser[] GetAllCreateProjectRights()
        {
            return base.Channel.GetAllCreateProjectRights();
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.GeneralType.CommonUser[]> GetAllCreateProjectRightsAsync()
        {
            return base.Channel.GetAllCreateProjectRightsAsync();
        }
        
        public void DeleteProjectCreatorWithReplacement(int id_user, int id_new_gip, int id_project)
        {
            base.Channel.DeleteProjectCreatorWithReplacement(id_user, id_new_gip, id_project);
        }
        
        public System.Threading.Tasks.Task DeleteProjectCreatorWithReplacementAsync(int id_user, int id_new_gip, int id_project)
        {
            return base.Channel.DeleteProjectCreatorWithReplacementAsync(id_user, id_new_gip, id_project);
        }
        
        public void DeleteProjectCreator(int id_user, int id_project)
        {
            base.Channel.DeleteProjectCreator(id_user, id_project);
        }
        
        public System.Threading.Tasks.Task DeleteProjectCreatorAsync(int id_user, int id_project)
        {
            return base.Channel.DeleteProjectCreatorAsync(id_user, id_project);
        }
        
        public Extensions.CommonTypes.GeneralType.CommonUser[] GetAllProjectCreator(int id_project)
        {
            return base.Channel.GetAllProjectCreator(id_project);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.GeneralType.CommonUser[]> GetAllProjectCreatorAsync(int id_project)
        {
            return base.Channel.GetAllProjectCreatorAsync(id_project);
        }
        
        public Extensions.CommonTypes.ProjectType.CommonProject[] GetProjectsAvailableForUserToEditGip(int id_user)
        {
            return base.Channel.GetProjectsAvailableForUserToEditGip(id_user);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.ProjectType.CommonProject[]> GetProjectsAvailableForUserToEditGipAsync(int id_user)
        {
            return base.Channel.GetProjectsAvailableForUserToEditGipAsync(id_user);
        }
        
        public bool CanUsingDeleteProjectCreatorWithReplacement(int id_project)
        {
            return base.Channel.CanUsingDeleteProjectCreatorWithReplacement(id_project);
        }
        
        public System.Threading.Tasks.Task<bool> CanUsingDeleteProjectCreatorWithReplacementAsync(int id_project)
        {
            return base.Channel.CanUsingDeleteProjectCreatorWithReplacementAsync(id_project);
        }
        
        public bool CanUsingDeleteProjectCreator(int id_project)
        {
            return base.Channel.CanUsingDeleteProjectCreator(id_project);
        }
        
        public System.Threading.Tasks.Task<bool> CanUsingDeleteProjectCreatorAsync(int id_project)
        {
            return base.Channel.CanUsingDeleteProjectCreatorAsync(id_project);
        }
        
        public void DeleteUserFromDepartmentHeadGroup(int id_user, int id_department)
        {
            base.Channel.DeleteUserFromDepartmentHeadGroup(id_user, id_department);
        }
        
        public System.Threading.Tasks.Task DeleteUserFromDepartmentHeadGroupAsync(int id_user, int id_department)
        {
            return base.Channel.DeleteUserFromDepartmentHeadGroupAsync(id_user, id_department);
        }
        
        public Extensions.CommonTypes.DepartmentHead[] GetAllUserFromDepartmentHeadGroup()
        {
            return base.Channel.GetAllUserFromDepartmentHeadGroup();
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.DepartmentHead[]> GetAllUserFromDepartmentHeadGroupAsync()
        {
            return base.Channel.GetAllUserFromDepartmentHeadGroupAsync();
        }
        
        public void DeleteUserFromLetterManagersGroup(int id_user)
        {
            base.Channel.DeleteUserFromLetterManagersGroup(id_user);
        }
        
        public System.Threading.Tasks.Task DeleteUserFromLetterManagersGroupAsync(int id_user)
        {
            return base.Channel.DeleteUserFromLetterManagersGroupAsync(id_user);
        }
        
        public int[] GetAllUserFromLetterManagersGroup()
        {
            return base.Channel.GetAllUserFromLetterManagersGroup();
        }
        
        public System.Threading.Tasks.Task<int[]> GetAllUserFromLetterManagersGroupAsync()
        {
            return base.Channel.GetAllUserFromLetterManagersGroupAsync();
        }
        
        public void DeleteUserFromCustomerGroup(int id_user)
        {
            base.Channel.DeleteUserFromCustomerGroup(id_user);
        }
        
        public System.Threading.Tasks.Task DeleteUserFromCustomerGroupAsync(int id_user)
        {
            return base.Channel.DeleteUserFromCustomerGroupAsync(id_user);
        }
        
        public Extensions.CommonTypes.GeneralType.CommonUser[] GetAllUserFromCustomerGroup()
        {
            return base.Channel.GetAllUserFromCustomerGroup();
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.GeneralType.CommonUser[]> GetAllUserFromCustomerGroupAsync()
        {
            return base.Channel.GetAllUserFromCustomerGroupAsync();
        }
        
        public void DeleteUserFromAdministratorsGroup(int id_user)
        {
            base.Channel.DeleteUserFromAdministratorsGroup(id_user);
        }
        
        public System.Threading.Tasks.Task DeleteUserFromAdministratorsGroupAsync(int id_user)
        {
            return base.Channel.DeleteUserFromAdministratorsGroupAsync(id_user);
        }
        
        public Extensions.CommonTypes.GeneralType.CommonUser[] GetAllUserFromAdministratorsGroup()
        {
            return base.Channel.GetAllUserFromAdministratorsGroup();
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.GeneralType.CommonUser[]> GetAllUserFromAdministratorsGroupAsync()
        {
            return base.Channel.GetAllUserFromAdministratorsGroupAsync();
        }
        
        public void AddUserToModeratorGroup(int id_user)
        {
            base.Channel.AddUserToModeratorGroup(id_user);
        }
        
        public System.Threading.Tasks.Task AddUserToModeratorGroupAsync(int id_user)
        {
            return base.Channel.AddUserToModeratorGroupAsync(id_user);
        }
        
        public void DeleteUserFromModeratorGroup(int id_user)
        {
            base.Channel.DeleteUserFromModeratorGroup(id_user);
        }
        
        public System.Threading.Tasks.Task DeleteUserFromModeratorGroupAsync(int id_user)
        {
            return base.Channel.DeleteUserFromModeratorGroupAsync(id_user);
        }
        
        public Extensions.CommonTypes.GeneralType.CommonUser[] GetAllUserFromModeratorGroup()
        {
            return base.Channel.GetAllUserFromModeratorGroup();
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.GeneralType.CommonUser[]> GetAllUserFromModeratorGroupAsync()
        {
            return base.Channel.GetAllUserFromModeratorGroupAsync();
        }
        
        public void UnblockUser(int id_user)
        {
            base.Channel.UnblockUser(id_user);
        }
        
        public System.Threading.Tasks.Task UnblockUserAsync(int id_user)
        {
            return base.Channel.UnblockUserAsync(id_user);
        }
        
        public void BlockedUsers(int id_user)
        {
            base.Channel.BlockedUsers(id_user);
        }
        
        public System.Threading.Tasks.Task BlockedUsersAsync(int id_user)
        {
            return base.Channel.BlockedUsersAsync(id_user);
        }
        
        public Extensions.CommonTypes.GeneralType.CommonUser[] GetAllBlockedUsers()
        {
            return base.Channel.GetAllBlockedUsers();
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.GeneralType.CommonUser[]> GetAllBlockedUsersAsync()
        {
            return base.Channel.GetAllBlockedUsersAsync();
        }
        
        public void OpenSession(System.Guid token)
        {
            base.Channel.OpenSession(token);
        }
        
        public System.Threading.Tasks.Task OpenSessionAsync(System.Guid token)
        {
            return base.Channel.OpenSessionAsync(token);
        }
        
        public void CloseSession()
        {
            base.Channel.CloseSession();
        }
        
        public System.Threading.Tasks.Task CloseSessionAsync()
        {
            return base.Channel.CloseSessionAsync();
        }
        
        public void Ping()
        {
            base.Channel.Ping();
        }
        
        public System.Threading.Tasks.Task PingAsync()
        {
            return base.Channel.PingAsync();
        }
        
        public Extensions.CommonTypes.GeneralType.CommonUser GetMyProfile()
        {
            return base.Channel.GetMyProfile();
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.GeneralType.CommonUser> GetMyProfileAsync()
        {
            return base.Channel.GetMyProfileAsync();
        }
        
        public System.ValueTuple<Nullable<System.DateTime>, Extensions.CommonTypes.Analytics.CommonStatement> GetPendingStatus(int id_user)
        {
            return base.Channel.GetPendingStatus(id_user);
        }
        
        public System.Threading.Tasks.Task<System.ValueTuple<Nullable<System.DateTime>, Extensions.CommonTypes.Analytics.CommonStatement>> GetPendingStatusAsync(int id_user)
        {
            return base.Channel.GetPendingStatusAsync(id_user);
        }
        
        public Extensions.CommonTypes.Analytics.CommonPrivateProfileInfo GetPrivateProfile(int id_user)
        {
            return base.Channel.GetPrivateProfile(id_user);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.Analytics.CommonPrivateProfileInfo> GetPrivateProfileAsync(int id_user)
        {
            return base.Channel.GetPrivateProfileAsync(id_user);
        }
        
        public Extensions.CommonTypes.Analytics.CommonPrivateProfileInfoSlim GetPrivateProfileSlim(int id_user)
        {
            return base.Channel.GetPrivateProfileSlim(id_user);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.Analytics.CommonPrivateProfileInfoSlim> GetPrivateProfileSlimAsync(int id_user)
        {
            return base.Channel.GetPrivateProfileSlimAsync(id_user);
        }
        
        public void SetMyStatus(bool idle)
        {
            base.Channel.SetMyStatus(idle);
        }
        
        public System.Threading.Tasks.Task SetMyStatusAsync(bool idle)
        {
            return base.Channel.SetMyStatusAsync(idle);
        }
        
        public void SetUserViolation(string type, string description)
        {
            base.Channel.SetUserViolation(type, description);
        }
        
        public System.Threading.Tasks.Task SetUserViolationAsync(string type, string description)
        {
            return base.Channel.SetUserViolationAsync(type, description);
        }
        
        public void EditProfile(int id_user, Nullable<int> id_department, string phone, string vk, string skype, string telegram, string viber, string whats_app, string facebook, Nullable<System.DateTime> birthdate, string town, string fl_courses, string fl_education, string fl_experience, string fl_software, string fl_speciality, string fl_works)
        {
            base.Channel.EditProfile(id_user, id_department, phone, vk, skype, telegram, viber, whats_app, facebook, birthdate, town, fl_courses, fl_education, fl_experience, fl_software, fl_speciality, fl_works);
        }
        
        public System.Threading.Tasks.Task EditProfileAsync(int id_user, Nullable<int> id_department, string phone, string vk, string skype, string telegram, string viber, string whats_app, string facebook, Nullable<System.DateTime> birthdate, string town, string fl_courses, string fl_education, string fl_experience, string fl_software, string fl_speciality, string fl_works)
        {
            return base.Channel.EditProfileAsync(id_user, id_department, phone, vk, skype, telegram, viber, whats_app, facebook, birthdate, town, fl_courses, fl_education, fl_experience, fl_software, fl_speciality, fl_works);
        }
        
        public void EditProfileV2(int id_user, Nullable<int> id_department, string phone, string vk, string skype, string telegram, string viber, string whats_app, string facebook, Nullable<System.DateTime> birthdate, string town, string fl_courses, string fl_education, string fl_experience, string fl_software, string fl_speciality, string fl_works, string discord, string job_title, string personnel_number, string name, string surname, string patronymic)
        {
            base.Channel.EditProfileV2(id_user, id_department, phone, vk, skype, telegram, viber, whats_app, facebook, birthdate, town, fl_courses, fl_education, fl_experience, fl_software, fl_speciality, fl_works, discord, job_title, personnel_number, name, surname, patronymic);
        }
        
        public System.Threading.Tasks.Task EditProfileV2Async(int id_user, Nullable<int> id_department, string phone, string vk, string skype, string telegram, string viber, string whats_app, string facebook, Nullable<System.DateTime> birthdate, string town, string fl_courses, string fl_education, string fl_experience, string fl_software, string fl_speciality, string fl_works, string discord, string job_title, string personnel_number, string name, string surname, string patronymic)
        {
            return base.Channel.EditProfileV2Async(id_user, id_department, phone, vk, skype, telegram, viber, whats_app, facebook, birthdate, town, fl_courses, fl_education, fl_experience, fl_software, fl_speciality, fl_works, discord, job_title, personnel_number, name, surname, patronymic);
        }
        
        public void EditEmail(int id_user, string new_email)
        {
            base.Channel.EditEmail(id_user, new_email);
        }
        
        public System.Threading.Tasks.Task EditEmailAsync(int id_user, string new_email)
        {
            return base.Channel.EditEmailAsync(id_user, new_email);
        }
        
        public void ConfirmationEmail(string email, int pin_code)
        {
            base.Channel.ConfirmationEmail(email, pin_code);
        }
        
        public System.Threading.Tasks.Task ConfirmationEmailAsync(string email, int pin_code)
        {
            return base.Channel.ConfirmationEmailAsync(email, pin_code);
        }
        
        public void EditPassword(int id_user, string salt_hash)
        {
            base.Channel.EditPassword(id_user, salt_hash);
        }
        
        public System.Threading.Tasks.Task EditPasswordAsync(int id_user, string salt_hash)
        {
            return base.Channel.EditPasswordAsync(id_user, salt_hash);
        }
        
        public bool LinkedDomain(int id_user)
        {
            return base.Channel.LinkedDomain(id_user);
        }
        
        public System.Threading.Tasks.Task<bool> LinkedDomainAsync(int id_user)
        {
            return base.Channel.LinkedDomainAsync(id_user);
        }
        
        public Extensions.CommonTypes.GeneralType.CommonDepartment[] GetAllDepartments()
        {
            return base.Channel.GetAllDepartments();
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.GeneralType.CommonDepartment[]> GetAllDepartmentsAsync()
        {
            return base.Channel.GetAllDepartmentsAsync();
        }
        
        public bool CanEditProfile(int id_user)
        {
            return base.Channel.CanEditProfile(id_user);
        }
        
        public System.Threading.Tasks.Task<bool> CanEditProfileAsync(int id_user)
        {
            return base.Channel.CanEditProfileAsync(id_user);
        }
        
        public bool CanLoadPrivateProfile(int id_user)
        {
            return base.Channel.CanLoadPrivateProfile(id_user);
        }
        
        public System.Threading.Tasks.Task<bool> CanLoadPrivateProfileAsync(int id_user)
        {
            return base.Channel.CanLoadPrivateProfileAsync(id_user);
        }
        
        public Extensions.CommonTypes.GeneralType.CommonAvatar GetUserAvatar(int id_user)
        {
            return base.Channel.GetUserAvatar(id_user);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.GeneralType.CommonAvatar> GetUserAvatarAsync(int id_user)
        {
            return base.Channel.GetUserAvatarAsync(id_user);
        }
        
        public Extensions.CommonTypes.GeneralType.CommonAvatar SetUserAvatar(int id_user, byte[] body)
        {
            return base.Channel.SetUserAvatar(id_user, body);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.GeneralType.CommonAvatar> SetUserAvatarAsync(int id_user, byte[] body)
        {
            return base.Channel.SetUserAvatarAsync(id_user, body);
        }
        
        public bool GetMyBonus()
        {
            return base.Channel.GetMyBonus();
        }
        
        public System.Threading.Tasks.Task<bool> GetMyBonusAsync()
        {
            return base.Channel.GetMyBonusAsync();
        }
        
        public Extensions.CommonTypes.Analytics.CommonPrivateProfileInfo[] GetPrivateProfiles()
        {
            return base.Channel.GetPrivateProfiles();
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.Analytics.CommonPrivateProfileInfo[]> GetPrivateProfilesAsync()
        {
            return base.Channel.GetPrivateProfilesAsync();
        }
        
        public System.Collections.Generic.Dictionary<int, Extensions.CommonTypes.InvalidProject[]> GetInvalidProjects()
        {
            return base.Channel.GetInvalidProjects();
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.Dictionary<int, Extensions.CommonTypes.InvalidProject[]>> GetInvalidProjectsAsync()
        {
            return base.Channel.GetInvalidProjectsAsync();
        }
        
        public Extensions.CommonTypes.InvalidProject[] GetInvalidProjectById(int id_user)
        {
            return base.Channel.GetInvalidProjectById(id_user);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.InvalidProject[]> GetInvalidProjectByIdAsync(int id_user)
        {
            return base.Channel.GetInvalidProjectByIdAsync(id_user);
        }
        
        public Extensions.CommonTypes.InvalidProject[] GetValidProjectById(int id_user)
        {
            return base.Channel.GetValidProjectById(id_user);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.InvalidProject[]> GetValidProjectByIdAsync(int id_user)
        {
            return base.Channel.GetValidProjectByIdAsync(id_user);
        }
        
        public System.Collections.Generic.Dictionary<int, Extensions.CommonTypes.ExceedingMedian[]> GetExceedingMedian()
        {
            return base.Channel.GetExceedingMedian();
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.Dictionary<int, Extensions.CommonTypes.ExceedingMedian[]>> GetExceedingMedianAsync()
        {
            return base.Channel.GetExceedingMedianAsync();
        }
        
        public System.Collections.Generic.Dictionary<int, Extensions.CommonTypes.DecreasedProductivityComplex> GetDecreasedProductivity()
        {
            return base.Channel.GetDecreasedProductivity();
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.Dictionary<int, Extensions.CommonTypes.DecreasedProductivityComplex>> GetDecreasedProductivityAsync()
        {
            return base.Channel.GetDecreasedProductivityAsync();
        }
        
        public System.Collections.Generic.Dictionary<int, Extensions.CommonTypes.RatingHistory[]> GetRatingHistories(Extensions.Enums.BackEnd.DateScope date_scope)
        {
            return base.Channel.GetRatingHistories(date_scope);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.Dictionary<int, Extensions.CommonTypes.RatingHistory[]>> GetRatingHistoriesAsync(Extensions.Enums.BackEnd.DateScope date_scope)
        {
            return base.Channel.GetRatingHistoriesAsync(date_scope);
        }
        
        public Extensions.CommonTypes.Analytics.CommonStatement[] GetNearestStatements()
        {
            return base.Channel.GetNearestStatements();
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.Analytics.CommonStatement[]> GetNearestStatementsAsync()
        {
            return base.Channel.GetNearestStatementsAsync();
        }
        
        public void SetValidPath(int id_user, string file_path)
        {
            base.Channel.SetValidPath(id_user, file_path);
        }
        
        public System.Threading.Tasks.Task SetValidPathAsync(int id_user, string file_path)
        {
            return base.Channel.SetValidPathAsync(id_user, file_path);
        }
        
        public void UnSetValidPath(int id_user, string file_path)
        {
            base.Channel.UnSetValidPath(id_user, file_path);
        }
        
        public System.Threading.Tasks.Task UnSetValidPathAsync(int id_user, string file_path)
        {
            return base.Channel.UnSetValidPathAsync(id_user, file_path);
        }
        
        public Extensions.CommonTypes.GeneralType.CommonUser[] GetOnlineUsers()
        {
            return base.Channel.GetOnlineUsers();
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.GeneralType.CommonUser[]> GetOnlineUsersAsync()
        {
            return base.Channel.GetOnlineUsersAsync();
        }
        
        public Extensions.CommonTypes.GeneralType.CommonUser GetUserById(int id_user)
        {
            return base.Channel.GetUserById(id_user);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.GeneralType.CommonUser> GetUserByIdAsync(int id_user)
        {
            return base.Channel.GetUserByIdAsync(id_user);
        }
        
        public Extensions.CommonTypes.ProjectType.CommonProject GetProjectById(int id_project)
        {
            return base.Channel.GetProjectById(id_project);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.ProjectType.CommonProject> GetProjectByIdAsync(int id_project)
        {
            return base.Channel.GetProjectByIdAsync(id_project);
        }
        
        public bool IsAcceptedLicenseAgreement()
        {
            return base.Channel.IsAcceptedLicenseAgreement();
        }
        
        public System.Threading.Tasks.Task<bool> IsAcceptedLicenseAgreementAsync()
        {
            return base.Channel.IsAcceptedLicenseAgreementAsync();
        }
        
        public void SetAcceptedLicenseAgreement()
        {
            base.Channel.SetAcceptedLicenseAgreement();
        }
        
        public System.Threading.Tasks.Task SetAcceptedLicenseAgreementAsync()
        {
            return base.Channel.SetAcceptedLicenseAgreementAsync();
        }
        
        public Extensions.CommonTypes.ProjectType.CommonProject[] GetMyProject()
        {
            return base.Channel.GetMyProject();
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.ProjectType.CommonProject[]> GetMyProjectAsync()
        {
            return base.Channel.GetMyProjectAsync();
        }
        
        public Extensions.CommonTypes.ShortProjectInfo GetShortProjectInfoById(int id_project)
        {
            return base.Channel.GetShortProjectInfoById(id_project);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.ShortProjectInfo> GetShortProjectInfoByIdAsync(int id_project)
        {
            return base.Channel.GetShortProjectInfoByIdAsync(id_project);
        }
        
        public System.ValueTuple<System.DateTime, bool>[] IsHoliday(System.DateTime[] days)
        {
            return base.Channel.IsHoliday(days);
        }
        
        public System.Threading.Tasks.Task<System.ValueTuple<System.DateTime, bool>[]> IsHolidayAsync(System.DateTime[] days)
        {
            return base.Channel.IsHolidayAsync(days);
        }
        
        public Extensions.CommonTypes.ProjectType.CommonProject[] GetAllProject(bool only_virtual)
        {
            return base.Channel.GetAllProject(only_virtual);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.ProjectType.CommonProject[]> GetAllProjectAsync(bool only_virtual)
        {
            return base.Channel.GetAllProjectAsync(only_virtual);
        }
        
        public void ClearCache()
        {
            base.Channel.ClearCache();
        }
        
        public System.Threading.Tasks.Task ClearCacheAsync()
        {
            return base.Channel.ClearCacheAsync();
        }
        
        public void ReInitCacheProfile()
        {
            base.Channel.ReInitCacheProfile();
        }
        
        public System.Threading.Tasks.Task ReInitCacheProfileAsync()
        {
            return base.Channel.ReInitCacheProfileAsync();
        }
        
        public Extensions.CommonTypes.GeneralType.CommonUser[] SearchUsers(string search_word)
        {
            return base.Channel.SearchUsers(search_word);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.GeneralType.CommonUser[]> SearchUsersAsync(string search_word)
        {
            return base.Channel.SearchUsersAsync(search_word);
        }
        
        public Extensions.CommonTypes.GeneralType.CommonSystemNotification[] GetSystemNotifications()
        {
            return base.Channel.GetSystemNotifications();
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.GeneralType.CommonSystemNotification[]> GetSystemNotificationsAsync()
        {
            return base.Channel.GetSystemNotificationsAsync();
        }
        
        public Extensions.CommonTypes.GeneralType.CommonUser[] GetUsersByIdDepartment(int id_department)
        {
            return base.Channel.GetUsersByIdDepartment(id_department);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.GeneralType.CommonUser[]> GetUsersByIdDepartmentAsync(int id_department)
        {
            return base.Channel.GetUsersByIdDepartmentAsync(id_department);
        }
        
        public Extensions.CommonTypes.ChatType.CommonProjectMessage[] GetMessagesByCount(int id_project, int count, int from_id)
        {
            return base.Channel.GetMessagesByCount(id_project, count, from_id);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.ChatType.CommonProjectMessage[]> GetMessagesByCountAsync(int id_project, int count, int from_id)
        {
            return base.Channel.GetMessagesByCountAsync(id_project, count, from_id);
        }
        
        public Extensions.CommonTypes.ChatType.CommonProjectMessage[] GetMessagesByDateTime(int id_project, System.DateTime from_date_time, System.DateTime to_date_time)
        {
            return base.Channel.GetMessagesByDateTime(id_project, from_date_time, to_date_time);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.ChatType.CommonProjectMessage[]> GetMessagesByDateTimeAsync(int id_project, System.DateTime from_date_time, System.DateTime to_date_time)
        {
            return base.Channel.GetMessagesByDateTimeAsync(id_project, from_date_time, to_date_time);
        }
        
        public Extensions.CommonTypes.ChatType.CommonProjectMessage[] GetUnreadProjectMessages(int id_project, int max_amount)
        {
            return base.Channel.GetUnreadProjectMessages(id_project, max_amount);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.ChatType.CommonProjectMessage[]> GetUnreadProjectMessagesAsync(int id_project, int max_amount)
        {
            return base.Channel.GetUnreadProjectMessagesAsync(id_project, max_amount);
        }
        
        public void DeleteMessage(int id_project, int id_message)
        {
            base.Channel.DeleteMessage(id_project, id_message);
        }
        
        public System.Threading.Tasks.Task DeleteMessageAsync(int id_project, int id_message)
        {
            return base.Channel.DeleteMessageAsync(id_project, id_message);
        }
        
        public void EditMessage(int id_project, int id_message, string message)
        {
            base.Channel.EditMessage(id_project, id_message, message);
        }
        
        public System.Threading.Tasks.Task EditMessageAsync(int id_project, int id_message, string message)
        {
            return base.Channel.EditMessageAsync(id_project, id_message, message);
        }
        
        public void SendMessage(int id_project, string message, Extensions.AbstractClasses.BaseChatMessage.EOptionalType optional_type, Extensions.CommonTypes.ChatType.CommonChatContent[] common_chat_contents)
        {
            base.Channel.SendMessage(id_project, message, optional_type, common_chat_contents);
        }
        
        public System.Threading.Tasks.Task SendMessageAsync(int id_project, string message, Extensions.AbstractClasses.BaseChatMessage.EOptionalType optional_type, Extensions.CommonTypes.ChatType.CommonChatContent[] common_chat_contents)
        {
            return base.Channel.SendMessageAsync(id_project, message, optional_type, common_chat_contents);
        }
        
        public Extensions.CommonTypes.GeneralType.CommonUser[] GetUsers(int id_project)
        {
            return base.Channel.GetUsers(id_project);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.GeneralType.CommonUser[]> GetUsersAsync(int id_project)
        {
            return base.Channel.GetUsersAsync(id_project);
        }
        
        public Extensions.Enums.BackEnd.CanEditMsgResult CanEditProjectMessage(int id_message)
        {
            return base.Channel.CanEditProjectMessage(id_message);
        }
        
        public System.Threading.Tasks.Task<Extensions.Enums.BackEnd.CanEditMsgResult> CanEditProjectMessageAsync(int id_message)
        {
            return base.Channel.CanEditProjectMessageAsync(id_message);
        }
        
        public void SetReadProjectMessage(int id_project)
        {
            base.Channel.SetReadProjectMessage(id_project);
        }
        
        public System.Threading.Tasks.Task SetReadProjectMessageAsync(int id_project)
        {
            return base.Channel.SetReadProjectMessageAsync(id_project);
        }
        
        public int[] GetProjectWithUnreadMessages()
        {
            return base.Channel.GetProjectWithUnreadMessages();
        }
        
        public System.Threading.Tasks.Task<int[]> GetProjectWithUnreadMessagesAsync()
        {
            return base.Channel.GetProjectWithUnreadMessagesAsync();
        }
        
        public Extensions.CommonTypes.ChatType.CommonSearchProjectMessageResult SearchProjectMessage(string search_word, int id_project, ushort number_per_page, ushort page_number, ushort number_of_additional_messages)
        {
            return base.Channel.SearchProjectMessage(search_word, id_project, number_per_page, page_number, number_of_additional_messages);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.ChatType.CommonSearchProjectMessageResult> SearchProjectMessageAsync(string search_word, int id_project, ushort number_per_page, ushort page_number, ushort number_of_additional_messages)
        {
            return base.Channel.SearchProjectMessageAsync(search_word, id_project, number_per_page, page_number, number_of_additional_messages);
        }
        
        public Extensions.CommonTypes.ChatType.CommonPrivateMessage[] GetPrivateMessagesByCount(int from_user, int to_user, int count, int from_id)
        {
            return base.Channel.GetPrivateMessagesByCount(from_user, to_user, count, from_id);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.ChatType.CommonPrivateMessage[]> GetPrivateMessagesByCountAsync(int from_user, int to_user, int count, int from_id)
        {
            return base.Channel.GetPrivateMessagesByCountAsync(from_user, to_user, count, from_id);
        }
        
        public Extensions.CommonTypes.ChatType.CommonPrivateMessage[] GetPrivateMessagesByDateTime(int from_user, int to_user, System.DateTime from_date_time, System.DateTime to_date_time)
        {
            return base.Channel.GetPrivateMessagesByDateTime(from_user, to_user, from_date_time, to_date_time);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.ChatType.CommonPrivateMessage[]> GetPrivateMessagesByDateTimeAsync(int from_user, int to_user, System.DateTime from_date_time, System.DateTime to_date_time)
        {
            return base.Channel.GetPrivateMessagesByDateTimeAsync(from_user, to_user, from_date_time, to_date_time);
        }
        
        public void DeletePrivateMessage(int id_message)
        {
            base.Channel.DeletePrivateMessage(id_message);
        }
        
        public System.Threading.Tasks.Task DeletePrivateMessageAsync(int id_message)
        {
            return base.Channel.DeletePrivateMessageAsync(id_message);
        }
        
        public void EditPrivateMessage(int id_message, string new_message)
        {
            base.Channel.EditPrivateMessage(id_message, new_message);
        }
        
        public System.Threading.Tasks.Task EditPrivateMessageAsync(int id_message, string new_message)
        {
            return base.Channel.EditPrivateMessageAsync(id_message, new_message);
        }
        
        public void SendPrivateMessage(int to_user, string message, Extensions.AbstractClasses.BaseChatMessage.EOptionalType optional_type, Extensions.CommonTypes.ChatType.CommonChatContent[] common_chat_contents)
        {
            base.Channel.SendPrivateMessage(to_user, message, optional_type, common_chat_contents);
        }
        
        public System.Threading.Tasks.Task SendPrivateMessageAsync(int to_user, string message, Extensions.AbstractClasses.BaseChatMessage.EOptionalType optional_type, Extensions.CommonTypes.ChatType.CommonChatContent[] common_chat_contents)
        {
            return base.Channel.SendPrivateMessageAsync(to_user, message, optional_type, common_chat_contents);
        }
        
        public void SetReadPrivateMessage(int to_user)
        {
            base.Channel.SetReadPrivateMessage(to_user);
        }
        
        public System.Threading.Tasks.Task SetReadPrivateMessageAsync(int to_user)
        {
            return base.Channel.SetReadPrivateMessageAsync(to_user);
        }
        
        public Extensions.Enums.BackEnd.CanEditMsgResult CanEditPrivateMessage(int id_message)
        {
            return base.Channel.CanEditPrivateMessage(id_message);
        }
        
        public System.Threading.Tasks.Task<Extensions.Enums.BackEnd.CanEditMsgResult> CanEditPrivateMessageAsync(int id_message)
        {
            return base.Channel.CanEditPrivateMessageAsync(id_message);
        }
        
        public Extensions.CommonTypes.ChatType.CommonPrivateMessage[] GetUnreadPrivateMessages(int from_user, int to_user, int max_amount)
        {
            return base.Channel.GetUnreadPrivateMessages(from_user, to_user, max_amount);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.ChatType.CommonPrivateMessage[]> GetUnreadPrivateMessagesAsync(int from_user, int to_user, int max_amount)
        {
            return base.Channel.GetUnreadPrivateMessagesAsync(from_user, to_user, max_amount);
        }
        
        public int[] GetPrivatesWithUnreadMessages()
        {
            return base.Channel.GetPrivatesWithUnreadMessages();
        }
        
        public System.Threading.Tasks.Task<int[]> GetPrivatesWithUnreadMessagesAsync()
        {
            return base.Channel.GetPrivatesWithUnreadMessagesAsync();
        }
        
        public Extensions.CommonTypes.ChatType.CommonSearchPrivateMessageResult SearchPrivateMessage(string search_word, int from_id, int to_id, ushort number_per_page, ushort page_number, ushort number_of_additional_messages)
        {
            return base.Channel.SearchPrivateMessage(search_word, from_id, to_id, number_per_page, page_number, number_of_additional_messages);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.ChatType.CommonSearchPrivateMessageResult> SearchPrivateMessageAsync(string search_word, int from_id, int to_id, ushort number_per_page, ushort page_number, ushort number_of_additional_messages)
        {
            return base.Channel.SearchPrivateMessageAsync(search_word, from_id, to_id, number_per_page, page_number, number_of_additional_messages);
        }
        
        public Extensions.CommonTypes.ChatType.CommonChatContentPreview GetContentPreviewById(int id_file)
        {
            return base.Channel.GetContentPreviewById(id_file);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.ChatType.CommonChatContentPreview> GetContentPreviewByIdAsync(int id_file)
        {
            return base.Channel.GetContentPreviewByIdAsync(id_file);
        }
        
        public Extensions.CommonTypes.ProjectType.CommonProject CreateProjectV2(string short_name, string name, string info, bool is_virtual, string ch_pass, bool ch_show_offline, bool is_default, string code, int man_hours)
        {
            return base.Channel.CreateProjectV2(short_name, name, info, is_virtual, ch_pass, ch_show_offline, is_default, code, man_hours);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.ProjectType.CommonProject> CreateProjectV2Async(string short_name, string name, string info, bool is_virtual, string ch_pass, bool ch_show_offline, bool is_default, string code, int man_hours)
        {
            return base.Channel.CreateProjectV2Async(short_name, name, info, is_virtual, ch_pass, ch_show_offline, is_default, code, man_hours);
        }
        
        public Extensions.CommonTypes.ProjectType.CommonProject CreateProjectV3(string short_name, string name, string info, bool is_virtual, string ch_pass, bool ch_show_offline, bool is_default, string code, int man_hours, string order, string suborder)
        {
            return base.Channel.CreateProjectV3(short_name, name, info, is_virtual, ch_pass, ch_show_offline, is_default, code, man_hours, order, suborder);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.ProjectType.CommonProject> CreateProjectV3Async(string short_name, string name, string info, bool is_virtual, string ch_pass, bool ch_show_offline, bool is_default, string code, int man_hours, string order, string suborder)
        {
            return base.Channel.CreateProjectV3Async(short_name, name, info, is_virtual, ch_pass, ch_show_offline, is_default, code, man_hours, order, suborder);
        }
        
        public Extensions.CommonTypes.ProjectType.CommonProject EditProjectV2(int id_project, string short_name, string name, string info, string ch_pass, bool ch_show_offline, bool is_default, string code, int id_user_gip, int man_hours)
        {
            return base.Channel.EditProjectV2(id_project, short_name, name, info, ch_pass, ch_show_offline, is_default, code, id_user_gip, man_hours);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.ProjectType.CommonProject> EditProjectV2Async(int id_project, string short_name, string name, string info, string ch_pass, bool ch_show_offline, bool is_default, string code, int id_user_gip, int man_hours)
        {
            return base.Channel.EditProjectV2Async(id_project, short_name, name, info, ch_pass, ch_show_offline, is_default, code, id_user_gip, man_hours);
        }
        
        public Extensions.CommonTypes.ProjectType.CommonProject EditProjectV3(int id_project, string short_name, string name, string info, string ch_pass, bool ch_show_offline, bool is_default, string code, int id_user_gip, int man_hours, string order, string suborder)
        {
            return base.Channel.EditProjectV3(id_project, short_name, name, info, ch_pass, ch_show_offline, is_default, code, id_user_gip, man_hours, order, suborder);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.ProjectType.CommonProject> EditProjectV3Async(int id_project, string short_name, string name, string info, string ch_pass, bool ch_show_offline, bool is_default, string code, int id_user_gip, int man_hours, string order, string suborder)
        {
            return base.Channel.EditProjectV3Async(id_project, short_name, name, info, ch_pass, ch_show_offline, is_default, code, id_user_gip, man_hours, order, suborder);
        }
        
        public Extensions.CommonTypes.GeneralType.CommonUser[] GetUserFromCreatorGroup(int id_project)
        {
            return base.Channel.GetUserFromCreatorGroup(id_project);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.GeneralType.CommonUser[]> GetUserFromCreatorGroupAsync(int id_project)
        {
            return base.Channel.GetUserFromCreatorGroupAsync(id_project);
        }
        
        public Extensions.CommonTypes.ProjectType.CommonProjectStage[] GetStages(int id_project, bool include_dir_info)
        {
            return base.Channel.GetStages(id_project, include_dir_info);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.ProjectType.CommonProjectStage[]> GetStagesAsync(int id_project, bool include_dir_info)
        {
            return base.Channel.GetStagesAsync(id_project, include_dir_info);
        }
        
        public void SetStages(int id_project, Extensions.CommonTypes.ProjectType.CommonProjectStage[] common_project_stages)
        {
            base.Channel.SetStages(id_project, common_project_stages);
        }
        
        public System.Threading.Tasks.Task SetStagesAsync(int id_project, Extensions.CommonTypes.ProjectType.CommonProjectStage[] common_project_stages)
        {
            return base.Channel.SetStagesAsync(id_project, common_project_stages);
        }
        
        public Extensions.CommonTypes.ProjectType.CommonProjectHistory[] GetHistory(int id_project, Nullable<int> count)
        {
            return base.Channel.GetHistory(id_project, count);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.ProjectType.CommonProjectHistory[]> GetHistoryAsync(int id_project, Nullable<int> count)
        {
            return base.Channel.GetHistoryAsync(id_project, count);
        }
        
        public Extensions.CommonTypes.GeneralType.CommonUser[] GetProjectUsers(int id_project)
        {
            return base.Channel.GetProjectUsers(id_project);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.GeneralType.CommonUser[]> GetProjectUsersAsync(int id_project)
        {
            return base.Channel.GetProjectUsersAsync(id_project);
        }
        
        public Extensions.CommonTypes.GeneralType.CommonUser[] GetMyUsers(int id_contractor)
        {
            return base.Channel.GetMyUsers(id_contractor);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.GeneralType.CommonUser[]> GetMyUsersAsync(int id_contractor)
        {
            return base.Channel.GetMyUsersAsync(id_contractor);
        }
        
        public void SetUsersToProject(int[] ids_user, int id_project, int id_contractor)
        {
            base.Channel.SetUsersToProject(ids_user, id_project, id_contractor);
        }
        
        public System.Threading.Tasks.Task SetUsersToProjectAsync(int[] ids_user, int id_project, int id_contractor)
        {
            return base.Channel.SetUsersToProjectAsync(ids_user, id_project, id_contractor);
        }
        
        public byte[] GetPendingChanges(int id_project)
        {
            return base.Channel.GetPendingChanges(id_project);
        }
        
        public System.Threading.Tasks.Task<byte[]> GetPendingChangesAsync(int id_project)
        {
            return base.Channel.GetPendingChangesAsync(id_project);
        }
        
        public void SetReadHistory(int id_project)
        {
            base.Channel.SetReadHistory(id_project);
        }
        
        public System.Threading.Tasks.Task SetReadHistoryAsync(int id_project)
        {
            return base.Channel.SetReadHistoryAsync(id_project);
        }
        
        public bool CanCreateDefProject()
        {
            return base.Channel.CanCreateDefProject();
        }
        
        public System.Threading.Tasks.Task<bool> CanCreateDefProjectAsync()
        {
            return base.Channel.CanCreateDefProjectAsync();
        }
        
        public bool CanCreateProject()
        {
            return base.Channel.CanCreateProject();
        }
        
        public System.Threading.Tasks.Task<bool> CanCreateProjectAsync()
        {
            return base.Channel.CanCreateProjectAsync();
        }
        
        public System.Collections.Generic.Dictionary<Extensions.Enums.BackEnd.ProjectField, bool> CanEditProject(int id_project)
        {
            return base.Channel.CanEditProject(id_project);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.Dictionary<Extensions.Enums.BackEnd.ProjectField, bool>> CanEditProjectAsync(int id_project)
        {
            return base.Channel.CanEditProjectAsync(id_project);
        }
        
        public System.Collections.Generic.Dictionary<Extensions.Enums.BackEnd.ProjectField, bool> CanEditProjectV2(int id_project)
        {
            return base.Channel.CanEditProjectV2(id_project);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.Dictionary<Extensions.Enums.BackEnd.ProjectField, bool>> CanEditProjectV2Async(int id_project)
        {
            return base.Channel.CanEditProjectV2Async(id_project);
        }
        
        public bool CanCompleteCreation(int id_project)
        {
            return base.Channel.CanCompleteCreation(id_project);
        }
        
        public System.Threading.Tasks.Task<bool> CanCompleteCreationAsync(int id_project)
        {
            return base.Channel.CanCompleteCreationAsync(id_project);
        }
        
        public bool CanCloseProject(int id_project)
        {
            return base.Channel.CanCloseProject(id_project);
        }
        
        public System.Threading.Tasks.Task<bool> CanCloseProjectAsync(int id_project)
        {
            return base.Channel.CanCloseProjectAsync(id_project);
        }
        
        public bool CanConfirmCreate(int id_project)
        {
            return base.Channel.CanConfirmCreate(id_project);
        }
        
        public System.Threading.Tasks.Task<bool> CanConfirmCreateAsync(int id_project)
        {
            return base.Channel.CanConfirmCreateAsync(id_project);
        }
        
        public bool CanOpenProject(int id_project)
        {
            return base.Channel.CanOpenProject(id_project);
        }
        
        public System.Threading.Tasks.Task<bool> CanOpenProjectAsync(int id_project)
        {
            return base.Channel.CanOpenProjectAsync(id_project);
        }
        
        public bool CanConfirmOpen(int id_project)
        {
            return base.Channel.CanConfirmOpen(id_project);
        }
        
        public System.Threading.Tasks.Task<bool> CanConfirmOpenAsync(int id_project)
        {
            return base.Channel.CanConfirmOpenAsync(id_project);
        }
        
        public bool CanEditMember(int id_project)
        {
            return base.Channel.CanEditMember(id_project);
        }
        
        public System.Threading.Tasks.Task<bool> CanEditMemberAsync(int id_project)
        {
            return base.Channel.CanEditMemberAsync(id_project);
        }
        
        public bool CanConfirmEditMember(int id_project)
        {
            return base.Channel.CanConfirmEditMember(id_project);
        }
        
        public System.Threading.Tasks.Task<bool> CanConfirmEditMemberAsync(int id_project)
        {
            return base.Channel.CanConfirmEditMemberAsync(id_project);
        }
        
        public bool CanEditStages(int id_project)
        {
            return base.Channel.CanEditStages(id_project);
        }
        
        public System.Threading.Tasks.Task<bool> CanEditStagesAsync(int id_project)
        {
            return base.Channel.CanEditStagesAsync(id_project);
        }
        
        public bool CanConfirmEditStages(int id_project)
        {
            return base.Channel.CanConfirmEditStages(id_project);
        }
        
        public System.Threading.Tasks.Task<bool> CanConfirmEditStagesAsync(int id_project)
        {
            return base.Channel.CanConfirmEditStagesAsync(id_project);
        }
        
        public bool CanDeleteProject(int id_project)
        {
            return base.Channel.CanDeleteProject(id_project);
        }
        
        public System.Threading.Tasks.Task<bool> CanDeleteProjectAsync(int id_project)
        {
            return base.Channel.CanDeleteProjectAsync(id_project);
        }
        
        public bool CanShowProjectEditPage(int id_project)
        {
            return base.Channel.CanShowProjectEditPage(id_project);
        }
        
        public System.Threading.Tasks.Task<bool> CanShowProjectEditPageAsync(int id_project)
        {
            return base.Channel.CanShowProjectEditPageAsync(id_project);
        }
        
        public bool CanShowEmployersElements(int id_project)
        {
            return base.Channel.CanShowEmployersElements(id_project);
        }
        
        public System.Threading.Tasks.Task<bool> CanShowEmployersElementsAsync(int id_project)
        {
            return base.Channel.CanShowEmployersElementsAsync(id_project);
        }
        
        public void ManageCompleteCreation(int id_project)
        {
            base.Channel.ManageCompleteCreation(id_project);
        }
        
        public System.Threading.Tasks.Task ManageCompleteCreationAsync(int id_project)
        {
            return base.Channel.ManageCompleteCreationAsync(id_project);
        }
        
        public void ManageConfirmCreate(bool confirm, bool control_member, int id_project)
        {
            base.Channel.ManageConfirmCreate(confirm, control_member, id_project);
        }
        
        public System.Threading.Tasks.Task ManageConfirmCreateAsync(bool confirm, bool control_member, int id_project)
        {
            return base.Channel.ManageConfirmCreateAsync(confirm, control_member, id_project);
        }
        
        public void ManageCloseProject(int id_project)
        {
            base.Channel.ManageCloseProject(id_project);
        }
        
        public System.Threading.Tasks.Task ManageCloseProjectAsync(int id_project)
        {
            return base.Channel.ManageCloseProjectAsync(id_project);
        }
        
        public void ManageArchiveProject(int id_project)
        {
            base.Channel.ManageArchiveProject(id_project);
        }
        
        public System.Threading.Tasks.Task ManageArchiveProjectAsync(int id_project)
        {
            return base.Channel.ManageArchiveProjectAsync(id_project);
        }
        
        public void ManageUnArchiveProject(int id_project)
        {
            base.Channel.ManageUnArchiveProject(id_project);
        }
        
        public System.Threading.Tasks.Task ManageUnArchiveProjectAsync(int id_project)
        {
            return base.Channel.ManageUnArchiveProjectAsync(id_project);
        }
        
        public void ManageOpenProject(int id_project)
        {
            base.Channel.ManageOpenProject(id_project);
        }
        
        public System.Threading.Tasks.Task ManageOpenProjectAsync(int id_project)
        {
            return base.Channel.ManageOpenProjectAsync(id_project);
        }
        
        public void ManageConfirmOpen(bool confirm, int id_project)
        {
            base.Channel.ManageConfirmOpen(confirm, id_project);
        }
        
        public System.Threading.Tasks.Task ManageConfirmOpenAsync(bool confirm, int id_project)
        {
            return base.Channel.ManageConfirmOpenAsync(confirm, id_project);
        }
        
        public void ManageEditMember(int id_project, int[] ids_user, int id_contractor)
        {
            base.Channel.ManageEditMember(id_project, ids_user, id_contractor);
        }
        
        public System.Threading.Tasks.Task ManageEditMemberAsync(int id_project, int[] ids_user, int id_contractor)
        {
            return base.Channel.ManageEditMemberAsync(id_project, ids_user, id_contractor);
        }
        
        public void ManageConfirmEditMember(bool confirm, int id_project)
        {
            base.Channel.ManageConfirmEditMember(confirm, id_project);
        }
        
        public System.Threading.Tasks.Task ManageConfirmEditMemberAsync(bool confirm, int id_project)
        {
            return base.Channel.ManageConfirmEditMemberAsync(confirm, id_project);
        }
        
        public void ManageEditStages(int id_project, Extensions.CommonTypes.ProjectType.CommonProjectStage[] common_project_stages)
        {
            base.Channel.ManageEditStages(id_project, common_project_stages);
        }
        
        public System.Threading.Tasks.Task ManageEditStagesAsync(int id_project, Extensions.CommonTypes.ProjectType.CommonProjectStage[] common_project_stages)
        {
            return base.Channel.ManageEditStagesAsync(id_project, common_project_stages);
        }
        
        public void ManageConfirmEditStages(bool confirm, int id_project)
        {
            base.Channel.ManageConfirmEditStages(confirm, id_project);
        }
        
        public System.Threading.Tasks.Task ManageConfirmEditStagesAsync(bool confirm, int id_project)
        {
            return base.Channel.ManageConfirmEditStagesAsync(confirm, id_project);
        }
        
        public void ManageDeleteProject(int id_project)
        {
            base.Channel.ManageDeleteProject(id_project);
        }
        
        public System.Threading.Tasks.Task ManageDeleteProjectAsync(int id_project)
        {
            return base.Channel.ManageDeleteProjectAsync(id_project);
        }
        
        public Extensions.CommonTypes.ProjectMilestone.CommonAvailableProjectMilestone[] GetAvailableProjectMilestone()
        {
            return base.Channel.GetAvailableProjectMilestone();
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.ProjectMilestone.CommonAvailableProjectMilestone[]> GetAvailableProjectMilestoneAsync()
        {
            return base.Channel.GetAvailableProjectMilestoneAsync();
        }
        
        public Extensions.CommonTypes.ProjectMilestone.CommonAvailableProjectMilestoneAction[] GetAvailableMilestoneAction(int id_available_milestone)
        {
            return base.Channel.GetAvailableMilestoneAction(id_available_milestone);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.ProjectMilestone.CommonAvailableProjectMilestoneAction[]> GetAvailableMilestoneActionAsync(int id_available_milestone)
        {
            return base.Channel.GetAvailableMilestoneActionAsync(id_available_milestone);
        }
        
        public Extensions.CommonTypes.ProjectMilestone.CommonProjectMilestone CreateProjectMilestone(int id_project, Extensions.CommonTypes.ProjectMilestone.CommonAvailableProjectMilestone available_milestone)
        {
            return base.Channel.CreateProjectMilestone(id_project, available_milestone);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.ProjectMilestone.CommonProjectMilestone> CreateProjectMilestoneAsync(int id_project, Extensions.CommonTypes.ProjectMilestone.CommonAvailableProjectMilestone available_milestone)
        {
            return base.Channel.CreateProjectMilestoneAsync(id_project, available_milestone);
        }
        
        public Extensions.CommonTypes.ProjectMilestone.CommonProjectMilestoneAction CreateProjectMilestoneAction(int id_project, Extensions.CommonTypes.ProjectMilestone.CommonProjectMilestone common_project_milestone, Extensions.CommonTypes.ProjectMilestone.CommonAvailableProjectMilestoneAction available_project_milestone_action)
        {
            return base.Channel.CreateProjectMilestoneAction(id_project, common_project_milestone, available_project_milestone_action);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.ProjectMilestone.CommonProjectMilestoneAction> CreateProjectMilestoneActionAsync(int id_project, Extensions.CommonTypes.ProjectMilestone.CommonProjectMilestone common_project_milestone, Extensions.CommonTypes.ProjectMilestone.CommonAvailableProjectMilestoneAction available_project_milestone_action)
        {
            return base.Channel.CreateProjectMilestoneActionAsync(id_project, common_project_milestone, available_project_milestone_action);
        }
        
        public Extensions.CommonTypes.ProjectMilestone.CommonProjectMilestoneAction EditTextProjectMilestoneAction(Extensions.CommonTypes.ProjectMilestone.CommonProjectMilestoneAction project_milestone_action, string new_text)
        {
            return base.Channel.EditTextProjectMilestoneAction(project_milestone_action, new_text);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.ProjectMilestone.CommonProjectMilestoneAction> EditTextProjectMilestoneActionAsync(Extensions.CommonTypes.ProjectMilestone.CommonProjectMilestoneAction project_milestone_action, string new_text)
        {
            return base.Channel.EditTextProjectMilestoneActionAsync(project_milestone_action, new_text);
        }
        
        public void DeleteProjectMilestone(Extensions.CommonTypes.ProjectMilestone.CommonProjectMilestone common_project_milestone)
        {
            base.Channel.DeleteProjectMilestone(common_project_milestone);
        }
        
        public System.Threading.Tasks.Task DeleteProjectMilestoneAsync(Extensions.CommonTypes.ProjectMilestone.CommonProjectMilestone common_project_milestone)
        {
            return base.Channel.DeleteProjectMilestoneAsync(common_project_milestone);
        }
        
        public void DeleteProjectMilestoneAction(Extensions.CommonTypes.ProjectMilestone.CommonProjectMilestoneAction common_project_milestone_action)
        {
            base.Channel.DeleteProjectMilestoneAction(common_project_milestone_action);
        }
        
        public System.Threading.Tasks.Task DeleteProjectMilestoneActionAsync(Extensions.CommonTypes.ProjectMilestone.CommonProjectMilestoneAction common_project_milestone_action)
        {
            return base.Channel.DeleteProjectMilestoneActionAsync(common_project_milestone_action);
        }
        
        public Extensions.CommonTypes.ProjectMilestone.CommonProjectMilestone[] GetProjectMilestonesByProjectId(int id_project)
        {
            return base.Channel.GetProjectMilestonesByProjectId(id_project);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.ProjectMilestone.CommonProjectMilestone[]> GetProjectMilestonesByProjectIdAsync(int id_project)
        {
            return base.Channel.GetProjectMilestonesByProjectIdAsync(id_project);
        }
        
        public Extensions.CommonTypes.ProjectMilestone.CommonProjectMilestoneAction[] GetProjectMilestoneActions(Extensions.CommonTypes.ProjectMilestone.CommonProjectMilestone common_project_milestone)
        {
            return base.Channel.GetProjectMilestoneActions(common_project_milestone);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.ProjectMilestone.CommonProjectMilestoneAction[]> GetProjectMilestoneActionsAsync(Extensions.CommonTypes.ProjectMilestone.CommonProjectMilestone common_project_milestone)
        {
            return base.Channel.GetProjectMilestoneActionsAsync(common_project_milestone);
        }
        
        public Extensions.CommonTypes.ProjectMilestone.CommonProjectMilestoneAction GetProjectMilestoneActionById(Extensions.CommonTypes.ProjectMilestone.CommonProjectMilestoneAction common_project_milestone_action)
        {
            return base.Channel.GetProjectMilestoneActionById(common_project_milestone_action);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.ProjectMilestone.CommonProjectMilestoneAction> GetProjectMilestoneActionByIdAsync(Extensions.CommonTypes.ProjectMilestone.CommonProjectMilestoneAction common_project_milestone_action)
        {
            return base.Channel.GetProjectMilestoneActionByIdAsync(common_project_milestone_action);
        }
        
        public bool CanEditProjectMilestoneTable(int id_project)
        {
            return base.Channel.CanEditProjectMilestoneTable(id_project);
        }
        
        public System.Threading.Tasks.Task<bool> CanEditProjectMilestoneTableAsync(int id_project)
        {
            return base.Channel.CanEditProjectMilestoneTableAsync(id_project);
        }
        
        public Extensions.CommonTypes.ProjectMilestone.CommonProjectMilestoneAction UploadProof(Extensions.AbstractClasses.BaseProjectMilestoneAction.EResultType client_result_type, Extensions.CommonTypes.ProjectMilestone.CommonProjectMilestoneAction project_milestone_action, int id_proof)
        {
            return base.Channel.UploadProof(client_result_type, project_milestone_action, id_proof);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.ProjectMilestone.CommonProjectMilestoneAction> UploadProofAsync(Extensions.AbstractClasses.BaseProjectMilestoneAction.EResultType client_result_type, Extensions.CommonTypes.ProjectMilestone.CommonProjectMilestoneAction project_milestone_action, int id_proof)
        {
            return base.Channel.UploadProofAsync(client_result_type, project_milestone_action, id_proof);
        }
        
        public Extensions.CommonTypes.ProjectMilestone.CommonProjectMilestoneAction DeleteProof(Extensions.CommonTypes.ProjectMilestone.CommonProjectMilestoneAction common_project_milestone_action)
        {
            return base.Channel.DeleteProof(common_project_milestone_action);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.ProjectMilestone.CommonProjectMilestoneAction> DeleteProofAsync(Extensions.CommonTypes.ProjectMilestone.CommonProjectMilestoneAction common_project_milestone_action)
        {
            return base.Channel.DeleteProofAsync(common_project_milestone_action);
        }
        
        public Extensions.CommonTypes.FileType.CommonFileSystemEntryFileManager GetFileSystemEntry(string path_s)
        {
            return base.Channel.GetFileSystemEntry(path_s);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.FileType.CommonFileSystemEntryFileManager> GetFileSystemEntryAsync(string path_s)
        {
            return base.Channel.GetFileSystemEntryAsync(path_s);
        }
        
        public Extensions.CommonTypes.FileType.CommonFileSystemEntryFileManager GetFileSystemEntryById(int id_file)
        {
            return base.Channel.GetFileSystemEntryById(id_file);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.FileType.CommonFileSystemEntryFileManager> GetFileSystemEntryByIdAsync(int id_file)
        {
            return base.Channel.GetFileSystemEntryByIdAsync(id_file);
        }
        
        public void Delete(string file_path)
        {
            base.Channel.Delete(file_path);
        }
        
        public System.Threading.Tasks.Task DeleteAsync(string file_path)
        {
            return base.Channel.DeleteAsync(file_path);
        }
        
        public void Copy(string old_path, string new_path, bool replace)
        {
            base.Channel.Copy(old_path, new_path, replace);
        }
        
        public System.Threading.Tasks.Task CopyAsync(string old_path, string new_path, bool replace)
        {
            return base.Channel.CopyAsync(old_path, new_path, replace);
        }
        
        public void Move(string old_path, string new_path, bool replace)
        {
            base.Channel.Move(old_path, new_path, replace);
        }
        
        public System.Threading.Tasks.Task MoveAsync(string old_path, string new_path, bool replace)
        {
            return base.Channel.MoveAsync(old_path, new_path, replace);
        }
        
        public void Rename(string old_path, string new_name)
        {
            base.Channel.Rename(old_path, new_name);
        }
        
        public System.Threading.Tasks.Task RenameAsync(string old_path, string new_name)
        {
            return base.Channel.RenameAsync(old_path, new_name);
        }
        
        public Extensions.CommonTypes.FileType.CommonFileEditInfo[] GetFileEditInfo(int id_file)
        {
            return base.Channel.GetFileEditInfo(id_file);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.FileType.CommonFileEditInfo[]> GetFileEditInfoAsync(int id_file)
        {
            return base.Channel.GetFileEditInfoAsync(id_file);
        }

        // Operations the main-server logics call that the generated reference lacked (named after those logics).
        
        public bool CanEditKit(int id_project)
        {
            return base.Channel.CanEditKit(id_project);
        }
        
        public System.Threading.Tasks.Task<bool> CanEditKitAsync(int id_project)
        {
            return base.Channel.CanEditKitAsync(id_project);
        }

        public Extensions.CommonTypes.RKitsAndNote[] GetUploadDocHistory(int id_kit)
        {
            return base.Channel.GetUploadDocHistory(id_kit);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.RKitsAndNote[]> GetUploadDocHistoryAsync(int id_kit)
        {
            return base.Channel.GetUploadDocHistoryAsync(id_kit);
        }

        public Extensions.CommonTypes.UserContribution[] GetUsersContributionByIdKit(int id_kit)
        {
            return base.Channel.GetUsersContributionByIdKit(id_kit);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.UserContribution[]> GetUsersContributionByIdKitAsync(int id_kit)
        {
            return base.Channel.GetUsersContributionByIdKitAsync(id_kit);
        }

        public Extensions.CommonTypes.BrandKit[] GetAllBrandKits()
        {
            return base.Channel.GetAllBrandKits();
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.BrandKit[]> GetAllBrandKitsAsync()
        {
            return base.Channel.GetAllBrandKitsAsync();
        }

        public Extensions.CommonTypes.Analytics.CommonLeagueInfo GetCommonLeagueInfo(int id_user)
        {
            return base.Channel.GetCommonLeagueInfo(id_user);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.Analytics.CommonLeagueInfo> GetCommonLeagueInfoAsync(int id_user)
        {
            return base.Channel.GetCommonLeagueInfoAsync(id_user);
        }

        public Extensions.CommonTypes.Analytics.CommonLeagueInfo[] GetCommonLeagueInfos()
        {
            return base.Channel.GetCommonLeagueInfos();
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.Analytics.CommonLeagueInfo[]> GetCommonLeagueInfosAsync()
        {
            return base.Channel.GetCommonLeagueInfosAsync();
        }

        public Extensions.CommonTypes.Analytics.CommonPrivateProfileInfo.RSumScoreAllUsers GetSumScoreAllUsers()
        {
            return base.Channel.GetSumScoreAllUsers();
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.Analytics.CommonPrivateProfileInfo.RSumScoreAllUsers> GetSumScoreAllUsersAsync()
        {
            return base.Channel.GetSumScoreAllUsersAsync();
        }

        public System.Collections.Generic.Dictionary<int, Extensions.CommonTypes.ProductivityOverTime> GetProductivityOverTime()
        {
            return base.Channel.GetProductivityOverTime();
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.Dictionary<int, Extensions.CommonTypes.ProductivityOverTime>> GetProductivityOverTimeAsync()
        {
            return base.Channel.GetProductivityOverTimeAsync();
        }

        public void SetFileCacheSize(int id_user, int size_cache)
        {
            base.Channel.SetFileCacheSize(id_user, size_cache);
        }
        
        public System.Threading.Tasks.Task SetFileCacheSizeAsync(int id_user, int size_cache)
        {
            return base.Channel.SetFileCacheSizeAsync(id_user, size_cache);
        }

        public void ClearFileCache(int id_user)
        {
            base.Channel.ClearFileCache(id_user);
        }
        
        public System.Threading.Tasks.Task ClearFileCacheAsync(int id_user)
        {
            return base.Channel.ClearFileCacheAsync(id_user);
        }

        public System.Nullable<int> GetFileCacheSize(int id_user)
        {
            return base.Channel.GetFileCacheSize(id_user);
        }
        
        public System.Threading.Tasks.Task<System.Nullable<int>> GetFileCacheSizeAsync(int id_user)
        {
            return base.Channel.GetFileCacheSizeAsync(id_user);
        }

        public System.Nullable<int> GetRecommendedCacheSize(int id_user)
        {
            return base.Channel.GetRecommendedCacheSize(id_user);
        }
        
        public System.Threading.Tasks.Task<System.Nullable<int>> GetRecommendedCacheSizeAsync(int id_user)
        {
            return base.Channel.GetRecommendedCacheSizeAsync(id_user);
        }
    }
}
