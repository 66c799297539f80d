using ClientExtensions.Types;

namespace ClientExtensions.Contracts.AdditionalTabParameters
{
    /// <summary>
    /// Интерфейс для передачи в дополнительных параметров открытию вкладки проекта
    /// </summary>
    public interface IAdditionalTabParameters
    {
        /// <summary>
        /// Вкладка проекта, которая открывается
        /// </summary>
        ProjectTabName TabName { get; }
        /// <summary>
        /// Параметры, которые передаются открываемой вкладке
        /// </summary>
        object Parameters { get; }
        /// <summary>
        /// Идентификатор проекта
        /// </summary>
        int ProjectId { get; }
    }
}
