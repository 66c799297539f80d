/*
 * Holds a comment string and a visibility flag as bindable properties, raising a change
 * notification on every set, even when the value is unchanged.
 */
using Prism.Mvvm;

namespace ClientUserControls.ViewModels.Dialog.ProjectControl
{
	public class DownloadComment : BindableBase
	{
		private bool is_visible;
		private string comment;
		public bool IsVisible
		{
			get => is_visible;
			set
			{
				is_visible = value;
				RaisePropertyChanged(nameof(IsVisible));
			}
		}
		public string Comment
		{
			get => comment;
			set
			{
				comment = value;
				RaisePropertyChanged(nameof(Comment));
			}
		}
	}
}
