/*
 * Holds one note record (id, optional user id, text and timestamp), set once through the protected
 * constructor and exposed through read-only properties. The KnownType attribute registers
 * CommonProjectNote, so data-contract serialization accepts that derived type where a BaseNote is
 * declared.
 */
using System;
using System.Runtime.Serialization;
using Extensions.CommonTypes.Analytics;

namespace Extensions.AbstractClasses
{
    [Serializable]
    [KnownType(typeof(CommonProjectNote))]
    public class BaseNote
    {
        /// <summary>Идентификатор</summary>
        private readonly int id;

        /// <summary>Id пользователя</summary>
        private readonly int? id_user;

        /// <summary>Текст записи</summary>
        private readonly string note;

        /// <summary>Дата и время записи</summary>
        private readonly DateTime date_time;

        /// <summary>
        /// No argument is checked: note may be null, and a null id_user means the note has no user
        /// id.
        /// </summary>
        protected BaseNote(int id, int? id_user, string note, DateTime date_time)
        {
            this.id = id;
            this.id_user = id_user;
            this.note = note;
            this.date_time = date_time;
        }

        /// <summary>Идентификатор</summary>
        public int Id
        {
            get => id;
        }

        /// <summary>Id пользователя</summary>
        public int? IdUser
        {
            get => id_user;
        }

        /// <summary>Текст записи</summary>
        public string Note
        {
            get => note;
        }

        /// <summary>Дата и время записи</summary>
        public DateTime DateTime
        {
            get => date_time;
        }
    }
}
