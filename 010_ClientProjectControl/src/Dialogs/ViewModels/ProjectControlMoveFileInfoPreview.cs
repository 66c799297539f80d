using Extensions.CommonTypes.ProjectKit;
using Extensions;
using Extensions.Enums.BackEnd;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ClientProjectControl.Dialogs.ViewModels
{
    /// <summary>
    /// Wraps one file-move result for display: the archive flag and one error entry per sorter flag
    /// set in it.
    /// </summary>
    public class ProjectControlMoveFileInfoPreview : BindableBase
    {
        private CommonMoveFileInfo preview;
        public CommonMoveFileInfo Preview
        {
            get => preview;
            set { preview = value; RaisePropertyChanged(); }
        }

        private bool is_archive;
        public bool IsArchive
        {
            get => is_archive;
            set { is_archive = value; RaisePropertyChanged(); }
        }

        private bool is_archive_file;
        public bool IsArchiveFile
        {
            get => is_archive_file;
            set { is_archive_file = value; RaisePropertyChanged(); }
        }

        public ObservableCollection<ProjectControlPreviewError> ErrorsCollection { get; set; }

        public ProjectControlMoveFileInfoPreview(CommonMoveFileInfo preview)
        {
            ErrorsCollection = new ObservableCollection<ProjectControlPreviewError>();
            Preview = preview;
            // Matching is exact and case-sensitive, so an extension that differs from the list
            // entries only in letter case leaves IsArchive false.
            IsArchive = global::Extensions.GlobalVariables.General.ArchiveExtentions.Any(ext => ext.Equals(Preview.Extension));
            var errors = preview.SorterError.ExtractEnums<SorterError>(false);
            foreach (var error in errors)
            {
                ErrorsCollection.Add(new ProjectControlPreviewError(error, error.GetEnumDescription()));
            }
            // True only when some error other than None exists; with None alone the list keeps
            // that single entry.
            var has_other_error = ErrorsCollection.Any(error => error.ErrorType != SorterError.None);
            //будем удалять ошибку 0 только в том случае, если есть хотя бы одна другая ошибка. потому что объект "найден" равен флагу "ошибка не зафиксирована"
            if (has_other_error)
            {
                // First throws if no None entry exists, so this relies on the extracted flags
                // always including None alongside any other error.
                ErrorsCollection.Remove(ErrorsCollection.First(error => error.ErrorType == SorterError.None));
            }
        }
    }

    public class ProjectControlPreviewError
    {
        private string tooltip;
        public string Tooltip
        {
            get => tooltip;
            set => tooltip = value;
        }

        private SorterError error_type;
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
