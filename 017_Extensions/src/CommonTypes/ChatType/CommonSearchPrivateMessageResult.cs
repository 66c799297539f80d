/*
 * One page of private message search results. The base class takes the current page and the page
 * count, and each group pairs a matching message with the messages after it and before it. The
 * getters return the stored array references themselves, so any change a caller makes to them is
 * seen by every other reader.
 */
using System;
using Extensions.AbstractClasses;

namespace Extensions.CommonTypes.ChatType {
    [System.Serializable]
    public class CommonSearchPrivateMessageResult : BaseSearchMessageResult {
        private readonly PrivateMessageGroupClass[] private_message_group;
        public CommonSearchPrivateMessageResult(ushort current_page, ushort page_count, PrivateMessageGroupClass[] private_message_group) : base(current_page, page_count) {
            // There is no null check here, unlike the project search result, so
            // PrivateMessageGroup may be null.
            this.private_message_group = private_message_group;
        }
        public PrivateMessageGroupClass[] PrivateMessageGroup {
            get => private_message_group;
        }
        [System.Serializable]
        public class PrivateMessageGroupClass {
            private readonly CommonPrivateMessage result_message;
            private readonly CommonPrivateMessage[] after_messages;
            private readonly CommonPrivateMessage[] before_messages;
            /// <summary>
            /// All three arguments are required; the context arrays may be empty but not null.
            /// </summary>
            public PrivateMessageGroupClass(CommonPrivateMessage result_message, CommonPrivateMessage[] after_messages, CommonPrivateMessage[] before_messages) {
                this.result_message = result_message ?? throw new ArgumentNullException(nameof(result_message));
                this.after_messages = after_messages ?? throw new ArgumentNullException(nameof(after_messages));
                this.before_messages = before_messages ?? throw new ArgumentNullException(nameof(before_messages));
            }
            public CommonPrivateMessage ResultMessage {
                get => result_message;
            }
            public CommonPrivateMessage[] AfterMessages {
                get => after_messages;
            }
            public CommonPrivateMessage[] BeforeMessages {
                get => before_messages;
            }
        }
    }
}
