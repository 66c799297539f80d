namespace ClientExtensions.Events.AdditionalTabParameters.Tabs
{
	/// <summary>
	/// What the project control tab is to show when it opens: the stage and the kit code (empty
	/// for the stage alone); OnlyStage asks for the stage to be brought into view without a kit.
	/// </summary>
	public class ProjectControlParameters
	{
		public string StageName { get; }
		public string KitCode { get; }
		public bool OnlyStage { get; }

		public ProjectControlParameters(string stage_name, string kit_code, bool only_stage = false)
		{
			StageName = stage_name;
			KitCode = kit_code;
			OnlyStage = only_stage;
		}
	}
}
