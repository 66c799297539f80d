/*
 * Exposes letter, kit and many other main-server operations on MainProxy as awaitable methods,
 * each of which forwards its arguments to one MainHostClient operation. Every call goes through
 * UseServiceReferenceAsync from the base proxy. That helper receives a lambda, which awaits the
 * client operation and stores its result in a captured local, and the caller's cancellation token.
 * The hand-written methods at the top log entry with every argument and exit with the result. The
 * methods in the region instead go through two private UseServiceAsync helpers that log only the
 * member name and the result. Apart from reading token for log lines, the methods share no state
 * and need no call order.
 */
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
using Extensions.Logger;

namespace GarleRo.NetProxy.Main
{
    // Partial для составления оглавления: ctrl + A, shift + alt + F и ctrl + M, O
    public partial class MainProxy : BaseProxy<MainHostClient>
    {
        /// <summary>
        /// Passes all eight values, in the same order, to the client member
        /// CreateLettersFromToTALDANEXUsersAsync and returns the letter it yields. Note that the
        /// client member is spelled with Letters. The cancellation token goes only to
        /// UseServiceReferenceAsync and is never handed to the service operation, so cancellation
        /// reaches only as far as that helper acts on it.
        /// </summary>
        public async Task<CommonLetter> CreateLetterFromToTALDANEXUsersAsync(CommonLetter.LType l_type, string external_number, string theme, string body, int[] id_file_attachments, int id_mailbox_sender, int id_mailbox_recipient, string hash, CancellationToken local_cancel_token)
        {
            // The triple braces around token print literal braces, so a token that prints as 5
            // appears as {5}. id_file_attachments and the CancellationToken have no ToString
            // override, so this line records their type names, such as System.Int32[], and not the
            // attachment ids or the token state.
            Log.Instance.ForMethod().Debug($"{{{token}}} Начало {nameof(CreateLetterFromToTALDANEXUsersAsync)}: CommonLetter.LType {nameof(l_type)}={l_type}; String {nameof(external_number)}={external_number}; String {nameof(theme)}={theme}; String {nameof(body)}={body}; Int32[] {nameof(id_file_attachments)}={id_file_attachments}; Int32 {nameof(id_mailbox_sender)}={id_mailbox_sender}; Int32 {nameof(id_mailbox_recipient)}={id_mailbox_recipient}; String {nameof(hash)}={hash}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            // Starts as null, so if UseServiceReferenceAsync returns without the lambda completing
            // its assignment, the method returns null instead of an unassigned value.
            CommonLetter common_letter = null;

            // The lambda assigns into the captured local, and the result reaches this method only
            // through that variable. ConfigureAwait(false) on both awaits lets the continuations
            // run without returning to the caller's synchronization context.
            await UseServiceReferenceAsync(async p_client => common_letter = await p_client.CreateLettersFromToTALDANEXUsersAsync(l_type, external_number, theme, body, id_file_attachments, id_mailbox_sender, id_mailbox_recipient, hash).ConfigureAwait(false), local_cancel_token).ConfigureAwait(false);

            // The exit line prints the letter through its ToString. A null result leaves nothing
            // after the equals sign, because interpolating null yields an empty string.
            Log.Instance.ForMethod().Debug($"{{{token}}} Выход {nameof(CreateLetterFromToTALDANEXUsersAsync)}: Return {nameof(common_letter)}={common_letter}");

            return common_letter;
        }

        /// <summary>
        /// In this signature local_cancel_token sits before letter_number, create_date_time and
        /// notify_outgoing. The client call leaves the token out and passes those three straight
        /// after name_recipient, so both orders must be kept in step whenever a parameter is added
        /// or moved. Unlike the method above, the service member has the same name as this method.
        /// </summary>
        public async Task<CommonLetter> CreateLetterByManagerAsync(CommonLetter.LType l_type, string external_number, CommonLetter.LDirection l_direction, string theme, string body, int[] id_file_attachments, int id_mailbox, string hash, string name_sender, string name_recipient, CancellationToken local_cancel_token, string letter_number, DateTime create_date_time, bool notify_outgoing)
        {
            // Logs all fourteen parameters. create_date_time is formatted with the current
            // culture, so the same instant can look different in logs from machines with different
            // regional settings.
            Log.Instance.ForMethod().Debug($"{{{token}}} Начало {nameof(CreateLetterByManagerAsync)}: CommonLetter.LType {nameof(l_type)}={l_type}; String {nameof(external_number)}={external_number}; CommonLetter.LDirection {nameof(l_direction)}={l_direction}; String {nameof(theme)}={theme}; String {nameof(body)}={body}; Int32[] {nameof(id_file_attachments)}={id_file_attachments}; Int32 {nameof(id_mailbox)}={id_mailbox}; String {nameof(hash)}={hash}; String {nameof(name_sender)}={name_sender}; String {nameof(name_recipient)}={name_recipient}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token}; String {nameof(letter_number)}={letter_number}; DateTime {nameof(create_date_time)}={create_date_time}; Boolean {nameof(notify_outgoing)}={notify_outgoing};");

            // Stays null, and null is returned, when the callback never assigns a letter.
            CommonLetter common_letter = null;

            // l_direction travels third, right after external_number. Both the proxy and the
            // client put it there, whereas the method above takes no direction at all.
            await UseServiceReferenceAsync(async p_client => common_letter = await p_client.CreateLetterByManagerAsync(l_type, external_number, l_direction, theme, body, id_file_attachments, id_mailbox, hash, name_sender, name_recipient, letter_number, create_date_time, notify_outgoing).ConfigureAwait(false), local_cancel_token).ConfigureAwait(false);

            Log.Instance.ForMethod().Debug($"{{{token}}} Выход {nameof(CreateLetterByManagerAsync)}: Return {nameof(common_letter)}={common_letter}");

            return common_letter;
        }

        /// <summary>
        /// Sends only create_date to the service's BookLetterNumberAsync and returns the string it
        /// produces. The token stays with UseServiceReferenceAsync and never goes to the service.
        /// </summary>
        public async Task<string> BookLetterNumberAsync(DateTime create_date, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{token}}} Начало {nameof(BookLetterNumberAsync)}: DateTime {nameof(create_date)}={create_date}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            // A null result reaches the caller when nothing is assigned, so callers must allow for
            // a missing number.
            string letter_number = null;

            await UseServiceReferenceAsync(async p_client => letter_number = await p_client.BookLetterNumberAsync(create_date).ConfigureAwait(false), local_cancel_token).ConfigureAwait(false);

            // Unlike the array results elsewhere, a string result is logged in full on the exit
            // line.
            Log.Instance.ForMethod().Debug($"{{{token}}} Выход {nameof(BookLetterNumberAsync)}: Return {nameof(letter_number)}={letter_number}");

            return letter_number;
        }

        /// <summary>
        /// Returns the service's array of (letter, kit id) pairs unchanged. The local is declared
        /// with unnamed tuple elements, but tuple element names exist only at compile time, so the
        /// same array is returned under the named type with no conversion step.
        /// </summary>
        public async Task<(CommonLetter common_letter, int id_kit)[]> SetReadLetterAsync(int id_letter, CancellationToken local_cancel_token)
        {
            // Only id_letter and the token are logged. The method has no other inputs.
            Log.Instance.ForMethod().Debug($"{{{token}}} Начало {nameof(SetReadLetterAsync)}: Int32 {nameof(id_letter)}={id_letter}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            (CommonLetter, int)[] tuples = null;

            // If the service returns null, or no assignment happens at all, the caller gets null
            // and not an empty array, so callers must check before iterating.
            await UseServiceReferenceAsync(async p_client => tuples = await p_client.SetReadLetterAsync(id_letter).ConfigureAwait(false), local_cancel_token).ConfigureAwait(false);

            // Interpolating the tuple array logs only its type name, so the individual letters and
            // kit ids never appear in the debug log.
            Log.Instance.ForMethod().Debug($"{{{token}}} Выход {nameof(SetReadLetterAsync)}: Return {nameof(tuples)}={tuples}");

            return tuples;
        }

        /// <summary>
        /// Forwards id_letter and id_mailbox and returns (user, is_viewed) pairs in the order the
        /// service lists them. Nothing here filters, sorts or removes duplicates.
        /// </summary>
        public async Task<(CommonUser common_user, bool is_viewed)[]> GetUsersWithReadMarksAsync(int id_letter, int id_mailbox, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{token}}} Начало {nameof(GetUsersWithReadMarksAsync)}: Int32 {nameof(id_letter)}={id_letter}; Int32 {nameof(id_mailbox)}={id_mailbox}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            (CommonUser, bool)[] tuples = null;

            // The pair array is written into the captured local. As with SetReadLetterAsync, the
            // element names come from the return type and not from this local.
            await UseServiceReferenceAsync(async p_client => tuples = await p_client.GetUsersWithReadMarksAsync(id_letter, id_mailbox).ConfigureAwait(false), local_cancel_token).ConfigureAwait(false);

            Log.Instance.ForMethod().Debug($"{{{token}}} Выход {nameof(GetUsersWithReadMarksAsync)}: Return {nameof(tuples)}={tuples}");

