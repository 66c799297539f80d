using ClientExtensions.Contracts.AdditionalTabParameters;
using ClientExtensions.Types;

namespace ClientExtensions.Events.AdditionalTabParameters
{
	/// <summary>
	/// Opens a project on a tab, with the parameters that tab is to receive (for instance
	/// ProjectControlParameters for the project control tab).
	/// </summary>
	public class ProjectTabParameters : IAdditionalTabParameters
	{
		public int ProjectId { get; }
		public object Parameters { get; }
		public ProjectTabName TabName { get; }

		public ProjectTabParameters(int project_id, object parameters = null, ProjectTabName tab_name = default)
		{
			ProjectId = project_id;
			Parameters = parameters;
			TabName = tab_name;
		}
	}
}
