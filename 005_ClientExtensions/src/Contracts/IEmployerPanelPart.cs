using ClientExtensions.Types;

namespace ClientExtensions.Contracts
{
    /// <summary>
    /// Часть панели сотрудника
    /// </summary>
    public interface IEmployerPanelPart
    {
        /// <summary>
        /// Наименование части панели сотрудника
        /// </summary>
        EmployerPanelPartName EmployerPanelPartName { get; }
    }
}
