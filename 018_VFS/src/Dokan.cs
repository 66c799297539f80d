using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Threading.Tasks;

using DokanNet;
using DokanNet.Logging;

using Extensions;
using Extensions.AbstractClasses;
using Extensions.Attributes;
using Extensions.Enums.BackEnd;
using Extensions.Interfaces.Driver;
using Extensions.Logger;

using FileAccess = DokanNet.FileAccess;

namespace VFS
{
    /// <summary>
    /// Дескриптор файла и его поток
    /// </summary>
    internal sealed class DataStream
    {
        /// <summary>
        /// Инициализация дескриптора файла
        /// </summary>
        /// <param name="stream">Поток открытого файла</param>
        /// <param name="id_descriptor">Дескриптор открытого файла</param>
        public DataStream(Stream stream, int id_descriptor)
        {
            this.stream = stream;
            this.id_descriptor = id_descriptor;
        }

        /// <summary>
        /// Поток открытого файла
        /// </summary>
        public Stream Stream => stream;

        /// <summary>
        /// Дескриптор открытого файла
        /// </summary>
        public int IdDescriptor => id_descriptor;

        /// <summary>
        /// Дескриптор открытого файла
        /// </summary>
        private readonly int id_descriptor;

        /// <summary>
        /// Поток открытого файла
        /// </summary>
        private readonly Stream stream;
    }

    /// <summary>
    /// Расширение для создания [Dokan] 
    /// </summary>
    public static class DokanExtension
    {
        /// <summary>
        /// Функция создания [IDokan] с помощью [IVirtualFS]
        /// </summary>
        /// <param name="virtual_fs">Виртуальная файловая система</param>
        public static IDokanControl CreateDokan(this IVirtualFS virtual_fs) 
        {
            return new Dokan(virtual_fs);
        }
    }
    
    /// <summary>
    /// Класс-обёртка, куда внедрена логика для создания точки подключения 
    /// которая, на bottom level, будет вызывать функции по работе с потоками [FileStream] и т.д.
    /// </summary>
    [AddingLogging(ReturnCode = "Выход", BeginCode = "Начало", ThrowCode = "Создаю исключение:", ExceptionCode = "Перехвачено исключение:")]
    internal sealed class Dokan : SafeMultiThreadDispose, IDokanOperations, IDokanControl
    {
        /// <summary>
        /// [DokanNET] виртуальная файловая система [IVirtualFileSystem] 
        /// способная заменить существующую файловую систему.
        /// Есть большое количество экземпляров заглушек [IVirtualFileSystem], 
        /// которые реализуют множество готовых решений для ваших проблем.
        /// </summary>
        /// <param name="virtual_fs">Исходная сущность файловой системы</param>
        public Dokan(IVirtualFS virtual_fs)
        {
            this.virtual_fs = virtual_fs;
        }
        
        /// <summary>
        /// Функция монтирования рабочей директории
        /// </summary>
        /// <param name="thread_count">Количество максимум запускаемых потоков</param>
        /// <param name="label_disk">Буква рабочей директории</param>
        /// <param name="dokan_options">Желаемые Dokan-свойства</param>
        public char Mount(int thread_count, char label_disk, long dokan_options) 
        {
            this.label_disk = label_disk;
            // Mount returns at once: DokanNet.Dokan.Mount blocks until the drive is unmounted, so
            // it runs on a pool task, and that task is not awaited. The char returned is the
            // letter that was asked for, not proof that the mount worked; a failure inside the
            // task does not reach this caller.
            this.dokan = new DokanNet.Dokan(this.DokanLogger ?? new NullLogger());
            GeneralClass.ForgetSafely(Task.Run(() => 
                this.dokan_instance = new DokanInstanceBuilder(this.dokan).ConfigureLogger(() => this.DokanLogger ?? new NullLogger()).ConfigureOptions(options =>
                {
                    options.MountPoint = $"{this.label_disk}:\\";
                    options.Options = (DokanOptions)dokan_options;
                    // DokanNet 2 has no thread count: one thread or the driver's own pool.
                    options.SingleThread = thread_count == 1;
                }).Build(this)));
            return label_disk;
        }
        
        /// <summary>
        /// Функция которая отмонтирует созданную рабочую область 
        /// </summary>
        /// <remarks>Мастер-функция является блокирующей</remarks>
        public void Unmount()
        {
            // Uses the letter saved by Mount. If Mount was never called, label_disk still holds
            // the default char '\0'.
            this.dokan?.Unmount(this.label_disk);
        }

        /// <summary>
        /// Логгер Dokan
        /// </summary>
        public DokanNet.Logging.ILogger DokanLogger { get; set; }

