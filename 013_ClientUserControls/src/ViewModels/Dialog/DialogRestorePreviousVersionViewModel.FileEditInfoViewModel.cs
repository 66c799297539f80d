/*
 * View model for one row of the restore-previous-version list. It wraps a CommonFileEditInfo and
 * holds the row's selection and visibility flags. For files, it loads an icon in the background
 * based on the file extension. Directories never start the icon load, so their FileIcon stays
 * null.
 */
using System.IO;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;

using Prism.Mvvm;

using ClientLogic;

using Extensions;
using Extensions.CommonTypes.FileType;

namespace ClientUserControls.ViewModels.Dialog
{
	/// <summary>
	/// Rows start selected = false and visible = true; the parent dialog changes both flags later
	/// through search and selection.
	/// </summary>
	public class FileEditInfoViewModel : BindableBase
	{
		#region Фиелды
		private bool is_visible;
		private bool is_selected;
		private BitmapFrame file_icon;
		private CommonFileEditInfo file_edit_info;
		#endregion

		#region Свойства
		public bool IsVisible
		{
			get => is_visible;
			set => SetProperty(ref is_visible, value);
		}

		public bool IsSelected
		{
			get => is_selected;
			set => SetProperty(ref is_selected, value);
		}

		public BitmapFrame FileIcon
		{
            get => file_icon;
			// The setter raises change notification, so an icon that arrives after construction
			// still reaches the bound view.
			private set => SetProperty(ref file_icon, value);
		}

		public CommonFileEditInfo FileEditInfo
		{
            get => file_edit_info;
			private set => file_edit_info = value;
		}
		#endregion

        public FileEditInfoViewModel(CommonFileEditInfo file_edit_info)
        {
			FileEditInfo = file_edit_info;
            // Only files get an icon lookup, because the lookup is keyed by extension.
            if (!FileEditInfo.FileSystemEntry.IsDirectory)
            {
				// Fire-and-forget: the constructor returns at once and FileIcon is set whenever
				// the async lookup finishes.
				UpdateFileIconAsync(FileEditInfo.FileSystemEntry.Name).ForgetSafely();
            }
			IsSelected = false;
			IsVisible = true;
        }

        private async Task UpdateFileIconAsync(string name)
		{
			// The key is only the extension, e.g. "report.docx" becomes ".docx", so all files of
			// one type share a lookup.
			FileIcon = await LANROTOFileManager.Instace.FileManagerIOLogic.GetFileIconAsync(Path.GetExtension(name));
		}

	}
}
