/*
 * View model for a one-button information dialog that fills its message and button caption from
 * the dialog parameters.
 */
using ClientDialogControl.Extentions;
using Prism.Services.Dialogs;

namespace ClientDialogControl.ViewModels
{
	public class DialogInformationViewModel : PrismDialogBase
	{
		#region [ P u b l i c   p r o p e r t i e s ]

		public string Message
		{
			get => message;
			set => SetProperty(ref message, value);
		}

		public string AcceptButtonName
		{
			get => accept_button_name;
			set => SetProperty(ref accept_button_name, value);
		}

		#endregion

		#region [ P r i v a t e   F i e l d s ]

		private string message;
		private string accept_button_name;
		#endregion

		/// <summary>
		/// Returns true in every state, so this view model never blocks accepting.
		/// </summary>
		protected override bool CanAccept()
		{
			return true;
		}

		/// <summary>
		/// Only "Message" and "AcceptButton" are read; there is no cancel caption.
		/// </summary>
		protected override void InitializeContent()
		{
			Message = Parameters.GetValue<string>("Message");
			AcceptButtonName = Parameters.GetValue<string>("AcceptButton");
		}
	}
}