        /// <summary>
        /// Перегрузка функции, который закрывает файл и любые открытые в нем потоки.
        /// </summary>
        /// <param name="path_file">Путь к файлу/директории, который вызывал эту функцию</param>
        /// <param name="info">Дополнительная информация о файле</param>
        /// <remarks>Эта функция односторонняя. Она не должна блокироваться, т.к. Dokan не будет ждать вызова этой функции
        ///</remarks>
        public void Cleanup(string path_file, IDokanFileInfo info)
        {
            // Сохранение файла, если были записаны файлы

            if (info.Context is DataStream datastream)
            {
                // Locking on the DataStream orders this flush against ReadFile, WriteFile,
                // SetEndOfFile and SetAllocationSize, which take the same lock for the same
                // handle. Handles to the same file that do not share a context are not ordered
                // against each other.
                lock(datastream)
                {
                    Log.Instance.ForMethod().Info($"Cleanup для {path_file}");
                    
                    // The timeout is pushed out to 300000 ms (five minutes) before the flush, and
                    // TryResetTimeout is also handed to the backend so it can push it out again
                    // during a long flush. Without this, Dokan may abandon the request while the
                    // data is still being written.
                    info.TryResetTimeout(300000); // [flush] на diskFile
                    virtual_fs.FlushFile(path_file, datastream.Stream, datastream.IdDescriptor, info.TryResetTimeout);
                }
            }

            // Удалить, если требуется, после закрытия
            
            if (info.DeletePending)
            {
                // Deletion runs after the flush and before the stream is disposed. With no open
                // stream (for example a directory), the descriptor passed is null.
                Log.Instance.ForMethod().Info($"DeleteOnClose для {path_file}");
                // The backend gets the descriptor of this handle when there is one, so it can
                // match the delete to the handle that asked for it.
                virtual_fs.DeleteEntry(path_file, ( info.Context as DataStream )?.IdDescriptor);
            }

            // Очистка для освобождения ресурсов, если файл открыт или создан
            
            if(info.Context is DataStream stream)
            {
                // The stream is disposed last, after the flush and any delete-on-close.
                // EntryClosed is only called for handles that carry a DataStream, so directory
                // handles never reach it.
                lock(stream)
                {
                    Log.Instance.ForMethod().Info($"Очистка контекста файла {path_file}");
                    
                    // After Dispose the stream cannot be used again. Any later call that reads
                    // info.Context for this handle before CloseFile clears it would be working on
                    // a disposed stream.
                    stream.Stream.Dispose();
                    virtual_fs.EntryClosed(path_file, stream.IdDescriptor);
                }
            }
        }

        /// <summary>
        /// Перегрузка функции очистки буфера закрытого файла
        /// </summary>
        /// <param name="path_file">Путь к файлу/директории, который вызывал эту функцию</param>
        /// <param name="info">Дополнительная информация о файле</param>
        /// <remarks>Dokan позовет [CloseFile] после</remarks>
        public NtStatus FlushFileBuffers(string path_file, IDokanFileInfo info)
        {
            // Вызывает [Stream.Flush()]
            
            Log.Instance.ForMethod().Info($"Flush для файла {path_file}");
            // Handles without a DataStream (directories, failed opens) skip the flush and still
            // return Success.
            if (info.Context is DataStream datastream)
            {
                lock(datastream)
                {
                    // Same five-minute timeout extension as in Cleanup, so a slow backend flush is
                    // not cut off.
                    info.TryResetTimeout(300000); // очистить информацию в разделе

                    virtual_fs.FlushFile(path_file, datastream.Stream, datastream.IdDescriptor, info.TryResetTimeout);
                }
            }

            return DokanResult.Success;
        }

        /// <summary>
        /// Перегрузка функции закрытия открытого файла
        /// </summary>
        /// <param name="path_file">Путь к файлу/директории, который вызывал эту функцию</param>
        /// <param name="info">Дополнительная информация о файле</param>
        public void CloseFile(string path_file, IDokanFileInfo info)
        {
            Log.Instance.ForMethod().Info($"CloseFile для файла {path_file}");
            // Dropping the context is all that happens here; the stream was already disposed in
            // Cleanup.
            info.Context = null;
        }

        /// <summary>
        /// Перегрузка функции чтения открытого файла
        /// </summary>
        /// <param name="path_file">Путь к файлу/директории, который вызывал эту функцию</param>
        /// <param name="buffer">Буфер для чтения</param>
        /// <param name="bytes_read">Сколько на самом деле вычиталось байт из потока</param>
        /// <param name="offset">Место в потоке, с которого начнётся чтение</param>
        /// <param name="info">Дополнительная информация о файле</param>
        public NtStatus ReadFile(string path_file, byte[] buffer, out int bytes_read, long offset, IDokanFileInfo info)
        {
            // Информация о файле открытии
            
            if (!(info.Context is DataStream datastream))
                throw new InvalidOperationException("ReadFile");

            // Seek and Read must happen under one lock. Otherwise another thread could move the
            // shared stream position between the two calls, and the read would come from the wrong
            // offset.
            lock(datastream)
            {
                datastream.Stream.Seek(offset, SeekOrigin.Begin);
                // The request asks for at most buffer.Length bytes. A short count near the end of
                // the file is normal; 0 means the offset is at or past the end.
                bytes_read = datastream.Stream.Read(buffer, 0, buffer.Length);
                return DokanResult.Success;
            }
        }