            return tuples;
        }

        /// <summary>
        /// search_word and count are passed unchanged. Handling of an empty or null search word and
        /// of a zero or negative count is left to the service, because nothing here checks them.
        /// </summary>
        public async Task<CommonMailbox[]> SearchMailboxFtsAsync(string search_word, int count, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{token}}} Начало {nameof(SearchMailboxFtsAsync)}: String {nameof(search_word)}={search_word}; Int32 {nameof(count)}={count}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            // common_mailboxs receives the array and stays null if no assignment is made.
            CommonMailbox[] common_mailboxs = null;

            await UseServiceReferenceAsync(async p_client => common_mailboxs = await p_client.SearchMailboxFtsAsync(search_word, count).ConfigureAwait(false), local_cancel_token).ConfigureAwait(false);

            Log.Instance.ForMethod().Debug($"{{{token}}} Выход {nameof(SearchMailboxFtsAsync)}: Return {nameof(common_mailboxs)}={common_mailboxs}");

            return common_mailboxs;
        }

        /// <summary>
        /// Returns the service's yes or no for id_mailbox. The local starts false, so if the
        /// callback never assigns it, the method reports that the letter cannot be created.
        /// </summary>
        public async Task<bool> CanCreateLetterAsync(int id_mailbox, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{token}}} Начало {nameof(CanCreateLetterAsync)}: Int32 {nameof(id_mailbox)}={id_mailbox}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            bool can = false;

            // The bool result is copied into can from inside the lambda. A bool cannot be null, so
            // no separate missing-value case exists.
            await UseServiceReferenceAsync(async p_client => can = await p_client.CanCreateLetterAsync(id_mailbox).ConfigureAwait(false), local_cancel_token).ConfigureAwait(false);

            Log.Instance.ForMethod().Debug($"{{{token}}} Выход {nameof(CanCreateLetterAsync)}: Return {nameof(can)}={can}");

            return can;
        }

        /// <summary>
        /// Sends no arguments to the service, so nothing passed here can change the answer. Like
        /// CanCreateLetterAsync, it falls back to false when no value is assigned.
        /// </summary>
        public async Task<bool> CanManageLetterAsync(CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{token}}} Начало {nameof(CanManageLetterAsync)}: CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            bool can = false;

            await UseServiceReferenceAsync(async p_client => can = await p_client.CanManageLetterAsync().ConfigureAwait(false), local_cancel_token).ConfigureAwait(false);

            Log.Instance.ForMethod().Debug($"{{{token}}} Выход {nameof(CanManageLetterAsync)}: Return {nameof(can)}={can}");

            return can;
        }

        /// <summary>
        /// Returns the kits for id_project_stage exactly as the service sends them.
        /// GetObsoleteKitsByProjectStageIdAsync below has the same shape and differs only in the
        /// client member it calls.
        /// </summary>
        public async Task<CommonProjectKit[]> GetKitsByProjectStageIdAsync(int id_project_stage, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{token}}} Начало {nameof(GetKitsByProjectStageIdAsync)}: Int32 {nameof(id_project_stage)}={id_project_stage}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            CommonProjectKit[] common_project_kits = null;

            // The stage id is the only service argument, and a null array result passes straight
            // through to the caller.
            await UseServiceReferenceAsync(async p_client => common_project_kits = await p_client.GetKitsByProjectStageIdAsync(id_project_stage).ConfigureAwait(false), local_cancel_token).ConfigureAwait(false);

            Log.Instance.ForMethod().Debug($"{{{token}}} Выход {nameof(GetKitsByProjectStageIdAsync)}: Return {nameof(common_project_kits)}={common_project_kits}");

            return common_project_kits;
        }

        /// <summary>
        /// Same flow as GetKitsByProjectStageIdAsync, but it calls the client's
        /// GetObsoleteKitsByProjectStageIdAsync. Either method may return null.
        /// </summary>
        public async Task<CommonProjectKit[]> GetObsoleteKitsByProjectStageIdAsync(int id_project_stage, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{token}}} Начало {nameof(GetObsoleteKitsByProjectStageIdAsync)}: Int32 {nameof(id_project_stage)}={id_project_stage}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            CommonProjectKit[] common_project_kits = null;

            await UseServiceReferenceAsync(async p_client => common_project_kits = await p_client.GetObsoleteKitsByProjectStageIdAsync(id_project_stage).ConfigureAwait(false), local_cancel_token).ConfigureAwait(false);

            Log.Instance.ForMethod().Debug($"{{{token}}} Выход {nameof(GetObsoleteKitsByProjectStageIdAsync)}: Return {nameof(common_project_kits)}={common_project_kits}");

            return common_project_kits;
        }

        /// <summary>
        /// Метод для создания комплекта без имени
        /// </summary>
        public async Task<int> CreateProjectKitAsync(int id_project_stage, string code, ushort index_number, int? id_separator, CancellationToken local_cancel_token)
        {
            // id_separator is nullable, and an absent value prints as nothing after its equals
            // sign. index_number is a ushort, so only values from 0 to 65535 can reach the
            // service.
            Log.Instance.ForMethod().Debug($"{{{token}}} Начало {nameof(CreateProjectKitAsync)}: Int32 {nameof(id_project_stage)}={id_project_stage}; String {nameof(code)}={code}; UInt16 {nameof(index_number)}={index_number}; Int32? {nameof(id_separator)}={id_separator}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            // 0 is returned when no assignment takes place.
            int id = 0;
            // Calls the client's CreateProjectKitAsync without a name. The named overload below
            // calls a different client member, CreateProjectKitWithNameAsync.
            await UseServiceReferenceAsync(async p_client => id = await p_client.CreateProjectKitAsync(id_project_stage, code, index_number, id_separator).ConfigureAwait(false), local_cancel_token).ConfigureAwait(false);

            Log.Instance.ForMethod().Debug($"{{{token}}} Выход {nameof(CreateProjectKitAsync)}: Return {nameof(id)}={id}");

            return id;
        }

        /// <summary>
        /// Метод для создания комплекта и указанием имени)
        /// </summary>
        public async Task<int> CreateProjectKitAsync(int id_project_stage, string code, string name, ushort index_number, int? id_separator, CancellationToken local_cancel_token)
        {
            // This overload writes no entry or exit log lines, unlike its unnamed sibling, so
            // calls made through it leave no trace in the debug log.
            int id_kit = 0;
            // name sits third in this method's signature but is passed last to
            // CreateProjectKitWithNameAsync, after id_separator. The two overloads differ in
            // parameter count (six against five), so a call with a string in third position always
            // binds here.
            await UseServiceReferenceAsync(async p_client => id_kit = await p_client.CreateProjectKitWithNameAsync(id_project_stage, code, index_number, id_separator, name).ConfigureAwait(false), local_cancel_token).ConfigureAwait(false);
            return id_kit;
        }

        /// <summary>
        /// Returns no value. Completion of the task is the only signal, and any exception thrown
        /// out of UseServiceReferenceAsync surfaces when the returned task is awaited.
        /// </summary>
        public async Task EditKitNameAsync(int id, string name, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{token}}} Начало {nameof(EditKitNameAsync)}: Int32 {nameof(id)}={id}; String {nameof(name)}={name}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            // The lambda only awaits the service call. Nothing is captured, because the operation
            // returns no value.
            await UseServiceReferenceAsync(async p_client => await p_client.EditKitNameAsync(id, name).ConfigureAwait(false), local_cancel_token).ConfigureAwait(false);

            // This line is reached only if the await above did not throw, so an entry line with no
            // matching exit line in the log marks a failed or cancelled call.
            Log.Instance.ForMethod().Debug($"{{{token}}} Выход {nameof(EditKitNameAsync)}: Return void");
        }

        /// <summary>
        /// planned_term is sent with its DateTime Kind untouched. No conversion to or from UTC
        /// happens in the proxy.
        /// </summary>
        public async Task EditPlannedTermAsync(int id, DateTime planned_term, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{token}}} Начало {nameof(EditPlannedTermAsync)}: Int32 {nameof(id)}={id}; DateTime {nameof(planned_term)}={planned_term}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            await UseServiceReferenceAsync(async p_client => await p_client.EditPlannedTermAsync(id, planned_term).ConfigureAwait(false), local_cancel_token).ConfigureAwait(false);

            Log.Instance.ForMethod().Debug($"{{{token}}} Выход {nameof(EditPlannedTermAsync)}: Return void");
        }

        /// <summary>
        /// new_id_users is sent as the caller built it. No copy, duplicate check or null check is
        /// made here, so an empty or null array reaches the service as it is.
        /// </summary>
        public async Task EditMatchingUsersAsync(int id, int[] new_id_users, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{token}}} Начало {nameof(EditMatchingUsersAsync)}: Int32 {nameof(id)}={id}; Int32[] {nameof(new_id_users)}={new_id_users}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            await UseServiceReferenceAsync(async p_client => await p_client.EditMatchingUsersAsync(id, new_id_users).ConfigureAwait(false), local_cancel_token).ConfigureAwait(false);

            Log.Instance.ForMethod().Debug($"{{{token}}} Выход {nameof(EditMatchingUsersAsync)}: Return void");
        }

        /// <summary>
        /// Sends new_kit_code for kit id without trimming or validating the string.
        /// </summary>
        public async Task EditKitCodeAsync(int id, string new_kit_code, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{token}}} Начало {nameof(EditKitCodeAsync)}: Int32 {nameof(id)}={id}; String {nameof(new_kit_code)}={new_kit_code}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            await UseServiceReferenceAsync(async p_client => await p_client.EditKitCodeAsync(id, new_kit_code).ConfigureAwait(false), local_cancel_token).ConfigureAwait(false);

            Log.Instance.ForMethod().Debug($"{{{token}}} Выход {nameof(EditKitCodeAsync)}: Return void");
        }
        /// <summary>
        /// Both arrays go to the service together in one call. This method does not pair them by
        /// index or check that their lengths match.
        /// </summary>
        public async Task AddChangesAsync(int[] id_kits, int[] id_letters, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{token}}} Начало {nameof(AddChangesAsync)}: Int32[] {nameof(id_kits)}={id_kits}; Int32[] {nameof(id_letters)}={id_letters}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            await UseServiceReferenceAsync(async p_client => await p_client.AddChangesAsync(id_kits, id_letters).ConfigureAwait(false), local_cancel_token).ConfigureAwait(false);

            Log.Instance.ForMethod().Debug($"{{{token}}} Выход {nameof(AddChangesAsync)}: Return void");
        }

        /// <summary>
        /// The whole id_new_letters array is passed for id_kit. Whether it replaces or extends what
        /// the kit already has is decided by the service, not here.
        /// </summary>
        public async Task EditPermissionLettersAsync(int id_kit, int[] id_new_letters, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{token}}} Начало {nameof(EditPermissionLettersAsync)}: Int32 {nameof(id_kit)}={id_kit}; Int32[] {nameof(id_new_letters)}={id_new_letters}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            await UseServiceReferenceAsync(async p_client => await p_client.EditPermissionLettersAsync(id_kit, id_new_letters).ConfigureAwait(false), local_cancel_token).ConfigureAwait(false);

            Log.Instance.ForMethod().Debug($"{{{token}}} Выход {nameof(EditPermissionLettersAsync)}: Return void");
        }

        /// <summary>
        /// search_words is sent as typed, with null and empty included. SearchKitsByNameAsync below
        /// has the same flow and differs only in the client member.
        /// </summary>
        public async Task<CommonProjectKit[]> SearchKitsByCodeAsync(string search_words, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{token}}} Начало {nameof(SearchKitsByCodeAsync)}: String {nameof(search_words)}={search_words}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            CommonProjectKit[] common_project_kits = null;

            await UseServiceReferenceAsync(async p_client => common_project_kits = await p_client.SearchKitsByCodeAsync(search_words).ConfigureAwait(false), local_cancel_token).ConfigureAwait(false);

            Log.Instance.ForMethod().Debug($"{{{token}}} Выход {nameof(SearchKitsByCodeAsync)}: Return {nameof(common_project_kits)}={common_project_kits}");

            return common_project_kits;
        }
        /// <summary>
        /// Returns kits matched by name. As with the code search, the proxy adds no paging or limit
        /// of its own.
        /// </summary>
        public async Task<CommonProjectKit[]> SearchKitsByNameAsync(string search_words, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{token}}} Начало {nameof(SearchKitsByNameAsync)}: String {nameof(search_words)}={search_words}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            CommonProjectKit[] common_project_kits = null;

            await UseServiceReferenceAsync(async p_client => common_project_kits = await p_client.SearchKitsByNameAsync(search_words).ConfigureAwait(false), local_cancel_token).ConfigureAwait(false);

            Log.Instance.ForMethod().Debug($"{{{token}}} Выход {nameof(SearchKitsByNameAsync)}: Return {nameof(common_project_kits)}={common_project_kits}");

            return common_project_kits;
        }
        /// <summary>
        /// Takes only id_kit and returns nothing. The proxy keeps no kit status, so repeated calls
        /// are all forwarded to the service.
        /// </summary>
        public async Task SetStatusSuspendedAsync(int id_kit, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{token}}} Начало {nameof(SetStatusSuspendedAsync)}: Int32 {nameof(id_kit)}={id_kit}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            await UseServiceReferenceAsync(async p_client => await p_client.SetStatusSuspendedAsync(id_kit).ConfigureAwait(false), local_cancel_token).ConfigureAwait(false);

            Log.Instance.ForMethod().Debug($"{{{token}}} Выход {nameof(SetStatusSuspendedAsync)}: Return void");
        }
        /// <summary>
        /// Counterpart of SetStatusSuspendedAsync with the same single argument. This proxy does
        /// not check the current status before forwarding.
        /// </summary>
        public async Task ResumeKitAsync(int id_kit, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{token}}} Начало {nameof(ResumeKitAsync)}: Int32 {nameof(id_kit)}={id_kit}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            await UseServiceReferenceAsync(async p_client => await p_client.ResumeKitAsync(id_kit).ConfigureAwait(false), local_cancel_token).ConfigureAwait(false);

            Log.Instance.ForMethod().Debug($"{{{token}}} Выход {nameof(ResumeKitAsync)}: Return void");
        }
        /// <summary>
        /// is_confirm, comment and id_kit go together, so both outcomes of an approval travel
        /// through this one method, chosen by is_confirm.
        /// </summary>
        public async Task ApproveKitAsync(int id_kit, bool is_confirm, string comment, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{token}}} Начало {nameof(ApproveKitAsync)}: Int32 {nameof(id_kit)}={id_kit}; Boolean {nameof(is_confirm)}={is_confirm}; String {nameof(comment)}={comment}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            await UseServiceReferenceAsync(async p_client => await p_client.ApproveKitAsync(id_kit, is_confirm, comment).ConfigureAwait(false), local_cancel_token).ConfigureAwait(false);

            Log.Instance.ForMethod().Debug($"{{{token}}} Выход {nameof(ApproveKitAsync)}: Return void");
        }
        /// <summary>
        /// Returns history entries in the order the service sends them, or null when nothing is
        /// assigned.
        /// </summary>
        public async Task<CommonApprovalKitHistory[]> GetApprovalHistoryAsync(int id_kit, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{token}}} Начало {nameof(GetApprovalHistoryAsync)}: Int32 {nameof(id_kit)}={id_kit}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            CommonApprovalKitHistory[] common_approval_kit_histories = null;

            // The kit id is the only service argument, and the history array is passed back
            // without changes.
            await UseServiceReferenceAsync(async p_client => common_approval_kit_histories = await p_client.GetApprovalHistoryAsync(id_kit).ConfigureAwait(false), local_cancel_token).ConfigureAwait(false);

            Log.Instance.ForMethod().Debug($"{{{token}}} Выход {nameof(GetApprovalHistoryAsync)}: Return {nameof(common_approval_kit_histories)}={common_approval_kit_histories}");

            return common_approval_kit_histories;
        }
        /// <summary>
        /// Returns the path string from the service without checking, normalising or creating it.
        /// </summary>
        public async Task<string> GetPathToFinishedDocumentationAsync(int id_kit, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{token}}} Начало {nameof(GetPathToFinishedDocumentationAsync)}: Int32 {nameof(id_kit)}={id_kit}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            string path = null;

            await UseServiceReferenceAsync(async p_client => path = await p_client.GetPathToFinishedDocumentationAsync(id_kit).ConfigureAwait(false), local_cancel_token).ConfigureAwait(false);

            Log.Instance.ForMethod().Debug($"{{{token}}} Выход {nameof(GetPathToFinishedDocumentationAsync)}: Return {nameof(path)}={path}");

            return path;
        }
        /// <summary>
        /// Same shape as GetPathToFinishedDocumentationAsync but calls GetPathBasedOnStatusAsync,
        /// so the service picks the path, not this method.
        /// </summary>
        public async Task<string> GetPathBasedOnStatusAsync(int id_kit, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{token}}} Начало {nameof(GetPathBasedOnStatusAsync)}: Int32 {nameof(id_kit)}={id_kit}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            string path = null;

            await UseServiceReferenceAsync(async p_client => path = await p_client.GetPathBasedOnStatusAsync(id_kit).ConfigureAwait(false), local_cancel_token).ConfigureAwait(false);

            Log.Instance.ForMethod().Debug($"{{{token}}} Выход {nameof(GetPathBasedOnStatusAsync)}: Return {nameof(path)}={path}");

            return path;
        }

        /// <summary>
        /// guid is nullable and forwarded unchanged. SortAndLoadAsync in the region below takes the
        /// same id_files, id_kit and guid plus a comment.
        /// </summary>
        public async Task<CommonMoveFileInfo[]> SortPreviewAsync(int[] id_files, int id_kit, Guid? guid, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{token}}} Начало {nameof(SortPreviewAsync)}: Int32[] {nameof(id_files)}={id_files}; Int32 {nameof(id_kit)}={id_kit}; Guid? {nameof(guid)}={guid}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            CommonMoveFileInfo[] move_file_infos = null;

            // move_file_infos gets whatever array the service produces for the preview. This
            // method only forwards the request and touches no files itself.
            await UseServiceReferenceAsync(async p_client => move_file_infos = await p_client.SortPreviewAsync(id_files, id_kit, guid).ConfigureAwait(false), local_cancel_token).ConfigureAwait(false);

            Log.Instance.ForMethod().Debug($"{{{token}}} Выход {nameof(SortPreviewAsync)}: Return {nameof(move_file_infos)}={move_file_infos}");

            return move_file_infos;
        }

        #region Operations of the main-server logics (CoreLogicC.MainServer)

        /// <summary>
        /// Runs one service operation through UseServiceReferenceAsync, with the entry and exit log
        /// lines of the other calls, and returns its result (default if the call does not assign it).
        /// </summary>
        private async Task<TResult> UseServiceAsync<TResult>(Func<MainHostClient, Task<TResult>> operation, CancellationToken local_cancel_token,
            [System.Runtime.CompilerServices.CallerMemberName] string operation_name = null)
        {
            // The compiler fills operation_name with the calling member's name, so a call from
            // GetKitByIdAsync logs Начало GetKitByIdAsync. Unlike the hand-written methods above,
            // argument values are not logged.
            Log.Instance.For(this).Debug($"{{{token}}} Начало {operation_name}");
            // default gives null for reference results, false for bool, 0 for int, null for int?
            // and a tuple of defaults for the ValueTuple results. That value is what callers get
            // if the lambda never assigns.
            TResult result = default;
            // operation runs inside the base helper's callback, and its awaited value is stored in
            // result, which is what this method returns.
            await UseServiceReferenceAsync(async p_client => result = await operation(p_client).ConfigureAwait(false), local_cancel_token).ConfigureAwait(false);
            // result is formatted through ToString, so arrays and dictionaries log as their type
            // names, and a null result leaves the text after Return empty.
            Log.Instance.For(this).Debug($"{{{token}}} Выход {operation_name}: Return {result}");
            return result;
        }

        /// <summary>
        /// Used for client operations that return a plain Task. For operations returning
        /// Task&lt;T&gt;, overload resolution prefers the generic helper, because Task&lt;T&gt;
        /// converts to Func&lt;MainHostClient, Task&lt;TResult&gt;&gt; by identity. That is why the
        /// public methods below can return Task&lt;bool&gt; and similar types directly.
        /// </summary>
        private async Task UseServiceAsync(Func<MainHostClient, Task> operation, CancellationToken local_cancel_token,
            [System.Runtime.CompilerServices.CallerMemberName] string operation_name = null)
        {
            // Only the member name is logged on entry, as in the generic helper.
            Log.Instance.For(this).Debug($"{{{token}}} Начало {operation_name}");
            // The wrapping lambda passes the task from operation straight through without async.
            // No result is captured, and the exit line reports void.
            await UseServiceReferenceAsync(p_client => operation(p_client), local_cancel_token).ConfigureAwait(false);
            // Not reached if the awaited call throws, so a failed call leaves only the entry line.
            Log.Instance.For(this).Debug($"{{{token}}} Выход {operation_name}: Return void");
        }

        /// <summary>
        /// First of the expression-bodied forwards. They need no async keyword, because the task
        /// from UseServiceAsync is returned as is. reason_name and description go to the service
        /// unchanged.
        /// </summary>
        public Task AddBill25Async(string reason_name, string description, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.AddBill25Async(reason_name, description), local_cancel_token);

        /// <summary>
        /// id_separator may be null and is forwarded as null. id_kits is sent as given, with no
        /// checks here.
        /// </summary>
        public Task AddKitsToSeparatorAsync(Nullable<int> id_separator, int[] id_kits, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.AddKitsToSeparatorAsync(id_separator, id_kits), local_cancel_token);

        public Task AddProjectNoteAsync(int id_project, string note, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.AddProjectNoteAsync(id_project, note), local_cancel_token);

        /// <summary>
        /// Group additions such as this take only id_user, and the operation name comes from
        /// CallerMemberName on the helper.
        /// </summary>
        public Task AddUserToArchivistGroupAsync(int id_user, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.AddUserToArchivistGroupAsync(id_user), local_cancel_token);

        /// <summary>
        /// The argument order, id_user_from then id_user_to, matches DeleteUserFromBlackListAsync
        /// further down, which takes the same pair.
        /// </summary>
        public Task AddUserToBlackListAsync(int id_user_from, int id_user_to, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.AddUserToBlackListAsync(id_user_from, id_user_to), local_cancel_token);

        public Task AddUserToCancelSorterGroupAsync(int id_user, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.AddUserToCancelSorterGroupAsync(id_user), local_cancel_token);

        /// <summary>
        /// Takes id_department as well as id_user, as DeleteUserFromDepartmentHeadGroupAsync does.
        /// The other group additions take only id_user.
        /// </summary>
        public Task AddUserToDepartmentHeadGroupAsync(int id_user, int id_department, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.AddUserToDepartmentHeadGroupAsync(id_user, id_department), local_cancel_token);

        public Task AddUserToLetterManagersGroupAsync(int id_user, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.AddUserToLetterManagersGroupAsync(id_user), local_cancel_token);

        public Task AddUserToModeratorGroupAsync(int id_user, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.AddUserToModeratorGroupAsync(id_user), local_cancel_token);

        public Task AddUserToPersonnelOfficerGroupAsync(int id_user, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.AddUserToPersonnelOfficerGroupAsync(id_user), local_cancel_token);

        public Task AddUserToProfilePivotTableUserGroupAsync(int id_user, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.AddUserToProfilePivotTableUserGroupAsync(id_user), local_cancel_token);

        /// <summary>
        /// Puts id_user first and id_project second, the same order as DeleteProjectCreatorAsync.
        /// </summary>
        public Task AddUserToProjectCreatorGroupAsync(int id_user, int id_project, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.AddUserToProjectCreatorGroupAsync(id_user, id_project), local_cancel_token);

        /// <summary>
        /// questions and answers are plain strings passed as given. EditUsersResponsesAsync below
        /// takes the same two strings for an existing response.
        /// </summary>
        public Task AddUsersResponsesAsync(int id_project, int id_letter, string questions, string answers, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.AddUsersResponsesAsync(id_project, id_letter, questions, answers), local_cancel_token);

        /// <summary>
        /// Returns the statement object the service yields, or null through the helper's default
        /// when no value is assigned.
        /// </summary>
        public Task<Extensions.CommonTypes.Analytics.CommonStatement> ApprovalOfStatementAsync(int id_statement, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.ApprovalOfStatementAsync(id_statement), local_cancel_token);

        public Task BlockedUsersAsync(int id_user, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.BlockedUsersAsync(id_user), local_cancel_token);

        /// <summary>
        /// Permission checks like this return Task&lt;bool&gt;. When the service value is never
        /// assigned, the helper's default makes them answer false.
        /// </summary>
        public Task<bool> CanCancelSorterAsync(CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.CanCancelSorterAsync(), local_cancel_token);

        public Task<bool> CanCloseProjectAsync(int id_project, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.CanCloseProjectAsync(id_project), local_cancel_token);

        public Task<bool> CanCompleteCreationAsync(int id_project, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.CanCompleteCreationAsync(id_project), local_cancel_token);

        public Task<bool> CanConfirmCreateAsync(int id_project, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.CanConfirmCreateAsync(id_project), local_cancel_token);

        /// <summary>
        /// Sends no arguments. CanCreateDefProjectAsync and CanCreateProjectAsync below also take
        /// none.
        /// </summary>
        public Task<bool> CanConfirmationOfStatementsAsync(CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.CanConfirmationOfStatementsAsync(), local_cancel_token);

        public Task<bool> CanCreateDefProjectAsync(CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.CanCreateDefProjectAsync(), local_cancel_token);

        /// <summary>
        /// Like the other project-scoped checks, it sends id_project alone and returns the
        /// service's bool.
        /// </summary>
        public Task<bool> CanCreateKitAsync(int id_project, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.CanCreateKitAsync(id_project), local_cancel_token);

        public Task<bool> CanCreateProjectAsync(CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.CanCreateProjectAsync(), local_cancel_token);

        public Task<bool> CanEditKitAsync(int id_project, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.CanEditKitAsync(id_project), local_cancel_token);

        public Task<bool> CanEditMatchingUsersAsync(int id_kit, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.CanEditMatchingUsersAsync(id_kit), local_cancel_token);

        public Task<bool> CanEditMemberAsync(int id_project, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.CanEditMemberAsync(id_project), local_cancel_token);

        public Task<bool> CanEditProfileAsync(int id_user, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.CanEditProfileAsync(id_user), local_cancel_token);

        /// <summary>
        /// Returns a dictionary keyed by ProjectField, with a bool for each field, and not a single
        /// bool. The exit log shows only the dictionary's type name.
        /// </summary>
        public Task<System.Collections.Generic.Dictionary<Extensions.Enums.BackEnd.ProjectField, bool>> CanEditProjectV2Async(int id_project, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.CanEditProjectV2Async(id_project), local_cancel_token);

        public Task<bool> CanEditStagesAsync(int id_project, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.CanEditStagesAsync(id_project), local_cancel_token);

        public Task<bool> CanLoadPrivateProfileAsync(int id_user, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.CanLoadPrivateProfileAsync(id_user), local_cancel_token);

        public Task<bool> CanOpenProjectAsync(int id_project, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.CanOpenProjectAsync(id_project), local_cancel_token);

        /// <summary>
        /// Asks about id_kit, matching ReplaceMatchingUserAsync, which takes the same kit id and a
        /// new user id.
        /// </summary>
        public Task<bool> CanReplaceMatchingUsersAsync(int id_kit, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.CanReplaceMatchingUsersAsync(id_kit), local_cancel_token);

        public Task<bool> CanShowAdminControlAsync(CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.CanShowAdminControlAsync(), local_cancel_token);

        public Task<bool> CanShowContractorControlAsync(CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.CanShowContractorControlAsync(), local_cancel_token);

        public Task<bool> CanShowGIPControlAsync(int id_project, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.CanShowGIPControlAsync(id_project), local_cancel_token);

        public Task<bool> CanShowSuperAdminControlAsync(CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.CanShowSuperAdminControlAsync(), local_cancel_token);

        /// <summary>
        /// This check and the one below correspond to DeleteProjectCreatorAsync and
        /// DeleteProjectCreatorWithReplacementAsync, which take the same id_project among their
        /// arguments.
        /// </summary>
        public Task<bool> CanUsingDeleteProjectCreatorAsync(int id_project, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.CanUsingDeleteProjectCreatorAsync(id_project), local_cancel_token);

        public Task<bool> CanUsingDeleteProjectCreatorWithReplacementAsync(int id_project, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.CanUsingDeleteProjectCreatorWithReplacementAsync(id_project), local_cancel_token);

        /// <summary>
        /// Takes no service arguments, unlike ClearFileCacheAsync below, which names an id_user.
        /// </summary>
        public Task ClearCacheAsync(CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.ClearCacheAsync(), local_cancel_token);

        public Task ClearFileCacheAsync(int id_user, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.ClearFileCacheAsync(id_user), local_cancel_token);

        /// <summary>
        /// time_to_restart is a TimeSpan and message a string. Both are forwarded with id_user, and
        /// no bound on the TimeSpan is applied here.
        /// </summary>
        public Task ClientRestartAsync(int id_user, System.TimeSpan time_to_restart, string message, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.ClientRestartAsync(id_user, time_to_restart, message), local_cancel_token);

        /// <summary>
        /// Returns the user object the service sends back after the change, or null when nothing is
        /// assigned.
        /// </summary>
        public Task<Extensions.CommonTypes.GeneralType.CommonUser> ConfirmMailAsync(int id_user, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.ConfirmMailAsync(id_user), local_cancel_token);

        public Task<Extensions.CommonTypes.Analytics.CommonStatement> ConfirmOfStatementAsync(int id_statement, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.ConfirmOfStatementAsync(id_statement), local_cancel_token);

        /// <summary>
        /// email and pin_code are forwarded without any checks in the proxy.
        /// </summary>
        public Task ConfirmationEmailAsync(string email, int pin_code, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.ConfirmationEmailAsync(email, pin_code), local_cancel_token);

        /// <summary>
        /// Identifies the statement by link_code. ValidateLinkCodeAsync at the end of this region
        /// takes the same kind of string and returns a bool.
        /// </summary>
        public Task ConfirmationOfStatementAsync(string link_code, Extensions.Enums.BackEnd.StatementStatus statement_status, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.ConfirmationOfStatementAsync(link_code, statement_status), local_cancel_token);

        /// <summary>
        /// command is sent as given and the string reply is returned. The exit log line contains
        /// that reply in full.
        /// </summary>
        public Task<string> ConsoleAsync(string command, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.ConsoleAsync(command), local_cancel_token);

        /// <summary>
        /// name, description, expiry_date and clients_count pass through untouched along with
        /// id_user.
        /// </summary>
        public Task CreateContractorAsync(int id_user, string name, string description, System.DateTime expiry_date, int clients_count, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.CreateContractorAsync(id_user, name, description, expiry_date, clients_count), local_cancel_token);

        /// <summary>
        /// Returns no value, unlike CreateLetterByManagerAsync, though it takes the same
        /// letter_number, create_date_time and notify_outgoing values. Keep its ten arguments in
        /// the order shown when the client changes.
        /// </summary>
        public Task CreateFinalLetterResponseAsync(int id_project, int id_letter, int[] id_file_attachments, string letter_number, string external_number, string body, string theme, string name_recipient, System.DateTime create_date_time, bool notify_outgoing, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.CreateFinalLetterResponseAsync(id_project, id_letter, id_file_attachments, letter_number, external_number, body, theme, name_recipient, create_date_time, notify_outgoing), local_cancel_token);

        /// <summary>
        /// The new separator's id comes back as an int, or 0 if nothing was assigned. index_number
        /// is a ushort, as in EditKitSeparatorAsync.
        /// </summary>
        public Task<int> CreateKitSeparatorAsync(int id_stage, ushort index_number, string name, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.CreateKitSeparatorAsync(id_stage, index_number, name), local_cancel_token);

        /// <summary>
        /// id_project and id_bill25 are both nullable, and the proxy forwards whatever mix of null
        /// and values the caller gives.
        /// </summary>
        public Task CreateLaborCostAsync(int id_user, System.DateTime date_time_utc, Nullable<int> id_project, Nullable<int> id_bill25, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.CreateLaborCostAsync(id_user, date_time_utc, id_project, id_bill25), local_cancel_token);

        /// <summary>
        /// Forwards eleven values in order. is_virtual is accepted here, whereas EditProjectV3Async
        /// has no such parameter and adds id_project and id_user_gip instead.
        /// </summary>
        public Task<Extensions.CommonTypes.ProjectType.CommonProject> CreateProjectV3Async(string short_name, string name, string info, bool is_virtual, string ch_pass, bool ch_show_offline, bool is_default, string code, int man_hours, string order, string suborder, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.CreateProjectV3Async(short_name, name, info, is_virtual, ch_pass, ch_show_offline, is_default, code, man_hours, order, suborder), local_cancel_token);

        /// <summary>
        /// The V2 variants of these statement calls add an id_user and name their period bounds
        /// with _utc. This one sends start_period and end_period as given.
        /// </summary>
        public Task<Extensions.CommonTypes.Analytics.CommonStatement> CreateStatementAndLinkIssueAsync(System.DateTime start_period, System.DateTime end_period, string manager_name, Extensions.Enums.BackEnd.StatementType statement_type, string user_text, Nullable<int> id_bill25_reason, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.CreateStatementAndLinkIssueAsync(start_period, end_period, manager_name, statement_type, user_text, id_bill25_reason), local_cancel_token);

        public Task<Extensions.CommonTypes.Analytics.CommonStatement> CreateStatementAndLinkIssueV2Async(System.DateTime start_period_utc, System.DateTime end_period_utc, string manager_name, Extensions.Enums.BackEnd.StatementType statement_type, string user_text, Nullable<int> id_bill25_reason, int id_user, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.CreateStatementAndLinkIssueV2Async(start_period_utc, end_period_utc, manager_name, statement_type, user_text, id_bill25_reason, id_user), local_cancel_token);

        public Task<Extensions.CommonTypes.Analytics.CommonStatement> CreateStatementAndLinkProjectAsync(System.DateTime start_period, System.DateTime end_period, string manager_name, Extensions.Enums.BackEnd.StatementType statement_type, string user_text, int id_project, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.CreateStatementAndLinkProjectAsync(start_period, end_period, manager_name, statement_type, user_text, id_project), local_cancel_token);

        public Task<Extensions.CommonTypes.Analytics.CommonStatement> CreateStatementAndLinkProjectV2Async(System.DateTime start_period_utc, System.DateTime end_period_utc, string manager_name, Extensions.Enums.BackEnd.StatementType statement_type, string user_text, int id_project, int id_user, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.CreateStatementAndLinkProjectV2Async(start_period_utc, end_period_utc, manager_name, statement_type, user_text, id_project, id_user), local_cancel_token);

        /// <summary>
        /// The plainest of the statement creations: period, manager_name, statement_type and
        /// user_text, with no issue, project or beginner user attached.
        /// </summary>
        public Task<Extensions.CommonTypes.Analytics.CommonStatement> CreateStatementAsync(System.DateTime start_period, System.DateTime end_period, string manager_name, Extensions.Enums.BackEnd.StatementType statement_type, string user_text, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.CreateStatementAsync(start_period, end_period, manager_name, statement_type, user_text), local_cancel_token);

        /// <summary>
        /// id_beginner_user and engineer_category are the inputs it adds to those of
        /// CreateStatementAsync.
        /// </summary>
        public Task<Extensions.CommonTypes.Analytics.CommonStatement> CreateStatementMentorshipAsync(System.DateTime start_period, System.DateTime end_period, string manager_name, Extensions.Enums.BackEnd.StatementType statement_type, string user_text, int id_beginner_user, Extensions.Enums.BackEnd.EngineerCategory engineer_category, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.CreateStatementMentorshipAsync(start_period, end_period, manager_name, statement_type, user_text, id_beginner_user, engineer_category), local_cancel_token);

        public Task<Extensions.CommonTypes.Analytics.CommonStatement> CreateStatementMentorshipV2Async(System.DateTime start_period_utc, System.DateTime end_period_utc, string manager_name, Extensions.Enums.BackEnd.StatementType statement_type, string user_text, int id_beginner_user, Extensions.Enums.BackEnd.EngineerCategory engineer_category, int id_user, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.CreateStatementMentorshipV2Async(start_period_utc, end_period_utc, manager_name, statement_type, user_text, id_beginner_user, engineer_category, id_user), local_cancel_token);

        public Task<Extensions.CommonTypes.Analytics.CommonStatement> CreateStatementV2Async(System.DateTime start_period_utc, System.DateTime end_period_utc, string manager_name, Extensions.Enums.BackEnd.StatementType statement_type, string user_text, int id_user, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.CreateStatementV2Async(start_period_utc, end_period_utc, manager_name, statement_type, user_text, id_user), local_cancel_token);

        /// <summary>
        /// Takes an array of DateRange instead of a start and end pair. The array is forwarded as
        /// given, whether empty or null.
        /// </summary>
        public Task<Extensions.CommonTypes.Analytics.CommonStatement> CreateStatementWorkAfterHoursAsync(Extensions.CommonTypes.DateRange[] date_range, string manager_name, Extensions.Enums.BackEnd.StatementType statement_type, string user_text, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.CreateStatementWorkAfterHoursAsync(date_range, manager_name, statement_type, user_text), local_cancel_token);

        public Task<Extensions.CommonTypes.Analytics.CommonStatement> CreateStatementWorkAfterHoursV2Async(Extensions.CommonTypes.DateRange[] date_range_utc, string manager_name, Extensions.Enums.BackEnd.StatementType statement_type, string user_text, int id_user, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.CreateStatementWorkAfterHoursV2Async(date_range_utc, manager_name, statement_type, user_text, id_user), local_cancel_token);

        public Task DeleteBill25Async(int id_bill25, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.DeleteBill25Async(id_bill25), local_cancel_token);

        public Task DeleteCreateProjectRightsAsync(int id_user, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.DeleteCreateProjectRightsAsync(id_user), local_cancel_token);

        /// <summary>
        /// Takes only id_kit. The proxy does not call CanEditKitAsync or any other check before
        /// forwarding.
        /// </summary>
        public Task DeleteKitAsync(int id_kit, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.DeleteKitAsync(id_kit), local_cancel_token);

        public Task DeleteKitSeparatorAsync(int id_kit_separator, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.DeleteKitSeparatorAsync(id_kit_separator), local_cancel_token);

        public Task DeleteLaborCostAsync(int id, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.DeleteLaborCostAsync(id), local_cancel_token);

        public Task DeleteProjectCreatorAsync(int id_user, int id_project, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.DeleteProjectCreatorAsync(id_user, id_project), local_cancel_token);

        /// <summary>
        /// id_new_gip names the replacement, and the argument order is id_user, id_new_gip,
        /// id_project. DeleteProjectCreatorAsync above takes only id_user and id_project.
        /// </summary>
        public Task DeleteProjectCreatorWithReplacementAsync(int id_user, int id_new_gip, int id_project, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.DeleteProjectCreatorWithReplacementAsync(id_user, id_new_gip, id_project), local_cancel_token);

        public Task DeleteProjectNoteAsync(int id_note, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.DeleteProjectNoteAsync(id_note), local_cancel_token);

        public Task DeleteStatementAsync(int id_statement, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.DeleteStatementAsync(id_statement), local_cancel_token);

        /// <summary>
        /// Deletes one record by id. DeleteTimeForFunByIdAsync below has the same single-id shape.
        /// </summary>
        public Task DeleteTardinessByIdAsync(int id_tardiness, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.DeleteTardinessByIdAsync(id_tardiness), local_cancel_token);

        public Task DeleteTimeForFunByIdAsync(int id_time_for_fun, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.DeleteTimeForFunByIdAsync(id_time_for_fun), local_cancel_token);

        /// <summary>
        /// The DeleteUserFrom calls that follow take id_user alone, apart from the department head
        /// removal, which also needs id_department.
        /// </summary>
        public Task DeleteUserFromAdministratorsGroupAsync(int id_user, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.DeleteUserFromAdministratorsGroupAsync(id_user), local_cancel_token);

        public Task DeleteUserFromAllProjectsAsync(int id_user, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.DeleteUserFromAllProjectsAsync(id_user), local_cancel_token);

        public Task DeleteUserFromArchivistGroupAsync(int id_user, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.DeleteUserFromArchivistGroupAsync(id_user), local_cancel_token);

        public Task DeleteUserFromBlackListAsync(int id_user_from, int id_user_to, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.DeleteUserFromBlackListAsync(id_user_from, id_user_to), local_cancel_token);

        public Task DeleteUserFromCancelSorterGroupAsync(int id_user, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.DeleteUserFromCancelSorterGroupAsync(id_user), local_cancel_token);

        public Task DeleteUserFromContractorsGroupAsync(int id_user, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.DeleteUserFromContractorsGroupAsync(id_user), local_cancel_token);

        public Task DeleteUserFromCustomerGroupAsync(int id_user, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.DeleteUserFromCustomerGroupAsync(id_user), local_cancel_token);

        public Task DeleteUserFromDepartmentHeadGroupAsync(int id_user, int id_department, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.DeleteUserFromDepartmentHeadGroupAsync(id_user, id_department), local_cancel_token);

        public Task DeleteUserFromLetterManagersGroupAsync(int id_user, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.DeleteUserFromLetterManagersGroupAsync(id_user), local_cancel_token);

        public Task DeleteUserFromModeratorGroupAsync(int id_user, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.DeleteUserFromModeratorGroupAsync(id_user), local_cancel_token);

        public Task DeleteUserFromPersonnelOfficerGroupAsync(int id_user, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.DeleteUserFromPersonnelOfficerGroupAsync(id_user), local_cancel_token);

        public Task DeleteUserFromProfilePivotTableUserGroupAsync(int id_user, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.DeleteUserFromProfilePivotTableUserGroupAsync(id_user), local_cancel_token);

        /// <summary>
        /// ids_responses is an array, so several responses go to the service in a single call for
        /// id_project.
        /// </summary>
        public Task DeleteUserResponsesAsync(int[] ids_responses, int id_project, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.DeleteUserResponsesAsync(ids_responses, id_project), local_cancel_token);

        public Task EditEmailAsync(int id_user, string new_email, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.EditEmailAsync(id_user, new_email), local_cancel_token);

        /// <summary>
        /// Sends id_new_executor_users as one array for id_kit. EditResponsibleUserAsync below has
        /// the same shape for responsible users.
        /// </summary>
        public Task EditExecutorUserAsync(int id_kit, int[] id_new_executor_users, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.EditExecutorUserAsync(id_kit, id_new_executor_users), local_cancel_token);

        public Task EditKitSeparatorAsync(int id_kit_separator, ushort index_number, string new_name, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.EditKitSeparatorAsync(id_kit_separator, index_number, new_name), local_cancel_token);

        /// <summary>
        /// Returns the edited labour-cost record produced by the service, unlike
        /// CreateLaborCostAsync, which returns nothing.
        /// </summary>
        public Task<Extensions.CommonTypes.LaborCostsType.CommonLaborCosts> EditLaborCostsAsync(int id, System.DateTime date_time_utc, Nullable<int> id_project, Nullable<int> id_bill25, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.EditLaborCostsAsync(id, date_time_utc, id_project, id_bill25), local_cancel_token);

        public Task EditMessageAsync(int id_project, int id_message, string message, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.EditMessageAsync(id_project, id_message, message), local_cancel_token);

        /// <summary>
        /// salt_hash is sent exactly as the caller prepared it, because no hashing happens in this
        /// proxy. ResetPasswordAsync takes the same pair.
        /// </summary>
        public Task EditPasswordAsync(int id_user, string salt_hash, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.EditPasswordAsync(id_user, salt_hash), local_cancel_token);

        public Task EditPrivateMessageAsync(int id_message, string new_message, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.EditPrivateMessageAsync(id_message, new_message), local_cancel_token);

        /// <summary>
        /// Twenty-three values go through in one call. Their order must match the client exactly,
        /// because most are strings and a swapped pair would still compile.
        /// </summary>
        public Task EditProfileV2Async(int id_user, Nullable<int> id_department, string phone, string vk, string skype, string telegram, string viber, string whats_app, string facebook, Nullable<System.DateTime> birthdate, string town, string fl_courses, string fl_education, string fl_experience, string fl_software, string fl_speciality, string fl_works, string discord, string job_title, string personnel_number, string name, string surname, string patronymic, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.EditProfileV2Async(id_user, id_department, phone, vk, skype, telegram, viber, whats_app, facebook, birthdate, town, fl_courses, fl_education, fl_experience, fl_software, fl_speciality, fl_works, discord, job_title, personnel_number, name, surname, patronymic), local_cancel_token);

        public Task EditProjectNoteAsync(int id_note, string note, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.EditProjectNoteAsync(id_note, note), local_cancel_token);

        /// <summary>
        /// Returns the updated project. id_project identifies it, and id_user_gip is sent with the
        /// other fields.
        /// </summary>
        public Task<Extensions.CommonTypes.ProjectType.CommonProject> EditProjectV3Async(int id_project, string short_name, string name, string info, string ch_pass, bool ch_show_offline, bool is_default, string code, int id_user_gip, int man_hours, string order, string suborder, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.EditProjectV3Async(id_project, short_name, name, info, ch_pass, ch_show_offline, is_default, code, id_user_gip, man_hours, order, suborder), local_cancel_token);

        public Task EditResponsibleUserAsync(int id_kit, int[] id_new_responsible_users, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.EditResponsibleUserAsync(id_kit, id_new_responsible_users), local_cancel_token);

        public Task EditUsersResponsesAsync(int id_user_response, int id_project, string questions, string answers, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.EditUsersResponsesAsync(id_user_response, id_project, questions, answers), local_cancel_token);

        /// <summary>
        /// This list and the control-panel list below come from separate client members. The proxy
        /// does not merge or filter them.
        /// </summary>
        public Task<Extensions.CommonTypes.Bill25Reason[]> GetAllBill25ReasonsAsync(CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetAllBill25ReasonsAsync(), local_cancel_token);

        public Task<Extensions.CommonTypes.Bill25Reason[]> GetAllBill25ReasonsControlPanelAsync(CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetAllBill25ReasonsControlPanelAsync(), local_cancel_token);

        public Task<Extensions.CommonTypes.GeneralType.CommonUser[]> GetAllBlockedUsersAsync(CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetAllBlockedUsersAsync(), local_cancel_token);

        public Task<Extensions.CommonTypes.BrandKit[]> GetAllBrandKitsAsync(CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetAllBrandKitsAsync(), local_cancel_token);

        public Task<Extensions.CommonTypes.GeneralType.CommonUser[]> GetAllCreateProjectRightsAsync(CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetAllCreateProjectRightsAsync(), local_cancel_token);

        public Task<Extensions.CommonTypes.GeneralType.CommonDepartment[]> GetAllDepartmentsAsync(CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetAllDepartmentsAsync(), local_cancel_token);

        /// <summary>
        /// only_virtual is a bool passed straight to the service as the only argument.
        /// </summary>
        public Task<Extensions.CommonTypes.ProjectType.CommonProject[]> GetAllProjectAsync(bool only_virtual, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetAllProjectAsync(only_virtual), local_cancel_token);

        public Task<Extensions.CommonTypes.GeneralType.CommonUser[]> GetAllProjectCreatorAsync(int id_project, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetAllProjectCreatorAsync(id_project), local_cancel_token);

        public Task<Extensions.CommonTypes.Analytics.CommonProjectStageByMonthInfo[]> GetAllRootStagesAsync(CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetAllRootStagesAsync(), local_cancel_token);

        public Task<Extensions.CommonTypes.GeneralType.CommonUser[]> GetAllUserFromAdministratorsGroupAsync(CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetAllUserFromAdministratorsGroupAsync(), local_cancel_token);

        public Task<Extensions.CommonTypes.GeneralType.CommonUser[]> GetAllUserFromArchivistGroupAsync(CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetAllUserFromArchivistGroupAsync(), local_cancel_token);

        public Task<Extensions.CommonTypes.GeneralType.CommonUser[]> GetAllUserFromCancelSorterGroupAsync(CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetAllUserFromCancelSorterGroupAsync(), local_cancel_token);

        public Task<Extensions.CommonTypes.GeneralType.CommonUser[]> GetAllUserFromContractorsGroupAsync(CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetAllUserFromContractorsGroupAsync(), local_cancel_token);

        public Task<Extensions.CommonTypes.GeneralType.CommonUser[]> GetAllUserFromCustomerGroupAsync(CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetAllUserFromCustomerGroupAsync(), local_cancel_token);

        /// <summary>
        /// Returns DepartmentHead entries rather than CommonUser, unlike the neighbouring group
        /// listings.
        /// </summary>
        public Task<Extensions.CommonTypes.DepartmentHead[]> GetAllUserFromDepartmentHeadGroupAsync(CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetAllUserFromDepartmentHeadGroupAsync(), local_cancel_token);

        /// <summary>
        /// Returns only user ids as int[], so callers that need profiles must look them up
        /// separately, for example with GetUserByIdAsync.
        /// </summary>
        public Task<int[]> GetAllUserFromLetterManagersGroupAsync(CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetAllUserFromLetterManagersGroupAsync(), local_cancel_token);

        public Task<Extensions.CommonTypes.GeneralType.CommonUser[]> GetAllUserFromModeratorGroupAsync(CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetAllUserFromModeratorGroupAsync(), local_cancel_token);

        public Task<Extensions.CommonTypes.GeneralType.CommonUser[]> GetAllUserFromPersonnelOfficerGroupAsync(CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetAllUserFromPersonnelOfficerGroupAsync(), local_cancel_token);

        public Task<Extensions.CommonTypes.GeneralType.CommonUser[]> GetAllUserFromProfilePivotTableUserGroupAsync(CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetAllUserFromProfilePivotTableUserGroupAsync(), local_cancel_token);

        public Task<Extensions.CommonTypes.GeneralType.CommonUser[]> GetAllUsersWithTwoFactorAuthenticationAsync(CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetAllUsersWithTwoFactorAuthenticationAsync(), local_cancel_token);

        public Task<Extensions.CommonTypes.Bill25Reason> GetBill25ReasonAsync(int id_bill25_reason, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetBill25ReasonAsync(id_bill25_reason), local_cancel_token);

        public Task<Extensions.CommonTypes.BlackList[]> GetBlackListAsync(CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetBlackListAsync(), local_cancel_token);

        public Task<Extensions.CommonTypes.Analytics.CommonLeagueInfo> GetCommonLeagueInfoAsync(int id_user, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetCommonLeagueInfoAsync(id_user), local_cancel_token);

        public Task<Extensions.CommonTypes.Analytics.CommonLeagueInfo[]> GetCommonLeagueInfosAsync(CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetCommonLeagueInfosAsync(), local_cancel_token);

        public Task<Extensions.CommonTypes.ProjectKit.Sorter.CommonFileSorterConfiguration[]> GetConfigurationsAsync(CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetConfigurationsAsync(), local_cancel_token);

        public Task<Extensions.CommonTypes.ControlPanelFunctionality[]> GetControlPanelFunctionalityAsync(CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetControlPanelFunctionalityAsync(), local_cancel_token);

        /// <summary>
        /// Keyed by int, and the exit log shows only the dictionary type. GetExceedingMedianAsync
        /// below maps each key to an array instead.
        /// </summary>
        public Task<System.Collections.Generic.Dictionary<int, Extensions.CommonTypes.DecreasedProductivityComplex>> GetDecreasedProductivityAsync(CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetDecreasedProductivityAsync(), local_cancel_token);

        public Task<System.Collections.Generic.Dictionary<int, Extensions.CommonTypes.ExceedingMedian[]>> GetExceedingMedianAsync(CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetExceedingMedianAsync(), local_cancel_token);

        public Task<Extensions.CommonTypes.GeneralType.CommonUser[]> GetExecutorUsersByIdKitAsync(int id_kit, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetExecutorUsersByIdKitAsync(id_kit), local_cancel_token);

        /// <summary>
        /// The result is an int?, whose default is null, so a null result means either that the
        /// service returned null or that nothing was assigned.
        /// </summary>
        public Task<System.Nullable<int>> GetFileCacheSizeAsync(int id_user, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetFileCacheSizeAsync(id_user), local_cancel_token);

        /// <summary>
        /// count is nullable and forwarded as is. The proxy applies no limit of its own.
        /// </summary>
        public Task<Extensions.CommonTypes.ProjectType.CommonProjectHistory[]> GetHistoryAsync(int id_project, Nullable<int> count, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetHistoryAsync(id_project, count), local_cancel_token);

        public Task<Extensions.CommonTypes.InvalidProject[]> GetInvalidProjectByIdAsync(int id_user, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetInvalidProjectByIdAsync(id_user), local_cancel_token);

        public Task<System.Collections.Generic.Dictionary<int, Extensions.CommonTypes.InvalidProject[]>> GetInvalidProjectsAsync(CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetInvalidProjectsAsync(), local_cancel_token);

        public Task<Extensions.CommonTypes.ProjectKit.CommonProjectKit> GetKitByIdAsync(int id_kit, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetKitByIdAsync(id_kit), local_cancel_token);

        /// <summary>
        /// path_s is a path string passed as given. GetKitByIdAsync above looks a kit up by id
        /// instead.
        /// </summary>
        public Task<Extensions.CommonTypes.ProjectKit.CommonProjectKit> GetKitByPathAsync(string path_s, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetKitByPathAsync(path_s), local_cancel_token);

        public Task<Extensions.CommonTypes.ProjectKit.CommonKitSeparator[]> GetKitSeparatorsByProjectStageIdAsync(int id_stage, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetKitSeparatorsByProjectStageIdAsync(id_stage), local_cancel_token);

        /// <summary>
        /// The period bounds are named _local here, while GetWorkingWithFileAsync uses _utc names.
        /// The proxy converts neither.
        /// </summary>
        public Task<Extensions.CommonTypes.LaborCostsType.CommonLaborCosts[]> GetLaborCostsByIdUserAsync(int id_user, System.DateTime start_period_local, System.DateTime end_period_local, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetLaborCostsByIdUserAsync(id_user, start_period_local, end_period_local), local_cancel_token);

        /// <summary>
        /// working_hours_only travels with the two period bounds unchanged.
        /// </summary>
        public Task<Extensions.CommonTypes.LaborCostsType.LaborCostsTotal[]> GetLaborCostsTotalByDateAsync(System.DateTime start_period_local, System.DateTime end_period_local, bool working_hours_only, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetLaborCostsTotalByDateAsync(start_period_local, end_period_local, working_hours_only), local_cancel_token);

        public Task<Extensions.CommonTypes.LaborCostsType.LaborCostsUser[]> GetLaborCostsUserByDateAsync(int id_user, System.DateTime start_period_local, System.DateTime end_period_local, bool working_hours_only, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetLaborCostsUserByDateAsync(id_user, start_period_local, end_period_local, working_hours_only), local_cancel_token);

        public Task<Extensions.CommonTypes.ProjectKit.CommonProjectKit.LetterAndResponseLetter[]> GetLettersAndResponseLettersAsync(int id_kit, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetLettersAndResponseLettersAsync(id_kit), local_cancel_token);

        public Task<Extensions.CommonTypes.ProjectKit.CommonProjectKit.LetterAndResponseLetter[]> GetLettersAndResponseLettersByIdProjectAsync(int id_project, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetLettersAndResponseLettersByIdProjectAsync(id_project), local_cancel_token);

        public Task<Extensions.CommonTypes.ProjectKit.CommonProjectKit.MatchingUser[]> GetMatchingUserAsync(int id_kit, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetMatchingUserAsync(id_kit), local_cancel_token);

        /// <summary>
        /// count and from_id pick the slice of project messages. Both are ints forwarded without
        /// range checks.
        /// </summary>
        public Task<Extensions.CommonTypes.ChatType.CommonProjectMessage[]> GetMessagesByCountAsync(int id_project, int count, int from_id, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetMessagesByCountAsync(id_project, count, from_id), local_cancel_token);

        public Task<bool> GetMyBonusAsync(CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetMyBonusAsync(), local_cancel_token);

        public Task<Extensions.CommonTypes.GeneralType.CommonUser> GetMyProfileAsync(CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetMyProfileAsync(), local_cancel_token);

        public Task<Extensions.CommonTypes.ProjectType.CommonProject[]> GetMyProjectAsync(CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetMyProjectAsync(), local_cancel_token);

        public Task<Extensions.CommonTypes.Analytics.CommonStatement[]> GetMyStatementsAsync(CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetMyStatementsAsync(), local_cancel_token);

        public Task<Extensions.CommonTypes.GeneralType.CommonUser[]> GetMyUsersAsync(int id_contractor, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetMyUsersAsync(id_contractor), local_cancel_token);

        public Task<Extensions.CommonTypes.Analytics.CommonStatement[]> GetNearestStatementsAsync(CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetNearestStatementsAsync(), local_cancel_token);

        public Task<Extensions.CommonTypes.GeneralType.CommonUser[]> GetOnlineUsersAsync(CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetOnlineUsersAsync(), local_cancel_token);

        public Task<string> GetPathToDraftDirAsync(int id_kit, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetPathToDraftDirAsync(id_kit), local_cancel_token);

        /// <summary>
        /// Returns raw bytes. The exit log shows System.Byte[] rather than their content.
        /// </summary>
        public Task<byte[]> GetPendingChangesAsync(int id_project, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetPendingChangesAsync(id_project), local_cancel_token);

        /// <summary>
        /// Returns a ValueTuple of a nullable date and a statement. With no assignment, both parts
        /// are their defaults: a null date and a null statement.
        /// </summary>
        public Task<System.ValueTuple<Nullable<System.DateTime>, Extensions.CommonTypes.Analytics.CommonStatement>> GetPendingStatusAsync(int id_user, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetPendingStatusAsync(id_user), local_cancel_token);

        public Task<Extensions.CommonTypes.GeneralType.CommonUser[]> GetPersonnelOfficersAsync(CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetPersonnelOfficersAsync(), local_cancel_token);

        /// <summary>
        /// from_user and to_user pick the conversation, and count and from_id the slice within it.
        /// </summary>
        public Task<Extensions.CommonTypes.ChatType.CommonPrivateMessage[]> GetPrivateMessagesByCountAsync(int from_user, int to_user, int count, int from_id, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetPrivateMessagesByCountAsync(from_user, to_user, count, from_id), local_cancel_token);

        public Task<Extensions.CommonTypes.Analytics.CommonPrivateProfileInfo> GetPrivateProfileAsync(int id_user, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetPrivateProfileAsync(id_user), local_cancel_token);

        public Task<Extensions.CommonTypes.Analytics.CommonPrivateProfileInfoSlim> GetPrivateProfileSlimAsync(int id_user, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetPrivateProfileSlimAsync(id_user), local_cancel_token);

        public Task<Extensions.CommonTypes.Analytics.CommonPrivateProfileInfo[]> GetPrivateProfilesAsync(CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetPrivateProfilesAsync(), local_cancel_token);

        /// <summary>
        /// Returns ids only, as int[]. GetProjectWithUnreadMessagesAsync has the same return shape.
        /// </summary>
        public Task<int[]> GetPrivatesWithUnreadMessagesAsync(CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetPrivatesWithUnreadMessagesAsync(), local_cancel_token);

        public Task<System.Collections.Generic.Dictionary<int, Extensions.CommonTypes.ProductivityOverTime>> GetProductivityOverTimeAsync(CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetProductivityOverTimeAsync(), local_cancel_token);

        public Task<Extensions.CommonTypes.ProjectType.CommonProject> GetProjectByIdAsync(int id_project, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetProjectByIdAsync(id_project), local_cancel_token);

        public Task<Extensions.CommonTypes.Analytics.CommonProjectByGipInfo[]> GetProjectInfoByGipIdAsync(int id_user_gip, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetProjectInfoByGipIdAsync(id_user_gip), local_cancel_token);

        public Task<Extensions.CommonTypes.Analytics.CommonProjectByGipInfo> GetProjectInfoByIdProjectAsync(int id_project, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetProjectInfoByIdProjectAsync(id_project), local_cancel_token);

        public Task<Extensions.CommonTypes.Analytics.CommonProjectNote[]> GetProjectNoteByIdProjectAsync(int id_project, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetProjectNoteByIdProjectAsync(id_project), local_cancel_token);

        public Task<Extensions.CommonTypes.Analytics.CommonProjectStageByGipInfo[]> GetProjectStageInfoByIdProjectAsync(int id_project, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetProjectStageInfoByIdProjectAsync(id_project), local_cancel_token);

        public Task<Extensions.CommonTypes.GeneralType.CommonUser[]> GetProjectUsersAsync(int id_project, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetProjectUsersAsync(id_project), local_cancel_token);

        public Task<int[]> GetProjectWithUnreadMessagesAsync(CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetProjectWithUnreadMessagesAsync(), local_cancel_token);

        public Task<Extensions.CommonTypes.ProjectType.CommonProject[]> GetProjectsAvailableForUserToEditGipAsync(int id_user, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetProjectsAvailableForUserToEditGipAsync(id_user), local_cancel_token);

        /// <summary>
        /// date_scope is the only input. The result maps an int key to an array of RatingHistory.
        /// </summary>
        public Task<System.Collections.Generic.Dictionary<int, Extensions.CommonTypes.RatingHistory[]>> GetRatingHistoriesAsync(Extensions.Enums.BackEnd.DateScope date_scope, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetRatingHistoriesAsync(date_scope), local_cancel_token);

        /// <summary>
        /// Like GetFileCacheSizeAsync, it returns an int? whose null can also come from no
        /// assignment.
        /// </summary>
        public Task<System.Nullable<int>> GetRecommendedCacheSizeAsync(int id_user, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetRecommendedCacheSizeAsync(id_user), local_cancel_token);

        public Task<Extensions.CommonTypes.GeneralType.CommonUser[]> GetResponsibleUsersByIdKitAsync(int id_kit, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetResponsibleUsersByIdKitAsync(id_kit), local_cancel_token);

        public Task<Extensions.CommonTypes.Analytics.CommonProjectStageByMonthInfo[]> GetRootStageByIdProjectAsync(int id_project, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetRootStageByIdProjectAsync(id_project), local_cancel_token);

        public Task<string> GetSaltAsync(int id_user, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetSaltAsync(id_user), local_cancel_token);

        public Task<Extensions.CommonTypes.ShortProjectInfo> GetShortProjectInfoByIdAsync(int id_project, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetShortProjectInfoByIdAsync(id_project), local_cancel_token);

        /// <summary>
        /// include_dir_info is a bool flag forwarded with id_project.
        /// </summary>
        public Task<Extensions.CommonTypes.ProjectType.CommonProjectStage[]> GetStagesAsync(int id_project, bool include_dir_info, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetStagesAsync(id_project, include_dir_info), local_cancel_token);

        public Task<Extensions.CommonTypes.Analytics.CommonStatement[]> GetStatementByAcceptingUserAsync(CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetStatementByAcceptingUserAsync(), local_cancel_token);

        public Task<Extensions.CommonTypes.Analytics.CommonStatement[]> GetStatementByIdUserAndDateTimeAsync(int id_user, System.DateTime start_period, System.DateTime end_period, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetStatementByIdUserAndDateTimeAsync(id_user, start_period, end_period), local_cancel_token);

        public Task<string> GetStatementLinkAsync(int id_statement, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetStatementLinkAsync(id_statement), local_cancel_token);

        /// <summary>
        /// The bounds are named _utc and are sent without any check of DateTime Kind.
        /// </summary>
        public Task<Extensions.CommonTypes.Analytics.CommonStatement[]> GetStatementsByPeriodAsync(System.DateTime start_period_utc, System.DateTime end_period_utc, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetStatementsByPeriodAsync(start_period_utc, end_period_utc), local_cancel_token);

        public Task<Extensions.CommonTypes.Analytics.CommonStatement[]> GetStatementsForDecisionMakingAsync(CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetStatementsForDecisionMakingAsync(), local_cancel_token);

        public Task<Extensions.CommonTypes.Analytics.CommonPrivateProfileInfo.RSumScoreAllUsers> GetSumScoreAllUsersAsync(CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetSumScoreAllUsersAsync(), local_cancel_token);

        public Task<Extensions.CommonTypes.GeneralType.CommonSystemNotification[]> GetSystemNotificationsAsync(CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetSystemNotificationsAsync(), local_cancel_token);

        /// <summary>
        /// Its bounds carry _local names, and GetTimeForFunByIdUserV2Async below takes the same
        /// three inputs.
        /// </summary>
        public Task<Extensions.CommonTypes.ControlPanel.CommonTardiness[]> GetTardinessByIdUserV2Async(int id_user, System.DateTime start_period_local, System.DateTime end_period_local, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetTardinessByIdUserV2Async(id_user, start_period_local, end_period_local), local_cancel_token);

        public Task<Extensions.CommonTypes.ControlPanel.CommonTimeForFun[]> GetTimeForFunByIdUserV2Async(int id_user, System.DateTime start_period_local, System.DateTime end_period_local, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetTimeForFunByIdUserV2Async(id_user, start_period_local, end_period_local), local_cancel_token);

        public Task<Extensions.CommonTypes.GeneralType.CommonSystemNotification[]> GetUnprocessedNotificationsAsync(int id_project, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetUnprocessedNotificationsAsync(id_project), local_cancel_token);

        public Task<Extensions.CommonTypes.ChatType.CommonPrivateMessage[]> GetUnreadPrivateMessagesAsync(int from_user, int to_user, int max_amount, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetUnreadPrivateMessagesAsync(from_user, to_user, max_amount), local_cancel_token);

        /// <summary>
        /// max_amount is passed to the service unchanged, as in the private-message variant above.
        /// </summary>
        public Task<Extensions.CommonTypes.ChatType.CommonProjectMessage[]> GetUnreadProjectMessagesAsync(int id_project, int max_amount, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetUnreadProjectMessagesAsync(id_project, max_amount), local_cancel_token);

        public Task<Extensions.CommonTypes.RKitsAndNote[]> GetUploadDocHistoryAsync(int id_kit, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetUploadDocHistoryAsync(id_kit), local_cancel_token);

        public Task<Extensions.CommonTypes.GeneralType.CommonAvatar> GetUserAvatarAsync(int id_user, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetUserAvatarAsync(id_user), local_cancel_token);

        public Task<Extensions.CommonTypes.GeneralType.CommonUser> GetUserByIdAsync(int id_user, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetUserByIdAsync(id_user), local_cancel_token);

        public Task<Extensions.CommonTypes.GeneralType.CommonUser[]> GetUserFromCreatorGroupAsync(int id_project, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetUserFromCreatorGroupAsync(id_project), local_cancel_token);

        public Task<Extensions.CommonTypes.ProjectKit.CommonUserResponse[]> GetUserResponsesByLetterIdAsync(int id_letter, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetUserResponsesByLetterIdAsync(id_letter), local_cancel_token);

        public Task<Extensions.CommonTypes.GeneralType.CommonUser[]> GetUserWith2FAAsync(CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetUserWith2FAAsync(), local_cancel_token);

        public Task<Extensions.CommonTypes.GeneralType.CommonUser[]> GetUsersByIdDepartmentAsync(int id_department, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetUsersByIdDepartmentAsync(id_department), local_cancel_token);

        public Task<Extensions.CommonTypes.UserContribution[]> GetUsersContributionByIdKitAsync(int id_kit, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetUsersContributionByIdKitAsync(id_kit), local_cancel_token);

        public Task<Extensions.CommonTypes.GeneralType.CommonUser[]> GetUsersEditByIdKitAsync(int id_kit, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetUsersEditByIdKitAsync(id_kit), local_cancel_token);

        public Task<Extensions.CommonTypes.GeneralType.CommonUser[]> GetUsersGipAsync(CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetUsersGipAsync(), local_cancel_token);

        public Task<Extensions.CommonTypes.GeneralType.CommonUser[]> GetUsersWithDomainAccountAsync(CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetUsersWithDomainAccountAsync(), local_cancel_token);

        public Task<Extensions.CommonTypes.GeneralType.CommonUser[]> GetUsersWithMaxLoginAttemptsAsync(CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetUsersWithMaxLoginAttemptsAsync(), local_cancel_token);

        public Task<Extensions.CommonTypes.GeneralType.CommonUser[]> GetUsersWithUnconfirmedMailAsync(CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetUsersWithUnconfirmedMailAsync(), local_cancel_token);

        public Task<Extensions.CommonTypes.InvalidProject[]> GetValidProjectByIdAsync(int id_user, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetValidProjectByIdAsync(id_user), local_cancel_token);

        /// <summary>
        /// from_id is nullable, and null is forwarded as is.
        /// </summary>
        public Task<Extensions.CommonTypes.ControlPanel.CommonWorkingWithFiles[]> GetWorkingWithFileAsync(System.DateTime start_period_utc, System.DateTime end_period_utc, Nullable<int> from_id, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.GetWorkingWithFileAsync(start_period_utc, end_period_utc, from_id), local_cancel_token);

        public Task InvisibleAsync(bool is_visibility, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.InvisibleAsync(is_visibility), local_cancel_token);

        public Task<bool> IsAcceptedLicenseAgreementAsync(CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.IsAcceptedLicenseAgreementAsync(), local_cancel_token);

        /// <summary>
        /// Returns the (date, bool) pairs as the service produces them. The proxy does not match
        /// them back to the entries of days.
        /// </summary>
        public Task<System.ValueTuple<System.DateTime, bool>[]> IsHolidayAsync(System.DateTime[] days, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.IsHolidayAsync(days), local_cancel_token);

        public Task<bool> LinkedDomainAsync(int id_user, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.LinkedDomainAsync(id_user), local_cancel_token);

        public Task ManualRequestLaborCostsAsync(CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.ManualRequestLaborCostsAsync(), local_cancel_token);

        public Task ReInitCacheProfileAsync(CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.ReInitCacheProfileAsync(), local_cancel_token);

        public Task RejectStatementAsync(int id_statement, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.RejectStatementAsync(id_statement), local_cancel_token);

        /// <summary>
        /// Returns the updated user, while RemoveTwoFactorAuthenticationAsync below returns
        /// nothing. Both take only id_user.
        /// </summary>
        public Task<Extensions.CommonTypes.GeneralType.CommonUser> Remove2FAAsync(int id_user, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.Remove2FAAsync(id_user), local_cancel_token);

        public Task RemoveTwoFactorAuthenticationAsync(int id_user, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.RemoveTwoFactorAuthenticationAsync(id_user), local_cancel_token);

        public Task<Extensions.CommonTypes.GeneralType.CommonUser> RenameUserAsync(int id_user, string name, string surname, string patronymic, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.RenameUserAsync(id_user, name, surname, patronymic), local_cancel_token);

        /// <summary>
        /// Takes an array of RenumberingKitValue items and sends them in one call.
        /// </summary>
        public Task RenumberingKitsAsync(Extensions.CommonTypes.ProjectKit.RenumberingKitValue[] project_kits, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.RenumberingKitsAsync(project_kits), local_cancel_token);

        public Task ReplaceMatchingUserAsync(int id_kit, int id_new_matching_user, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.ReplaceMatchingUserAsync(id_kit, id_new_matching_user), local_cancel_token);

        public Task<Extensions.CommonTypes.GeneralType.CommonUser> ResetLoginAttemptsAsync(int id_user, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.ResetLoginAttemptsAsync(id_user), local_cancel_token);

        public Task ResetPasswordAsync(int id_user, string salt_hash, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.ResetPasswordAsync(id_user, salt_hash), local_cancel_token);

        /// <summary>
        /// resolution is the enum nested in CommonStatement.AcceptingUser, forwarded with
        /// id_statement.
        /// </summary>
        public Task ResolutionActionAsync(int id_statement, Extensions.CommonTypes.Analytics.CommonStatement.AcceptingUser.EResolution resolution, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.ResolutionActionAsync(id_statement, resolution), local_cancel_token);

        public Task RollBackChangesAsync(int id_kit, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.RollBackChangesAsync(id_kit), local_cancel_token);

        /// <summary>
        /// The paging values are ushort, so each is limited to 0 through 65535 before it reaches
        /// the service.
        /// </summary>
        public Task<Extensions.CommonTypes.ChatType.CommonSearchPrivateMessageResult> SearchPrivateMessageAsync(string search_word, int from_id, int to_id, ushort number_per_page, ushort page_number, ushort number_of_additional_messages, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.SearchPrivateMessageAsync(search_word, from_id, to_id, number_per_page, page_number, number_of_additional_messages), local_cancel_token);

        public Task<Extensions.CommonTypes.ChatType.CommonSearchProjectMessageResult> SearchProjectMessageAsync(string search_word, int id_project, ushort number_per_page, ushort page_number, ushort number_of_additional_messages, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.SearchProjectMessageAsync(search_word, id_project, number_per_page, page_number, number_of_additional_messages), local_cancel_token);

        public Task<Extensions.CommonTypes.GeneralType.CommonUser[]> SearchUsersAsync(string search_word, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.SearchUsersAsync(search_word), local_cancel_token);

        /// <summary>
        /// date_time has no _utc or _local suffix. It is forwarded as given, with nullable project
        /// and bill reason ids.
        /// </summary>
        public Task SendLaborCostsAsync(System.DateTime date_time, Nullable<int> id_project, Nullable<int> id_bill_reason, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.SendLaborCostsAsync(date_time, id_project, id_bill_reason), local_cancel_token);

        /// <summary>
        /// SendMessageAsync addresses a project and SendPrivateMessageAsync a user. Both pass
        /// optional_type and the content array unchanged.
        /// </summary>
        public Task SendMessageAsync(int id_project, string message, Extensions.AbstractClasses.BaseChatMessage.EOptionalType optional_type, Extensions.CommonTypes.ChatType.CommonChatContent[] common_chat_contents, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.SendMessageAsync(id_project, message, optional_type, common_chat_contents), local_cancel_token);

        public Task SendPrivateMessageAsync(int to_user, string message, Extensions.AbstractClasses.BaseChatMessage.EOptionalType optional_type, Extensions.CommonTypes.ChatType.CommonChatContent[] common_chat_contents, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.SendPrivateMessageAsync(to_user, message, optional_type, common_chat_contents), local_cancel_token);

        public Task SendSystemMessageAsync(Extensions.CommonTypes.GeneralType.CommonSystemNotification.TypeSN type_sn, string message, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.SendSystemMessageAsync(type_sn, message), local_cancel_token);

        public Task SetAcceptedLicenseAgreementAsync(CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.SetAcceptedLicenseAgreementAsync(), local_cancel_token);

        /// <summary>
        /// flag_b is the only value besides id_stage. SetConfirmFlagAsync and
        /// SetDocumentationSentAsync share this shape.
        /// </summary>
        public Task SetActsSignedAsync(int id_stage, bool flag_b, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.SetActsSignedAsync(id_stage, flag_b), local_cancel_token);

        public Task SetAdminRightsAsync(int id_user, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.SetAdminRightsAsync(id_user), local_cancel_token);

        public Task SetConfirmFlagAsync(int id_stage, bool flag_b, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.SetConfirmFlagAsync(id_stage, flag_b), local_cancel_token);

        public Task SetCreateProjectRightsAsync(int id_user, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.SetCreateProjectRightsAsync(id_user), local_cancel_token);

        public Task SetCustomerAsync(int id_user, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.SetCustomerAsync(id_user), local_cancel_token);

        public Task SetDefaultDateAsync(int id_project, int id_stage, System.DateTime default_date, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.SetDefaultDateAsync(id_project, id_stage, default_date), local_cancel_token);

        public Task SetDepartmentWorkScheduleAsync(int id_department, System.TimeSpan start_work, System.TimeSpan end_work, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.SetDepartmentWorkScheduleAsync(id_department, start_work, end_work), local_cancel_token);

        public Task SetDocumentationSentAsync(int id_stage, bool flag_b, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.SetDocumentationSentAsync(id_stage, flag_b), local_cancel_token);

        /// <summary>
        /// size_cache is an int sent as given. The proxy does not compare it with
        /// GetRecommendedCacheSizeAsync.
        /// </summary>
        public Task SetFileCacheSizeAsync(int id_user, int size_cache, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.SetFileCacheSizeAsync(id_user, size_cache), local_cancel_token);

        public Task SetReadHistoryAsync(int id_project, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.SetReadHistoryAsync(id_project), local_cancel_token);

        public Task SetReadPrivateMessageAsync(int to_user, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.SetReadPrivateMessageAsync(to_user), local_cancel_token);

        public Task SetReadProjectMessageAsync(int id_project, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.SetReadProjectMessageAsync(id_project), local_cancel_token);

        public Task SetStagesAsync(int id_project, Extensions.CommonTypes.ProjectType.CommonProjectStage[] common_project_stages, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.SetStagesAsync(id_project, common_project_stages), local_cancel_token);

        /// <summary>
        /// body is the avatar byte array sent as given, and the avatar object returned by the
        /// service comes back to the caller.
        /// </summary>
        public Task<Extensions.CommonTypes.GeneralType.CommonAvatar> SetUserAvatarAsync(int id_user, byte[] body, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.SetUserAvatarAsync(id_user, body), local_cancel_token);

        public Task SetUserWorkScheduleAsync(int id_user, System.TimeSpan start_work, System.TimeSpan end_work, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.SetUserWorkScheduleAsync(id_user, start_work, end_work), local_cancel_token);

        /// <summary>
        /// ids_user goes first, then id_project and id_contractor.
        /// </summary>
        public Task SetUsersToProjectAsync(int[] ids_user, int id_project, int id_contractor, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.SetUsersToProjectAsync(ids_user, id_project, id_contractor), local_cancel_token);

        /// <summary>
        /// SetValidPathAsync and UnSetValidPathAsync take the same id_user and file_path pair.
        /// </summary>
        public Task SetValidPathAsync(int id_user, string file_path, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.SetValidPathAsync(id_user, file_path), local_cancel_token);

        /// <summary>
        /// Takes the same files, kit and guid as SortPreviewAsync, plus comment, and returns
        /// nothing instead of move information.
        /// </summary>
        public Task SortAndLoadAsync(int[] id_files, int id_kit, string comment, Nullable<System.Guid> guid, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.SortAndLoadAsync(id_files, id_kit, comment, guid), local_cancel_token);

        public Task SystemMessageToChannelAsync(int id_project, string message, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.SystemMessageToChannelAsync(id_project, message), local_cancel_token);

        public Task UnSetValidPathAsync(int id_user, string file_path, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.UnSetValidPathAsync(id_user, file_path), local_cancel_token);

        public Task UnbindDomainAccountAsync(int id_user, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.UnbindDomainAccountAsync(id_user), local_cancel_token);

        public Task UnblockUserAsync(int id_user, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.UnblockUserAsync(id_user), local_cancel_token);

        /// <summary>
        /// Last of the forwards: returns the service's bool for link_code, or false when nothing is
        /// assigned.
        /// </summary>
        public Task<bool> ValidateLinkCodeAsync(string link_code, CancellationToken local_cancel_token) =>
            UseServiceAsync(p_client => p_client.ValidateLinkCodeAsync(link_code), local_cancel_token);

        #endregion
    }
}
