/*
 * One page of project message search results, shaped like the private message version but holding
 * CommonProjectMessage groups. The base receives the page numbers as ushort, so they range from 0
 * to 65535. Each group keeps a matching message together with the messages after and before it,
 * and the getters return the stored arrays themselves.
 */
using System;
using Extensions.AbstractClasses;

namespace Extensions.CommonTypes.ChatType {
    [System.Serializable]
    public class CommonSearchProjectMessageResult : BaseSearchMessageResult {
        private readonly ProjectMessageGroupClass[] project_message_group;
        public CommonSearchProjectMessageResult(ushort current_page, ushort page_count, ProjectMessageGroupClass[] project_message_group) : base(current_page, page_count) {
            // Null is rejected, so ProjectMessageGroup is always an array; zero groups is allowed
            // for an empty page.
            this.project_message_group = project_message_group ?? throw new ArgumentNullException(nameof(project_message_group));
        }
        public ProjectMessageGroupClass[] ProjectMessageGroup {
            get => project_message_group;
        }
        [System.Serializable]
        public class ProjectMessageGroupClass {
            private readonly CommonProjectMessage result_message;
            private readonly CommonProjectMessage[] after_messages;
            private readonly CommonProjectMessage[] before_messages;
            /// <summary>
            /// The arguments are checked in order, so a null result message is reported before any
            /// null array.
            /// </summary>
            public ProjectMessageGroupClass(CommonProjectMessage result_message, CommonProjectMessage[] after_messages, CommonProjectMessage[] before_messages) {
                this.result_message = result_message ?? throw new ArgumentNullException(nameof(result_message));
                this.after_messages = after_messages ?? throw new ArgumentNullException(nameof(after_messages));
                this.before_messages = before_messages ?? throw new ArgumentNullException(nameof(before_messages));
            }
            public CommonProjectMessage ResultMessage {
                get => result_message;
            }
            public CommonProjectMessage[] AfterMessages {
                get => after_messages;
            }
            public CommonProjectMessage[] BeforeMessages {
                get => before_messages;
            }
        }
    }
}
