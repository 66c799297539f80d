/*
 * Builds the IFolder that corresponds to a given FolderType.
 */
using ClientExtensions.Types.Letters;

namespace ClientExtensions.Contracts.Letters
{
	public interface IFolderFactory
	{
		IFolder CreateFolder(FolderType folder_type);
	}
}
