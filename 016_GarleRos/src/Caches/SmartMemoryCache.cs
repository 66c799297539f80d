/*
 * Caches server file-system entries in the process-wide MemoryCache.Default for 20 seconds, keyed
 * by "CommonFileSystemEntry path_entry: " plus the path upper-cased with trailing backslashes cut.
 * Lookups try the cache first, otherwise ask the FileServerProxy, and cache only non-null answers.
 * Changes go to the proxy first; then the parent directory's entry is dropped because its child
 * list is stale, and the changed path is either re-cached with the returned entry or removed.
 * CreateFile also opens a SmartFileCache temp stream keyed by the new server id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Caching;
using System.Security;
using System.Xml.Linq;
using GarleRos.Proxy;
using Extensions.CommonTypes.FileType;
using Extensions.Enums.BackEnd;
using Extensions.Logger;

namespace GarleRos.Caches
{
    internal static class SmartMemoryCache
    {
        /// <summary>
        /// Absolute lifetime of each cached entry, in seconds.
        /// </summary>
        private const int ExpirationCommonFileSystemEntry = 20;
        private static readonly MemoryCache cache;
        /// <summary>
        /// Extensions read from ExcludeFiles.xml; GetFileSystemEntry returns null for them without
        /// a server call.
        /// </summary>
        private static readonly string[] exclude_extensions;

        static SmartMemoryCache()
        {
            cache = MemoryCache.Default;

            // The file is looked up next to the entry assembly; an exception here fails the static
            // constructor, so every later use of the class throws TypeInitializationException.
            var config_path = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location) ?? throw new InvalidOperationException(), "ExcludeFiles.xml");
            if (File.Exists(config_path))
            {
                XDocument doc = XDocument.Load(config_path);
                var extensions = doc.Root?.Descendants("extension");
                // Every "extension" element at any depth is taken verbatim; a document without a
                // root leaves the list null.
                exclude_extensions = extensions != null ? extensions.Select(element => element.Value).ToArray() : null;
            }
            else
            {
                // Without the file, nothing is excluded.
                exclude_extensions = new string[] { };
            }
        }

        private static string ToCachePath(this string path_s)
        {
            // Blank paths, including null, pass unchanged; for example, Path.GetDirectoryName of a
            // drive root gives null, and the key becomes the bare prefix. "\\" is kept because
            // trimming would leave an empty string. Otherwise "c:\\Dir\\" becomes "C:\\DIR", so
            // keys ignore case and a trailing slash.
            if (string.IsNullOrWhiteSpace(path_s)) return path_s;

            return path_s == "\\" ? path_s :
                                    path_s.ToUpper().TrimEnd('\\');
        }

        /// <summary>
        /// Получить элемент
        /// <param name = "path_file" > полный путь к файлу или директории, выраженный строкой</param>
        /// </summary>
        public static CommonFileSystemEntry GetFileSystemEntry(string path_file, FileServerProxy file_proxy)
        {
            // A hit is logged and returned without contacting the server.
            var common_file_s = cache["CommonFileSystemEntry path_entry: " + ToCachePath(path_file)] as CommonFileSystemEntry;
            if (common_file_s != null)
            {
                Extensions.Logger.Log.Instance.ForMethod().Info("GetFileSystemEntry Запрос " + path_file + ", попадание в кэш.");
                return common_file_s;
            }

            //Не обращаемся к серверу за описанием файлов, которые заведомо не смонтируются
            if (exclude_extensions.Any(ext => ext == Path.GetExtension(path_file)?.ToUpper())) return null;

            // Reached only on a miss for a path that is not excluded; the exclusion test above
            // compares exactly against the upper-cased extension, so list entries must be written
            // like ".TMP" to match "a.tmp".
            common_file_s = file_proxy.GetFileSystemEntry(path_file);

            // Null answers are not cached, so a missing path is asked for again on each call.
            if (common_file_s != null)
            {
                cache.Set("CommonFileSystemEntry path_entry: " + ToCachePath(path_file), common_file_s, new CacheItemPolicy
                {
                    AbsoluteExpiration = DateTimeOffset.Now.AddSeconds(ExpirationCommonFileSystemEntry),
                });
            }

            return common_file_s;
        }

        /// <summary>
        /// Получить элемент
        /// <param name = "path_file" > полный путь к файлу или директории, выраженный строкой</param>
        /// </summary>
        public static CommonFileSystemEntry GetFileSystemEntryWithoutChild(string path_file, FileServerProxy file_proxy)
        {
            // Looks in the parent directory's cached entry first, which avoids a server call for
            // each child of a folder already listed.
            var path_dir = Path.GetDirectoryName(path_file);

            var common_file_s = cache["CommonFileSystemEntry path_entry: " + ToCachePath(path_dir)] as CommonFileSystemEntry;
            if (common_file_s != null)
            {
                Extensions.Logger.Log.Instance.ForMethod().Info("GetFileSystemEntryWithoutChild Запрос " + path_file + ", попадание в кэш.");
                // Once the parent is cached, a child missing from its list returns null without
                // asking the server; the match ignores case, and two matches would make
                // SingleOrDefault throw.
                var common_file = common_file_s.CommonFileSystemEntries.SingleOrDefault(entry => string.Equals(entry.FullPath, path_file, StringComparison.InvariantCultureIgnoreCase));
                return common_file;
            }

            //основной метод для кэша
            return GetFileSystemEntry(path_file, file_proxy);
        }

        /// <summary>
        /// Создать папку, владельцем станет текущий пользователь.
        /// </summary>
        /// <param name="path_new_dir"></param>
        /// <param name="file_attributes"></param>
        /// <returns></returns>
        public static CommonFileSystemEntry CreateDirectory(string path_new_dir, FileAttributes file_attributes, FileServerProxy file_server_proxy)
        {
            // The proxy call comes first; on a null result the cache is left unchanged.
            var new_cfse = file_server_proxy.CreateDirectory(path_new_dir, file_attributes);
            if (new_cfse != null)
            {
                var path_dir = Path.GetDirectoryName(path_new_dir);
                // Dropping the parent forces its child list to be fetched again, while the new
                // folder itself is cached at once.
                cache.Remove("CommonFileSystemEntry path_entry: " + ToCachePath(path_dir));
                cache.Set("CommonFileSystemEntry path_entry: " + ToCachePath(path_new_dir), new_cfse, new CacheItemPolicy
                {
                    AbsoluteExpiration = DateTimeOffset.Now.AddSeconds(ExpirationCommonFileSystemEntry),
                });
            }

            return new_cfse;
        }

        /// <summary>
        /// Заменить атрибуты файла.
        /// </summary>
        /// <param name="full_path_s"></param>
        /// <param name="file_attributes"></param>
        /// <param name="creation_time"></param>
        /// <param name="last_access_time"></param>
        /// <param name="last_write_time"></param>
        /// <returns></returns>
        public static CommonFileSystemEntry SetEntryAttributes(string full_path_s, FileAttributes? file_attributes, DateTime? creation_time,
            DateTime? last_access_time, DateTime? last_write_time, FileServerProxy file_server_proxy)
        {
            // Same pattern as CreateDirectory: the parent entry is dropped, and the updated entry
            // replaces any cached copy of the path.
            var new_cfse = file_server_proxy.SetEntryAttributes(full_path_s, file_attributes, creation_time, last_access_time, last_write_time);
            if (new_cfse != null)
            {
                var path_dir = Path.GetDirectoryName(full_path_s);
                cache.Remove("CommonFileSystemEntry path_entry: " + ToCachePath(path_dir));
                cache.Set("CommonFileSystemEntry path_entry: " + ToCachePath(full_path_s), new_cfse, new CacheItemPolicy
                {
                    AbsoluteExpiration = DateTimeOffset.Now.AddSeconds(ExpirationCommonFileSystemEntry),
                });
            }

            return new_cfse;
        }

        public static void DeleteEntry(string path_s, FileServerProxy file_server_proxy, int? id_descriptor)
        {
            // Both keys are removed after the proxy returns; if the proxy throws, the cache is
            // left as it was.
            file_server_proxy.DeleteEntry(path_s, id_descriptor);
            var dir = Path.GetDirectoryName(path_s);
            cache.Remove("CommonFileSystemEntry path_entry: " + ToCachePath(dir));
            cache.Remove("CommonFileSystemEntry path_entry: " + ToCachePath(path_s));
        }

        public static VFSResult MoveEntry(string old_path, string new_path, bool replace, FileServerProxy file_server_proxy, int? id_descriptor)
        {
            var result = file_server_proxy.MoveEntry(old_path, new_path, replace, id_descriptor);
            // Drops the moved path and the parents on both sides, since both of their child lists
            // change.
            cache.Remove("CommonFileSystemEntry path_entry: " + ToCachePath(old_path));
            cache.Remove("CommonFileSystemEntry path_entry: " + ToCachePath(Path.GetDirectoryName(old_path)));
            cache.Remove("CommonFileSystemEntry path_entry: " + ToCachePath(Path.GetDirectoryName(new_path)));
            return result;
        }

        /// <summary>
        /// Очистка кэша
        /// </summary>
        public static void ClearCache()
        {
            // Trim(100) removes all entries of MemoryCache.Default, which the whole process
            // shares, not only the entries added here.
            cache.Trim(100);
        }

        /// <summary>
        /// Создает пустой файл.
        /// </summary>
        /// <param name="path_file_s"></param>
        /// <param name="file_attributes"></param>
        /// <param name="file_share"></param>
        /// <param name="vfs_file_access"></param>
        /// <param name="file_mode"></param>
        /// <returns></returns>
        public static (VFSResult, Stream, int?) CreateFile(string path_file_s, FileAttributes file_attributes, FileShare file_share, VFSFileAccess vfs_file_access, FileMode file_mode, FileServerProxy file_server_proxy)
        {
            try
            {
                // Only the two fault types caught below are turned into results; any other
                // exception reaches the caller.
                var common_file_s = file_server_proxy.CreateFile(path_file_s, file_attributes, file_share, vfs_file_access, file_mode);
                if (common_file_s != null)
                {
                    var path_dir = Path.GetDirectoryName(path_file_s);
                    cache.Remove("CommonFileSystemEntry path_entry: " + ToCachePath(path_dir));
                    // As in CreateDirectory, the parent is dropped and the new entry is cached.
                    cache.Set("CommonFileSystemEntry path_entry: " + ToCachePath(path_file_s), common_file_s, new CacheItemPolicy
                    {
                        AbsoluteExpiration = DateTimeOffset.Now.AddSeconds(ExpirationCommonFileSystemEntry),
                    });

                    int? id = common_file_s.Id;
                    if (!id.HasValue)
                    {
                        Log.Instance.ForMethod().Error("ID не может быть равно null " + path_file_s);
                        // VFSResult values are NTSTATUS-style codes: the 0xC0000000 error
                        // severity bits combined with a code.
                        return (VFSResult.Unsuccessful, null, null);
                    }

                    // The server id becomes the SmartFileCache key, so UploadAction stores this
                    // stream under "server/id".
                    var file_stream = SmartFileCache.Instance.CreateFile(id.Value.ToString());
                    // Marked as synced, which lets LimitSizeCache evict the stored copy later.
                    file_stream.IsSync = true;
                    return (VFSResult.Success, file_stream, common_file_s.IdDescriptor);
                }

                // A null entry from the proxy is reported as PathNotFound.
                return (VFSResult.PathNotFound, null, null);
            }
            catch (System.ServiceModel.FaultException<Extensions.Exceptions.Net.AccessDeniedException> exception)
            {
                //Проблема без выручки, доступ к папке был закрыт на уровне сервера.
                Log.Instance.ForMethod().Error(exception.Detail.Message, exception);
                return (VFSResult.AccessDenied, null, null);
            }
            //catch отловит что составное имя не корректно или нарушено правило 8.3!
            catch (System.ServiceModel.FaultException<Extensions.Exceptions.Net.IncorrectNameException> exception)
            {
                Log.Instance.ForMethod().Error(exception.Detail.Message, exception);
                return (VFSResult.Unsuccessful, null, null);
            }
        }

        /// <summary>
        /// Функция записи файла
        /// </summary>
        /// <returns></returns>
        public static CommonFlushResult FlushFile(string path_file_s, long file_size,
            string md5, FileServerProxy file_server_proxy, int id_descriptor)
        {
            // The server is flushed first; then the file and its parent are evicted, so later
            // lookups fetch the new state.
            var result = file_server_proxy.FlushFile(path_file_s, file_size, md5, id_descriptor);
            var dir = Path.GetDirectoryName(path_file_s);
            cache.Remove("CommonFileSystemEntry path_entry: " + ToCachePath(dir));
            cache.Remove("CommonFileSystemEntry path_entry: " + ToCachePath(path_file_s));
            return result;
        }


    }
}
