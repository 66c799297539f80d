/*
 * A tab with a title and icon that is also identified by a project tab name.
 */
using ClientExtensions.Types;

namespace ClientExtensions.Contracts
{
    public interface IProjectTab : ITab
    {
        /// <summary>
        /// Наименование вкладки
        /// </summary>
        ProjectTabName Name { get; }
    }
}
