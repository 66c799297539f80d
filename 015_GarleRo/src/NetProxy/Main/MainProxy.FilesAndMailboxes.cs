/*
 * Forwards file-system, permission, project-milestone and mailbox requests to a remote
 * MainHostClient service, with one asynchronous wrapper per service call. Each wrapper hands a
 * lambda and the caller's cancellation token to the inherited UseServiceReferenceAsync. The lambda
 * awaits the matching client method and stores its result in a local declared before the call, and
 * the wrapper then returns that local. The client methods take no token, so cancellation reaches
 * them only through UseServiceReferenceAsync. Most wrappers put a debug log line, tagged with
 * this.token, before and after the call: one with the arguments and one with the result.
 */
using GarleRo.MainService;
using Extensions.AbstractClasses;
using Extensions.Attributes;
using Extensions.CommonTypes.FileType;
using Extensions.CommonTypes.LetterType;
using Extensions.CommonTypes.ProjectMilestone;
using Extensions.Logger;
using Microsoft.Win32;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace GarleRo.NetProxy.Main
{
    public partial class MainProxy : BaseProxy<MainHostClient>
    {
        #region Используемое Api
        #region Основное
        #region DeleteProofAsync
        /// <summary>
        /// Sends the milestone action to the service and returns the object produced by the service
        /// call, not the argument passed in. This wrapper and CanEditProjectMilestoneTableAsync
        /// write no debug log lines, unlike the others in this file.
        /// </summary>
        public async Task<CommonProjectMilestoneAction> DeleteProofAsync(CommonProjectMilestoneAction project_milestone_action,
           CancellationToken local_cancel_token)
        {
            // Set only inside the lambda, so the method returns null whenever that assignment is
            // not executed, as well as when the service itself yields null. Callers must therefore
            // be ready for a null result.
            CommonProjectMilestoneAction common_project_milestone_action = null;
            // ConfigureAwait(false) on both awaits means the code after them does not resume on
            // the captured synchronization context, such as a WPF UI thread. A caller that touches
            // UI objects after awaiting this method needs its own await to run on that context.
            await base.UseServiceReferenceAsync(async (p_client) =>
            {
                common_project_milestone_action = await p_client.DeleteProofAsync(project_milestone_action)
                .ConfigureAwait(continueOnCapturedContext: false);
            }, local_cancel_token)
            .ConfigureAwait(continueOnCapturedContext: false);
            return common_project_milestone_action;
        }
        #endregion

        #region CanEditProjectMilestoneTableAsync
        /// <summary>
        /// Reports whether the service lets the milestone table of project id_project be edited.
        /// </summary>
        public async Task<bool> CanEditProjectMilestoneTableAsync(int id_project, CancellationToken local_cancel_token)
        {
            // The default false is also the result when the lambda's assignment never runs. A
            // false result on its own does not separate "not editable" from a call whose body did
            // not complete.
            bool b = false;
            await base.UseServiceReferenceAsync(async (p_client) =>
            {
                b = await p_client.CanEditProjectMilestoneTableAsync(id_project)
                .ConfigureAwait(continueOnCapturedContext: false);
            }, local_cancel_token)
            .ConfigureAwait(continueOnCapturedContext: false);
            return b;
        }
        #endregion
        #endregion

        #region FileManipulationsApi
        #region GetFileSystemEntryAsync
        /// <summary>
        /// Looks up one file-system entry by its path string and returns what the service yields
        /// for it, or null if the assignment inside the lambda is not reached.
        /// </summary>
        public async Task<CommonFileSystemEntryFileManager> GetFileSystemEntryAsync(String path_s,
           CancellationToken local_cancel_token)
        {
            // The triple braces print this.token wrapped in literal braces: a token of abc gives
            // "{abc} Начало ...". The CancellationToken struct does not override ToString, so it
            // is logged as its type name and not its cancellation state.
            Log.Instance.ForMethod().Debug($"{{{this.token}}} Начало {nameof(GetFileSystemEntryAsync)}: String {nameof(path_s)}={path_s}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            // Starts as null and is replaced only by the service result, so the exit log and the
            // return value both show null if the call body does not assign it.
            CommonFileSystemEntryFileManager file_system_entry = null;
            await base.UseServiceReferenceAsync(async (p_client) =>
            {
                // The path is forwarded unchanged. Any normalisation or validation of path_s
                // happens on the service side, not here.
                file_system_entry = await p_client.GetFileSystemEntryAsync(path_s).ConfigureAwait(continueOnCapturedContext: false);
            }, local_cancel_token).ConfigureAwait(continueOnCapturedContext: false);

            // Reached only when the awaited call finishes without throwing. An exception leaves
            // the method before this line, so an entry line with no matching exit line in the log
            // marks a failed call.
            Log.Instance.ForMethod().Debug($"{{{this.token}}} Выход {nameof(GetFileSystemEntryAsync)}: Return {nameof(file_system_entry)}={file_system_entry}");

            return file_system_entry;
        }
        #endregion

        #region GetFileSystemEntryByIdAsync
        /// <summary>
        /// Same shape as GetFileSystemEntryAsync, but the entry is identified by its numeric id
        /// rather than by path.
        /// </summary>
        public async Task<CommonFileSystemEntryFileManager> GetFileSystemEntryByIdAsync(Int32 id_file,
           CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{this.token}}} Начало {nameof(GetFileSystemEntryByIdAsync)}: Int32 {nameof(id_file)}={id_file}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            CommonFileSystemEntryFileManager file_system_entry = null;
            await base.UseServiceReferenceAsync(async (p_client) =>
            {
                // id_file goes to the service as given. No range check is made here, so zero or
                // negative ids reach the service unchanged.
                file_system_entry = await p_client.GetFileSystemEntryByIdAsync(id_file).ConfigureAwait(continueOnCapturedContext: false);
            }, local_cancel_token).ConfigureAwait(continueOnCapturedContext: false);

            Log.Instance.ForMethod().Debug($"{{{this.token}}} Выход {nameof(GetFileSystemEntryByIdAsync)}: Return {nameof(file_system_entry)}={file_system_entry}");

            return file_system_entry;
        }
        #endregion

        #region CopyFileAsync
        /// <summary>
        /// The token is the third parameter and replace the last, while the client's CopyAsync
        /// takes (old_path, new_path, replace). Callers must pass arguments in this wrapper's
        /// order, not the client's.
        /// </summary>
        public async Task CopyFileAsync(String old_path,
          String new_path,
          CancellationToken local_cancel_token,
          bool replace)
        {
            Log.Instance.ForMethod().Debug($"{{{this.token}}} Начало {nameof(CopyFileAsync)}: String {nameof(old_path)}={old_path}; String {nameof(new_path)}={new_path}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token}; Boolean {nameof(replace)}={replace};");

            await base.UseServiceReferenceAsync(async (p_client) =>
            {
                // replace is forwarded as is. What happens when new_path already exists is decided
                // by the service's CopyAsync.
                await p_client.CopyAsync(old_path, new_path, replace).ConfigureAwait(continueOnCapturedContext: false);
            }, local_cancel_token).ConfigureAwait(continueOnCapturedContext: false);

            Log.Instance.ForMethod().Debug($"{{{this.token}}} Выход {nameof(CopyFileAsync)}: Return void");
        }
        #endregion

        #region MoveFileAsync
        /// <summary>
        /// Mirrors CopyFileAsync exactly, including parameter order, and differs only in calling
        /// the client's MoveAsync.
        /// </summary>
        public async Task MoveFileAsync(String old_path,
           String new_path,
           CancellationToken local_cancel_token,
           bool replace)
        {
            Log.Instance.ForMethod().Debug($"{{{this.token}}} Начало {nameof(MoveFileAsync)}: String {nameof(old_path)}={old_path}; String {nameof(new_path)}={new_path}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token}; Boolean {nameof(replace)}={replace};");

            await base.UseServiceReferenceAsync(async (p_client) =>
            {
                // As with copying, the effect of replace on an existing target is left entirely to
                // the service.
                await p_client.MoveAsync(old_path, new_path, replace).ConfigureAwait(continueOnCapturedContext: false);
            }, local_cancel_token).ConfigureAwait(continueOnCapturedContext: false);

            Log.Instance.ForMethod().Debug($"{{{this.token}}} Выход {nameof(MoveFileAsync)}: Return void");
        }
        #endregion

        #region GetFileEditInfosAsync 
        /// <summary>
        /// The plural wrapper name maps to the singular client method GetFileEditInfoAsync, which
        /// still returns an array of CommonFileEditInfo for the file id.
        /// </summary>
        public async Task<CommonFileEditInfo[]> GetFileEditInfosAsync(Int32 id_file,
           CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{this.token}}} Начало {nameof(GetFileEditInfosAsync)}: Int32 {nameof(id_file)}={id_file}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            CommonFileEditInfo[] common_file_edit_infos = null;
            await base.UseServiceReferenceAsync(async (p_client) =>
            {
                common_file_edit_infos = await p_client.GetFileEditInfoAsync(id_file).ConfigureAwait(continueOnCapturedContext: false);
            }, local_cancel_token).ConfigureAwait(continueOnCapturedContext: false);

            // Interpolating an array calls Object.ToString, which prints the array's type name, so
            // this line records neither the item count nor the items. A null result prints as an
            // empty value.
            Log.Instance.ForMethod().Debug($"{{{this.token}}} Выход {nameof(GetFileEditInfosAsync)}: Return {nameof(common_file_edit_infos)}={common_file_edit_infos}");

            return common_file_edit_infos;
        }
        #endregion

        #region DeleteFileAsync 
        /// <summary>
        /// Its token parameter is named cancellation_token rather than local_cancel_token, but it
        /// is used the same way: only UseServiceReferenceAsync receives it.
        /// </summary>
        public async Task DeleteFileAsync(String file_path, CancellationToken cancellation_token)
        {
            Log.Instance.ForMethod().Debug($"{{{this.token}}} Начало {nameof(DeleteFileAsync)}: String {nameof(file_path)}={file_path}; CancellationToken {nameof(cancellation_token)}={cancellation_token};");

            await base.UseServiceReferenceAsync(async (p_client) =>
            {
                // The client DeleteAsync receives just the path. No confirmation or result comes
                // back, so success is known only from the absence of an exception.
                await p_client.DeleteAsync(file_path).ConfigureAwait(continueOnCapturedContext: false);
            }, cancellation_token).ConfigureAwait(continueOnCapturedContext: false);

            Log.Instance.ForMethod().Debug($"{{{this.token}}} Выход {nameof(DeleteFileAsync)}: Return void");
        }
        #endregion

        #region UnSubscribeRefreshAsync
        /// <summary>
        /// Asks the service to stop refresh notifications for directory id_dir. It returns nothing,
        /// so callers cannot tell from the result whether a subscription existed.
        /// </summary>
        public async Task UnSubscribeRefreshAsync(Int32 id_dir, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{this.token}}} Начало {nameof(UnSubscribeRefreshAsync)}: Int32 {nameof(id_dir)}={id_dir}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            await base.UseServiceReferenceAsync(async (p_client) =>
            {
                // An id that was never subscribed is passed to the service like any other. How it
                // responds is not handled here.
                await p_client.UnSubscribeRefreshAsync(id_dir).ConfigureAwait(continueOnCapturedContext: false);
            }, local_cancel_token).ConfigureAwait(continueOnCapturedContext: false);

            Log.Instance.ForMethod().Debug($"{{{this.token}}} Выход {nameof(UnSubscribeRefreshAsync)}: Return void");
        }
        #endregion

        #region GetPreviousVersionsAsync 
        /// <summary>
        /// Returns the same element type as GetFileEditInfosAsync but calls the service's
        /// GetPreviousVersionsAsync. The two calls are separate requests, and nothing here merges
        /// or caches their results.
        /// </summary>
        public async Task<CommonFileEditInfo[]> GetPreviousVersionsAsync(Int32 id_file,
           CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{this.token}}} Начало {nameof(GetPreviousVersionsAsync)}: Int32 {nameof(id_file)}={id_file}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            CommonFileEditInfo[] common_file_edit_infos = null;
            await base.UseServiceReferenceAsync(async (p_client) =>
            {
                // Stays null unless the service call completes and assigns it. Callers should
                // check for null before reading the array.
                common_file_edit_infos = await p_client.GetPreviousVersionsAsync(id_file).ConfigureAwait(continueOnCapturedContext: false);
            }, local_cancel_token).ConfigureAwait(continueOnCapturedContext: false);

            Log.Instance.ForMethod().Debug($"{{{this.token}}} Выход {nameof(GetPreviousVersionsAsync)}: Return {nameof(common_file_edit_infos)}={common_file_edit_infos}");

            return common_file_edit_infos;
        }
        #endregion

        #region RestorePreviousVersionAsync 
        /// <summary>
        /// new_name comes first and the recoverable entry id second, the same order the client
        /// method uses.
        /// </summary>
        public async Task RestorePreviousVersionAsync(String new_name, Int32 id_recoverable_entry, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{this.token}}} Начало {nameof(RestorePreviousVersionAsync)}: String {nameof(new_name)}={new_name}; Int32 {nameof(id_recoverable_entry)}={id_recoverable_entry}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            await base.UseServiceReferenceAsync(async (p_client) =>
            {
                // Produces no value. Any id of the restored entry has to be fetched afterwards,
                // for example through GetFileSystemEntryAsync.
                await p_client.RestorePreviousVersionAsync(new_name, id_recoverable_entry).ConfigureAwait(continueOnCapturedContext: false);
            }, local_cancel_token).ConfigureAwait(continueOnCapturedContext: false);

            Log.Instance.ForMethod().Debug($"{{{this.token}}} Выход {nameof(RestorePreviousVersionAsync)}: Return void");
        }
        #endregion

        #region EnumerateEntriesAsync
        /// <summary>
        /// Lists entries under base_path. include_dirs is forwarded unchanged, so whether
        /// directories appear in the array is decided by the service.
        /// </summary>
        public async Task<CommonEnumerateEntries[]> EnumerateEntriesAsync(String base_path,
       bool include_dirs, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{this.token}}} Начало {nameof(EnumerateEntriesAsync)}: String {nameof(base_path)}={base_path}; Boolean {nameof(include_dirs)}={include_dirs}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            CommonEnumerateEntries[] entries = null;
            await base.UseServiceReferenceAsync(async (p_client) =>
            {
                // The returned array reference is passed straight back to the caller without
                // copying, filtering or sorting.
                entries = await p_client.EnumerateEntriesAsync(base_path, include_dirs).ConfigureAwait(continueOnCapturedContext: false);
            }, local_cancel_token).ConfigureAwait(continueOnCapturedContext: false);

            Log.Instance.ForMethod().Debug($"{{{this.token}}} Выход {nameof(EnumerateEntriesAsync)}: Return {nameof(entries)}={entries}");

            return entries;
        }
        #endregion

        #region RenameAsync
        /// <summary>
        /// Takes the full path of the existing entry but only a new name, not a new path, and
        /// passes both to the client's RenameAsync in that order.
        /// </summary>
        public async Task RenameAsync(String old_path, String new_name, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{this.token}}} Начало {nameof(RenameAsync)}: String {nameof(old_path)}={old_path}; String {nameof(new_name)}={new_name}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            await base.UseServiceReferenceAsync(async (p_client) =>
            {
                await p_client.RenameAsync(old_path, new_name).ConfigureAwait(continueOnCapturedContext: false);
            }, local_cancel_token).ConfigureAwait(continueOnCapturedContext: false);

            Log.Instance.ForMethod().Debug($"{{{this.token}}} Выход {nameof(RenameAsync)}: Return void");
        }
        #endregion

        #region SearchFilesAsync
        /// <summary>
        /// Searches for search_word within dir_path. Both strings are passed in the same order the
        /// client expects, with no trimming or empty-string check here.
        /// </summary>
        public async Task<CommonFileSystemEntryFileManager[]> SearchFilesAsync(String search_word,
          String dir_path, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{this.token}}} Начало {nameof(SearchFilesAsync)}: String {nameof(search_word)}={search_word}; String {nameof(dir_path)}={dir_path}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            CommonFileSystemEntryFileManager[] entry_file_manager = null;
            await base.UseServiceReferenceAsync(async (p_client) =>
            {
                // An empty search word or directory is not rejected here, so the result for such
                // input depends wholly on the service.
                entry_file_manager = await p_client.SearchFilesAsync(search_word, dir_path).ConfigureAwait(continueOnCapturedContext: false);
            }, local_cancel_token).ConfigureAwait(continueOnCapturedContext: false);

            Log.Instance.ForMethod().Debug($"{{{this.token}}} Выход {nameof(SearchFilesAsync)}: Return {nameof(entry_file_manager)}={entry_file_manager}");

            return entry_file_manager;
        }
        #endregion

        #region GetProjectByIdFileAsync
        /// <summary>
        /// Returns the project id tied to a file as a nullable int. Null means either that the
        /// service gave no project or that the assignment did not run.
        /// </summary>
        public async Task<Int32?> GetProjectByIdFileAsync(Int32 id_file, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{this.token}}} Начало {nameof(GetProjectByIdFileAsync)}: Int32 {nameof(id_file)}={id_file}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            Int32? id_project = null;
            await base.UseServiceReferenceAsync(async (p_client) =>
            {
                id_project = await p_client.GetProjectByIdFileAsync(id_file).ConfigureAwait(continueOnCapturedContext: false);
            }, local_cancel_token).ConfigureAwait(continueOnCapturedContext: false);
            // A null Int32? interpolates as an empty string, so a file with no project logs
            // "id_project=" with nothing after it.
            Log.Instance.ForMethod().Debug($"{{{this.token}}} Выход {nameof(GetProjectByIdFileAsync)}: Return {nameof(id_project)}={id_project}");

            return id_project;
        }
        #endregion
        #endregion

        #region PermissionApi
        #region GetPermissionByIdFileAsync
        /// <summary>
        /// Fetches the permission entries attached to a file as an array of BasePermissionUnion,
        /// passed back exactly as the service returns it.
        /// </summary>
        public async Task<BasePermissionUnion[]> GetPermissionByIdFileAsync(Int32 id_file, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{this.token}}} Начало {nameof(GetPermissionByIdFileAsync)}: Int32 {nameof(id_file)}={id_file}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            BasePermissionUnion[] base_permission_unions = null;
            await base.UseServiceReferenceAsync(async (p_client) =>
            {
                base_permission_unions = await p_client.GetPermissionByIdFileAsync(id_file).ConfigureAwait(continueOnCapturedContext: false);
            }, local_cancel_token).ConfigureAwait(continueOnCapturedContext: false);
            Log.Instance.ForMethod().Debug($"{{{this.token}}} Выход {nameof(GetPermissionByIdFileAsync)}: Return {nameof(base_permission_unions)}={base_permission_unions}");

            return base_permission_unions;
        }
        #endregion

        #region IsInheritanceEnabledAsync
        /// <summary>
        /// Asks whether permission inheritance is switched on for the file. False is both the
        /// default and a real answer.
        /// </summary>
        public async Task<Boolean> IsInheritanceEnabledAsync(Int32 id_file, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{this.token}}} Начало {nameof(IsInheritanceEnabledAsync)}: Int32 {nameof(id_file)}={id_file}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            Boolean is_inheritance = false;
            await base.UseServiceReferenceAsync(async (p_client) =>
            {
                // Only this assignment changes is_inheritance from false, so true is returned only
                // when the service call completes with true.
                is_inheritance = await p_client.IsInheritanceEnabledAsync(id_file).ConfigureAwait(continueOnCapturedContext: false);
            }, local_cancel_token).ConfigureAwait(continueOnCapturedContext: false);
            Log.Instance.ForMethod().Debug($"{{{this.token}}} Выход {nameof(IsInheritanceEnabledAsync)}: Return {nameof(is_inheritance)}={is_inheritance}");

            return is_inheritance;
        }
        #endregion

        #region EnabledInheritanceAsync 
        /// <summary>
        /// Although it returns a permission array like GetPermissionByIdFileAsync, it calls the
        /// service's EnabledInheritanceAsync and returns that call's array, not a separately
        /// fetched list.
        /// </summary>
        public async Task<BasePermissionUnion[]> EnabledInheritanceAsync(Int32 id_file, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{this.token}}} Начало {nameof(EnabledInheritanceAsync)}: Int32 {nameof(id_file)}={id_file}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            BasePermissionUnion[] base_permission_unions = null;
            await base.UseServiceReferenceAsync(async (p_client) =>
            {
                base_permission_unions = await p_client.EnabledInheritanceAsync(id_file).ConfigureAwait(continueOnCapturedContext: false);
            }, local_cancel_token).ConfigureAwait(continueOnCapturedContext: false);
            Log.Instance.ForMethod().Debug($"{{{this.token}}} Выход {nameof(EnabledInheritanceAsync)}: Return {nameof(base_permission_unions)}={base_permission_unions}");

            return base_permission_unions;
        }
        #endregion

        #region CanSetFilePermissionsAsync 
        /// <summary>
        /// Reports whether the current connection may change the file's permissions. The default
        /// false is returned if the call body does not assign a value.
        /// </summary>
        public async Task<Boolean> CanSetFilePermissionsAsync(Int32 id_file, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{this.token}}} Начало {nameof(CanSetFilePermissionsAsync)}: Int32 {nameof(id_file)}={id_file}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            Boolean can = false;
            await base.UseServiceReferenceAsync(async (p_client) =>
            {
                can = await p_client.CanSetFilePermissionsAsync(id_file).ConfigureAwait(continueOnCapturedContext: false);
            }, local_cancel_token).ConfigureAwait(continueOnCapturedContext: false);
            Log.Instance.ForMethod().Debug($"{{{this.token}}} Выход {nameof(CanSetFilePermissionsAsync)}: Return {nameof(can)}={can}");

            return can;
        }
        #endregion

        #region SetPermissionByIdFileAsync
        /// <summary>
        /// Sends the caller's permission array for the file and returns the array the service
        /// responds with. Callers that need the stored state should use the return value rather
        /// than their input array.
        /// </summary>
        public async Task<BasePermissionUnion[]> SetPermissionByIdFileAsync(Int32 id_file,
          BasePermissionUnion[] permission_unions, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{this.token}}} Начало {nameof(SetPermissionByIdFileAsync)}: Int32 {nameof(id_file)}={id_file}; BasePermissionUnion[] {nameof(permission_unions)}={permission_unions}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            BasePermissionUnion[] base_permission_unions = null;
            await base.UseServiceReferenceAsync(async (p_client) =>
            {
                // permission_unions is handed to the client exactly as received. A null or empty
                // array is not checked here.
                base_permission_unions = await p_client.SetPermissionByIdFileAsync(id_file, permission_unions).ConfigureAwait(continueOnCapturedContext: false);
            }, local_cancel_token).ConfigureAwait(continueOnCapturedContext: false);
            // Both arrays in the entry and exit log lines print only their type names, so the log
            // does not show which permissions were sent or returned.
            Log.Instance.ForMethod().Debug($"{{{this.token}}} Выход {nameof(SetPermissionByIdFileAsync)}: Return {nameof(base_permission_unions)}={base_permission_unions}");

            return base_permission_unions;
        }
        #endregion
        #endregion

        #region LetterManipulationsApi
        #region GetMailboxAsync 
        /// <summary>
        /// Asks the service for a mailbox array without any id or filter argument. Which mailboxes
        /// are included is decided by the service.
        /// </summary>
        public async Task<CommonMailbox[]> GetMailboxAsync(CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{this.token}}} Начало {nameof(GetMailboxAsync)}: CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            CommonMailbox[] common_mailboxs = null;
            await base.UseServiceReferenceAsync(async (p_client) =>
            {
                common_mailboxs = await p_client.GetMailboxAsync().ConfigureAwait(continueOnCapturedContext: false);
            }, local_cancel_token).ConfigureAwait(continueOnCapturedContext: false);

            Log.Instance.ForMethod().Debug($"{{{this.token}}} Выход {nameof(GetMailboxAsync)}: Return {nameof(common_mailboxs)}={common_mailboxs}");

            return common_mailboxs;
        }
        #endregion

        #region GetMailboxByIdAsync
        /// <summary>
        /// Returns a single mailbox for id_mailbox, or null if the service returns none or the
        /// assignment is not reached.
        /// </summary>
        public async Task<CommonMailbox> GetMailboxByIdAsync(Int32 id_mailbox, CancellationToken local_cancel_token)
        {

            Log.Instance.ForMethod().Debug($"{{{this.token}}} Начало {nameof(GetMailboxByIdAsync)}: Int32 {nameof(id_mailbox)}={id_mailbox}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            CommonMailbox common_mailbox = null;
            await base.UseServiceReferenceAsync(async (p_client) =>
            {
                common_mailbox = await p_client.GetMailboxByIdAsync(id_mailbox).ConfigureAwait(continueOnCapturedContext: false);
            }, local_cancel_token).ConfigureAwait(continueOnCapturedContext: false);

            Log.Instance.ForMethod().Debug($"{{{this.token}}} Выход {nameof(GetMailboxByIdAsync)}: Return {nameof(common_mailbox)}={common_mailbox}");

            return common_mailbox;
        }
        #endregion

        #region GetLettersAsync
        /// <summary>
        /// Reads letters from a mailbox. Direction, starting_id and count are nullable and
        /// forwarded unchanged, so a null in any of them reaches the service as null and its
        /// meaning is decided there.
        /// </summary>
        public async Task<CommonLetter[]> GetLettersAsync(Int32 id_mailbox, CommonLetter.LDirection? l_direction,
        Int32? starting_id, Int32? count, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{this.token}}} Начало {nameof(GetLettersAsync)}: Int32 {nameof(id_mailbox)}={id_mailbox}; CommonLetter.LDirection? {nameof(l_direction)}={l_direction}; Int32? {nameof(starting_id)}={starting_id}; Int32? {nameof(count)}={count}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            CommonLetter[] common_letters = null;
            await base.UseServiceReferenceAsync(async (p_client) =>
            {
                // The arguments are passed in the same order as this method's parameters, and
                // nothing here clamps count or checks starting_id against the mailbox.
                common_letters = await p_client.GetLettersAsync(id_mailbox, l_direction,
                    starting_id, count).ConfigureAwait(continueOnCapturedContext: false);
            }, local_cancel_token).ConfigureAwait(continueOnCapturedContext: false);

            Log.Instance.ForMethod().Debug($"{{{this.token}}} Выход {nameof(GetLettersAsync)}: Return {nameof(common_letters)}={common_letters}");

            return common_letters;
        }
        #endregion

        #region GetLetterAsync
        /// <summary>
        /// Unlike GetLettersAsync, the direction here is not nullable, so callers must always
        /// choose one to fetch a single letter by id.
        /// </summary>
        public async Task<CommonLetter> GetLetterAsync(Int32 id_letter, CommonLetter.LDirection l_direction,
        CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{this.token}}} Начало {nameof(GetLetterAsync)}: Int32 {nameof(id_letter)}={id_letter}; CommonLetter.LDirection {nameof(l_direction)}={l_direction}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            CommonLetter common_letter = null;
            await base.UseServiceReferenceAsync(async (p_client) =>
            {
                common_letter = await p_client.GetLetterAsync(id_letter, l_direction).ConfigureAwait(continueOnCapturedContext: false);
            }, local_cancel_token).ConfigureAwait(continueOnCapturedContext: false);

            Log.Instance.ForMethod().Debug($"{{{this.token}}} Выход {nameof(GetLetterAsync)}: Return {nameof(common_letter)}={common_letter}");

            return common_letter;
        }
        #endregion

        #region GetBodyLetterByIdAsync
        /// <summary>
        /// Fetches only the body text of a letter as a string, apart from the letter object that
        /// GetLetterAsync returns.
        /// </summary>
        public async Task<String> GetBodyLetterByIdAsync(Int32 id_letter, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{this.token}}} Начало {nameof(GetBodyLetterByIdAsync)}: Int32 {nameof(id_letter)}={id_letter}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            String body_s = null;
            await base.UseServiceReferenceAsync(async (p_client) =>
            {
                body_s = await p_client.GetBodyLetterByIdAsync(id_letter).ConfigureAwait(continueOnCapturedContext: false);
            }, local_cancel_token).ConfigureAwait(continueOnCapturedContext: false);

            // Strings interpolate as their content, so this exit line writes the entire letter
            // body into the debug log, and the log entry grows with the letter's size.
            Log.Instance.ForMethod().Debug($"{{{this.token}}} Выход {nameof(GetBodyLetterByIdAsync)}: Return {nameof(body_s)}={body_s}");

            return body_s;
        }
        #endregion

        #region GetBodyFileByIdAsync
        /// <summary>
        /// Downloads a file's content as a byte array in one call. The whole content is held in
        /// memory once the call returns.
        /// </summary>
        public async Task<Byte[]> GetBodyFileByIdAsync(Int32 id_file, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{this.token}}} Начало {nameof(GetBodyFileByIdAsync)}: Int32 {nameof(id_file)}={id_file}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            Byte[] bytes = null;
            await base.UseServiceReferenceAsync(async (p_client) =>
            {
                bytes = await p_client.GetBodyFileByIdAsync(id_file).ConfigureAwait(continueOnCapturedContext: false);
            }, local_cancel_token).ConfigureAwait(continueOnCapturedContext: false);

            // A byte array interpolates as its type name, so file contents never appear in the
            // log, unlike letter bodies.
            Log.Instance.ForMethod().Debug($"{{{this.token}}} Выход {nameof(GetBodyFileByIdAsync)}: Return {nameof(bytes)}={bytes}");

            return bytes;
        }
        #endregion

        #region SendBodyFileAsync
        /// <summary>
        /// Parameters arrive as (bytes, file_name_cl, id_mailbox), but the client call below takes
        /// (bytes, id_mailbox, file_name_cl). Changing either order requires keeping the mapping in
        /// that call correct.
        /// </summary>
        public async Task<Int32?> SendBodyFileAsync(Byte[] bytes, String file_name_cl, Int32 id_mailbox, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{this.token}}} Начало {nameof(SendBodyFileAsync)}: Byte[] {nameof(bytes)}={bytes}; String {nameof(file_name_cl)}={file_name_cl}; Int32 {nameof(id_mailbox)}={id_mailbox}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            Int32? id_i = null;
            await base.UseServiceReferenceAsync(async (p_client) =>
            {
                // Here the mailbox id is passed before the file name, matching the client
                // signature rather than this method's own. The nullable id the service returns is
                // stored in id_i.
                id_i = await p_client.SendBodyFileAsync(bytes, id_mailbox, file_name_cl).ConfigureAwait(continueOnCapturedContext: false);
            }, local_cancel_token).ConfigureAwait(continueOnCapturedContext: false);

            // id_i is logged and returned as received. A null value interpolates as an empty
            // string, and callers must handle a null id.
            Log.Instance.ForMethod().Debug($"{{{this.token}}} Выход {nameof(SendBodyFileAsync)}: Return {nameof(id_i)}={id_i}");

            return id_i;
        }
        #endregion
        #endregion
        #endregion
    }
}
