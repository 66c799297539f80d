using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ClientExtensions.Contracts.Letters;
using ClientExtensions.Helpers;
using ClientExtensions.Models;
using ClientExtensions.Types;
using ClientExtensions.Types.Letters;
using ClientUserControls.Helpers;
using ClientUserControls.Models.Letters;
using ClientUserControls.ViewModels.Dialog;
using Extensions.CommonTypes.LetterType;
using Extensions.CommonTypes.ProjectType;
using Extensions.Interfaces.Logic.MainServer;
using Xunit;

namespace Client.Tests.ClientUserControls
{
    public class BaseModelsTests
    {
        /// <summary>
        /// Builds an incoming letter with no attachments. It defaults to read, so only a letter
        /// passed with is_read: false should show up as new.
        /// </summary>
        private static CommonLetter Letter(int id, DateTime created, bool is_read = true) =>
            new CommonLetter(id, CommonLetter.LType.Normal, "№" + id, "Отправитель", "Получатель", "Тема",
                CommonLetter.LDirection.Incoming, created, null, "", is_read, new CommonLetter.Attachment[0], null, null, 1);

        /// <summary>
        /// Stub folder that returns whatever Letters holds, whatever the mailbox id, starting id or
        /// count. The test alone decides what each load delivers.
        /// </summary>
        private sealed class Folder : IFolder
        {
            public IEnumerable<CommonLetter> Letters { get; set; }
            public string Name => "Входящие";
            public FolderType FolderType => FolderType.Входящие;
            public int LettersCount { get; set; }
            public int UnreadLettersCount { get; set; }
            public CommonLetter.LDirection? Direction => CommonLetter.LDirection.Incoming;
            public void UpdateLettersCount(CommonMailbox common_mailbox) => LettersCount = common_mailbox.IncomingLetters;
            public Task<IEnumerable<CommonLetter>> UpdateLettersListAsync(ILettersLogic letters_logic, int mailbox_id,
                CancellationToken cancellation_token, int? starting_id = default, int? count = default) => Task.FromResult(Letters);
            public bool CanAddLetter(CommonLetter common_letter) => true;
        }

        [Fact]
        public async Task Letters_list_is_loaded_oldest_first_and_replaced_on_reload()
        {
            var day = new DateTime(2024, 3, 1);
            // The letters are given out of date order, so the order checked below must come from
            // the model and not from the input.
            var folder = new Folder { Letters = new[] { Letter(2, day.AddDays(1)), Letter(1, day), Letter(3, day.AddDays(2), is_read: false) } };
            var model = new LettersListModel(7, folder);

            await model.UpdateLettersListAsync(7, folder);
            Assert.Equal(new[] { 1, 2, 3 }, model.LettersCollection.Select(l => l.Letter.Id));
            // NewLetter is the reverse of is_read. Only letter 3, created unread, counts as new.
            Assert.Equal(new[] { false, false, true }, model.LettersCollection.Select(l => l.NewLetter));

            // A second load must replace the list, not append to it: one letter is left, not four.
            folder.Letters = new[] { Letter(4, day) };
            await model.UpdateLettersListAsync(7, folder);
            Assert.Equal(4, model.LettersCollection.Single().Letter.Id);
        }

        [Fact]
        public void Mailbox_counts_all_its_folders_and_a_new_letter_goes_only_to_a_folder_with_direction()
        {
            var mailbox = new MailboxModel(new CommonMailbox(5, "Канцелярия", CommonMailbox.EMailBoxType.User,
                unread_incoming_letters: 2, unread_outgoing_letters: 1, incoming_letters: 10, outgoing_letters: 4,
                unread_letters_basis: 3, unread_letters_statement: 0));

            // Incoming 10 plus outgoing 4 gives 14.
            Assert.Equal(14, mailbox.LettersCount);
            // Unread incoming 2, outgoing 1, basis 3 and statement 0 add up to 6.
            Assert.Equal(6, mailbox.UnreadLettersCount);
            Assert.Equal(3, mailbox.Folders.Count);
            Assert.All(MailboxModel.GetFolders(MailboxFoldersByContext.ComposeLetter), f => Assert.NotNull(f.Direction));
            // Composing offers only the two folders that have a direction, so a new letter never
            // lands in a folder without one.
            Assert.Equal(2, MailboxModel.GetFolders(MailboxFoldersByContext.ComposeLetter).Count());
        }

        [Fact]
        public void Stage_in_progress_counts_both_ends_while_overdue_counts_days_past_end()
        {
            var today = DateTime.Today;
            var running = new CommonProjectStage(1, 1, today.AddDays(-1), today.AddDays(3), "Этап");
            var overdue = new CommonProjectStage(2, 2, today.AddDays(-5), today.AddDays(-2), "Этап");

            // From today to today+3 with both ends counted gives 4 days left. The start, one day
            // in the past, does not change that count.
            Assert.Equal((IconType.None, "До завершения этапа " + 4.ToDayDeclension()), running.GetStageStatus());
            // The stage ended two days before today, so it is 2 days overdue, whatever its start.
            Assert.Equal((IconType.Alert_Red, "Этап просрочен на " + 2.ToDayDeclension()), overdue.GetStageStatus());
        }

        [Fact]
        public async Task Confirmation_dialog_ends_the_awaited_task_with_its_answer()
        {
            // Each dialog gets its own source. Accept must finish it with true and Cancel with
            // false, and the awaits below would hang if either command left it unset.
            var accepted = new DialogConfirmationViewModel(new DialogBaseData("Вопрос", "Удалить?", "Да", "Нет", true));
            var accept_source = new TaskCompletionSource<bool>();
            accepted.SetTaskCompletionSource(accept_source);
            var cancelled = new DialogConfirmationViewModel(new DialogBaseData("Вопрос", "Удалить?", "Да"));
            var cancel_source = new TaskCompletionSource<bool>();
            cancelled.SetTaskCompletionSource(cancel_source);

            accepted.AcceptCommand.Execute(null);
            cancelled.CancelCommand.Execute(null);

            Assert.True(await accept_source.Task);
            Assert.False(await cancel_source.Task);
            Assert.True(accepted.CloseOnClick);
            Assert.Equal("Удалить?", accepted.Message);
        }
    }
}
