/*
 * Project chat message built on BaseChatMessage that records, as a list of user ids, which users
 * have read it.
 */
using System;
using System.Collections.Generic;
using Extensions.AbstractClasses;

namespace Extensions.CommonTypes.ChatType {
    [System.Serializable]
    public class CommonProjectMessage : BaseChatMessage {
        private readonly List<int> ids_user_read_message;
        public CommonProjectMessage(int id, string text, List<int> contents, int id_user, DateTime mess_time, bool edited, bool is_deleted, List<int> ids_user_read_message, EOptionalType optional_type) : base(id, text, contents, id_user, mess_time, edited, is_deleted, optional_type) {
            // Null is rejected; an empty list is accepted and holds no reader ids.
            this.ids_user_read_message = ids_user_read_message ?? throw new ArgumentNullException(nameof(ids_user_read_message));
        }
        public List<int> IdsUserReadMessage {
            get => ids_user_read_message;
        }
    }
}
