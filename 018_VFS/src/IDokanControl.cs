using System;

using DokanNet;
using DokanNet.Logging;

namespace VFS
{
    /// <summary>
    /// Контроллер [Dokan] взаимодействующий с виртуальной файловой системой 
    /// и осуществляющий её "работу"
    /// </summary>
    public interface IDokanControl : IDisposable
    {
        /// <summary>
        /// Функция монтирования рабочей директории
        /// </summary>
        /// <param name="thread_count">Количество максимум запускаемых потоков</param>
        /// <param name="label_disk">Буква рабочей директории</param>
        /// <param name="dokan_options">Желаемые Dokan-свойства</param>
        char Mount(int thread_count, char label_disk, long dokan_options);
        
        /// <summary>
        /// Функция которая отмонтирует созданную рабочую область 
        /// </summary>
        /// <remarks>Мастер-функция является блокирующей</remarks>
        void Unmount();
        
        /// <summary>
        /// Логгер Dokan
        /// </summary>
        ILogger DokanLogger { get; set; }
    }
}
