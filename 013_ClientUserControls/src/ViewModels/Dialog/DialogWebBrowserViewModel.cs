/*
 * Dialog that shows a page from the URL passed in as "String1" and reports the user's answer in
 * "Boolean1": true on accept and false on cancel. IsLoadingCommand lets the view push its loading
 * state into IsLoading. Accept is always enabled.
 */
using System;

using ClientCommand;

using ClientDialogControl.Extentions;

using Prism.Services.Dialogs;

namespace ClientUserControls.ViewModels.Dialog
{
	public sealed class DialogWebBrowserViewModel : PrismDialogBase
	{
		private string url;
		public string Url
		{
			get => url;
			set => SetProperty(ref url, value);
		}
		private bool is_loading;
		public bool IsLoading
		{
            get => is_loading;
			set => SetProperty(ref is_loading, value);
		}

		public string AcceptButtonName => "Принять";

		public SyncCommand<bool> IsLoadingCommand { get; }

		public DialogWebBrowserViewModel()
		{
			// The view calls this with true and false to switch the IsLoading flag.
			IsLoadingCommand = new SyncCommand<bool>(b => IsLoading = b);
			AcceptAsyncCommand = new AsyncCommand(async _ =>
			{
				Accept(new DialogParameters
				{
					{ "Boolean1", true }
				});
			}, a => CanAccept());
			CancelAsyncCommand = new AsyncCommand(async _ =>
			{
				Cancel(new DialogParameters
				{
					{ "Boolean1", false }
				});
			});
		}

		protected override bool CanAccept()
		{
			return true;
		}

		protected override void InitializeContent()
		{
			Title = "Обновление";
			Url = Parameters.GetValue<string>("String1");
			// The dialog refuses to open without a URL: a missing, empty or whitespace "String1"
			// throws ArgumentException.
			if (string.IsNullOrWhiteSpace(Url)) throw new ArgumentException("Value cannot be null or whitespace.", nameof(Url));
		}
	}
}