        /// <summary>
        /// Перегрузка функции записи в открытый файл
        /// </summary>
        /// <param name="path_file">Путь к файлу/директории, который вызывал эту функцию</param>
        /// <param name="buffer">Данные записываемые в файл</param>
        /// <param name="bytes_written">Сколько на самом деле записано байт в поток</param>
        /// <param name="offset">Место в потоке, с которого начнётся запись</param>
        /// <param name="info">Дополнительная информация о файле</param>
        public NtStatus WriteFile(string path_file, byte[] buffer, out int bytes_written, long offset, IDokanFileInfo info)
        {
            // Информация о файле открытии
            
            if (!(info.Context is DataStream datastream))
            {
                throw new InvalidOperationException("WriteFile");
            }

            lock(datastream)
            {
                // Seek and Write run under the same lock for the same reason as in ReadFile.
                // Seeking past the end and then writing lets the stream grow the file. A write to
                // the end of file (an append handle) goes to the current length, not to offset.
                datastream.Stream.Seek(info.WriteToEndOfFile ? datastream.Stream.Length : offset, SeekOrigin.Begin);
                datastream.Stream.Write(buffer, 0, buffer.Length);
                // The whole buffer is reported as written, on the assumption that Stream.Write
                // either writes every byte or throws.
                bytes_written = buffer.Length;
                return DokanResult.Success;
            }
        }

        /// <summary>
        /// Перегрузка функции для монтирования тома
        /// </summary>
        /// <param name="info">Дополнительная информация о файле</param>
        public NtStatus Mounted(string mount_point, IDokanFileInfo info)
        {
            return DokanResult.Success;
        }

        /// <summary>
        /// Перегрузка функции для отмонтирования тома
        /// </summary>
        /// <param name="info">Дополнительная информация о файле</param>
        public NtStatus Unmounted(IDokanFileInfo info)
        {
            return DokanResult.Success;
        }

        /// <summary>
        /// Перегрузка функции для получения информации о диске 
        /// </summary>
        /// <param name="volume_label">Имя тома</param>
        /// <param name="features">Особенности файловой системы тома</param>
        /// <param name="file_system_name">Файловая система тома</param>
        /// <param name="info">Дополнительная информация об операции с файлом</param>
        public NtStatus GetVolumeInformation(out string volume_label, out FileSystemFeatures features, out string file_system_name, IDokanFileInfo info)
        {
            Log.Instance.ForMethod().Info("Получение информации о диске");
            
            (volume_label, file_system_name) = virtual_fs.GetVolumeInformation();
            // CaseSensitiveSearch is advertised, so the backend is expected to tell apart names
            // that differ only in letter case.
            features = FileSystemFeatures.CasePreservedNames | FileSystemFeatures.CaseSensitiveSearch | FileSystemFeatures.UnicodeOnDisk;
            return DokanResult.Success;
        }

        /// <summary>
        /// Перегрузка функции для получения информации о диске
        /// </summary>
        /// <param name="free_bytes_available">Свободное количество байтов для текущего потока вызывающих вызывающих абонентов</param>
        /// <param name="total_number_of_bytes">Общее количество байтов на диске</param>
        /// <param name="total_number_of_free_bytes">Количество свободных байтов на диске</param>
        /// <param name="info">Дополнительная информация о файле</param>
        public NtStatus GetDiskFreeSpace(out long free_bytes_available, out long total_number_of_bytes, out long total_number_of_free_bytes, IDokanFileInfo info)
        {
            Log.Instance.ForMethod().Info("Получение инфо о свободном месте на диске");
            
            // These are fixed values, not read from the backend: 9 × 2^40 bytes (9 TiB) free out
            // of 10 × 2^40 bytes (10 TiB) total, whatever the backend really holds.
            free_bytes_available = 1024L * 1024 * 1024 * 1024 * 9;
            total_number_of_bytes = 1024L * 1024 * 1024 * 1024 * 10;
            total_number_of_free_bytes = 1024L * 1024 * 1024 * 1024 * 9;
            return DokanResult.Success;
        }

        /// <summary>
        /// Перегрузка функции для получения информации о том
        /// </summary>
        /// <param name="volume_label">Имя тома</param>
        /// <param name="features">Особенности файловой системы тома</param>
        /// <param name="file_system_name">Файловая система тома</param>
        /// <param name="maximum_component_length">Максимальная длина пути</param>
        /// <param name="info">Дополнительная информация об операции с файлом</param>
        public NtStatus GetVolumeInformation(out string volume_label, out FileSystemFeatures features, out string file_system_name, out uint maximum_component_length, IDokanFileInfo info)
        {
            Log.Instance.ForMethod().Info("Получение информации о диске");
            
            (volume_label, file_system_name) = virtual_fs.GetVolumeInformation();
            // Sets the reported longest name component to 256 characters.
            maximum_component_length = 256;
            features = FileSystemFeatures.CasePreservedNames | FileSystemFeatures.CaseSensitiveSearch | FileSystemFeatures.UnicodeOnDisk;
            return DokanResult.Success;
        }

