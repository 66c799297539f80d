/*
 * Serializable chat content that passes an id and raw body bytes unchanged to BaseContent.
 */
using Extensions.AbstractClasses;

namespace Extensions.CommonTypes.ChatType {
    [System.Serializable]
    public class CommonChatContent : BaseContent {
        public CommonChatContent(int id, byte[] body) : base(id, body) {
        }
    }
}
