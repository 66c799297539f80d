/*
 * Names of dialog controls. Because None resets the count to 0, the members after it share values
 * with earlier ones.
 */
namespace ClientExtensions.Types
{
	public enum DialogControlName
	{
		Empty,
		Application,
		ImageViewer,
		DialogInDialog,
		Feedback,
		DialogAbsenceHours,
		DialogInDialogAbsenceHours,
		None = Empty,
		/// <summary>
		/// Main is 1, like Application, and the following names continue from there. For example,
		/// ChildWindow equals ImageViewer at 2.
		/// </summary>
		Main,
		ChildWindow,
		ClientLocalizationDialog,
		ConfirmationControl,
		DialogBaseAsync,
		DialogCustomControl,
		DialogInner,
		DialogSpecifiedKit,
		DialogsContainerUC,
		ExecutorMessage,
		FolderInformationControl,
		MessageBox,
		OkMessageBox,
		OneButton,
		Other,
		TasksMain
	}
}
