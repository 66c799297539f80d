/*
 * View model for a confirmation dialog. It inherits dialog behaviour from PrismDialogBase and only
 * supplies its display text, read from the dialog parameters into change-notifying properties the
 * view can bind to.
 */
using ClientDialogControl.Extentions;

namespace ClientDialogControl.ViewModels
{
    public sealed class DialogConfirmationViewModel : PrismDialogBase
	{
		#region [ P u b l i c   P r o p e r t i e s ]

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

		public string CancelButtonName
		{
			get => cancel_button_name;
			set => SetProperty(ref cancel_button_name, value);
		}

		#endregion

		#region [ P r i v a t e   F i e l d s ]

		private string message;
		private string accept_button_name;
		private string cancel_button_name;

		#endregion

		#region [ P r o t e c t e d   M e t h o d s ]

		/// <summary>
		/// Reads the keys "Message", "AcceptButton" and "CancelButton"; each value goes through
		/// SetProperty, so bindings are notified.
		/// </summary>
		protected override void InitializeContent()
		{
			Message = Parameters.GetValue<string>("Message");
			AcceptButtonName = Parameters.GetValue<string>("AcceptButton");
			CancelButtonName = Parameters.GetValue<string>("CancelButton");
		}		
		#endregion
	}
}
