using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CoreLogic;
using Extensions;
using Extensions.CommonTypes.GeneralType;
using Extensions.CommonTypes.LetterType;
using Extensions.Interfaces.Logic.MainServer;

namespace CoreLogicC.MainServer
{
    /// <summary>
    /// Mailboxes and letters of the signed-in user; OnNewLetter comes from the hub, OnReadLetter
    /// only from SetReadLetterAsync.
    /// </summary>
    public sealed class LettersLogic : ILettersLogic
    {
        public event EventHandler<CommonEventArgs<(int id_mailbox, CommonLetter letter)>> OnNewLetter;
        /// <summary>
        /// No hub callback feeds this event; SetReadLetterAsync is its only source.
        /// </summary>
        public event EventHandler<CommonEventArgs<(int id_mailbox, CommonLetter letter)>> OnReadLetter;

        public LettersLogic(MainCallbackHub callbacks)
        {
            // The callback's IdObserverUser becomes the id_mailbox of the event.
            callbacks.NewLetter += a => OnNewLetter?.Invoke(this, new CommonEventArgs<(int id_mailbox, CommonLetter letter)>((a.IdObserverUser, a.Letter)));
        }

        public Task<CommonMailbox[]> GetMailboxAsync(CancellationToken cancellation_token) => CoreLogicFactory.Main.GetMailboxAsync(cancellation_token);

