/*
 * Collects data for a new project and creates it through the general info logic taken from
 * CoreLogicFactory. InitializeContent starts InitAsync without awaiting it. InitAsync creates a
 * fresh form object and asks the logic whether a default project, and whether any project, may be
 * created. CanAccept requires the latter and a form without validation errors. Accepting sends the
 * cleaned form values and closes the dialog only if no exception was handled during the call.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using ClientCommand;
using ClientDialogControl.Extentions;
using ClientExtensions.Helpers;
using ClientLogic.PublicLogic;
using ClientProjects.CommonItems;
using CoreLogicC;
using Extensions;
using Extensions.Interfaces.Logic.MainServer;

namespace ClientProjects.Dialogs.ViewModels
{
	public sealed class DialogCreateProjectViewModel : PrismDialogBase
	{
		public DialogCreateProjectViewModel()
		{
			DesiredSizePercentage = new Tuple<double, double>(40, 90);

			general_info_logic = CoreLogicFactory.Instance.GeneralInfoLogic;

			AcceptAsyncCommand = new AsyncCommand(async o => await CreateProjectAsync(), o => CanAccept());
		}

		private readonly IGeneralInfoLogic general_info_logic;

		private bool can_create_project;
		private ValidableProjectElementForCreation project_create_info;

		public ValidableProjectElementForCreation ProjectCreateInfo { get => project_create_info; set => SetProperty(ref project_create_info, value); }
		public bool CanCreateProject { get => can_create_project; set => SetProperty(ref can_create_project, value); }

		private async Task InitAsync()
		{
			ProjectCreateInfo = new ValidableProjectElementForCreation();
			// Permission for a default project is stored on the form itself, while permission for
			// any project goes to CanCreateProject, which gates accepting.
			ProjectCreateInfo.CanCreateDefaultProject = await general_info_logic.CanCreateDefProjectAsync(CancellationToken.None);
			CanCreateProject = await general_info_logic.CanCreateProjectAsync(CancellationToken.None);
		}

		protected override bool CanAccept()
		{
			if (!CanCreateProject || ProjectCreateInfo.IsHasError) { return false; }

			return true;
		}

		protected override void InitializeContent()
		{
			Title = "Создание проекта";
			GeneralClass.ForgetSafely(InitAsync());
		}

		private async Task CreateProjectAsync()
		{
			bool got_exception = false;
			// ShortName, FullName and Info are trimmed, trailing dashes are cut from the code
			// ("AB-12--" becomes "AB-12"), and ManHours is converted from text with int.Parse.
			_ = await ClientExceptionHandler.HandleMethodExceptions(general_info_logic.CreateProjectAsync(StringHelper.TrimWhiteSpaces(ProjectCreateInfo.ShortName),
				StringHelper.TrimWhiteSpaces(ProjectCreateInfo.FullName), StringHelper.TrimWhiteSpaces(ProjectCreateInfo.Info), ProjectCreateInfo.IsDefaultProject,
				ProjectCreateInfo.ProjectCode.TrimEnd('-'), int.Parse(ProjectCreateInfo.ManHours), ProjectCreateInfo.NewOrder, ProjectCreateInfo.NewSubOrder, CancellationToken.None),
					null, async () => { got_exception = true; });

			// got_exception is set only by the lambda passed to the handler; when it has run, the
			// dialog stays open.
			if (got_exception) { return; }

			Accept();
		}
	}
}
