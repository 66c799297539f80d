/*
 * Sealed serializable chat content preview that passes its id and body bytes to BaseContent.
 */
using Extensions.AbstractClasses;

namespace Extensions.CommonTypes.ChatType {
    [System.Serializable]
    public sealed class CommonChatContentPreview : BaseContent {
        public CommonChatContentPreview(int id, byte[] body) : base(id, body) {
        }
    }
}
