using ClientExtensions.Types.Letters;
using Extensions.CommonTypes.LetterType;

namespace ClientLogic.PublicLogic.Letters.Items.Folders
{
    public sealed class IncomingFolder : FolderBase
    {
        public override string Name => "Входящие";
        public override FolderType FolderType => FolderType.Входящие;
        public override CommonLetter.LDirection? Direction => CommonLetter.LDirection.Incoming;

        /// <summary>
        /// Counts come from the mailbox totals, not from the letters loaded so far.
        /// </summary>
        public override void UpdateLettersCount(CommonMailbox common_mailbox)
        {
            LettersCount = common_mailbox.IncomingLetters;
            UnreadLettersCount = common_mailbox.UnreadIncomingLetters;
        }
    }
}
