using System;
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
    /// called again with the callback of each new MainProxy.
    /// </summary>
    public sealed class MainCallbackHub
    {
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
        public event Action<(DateTime[] DateTimes, bool IsDogovorBased)> LaborCostRequest;
        public event Action<(TimeSpan startAp, string userMess)> ClientRestart;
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
            if (callback == null) throw new ArgumentNullException(nameof(callback));

            callback.ActNewProjectMessage = a => NewProjectMessage?.Invoke(a);
            callback.ActNewPrivateMessage = a => NewPrivateMessage?.Invoke(a);
            callback.ActRequestLogOff = a => RequestLogOff?.Invoke(a);
            callback.ActReadPrivateMessage = a => ReadPrivateMessage?.Invoke(a);
            callback.ActReadProjectMessage = a => ReadProjectMessage?.Invoke(a);
            callback.ActUserConnected = a => UserConnected?.Invoke(a);
            callback.ActUserDisconnected = a => UserDisconnected?.Invoke(a);
            callback.ActUserJoinedProject = a => UserJoinedProject?.Invoke(a);
            callback.ActUserLeftProject = a => UserLeftProject?.Invoke(a);
            callback.ActEditPrivateMessage = a => EditPrivateMessage?.Invoke(a);
            callback.ActDeletePrivateMessage = a => DeletePrivateMessage?.Invoke(a);
            callback.ActEditProjectMessage = a => EditProjectMessage?.Invoke(a);
            callback.ActDeleteProjectMessage = a => DeleteProjectMessage?.Invoke(a);
            callback.ActSendStatus = a => SendStatus?.Invoke(a);
            callback.ActHistoryChanged = a => HistoryChanged?.Invoke(a);
            callback.ActProjectStatusChanged = a => ProjectStatusChanged?.Invoke(a);
            callback.ActUserAddedToProject = a => UserAddedToProject?.Invoke(a);
            callback.ActUserDeletedFromProject = a => UserDeletedFromProject?.Invoke(a);
            callback.ActRefreshDir = a => RefreshDir?.Invoke(a);
            callback.ActNewLetter = a => NewLetter?.Invoke(a);
            callback.ActNewSystemNotification = a => NewSystemNotification?.Invoke(a);
            callback.ActChangedProjectKit = a => ChangedProjectKit?.Invoke(a);
            callback.ActCreateUserResponse = a => CreateUserResponse?.Invoke(a);
            callback.ActChangedUserResponse = a => ChangedUserResponse?.Invoke(a);
            callback.ActDeleteUserResponse = a => DeleteUserResponse?.Invoke(a);
            callback.ActChangedKitSeparator = a => ChangedKitSeparator?.Invoke(a);
            callback.ActDeleteKitSeparator = a => DeleteKitSeparator?.Invoke(a);
            callback.ActDeleteKit = a => DeleteKit?.Invoke(a);
            callback.ActMovedBaseKits = a => MovedBaseKits?.Invoke(a);
            callback.ActUpdateProjectAnalytic = a => UpdateProjectAnalytic?.Invoke(a);
            callback.ActUpdateStatement = a => UpdateStatement?.Invoke(a);
            callback.ActCreateStatement = a => CreateStatement?.Invoke(a);
            callback.ActDeleteStatement = a => DeleteStatement?.Invoke(a);
            callback.ActBonusChange = a => BonusChange?.Invoke(a);
            callback.ActChangedLinkCodeStatus = a => ChangedLinkCodeStatus?.Invoke(a);
#pragma warning disable CS0618
            callback.ActLaborCostRequest = a => LaborCostRequest?.Invoke(a);
#pragma warning restore CS0618
            callback.ActClientRestart = a => ClientRestart?.Invoke(a);
            callback.ActLaborCostRequestInfo = a => LaborCostRequestInfo?.Invoke(a);
            callback.ActChangedAllProjectKit = a => ChangedAllProjectKit?.Invoke(a);
            callback.ActChangedProjectMilestone = a => ChangedProjectMilestone?.Invoke(a);
            callback.ActDeleteProjectMilestone = a => DeleteProjectMilestone?.Invoke(a);
            callback.ActChangedProjectMilestoneAction = a => ChangedProjectMilestoneAction?.Invoke(a);
            callback.ActDeleteProjectMilestoneAction = a => DeleteProjectMilestoneAction?.Invoke(a);
        }
    }
}
