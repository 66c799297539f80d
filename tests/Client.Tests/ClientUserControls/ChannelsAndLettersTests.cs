using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ClientExtensions.Contracts.Letters;
using ClientExtensions.Types.Letters;
using ClientUserControls.Models.Letters;
using Extensions.CommonTypes.LetterType;
using Xunit;

namespace Client.Tests.ClientUserControls
{
    public class ChannelsAndLettersTests
    {
        /// <summary>
        /// Only the unread incoming count varies. With every other count fixed, a second mailbox
        /// can change exactly one folder property.
        /// </summary>
        private static CommonMailbox Mailbox(int unread_incoming) =>
            new CommonMailbox(5, "Канцелярия", CommonMailbox.EMailBoxType.User,
                unread_incoming_letters: unread_incoming, unread_outgoing_letters: 0, incoming_letters: 10, outgoing_letters: 4,
                unread_letters_basis: 0, unread_letters_statement: 0);

        [Fact]
        public void A_new_unread_count_reaches_the_folder_the_mailbox_list_binds()
        {
            // The folders MailBoxesView binds, as the mailbox made them; the server's new counts
            // come in through UpdateLettersCount, as MailboxModel takes them.
            IFolder incoming = new MailboxModel(Mailbox(2)).Folders.Single(f => f.FolderType == FolderType.Входящие);
            // Records every property the folder announces, so extra or missing notifications fail
            // the test.
            var changed = new List<string>();
            ((INotifyPropertyChanged)incoming).PropertyChanged += (sender, e) => changed.Add(e.PropertyName);

            // Unread goes from 2 to 1 while the incoming total stays 10. Only UnreadLettersCount
            // should raise a change.
            incoming.UpdateLettersCount(Mailbox(1));

            Assert.Equal(new[] { nameof(IFolder.UnreadLettersCount) }, changed);
            Assert.Equal(1, incoming.UnreadLettersCount);
        }
    }
}
