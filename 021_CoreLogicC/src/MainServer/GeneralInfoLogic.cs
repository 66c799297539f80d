using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Extensions.AbstractClasses;
using Extensions.CommonTypes;
using Extensions.CommonTypes.ChatType;
using Extensions.CommonTypes.GeneralType;
using Extensions.CommonTypes.ProjectType;
using Extensions.Enums.BackEnd;
using Extensions.Interfaces.Logic.MainServer;

namespace CoreLogicC.MainServer
{
    /// <summary>
    /// The profile cache. It is shared by every GeneralInfoLogic, because callers take a new
    /// logic for each use and dispose of it afterwards.
    /// </summary>
    public sealed class ProfileCache
    {
        /// <summary>
        /// The field is volatile so a profile written on one thread is seen by reads on others
        /// without a lock. Reference reads and writes are atomic, so a reader gets either the old
        /// profile or the new one, never a mix.
        /// </summary>
        private volatile CommonUser my_profile;

        public CommonUser MyProfile { get => my_profile; set => my_profile = value; }
    }

    /// <summary>
    /// Re-raises the hub's callbacks as its own events, with this instance as sender. The
    /// constructor subscribes to the shared hub, so every instance must be disposed. Until it is,
    /// the hub keeps it reachable and its events keep firing.
    /// </summary>
    public sealed class GeneralInfoLogic : SafeMultiThreadDispose, IGeneralInfoLogic
    {
        private readonly MainCallbackHub callbacks;
        private readonly ProfileCache cache;

        public event EventHandler<CommonEventArgs<CommonUser>> OnUserConnected;
        public event EventHandler<CommonEventArgs<CommonUser>> OnUserDisconnected;
        public event EventHandler<CommonEventArgs<CommonPrivateMessage[], int>> OnNewPrivateMessages;
        public event EventHandler<CommonEventArgs<CommonProjectMessage[], int>> OnNewProjectMessages;
        public event EventHandler<CommonEventArgs<LogOffReason>> OnRequestLogOff;
        public event EventHandler<CommonEventArgs<int, bool>> OnUserStatusChanged;
        public event EventHandler<CommonEventArgs<int, CommonProjectStatus>> OnProjectStatusChanged;
        public event EventHandler<CommonEventArgs<CommonProject>> OnAddedToProject;
        public event EventHandler<CommonEventArgs<int>> OnDeletedFromProject;
        public event EventHandler<CommonEventArgs<CommonSystemNotification>> OnNewSystemNotification;
        public event EventHandler<CommonEventArgs<TimeSpan, string>> OnClientRestart;

        public GeneralInfoLogic(MainCallbackHub callbacks, ProfileCache cache)
        {
            // The hub field is kept so SafeDispose can detach from the same hub the constructor
            // attached to.
            this.callbacks = callbacks;
            this.cache = cache;
            callbacks.UserConnected += DoUserConnected;
            callbacks.UserDisconnected += DoUserDisconnected;
            callbacks.NewPrivateMessage += DoNewPrivateMessage;
            callbacks.NewProjectMessage += DoNewProjectMessage;
            callbacks.RequestLogOff += DoRequestLogOff;
            callbacks.SendStatus += DoSendStatus;
            callbacks.ProjectStatusChanged += DoProjectStatusChanged;
            callbacks.UserAddedToProject += DoUserAddedToProject;
            callbacks.UserDeletedFromProject += DoUserDeletedFromProject;
            callbacks.NewSystemNotification += DoNewSystemNotification;
            callbacks.ClientRestart += DoClientRestart;
        }

        /// <summary>
        /// Must remove exactly the handlers the constructor added. If one is left out, the hub
        /// keeps calling this instance after it is disposed.
        /// </summary>
        protected override void SafeDispose()
        {
            callbacks.UserConnected -= DoUserConnected;
            callbacks.UserDisconnected -= DoUserDisconnected;
            callbacks.NewPrivateMessage -= DoNewPrivateMessage;
            callbacks.NewProjectMessage -= DoNewProjectMessage;
            callbacks.RequestLogOff -= DoRequestLogOff;
            callbacks.SendStatus -= DoSendStatus;
            callbacks.ProjectStatusChanged -= DoProjectStatusChanged;
            callbacks.UserAddedToProject -= DoUserAddedToProject;
            callbacks.UserDeletedFromProject -= DoUserDeletedFromProject;
            callbacks.NewSystemNotification -= DoNewSystemNotification;
            callbacks.ClientRestart -= DoClientRestart;
        }

