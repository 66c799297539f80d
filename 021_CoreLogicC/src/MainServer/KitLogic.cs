using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Extensions;
using Extensions.AbstractClasses;
using Extensions.CommonTypes;
using Extensions.CommonTypes.FileType;
using Extensions.CommonTypes.GeneralType;
using Extensions.CommonTypes.ProjectKit;
using Extensions.CommonTypes.ProjectKit.Sorter;
using Extensions.CommonTypes.ProjectType;
using Extensions.Interfaces.Logic.MainServer;

namespace CoreLogicC.MainServer
{
    /// <summary>
    /// Kits (КТП) of one project; only that project's kit callbacks are raised.
    /// </summary>
    public sealed class KitLogic : SafeMultiThreadDispose, IKitLogic
    {
        private readonly MainCallbackHub callbacks;

        public event EventHandler<CommonEventArgs<CommonProjectKit>> OnChangedProjectKit;
        public event EventHandler<CommonEventArgs<int[]>> OnDeleteUserResponse;
        public event EventHandler<CommonEventArgs<CommonUserResponse>> OnChangedUserResponse;
        public event EventHandler<CommonEventArgs<int, CommonUserResponse>> OnCreateUserResponse;
        public event EventHandler<CommonEventArgs<CommonKitSeparator>> OnChangedKitSeparator;
        public event EventHandler<CommonEventArgs<BaseProjectKit[]>> OnMovedBaseKits;
        public event EventHandler<CommonEventArgs<int>> OnDeleteKitSeparator;
        public event EventHandler<CommonEventArgs<int>> OnDeleteKit;

        public int IdProject { get; }

        /// <summary>
        /// The hub raises kit callbacks for every project. Each handler here compares the project
        /// id with IdProject before raising, so listeners see only this project. The instance must
        /// be disposed to detach from the hub.
        /// </summary>
        public KitLogic(MainCallbackHub callbacks, int id_project)
        {
            this.callbacks = callbacks;
            IdProject = id_project;
            callbacks.ChangedProjectKit += DoChangedProjectKit;
            callbacks.ChangedAllProjectKit += DoChangedAllProjectKit;
            callbacks.DeleteUserResponse += DoDeleteUserResponse;
            callbacks.ChangedUserResponse += DoChangedUserResponse;
            callbacks.CreateUserResponse += DoCreateUserResponse;
            callbacks.ChangedKitSeparator += DoChangedKitSeparator;
            callbacks.MovedBaseKits += DoMovedBaseKits;
            callbacks.DeleteKitSeparator += DoDeleteKitSeparator;
            callbacks.DeleteKit += DoDeleteKit;
        }

        /// <summary>
        /// This removes the same nine handlers the constructor added. Keep both lists in step.
        /// </summary>
        protected override void SafeDispose()
        {
            callbacks.ChangedProjectKit -= DoChangedProjectKit;
            callbacks.ChangedAllProjectKit -= DoChangedAllProjectKit;
            callbacks.DeleteUserResponse -= DoDeleteUserResponse;
            callbacks.ChangedUserResponse -= DoChangedUserResponse;
            callbacks.CreateUserResponse -= DoCreateUserResponse;
            callbacks.ChangedKitSeparator -= DoChangedKitSeparator;
            callbacks.MovedBaseKits -= DoMovedBaseKits;
            callbacks.DeleteKitSeparator -= DoDeleteKitSeparator;
            callbacks.DeleteKit -= DoDeleteKit;
        }

        private void DoChangedProjectKit(CommonProjectKit kit)
        {
            // A null kit is dropped: kit?.IdProject is then null, which never equals IdProject.
            if (kit?.IdProject == IdProject) OnChangedProjectKit?.Invoke(this, new CommonEventArgs<CommonProjectKit>(kit));
        }

        private void DoChangedAllProjectKit(CommonProjectKit[] kits)
        {
            // A null array counts as empty. Kits are filtered one by one, so listeners get one
            // OnChangedProjectKit per matching kit, not a single batch.
            foreach (CommonProjectKit kit in kits ?? new CommonProjectKit[0]) DoChangedProjectKit(kit);
        }

        private void DoDeleteUserResponse((int IdProject, int[] IdsUserResponse) a)
        {
            if (a.IdProject == IdProject) OnDeleteUserResponse?.Invoke(this, new CommonEventArgs<int[]>(a.IdsUserResponse));
        }