        /// <summary>
        /// Перегрузка функции для получения информации о файле или папке
        /// </summary>
        /// <param name="path_file">Путь к файлу/директории, который вызывал эту функцию</param>
        /// <param name="file_info">Информация о файле или дериктории</param>
        /// <param name="info">Дополнительная информация о файле</param>
        public NtStatus GetFileInformation(string path_file, out FileInformation file_info, IDokanFileInfo info)
        {
            Log.Instance.ForMethod().Info($"Получение инфо о файле или директории {path_file}");
            
            // The backend is queried by path, not by handle, so this works both with and without
            // an open context.
            if(virtual_fs.ExistEntry(path_file))
            {
                (DateTime creation_time, DateTime last_write_time, DateTime access_time,
                    var file_size, FileAttributes file_attributes) = virtual_fs.GetEntryInformation(path_file);
                file_info = new FileInformation
                {
                    Length = file_size,
                    FileName = Path.GetFileName(path_file),
                    CreationTime = creation_time,
                    LastWriteTime = last_write_time,
                    LastAccessTime = access_time,
                    Attributes = file_attributes
                };

                if (info.Context is DataStream stream)
                {//На случай записи
                    // While the file is open, the stream length wins over the stored size, so
                    // writes that have not been flushed yet already show up in the reported
                    // length.
                    file_info.Length = stream.Stream.Length;
                }

                return DokanResult.Success;
            }

            // The out value must be assigned on every path, so an empty default is returned
            // together with FileNotFound.
            file_info = default;
            return DokanResult.FileNotFound;
        }

        /// <summary>
        /// Основная функция создания файла, открытия и директории
        /// </summary>
        /// <param name="path_file">Путь к файлу/директории, который вызывал эту функцию</param>
        /// <param name="access">Права доступа</param>
        /// <param name="share">Разрешения доступа остальных</param>
        /// <param name="mode">Режим открытия файла</param>
        /// <param name="options">Дополнительные параметры</param>
        /// <param name="attributes">Атрибуты</param>
        /// <param name="info">Дополнительная информация о файле</param>
        public NtStatus CreateFile(string path_file, FileAccess access, FileShare share, FileMode mode,
            FileOptions options, FileAttributes attributes, IDokanFileInfo info)
        {
            // An existing entry's own kind decides whether it is a directory. The IsDirectory flag
            // from the caller only counts when the path does not exist yet.
            bool real_exist = virtual_fs.ExistEntry(path_file);
            Log.Instance.ForMethod().Info($"Результат проверки на существование {path_file} - {real_exist}");
            
            bool is_directory = real_exist ? 
                virtual_fs.IsDirectory(path_file) : 
                info.IsDirectory;
            
            Log.Instance.ForMethod().Info($"Путь {path_file} является директорией? - {is_directory}");
            
            // The caller asked for a directory, but the existing entry is a file. This is rejected
            // before the flag is overwritten below.
            if (!is_directory && info.IsDirectory)
            {
                Log.Instance.ForMethod().Info($"Запрос к файлу как к директории, возвращаю {DokanResult.NotADirectory}");
                return DokanResult.NotADirectory;
            }

            // Writing the flag back tells Dokan the real kind of the entry. An existing directory
            // that was opened without the directory flag is still handled as a directory.
            info.IsDirectory = is_directory;

            if (is_directory)
            {
                Log.Instance.ForMethod().Info($"Использование алгоритмов для директории {path_file} mode = {mode}");
                return CreateFileAlgorithmForDir(path_file, mode, attributes, info, real_exist);    
            }

            Log.Instance.ForMethod().Info($"Использование алгоритмов для файла {path_file} mode = {mode}");
            return CreateFileAlgorithmForFile(path_file, mode, access, share, attributes, info, real_exist);
        }

