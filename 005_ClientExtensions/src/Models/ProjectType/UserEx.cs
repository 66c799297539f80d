using Extensions.CommonTypes.GeneralType;

namespace ClientExtensions.Models.ProjectType
{
	/// <summary>
	/// A project member as the project pages list it: the user and whether the user belongs to a
	/// department, so a view can bind to that without inspecting the user.
	/// </summary>
	public class UserEx
	{
		public CommonUser User { get; set; }
		public bool HaveDepartment { get; set; }
	}
}