        private void DoChangedUserResponse((int IdProject, CommonUserResponse UserResponse) a)
        {
            if (a.IdProject == IdProject) OnChangedUserResponse?.Invoke(this, new CommonEventArgs<CommonUserResponse>(a.UserResponse));
        }

        private void DoCreateUserResponse((int IdProject, int IdProjectKit, CommonUserResponse UserResponse) a)
        {
            if (a.IdProject == IdProject) OnCreateUserResponse?.Invoke(this, new CommonEventArgs<int, CommonUserResponse>(a.IdProjectKit, a.UserResponse));
        }

        private void DoChangedKitSeparator(CommonKitSeparator separator)
        {
            if (separator?.IdProject == IdProject) OnChangedKitSeparator?.Invoke(this, new CommonEventArgs<CommonKitSeparator>(separator));
        }

        private void DoMovedBaseKits(BaseProjectKit[] kits)
        {
            // Only kits of this project are passed on. If none match, no event is raised, so
            // listeners never get an empty array.
            BaseProjectKit[] own = (kits ?? new BaseProjectKit[0]).Where(kit => kit.IdProject == IdProject).ToArray();
            if (own.Length > 0) OnMovedBaseKits?.Invoke(this, new CommonEventArgs<BaseProjectKit[]>(own));
        }

        private void DoDeleteKitSeparator((int IdProject, int IdKitSeparator) a)
        {
            if (a.IdProject == IdProject) OnDeleteKitSeparator?.Invoke(this, new CommonEventArgs<int>(a.IdKitSeparator));
        }

        private void DoDeleteKit((int IdProject, int IdProjectKit) a)
        {
            if (a.IdProject == IdProject) OnDeleteKit?.Invoke(this, new CommonEventArgs<int>(a.IdProjectKit));
        }

