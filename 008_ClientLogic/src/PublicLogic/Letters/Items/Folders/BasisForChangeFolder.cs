using ClientExtensions.Types.Letters;
using Extensions.CommonTypes.LetterType;

namespace ClientLogic.PublicLogic.Letters.Items.Folders
{
    /// <summary>
    /// Bases for changes of both directions. The mailbox counts only their unread ones, so
    /// LettersCount is left as it is.
    /// </summary>
    public sealed class BasisForChangeFolder : FolderBase
    {
        public override string Name => "Основание для изменений";
        public override FolderType FolderType => FolderType.ОснованиеДляИзменений;
        public override CommonLetter.LDirection? Direction => null;

        public override void UpdateLettersCount(CommonMailbox common_mailbox)
        {
            UnreadLettersCount = common_mailbox.UnreadLettersBasis;
        }
    }
}
