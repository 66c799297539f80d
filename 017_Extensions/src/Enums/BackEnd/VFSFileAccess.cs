using System;

namespace Extensions.Enums.BackEnd
{
    /// <summary>
    /// Доступ к виртуальному файлу
    /// </summary>
    [Flags]
    public enum VFSFileAccess : uint
    {
        /// <summary>
        /// Выполните поиск информации о потоке или каталоге с расширенными атрибутами.
        /// </summary>
        ReadData = 1,

        /// <summary>
        /// Запись данных в указанный объект
        /// </summary>
        WriteData = 2,

        /// <summary>
        /// Добавление файлов
        /// </summary>
        AppendData = 4,

        /// <summary>
        /// Чтение расширенных атрибутов
        /// </summary>
        ReadExtendedAttributes = 8,

        /// <summary>
        /// Запись расширенных атрибутов
        /// </summary>
        WriteExtendedAttributes = 0x00000010,

        /// <summary>
        /// Выполнение/обход 
        /// </summary>
        Execute = 0x00000020,

        /// <summary>
        /// Удаление
        /// </summary>
        DeleteChild = 0x00000040,

        /// <summary>
        /// Чтение файловых атрибутов
        /// </summary>
        ReadAttributes = 0x00000080,

        /// <summary>
        /// Запись файловых атрибутов
        /// </summary>
        WriteAttributes = 0x00000100,

        /// <summary>
        /// Доступ на удаление
        /// </summary>
        Delete = 0x00010000,

        /// <summary>
        /// Чтение дескриптора файла, или времени и даты последней модификации
        /// </summary>
        ReadPermissions = 0x00020000,

        /// <summary>
        /// Права на запись DACL 
        /// </summary>
        ChangePermissions = 0x00040000,

        /// <summary>
        /// Права на сохранение владения объектом
        /// </summary>
        SetOwnership = 0x00080000,

        /// <summary>
        /// Синхронизация
        /// </summary>
        Synchronize = 0x00100000,

        /// <summary>
        /// Зарезервировано. Не используется.
        /// </summary>
        Reserved = 0x01000000,

        /// <summary>
        /// Доступ к системной безопасности
        /// </summary>
        AccessSystemSecurity = 0x01000000,

        /// <summary>
        /// Запрошена максимально режим доступа. 
        /// После выполнения функции, закрепляется максимально разрешенный режим доступа по дескриптору безопасности.
        /// </summary>
        MaximumAllowed = 0x02000000,

        /// <summary>
        /// Все доступно (DELETE, READ_CONTROL, WRITE_DAC, and WRITE_OWNER.)
        /// </summary>
        GenericAll = 0x10000000,

        /// <summary>
        /// Выполнение доступного объекта
        /// </summary>
        GenericExecute = 0x20000000,

        /// <summary>
        /// Разрешение на запись структуры
        /// </summary>
        GenericWrite = 0x40000000,
    
        /// <summary>
        /// Разрешение на чтение структуры
        /// </summary>
        GenericRead = 0x80000000,
    }
}
