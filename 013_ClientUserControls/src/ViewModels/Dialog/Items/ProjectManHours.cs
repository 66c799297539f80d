/*
 * Read-only snapshot of a project's id, names and planned man-hours, taken when the object is
 * built. It also records whether the project may be chosen, and if not, a message saying why.
 * CanSelectProject decides both during construction; the values never change afterwards.
 */
using Extensions.CommonTypes.ProjectType;
using Extensions.Enums.BackEnd;
using System;

namespace ClientUserControls.ViewModels.Dialog.Items
{
	public class ProjectManHours
	{
		private CommonProject common_project;

		private int id;
		private string name;
		private string short_name;
		private int man_hours;
		private bool can_select;
		private string rejection_cause;

		public CommonProject CommonProject { get => common_project; private set => common_project = value; }
		public int Id { get => id; private set => id = value; }
		public string Name { get => name; private set => name = value; }
		public string ShortName { get => short_name; private set => short_name = value; }
		public int ManHours { get => man_hours; private set => man_hours = value; }
		public bool CanSelect { get => can_select; private set => can_select = value; }
		public string RejectionCause { get => rejection_cause; private set => rejection_cause = value; }

		public ProjectManHours(CommonProject common_project)
		{
			// A null project throws ArgumentNullException before any field is copied.
			this.common_project = common_project ?? throw new ArgumentNullException(nameof(common_project));
			id = common_project.Id;
			name = common_project.Name;
			short_name = common_project.ShortName;
			man_hours = common_project.ManHours;
			// Also sets RejectionCause as a side effect.
			can_select = CanSelectProject(common_project);
        }


		/// <summary>
		/// Checks run in order and only the first failure is recorded: a project with 0 man-hours
		/// that is also not in work gets only the man-hours message. A selectable project leaves
		/// RejectionCause null.
		/// </summary>
		private bool CanSelectProject(CommonProject project)
        {
			bool can_select = true;

			// Zero or negative planned hours make the project unselectable.
			if (project.ManHours <= 0)
			{
				can_select = false;
				RejectionCause = "Нельзя выбрать проект с планируемыми трудозатратами равными нулю.";
			}
			else if (project.ProjectStatus.ProjectStatus != ProjectStatuses.InTheWork)
			{
				can_select = false;
				RejectionCause = "Нельзя списать трудозатраты на проект, который не находится в работе.";
			}

			return can_select;
		}

	}
}
