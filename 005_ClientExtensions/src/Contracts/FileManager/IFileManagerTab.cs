using ClientExtensions.Contracts.Logic.FileManager;
using Extensions.CommonTypes.FileType;
using Extensions.Interfaces.Logic.MainServer;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ClientExtensions.Contracts.FileManager
{
    /// <summary>
    /// Вкладка файлового менеджера
    /// </summary>
    public interface IFileManagerTab : IDisposable
    {
        /// <summary>
        /// Уникальный глобальный идентификатор
        /// </summary>
        Guid Guid { get; }
        /// <summary>
        /// Идентификатор папки текущей директории
        /// </summary>
        int? FolderId { get; }
        /// <summary>
        /// Слэш-разделимый полный адрес (относительно рутового каталога)
        /// </summary>
        /// <remarks>
        /// Корневой каталог ("")
        /// Некорневые каталоги представлены в следующим формате "/folder_name1/folder_name2/... /folder_nameN/"
        /// Слэш в конце обязателен
        /// "/" - недопустим
        /// </remarks>
        string FullPath { get; }
        /// <summary>
        /// Выбранный элемент
        /// </summary>
        IFileManagerFilesListItemLogic SelectedEntry { get; }
        /// <summary>
        /// Выбранные элементы
        /// </summary>
        List<IFileManagerFilesListItemLogic> SelectedEntries { get; }
        /// <summary>
        /// Запросы, которые отправляются на сервер через вкладку
        /// </summary>
        IFileManagerLogic ServerLogic { get; }

        /// <summary>
        /// Открывает элемент
        /// </summary>
        Task OpenEntryAsync(CommonFileSystemEntryFileManager entry);
        /// <summary>
        /// Открывает каталог по указанному адресу
        /// </summary>
        /// <param name="full_path">Полный адрес каталога</param>
        /// <param name="save_to_history">Сохранять ли переход в историю</param>
        Task OpenDirectoryAsync(string full_path, bool save_to_history);
        /// <summary>
        /// Переходит на адрес родительского каталога
        /// </summary>
        Task GoToParentAddressAsync();
        /// <summary>
        /// Копирует инфомрацию о выбранных элементах в виде путей
        /// </summary>
        void CopyAsFilePaths();
        /// <summary>
        /// Копирует инфомрацию о выбранных элементах в виде текста
        /// </summary>
        void CopyAsTextPaths();
    }
}