        public Task<CommonProjectKit[]> GetKitsByProjectStageIdAsync(int id_project_stage, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.GetKitsByProjectStageIdAsync(id_project_stage, local_cancel_token);

        public Task<CommonProjectKit[]> GetObsoleteKitsByProjectStageIdAsync(int id_project_stage, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.GetObsoleteKitsByProjectStageIdAsync(id_project_stage, local_cancel_token);

        public Task<int> CreateProjectKitAsync(int id_project_stage, string code, ushort index_number, int? id_separator, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.CreateProjectKitAsync(id_project_stage, code, index_number, id_separator, local_cancel_token);

        public Task<int> CreateProjectKitAsync(int id_project_stage, string code, string name, ushort index_number, int? id_separator,
            CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.CreateProjectKitAsync(id_project_stage, code, name, index_number, id_separator, local_cancel_token);

        public Task EditKitNameAsync(int id, string name, CancellationToken local_cancel_token) => CoreLogicFactory.Main.EditKitNameAsync(id, name, local_cancel_token);

        public Task EditPlannedTermAsync(int id, DateTime planned_term, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.EditPlannedTermAsync(id, planned_term, local_cancel_token);

        /// <summary>
        /// A null sequence stays null rather than becoming an empty array. A lazy sequence is
        /// enumerated once, here, before the call.
        /// </summary>
        public Task EditMatchingUsersAsync(int id, IEnumerable<int> id_users, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.EditMatchingUsersAsync(id, id_users?.ToArray(), local_cancel_token);

        public Task EditKitCodeAsync(int id, string new_kit_code, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.EditKitCodeAsync(id, new_kit_code, local_cancel_token);

        public Task EditPermissionLettersAsync(int id_kit, int[] id_new_letters, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.EditPermissionLettersAsync(id_kit, id_new_letters, local_cancel_token);

        public Task AddChangesAsync(int[] id_kits, int[] id_letter, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.AddChangesAsync(id_kits, id_letter, local_cancel_token);

        public Task<CommonProjectKit[]> SearchKitsByCodeAsync(string search_words, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.SearchKitsByCodeAsync(search_words, local_cancel_token);

        public Task<CommonProjectKit[]> SearchKitsByNameAsync(string search_words, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.SearchKitsByNameAsync(search_words, local_cancel_token);

        public Task SetStatusSuspendedAsync(int id_kit, CancellationToken local_cancel_token) => CoreLogicFactory.Main.SetStatusSuspendedAsync(id_kit, local_cancel_token);

        public Task ResumeKitAsync(int id_kit, CancellationToken local_cancel_token) => CoreLogicFactory.Main.ResumeKitAsync(id_kit, local_cancel_token);

        public Task ApproveKitAsync(int id_kit, bool is_confirm, string comment, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.ApproveKitAsync(id_kit, is_confirm, comment, local_cancel_token);

        public Task<CommonApprovalKitHistory[]> GetApprovalHistoryAsync(int id_kit, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.GetApprovalHistoryAsync(id_kit, local_cancel_token);

        public Task<RKitsAndNote[]> GetUploadDocHistoryAsync(int id_kit, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.GetUploadDocHistoryAsync(id_kit, local_cancel_token);

        public Task<string> GetPathToFinishedDocumentationAsync(int id_kit, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.GetPathToFinishedDocumentationAsync(id_kit, local_cancel_token);

        public Task<string> GetPathBasedOnStatusAsync(int id_kit, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.GetPathBasedOnStatusAsync(id_kit, local_cancel_token);

        /// <summary>
        /// The kits of every stage of the project.
        /// </summary>
        public async Task<CommonProjectKit[]> GetAllKitAsync(CancellationToken local_cancel_token)
        {
            // Stages are fetched for IdProject. Stages without an Id are skipped. Each stage is
            // queried in turn and awaited, so the result keeps stage order. A null stage list or
            // kit list counts as empty.
            CommonProjectStage[] stages = await CoreLogicFactory.Main.GetStagesAsync(IdProject, false, local_cancel_token).ConfigureAwait(false);
            List<CommonProjectKit> kits = new List<CommonProjectKit>();
            foreach (CommonProjectStage stage in (stages ?? new CommonProjectStage[0]).Where(stage => stage.Id.HasValue))
                kits.AddRange(await GetKitsByProjectStageIdAsync(stage.Id.Value, local_cancel_token).ConfigureAwait(false) ?? new CommonProjectKit[0]);
            return kits.ToArray();
        }

        /// <summary>
        /// The earliest creation time of the files in the kit's folder, or null if it holds none.
        /// </summary>
        public async Task<DateTime?> GetDateTimeCreateFirstFileByIdKitAsync(int id_kit, CancellationToken local_cancel_token)
        {
            string path = await GetPathBasedOnStatusAsync(id_kit, local_cancel_token).ConfigureAwait(false);
            // With no path the server is not asked for the folder, and the result is null.
            if (string.IsNullOrEmpty(path)) return null;
            CommonFileSystemEntryFileManager entry = await CoreLogicFactory.Main.GetFileSystemEntryAsync(path, local_cancel_token).ConfigureAwait(false);
            return FirstFileCreation(entry);
        }

        /// <summary>
        /// Works recursively. A file gives its own creation time. A directory gives the minimum
        /// over its children, and Min on nullable DateTime skips nulls. Example: a folder with
        /// files made at 10:00 and 09:30 and an empty subfolder gives 09:30. An empty folder gives
        /// null.
        /// </summary>
        internal static DateTime? FirstFileCreation(CommonFileSystemEntryFileManager entry)
        {
            if (entry == null) return null;
            if (!entry.IsDirectory) return entry.CreationDateTime;
            return (entry.CommonFileSystemEntriesFileManager ?? new CommonFileSystemEntryFileManager[0])
                .Select(FirstFileCreation).Min();
        }

        public Task<CommonMoveFileInfo[]> SortPreviewAsync(int[] id_files, int id_kit, Guid? guid, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.SortPreviewAsync(id_files, id_kit, guid, local_cancel_token);

        public Task SortAndLoadAsync(int[] id_files, int id_kit, string comment, Guid? guid, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.SortAndLoadAsync(id_files, id_kit, comment, guid, local_cancel_token);

        public Task<CommonFileSorterConfiguration[]> GetConfigurationsAsync(CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.GetConfigurationsAsync(local_cancel_token);

        public Task<CommonProjectKit.LetterAndResponseLetter[]> GetLettersAndResponseLettersAsync(int id_kit, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.GetLettersAndResponseLettersAsync(id_kit, local_cancel_token);

        /// <summary>
        /// The project id comes from this instance, not from the caller.
        /// </summary>
        public Task AddUsersResponsesAsync(int id_letter, string questions, string answers, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.AddUsersResponsesAsync(IdProject, id_letter, questions, answers, local_cancel_token);

        /// <summary>
        /// Main takes the response id before the project id here. The delete call below takes the
        /// ids first and the project last; keep each order as it is.
        /// </summary>
        public Task EditUsersResponsesAsync(int id_user_response, string questions, string answers, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.EditUsersResponsesAsync(id_user_response, IdProject, questions, answers, local_cancel_token);

        public Task DeleteUserResponsesAsync(int[] ids_responses, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.DeleteUserResponsesAsync(ids_responses, IdProject, local_cancel_token);

        public Task<CommonUserResponse[]> GetUserResponsesByLetterIdAsync(int id_letter, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.GetUserResponsesByLetterIdAsync(id_letter, local_cancel_token);

        public Task CreateFinalLetterResponseAsync(int id_letter, int[] id_file_attachments, string letter_number, string external_number, string body,
            string theme, string name_recipient, DateTime create_date_time, bool notify_outgoing, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.CreateFinalLetterResponseAsync(IdProject, id_letter, id_file_attachments, letter_number, external_number, body, theme,
                name_recipient, create_date_time, notify_outgoing, local_cancel_token);

        public Task<CommonProjectKit.LetterAndResponseLetter[]> GetAllLettersAndResponseLettersForProjectAsync(CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.GetLettersAndResponseLettersByIdProjectAsync(IdProject, local_cancel_token);

        public Task<string> GetPathToDraftDirAsync(int id_kit, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.GetPathToDraftDirAsync(id_kit, local_cancel_token);

        public Task<CommonUser[]> GetUsersEditByIdKitAsync(int id_kit, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.GetUsersEditByIdKitAsync(id_kit, local_cancel_token);

        public Task<UserContribution[]> GetUsersContributionByIdKitAsync(int id_kit, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.GetUsersContributionByIdKitAsync(id_kit, local_cancel_token);

        public Task<CommonProjectKit.MatchingUser[]> GetMatchingUserAsync(int id_kit, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.GetMatchingUserAsync(id_kit, local_cancel_token);

        public Task RenumberingKitsAsync(RenumberingKitValue[] project_kits, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.RenumberingKitsAsync(project_kits, local_cancel_token);

        public Task<CommonProjectKit> GetKitByPathAsync(string path_s, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.GetKitByPathAsync(path_s, local_cancel_token);

        public Task EditResponsibleUserAsync(int id_kit, IEnumerable<int> id_new_responsible_user, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.EditResponsibleUserAsync(id_kit, id_new_responsible_user?.ToArray(), local_cancel_token);

        public Task EditExecutorUserAsync(int id_kit, IEnumerable<int> id_new_executor_user, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.EditExecutorUserAsync(id_kit, id_new_executor_user?.ToArray(), local_cancel_token);

        public Task ReplaceMatchingUserAsync(int id_kit, int id_new_matching_user, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.ReplaceMatchingUserAsync(id_kit, id_new_matching_user, local_cancel_token);

        public Task<CommonUser[]> GetResponsibleUsersByIdKitAsync(int id_kit, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.GetResponsibleUsersByIdKitAsync(id_kit, local_cancel_token);

        public Task<CommonUser[]> GetExecutorUsersByIdKitAsync(int id_kit, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.GetExecutorUsersByIdKitAsync(id_kit, local_cancel_token);

        /// <summary>
        /// The name comes last in this signature but is passed before the token.
        /// </summary>
        public Task<int> CreateKitSeparatorAsync(int id_stage, ushort index_number, CancellationToken local_cancel_token, string name) =>
            CoreLogicFactory.Main.CreateKitSeparatorAsync(id_stage, index_number, name, local_cancel_token);

        public Task EditKitSeparatorAsync(int id_kit_separator, ushort index_number, string new_name, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.EditKitSeparatorAsync(id_kit_separator, index_number, new_name, local_cancel_token);

        public Task DeleteKitSeparatorAsync(int id_kit_separator, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.DeleteKitSeparatorAsync(id_kit_separator, local_cancel_token);

        public Task DeleteKitAsync(int id_kit, CancellationToken local_cancel_token) => CoreLogicFactory.Main.DeleteKitAsync(id_kit, local_cancel_token);

        public Task<CommonKitSeparator[]> GetKitSeparatorsByProjectStageIdAsync(int id_stage, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.GetKitSeparatorsByProjectStageIdAsync(id_stage, local_cancel_token);

        public Task RollBackChangesAsync(int id_kit, CancellationToken local_cancel_token) => CoreLogicFactory.Main.RollBackChangesAsync(id_kit, local_cancel_token);

        /// <summary>
        /// The project id comes from this instance.
        /// </summary>
        public Task SetDefaultDateAsync(int id_stage, DateTime default_date, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.SetDefaultDateAsync(IdProject, id_stage, default_date, local_cancel_token);

        public Task AddKitsToSeparatorAsync(int? id_separator, int[] id_kits, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.AddKitsToSeparatorAsync(id_separator, id_kits, local_cancel_token);

        public Task<CommonProjectKit> GetKitByIdAsync(int id_kit, CancellationToken local_cancel_token) => CoreLogicFactory.Main.GetKitByIdAsync(id_kit, local_cancel_token);

        public Task<BrandKit[]> GetAllBrandKitsAsync(CancellationToken local_cancel_token) => CoreLogicFactory.Main.GetAllBrandKitsAsync(local_cancel_token);

        /// <summary>
        /// Writes the kits to a template file that LoadTemplateAsync reads back.
        /// </summary>
        public async Task SaveTemplateAsync(CommonProjectKit[] common_project_kits, string path_s, CancellationToken local_cancel_token)
        {
            // Serialising comes first, then the cancellation check, so a cancelled call leaves the
            // file untouched. After the check the synchronous write runs to the end and replaces
            // any existing file whole.
            byte[] body = await common_project_kits.BinarySerializationAsync().ConfigureAwait(false);
            local_cancel_token.ThrowIfCancellationRequested();
            File.WriteAllBytes(path_s, body);
        }

        /// <summary>
        /// The whole file is read synchronously, and the token is not checked before or after.
        /// </summary>
        public async Task<CommonProjectKit[]> LoadTemplateAsync(string path_s, CancellationToken local_cancel_token) =>
            await File.ReadAllBytes(path_s).BinaryDeSerializationAsync<CommonProjectKit[]>().ConfigureAwait(false);

        /// <summary>
        /// Creates a kit in the stage for each template kit, numbered after index_number (the
        /// stage's highest index so far).
        /// </summary>
        public async Task ApplyTemplateAsync(int id_project_stage, IEnumerable<CommonProjectKit> common_project_kits, CancellationToken local_cancel_token,
            ushort index_number = 0)
        {
            // The pre-increment gives the first kit index_number + 1: with 5 and three kits the
            // indices are 6, 7 and 8. Only Code and Name are taken from each template kit, and no
            // separator is set. Each kit is created and awaited before the next. If one fails, the
            // kits created before it remain. In an unchecked context the ushort wraps from 65535
            // to 0.
            foreach (CommonProjectKit kit in common_project_kits)
                await CreateProjectKitAsync(id_project_stage, kit.Code, kit.Name, ++index_number, null, local_cancel_token).ConfigureAwait(false);
        }

        /// <summary>
        /// Create and edit rights are asked for this project only. The sorter check below takes no
        /// project.
        /// </summary>
        public Task<bool> CanCreateKitAsync(CancellationToken local_cancel_token) => CoreLogicFactory.Main.CanCreateKitAsync(IdProject, local_cancel_token);

        public Task<bool> CanEditKitAsync(CancellationToken local_cancel_token) => CoreLogicFactory.Main.CanEditKitAsync(IdProject, local_cancel_token);

        public Task<bool> CanCancelSorterAsync(CancellationToken local_cancel_token) => CoreLogicFactory.Main.CanCancelSorterAsync(local_cancel_token);

        /// <summary>
        /// The token comes first in this signature, and the kit id is passed first to Main.
        /// </summary>
        public Task<bool> CanEditMatchingUsersAsync(CancellationToken local_cancel_token, int id_kit) =>
            CoreLogicFactory.Main.CanEditMatchingUsersAsync(id_kit, local_cancel_token);

        public Task<bool> CanReplaceMatchingUsersAsync(int id_kit, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.CanReplaceMatchingUsersAsync(id_kit, local_cancel_token);
    }
}
