/*
 * Keeps a disk cache of file contents in a LiteDB file storage under "<path_dir>/FileCache". Each
 * file is keyed by "id_server/id_file" and carries an is_sync flag in its metadata. Init must run
 * first: it sets the directory, the size limit and the connection string, and CreateFile,
 * GetFileOrDefault, GetNotSyncFiles and SetSync throw until it has. Callers get working copies as
 * TempFileStream temp files in the same directory, and UploadAction, attached to each stream,
 * stores the copy back, dropping the oldest third of synced files when the limit is reached. A
 * one-slot semaphore serializes database work, and ClearFileCache's write lock excludes every
 * reader of the reader-writer lock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using Extensions.Classes;
using Extensions.Exceptions.Pipe;
using Extensions.Logger;
using LiteDB;
using GarleRos.BLL;
using GarleRos.Providers;
using GarleRos.Providers.Interface;

namespace GarleRos.Caches
{
    internal sealed class SmartFileCache
    {
        private static readonly Lazy<SmartFileCache> lazy = new Lazy<SmartFileCache>(() => new SmartFileCache()); //Так как явная инициализация не ставится клиентом.
        /// <summary>
        /// 1 * 1024^3 bytes, i.e. 1 GiB; Init demands at least this much free space left after the
        /// cache, and at least this much recommended cache size.
        /// </summary>
        private const int MinAvailableFreeSpace = 1 * 1024 * 1024 * 1024;
        private const string NameCacheDb = "taldanex_file_cache.db";
        /// <summary>
        /// Settable, so the free-space source used by GetRecommendedCacheSize can be replaced;
        /// Init's own DriveInfo check does not go through it.
        /// </summary>
        public static IDriveInfoProvider DriveInfoProviderInternal { get; set; } = new DriveInfoProvider();
        /// <summary>
        /// Free-space boundary in GiB for GetRecommendedCacheSize: above it the cache gets a flat
        /// 10 percent, at or below it a log-scaled share.
        /// </summary>
        private const double CacheFreeSpaceThresholdGb = 50.0;
        /// <summary>
        /// Held as a double so divisions by it in GetRecommendedCacheSize keep their fractions.
        /// </summary>
        private const double GiB = 1024 * 1024 * 1024;

        private string id_server;
        /// <summary>
        /// Byte limit that LimitSizeCache compares the stored total against; Init sets it to the
        /// size it finally applies.
        /// </summary>
        private long file_cache_size;
        private string path_dir_cache;
        private bool is_init;
        private ConnectionString connection_string;
        /// <summary>
        /// Single-slot semaphore taken before the read lock by the public database methods and
        /// UploadAction, so only one sequence of LiteDatabase operations runs at a time even though
        /// they all share the read side of the lock.
        /// </summary>
        private readonly SemaphoreSlim semaphore_slim = new SemaphoreSlim(1);
        /// <summary>
        /// Wait limit for the semaphore; on expiry the waiting method logs a fatal message and ends
        /// the process with exit code 121.
        /// </summary>
        private readonly TimeSpan block_delay_time_span = TimeSpan.FromMinutes(15);

        /// <summary>
        /// Критическая секция
        /// </summary>
        private readonly ReaderWriterLockSlim reader_writer_lock_slim = new ReaderWriterLockSlim();

        /// <summary>
        /// Private, so the only instance is the lazily created one behind Instance.
        /// </summary>
        private SmartFileCache() { }

        public static SmartFileCache Instance => SmartFileCache.lazy.Value;

        /// <summary>
        /// Инициализация кэша внешним методом.
        /// </summary>
        /// <param name="session_processing"></param>
        /// <param name="id_server_param"></param>
        /// <param name="path_dir"></param>
        /// <param name="size_db"></param>
        /// <exception cref="ArgumentException"></exception>
        public long Init(SessionProcessing session_processing, string id_server_param, string path_dir, long size_db)
        {
            if (string.IsNullOrWhiteSpace(id_server_param)) throw new ArgumentException("Значение не может быть нулевым или содержать пробелы.", nameof(id_server_param));
            if (string.IsNullOrWhiteSpace(path_dir)) throw new ArgumentException("Значение не может быть нулевым или содержать пробелы.", nameof(path_dir));
            // The two blank-argument checks above run before any field is set, so those failures
            // change nothing.
            id_server = id_server_param;
            path_dir_cache = Path.Combine(path_dir, "FileCache");
            // CreateDirectory also succeeds when the folder already exists, so repeated Init calls
            // reuse it.
            var directory_info = Directory.CreateDirectory(path_dir_cache);
            var name_file_cahce = Path.Combine(path_dir_cache, NameCacheDb);
            // Removes every top-level file except the database, i.e. temp copies left by earlier
            // runs; the name check ignores case, and a file that cannot be deleted is only logged.
            foreach (var file in directory_info.EnumerateFiles("*", SearchOption.TopDirectoryOnly))
            {
                if (string.Equals(file.Name, NameCacheDb, StringComparison.OrdinalIgnoreCase)) continue;
                try
                {
                    file.Delete();
                }
                catch (Exception exception) // Обработка других потенциальных ошибок при удалении файла
                {
                    Log.Instance.ForMethod().Warn(exception.Message);
                }
            }

            //На случай если БД была уничтожена, а место под нее выделено (место может выделить только главный лог диск С, всеравно будем считать пространство)
            long space_occupied_by_db = 0;
            // Space already held by an existing database counts toward the requested size, since
            // only the remainder still has to come from free space.
            if (File.Exists(name_file_cahce))
            {
                space_occupied_by_db = new FileInfo(name_file_cahce).Length;
            }

            try
            {
                var drive_info = new DriveInfo(Path.GetPathRoot(path_dir_cache));
                // Recomputes the size when the request would leave under 1 GiB free, or when zero
                // asks for a chosen size. Example: with 10 GiB free, 12 GiB asked and a 3 GiB
                // database, 10 - (12 - 3) = 1 GiB, which is not below the minimum, so 12 GiB is
                // kept; with a 2 GiB database the result is 0 and the size is recomputed.
                if (drive_info.AvailableFreeSpace - (size_db - space_occupied_by_db) < MinAvailableFreeSpace || size_db == 0L)
                {
                    // GetRecommendedCacheSize reads free space through DriveInfoProviderInternal
                    // and returns 0 for anything under 1 GiB, which this check then treats as too
                    // small.
                    size_db = GetRecommendedCacheSize();
                    if (size_db < MinAvailableFreeSpace)
                    {
                        // Clearing the folder frees space held by files that are not reported
                        // open, and then the size is computed once more; drive_info is renewed
                        // only for the drive name in the message.
                        ClearFileCache(session_processing);
                        drive_info = new DriveInfo(Path.GetPathRoot(path_dir_cache));
                        size_db = GetRecommendedCacheSize();
                        //Если после очистки все-равно размера нету то ничего с этим не сделаешь
                        if (size_db < MinAvailableFreeSpace)
                        {
                            var exception_message = "Не достаточно места на диске для работы с СДП. Диск: " + drive_info.Name;
                            // Thrown as a typed FaultException, so the first catch below can tell
                            // it apart from other failures.
                            throw new FaultException<NotEnoughSpaceException>(new NotEnoughSpaceException(exception_message), exception_message);
                        }
                    }
                }
            }
            catch (FaultException<NotEnoughSpaceException> exception)
            {
                // This catch comes first, so the space fault is logged and rethrown unchanged
                // instead of being wrapped by the general handler below.
                Log.Instance.ForMethod().Error(exception);
                throw;
            }
            catch (Exception exception)
            {
                // Any other failure, including a DriveInfo error or GetRecommendedCacheSize's own
                // InvalidOperationException, is logged and replaced by a new
                // InvalidOperationException without the original as its inner exception.
                Log.Instance.ForMethod().Error(exception);
                throw new InvalidOperationException("Не удалось получить информацию о диске при инициализации файлового кэша");
            }

            // Built only after the size checks pass, so a failed Init leaves the previous
            // connection string in place.
            connection_string = new ConnectionString()
            {
                Filename = name_file_cahce, // database file path (will be autocreated)
                // LiteDB 5 opens a file for one instance only unless shared; LimitSizeCache opens a second one inside UploadAction.
                Connection = ConnectionType.Shared
            };
            file_cache_size = size_db;
            // Set last, after connection_string and file_cache_size, because the is_init checks
            // elsewhere rely on both being ready.
            is_init = true;
            // Returns the size actually applied, which may differ from the size_db passed in.
            return size_db;
        }

        /// <param name="id_file">ID файла нужен только для сохранения на сервере(если файл создается первый раз) Значение id_file содержится только в классе TempFileStream при последующих обращениях к файлу</param>
        /// <returns></returns>
        public TempFileStream<(string, FileStream)?> CreateFile(string id_file = null)
        {
            // The read lock only keeps creation from overlapping ClearFileCache's delete loop; no
            // semaphore is taken because no database is opened here.
            if (!is_init) throw new InvalidOperationException("Файловый кэш не инициализирован.");
            reader_writer_lock_slim.EnterReadLock();
            try
            {
                // A random 32-character name combined with FileMode.CreateNew means a name
                // collision throws instead of opening an existing file.
                var temp_path = Path.Combine(path_dir_cache, Extensions.IOClass.GetShortRandomFileNameCryptoStrong(32));
                var temp_file_stream = new TempFileStream<(string, FileStream)?>(temp_path, FileMode.CreateNew, FileAccess.ReadWrite, FileShare.Read);
                // Without id_file, UserData stays null and UploadAction then does nothing for this
                // stream, so such a file is never stored in the database.
                temp_file_stream.UserData = id_file != null ? (id_file, (FileStream)temp_file_stream) : (ValueTuple<string, FileStream>?)null;
                // UploadAction takes the same tuple type as UserData and builds its database key
                // from the id_file inside it.
                temp_file_stream.CloseAction = UploadAction;

                return temp_file_stream;
            }
            finally
            {
                reader_writer_lock_slim.ExitReadLock();
            }
        }

        /// <summary>
        /// Метод для получения файла.
        /// </summary>
        /// <param name="id_file"></param>
        /// <returns></returns>
        public FileStream GetFileOrDefault(string id_file)
        {
            if (!is_init) throw new InvalidOperationException("Файловый кэш не инициализирован.");
            // The semaphore comes first and the read lock second, the same order as in the other
            // database methods; the finally releases them in reverse.
            if (!semaphore_slim.Wait(block_delay_time_span))
            {
                Log.Instance.ForMethod().Fatal($"Произошла мертвая блокировка кэша. Период ожидания семафора истек. Время ожидания составило: {block_delay_time_span}. Продолжение исполнения не возможно, выполнение службы завершается. Отдана команда на перезагрузку клиента.");
                Environment.Exit(121);
                // Environment.Exit ends the process, so this return only satisfies the compiler.
                return null;
            }
            reader_writer_lock_slim.EnterReadLock();
            try
            {
                using (var litedb = new LiteDatabase(connection_string))
                {
                    // Keys join the server id and the file id, e.g. server "s1" and file "42" give
                    // "s1/42", which keeps the entries of different servers apart.
                    var file_info = litedb.FileStorage.FindById(id_server + "/" + id_file);
                    if (file_info == null) return null;

                    var temp_path = Path.Combine(path_dir_cache, Extensions.IOClass.GetShortRandomFileNameCryptoStrong(32));
                    // The stored content is copied to a fresh temp file, so the caller edits a
                    // copy and not the database entry.
                    file_info.SaveAs(temp_path, true);
                    var temp_file_stream = new TempFileStream<(string, FileStream)?>(temp_path, FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
                    // A length mismatch means the copy is incomplete: the stream is disposed, and
                    // once the using block has closed the database, the whole database file is
                    // deleted and null is returned.
                    if (temp_file_stream.Length == file_info.Length)
                    {
                        temp_file_stream.UserData = (id_file, temp_file_stream);
                        temp_file_stream.CloseAction = UploadAction;
                        // The stored is_sync flag travels on the stream, so UploadAction can write
                        // the same flag back.
                        temp_file_stream.IsSync = file_info.Metadata["is_sync"].AsBoolean;
                        return temp_file_stream;
                    }
                    else
                    {
                        temp_file_stream.Dispose();
                    }
                }
                try
                {
                    // Placed after the using block, so this method's database handle is already
                    // closed; a failed delete is only logged.
                    File.Delete(connection_string.Filename);
                }
                catch (Exception exception)
                {
                    Log.Instance.ForMethod().Error(exception);
                }

                return null;
            }
            finally
            {
                reader_writer_lock_slim.ExitReadLock();
                semaphore_slim.Release();
            }
        }

        public int[] GetNotSyncFiles()
        {
            if (!is_init) throw new InvalidOperationException("Файловый кэш не инициализирован.");
            // Waits without the 15-minute limit used by the other methods.
            semaphore_slim.Wait();
            reader_writer_lock_slim.EnterReadLock();
            try
            {
                //Лист параметров сервера, которые не удалось выгрузить
                List<int> not_sync_files = new List<int>();
                using (var litedb = new LiteDatabase(connection_string))
                {
                    var file_infos = litedb.FileStorage.FindAll();
                    // The query is lazy and is enumerated in the loop below, while the using block
                    // still holds the database open.
                    var not_sync_file_keys = file_infos.Where(info => !info.Metadata["is_sync"].AsBoolean).Select(info => info.Id); // Обработка только не синхронизированных файлов

                    foreach (var not_sync_file_key in not_sync_file_keys)
                    {
                        // Keys have the form "server/file": under server "s1", "s1/42" yields 42,
                        // "s2/42" is skipped, and "s1/abc" is logged as an alternative id.
                        var id_sections = not_sync_file_key.Split('/');
                        if (id_sections[0] != id_server) continue; // пропускаем файлы, которые не относятся к этому серверу

                        try
                        {
                            not_sync_files.Add(Convert.ToInt32(id_sections[1]));
                        }
                        catch (FormatException)
                        {
                            Log.Instance.ForMethod().Warn("Обнаружен не синхронизированный файл с альтернативным ID: " + not_sync_file_key);
                        }
                    }
                }
                // Returns an empty array when every stored file of this server is synced.
                return not_sync_files.ToArray();
            }
            finally
            {
                reader_writer_lock_slim.ExitReadLock();
                semaphore_slim.Release();
            }
        }

        public void SetSync(string id_file)
        {
            if (!is_init) throw new InvalidOperationException("Файловый кэш не инициализирован.");
            if (!semaphore_slim.Wait(block_delay_time_span))
            {
                Log.Instance.ForMethod().Fatal($"Произошла мертвая блокировка кэша. Период ожидания семафора истек. Время ожидания составило: {block_delay_time_span}. Продолжение исполнения не возможно, выполнение службы завершается. Отдана команда на перезагрузку клиента.");
                Environment.Exit(121);
            }
            reader_writer_lock_slim.EnterReadLock();
            try
            {
                using (var litedb = new LiteDatabase(connection_string))
                {
                    // An unknown id is ignored without error.
                    var file_info = litedb.FileStorage.FindById(id_server + "/" + id_file);
                    if (file_info != null)
                    {
                        //обновляем атрибут - видно что он синхронизирован
                        var metadata = new BsonDocument(new Dictionary<string, BsonValue> { { "is_sync", new BsonValue(true) } });
                            litedb.FileStorage.SetMetadata(file_info.Id, metadata);
                    }
                }
            }
            finally
            {
                reader_writer_lock_slim.ExitReadLock();
                semaphore_slim.Release();
            }
        }

        /// <summary>
        /// Writes a closed temp copy back into the database unless a non-empty entry already exists
        /// under its key; a tuple without a value is ignored.
        /// </summary>
        void UploadAction((string, FileStream)? value_tuple)
        {
            if(!is_init) throw new InvalidOperationException("Файловый кэш не инициализирован.");
            if (value_tuple.HasValue)
            {
                if (!semaphore_slim.Wait(block_delay_time_span))
                {
                    Log.Instance.ForMethod().Fatal($"Произошла мертвая блокировка кэша. Период ожидания семафора истек. Время ожидания составило: {block_delay_time_span}. Продолжение исполнения не возможно, выполнение службы завершается. Отдана команда на перезагрузку клиента.");
                    Environment.Exit(121);
                    return;
                }
                reader_writer_lock_slim.EnterReadLock();
                try
                {
                    try
                    {
                        // file_stream is the TempFileStream itself, as set in CreateFile and
                        // GetFileOrDefault.
                        var (id_file, file_stream) = value_tuple.Value;

                        using (var litedb = new LiteDatabase(connection_string))
                        {
                            var file_info = litedb.FileStorage.FindById(id_server + "/" + id_file);
                            // Если файл найден и он не нулевой, то сохранение не требуется.
                            if (file_info != null && file_info.Length != 0)
                            { return; }

                            // Если файл найден и он нулевой, то он должен быть перезаписан, удаляем пустую запись о файле нужно сохранить заново.
                            if (file_info?.Length == 0)
                                litedb.FileStorage.Delete(id_server + "/" + id_file);

                            // The snapshot is taken before the upload, so LimitSizeCache decides
                            // on the sizes already stored, without the file about to be added.
                            LiteFileInfo<string>[] old_file_infos = litedb.FileStorage.FindAll().ToArray();
                            LimitSizeCache(old_file_infos);
                            // Rewinds, so the whole stream is stored whatever position the caller
                            // left it at.
                            file_stream.Position = 0;
                            // The temp file path is stored as the entry's filename.
                            var file_info_new = litedb.FileStorage.Upload(id_server + "/" + id_file, file_stream.Name, file_stream);
                            if (file_stream is TempFileStream<(string, FileStream)?> temp_file_stream)
                            {
                                // The flag comes from the stream: true for files made through
                                // SmartMemoryCache.CreateFile, or the stored value for files from
                                // GetFileOrDefault.
                                var metadata = new BsonDocument(new Dictionary<string, BsonValue> { { "is_sync", new BsonValue(temp_file_stream.IsSync) } });
                                litedb.FileStorage.SetMetadata(file_info_new.Id, metadata);
                            }
                            else
                            {
                                var exception = new InvalidOperationException("file_stream is not TempFileStream");
                                Log.Instance.ForMethod().Error(exception);
                                // This exception is not caught below and reaches the caller after
                                // logging; the finally still releases both locks.
                                throw exception;
                            }
                        }
                    }
                    catch (LiteException exception)
                    {
                        // Any LiteDB error is logged and the whole database file is deleted, so a
                        // later open starts with an empty store; a failed delete is only logged.
                        Log.Instance.ForMethod().Error(exception);
                        try
                        {
                            File.Delete(connection_string.Filename);
                        }
                        catch (Exception exception2)
                        {
                            Log.Instance.ForMethod().Error(exception2);
                        }
                    }
                    catch (ObjectDisposedException exception)
                    {
                        // A stream that was disposed before the upload cancels the save with only
                        // a log entry.
                        Log.Instance.ForMethod().Error("Файл уже закрыт, сохранение прервано", exception);
                    }
                }
                finally
                {
                    reader_writer_lock_slim.ExitReadLock();
                    semaphore_slim.Release();
                }
            }
        }

        /// <summary>
        /// Has no is_init check; path_dir_cache must already be set, as Init does before calling
        /// it.
        /// </summary>
        public void ClearFileCache(SessionProcessing session_processing)
        {
            // The write lock waits for all readers, so no copy is created, read or uploaded while
            // files are deleted.
            reader_writer_lock_slim.EnterWriteLock();
            try
            {
                var data = new List<(string, long)>();
                // The list returned for the current process id is matched on Item1 against full
                // paths; every file in the folder that is not in it, the database file included,
                // gets deleted.
                data = session_processing.WorkingWithFilesBll.OpenFilesThroughTALDANEX(System.Diagnostics.Process.GetCurrentProcess().Id, data);

                var directoryInfo = new DirectoryInfo(path_dir_cache);
                var fileInfos = directoryInfo.GetFiles();
                // Errors are logged per file, so one locked file does not stop the rest.
                foreach (var file in fileInfos)
                {
                    if (data.All(open_file => open_file.Item1 != file.FullName))
                    {
                        try
                        {
                            file.Delete();
                        }
                        catch (IOException exception) // Удаление временного файла
                        {
                            Log.Instance.For(this).Error("Ошибка при удалении временного файла", exception);
                        }
                        catch (System.Security.SecurityException exception) // Недостаточно прав для удаления файла
                        {
                            Log.Instance.For(this).Error("Недостаточно прав для удаления файла", exception);
                        }
                        catch (UnauthorizedAccessException exception)
                        {
                            Log.Instance.For(this).Error("Ошибка при удалении файла, файл оказался папкой", exception);
                        }
                    }
                }
            }
            finally
            {
                reader_writer_lock_slim.ExitWriteLock();
            }
        }

        /// <summary>
        /// Scales the cache to free space: 10 percent above 50 GiB free, otherwise percent = 100 -
        /// 90 * log10(free) / log10(50), which is 100 at 1 GiB and 10 at 50 GiB. Examples: 200 GiB
        /// free gives 20 GiB; 10 GiB free gives about 47 percent, about 4.7 GiB; 0.5 GiB free gives
        /// about 0.58 GiB, which is below 1 and so returns 0.
        /// </summary>
        public long GetRecommendedCacheSize()
        {
            reader_writer_lock_slim.EnterReadLock();
            try
            {
                long available_free_space = DriveInfoProviderInternal.GetAvailableFreeSpace(path_dir_cache);

                double available_free_space_gb = available_free_space / GiB;

                double percent = 10.0;
                if (available_free_space_gb <= CacheFreeSpaceThresholdGb)
                {
                    double logValue = Math.Log10(available_free_space_gb);
                    percent = 100.0 - 90.0 / Math.Log10(CacheFreeSpaceThresholdGb) * logValue;
                }

                double cache_size_gb = (percent / 100.0) * available_free_space_gb;

                // With zero free space, log10 gives negative infinity, percent becomes infinity,
                // and infinity times zero is NaN, which is mapped to 0 here.
                if (double.IsNaN(cache_size_gb))
                {
                    cache_size_gb = 0d;
                }

                // Any size under 1 GiB returns 0, which Init treats as not enough space.
                return cache_size_gb < 1 ? 0 : (long)(cache_size_gb * GiB);

            }
            catch (Exception exception)
            {
                Log.Instance.ForMethod().Error(exception);
                // Any failure, including one from the provider, is logged and rethrown as
                // InvalidOperationException; the finally still releases the lock.
                throw new InvalidOperationException("Не удалось определить рекомендуемый размер файлового кэша");
            }
            finally
            {
                reader_writer_lock_slim.ExitReadLock();
            }
        }

        /// <summary>
        /// Ограничение объема локального кэша
        /// </summary>
        private void LimitSizeCache(LiteFileInfo<string>[] old_file_infos)
        {
            // Runs only when the stored bytes reach the limit; unsynced files are never removed
            // here, so they keep their data until SetSync marks them.
            if (old_file_infos.Sum(info => info.Length) >= file_cache_size)
            {
                LiteFileInfo<string>[] synchronized_file_infos = 
                    old_file_infos.Where(info => info.Metadata["is_sync"].AsBoolean == true)
                                  .OrderBy(info => info.UploadDate)
                                  .ToArray();
                // Deletes the oldest third by UploadDate, rounded down: 10 synced files lose 3,
                // while fewer than 3 lose none, so the total can stay above the limit.
                int one_three_sync_files = synchronized_file_infos.Length / 3;

                // Opens a second database object while UploadAction's is still open; the caller
                // already holds the semaphore and the read lock.
                using (var litedb = new LiteDatabase(connection_string))
                {
                    for (int index = 0; index < one_three_sync_files; index++)
                    {
                        litedb.FileStorage.Delete(synchronized_file_infos[index].Id);
                    } 
                }
            }
        }
    }
}
