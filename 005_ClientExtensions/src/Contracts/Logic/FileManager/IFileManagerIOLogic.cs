/*
 * File manager operations run as tasks: creating, opening, renaming, copying, moving, deleting and
 * pasting, plus looking up an icon by file extension. Rename, copy and move also have overloads
 * that take an explicit entry, or explicit sources and a destination.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using Extensions.CommonTypes.FileType;

namespace ClientExtensions.Contracts.Logic.FileManager
{
	public interface IFileManagerIOLogic
	{
		event EventHandler<string> OnOpenRequest;

		event EventHandler<string[]> OnDeleteRequest;

		/// <summary>
		/// The tuple elements are unnamed, so handlers read them as Item1, Item2 and Item3.
		/// </summary>
		event EventHandler<(string[], string, bool)> OnCopyMoveRequest;

		Task CreateDirAsync();

		Task CreateFileAsync();

		Task OpenFileAsync(string paths_to_file);

		Task OpenFileWithAsync(string path_to_file);

		Task RenameAsync();

		Task RenameAsync(CommonFileSystemEntry entry);

		Task CopyAsync();

		Task CopyAsync(string[] sources, string destination);

		Task MoveAsync(string[] sources, string destination);

		Task MoveAsync();

		Task DeleteAsync();

		Task PasteAsync();

		Task CtrlCopyAsync();

		Task<BitmapFrame> GetFileIconAsync(string extension);
	}
}
