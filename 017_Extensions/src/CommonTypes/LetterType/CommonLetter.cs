/*
 * Serializable letter record holding numbering, sender and recipient, subject, dates, a hash
 * string and file attachments, with nested types for attachments, direction and letter kind. Most
 * data is fixed at construction, and only the direction and the read flag can change afterwards.
 * Dates are stored as given and turned into local time each time they are read.
 */
using System;

namespace Extensions.CommonTypes.LetterType
{
    /// <summary>
    /// Письмо
    /// </summary>
    [Serializable]
    public sealed class CommonLetter
    {
        private readonly int id;

        private readonly LType letter_type;

        private readonly string letter_number;

        private readonly string external_number;

        private readonly string name_sender;

        private readonly int? id_sender;

        private readonly string name_recipient;

        private readonly string theme;

        private LDirection direction;

        private readonly DateTime create_date;

        private readonly DateTime? receipt_date;

        private bool is_read;

        private readonly string hash;

        private readonly Attachment[] attachments;

        private readonly int id_user_creator;

        /// <summary>
        /// Argument order differs from field order: sender id, external number and creator id come
        /// last, so positional calls must follow this list rather than the field layout.
        /// </summary>
        public CommonLetter(
            int id,
            LType letter_type,
            string letter_number,
            string name_sender,
            string name_recipient,
            string theme,
            LDirection direction,
            DateTime create_date,
            DateTime? receipt_date,
            string hash,
            bool is_read,
            Attachment[] attachments,
            int? id_sender,
            string external_number, 
            int id_user_creator)
        {
            this.id = id;
            this.letter_type = letter_type;
            this.letter_number = letter_number;
            this.name_sender = name_sender;
            this.name_recipient = name_recipient;
            this.theme = theme;
            this.direction = direction;
            this.create_date = create_date;
            this.receipt_date = receipt_date;
            this.hash = hash;
            this.is_read = is_read;
            // Attachments are the only argument that is checked: an empty array is allowed, and
            // null throws.
            this.attachments = attachments ?? throw new ArgumentNullException(nameof(attachments));
            this.id_sender = id_sender;
            this.external_number = external_number;
            this.id_user_creator = id_user_creator;
        }

        public int Id => id;

        public LType LetterType => letter_type;

        public string LetterNumber => letter_number;

        public string ExternalNumber => external_number;

        public string NameSender => name_sender;

        public string NameRecipient => name_recipient;

        public string Theme => theme;

        public LDirection Direction { get => direction; set => direction = value; }

        /// <summary>
        /// ToLocalTime runs on each read, so a stored value whose Kind is Unspecified is treated as
        /// UTC and shifted, while a Local value is returned unchanged.
        /// </summary>
        public DateTime CreateDate => create_date.ToLocalTime();

        /// <summary>
        /// A missing receipt date stays null instead of being converted.
        /// </summary>
        public DateTime? ReceiptDate => receipt_date?.ToLocalTime();

        public bool IsRead { get => is_read; set => is_read = value; }

        public string Hash => hash;

        public Attachment[] Attachments => attachments;

        public int? IdSender => id_sender;

        public int IdUserCreator => id_user_creator;

        /// <summary>
        /// File reference attached to a letter, holding a file id, name and size that are fixed at
        /// construction.
        /// </summary>
        [Serializable]
        public sealed class Attachment
        {
            private readonly int id_file;
            private readonly string file_name;
            private readonly long size;

            public Attachment(int id_file,
                              string file_name,
                              long size)
            {
                this.id_file = id_file;
                this.file_name = file_name;
                this.size = size;
            }

            public int IdFile => id_file;

            public string FileName => file_name;

            public long Size => size;
        }

        [Serializable]
        public enum LDirection
        {
            /// <summary>
            /// Directions are signed, Outgoing -1 and Incoming 1, so the default value 0 is not a
            /// named direction.
            /// </summary>
            Outgoing = -1,
            Incoming = 1
        }

        [Serializable]
        public enum LType
        {
            /// <summary>
            /// Kinds start at 1, which leaves default(LType), the value 0, without a name.
            /// </summary>
            Normal = 0x1,
            Contract = 0x2,
            PhaseApproval = 0x3,
            Remark = 0x4,
            BasisForChange = 0x5,
            Statement = 0x6
        }
    }
}