        /// <summary>
        /// Функция каждого открытия/создания/и т.д. для файлов, которая вызывается из [CreateFile]
        /// </summary>
        /// <param name="path_file">Путь к файлу/директории, который вызывал эту функцию</param>
        /// <param name="mode">Режим октрытия</param>
        /// <param name="file_access">Доступ к файлу</param>
        /// <param name="share">Разрешения доступа остальных</param>
        /// <param name="file_attributes">Атрибуты файла</param>
        /// <param name="info">Дополнительная информация о файле</param>
        /// <param name="real_exist">Реальное существование путя к файлу</param>
        private NtStatus CreateFileAlgorithmForFile(string path_file, FileMode mode, FileAccess file_access,
            FileShare share, FileAttributes file_attributes, IDokanFileInfo info, bool real_exist)
        {
            Log.Instance.ForMethod().Debug($"Начало {nameof(CreateFileAlgorithmForFile)}: String path_file={path_file}; FileMode mode={mode}; FileAccess file_access={file_access}; FileShare share={share}; FileAttributes file_attributes={file_attributes}; IDokanFileInfo info={info}; Boolean real_exist={real_exist};");
            
            // Gives the backend five minutes before the open or create is answered.
            info.TryResetTimeout(300000);

            switch (mode)
            {
                case FileMode.CreateNew:
                    if (real_exist)
                    {
                        Log.Instance.ForMethod().Info($"Файл {path_file} уже существует");
                        return DokanResult.FileExists;
                    }
                    
                    (VFSResult vfs_result, var stream, var id_descriptor) = virtual_fs.CreateFile(path_file,
                        (VFSFileAccess)file_access, share, file_attributes, info.ProcessId, mode);
                    // Only a non-null stream together with a descriptor counts as success. In
                    // every other case the backend's own VFSResult is returned, so a null stream
                    // with a descriptor, or a stream without one, also counts as failure.
                    if (stream != null && id_descriptor.HasValue)
                    {
                        Log.Instance.ForMethod().Info($"Файл {path_file} успешно создан");
                        info.Context = new DataStream(stream, id_descriptor.Value);
                        
                        Log.Instance.ForMethod().Debug($"Выход {nameof(CreateFileAlgorithmForFile)}: Return DokanResult.Success={DokanResult.Success}");
                        return DokanResult.Success;
                    }

                    Log.Instance.ForMethod().Info($"Файл {path_file} не создан");
                    return (NtStatus)vfs_result;
                
                case FileMode.Create:
                    (VFSResult vfs_result4, var stream4, var id_descriptor4) = virtual_fs.CreateFile(path_file,
                        (VFSFileAccess)file_access, share, file_attributes, info.ProcessId, mode);
                    if (stream4 != null && id_descriptor4.HasValue)
                    {
                        Log.Instance.ForMethod().Info($"Файл {path_file} успешно создан");
                        info.Context = new DataStream(stream4, id_descriptor4.Value);
                        // A successful Create over a file that already existed returns FileExists
                        // rather than Success. Dokan reads that status for an overwrite as
                        // "opened, it was there before", and the handle is still valid because the
                        // context is set.
                        var result = real_exist ? 
                            DokanResult.FileExists : 
                            DokanResult.Success;
                        
                        Log.Instance.ForMethod().Debug($"Выход {nameof(CreateFileAlgorithmForFile)}: Return nt_status={result}");
                        return result;
                    }
                    
                    Log.Instance.ForMethod().Info($"Файл {path_file} не создан");
                    return (NtStatus)vfs_result4;

                case FileMode.Open:
                    if (real_exist)
                    {
                        (VFSResult vfs_result1, var stream1, var id_descriptor1) = virtual_fs.OpenFile(path_file,
                            (VFSFileAccess)file_access, share, info.ProcessId, mode, info.TryResetTimeout);
                        if (stream1 != null && id_descriptor1.HasValue)
                        {
                            Log.Instance.ForMethod().Info($"Файл {path_file} успешно открыт");
                            info.Context = new DataStream(stream1, id_descriptor1.Value);
                            
                            Log.Instance.ForMethod().Debug($"Выход {nameof(CreateFileAlgorithmForFile)}: Return DokanResult.Success={DokanResult.Success}");
                            return DokanResult.Success;
                        }
                        
                        Log.Instance.ForMethod().Info($"Файл {path_file} не открыт");
                        return (NtStatus)vfs_result1;
                    }
                    
                    Log.Instance.ForMethod().Info($"Файл {path_file} не найден");
                    return DokanResult.FileNotFound;
                
                case FileMode.OpenOrCreate:
                    if (real_exist)
                    {
                        (VFSResult vfs_result1, var stream1, var id_descriptor1) = virtual_fs.OpenFile(path_file,
                            (VFSFileAccess)file_access, share, info.ProcessId, mode, info.TryResetTimeout);
                        if (stream1 != null && id_descriptor1.HasValue)
                        {
                            Log.Instance.ForMethod().Info($"Файл {path_file} успешно открыт");
                            info.Context = new DataStream(stream1, id_descriptor1.Value);
                            
                            Log.Instance.ForMethod().Debug($"Выход {nameof(CreateFileAlgorithmForFile)}: Return DokanResult.AlreadyExists={DokanResult.AlreadyExists}");
                            // For OpenOrCreate, AlreadyExists tells the caller the file was
                            // opened, not created. The Success below means it was created new.
                            return DokanResult.AlreadyExists;
                        }

                        Log.Instance.ForMethod().Info($"Файл {path_file} не открыт");
                        return (NtStatus)vfs_result1;
                    }
                    
                    (VFSResult vfs_result2, var stream2, var id_descriptor2) = virtual_fs.CreateFile(path_file,
                        (VFSFileAccess)file_access, share, file_attributes, info.ProcessId, mode);
                    if (stream2 != null && id_descriptor2.HasValue)
                    {
                        Log.Instance.ForMethod().Info($"Файл {path_file} успешно создан");
                        info.Context = new DataStream(stream2, id_descriptor2.Value);
                        
                        Log.Instance.ForMethod().Debug($"Выход {nameof(CreateFileAlgorithmForFile)}: Return DokanResult.Success={DokanResult.Success}");
                        return DokanResult.Success;
                    }
                    
                    Log.Instance.ForMethod().Info($"Файл {path_file} не создан");
                    return (NtStatus)vfs_result2;

                case FileMode.Truncate:
                    if (!real_exist)
                    {
                        Log.Instance.ForMethod().Info($"Файл {path_file} не существует");
                        return DokanResult.FileNotFound;
                    }
                    
                    (VFSResult vfs_result3, var stream3, var id_descriptor3) = virtual_fs.CreateFile(path_file,
                        (VFSFileAccess)file_access, share, file_attributes, info.ProcessId, mode);
                    if (stream3 != null && id_descriptor3.HasValue)
                    {
                        Log.Instance.ForMethod().Info($"Файл {path_file} успешно урезан");
                        info.Context = new DataStream(stream3, id_descriptor3.Value);
                        
                        Log.Instance.ForMethod().Debug($"Выход {nameof(CreateFileAlgorithmForFile)}: Return DokanResult.Success={DokanResult.Success}");
                        return DokanResult.Success;
                    }

                    Log.Instance.ForMethod().Info($"Файл {path_file} не урезан");
                    return (NtStatus)vfs_result3;

                case FileMode.Append:
                    if (real_exist)
                    {
                        (VFSResult vfs_result1, var stream1, var id_descriptor1) = virtual_fs.AppendFile(path_file,
                            (VFSFileAccess)file_access, share, info.ProcessId, mode, info.TryResetTimeout);
                        if (stream1 != null && id_descriptor1.HasValue)
                        {
                            Log.Instance.ForMethod().Info($"Файл {path_file} успешно открыт на добавление");
                            info.Context = new DataStream(stream1, id_descriptor1.Value);
                            
                            Log.Instance.ForMethod().Debug($"Выход {nameof(CreateFileAlgorithmForFile)}: Return DokanResult.Success={DokanResult.Success}");
                            return DokanResult.Success;
                        }

                        Log.Instance.ForMethod().Info($"Файл {path_file} не открыт");
                        return (NtStatus)vfs_result1;
                    }
                    
                    Log.Instance.ForMethod().Info($"Файл {path_file} не существует");
                    return DokanResult.FileNotFound;

                default:
                    Log.Instance.ForMethod().Warn("Создаю исключение: ArgumentOutOfRangeException. null.");
                    // Only reached for FileMode values outside the six named ones. It is thrown
                    // rather than turned into an NtStatus.
                    throw new ArgumentOutOfRangeException(nameof(mode), mode, null);
            }
        }