        public Task<CommonMailbox> GetMailboxByIdAsync(int id_mailbox, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.GetMailboxByIdAsync(id_mailbox, local_cancel_token);

        public Task<CommonLetter[]> GetLettersAsync(int id_mailbox, CommonLetter.LDirection? l_direction, int? starting_id, int? count,
            CancellationToken cancellation_token) =>
            CoreLogicFactory.Main.GetLettersAsync(id_mailbox, l_direction, starting_id, count, cancellation_token);

        public Task<CommonLetter> GetLetterAsync(int id_letter, CommonLetter.LDirection l_direction, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.GetLetterAsync(id_letter, l_direction, local_cancel_token);

        public Task<string> GetBodyLetterByIdAsync(int id_letter, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.GetBodyLetterByIdAsync(id_letter, local_cancel_token);

        public Task<byte[]> GetBodyAttachmentByIdAsync(int id_file, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.GetBodyFileByIdAsync(id_file, local_cancel_token);

        /// <summary>
        /// Downloads the attachment into a temporary folder of its own and opens it with the
        /// program associated with its extension.
        /// </summary>
        public async Task OpenFileByIdAsync(int id_file, string file_name, CancellationToken local_cancel_token)
        {
            // The whole attachment is held in memory before it is written.
            byte[] body = await GetBodyAttachmentByIdAsync(id_file, local_cancel_token).ConfigureAwait(false);
            // One folder per file id, e.g. id_file 42 goes to <temp>\Letters\42, so attachments
            // with the same name from different letters do not overwrite each other.
            string dir = Path.Combine(Path.GetTempPath(), "Letters", id_file.ToString());
            Directory.CreateDirectory(dir);
            // Path.GetFileName keeps only the last segment, so a name like "a\b.pdf" is written as
            // "b.pdf" inside dir.
            string path = Path.Combine(dir, Path.GetFileName(file_name));
            // WriteAllBytes replaces a file already there, so opening the same attachment again
            // refreshes the copy.
            File.WriteAllBytes(path, body);
            // UseShellExecute = true lets the shell open the file with its associated program;
            // with false, which is the default on .NET Core, Process.Start tries to run the file
            // itself.
            Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });
        }

        public Task<int?> SendBodyAttachmentAsync(byte[] bytes, string file_name, int id_mailbox, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.SendBodyFileAsync(bytes, file_name, id_mailbox, local_cancel_token);

        /// <summary>
        /// Letter between two mailboxes with no external number; the hash covers theme, body and
        /// attachment ids, e.g. "T", "B", {3, 5} hashes "T\nB\n3,5", and a null id list counts as
        /// empty.
        /// </summary>
        public Task<CommonLetter> CreateLetterAsync(CommonLetter.LType l_type, string theme, string body, int[] id_file_attachments,
            int id_mailbox_sender, int id_mailbox_recipient, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.CreateLetterFromToTALDANEXUsersAsync(l_type, null, theme, body, id_file_attachments, id_mailbox_sender,
                id_mailbox_recipient, GetHash(theme, body, id_file_attachments), local_cancel_token);

        /// <summary>
        /// Letter registered by a manager: direction, sender and recipient names, number and date
        /// all come from the caller, and the hash is built as for the other overload.
        /// </summary>
        public Task<CommonLetter> CreateLetterAsync(CommonLetter.LType l_type, string external_number, CommonLetter.LDirection l_direction,
            string theme, string body, int[] id_file_attachments, int id_mailbox, string name_sender, string name_recipient, string letter_number,
            DateTime create_date_time, bool notify_outgoing, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.CreateLetterByManagerAsync(l_type, external_number, l_direction, theme, body, id_file_attachments, id_mailbox,
                GetHash(theme, body, id_file_attachments), name_sender, name_recipient, local_cancel_token, letter_number, create_date_time, notify_outgoing);

        // Fingerprint of the letter's content that the server keeps with the letter.
        private static string GetHash(string theme, string body, int[] id_file_attachments) =>
            $"{theme}\n{body}\n{string.Join(",", id_file_attachments ?? new int[0])}".GetMD5Hash();

        public Task<string> BookLetterNumberAsync(DateTime create_date, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.BookLetterNumberAsync(create_date, local_cancel_token);

        /// <summary>
        /// The server answers with the letters whose read state changed; each is raised as OnReadLetter
        /// of the mailbox it was read in.
        /// </summary>
        public async Task SetReadLetterAsync(int id_letter, int id_mailbox, CancellationToken local_cancel_token)
        {
            var read_letters = await CoreLogicFactory.Main.SetReadLetterAsync(id_letter, local_cancel_token).ConfigureAwait(false);
            // A null answer counts as no letters. The int of each pair is not used: every letter
            // is raised with the id_mailbox the caller passed, through LogicEvents because this
            // runs after ConfigureAwait(false).
            foreach (var (common_letter, _) in read_letters ?? new (CommonLetter, int)[0])
                LogicEvents.Raise(OnReadLetter, this, new CommonEventArgs<(int id_mailbox, CommonLetter letter)>((id_mailbox, common_letter)));
        }

        public async Task<(CommonUser, bool)[]> GetUsersWithReadMarksAsync(int id_letter, int id_mailbox, CancellationToken local_cancel_token) =>
            await CoreLogicFactory.Main.GetUsersWithReadMarksAsync(id_letter, id_mailbox, local_cancel_token).ConfigureAwait(false);

        /// <summary>
        /// Search done by the server over all mailboxes, unlike SearchMyMailboxByNameAsync, which
        /// filters locally.
        /// </summary>
        public Task<CommonMailbox[]> SearchMailboxByNameAsync(string search_word, int count, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.SearchMailboxFtsAsync(search_word, count, local_cancel_token);

        /// <summary>
        /// Filters the mailboxes available to the user by name, case-insensitively.
        /// </summary>
        public async Task<CommonMailbox[]> SearchMyMailboxByNameAsync(string search_word, int count, CancellationToken local_cancel_token)
        {
            // A null mailbox list gives an empty result rather than an exception.
            CommonMailbox[] mailboxes = await GetMailboxAsync(local_cancel_token).ConfigureAwait(false) ?? new CommonMailbox[0];
            // A null or empty search_word keeps every mailbox, so the first count are returned. A
            // mailbox without a name matches only that case. A count of zero or less gives an
            // empty array.
            return mailboxes.Where(mailbox => string.IsNullOrEmpty(search_word)
                    || (mailbox.Name ?? "").IndexOf(search_word, StringComparison.CurrentCultureIgnoreCase) >= 0)
                .Take(count).ToArray();
        }

        public Task<bool> CanCreateLetterAsync(int id_mailbox, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.CanCreateLetterAsync(id_mailbox, local_cancel_token);

        public Task<bool> CanManageLetterAsync(CancellationToken local_cancel_token) => CoreLogicFactory.Main.CanManageLetterAsync(local_cancel_token);
    }
}
