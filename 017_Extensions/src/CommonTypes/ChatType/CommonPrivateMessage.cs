/*
 * Private chat message built on BaseChatMessage that adds one read flag, where the project message
 * keeps a list of reader ids instead.
 */
using System;
using System.Collections.Generic;
using Extensions.AbstractClasses;

namespace Extensions.CommonTypes.ChatType {
    [System.Serializable]
    public sealed class CommonPrivateMessage : BaseChatMessage {
        private readonly bool is_read;
        /// <summary>
        /// is_read sits between edited and is_deleted in the arguments, but it is kept here and not
        /// passed to the base.
        /// </summary>
        public CommonPrivateMessage(int id, string text, List<int> contents, int id_user, DateTime mess_time, bool edited, bool is_read, bool is_deleted, EOptionalType optional_type) : base(id, text, contents, id_user, mess_time, edited, is_deleted, optional_type) {
            this.is_read = is_read;
        }
        public bool IsRead {
            get => is_read;
        }
    }
}
