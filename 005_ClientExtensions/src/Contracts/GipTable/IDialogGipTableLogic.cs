/*
 * Shows asynchronously a GIP table proof loader for an untyped model, a project milestone action
 * and the action's result type.
 */
using System.Threading.Tasks;
using Extensions.AbstractClasses;
using Extensions.CommonTypes.ProjectMilestone;

namespace ClientExtensions.Contracts.GipTable
{
	public interface IDialogGipTableLogic
	{
		Task ShowGipTableProofLoaderAsync(object model, CommonProjectMilestoneAction action, BaseProjectMilestoneAction.EResultType type);
	}
}
