/*
 * Wraps a CommonMoveFileInfo for display and turns its SorterError value into a list of
 * ProjectControlPreviewError entries. Each entry pairs one SorterError with its enum description,
 * which serves as a tooltip. IsArchive is true when the preview carries any files, and
 * IsArchiveFile is not set here.
 */
using Extensions;
using Extensions.CommonTypes.ProjectKit;
using Extensions.Enums.BackEnd;
using Prism.Mvvm;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ClientUserControls.ViewModels.Dialog.ProjectControl
{
	public class ProjectControlMoveFileInfoPreview : BindableBase
	{
		private CommonMoveFileInfo preview;
		private bool is_archive;
		private bool is_archive_file;
		public CommonMoveFileInfo Preview
		{
			get => preview;
			set
			{
				preview = value;
				RaisePropertyChanged(nameof(Preview));
			}
		}
		public bool IsArchive
		{
			get => is_archive; set
			{
				is_archive = value;
				RaisePropertyChanged(nameof(IsArchive));
			}
		}
		public bool IsArchiveFile
		{
			get => is_archive_file;
			set
			{
				is_archive_file = value;
				RaisePropertyChanged(nameof(IsArchiveFile));
			}
		}
		public ObservableCollection<ProjectControlPreviewError> ErrorsCollection { get; set; }
		public ProjectControlMoveFileInfoPreview(CommonMoveFileInfo preview)
		{
			ErrorsCollection = new ObservableCollection<ProjectControlPreviewError>();
			Preview = preview;
			IsArchive = Preview.Files.Count > 0;
			// Each value that ExtractEnums yields from Preview.SorterError becomes one entry, in
			// the order returned.
			SorterError[] errors = Preview.SorterError.ExtractEnums<SorterError>();
			foreach (SorterError error in errors)
			{
				ErrorsCollection.Add(new ProjectControlPreviewError(error, error.GetEnumDescription<SorterError>()));
			}
			// A None entry is dropped once a real error is present. If extraction yields None and
			// one other error, only that error remains; a lone None stays.
			if (ErrorsCollection.Any(error => error.ErrorType != SorterError.None))
				ErrorsCollection.Remove(ErrorsCollection.First(error => error.ErrorType == SorterError.None));
		}
	}
	/// <summary>
	/// Plain holder whose property setters raise no change notification.
	/// </summary>
	public class ProjectControlPreviewError
	{
		private string tooltip;
		private SorterError error_type;
		public string Tooltip
		{
			get => tooltip;
			set => tooltip = value;
		}
		public SorterError ErrorType
		{
			get => error_type;
			set => error_type = value;
		}
		public ProjectControlPreviewError(SorterError error_type, string description)
		{
			ErrorType = error_type;
			Tooltip = description;
		}
	}
}
