using System;
using System.Threading.Tasks;
using System.Drawing;

using Extensions.CommonTypes.GeneralType;
using Extensions.CommonTypes.FileType;
using Extensions.CommonTypes.ProjectType;

namespace Extensions.Interfaces.Logic.MainServer
{
    /// <summary>
    /// File-store logic. Copy, Move, Delete and Open start work and return a Guid at once. That
    /// Guid is later matched in OnEndOfOperation or OnThrowOperation, and GetFileOperationById uses
    /// it to pause or resume the work.
    /// </summary>
    public interface IFileManagerLogic : IDisposable
    {
        /// <summary>
        /// Событие генерирует бизнес логика передающее информацию об ошибки
        /// </summary>
        event EventHandler<CommonEventArgs<(Exception exc, string path, Guid id_operation)>> OnThrowOperation;
        /// <summary>
        /// Событие генерирует бизнес логика когда операция закончена успешно
        /// </summary>
        event EventHandler<CommonEventArgs<Guid>> OnEndOfOperation;
        /// <summary>
        /// Данное событие информирует подписанную форму 
        /// о необходимости обновить панель просмотра
        /// </summary>
        event EventHandler<CommonEventArgs<int>> OnRefreshDir;

        /// <summary>
        /// Получает линию логического диска например D, C, A и т.д.
        /// </summary>
        /// <param name="local_cancel_token"></param>
        /// <returns>линию логического диска например D, C, A и т.д.</returns>
        Task<char> GetDriveLetterAsync(System.Threading.CancellationToken local_cancel_token);
        /// <summary>
        /// Получает информацию о файле по его полному пути
        /// </summary>
        /// <param name="path_s">полный путь к файлу</param>
        /// <param name="local_cancel_token"></param>
        /// <returns>файл или каталог</returns>
        Task<CommonFileSystemEntryFileManager> GetFileSystemEntryAsync(
            string path_s, System.Threading.CancellationToken local_cancel_token);
        /// <summary>
        /// Получает информацию о файле по идентификатору файла
        /// </summary>
        /// <param name="id_file">идентификатор файла</param>
        /// <param name="local_cancel_token"></param>
        /// <returns></returns>
        Task<CommonFileSystemEntryFileManager> GetFileSystemEntryByIdAsync(
            int id_file, System.Threading.CancellationToken local_cancel_token);
        /// <summary>
        /// Возвращает текущий файл по последнему запросу информации 
        /// о файле GetFileSystemEntryAsync()
        /// </summary>
        CommonFileSystemEntryFileManager CurrentFileSystemEntry { get; }
        /// <summary>
        /// Копирует файлы в другое хранилище
        /// </summary>
        /// <param name="old_path_s">пути файлов относительно хранилища</param>
        /// <param name="new_path_s">путь назначения</param>
        /// <param name="progress">сообщает о прогресе</param>
        /// <param name="cancellation_token"></param>
        /// <returns>id транзакции</returns>
        Guid Copy(string[] old_path_s, string new_path_s, IProgress<(int percent,
            int processed_files_count, long processed_bytes, string path_file, string new_file_name, bool is_current_file)> progress,
            System.Threading.CancellationToken breake_token);
        /// <summary>
        /// Перемещает файлы в другое хранилище
        /// </summary>
        /// <param name="old_paths_s">пути файлов относительно хранилища</param>
        /// <param name="new_path_s">путь назначения</param>
        /// <param name="progress">сообщает о прогресе</param>
        /// <param name="cancellation_token"></param>
        /// <returns>идентификатор транзакции</returns>
        Guid Move(string[] old_paths_s, string new_path_s, IProgress<(int percent,
            int processed_files_count, long processed_bytes, string path_file, string new_file_name, bool is_current_file)> progress,
            System.Threading.CancellationToken breake_token);
        /// <summary>
        /// Переименовывает файл
        /// </summary>
        /// <param name="old_path_s">полный путь к файлу</param>
        /// <param name="new_name">новое имя файла</param>
        Task RenameAsync(string old_path_s, string new_name);
        /// <summary>
        /// Удаляет выбранные файлы или папку
        /// </summary>
        /// <param name="path_s">относительный путь к файлу или папке</param>
        /// <param name="progress"></param>
        /// <param name="cancellation_token"></param>
        /// <returns>идентификатор транзакции</returns>
        Guid Delete(string[] path_s, IProgress<(int percent, string path,
            string new_name, bool is_current_file)> progress, System.Threading.CancellationToken breake_token);
        /// <summary>
        /// Создаёт папку по указанному пути
        /// </summary>
        /// <param name="new_dir_path_s">полный путь к папке назначения</param>
        Task CreateDirAsync(string new_dir_path_s);
        /// <summary>
        /// Создаёт пустой файл по указанному пути 
        /// </summary>
        /// <param name="new_file_path_s">полный путь с именем файла</param>
        Task CreateFileAsync(string new_file_path_s);
        /// <summary>
        /// Открывает файл
        /// </summary>
        /// <param name="path_file_s">относительный путь к файлу</param>
        /// <param name="progress">сообщает о прогрессе</param>
        /// <param name="cancellation_token"></param>
        Guid Open(string path_file_s, IProgress<(int percent, string path,
            string new_name, bool is_current_file)> progress,
            System.Threading.CancellationToken cancellation_token = default);
        /// <summary>
        /// получает список предидущих версий файла
        /// </summary>
        /// <param name="id_file">id файла</param>
        /// <param name="local_cancel_token"></param>
        /// <returns></returns>
        Task<CommonFileEditInfo[]> GetPreviousVersionsAsync(
            int id_file, System.Threading.CancellationToken local_cancel_token = default);
        /// <summary>
        /// востанавливает предидущую версию файла
        /// </summary>
        /// <param name="new_name">путь к файлу который нужно открыть</param>
        /// <param name="id_recoverable_entry">id файла который нужно открыть</param>
        /// <param name="local_cancel_token"></param>
        Task RestorePreviousVersionAsync(string new_name, int id_recoverable_entry,
            System.Threading.CancellationToken local_cancel_token = default);
        /// <summary>
        /// Получает операцию по ID
        /// </summary>
        /// <param name="id_operation">id операции</param>
        IFileOperation GetFileOperationById(Guid id_operation);
        /// <summary>
        /// информация о файле(имя и пути)
        /// </summary>
        Task<CommonFileEditInfo[]> GetCommonFileEditInfoAsync(
            int id_file, System.Threading.CancellationToken local_cancel_token = default);
        /// <summary>
        /// Возвращает иконку соответствующую расширению
        /// </summary>
        /// <param name="extension">расширение</param>
        Task<Bitmap> GetAssociatedFileIconAsync(string extension);
        /// <summary>
        /// Возвращает размер директории и количество файлов внутри
        /// </summary>
        /// <param name="path">путь</param>
        /// <param name="local_cancel_token"></param>
        /// <returns>размер директории и количество файлов внутри</returns>
        Task<(long size, long file_count, long dir_count)> GetDirSize(string path, System.Threading.CancellationToken local_cancel_token);
        /// <summary>
        /// Поиск файлов
        /// </summary>
        /// <param name="search_word">слово для поиска</param>
        /// <param name="dir_path">поиск включается указанной папки</param>
        /// <param name="local_cancel_token"></param>
        /// <returns></returns>
        Task<CommonFileSystemEntryFileManager[]> SearchFilesAsync(string search_word, 
            string dir_path, System.Threading.CancellationToken local_cancel_token);
        /// <summary>
        /// Получает проект по Id файла
        /// </summary>
        /// <param name="id_file">id файла</param>
        /// <param name="local_cancel_token"></param>
        /// <returns>Проект, если файл относится не к проекту то возвращает null</returns>
        Task<int?> GetProjectByIdFileAsync(int id_file, System.Threading.CancellationToken local_cancel_token);
    }
}
