/*
 * A profile tab: an ITab with a ProfileTabName and a settable visibility flag.
 */
using ClientExtensions.Types.Profiles;

namespace ClientExtensions.Contracts.Profiles
{
	public interface IProfileTab: ITab
	{
		ProfileTabName Name { get; }
		bool IsVisible { get; set; }
	}
}
