// Stands in for Microsoft.WindowsAPICodePack-Shell (Microsoft.WindowsAPICodePack.Dialogs): CommonOpenFileDialog
// and CommonFileDialogResult, shown through the framework's own folder and file dialogs.
using System.Windows.Forms;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public enum CommonFileDialogResult
    {
        None = 0,
        Ok = 1,
        Cancel = 2
    }

    public class CommonOpenFileDialog
    {
        public bool IsFolderPicker { get; set; }

        public bool RestoreDirectory { get; set; }

        public bool Multiselect { get; set; }

        /// <summary>The folder (IsFolderPicker) or file that was picked.</summary>
        public string FileName { get; private set; }

        public CommonFileDialogResult ShowDialog()
        {
            if (IsFolderPicker)
            {
                // Multiselect is ignored for folders here; the real dialog can pick several
                // folders.
                using (var folder_dialog = new FolderBrowserDialog())
                {
                    if (folder_dialog.ShowDialog() != DialogResult.OK) return CommonFileDialogResult.Cancel;
                    FileName = folder_dialog.SelectedPath;
                    return CommonFileDialogResult.Ok;
                }
            }
            var file_dialog = new Microsoft.Win32.OpenFileDialog { Multiselect = Multiselect, RestoreDirectory = RestoreDirectory };
            if (file_dialog.ShowDialog() != true) return CommonFileDialogResult.Cancel;
            FileName = file_dialog.FileName;
            return CommonFileDialogResult.Ok;
        }
    }
}
