/*
 * Dialog view model for creating a statement: InitializeContent reads the statement type from
 * "Enum1" and builds a CreateStatementInfo and the inner CreateApplicationViewModel around it.
 * Accept creates the statement through StatementInfo and returns it under "Object1".
 */
using ClientCommand;
using ClientDialogControl.Extentions;
using ClientUserControls.ViewModels.Dialog.Applications.Items;
using CoreLogicC;
using Extensions.CommonTypes.Analytics;
using Extensions.Enums.BackEnd;
using System;

namespace ClientUserControls.ViewModels.Dialog.Applications
{
	public class DialogCreateApplicationViewModel : PrismDialogBase
	{
		private CreateStatementInfo statement_info;
		private CreateApplicationViewModel data_context_property;

		public CreateStatementInfo StatementInfo
		{ 
			get => statement_info;
			private set => SetProperty(ref statement_info, value, nameof(StatementInfo));
		}
		public CreateApplicationViewModel DataContextProperty
		{
			get => data_context_property;
			set => SetProperty(ref data_context_property, value);
		}

		public DialogCreateApplicationViewModel() : base()
		{
			// 0.4 × 100 and 0.8 × 100 give size percentages of 40 and 80.
			DesiredSizePercentage = new Tuple<double, double>(.4 * 100, .8 * 100);

			AcceptAsyncCommand = new AsyncCommand(async _ =>
			{
				CommonStatement common_statement = await StatementInfo.CreateStatementAsync();

				var d = new Prism.Services.Dialogs.DialogParameters();
				d.Add("Object1", common_statement);
				Accept(d);
			}, a => CanAccept());
		}

		protected override bool CanAccept()
		{
			// Accept is enabled only once StatementInfo exists and its current StatementData
			// reports no errors.
			return (StatementInfo != null && !StatementInfo.StatementData.HasError);
		}

		protected override void InitializeContent()
		{
			Title = "Создание заявления";
			StatementType stat = Parameters.GetValue<StatementType>("Enum1");
			// Assigned to the field directly, so no StatementInfo change notification is raised
			// here; the inner view model gets the same instance on the next line.
			statement_info = new CreateStatementInfo(new CreateStatementData());
			DataContextProperty = new CreateApplicationViewModel(StatementInfo);
			// The type is set last, after both view models share the same StatementInfo.
			StatementInfo.SelectedStatementType = stat;
		}
	}
}
