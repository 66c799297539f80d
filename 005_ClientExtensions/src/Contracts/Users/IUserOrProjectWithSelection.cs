/*
 * A selectable entry with an id, a full name and a settable SelectableType.
 */
using ClientExtensions.Types;

namespace ClientExtensions.Contracts.Users
{
	public interface IUserOrProjectWithSelection
	{
		int Id { get; }
		bool IsSelected { get; set; }
		string FullName { get; }

		SelectableType Type { get; set; }
	}
}
