/*
 * Edits an existing project through a ValidableProjectElement wrapper. The wrapper is built from
 * the ProjectElement in the dialog parameters, or later from one passed to UpdateAsync. Accepting
 * sends the wrapper's edited fields to the project's info logic, and CanAccept requires a wrapper
 * without validation errors.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using ClientCommand;
using ClientDialogControl.Extentions;
using ClientExtensions.Helpers;
using ClientLogic.PublicLogic;
using ClientProjects.CommonItems;

namespace ClientProjects.Dialogs.ViewModels
{
	public sealed class DialogEditProjectViewModel : PrismDialogBase
	{
		public DialogEditProjectViewModel()
		{
			DesiredSizePercentage = new Tuple<double, double>(40, 90);

			AcceptAsyncCommand = new AsyncCommand(async o => await EditProjectAsync(), o => CanAccept());
		}

		private ValidableProjectElement validatable_project;

		public ValidableProjectElement ValidatableProject { get => validatable_project; set => SetProperty(ref validatable_project, value); }

		private async Task EditProjectAsync()
		{
			// Text fields are trimmed and trailing dashes are cut from the code; ChPass and
			// ChShowOffline are sent unchanged from the current project, and the manager is sent
			// as the Id of SelectedManager.
			var edited = await ClientExceptionHandler.HandleMethodExceptions(ValidatableProject.Project.project_info_logic.EditProjectAsync(StringHelper.TrimWhiteSpaces(ValidatableProject.ShortName),
				StringHelper.TrimWhiteSpaces(ValidatableProject.FullName), StringHelper.TrimWhiteSpaces(ValidatableProject.Info), ValidatableProject.Project.Project.ChPass,
				ValidatableProject.Project.Project.ChShowOffline, ValidatableProject.IsDefaultProject, ValidatableProject.ProjectCode.TrimEnd('-'), ValidatableProject.SelectedManager.Id,
				ValidatableProject.ManHours, ValidatableProject.NewOrder, ValidatableProject.NewSubOrder, CancellationToken.None));

			// The dialog accepts only if the edit call succeeded.
			if (edited == null)
				return;

			Accept();
		}
		protected override bool CanAccept()
		{
			return ValidatableProject != null && !ValidatableProject.IsHasError;
		}

		protected override void InitializeContent()
		{
			Title = "Редактирование проекта";
			ValidatableProject = new ValidableProjectElement(Parameters.GetValue<ProjectElement>("Object1"));
		}

		public async Task UpdateAsync(ProjectElement project)
		{
			// Replacing the wrapper discards any unsaved edits made in the form.
			ValidatableProject = new ValidableProjectElement(project);
		}
	}
}