        /// <summary>
        /// Функция каждого открытия/создания/и т.д. для директорий, которая вызывается из [CreateFile]
        /// </summary>
        /// <param name="path_file">Путь к файлу/директории, который вызывал эту функцию</param>
        /// <param name="mode">Режим октрытия</param>
        /// <param name="file_attributes">Атрибуты файла</param>
        /// <param name="info">Дополнительная информация о файле</param>
        /// <param name="real_exist">Реальное существование путя к файлу</param>
        private NtStatus CreateFileAlgorithmForDir(string path_file, FileMode mode,
            FileAttributes file_attributes, IDokanFileInfo info, bool real_exist)
        {
            // Directory handles never get a DataStream context. Because of that, Read, Write and
            // Flush on them have nothing to act on, and Cleanup only runs the DeleteOnClose branch
            // for them.
            switch (mode)
            {
                case FileMode.CreateNew:
                    if (real_exist)
                    {
                        Log.Instance.ForMethod().Info($"Директория {path_file} уже существует");
                        return DokanResult.FileExists;
                    }

                    return (NtStatus)virtual_fs.CreateDirectory(path_file, file_attributes, info.ProcessId);

                case FileMode.Create:
                    if (real_exist)
                    {
                        Log.Instance.ForMethod().Info($"Директория {path_file} уже существует");
                        // Create on an existing directory is refused with FileExists, not treated
                        // as an overwrite as it is for files.
                        return DokanResult.FileExists;
                    }

                    return (NtStatus)virtual_fs.CreateDirectory(path_file, file_attributes, info.ProcessId);

                case FileMode.Open:
                    if (real_exist)
                    {
                        Log.Instance.ForMethod().Info($"Директория {path_file} может быть открыта");
                        // Opening a directory does not go through the backend at all; existing is
                        // enough.
                        return DokanResult.Success;
                    }

                    Log.Instance.ForMethod().Info($"Директория {path_file} не найдена");
                    return DokanResult.FileNotFound;

                case FileMode.OpenOrCreate:
                    if (real_exist)
                    {
                        // OpenOrCreate on an existing directory returns FileExists, with no
                        // context set.
                        Log.Instance.ForMethod().Info($"Директория {path_file} уже существует");
                        return DokanResult.FileExists;
                    }

                    return (NtStatus)virtual_fs.CreateDirectory(path_file, file_attributes, info.ProcessId);

                case FileMode.Truncate:
                    Log.Instance.ForMethod().Warn($"Операция не может быть выполнена над директорией {path_file}");
                    // Truncate and Append make no sense for a directory and return the generic
                    // Error status.
                    return DokanResult.Error;

                case FileMode.Append:
                    Log.Instance.ForMethod().Warn($"Операция не может быть выполнена над директорией {path_file}");
                    return DokanResult.Error;

                default:
                    throw new ArgumentOutOfRangeException(nameof(mode), mode, null);
            }
        }

        /// <summary>
        /// Перегрузка функции для просмотра каталога
        /// </summary>
        /// <param name="path_file">Путь к файлу/директории, который вызывал эту функцию</param>
        /// <param name="files">Содержимое каталога</param>
        /// <param name="info">Дополнительная информация о файле</param>
        public NtStatus FindFiles(string path_file, out IList<FileInformation> files, IDokanFileInfo info)
        {
            Log.Instance.ForMethod().Info($"Просмотр каталога {path_file}");

            var real_files =
                virtual_fs.FindFiles(path_file, info.ProcessId);

            // A null result from the backend is taken as refusal and answered with AccessDenied.
            // An empty list is a valid empty folder.
            if (real_files == null)
            {
                files = null;
                return DokanResult.AccessDenied;
            }

            // Tuple order from the backend: name, creation time, last write time, last access
            // time, length, attributes. Putting the fields in a different order here would swap
            // them without any error.
            files = real_files.Select(
                tuple => new FileInformation
                {
                    Length = tuple.Item5,
                    Attributes = tuple.Item6,
                    FileName = tuple.Item1,
                    CreationTime = tuple.Item2,
                    LastWriteTime = tuple.Item3,
                    LastAccessTime = tuple.Item4,
                }).ToList();

            return DokanResult.Success;
        }

