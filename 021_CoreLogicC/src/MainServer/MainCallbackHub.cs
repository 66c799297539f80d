using System;
using CoreLogic;
using Extensions.AbstractClasses;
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

namespace CoreLogicC.MainServer
{
    /// <summary>
    /// IMainProxyCallback takes one handler per callback; the hub takes that one slot and passes
    /// each callback on to every logic that listens to it. It outlives the proxies: Attach is
    /// called again with the callback of each new MainProxy. Callbacks arrive on a WCF worker thread
    /// and reach the listeners through ThreadVar.SyncContext, as LogicEvents does.
    /// </summary>
    public sealed class MainCallbackHub
    {
        /// <summary>
        /// Each event carries the callback argument unchanged. LaborCostLogic and LettersLogic read
        /// the tuples by these element names, so renaming one breaks them.
        /// </summary>
        public event Action<(int IdProject, CommonProjectMessage[] ProjectMessages)> NewProjectMessage;
        public event Action<(int YourIdUser, int AnotherIdUser, CommonPrivateMessage[] CommonPrivateMessages)> NewPrivateMessage;
        public event Action<LogOffReason> RequestLogOff;
        public event Action<(int YourIdUser, int AnotherIdUser)> ReadPrivateMessage;
        public event Action<(int IdProject, CommonNotifyProjectMessageRead[] NotifyProjectMessageRead)> ReadProjectMessage;
        public event Action<(CommonUser UserStatus, int[] Projects)> UserConnected;
        public event Action<(CommonUser UserStatus, int[] Projects)> UserDisconnected;
        public event Action<(CommonUser UserStatus, int IdProject)> UserJoinedProject;
        public event Action<(CommonUser UserStatus, int IdProject)> UserLeftProject;
        public event Action<(int YourIdUser, int AnotherIdUser, CommonPrivateMessage CommonPrivateMessage)> EditPrivateMessage;
        public event Action<(int YourIdUser, int AnotherIdUser, CommonPrivateMessage CommonPrivateMessage)> DeletePrivateMessage;
        public event Action<(int IdProject, CommonProjectMessage CommonProjectMessage)> EditProjectMessage;
        public event Action<(int IdProject, CommonProjectMessage CommonProjectMessage)> DeleteProjectMessage;
        public event Action<(int IdProject, bool CanSend)> SendStatus;
        public event Action<int> HistoryChanged;
        public event Action<(int IdProject, CommonProjectStatus NewStatus)> ProjectStatusChanged;
        public event Action<CommonProject> UserAddedToProject;
        public event Action<int> UserDeletedFromProject;
        public event Action<(int IdProject, int IdDir)> RefreshDir;
        public event Action<(int IdObserverUser, CommonLetter Letter)> NewLetter;
        public event Action<CommonSystemNotification> NewSystemNotification;
        public event Action<CommonProjectKit> ChangedProjectKit;
        public event Action<(int IdProject, int IdProjectKit, CommonUserResponse UserResponse)> CreateUserResponse;
        public event Action<(int IdProject, CommonUserResponse UserResponse)> ChangedUserResponse;
        public event Action<(int IdProject, int[] IdsUserResponse)> DeleteUserResponse;
        public event Action<CommonKitSeparator> ChangedKitSeparator;
        public event Action<(int IdProject, int IdKitSeparator)> DeleteKitSeparator;
        public event Action<(int IdProject, int IdProjectKit)> DeleteKit;
        public event Action<BaseProjectKit[]> MovedBaseKits;
        public event Action<int> UpdateProjectAnalytic;
        public event Action<CommonStatement> UpdateStatement;
        public event Action<CommonStatement> CreateStatement;
        public event Action<int> DeleteStatement;
        public event Action<bool> BonusChange;
        public event Action<(string LinkCode, bool IfConfirmationCompleted)> ChangedLinkCodeStatus;
        public event Action<(DateTime[] DateTimes, bool CanCloseWindow)> LaborCostRequest;
        public event Action<(TimeSpan TimeToRestart, string Message)> ClientRestart;
        public event Action<LaborCostsRequestInfo> LaborCostRequestInfo;
        public event Action<CommonProjectKit[]> ChangedAllProjectKit;
        public event Action<CommonProjectMilestone> ChangedProjectMilestone;
        public event Action<(int IdProject, int IdProjectMilestone)> DeleteProjectMilestone;
        public event Action<CommonProjectMilestoneAction> ChangedProjectMilestoneAction;
        public event Action<(int IdProject, int IdProjectMilestone, int IdProjectMilestoneAction)> DeleteProjectMilestoneAction;

