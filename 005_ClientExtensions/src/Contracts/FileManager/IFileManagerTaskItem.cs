using ClientExtensions.Types;
using System;

namespace ClientExtensions.Contracts.FileManager
{
    /// <summary>
    /// Задача файлового менеджера
    /// </summary>
    public interface IFileManagerTaskItem
    {
        /// <summary>
        /// Уникальный глобальный идентификатор
        /// </summary>
        Guid Guid { get; }
        /// <summary>
        /// Пауза
        /// </summary>
        bool IsPaused { get; }
        /// <summary>
        /// Завершено
        /// </summary>
        bool IsComplited { get; }
        /// <summary>
        /// Есть ошибки
        /// </summary>
        bool HasError { get; }
        /// <summary>
        /// Есть результаты
        /// </summary>
        bool HasResults { get; }

        /// <summary>
        /// Статус изменен
        /// </summary>
        event EventHandler<(Guid TaskGuid, FileManagerTaskStatus FileStatus)>OnStatusChanged;
    }
}
