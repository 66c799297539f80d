/*
 * Exposes a read-only System.Windows.Media color for an implementing item.
 */
using System.Windows.Media;

namespace ClientExtensions.Contracts
{
    public interface IColor
    {
        Color Color { get; }
    }
}