        /// <summary>
        /// The project ids in the callback tuple are dropped; listeners get only the user.
        /// </summary>
        private void DoUserConnected((CommonUser UserStatus, int[] Projects) a) => OnUserConnected?.Invoke(this, new CommonEventArgs<CommonUser>(a.UserStatus));
        private void DoUserDisconnected((CommonUser UserStatus, int[] Projects) a) => OnUserDisconnected?.Invoke(this, new CommonEventArgs<CommonUser>(a.UserStatus));
        // The int is the user who wrote to this client (the first id of the callback).
        private void DoNewPrivateMessage((int YourIdUser, int AnotherIdUser, CommonPrivateMessage[] CommonPrivateMessages) a) =>
            OnNewPrivateMessages?.Invoke(this, new CommonEventArgs<CommonPrivateMessage[], int>(a.CommonPrivateMessages, a.YourIdUser));
        private void DoNewProjectMessage((int IdProject, CommonProjectMessage[] ProjectMessages) a) =>
            OnNewProjectMessages?.Invoke(this, new CommonEventArgs<CommonProjectMessage[], int>(a.ProjectMessages, a.IdProject));
        private void DoRequestLogOff(LogOffReason reason) => OnRequestLogOff?.Invoke(this, new CommonEventArgs<LogOffReason>(reason));
        /// <summary>
        /// The SendStatus callback surfaces as OnUserStatusChanged and carries the project id and
        /// the flag in that order.
        /// </summary>
        private void DoSendStatus((int IdProject, bool CanSend) a) => OnUserStatusChanged?.Invoke(this, new CommonEventArgs<int, bool>(a.IdProject, a.CanSend));
        private void DoProjectStatusChanged((int IdProject, CommonProjectStatus NewStatus) a) =>
            OnProjectStatusChanged?.Invoke(this, new CommonEventArgs<int, CommonProjectStatus>(a.IdProject, a.NewStatus));
        private void DoUserAddedToProject(CommonProject project) => OnAddedToProject?.Invoke(this, new CommonEventArgs<CommonProject>(project));
        private void DoUserDeletedFromProject(int id_project) => OnDeletedFromProject?.Invoke(this, new CommonEventArgs<int>(id_project));
        private void DoNewSystemNotification(CommonSystemNotification notification) =>
            OnNewSystemNotification?.Invoke(this, new CommonEventArgs<CommonSystemNotification>(notification));
        private void DoClientRestart((TimeSpan TimeToRestart, string Message) a) => OnClientRestart?.Invoke(this, new CommonEventArgs<TimeSpan, string>(a.TimeToRestart, a.Message));

