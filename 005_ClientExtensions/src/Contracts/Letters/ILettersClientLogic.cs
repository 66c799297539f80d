/*
 * Maps a CommonLetter to the client FolderType it belongs in.
 */
using ClientExtensions.Types.Letters;
using Extensions.CommonTypes.LetterType;

namespace ClientExtensions.Contracts.Letters
{
	public interface ILettersClientLogic
	{
		FolderType GetFolderTypeByCommonLetter(CommonLetter common_letter);
	}
}
