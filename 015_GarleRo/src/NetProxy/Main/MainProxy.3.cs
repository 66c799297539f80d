using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using GarleRo.MainService;
using Extensions.AbstractClasses;
using Extensions.Attributes;
using Extensions.CommonTypes.GeneralType;
using Extensions.CommonTypes.LetterType;
using Extensions.CommonTypes.ProjectKit;
using Extensions.Helpers.Threading;
using Extensions.Logger;

namespace GarleRo.NetProxy.Main
{
    // Partial для составления оглавления: ctrl + A, shift + alt + F и ctrl + M, O
    public partial class MainProxy : BaseProxy<MainHostClient>
    {
        public async Task<CommonLetter> CreateLetterFromToTALDANEXUsersAsync(CommonLetter.LType l_type, string external_number, string theme, string body, int[] id_file_attachments, int id_mailbox_sender, int id_mailbox_recipient, string hash, CancellationToken local_cancel_token)
        {
            // Every argument is written to the debug log, including the letter body and the hash,
            // so anything passed here ends up in the log at Debug level.
            Log.Instance.ForMethod().Debug($"{{{token}}} Начало {nameof(CreateLetterFromToTALDANEXUsersAsync)}: CommonLetter.LType {nameof(l_type)}={l_type}; String {nameof(external_number)}={external_number}; String {nameof(theme)}={theme}; String {nameof(body)}={body}; Int32[] {nameof(id_file_attachments)}={id_file_attachments}; Int32 {nameof(id_mailbox_sender)}={id_mailbox_sender}; Int32 {nameof(id_mailbox_recipient)}={id_mailbox_recipient}; String {nameof(hash)}={hash}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            // Starts as null so that the exit log and the return show null when the service call
            // never assigns a value.
            CommonLetter common_letter = null;

            // The result is captured by assigning to a local inside the lambda, because
            // UseServiceReferenceAsync returns no value; if the call fails or is cancelled before
            // the assignment, the local keeps its initial null.
            await UseServiceReferenceAsync(async p_client => common_letter = await p_client.CreateLettersFromToTALDANEXUsersAsync(l_type, external_number, theme, body, id_file_attachments, id_mailbox_sender, id_mailbox_recipient, hash).ConfigureAwait(false), local_cancel_token).ConfigureAwait(false);

            Log.Instance.ForMethod().Debug($"{{{token}}} Выход {nameof(CreateLetterFromToTALDANEXUsersAsync)}: Return {nameof(common_letter)}={common_letter}");

            return common_letter;
        }

        /// <summary>
        /// The cancellation token sits in the middle of the parameter list, before letter_number,
        /// create_date_time and notify_outgoing, so positional callers must keep that order.
        /// </summary>
        public async Task<CommonLetter> CreateLetterByManagerAsync(CommonLetter.LType l_type, string external_number, CommonLetter.LDirection l_direction, string theme, string body, int[] id_file_attachments, int id_mailbox, string hash, string name_sender, string name_recipient, CancellationToken local_cancel_token, string letter_number, DateTime create_date_time, bool notify_outgoing)
        {
            Log.Instance.ForMethod().Debug($"{{{token}}} Начало {nameof(CreateLetterByManagerAsync)}: CommonLetter.LType {nameof(l_type)}={l_type}; String {nameof(external_number)}={external_number}; CommonLetter.LDirection {nameof(l_direction)}={l_direction}; String {nameof(theme)}={theme}; String {nameof(body)}={body}; Int32[] {nameof(id_file_attachments)}={id_file_attachments}; Int32 {nameof(id_mailbox)}={id_mailbox}; String {nameof(hash)}={hash}; String {nameof(name_sender)}={name_sender}; String {nameof(name_recipient)}={name_recipient}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token}; String {nameof(letter_number)}={letter_number}; DateTime {nameof(create_date_time)}={create_date_time}; Boolean {nameof(notify_outgoing)}={notify_outgoing};");

            CommonLetter common_letter = null;

            // The cancellation token goes to UseServiceReferenceAsync only and is not passed to
            // the service method, which receives the remaining arguments in a different order from
            // this signature: letter_number, create_date_time and notify_outgoing come last.
            await UseServiceReferenceAsync(async p_client => common_letter = await p_client.CreateLetterByManagerAsync(l_type, external_number, l_direction, theme, body, id_file_attachments, id_mailbox, hash, name_sender, name_recipient, letter_number, create_date_time, notify_outgoing).ConfigureAwait(false), local_cancel_token).ConfigureAwait(false);

            Log.Instance.ForMethod().Debug($"{{{token}}} Выход {nameof(CreateLetterByManagerAsync)}: Return {nameof(common_letter)}={common_letter}");

            return common_letter;
        }

        public async Task<string> BookLetterNumberAsync(DateTime create_date, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{token}}} Начало {nameof(BookLetterNumberAsync)}: DateTime {nameof(create_date)}={create_date}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            // Null is returned if the service call does not assign a number.
            string letter_number = null;

