/*
 * Wraps a CreateStatementInfo and exposes it as a bindable StatementInfo property for the
 * statement-creation form; the value is set once in the constructor.
 */
using ClientUserControls.ViewModels.Dialog.Applications.Items;
using Prism.Mvvm;

namespace ClientUserControls.ViewModels.Dialog.Applications
{
    public class CreateApplicationViewModel : BindableBase
    {
		private CreateStatementInfo statement_info;

		public CreateStatementInfo StatementInfo 
		{ 
			get => statement_info;
			private set => SetProperty(ref statement_info, value, nameof(StatementInfo));
		}

		public CreateApplicationViewModel(CreateStatementInfo create_statement_info)
        {
			StatementInfo = create_statement_info;
        }
		
    }
}
