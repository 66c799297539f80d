/*
 * Terms-of-use dialog that returns "Boolean1" as true when the user accepts and false when the
 * user cancels. Title and size are set in the constructor, so InitializeContent has nothing to do.
 */
using System;
using ClientCommand;
using ClientDialogControl.Extentions;
using Prism.Services.Dialogs;

namespace ClientUserControls.ViewModels.Dialog.TALDANEX
{
	public sealed class DialogTermsOfUseViewModel : PrismDialogBase
	{
		public DialogTermsOfUseViewModel()
		{
			// Requested size as screen percentages: width 60, height 90.
			DesiredSizePercentage = new Tuple<double, double>(60, 90);
			Title = "Пользовательское соглашение";
			AcceptAsyncCommand = new AsyncCommand(async _ =>
			{
				Accept(new DialogParameters
				{
					{ "Boolean1", true }
				});
			}, a =>  CanAccept());
			CancelAsyncCommand = new AsyncCommand(async _ =>
			{
				Cancel(new DialogParameters
				{
					{ "Boolean1", false }
				});
			});
		}

		protected override void InitializeContent()
		{
			
		}
	}
}
