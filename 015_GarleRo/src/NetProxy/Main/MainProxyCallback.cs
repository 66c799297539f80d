/*
 * Receives the main server's duplex callbacks and turns each one into a call on an assignable
 * delegate. Client code can then react to message, project, kit, milestone, statement, letter and
 * session events without implementing the service contract itself. Each Do method either packs its
 * arguments into a tuple or passes a single argument unchanged, then calls the matching Act
 * property with ?.Invoke. When no handler is assigned, the notification is dropped without error.
 * Nothing here stores or queues events, so an event that arrives before its handler is set is
 * lost.
 */
using System;
using System.Diagnostics.CodeAnalysis;

using Extensions.CommonTypes;
using Extensions.CommonTypes.Analytics;
using Extensions.CommonTypes.ChatType;
using Extensions.CommonTypes.GeneralType;
using Extensions.CommonTypes.LetterType;
using Extensions.CommonTypes.ProjectKit;
using Extensions.CommonTypes.ProjectMilestone;
using Extensions.CommonTypes.ProjectType;
using Extensions.Enums.BackEnd;
using Extensions.Interfaces.Internal;
using Extensions.AbstractClasses;

namespace GarleRo.NetProxy.Main
{
    /// <summary>
    /// Each handler runs synchronously inside its Do method, so a slow handler delays the return of
    /// that callback. Tuples are built positionally from the parameters: a handler receives values
    /// in the order the Do method lists them, whatever element names its property type declares.
    /// </summary>
    [SuppressMessage("ReSharper", "ArrangeAccessorOwnerBody")]
    internal sealed class MainProxyCallback : GarleRo.MainService.IMainHostCallback, IMainProxyCallback
    {
        /// <summary>
        /// The array is handed to the handler as the same reference that arrived in the callback.
        /// It is not copied or checked, so a null or empty array reaches the handler as it is.
        /// </summary>
        public void DoNewProjectMessage(Int32 id_project,
            CommonProjectMessage[] messagess) { ActNewProjectMessage?.Invoke((id_project, messagess)); }
        public void DoNewPrivateMessage(Int32 from_user,
            Int32 to_user, CommonPrivateMessage[] messagess) { ActNewPrivateMessage?.Invoke((from_user, to_user, messagess)); }
        /// <summary>
        /// Carries only the two user ids and no message data, so the handler has to work out which
        /// messages became read.
        /// </summary>
        public void DoReadPrivateMessage(Int32 from_user,
            Int32 to_user) { ActReadPrivateMessage?.Invoke((from_user, to_user)); }
        public void DoReadProjectMessage(Int32 id_project,
            CommonNotifyProjectMessageRead[] common_notify_project_message_reads) { ActReadProjectMessage?.Invoke((id_project, common_notify_project_message_reads)); }
        /// <summary>
        /// Connect and disconnect share one tuple shape: the user plus the ids of the projects
        /// involved. They differ only in which handler they reach.
        /// </summary>
        public void DoUserConnected(CommonUser user,
            Int32[] ids_project) { ActUserConnected?.Invoke((user, ids_project)); }
        public void DoUserDisconnected(CommonUser user,
            Int32[] ids_project) { ActUserDisconnected?.Invoke((user, ids_project)); }
        /// <summary>
        /// Join and leave pass the user together with a single project id instead of an array.
        /// </summary>
        public void DoUserJoinedProject(CommonUser user,Int32 id_project) { ActUserJoinedProject?.Invoke((user, id_project)); }
        public void DoUserLeftProject(CommonUser user, Int32 id_project) { ActUserLeftProject?.Invoke((user, id_project)); }
        /// <summary>
        /// Edit and delete of a private message both deliver one message object and the two user
        /// ids, in the same order as DoNewPrivateMessage.
        /// </summary>
        public void DoEditPrivateMessage(Int32 from_user, Int32 to_user,
            CommonPrivateMessage message) { ActEditPrivateMessage?.Invoke((from_user, to_user, message)); }
        public void DoEditProjectMessage(Int32 id_project,
            CommonProjectMessage message) { ActEditProjectMessage?.Invoke((id_project, message)); }
        public void DoDeleteProjectMessage(Int32 id_project,
            CommonProjectMessage message) { ActDeleteProjectMessage?.Invoke((id_project, message)); }
        public void DoDeletePrivateMessage(Int32 from_user, Int32 to_user,
            CommonPrivateMessage message) { ActDeletePrivateMessage?.Invoke((from_user, to_user, message)); }
        /// <summary>
        /// Single-value callbacks such as this one pass the argument straight to the handler
        /// without building a tuple.
        /// </summary>
        public void DoRequestLogOff(LogOffReason reason) { ActRequestLogOff?.Invoke(reason); }
        public void DoSendStatus(Int32 id_user,
            Boolean idle) { ActSendStatus?.Invoke((id_user, idle)); }
        public void DoHistoryChanged(Int32 id_project) { ActHistoryChanged?.Invoke(id_project); }
        public void DoProjectStatusChanged(Int32 id_project,
            CommonProjectStatus common_project_status) { ActProjectStatusChanged?.Invoke((id_project, common_project_status)); }
        /// <summary>
        /// Delivers a whole CommonProject rather than an id, so the handler gets the project data
        /// in the same notification.
        /// </summary>
        public void DoUserAddedToProject(CommonProject
            common_project) { ActUserAddedToProject?.Invoke(common_project); }
        public void DoUserDeletedFromProject(Int32 id_project) { ActUserDeletedFromProject?.Invoke(id_project); }
        /// <summary>
        /// The two ids are passed to ActRefreshDir in parameter order, id_dir first and id_file
        /// second.
        /// </summary>
        public void DoRefreshDir(Int32 id_dir, Int32 id_file) { ActRefreshDir?.Invoke((id_dir, id_file)); }
        public void DoNewLetter(Int32 id_mailbox,
            CommonLetter common_letter) { ActNewLetter?.Invoke((id_mailbox, common_letter)); }
        public void DoNewSystemNotification(CommonSystemNotification
            system_notification) { ActNewSystemNotification?.Invoke(system_notification); }
        public void DoChangedProjectKit(CommonProjectKit
            common_project_kit) { ActChangedProjectKit?.Invoke(common_project_kit); }
        public void DoChangedKitSeparator(CommonKitSeparator
            common_kit_separator) { ActChangedKitSeparator?.Invoke(common_kit_separator); }
        /// <summary>
        /// Delivers the whole array of moved kits in one call, so a handler sees every moved kit at
        /// once rather than one call per kit.
        /// </summary>
        public void DoMovedBaseKit(BaseProjectKit[] base_project_kits) { ActMovedBaseKits?.Invoke(base_project_kits); }
        public void DoDeleteKitSeparator(Int32 id_project,
            Int32 id_kit_separator) { ActDeleteKitSeparator?.Invoke((id_project, id_kit_separator)); }
        public void DoDeleteKit(Int32 id_project,
            Int32 id_kit) { ActDeleteKit?.Invoke((id_project, id_kit)); }
        /// <summary>
        /// Three-element tuple made of the project id, the letter id and the response, in that
        /// order.
        /// </summary>
        public void DoCreateUserResponse(Int32 id_project, Int32 id_letter,
            CommonUserResponse common_user_response) { ActCreateUserResponse?.Invoke((id_project, id_letter, common_user_response)); }
        public void DoChangedUserResponse(Int32 id_project,
            CommonUserResponse user_response) { ActChangedUserResponse?.Invoke((id_project, user_response)); }
        /// <summary>
        /// Deleted responses arrive as an array of ids in one call, so a single handler invocation
        /// covers every deletion in the notification.
        /// </summary>
        public void DoDeleteUserResponse(Int32 id_project,
            Int32[] user_responses) { ActDeleteUserResponse?.Invoke((id_project, user_responses)); }
        public void DoUpdateProjectAnalytic(Int32 id_project) { ActUpdateProjectAnalytic?.Invoke(id_project); }
        public void DoUpdateStatement(CommonStatement common_statement) { ActUpdateStatement?.Invoke(common_statement); }
        public void DoCreateStatement(CommonStatement common_statement) { ActCreateStatement?.Invoke(common_statement); }
        public void DoDeleteStatement(Int32 id_statement) { ActDeleteStatement?.Invoke(id_statement); }
        public void DoBonusChange(Boolean bonus) { ActBonusChange?.Invoke(bonus); }
        public void DoChangedProjectMilestone(CommonProjectMilestone common_project_milestone) { ActChangedProjectMilestone?.Invoke(common_project_milestone); }
        public void DoDeleteProjectMilestone(Int32 id_project,
            Int32 id_milestone) { ActDeleteProjectMilestone?.Invoke((id_project, id_milestone)); }
        public void DoChangedProjectMilestoneAction(
            CommonProjectMilestoneAction common_project_milestone_action) { ActChangedProjectMilestoneAction?.Invoke(common_project_milestone_action); }
        /// <summary>
        /// Three-element tuple made of the project, milestone and action ids, in that order.
        /// </summary>
        public void DoDeleteProjectMilestoneAction(Int32 id_project, Int32 id_milestone,
            Int32 id_action) { ActDeleteProjectMilestoneAction?.Invoke((id_project, id_milestone, id_action)); }
        public void DoChangedLinkCodeStatus(String link_code,
            Boolean status) { ActChangedLinkCodeStatus?.Invoke((link_code, status)); }
        /// <summary>
        /// The dates and the flag travel together so the handler sees both in one call. The array
        /// is passed by reference, unchanged.
        /// </summary>
        public void DoLaborCostRequest(DateTime[] date_times,
            Boolean can_close_window) { ActLaborCostRequest?.Invoke((date_times, can_close_window)); }
        public void DoLaborCostRequestInfo(LaborCostsRequestInfo labor_costs_request_info) { ActLaborCostRequestInfo?.Invoke(labor_costs_request_info); }
        /// <summary>
        /// message is nullable here, while the ActClientRestart tuple declares a non-nullable
        /// string. Nullable annotations are not checked at run time, so a null message reaches the
        /// handler as null.
        /// </summary>
        public void DoClientRestart(TimeSpan time_to_restart,
            String? message) { ActClientRestart?.Invoke((time_to_restart, message)); }
        /// <summary>
        /// Despite the Async suffix, this method and DoChangedAllProjectKitAsync run synchronously
        /// and return void once the handler, if any, has returned.
        /// </summary>
        public void DoDeleteFromAllProjectsAsync(CommonUser common_user,
            Int32[] ids_project) { ActDeleteFromAllProjects?.Invoke((common_user, ids_project)); }
        public void DoChangedAllProjectKitAsync(CommonProjectKit[] common_project_kits) { ActChangedAllProjectKit?.Invoke(common_project_kits); }
        /// <summary>
        /// Every Act property has a public setter and a private getter. Outside code can only
        /// assign or replace a handler, not read it or combine handlers with +=, because compound
        /// assignment needs the getter. Setting a property to null turns that notification off.
        /// </summary>
        public Action<(int IdProject, CommonProjectMessage[] ProjectMessages)>? ActNewProjectMessage { private get; set; }
        public Action<(int YourIdUser, int AnotherIdUser, CommonPrivateMessage[] CommonPrivateMessages)>? ActNewPrivateMessage { private get; set; }
        public Action<LogOffReason>? ActRequestLogOff { private get; set; }
        public Action<(int YourIdUser, int AnotherIdUser)>? ActReadPrivateMessage { private get; set; }
        public Action<(int IdProject, CommonNotifyProjectMessageRead[] NotifyProjectMessageRead)>? ActReadProjectMessage { private get; set; }
        public Action<(CommonUser UserStatus, int[] Projects)>? ActUserConnected { private get; set; }
        public Action<(CommonUser UserStatus, int[] Projects)>? ActUserDisconnected { private get; set; }
        public Action<(CommonUser UserStatus, int IdProject)>? ActUserJoinedProject { private get; set; }
        public Action<(CommonUser UserStatus, int IdProject)>? ActUserLeftProject { private get; set; }
        public Action<(int YourIdUser, int AnotherIdUser, CommonPrivateMessage CommonPrivateMessage)>? ActEditPrivateMessage { private get; set; }
        public Action<(int YourIdUser, int AnotherIdUser, CommonPrivateMessage CommonPrivateMessage)>? ActDeletePrivateMessage { private get; set; }
        public Action<(int IdProject, CommonProjectMessage CommonProjectMessage)>? ActEditProjectMessage { private get; set; }
        public Action<(int IdProject, CommonProjectMessage CommonProjectMessage)>? ActDeleteProjectMessage { private get; set; }
        public Action<(int IdProject, bool CanSend)>? ActSendStatus { private get; set; }
        /// <summary>
        /// Int32 handlers such as this one receive the single id that the callback carried.
        /// </summary>
        public Action<Int32>? ActHistoryChanged { private get; set; }
        public Action<(int IdProject , CommonProjectStatus NewStatus)>? ActProjectStatusChanged { private get; set; }
        public Action<CommonProject>? ActUserAddedToProject { private get; set; }
        public Action<Int32>? ActUserDeletedFromProject { private get; set; }
        public Action<(int IdProject, int IdDir)>? ActRefreshDir { private get; set; }
        public Action<(int IdObserverUser, CommonLetter Letter)>? ActNewLetter { private get; set; }
        public Action<CommonSystemNotification>? ActNewSystemNotification { private get; set; }
        public Action<CommonProjectKit>? ActChangedProjectKit { private get; set; }
        public Action<(int IdProject, int IdProjectKit, CommonUserResponse UserResponse)>? ActCreateUserResponse { private get; set; }
        public Action<(int IdProject, CommonUserResponse UserResponse)>? ActChangedUserResponse { private get; set; }
        public Action<(int IdProject, int[] IdsUserResponse)>? ActDeleteUserResponse { private get; set; }
        public Action<CommonKitSeparator>? ActChangedKitSeparator { private get; set; }
        public Action<(int IdProject, int IdKitSeparator)>? ActDeleteKitSeparator { private get; set; }
        public Action<(int IdProject, int IdProjectKit)>? ActDeleteKit { private get; set; }
        /// <summary>
        /// Set this handler to receive the kits from DoMovedBaseKit; the property name is plural,
        /// the method name is not.
        /// </summary>
        public Action<BaseProjectKit[]>? ActMovedBaseKits { private get; set; }
        public Action<Int32>? ActUpdateProjectAnalytic { private get; set; }
        public Action<CommonStatement>? ActUpdateStatement { private get; set; }
        public Action<CommonStatement>? ActCreateStatement { private get; set; }
        public Action<Int32>? ActDeleteStatement { private get; set; }
        public Action<Boolean>? ActBonusChange { private get; set; }
        public Action<CommonProjectMilestone>? ActChangedProjectMilestone { private get; set; }
        public Action<(int IdProject, int IdProjectMilestone)>? ActDeleteProjectMilestone { private get; set; }
        public Action<CommonProjectMilestoneAction>? ActChangedProjectMilestoneAction { private get; set; }
        public Action<(int IdProject, int IdProjectMilestone, int IdProjectMilestoneAction)>? ActDeleteProjectMilestoneAction { private get; set; }
        /// <summary>
        /// IfConfirmationCompleted receives the status flag that DoChangedLinkCodeStatus was called
        /// with.
        /// </summary>
        public Action<(string LinkCode, bool IfConfirmationCompleted)>? ActChangedLinkCodeStatus { private get; set; }
        public Action<(DateTime[] DateTimes, bool CanCloseWindow)>? ActLaborCostRequest { private get; set; }
        public Action<(TimeSpan TimeToRestart, string Message)>? ActClientRestart { private get; set; }
        public Action<(CommonUser User, int[] ProjectIds)>? ActDeleteFromAllProjects { private get; set; }
        public Action<CommonProjectKit[]>? ActChangedAllProjectKit { private get; set; }
        /// <summary>
        /// DoLaborCostRequestInfo passes its object to this handler directly, separately from the
        /// tuple delivered by ActLaborCostRequest.
        /// </summary>
        public Action<LaborCostsRequestInfo>? ActLaborCostRequestInfo { private get; set; }
        // The file cache and settings requests below have no operation in IMainHostCallback, so the
        // main server never raises them on this channel; the handlers are only kept.
        public Action<int>? ActSetFileCacheSize { private get; set; }
        public Action? ActClearFileCache { private get; set; }
        public Action<Guid>? ActGetFileCacheSize { private get; set; }
        public Action? ActBackupSettingsFile { private get; set; }
        public Action<Guid>? ActDownloadLocalSetting { private get; set; }
        public Action<(int fileCacheSize, int ggtCacheSize)>? ActResultFileCacheSize { private get; set; }
        public Action<(int fileCacheSize, int ggtCacheSize)>? ActResultRecommendedCacheSize { private get; set; }
        public Action<Guid>? ActGetRecommendedCacheSize { private get; set; }
        public Action<string>? ActUnloadSettings { private get; set; }
        public Action<string>? ActConsoleResponse { private get; set; }
    }
}
