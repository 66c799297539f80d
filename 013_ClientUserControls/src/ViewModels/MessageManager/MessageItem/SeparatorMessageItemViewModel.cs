/*
 * Represents a separator row in the message list that carries only its text. It satisfies
 * IMessageViewerItem with fixed values: id and sender are -1, editing and copying are off, and
 * reading, deleting and disposal do nothing.
 */
using ClientExtensions.AbstractClasses;
using ClientExtensions.Contracts;
using Extensions.AbstractClasses;

namespace ClientUserControls.ViewModels.MessageManager.MessageItem
{
    public class SeparatorMessageItemViewModel : BindableDisposableBase, IMessageViewerItem
    {
        private int id;
        private string separator_message;
        private bool is_edit;
        private int from_user;

        public int Id { get => id; set => SetProperty(ref id, value); }
        public int FromUser => -1;
        /// <summary>
        /// The edit flag is stored without a change notification.
        /// </summary>
        public bool IsEdit { get => is_edit; set => is_edit = value; }
        public bool CanEdit => false;
        public bool CanCopy => false;

        public string SeparatorMessage { get => separator_message; set => SetProperty(ref separator_message, value); }
        public bool IsSystem { get; set; }

        public SeparatorMessageItemViewModel(string separator_message)
        {
            SeparatorMessage = separator_message;
            Id = -1;
            IsSystem = false;
        }

        public void Read(int from_user)
        {
            
        }
        public void Read()
        {
            
        }
        public void Delete(BaseChatMessage message_info)
        {
            
        }

        protected override void SafeDispose()
        {
            
        }
    }
}
