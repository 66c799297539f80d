using Extensions.LocalSettings;
using System.Windows;

namespace ClientExtensions
{
    /// <summary>
    /// Сервис сохранения и восстановления размеров окна
    /// </summary>
    public interface IWindowSizeSettingsService
    {
        /// <summary>
        /// Инициализирует сервис локальными настройками
        /// </summary>
        void Initialize(IDBSettings db_settings);
        /// <summary>
        /// Загружает размеры окна
        /// </summary>
        void Load(Window window);
        /// <summary>
        /// Сохраняет размеры окна
        /// </summary>
        void Save(Window window);
    }
}
