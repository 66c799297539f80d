using System;

namespace Extensions.Enums.BackEnd
{
    /// <summary>
    /// Backed by long so codes of 0xC0000000 and above fit without a cast; Success is zero and
    /// every failure has the top bits set.
    /// </summary>
    [Serializable]
    public enum VFSResult : long
    {
        /// <summary>
        /// Успешно
        /// </summary>
        Success = 0x0,

        /// <summary>
        /// Не успешно
        /// </summary>
        Unsuccessful = 0xC0_00_00_01,

        /// <summary>
        /// Вхождение на диске уже есть
        /// </summary>
        EntryAlreadyExists = 0xC0_00_00_35,

        /// <summary>
        /// Каталог не пустой
        /// </summary>
        DirectoryNotEmpty = 0xC0_00_01_01,

        /// <summary>
        /// Функция не реализована
        /// </summary>
        NotImplemented = 0xC0_00_00_02,

        /// <summary>
        /// Диск заполнен
        /// </summary>
        DiskFull = 0xC0_00_00_7F,

        /// <summary>
        /// Доступ запрещен
        /// </summary>
        AccessDenied = 0xC0_00_00_22,

        /// <summary>
        /// Вхождение не найдено
        /// </summary>
        EntryNotFound = 0xC0_00_00_34,

        /// <summary>
        /// Указанный путь не найден
        /// </summary>
        PathNotFound = 0xC0_00_00_3A,

        /// <summary>
        /// Доступ запрещен из-за совместного использования
        /// </summary>
        SharingViolation = 0xC0_00_00_43
    }
}