        /// <summary>
        /// The short name and the full name are both set to name. The code, order and suborder are
        /// null and man-hours is 0.
        /// </summary>
        public Task<CommonProject> CreateVirtualProjectAsync(string name, string info, string ch_pass, bool ch_show_offline, bool is_default,
            CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.CreateProjectV3Async(name, name, info, true, ch_pass, ch_show_offline, is_default, null, 0, null, null, local_cancel_token);

        /// <summary>
        /// The chat password is always null and the show-offline flag always true for this kind of
        /// project.
        /// </summary>
        public Task<CommonProject> CreateProjectAsync(string short_name, string full_name, string info, bool is_default, string code,
            int man_hours, string order, string suborder, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.CreateProjectV3Async(short_name, full_name, info, false, null, true, is_default, code, man_hours, order, suborder, local_cancel_token);

        /// <summary>
        /// The cache is shared, so two concurrent calls can both miss and both fetch; the last
        /// write wins. Passing using_cache false always fetches and then refreshes the cache for
        /// every instance. A null result leaves the cache empty, so the next call fetches again.
        /// </summary>
        public async Task<CommonUser> GetMyProfileAsync(CancellationToken local_cancel_token, bool using_cache = true)
        {
            // The cache is read once into a local. The null check and the return then see the same
            // value even if ClearCacheAsync runs on another thread in between.
            CommonUser my_profile = cache.MyProfile;
            if (using_cache && my_profile != null) return my_profile;

            my_profile = await CoreLogicFactory.Main.GetMyProfileAsync(local_cancel_token).ConfigureAwait(false);
            cache.MyProfile = my_profile;
            return my_profile;
        }

        public Task<CommonProject[]> GetMyProjectAsync(CancellationToken local_cancel_token) => CoreLogicFactory.Main.GetMyProjectAsync(local_cancel_token);

        public Task<CommonUser[]> GetOnlineUsersAsync(CancellationToken local_cancel_token) => CoreLogicFactory.Main.GetOnlineUsersAsync(local_cancel_token);

        public Task<CommonUser> GetUserByIdAsync(int id, CancellationToken local_cancel_token) => CoreLogicFactory.Main.GetUserByIdAsync(id, local_cancel_token);

        public Task<CommonProject> GetProjectByIdAsync(int id, CancellationToken local_cancel_token) => CoreLogicFactory.Main.GetProjectByIdAsync(id, local_cancel_token);

        public Task<int[]> GetProjectWithUnreadMessagesAsync(CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.GetProjectWithUnreadMessagesAsync(local_cancel_token);

        public Task<int[]> GetPrivatesWithUnreadMessagesAsync(CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.GetPrivatesWithUnreadMessagesAsync(local_cancel_token);

        public Task<CommonProject[]> GetAllChannelAsync(CancellationToken local_cancel_token) => CoreLogicFactory.Main.GetAllProjectAsync(false, local_cancel_token);

        /// <summary>
        /// This clears the profile for every GeneralInfoLogic sharing the cache. The next
        /// GetMyProfileAsync call goes to the server.
        /// </summary>
        public Task ClearCacheAsync()
        {
            cache.MyProfile = null;
            return Task.CompletedTask;
        }

        public async Task ReInitCacheProfileAsync(CancellationToken local_cancel_token)
        {
            // The server-side reinit must finish before the refetch. Otherwise the uncached read
            // could store the old profile again.
            await CoreLogicFactory.Main.ReInitCacheProfileAsync(local_cancel_token).ConfigureAwait(false);
            await GetMyProfileAsync(local_cancel_token, false).ConfigureAwait(false);
        }

        public Task<CommonUser[]> SearchUsersAsync(string search_word, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.SearchUsersAsync(search_word, local_cancel_token);

        /// <summary>
        /// The smile images shipped in the Smiles folder next to the program.
        /// </summary>
        public IEnumerable<string> GetSmilesPack()
        {
            string smiles_dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Smiles");
            // Directory.GetFiles gives no fixed order, so the paths are sorted to keep the list
            // stable between calls. A missing folder yields an empty array instead of an
            // exception.
            return Directory.Exists(smiles_dir) ? Directory.GetFiles(smiles_dir).OrderBy(path => path).ToArray() : new string[0];
        }

        public Task<CommonSystemNotification[]> GetSystemNotificationsAsync(CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.GetSystemNotificationsAsync(local_cancel_token);

        public async Task<bool?> IsAcceptedLicenseAgreementAsync(CancellationToken local_cancel_token) =>
            await CoreLogicFactory.Main.IsAcceptedLicenseAgreementAsync(local_cancel_token).ConfigureAwait(false);

        public Task SetAcceptedLicenseAgreementAsync(CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.SetAcceptedLicenseAgreementAsync(local_cancel_token);

        public async Task<(DateTime day, bool is_Holiday)[]> IsHolidayAsync(DateTime[] days, CancellationToken local_cancel_token) =>
            await CoreLogicFactory.Main.IsHolidayAsync(days, local_cancel_token).ConfigureAwait(false);

        public Task<CommonUser[]> GetUsersByIdDepartmentAsync(int id_department, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.GetUsersByIdDepartmentAsync(id_department, local_cancel_token);

        public Task<bool> CanCreateProjectAsync(CancellationToken local_cancel_token) => CoreLogicFactory.Main.CanCreateProjectAsync(local_cancel_token);

        public Task<bool> CanCreateDefProjectAsync(CancellationToken local_cancel_token) => CoreLogicFactory.Main.CanCreateDefProjectAsync(local_cancel_token);
    }
}
