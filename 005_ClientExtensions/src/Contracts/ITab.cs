/*
 * Exposes a tab's title text and its icon type.
 */
using ClientExtensions.Types;

namespace ClientExtensions.Contracts
{
    public interface ITab
    {
        string Title { get; }
        IconType Icon { get; }
    }
}
