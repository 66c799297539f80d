/*
 * Exposes the file system entry behind one item of the files list.
 */
using Extensions.CommonTypes.FileType;

namespace ClientExtensions.Contracts.Logic.FileManager
{
	public interface IFileManagerFilesListItemLogic
	{
		CommonFileSystemEntryFileManager CommonEntry { get; }
	}
}