        /// <summary>
        /// Перегрузка функции установки аттрибутов к файлу
        /// </summary>
        /// <param name="path_file">Путь к файлу/директории, который вызывал эту функцию</param>
        /// <param name="attributes">Аттрибуты для записи в файл</param>
        /// <param name="info">Дополнительная информация о файле</param>
        public NtStatus SetFileAttributes(string path_file, FileAttributes attributes, IDokanFileInfo info)
        {
            Log.Instance.ForMethod().Info($"Установка аттрибутов {path_file}");
            return (NtStatus)virtual_fs.SetEntryAttributes(path_file, attributes);
        }

        /// <summary>
        /// Перегрузка функции установки каждого времени к файлу
        /// </summary>
        /// <param name="path_file">Путь к файлу/директории, который вызывал эту функцию</param>
        /// <param name="creation_time">Время создания</param>
        /// <param name="last_access_time">Время последнего доступа</param>
        /// <param name="last_write_time">Время последней записи</param>
        /// <param name="info">Дополнительная информация о файле</param>
        public NtStatus SetFileTime(string path_file, DateTime? creation_time, DateTime? last_access_time,
            DateTime? last_write_time, IDokanFileInfo info)
        {
            Log.Instance.ForMethod().Info($"Установка времени {path_file}");
            return (NtStatus)virtual_fs.SetEntryTime(path_file, creation_time, last_access_time, last_write_time);
        }

        /// <summary>
        /// Перегрузка функции удаления файла
        /// </summary>
        /// <param name="path_file">Путь к файлу/директории, который вызывал эту функцию</param>
        /// <param name="info">Дополнительная информация о файле</param>
        public NtStatus DeleteFile(string path_file, IDokanFileInfo info)
        {
            // Dokan only asks whether a delete is allowed at this point; the real removal happens
            // in Cleanup through DeleteOnClose. Without an open DataStream, Error is returned.
            if(info.Context is DataStream datastream)
            {
                lock(datastream)
                {
                    Log.Instance.ForMethod().Info($"Удаление файла {path_file}");
                    return (NtStatus)virtual_fs.CanDeleteEntry(path_file, datastream.IdDescriptor);
                }
            }
            return DokanResult.Error;
        }

        /// <summary>
        /// Перегрузка функции удаления директории
        /// </summary>
        /// <param name="path_file">Путь к файлу/директории, который вызывал эту функцию</param>
        /// <param name="info">Дополнительная информация о файле</param>
        public NtStatus DeleteDirectory(string path_file, IDokanFileInfo info)
        {
            Log.Instance.ForMethod().Info($"Удаление директории {path_file}");
            // Only asks whether the directory can be deleted, passing no descriptor; the removal
            // itself happens on Cleanup.
            return (NtStatus)virtual_fs.CanDeleteEntry(path_file, null);
        }

        /// <summary>
        /// Перегрузка функции перемещения файла/директории
        /// </summary>
        /// <param name="old_path">Старый путь файла/директории</param>
        /// <param name="new_path">Новый путь файла/директории</param>
        /// <param name="replace">Указывает, можно ли заменить новый файл, существующий в новом пути</param>
        /// <param name="info">Дополнительная информация о файле</param>
        public NtStatus MoveFile(string old_path, string new_path, bool replace, IDokanFileInfo info)
        {
            Log.Instance.ForMethod().Info($"Перемещение файла/директория {old_path} в {new_path}");
            // The descriptor is passed when the moved entry was opened as a file, and null for
            // directories.
            return (NtStatus)virtual_fs.MoveEntry(old_path, new_path, replace, ( info.Context as DataStream )?.IdDescriptor);
        }

        /// <summary>
        /// Перегрузка функции установки конца файла
        /// </summary>
        /// <param name="path_file">Путь к файлу/директории, который вызывал эту функцию</param>
        /// <param name="length">Длина файла</param>
        /// <param name="info">Дополнительная информация о файле</param>
        public NtStatus SetEndOfFile(string path_file, long length, IDokanFileInfo info)
        {
            if(info.Context is DataStream datastream)
            {
                lock(datastream)
                {
                    // SetLength shortens or lengthens the stream. When it grows, the new bytes are
                    // filled in by the stream itself.
                    datastream.Stream.SetLength(length);
                    return DokanResult.Success;
                }
            }

            Log.Instance.ForMethod().Warn("Вызов SetEndOfFile завершился неудачей");
            return DokanResult.Error;
        }

        /// <summary>
        /// Перегрузка функции установки объёма памяти занятой файлом
        /// </summary>
        /// <param name="path_file">Путь к файлу/директории, который вызывал эту функцию</param>
        /// <param name="length">Длина файла</param>
        /// <param name="info">Дополнительная информация о файле</param>
        public NtStatus SetAllocationSize(string path_file, long length, IDokanFileInfo info)
        {
            if(info.Context is DataStream datastream)
            {
                lock(datastream)
                {
                    // The allocation size is applied as the file length itself, so reserving space
                    // also changes the visible size of the file.
                    datastream.Stream.SetLength(length);
                    return DokanResult.Success;
                }
            }

            Log.Instance.ForMethod().Warn("Вызов SetAllocationSize завершился неудачей");
            return DokanResult.Error;
        }

