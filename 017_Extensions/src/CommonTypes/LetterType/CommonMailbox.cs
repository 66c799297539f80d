/*
 * Immutable snapshot of a mailbox with its total and unread letter counters, split by incoming,
 * outgoing and two further categories. It also holds a kind that says whether the mailbox belongs
 * to a user or a project. The constructor stores every value without checking it, so negative
 * counts are kept as given.
 */
using System;

namespace Extensions.CommonTypes.LetterType
{
    /// <summary>
    /// Почтовый ящик
    /// </summary>
    [Serializable]
    public sealed class CommonMailbox
    {
        private readonly int id;

        private readonly string name;

        private readonly EMailBoxType mail_box_type;

        private readonly int unread_incoming_letters;

        private readonly int unread_letters_basis;

        private readonly int unread_letters_statement;

        private readonly int unread_outgoing_letters;

        private readonly int incoming_letters;

        private readonly int outgoing_letters;

        /// <summary>
        /// Counter parameters come in a different order than the fields: unread incoming, unread
        /// outgoing, incoming, outgoing, then the two category counters. Positional callers must
        /// match this list.
        /// </summary>
        public CommonMailbox(
            int id,
            string name,
            EMailBoxType mail_box_type,
            int unread_incoming_letters,
            int unread_outgoing_letters,
            int incoming_letters,
            int outgoing_letters,
            int unread_letters_basis,
            int unread_letters_statement)
        {
            this.id = id;
            this.name = name;
            this.unread_incoming_letters = unread_incoming_letters;
            this.unread_outgoing_letters = unread_outgoing_letters;
            this.incoming_letters = incoming_letters;
            this.outgoing_letters = outgoing_letters;
            this.unread_letters_basis = unread_letters_basis;
            this.unread_letters_statement = unread_letters_statement;
            this.mail_box_type = mail_box_type;
        }

        public int Id => id;

        public string Name => name;

        public int UnreadIncomingLetters => unread_incoming_letters;

        public int UnreadLettersBasis => unread_letters_basis;

        public int UnreadLettersStatement => unread_letters_statement;

        public int UnreadOutgoingLetters => unread_outgoing_letters;

        public int IncomingLetters => incoming_letters;

        public int OutgoingLetters => outgoing_letters;

        public EMailBoxType MailBoxType => mail_box_type;

        [Serializable]
        public enum EMailBoxType
        {
            /// <summary>
            /// User is 0, the enum default, so an uninitialized kind reads as User.
            /// </summary>
            User,
            Project
        }
    }
}