            // The number comes from the service for the given creation date; this proxy does not
            // cache it or check it for null.
            await UseServiceReferenceAsync(async p_client => letter_number = await p_client.BookLetterNumberAsync(create_date).ConfigureAwait(false), local_cancel_token).ConfigureAwait(false);

            Log.Instance.ForMethod().Debug($"{{{token}}} Выход {nameof(BookLetterNumberAsync)}: Return {nameof(letter_number)}={letter_number}");

            return letter_number;
        }

        /// <summary>
        /// Returns named tuple elements, common_letter and id_kit, while the local below holds an
        /// unnamed tuple array; the names are attached only by the return type.
        /// </summary>
        public async Task<(CommonLetter common_letter, int id_kit)[]> SetReadLetterAsync(int id_letter, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{token}}} Начало {nameof(SetReadLetterAsync)}: Int32 {nameof(id_letter)}={id_letter}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            (CommonLetter, int)[] tuples = null;

            // Each returned pair carries a letter and a kit id; the array is passed on exactly as
            // the service returned it.
            await UseServiceReferenceAsync(async p_client => tuples = await p_client.SetReadLetterAsync(id_letter).ConfigureAwait(false), local_cancel_token).ConfigureAwait(false);

            Log.Instance.ForMethod().Debug($"{{{token}}} Выход {nameof(SetReadLetterAsync)}: Return {nameof(tuples)}={tuples}");

            return tuples;
        }

        public async Task<(CommonUser common_user, bool is_viewed)[]> GetUsersWithReadMarksAsync(int id_letter, int id_mailbox, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{token}}} Начало {nameof(GetUsersWithReadMarksAsync)}: Int32 {nameof(id_letter)}={id_letter}; Int32 {nameof(id_mailbox)}={id_mailbox}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            (CommonUser, bool)[] tuples = null;

            // The mailbox id is passed together with the letter id, so the read marks returned
            // come from the service's view of that mailbox.
            await UseServiceReferenceAsync(async p_client => tuples = await p_client.GetUsersWithReadMarksAsync(id_letter, id_mailbox).ConfigureAwait(false), local_cancel_token).ConfigureAwait(false);

            Log.Instance.ForMethod().Debug($"{{{token}}} Выход {nameof(GetUsersWithReadMarksAsync)}: Return {nameof(tuples)}={tuples}");

            return tuples;
        }

        public async Task<CommonMailbox[]> SearchMailboxFtsAsync(string search_word, int count, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{token}}} Начало {nameof(SearchMailboxFtsAsync)}: String {nameof(search_word)}={search_word}; Int32 {nameof(count)}={count}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            CommonMailbox[] common_mailboxs = null;

            // The count is forwarded unchanged; this proxy applies no bound or check of its own to
            // it or to the search word.
            await UseServiceReferenceAsync(async p_client => common_mailboxs = await p_client.SearchMailboxFtsAsync(search_word, count).ConfigureAwait(false), local_cancel_token).ConfigureAwait(false);

            Log.Instance.ForMethod().Debug($"{{{token}}} Выход {nameof(SearchMailboxFtsAsync)}: Return {nameof(common_mailboxs)}={common_mailboxs}");

            return common_mailboxs;
        }

        public async Task<bool> CanCreateLetterAsync(int id_mailbox, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{token}}} Начало {nameof(CanCreateLetterAsync)}: Int32 {nameof(id_mailbox)}={id_mailbox}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            // The default of false is what the caller sees if the service call does not assign a
            // result.
            bool can = false;

            await UseServiceReferenceAsync(async p_client => can = await p_client.CanCreateLetterAsync(id_mailbox).ConfigureAwait(false), local_cancel_token).ConfigureAwait(false);

            Log.Instance.ForMethod().Debug($"{{{token}}} Выход {nameof(CanCreateLetterAsync)}: Return {nameof(can)}={can}");

            return can;
        }

        public async Task<bool> CanManageLetterAsync(CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{token}}} Начало {nameof(CanManageLetterAsync)}: CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            // Takes no mailbox or letter id, so the answer depends only on what the service
            // resolves for the current connection.
            bool can = false;

            // Same pattern as CanCreateLetterAsync: the result is set only when the awaited
            // service call completes.
            await UseServiceReferenceAsync(async p_client => can = await p_client.CanManageLetterAsync().ConfigureAwait(false), local_cancel_token).ConfigureAwait(false);

            Log.Instance.ForMethod().Debug($"{{{token}}} Выход {nameof(CanManageLetterAsync)}: Return {nameof(can)}={can}");

            return can;
        }

        public async Task<CommonProjectKit[]> GetKitsByProjectStageIdAsync(int id_project_stage, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{token}}} Начало {nameof(GetKitsByProjectStageIdAsync)}: Int32 {nameof(id_project_stage)}={id_project_stage}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            CommonProjectKit[] common_project_kits = null;

            // Returns the service array unchanged, including null if the call did not assign it.
            await UseServiceReferenceAsync(async p_client => common_project_kits = await p_client.GetKitsByProjectStageIdAsync(id_project_stage).ConfigureAwait(false), local_cancel_token).ConfigureAwait(false);

            Log.Instance.ForMethod().Debug($"{{{token}}} Выход {nameof(GetKitsByProjectStageIdAsync)}: Return {nameof(common_project_kits)}={common_project_kits}");

            return common_project_kits;
        }

        public async Task<CommonProjectKit[]> GetObsoleteKitsByProjectStageIdAsync(int id_project_stage, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{token}}} Начало {nameof(GetObsoleteKitsByProjectStageIdAsync)}: Int32 {nameof(id_project_stage)}={id_project_stage}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            CommonProjectKit[] common_project_kits = null;

            // Separate service call from GetKitsByProjectStageIdAsync; this proxy does not merge
            // the two lists.
            await UseServiceReferenceAsync(async p_client => common_project_kits = await p_client.GetObsoleteKitsByProjectStageIdAsync(id_project_stage).ConfigureAwait(false), local_cancel_token).ConfigureAwait(false);

            Log.Instance.ForMethod().Debug($"{{{token}}} Выход {nameof(GetObsoleteKitsByProjectStageIdAsync)}: Return {nameof(common_project_kits)}={common_project_kits}");

            return common_project_kits;
        }

        /// <summary>
        /// Метод для создания комплекта без имени
        /// </summary>
        public async Task<int> CreateProjectKitAsync(int id_project_stage, string code, ushort index_number, int? id_separator, CancellationToken local_cancel_token)
        {
            // The index number is an unsigned 16-bit value, so it can range from 0 to 65535.
            Log.Instance.ForMethod().Debug($"{{{token}}} Начало {nameof(CreateProjectKitAsync)}: Int32 {nameof(id_project_stage)}={id_project_stage}; String {nameof(code)}={code}; UInt16 {nameof(index_number)}={index_number}; Int32? {nameof(id_separator)}={id_separator}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            // Zero is returned when the service call does not assign an id.
            int id = 0;
            // Calls the service method without a name; the named overload below calls
            // CreateProjectKitWithNameAsync instead.
            await UseServiceReferenceAsync(async p_client => id = await p_client.CreateProjectKitAsync(id_project_stage, code, index_number, id_separator).ConfigureAwait(false), local_cancel_token).ConfigureAwait(false);

            Log.Instance.ForMethod().Debug($"{{{token}}} Выход {nameof(CreateProjectKitAsync)}: Return {nameof(id)}={id}");

            return id;
        }

        /// <summary>
        /// Метод для создания комплекта и указанием имени)
        /// </summary>
        public async Task<int> CreateProjectKitAsync(int id_project_stage, string code, string name, ushort index_number, int? id_separator, CancellationToken local_cancel_token)
        {
            // This overload writes no entry or exit log lines, unlike every other method here, so
            // a call to it leaves no trace in the debug log.
            int id_kit = 0;
            // The service method takes the name last, after the separator, while this overload
            // takes it third; keep the argument order when editing either side.
            await UseServiceReferenceAsync(async p_client => id_kit = await p_client.CreateProjectKitWithNameAsync(id_project_stage, code, index_number, id_separator, name).ConfigureAwait(false), local_cancel_token).ConfigureAwait(false);
            return id_kit;
        }

        public async Task EditKitNameAsync(int id, string name, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{token}}} Начало {nameof(EditKitNameAsync)}: Int32 {nameof(id)}={id}; String {nameof(name)}={name}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            await UseServiceReferenceAsync(async p_client => await p_client.EditKitNameAsync(id, name).ConfigureAwait(false), local_cancel_token).ConfigureAwait(false);

            Log.Instance.ForMethod().Debug($"{{{token}}} Выход {nameof(EditKitNameAsync)}: Return void");
        }

        public async Task EditPlannedTermAsync(int id, DateTime planned_term, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{token}}} Начало {nameof(EditPlannedTermAsync)}: Int32 {nameof(id)}={id}; DateTime {nameof(planned_term)}={planned_term}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            await UseServiceReferenceAsync(async p_client => await p_client.EditPlannedTermAsync(id, planned_term).ConfigureAwait(false), local_cancel_token).ConfigureAwait(false);

            Log.Instance.ForMethod().Debug($"{{{token}}} Выход {nameof(EditPlannedTermAsync)}: Return void");
        }

        public async Task EditMatchingUsersAsync(int id, int[] new_id_users, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{token}}} Начало {nameof(EditMatchingUsersAsync)}: Int32 {nameof(id)}={id}; Int32[] {nameof(new_id_users)}={new_id_users}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            // The new user array is sent as given; this proxy neither deduplicates it nor rejects
            // null or empty arrays.
            await UseServiceReferenceAsync(async p_client => await p_client.EditMatchingUsersAsync(id, new_id_users).ConfigureAwait(false), local_cancel_token).ConfigureAwait(false);

            Log.Instance.ForMethod().Debug($"{{{token}}} Выход {nameof(EditMatchingUsersAsync)}: Return void");
        }

        public async Task EditKitCodeAsync(int id, string new_kit_code, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{token}}} Начало {nameof(EditKitCodeAsync)}: Int32 {nameof(id)}={id}; String {nameof(new_kit_code)}={new_kit_code}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            await UseServiceReferenceAsync(async p_client => await p_client.EditKitCodeAsync(id, new_kit_code).ConfigureAwait(false), local_cancel_token).ConfigureAwait(false);

            Log.Instance.ForMethod().Debug($"{{{token}}} Выход {nameof(EditKitCodeAsync)}: Return void");
        }
        /// <summary>
        /// Both arrays are passed to the service as they are, with no length or content checks
        /// here.
        /// </summary>
        public async Task AddChangesAsync(int[] id_kits, int[] id_letters, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{token}}} Начало {nameof(AddChangesAsync)}: Int32[] {nameof(id_kits)}={id_kits}; Int32[] {nameof(id_letters)}={id_letters}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            await UseServiceReferenceAsync(async p_client => await p_client.AddChangesAsync(id_kits, id_letters).ConfigureAwait(false), local_cancel_token).ConfigureAwait(false);

            Log.Instance.ForMethod().Debug($"{{{token}}} Выход {nameof(AddChangesAsync)}: Return void");
        }

        public async Task EditPermissionLettersAsync(int id_kit, int[] id_new_letters, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{token}}} Начало {nameof(EditPermissionLettersAsync)}: Int32 {nameof(id_kit)}={id_kit}; Int32[] {nameof(id_new_letters)}={id_new_letters}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            // The letter ids are sent unchanged for the single kit; any replace-or-append rule
            // belongs to the service.
            await UseServiceReferenceAsync(async p_client => await p_client.EditPermissionLettersAsync(id_kit, id_new_letters).ConfigureAwait(false), local_cancel_token).ConfigureAwait(false);

            Log.Instance.ForMethod().Debug($"{{{token}}} Выход {nameof(EditPermissionLettersAsync)}: Return void");
        }

        public async Task<CommonProjectKit[]> SearchKitsByCodeAsync(string search_words, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{token}}} Начало {nameof(SearchKitsByCodeAsync)}: String {nameof(search_words)}={search_words}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            CommonProjectKit[] common_project_kits = null;

            // The search string goes to the service as one argument; it is not split into words
            // here.
            await UseServiceReferenceAsync(async p_client => common_project_kits = await p_client.SearchKitsByCodeAsync(search_words).ConfigureAwait(false), local_cancel_token).ConfigureAwait(false);

            Log.Instance.ForMethod().Debug($"{{{token}}} Выход {nameof(SearchKitsByCodeAsync)}: Return {nameof(common_project_kits)}={common_project_kits}");

            return common_project_kits;
        }
        public async Task<CommonProjectKit[]> SearchKitsByNameAsync(string search_words, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{token}}} Начало {nameof(SearchKitsByNameAsync)}: String {nameof(search_words)}={search_words}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            CommonProjectKit[] common_project_kits = null;

            await UseServiceReferenceAsync(async p_client => common_project_kits = await p_client.SearchKitsByNameAsync(search_words).ConfigureAwait(false), local_cancel_token).ConfigureAwait(false);

            Log.Instance.ForMethod().Debug($"{{{token}}} Выход {nameof(SearchKitsByNameAsync)}: Return {nameof(common_project_kits)}={common_project_kits}");

            return common_project_kits;
        }
        public async Task SetStatusSuspendedAsync(int id_kit, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{token}}} Начало {nameof(SetStatusSuspendedAsync)}: Int32 {nameof(id_kit)}={id_kit}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            // Suspension and resumption are two separate service calls; this proxy tracks no kit
            // status between them.
            await UseServiceReferenceAsync(async p_client => await p_client.SetStatusSuspendedAsync(id_kit).ConfigureAwait(false), local_cancel_token).ConfigureAwait(false);

            Log.Instance.ForMethod().Debug($"{{{token}}} Выход {nameof(SetStatusSuspendedAsync)}: Return void");
        }
        public async Task ResumeKitAsync(int id_kit, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{token}}} Начало {nameof(ResumeKitAsync)}: Int32 {nameof(id_kit)}={id_kit}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            await UseServiceReferenceAsync(async p_client => await p_client.ResumeKitAsync(id_kit).ConfigureAwait(false), local_cancel_token).ConfigureAwait(false);

            Log.Instance.ForMethod().Debug($"{{{token}}} Выход {nameof(ResumeKitAsync)}: Return void");
        }
        public async Task ApproveKitAsync(int id_kit, bool is_confirm, string comment, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{token}}} Начало {nameof(ApproveKitAsync)}: Int32 {nameof(id_kit)}={id_kit}; Boolean {nameof(is_confirm)}={is_confirm}; String {nameof(comment)}={comment}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            // The confirmation flag and comment go to the service together in a single call, with
            // no check on the comment.
            await UseServiceReferenceAsync(async p_client => await p_client.ApproveKitAsync(id_kit, is_confirm, comment).ConfigureAwait(false), local_cancel_token).ConfigureAwait(false);

            Log.Instance.ForMethod().Debug($"{{{token}}} Выход {nameof(ApproveKitAsync)}: Return void");
        }
        public async Task<CommonApprovalKitHistory[]> GetApprovalHistoryAsync(int id_kit, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{token}}} Начало {nameof(GetApprovalHistoryAsync)}: Int32 {nameof(id_kit)}={id_kit}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            CommonApprovalKitHistory[] common_approval_kit_histories = null;

            await UseServiceReferenceAsync(async p_client => common_approval_kit_histories = await p_client.GetApprovalHistoryAsync(id_kit).ConfigureAwait(false), local_cancel_token).ConfigureAwait(false);

            Log.Instance.ForMethod().Debug($"{{{token}}} Выход {nameof(GetApprovalHistoryAsync)}: Return {nameof(common_approval_kit_histories)}={common_approval_kit_histories}");

            return common_approval_kit_histories;
        }
        public async Task<string> GetPathToFinishedDocumentationAsync(int id_kit, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{token}}} Начало {nameof(GetPathToFinishedDocumentationAsync)}: Int32 {nameof(id_kit)}={id_kit}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            string path = null;

            // Null is returned when the service call does not assign a path.
            await UseServiceReferenceAsync(async p_client => path = await p_client.GetPathToFinishedDocumentationAsync(id_kit).ConfigureAwait(false), local_cancel_token).ConfigureAwait(false);

            Log.Instance.ForMethod().Debug($"{{{token}}} Выход {nameof(GetPathToFinishedDocumentationAsync)}: Return {nameof(path)}={path}");

            return path;
        }
        public async Task<string> GetPathBasedOnStatusAsync(int id_kit, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{token}}} Начало {nameof(GetPathBasedOnStatusAsync)}: Int32 {nameof(id_kit)}={id_kit}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            string path = null;

            // A different service call from GetPathToFinishedDocumentationAsync; both return a
            // path string for the same kit id.
            await UseServiceReferenceAsync(async p_client => path = await p_client.GetPathBasedOnStatusAsync(id_kit).ConfigureAwait(false), local_cancel_token).ConfigureAwait(false);

            Log.Instance.ForMethod().Debug($"{{{token}}} Выход {nameof(GetPathBasedOnStatusAsync)}: Return {nameof(path)}={path}");

            return path;
        }

        /// <summary>
        /// The guid is nullable and is passed through as given, null included.
        /// </summary>
        public async Task<CommonMoveFileInfo[]> SortPreviewAsync(int[] id_files, int id_kit, Guid? guid, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{token}}} Начало {nameof(SortPreviewAsync)}: Int32[] {nameof(id_files)}={id_files}; Int32 {nameof(id_kit)}={id_kit}; Guid? {nameof(guid)}={guid}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            CommonMoveFileInfo[] move_file_infos = null;

            // The result is a list of move descriptions from the service; this proxy moves no
            // files itself.
            await UseServiceReferenceAsync(async p_client => move_file_infos = await p_client.SortPreviewAsync(id_files, id_kit, guid).ConfigureAwait(false), local_cancel_token).ConfigureAwait(false);

            Log.Instance.ForMethod().Debug($"{{{token}}} Выход {nameof(SortPreviewAsync)}: Return {nameof(move_file_infos)}={move_file_infos}");

            return move_file_infos;
        }
    }
}