        /// <summary>
        /// Перегрузка функции для просмотра каталога с помощью патернов. Loop back устарело
        /// </summary>
        /// <param name="path_file">Путь к файлу/директории, который вызывал эту функцию</param>
        /// <param name="search_pattern">Патерн поиска</param>
        /// <param name="files">Содержимое каталога</param>
        /// <param name="info">Дополнительная информация о файле</param>
        public NtStatus FindFilesWithPattern(string path_file, string search_pattern, out IList<FileInformation> files, IDokanFileInfo info)
        {
            files = new List<FileInformation>(0);
            // NotImplemented here makes Dokan fall back to FindFiles and filter the names against
            // the pattern itself.
            return DokanResult.NotImplemented;
        }

        /// <summary>
        /// Перегрузка функции для получения информациии о файловой безопасности. Loop back устарело
        /// </summary>
        /// <param name="path_file">Путь к файлу/директории, который вызывал эту функцию</param>
        /// <param name="security">Безопасность файловой системы</param>
        /// <param name="sections">Атрибуты файла, доступные на диске</param>
        /// <param name="info">Дополнительная информация о файле</param>
        public NtStatus GetFileSecurity(string path_file, out FileSystemSecurity security, AccessControlSections sections, IDokanFileInfo info)
        {
            security = null;
            // With NotImplemented, no security descriptors are stored or returned for entries on
            // this drive.
            return DokanResult.NotImplemented;
        }

        /// <summary>
        /// Перегрузка функции для установки файловой безопасности. Loop back устарело
        /// </summary>
        /// <param name="path_file">Путь к файлу/директории, который вызывал эту функцию</param>
        /// <param name="security">Безопасность файловой системы</param>
        /// <param name="sections">Атрибуты файла, доступные на диске</param>
        /// <param name="info">Дополнительная информация о файле</param>
        public NtStatus SetFileSecurity(string path_file, FileSystemSecurity security, AccessControlSections sections, IDokanFileInfo info)
        {
            return DokanResult.NotImplemented;
        }

        /// <summary>
        /// Перегрузка функции для нахождения потоков. Loop back устарело
        /// </summary>
        /// <param name="path_file">Путь к файлу/директории, который вызывал эту функцию</param>
        /// <param name="streams">Данные каждого потока, найденого в файле</param>
        /// <param name="info">Дополнительная информация о файле</param>
        /// <seealso cref="IDokanOperations.FindFiles"/>
        /// <seealso cref="FindStreams"/>
        public NtStatus FindStreams(string path_file, out IList<FileInformation> streams, IDokanFileInfo info)
        {
            streams = new List<FileInformation>(0);
            return DokanResult.NotImplemented;
        }

        /// <summary>
        /// Перегрузка функции для установки блокировки файла. Не использовалось
        /// </summary>
        /// <param name="path_file">Путь к файлу/директории, который вызывал эту функцию</param>
        /// <param name="offset">Смещение в байтах начала блокировки в файле</param>
        /// <param name="length">Длина блокировки байтов</param>
        /// <param name="info">Дополнительная информация о файле</param>
        public NtStatus LockFile(string path_file, long offset, long length, IDokanFileInfo info)
        {
            Log.Instance.ForMethod().Warn($"{nameof(LockFile)} не должен был быть вызван.");
            // Debug.Fail only fires in Debug builds. In Release only the warning is logged and
            // NotImplemented is returned.
            System.Diagnostics.Debug.Fail($"{nameof(LockFile)} не должен был быть вызван.");
            
            return DokanResult.NotImplemented;
        }

        /// <summary>
        /// Перегрузка функции для удаления блокировки с файла. Не использовалось
        /// </summary>
        /// <param name="path_file">Путь к файлу/директории, который вызывал эту функцию</param>
        /// <param name="offset">Смещение в байтах начала блокировки в файле</param>
        /// <param name="length">Длина блокировки байтов</param>
        /// <param name="info">Дополнительная информация о файле</param>
        public NtStatus UnlockFile(string path_file, long offset, long length, IDokanFileInfo info)
        {
            Log.Instance.ForMethod().Warn($"{nameof(UnlockFile)} не должен был быть вызван.");
            System.Diagnostics.Debug.Fail($"{nameof(UnlockFile)} не должен был быть вызван.");
            
            return DokanResult.NotImplemented;
        }

        protected override void SafeDispose()
        {
            // After dispose, virtual_fs is null, so any Dokan callback still arriving would throw
            // a NullReferenceException. Unmount should happen before Dispose.
            virtual_fs = null;
            this.dokan_instance?.Dispose();
            this.dokan?.Dispose();
        }

        /// <summary>
        /// [DokanNET] виртуальная файловая система способная заменить существующую файловую систему
        /// </summary>
        private IVirtualFS virtual_fs;
        private char label_disk;
        private DokanNet.Dokan dokan;
        private DokanInstance dokan_instance;
    }
}
