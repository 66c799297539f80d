using ClientExtensions.Types.Letters;
using Extensions.CommonTypes.LetterType;

namespace ClientLogic.PublicLogic.Letters.Items.Folders
{
    public sealed class OutgoingFolder : FolderBase
    {
        public override string Name => "Исходящие";
        public override FolderType FolderType => FolderType.Исходящие;
        public override CommonLetter.LDirection? Direction => CommonLetter.LDirection.Outgoing;

        /// <summary>
        /// Counts come from the mailbox totals, not from the letters loaded so far.
        /// </summary>
        public override void UpdateLettersCount(CommonMailbox common_mailbox)
        {
            LettersCount = common_mailbox.OutgoingLetters;
            UnreadLettersCount = common_mailbox.UnreadOutgoingLetters;
        }
    }
}
