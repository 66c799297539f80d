/*
 * Holds one chat message as a serializable base whose values are set once by the protected
 * constructor and read back through virtual read-only properties. The constructor checks its
 * input, and MessTimeLocal converts the stored time to local time on each read. A message must
 * have non-blank text or at least one attachment id unless it is marked deleted. The nested flags
 * enum lets one message carry several extra markers at once.
 */
using System;
using System.Collections.Generic;

namespace Extensions.AbstractClasses
{
    [Serializable]
    public abstract class BaseChatMessage
    {
        /// <summary>Уникальный идентификатор</summary>
        private readonly int id;

        /// <summary>Текст сообщения-(комента)</summary>
        private readonly string text;

        /// <summary>Идентификаторы вложений</summary>
        private readonly List<int> contents;

        /// <summary>Идентификатор пользователя</summary>
        private readonly int id_user;

        /// <summary>Время написания сообщения</summary>
        private readonly DateTime mess_time;

        /// <summary>Редактирован</summary>
        private readonly bool edited;

        /// <summary>Сообщение удалено</summary>
        private readonly bool is_deleted;

        /// <summary>Дополнительные флаги</summary>
        private readonly EOptionalType optional_type;

        /// <summary>Уникальный идентификатор</summary>
        public virtual int Id
        {
            get => id;
        }

        /// <summary>Текст сообщения-(комента)</summary>
        public virtual string Text
        {
            get => text;
        }

        /// <summary>Идентификаторы вложений</summary>
        public virtual List<int> Contents
        {
            // Returns the same list instance that was passed to the constructor, so changes made
            // through this reference are seen by the message.
            get => contents;
        }

        /// <summary>Идентификатор пользователя</summary>
        public virtual int IdUser
        {
            get => id_user;
        }

        /// <summary>Время написания сообщения</summary>
        public virtual DateTime MessTime
        {
            get => mess_time;
        }

        /// <summary>Время написания сообщения</summary>
        public virtual DateTime MessTimeLocal
        {
            // ToLocalTime treats a value of Unspecified kind as UTC, and a value already of Local
            // kind comes back unchanged.
            get => mess_time.ToLocalTime();
        }

        /// <summary>Редактирован</summary>
        public virtual bool Edited
        {
            get => edited;
        }

        /// <summary>Сообщение удалено</summary>
        public virtual bool IsDeleted
        {
            get => is_deleted;
        }

        /// <summary>Дополнительные флаги</summary>
        public virtual EOptionalType OptionalType
        {
            get => optional_type;
        }

        protected BaseChatMessage(int id, string text, List<int> contents, int id_user, DateTime mess_time, bool edited, bool is_deleted,
            EOptionalType optional_type)
        {
            // Text must not be null even for attachment-only or deleted messages; an empty string
            // is allowed.
            if (text == null)
                throw new ArgumentNullException(nameof(text));

            // This null check must come before the emptiness test below, which reads
            // contents.Count.
            this.contents = contents ?? throw new ArgumentNullException($"{nameof(contents)}");

            // Example: text " " with an empty list and is_deleted false is rejected, while the
            // same input with is_deleted true passes, so a deleted message may have no content.
            if (string.IsNullOrWhiteSpace(text) && contents.Count == 0 && !is_deleted)
                throw new ArgumentException("Некорректное сообщение", nameof(text) + " и " + nameof(contents));

            // Both ids must be positive; zero is rejected in the same way as a negative value.
            if (id <= 0)
                throw new ArgumentOutOfRangeException(nameof(id));

            if (id_user <= 0)
                throw new ArgumentOutOfRangeException(nameof(id_user));

            this.id = id;
            this.text = text;
            this.id_user = id_user;
            this.mess_time = mess_time;
            this.edited = edited;
            this.is_deleted = is_deleted;
            this.optional_type = optional_type;
        }

        public override string ToString()
        {
            // Only id and text are printed; attachments, author, time and flags are left out.
            return $"{nameof(id)}: {id}, {nameof(text)}: {text}";
        }

        /// <summary>
        /// Flag values are powers of two so they combine bitwise: ReadOnly | Bot is 5, and None (0)
        /// means no flag is set.
        /// </summary>
        [Serializable]
        [Flags]
        // ReSharper disable once UnusedType.Global
        // ReSharper disable once InconsistentNaming
        public enum EOptionalType
        {
            None = 0,
            ReadOnly = 1,
            System = 2,
            Bot = 4
        }
    }
}
