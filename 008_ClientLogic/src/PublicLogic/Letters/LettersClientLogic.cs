using ClientExtensions.Contracts.Letters;
using ClientExtensions.Types.Letters;
using Extensions.CommonTypes.LetterType;
using System;

namespace ClientLogic.PublicLogic.Letters
{
    /// <summary>
    /// Sorts letters into folders: a basis for changes goes to its own folder whatever its
    /// direction, every other letter by its direction.
    /// </summary>
    public sealed class LettersClientLogic : ILettersClientLogic
    {
        private static readonly Lazy<LettersClientLogic> instance = new Lazy<LettersClientLogic>(() => new LettersClientLogic());

        public static LettersClientLogic Instance => instance.Value;

        private LettersClientLogic()
        {
        }

        public FolderType GetFolderTypeByCommonLetter(CommonLetter common_letter)
        {
            if (common_letter is null) throw new ArgumentNullException(nameof(common_letter));

            if (common_letter.LetterType == CommonLetter.LType.BasisForChange) return FolderType.ОснованиеДляИзменений;

            return common_letter.Direction == CommonLetter.LDirection.Incoming ? FolderType.Входящие : FolderType.Исходящие;
        }
    }
}