        /// <summary>
        /// Points the callbacks of a (new) main proxy at this hub.
        /// </summary>
        public void Attach(IMainProxyCallback callback)
        {
            // Null is refused before any slot is touched, so an earlier callback is never left
            // half-attached.
            if (callback == null) throw new ArgumentNullException(nameof(callback));

            // Each assignment replaces the slot, so attaching the same callback twice does not
            // double the raises. The lambdas read the hub's events when the callback fires, so
            // listeners added after Attach are still reached.
            callback.ActNewProjectMessage = a => LogicEvents.Raise(NewProjectMessage, a);
            callback.ActNewPrivateMessage = a => LogicEvents.Raise(NewPrivateMessage, a);
            callback.ActRequestLogOff = a => LogicEvents.Raise(RequestLogOff, a);
            callback.ActReadPrivateMessage = a => LogicEvents.Raise(ReadPrivateMessage, a);
            callback.ActReadProjectMessage = a => LogicEvents.Raise(ReadProjectMessage, a);
            callback.ActUserConnected = a => LogicEvents.Raise(UserConnected, a);
            callback.ActUserDisconnected = a => LogicEvents.Raise(UserDisconnected, a);
            callback.ActUserJoinedProject = a => LogicEvents.Raise(UserJoinedProject, a);
            callback.ActUserLeftProject = a => LogicEvents.Raise(UserLeftProject, a);
            callback.ActEditPrivateMessage = a => LogicEvents.Raise(EditPrivateMessage, a);
            callback.ActDeletePrivateMessage = a => LogicEvents.Raise(DeletePrivateMessage, a);
            callback.ActEditProjectMessage = a => LogicEvents.Raise(EditProjectMessage, a);
            callback.ActDeleteProjectMessage = a => LogicEvents.Raise(DeleteProjectMessage, a);
            callback.ActSendStatus = a => LogicEvents.Raise(SendStatus, a);
            callback.ActHistoryChanged = a => LogicEvents.Raise(HistoryChanged, a);
            callback.ActProjectStatusChanged = a => LogicEvents.Raise(ProjectStatusChanged, a);
            callback.ActUserAddedToProject = a => LogicEvents.Raise(UserAddedToProject, a);
            callback.ActUserDeletedFromProject = a => LogicEvents.Raise(UserDeletedFromProject, a);
            // No event of its own: removal from all projects is raised as one UserLeftProject per
            // project id, e.g. ProjectIds {4, 9} raises it twice, once for 4 and once for 9.
            callback.ActDeleteFromAllProjects = a => { foreach (int id_project in a.ProjectIds) LogicEvents.Raise(UserLeftProject, (a.User, id_project)); };
            callback.ActRefreshDir = a => LogicEvents.Raise(RefreshDir, a);
            callback.ActNewLetter = a => LogicEvents.Raise(NewLetter, a);
            callback.ActNewSystemNotification = a => LogicEvents.Raise(NewSystemNotification, a);
            callback.ActChangedProjectKit = a => LogicEvents.Raise(ChangedProjectKit, a);
            callback.ActCreateUserResponse = a => LogicEvents.Raise(CreateUserResponse, a);
            callback.ActChangedUserResponse = a => LogicEvents.Raise(ChangedUserResponse, a);
            callback.ActDeleteUserResponse = a => LogicEvents.Raise(DeleteUserResponse, a);
            callback.ActChangedKitSeparator = a => LogicEvents.Raise(ChangedKitSeparator, a);
            callback.ActDeleteKitSeparator = a => LogicEvents.Raise(DeleteKitSeparator, a);
            callback.ActDeleteKit = a => LogicEvents.Raise(DeleteKit, a);
            callback.ActMovedBaseKits = a => LogicEvents.Raise(MovedBaseKits, a);
            callback.ActUpdateProjectAnalytic = a => LogicEvents.Raise(UpdateProjectAnalytic, a);
            callback.ActUpdateStatement = a => LogicEvents.Raise(UpdateStatement, a);
            callback.ActCreateStatement = a => LogicEvents.Raise(CreateStatement, a);
            callback.ActDeleteStatement = a => LogicEvents.Raise(DeleteStatement, a);
            callback.ActBonusChange = a => LogicEvents.Raise(BonusChange, a);
            callback.ActChangedLinkCodeStatus = a => LogicEvents.Raise(ChangedLinkCodeStatus, a);
#pragma warning disable CS0618
            // ActLaborCostRequest is marked obsolete (CS0618). It is still forwarded, and the
            // warning is silenced for this line only.
            callback.ActLaborCostRequest = a => LogicEvents.Raise(LaborCostRequest, a);
#pragma warning restore CS0618
            callback.ActClientRestart = a => LogicEvents.Raise(ClientRestart, a);
            // Second labor-cost path; LaborCostLogic exposes both.
            callback.ActLaborCostRequestInfo = a => LogicEvents.Raise(LaborCostRequestInfo, a);
            callback.ActChangedAllProjectKit = a => LogicEvents.Raise(ChangedAllProjectKit, a);
            callback.ActChangedProjectMilestone = a => LogicEvents.Raise(ChangedProjectMilestone, a);
            callback.ActDeleteProjectMilestone = a => LogicEvents.Raise(DeleteProjectMilestone, a);
            callback.ActChangedProjectMilestoneAction = a => LogicEvents.Raise(ChangedProjectMilestoneAction, a);
            callback.ActDeleteProjectMilestoneAction = a => LogicEvents.Raise(DeleteProjectMilestoneAction, a);
        }
    }
}
