/*
 * Keeps local settings in a LiteDB file in the current user's application-data folder, with each
 * setting in its own collection named from an optional server id, an optional user id and a
 * setting key. The constructor prepares the file before any other call. It swaps in a pending
 * replacement file, renames collections from the older key layout, and copies collections of older
 * model types into collections of their newer types. Read, write and delete calls each open and
 * dispose their own connection through the shared connection string. The whole file can be
 * exported as Base64 and imported as a pending replacement, which takes effect only when a later
 * instance is constructed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using Extensions.LocalSettingsModels;
using Extensions.Logger;
using LiteDB;

namespace Extensions.LocalSettings
{
    /// <inheritdoc cref="IDBSettings"/>
    internal sealed class DBSettings : IDBSettings
    {
        #region Константы и поля
        /// <summary>
        /// Строка подключения к БД с настройками
        /// </summary>
        private readonly ConnectionString connection_string;
        
        /// <summary>
        /// Префикс для формирования внутреннего ключа настройки сервера
        /// </summary>
        private const string ServerPrefix = "s";
        
        /// <summary>
        /// Префикс для формирования внутреннего ключа настройки пользователя
        /// </summary>
        private const string UserPrefix = "u";
        
        /// <summary>
        /// Спец. символ
        /// </summary>
        private const string SpecialCharacter = "_";
        
        /// <summary>
        /// Папка с настройками
        /// </summary>
        private const string FolderName = "TALDANEX3";
        
        /// <summary>
        /// Имя файла с настройками
        /// </summary>
        private const string FileName = "Settings.db";
        
        /// <summary>
        /// Имя файла с настройками для обновления приложения
        /// </summary>
        private const string NewFileName = "Settings_NEW.db";
        
        /// <summary>
        /// Имя папки с резервными копиями файла настроек
        /// </summary>
        private const string BackupFolderName = "Backup settings";
        
        /// <summary>
        /// Максимальный размер файла
        /// </summary>
        private const long MaxFileSizeBytes = 10 * 1024 * 1024; // 10MB
        
        /// <summary>
        /// Путь к папке с файлом настроек
        /// </summary>
        private readonly string path_settings_folder;
        #endregion

        /// <summary>
        /// Конструктор класса настроек
        /// </summary>
        public DBSettings()
        {
            // ApplicationData is resolved per operating-system user, so each user gets a separate
            // settings folder; the backup folder and the default import path are both built from
            // this field.
            path_settings_folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                FolderName);
            var path_settings_new = Path.Combine(path_settings_folder, NewFileName);
            var path_settings = Path.Combine(path_settings_folder, FileName);
            // This must run before any file work below, because File.Move and LiteDB both need the
            // folder to exist; CreateDirectory does nothing when the folder is already there.
            Directory.CreateDirectory(Path.GetDirectoryName(path_settings) ?? throw new InvalidOperationException());
            // A pending file written by CreateSettingsFile is applied here. The current file is
            // first moved into the backup folder, which frees the target name so that File.Move
            // does not fail on an existing destination.
            if (File.Exists(path_settings_new))
            {
                BackupSettingsFile(path_settings);
                File.Move(path_settings_new, path_settings);
            }

            // The connection string is built after the swap, so every connection opened from it,
            // here and in every later call, points to the file now in place.
            connection_string = new ConnectionString
            {
                Filename = path_settings
            };
            // Key renaming runs before the type conversions because their pattern only matches
            // names of the form s<digits>_u<digits>_<type>, which is what this step produces from
            // names in the older layout.
            UpdatingSettings();
            ConversionAuthorizationSettings();
            // Each conversion copies an older model's collection into a collection for the newer
            // type and leaves the old collection in place. Because the converted name then exists,
            // later constructions skip it. Here only the manager name and list width are carried
            // over, and every other property keeps the new type's default.
            ConvertSettingsTypes<StatementsSettings, StatementsSettingsV2>(old_settings => new StatementsSettingsV2
            {
                ManagerName = old_settings.ManagerName,
                MyStatementsListWidth = old_settings.MyStatementsListWidth
            });
            // ChannelsSettings to V2 runs before V2 to V3, and each conversion lists the
            // collection names afresh. A collection converted here is therefore picked up by the
            // next call in the same run and reaches V3 at once.
            ConvertSettingsTypes<ChannelsSettings, ChannelsSettingsV2>(old_settings =>
            {
                var obj = new ChannelsSettingsV2
                {
                    ChannelsListWidth = old_settings.ChannelsListWidth,
                    PinnedItemsList = old_settings.PinnedItemsList
                };
                // Both dictionaries are created only when the first entry is copied, so a null or
                // empty source leaves the property as the new type's constructor sets it.
                if (old_settings.ChannelsMuteState != null)
                {
                    foreach (var item in old_settings.ChannelsMuteState)
                    {
                        if (obj.ChannelsMuteState == null) obj.ChannelsMuteState = new Dictionary<int, ChannelsSettingsV2.MuteChannelInfo>();
                        // Add cannot meet a duplicate key here, since the keys come from another
                        // dictionary.
                        obj.ChannelsMuteState.Add(item.Key, 
                            new ChannelsSettingsV2.MuteChannelInfo(item.Value.Time, item.Value.MuteStartDate));
                    }
                }

                if (old_settings.ChannelsUsersListWidthAndExpandedState != null)
                {
                    foreach (var part in old_settings.ChannelsUsersListWidthAndExpandedState)
                    {
                        if (obj.ChannelsUsersListWidthAndExpandedState == null) obj.ChannelsUsersListWidthAndExpandedState = new Dictionary<int, ChannelsSettingsV2.ElementWidthAndExpandedState>();
                        obj.ChannelsUsersListWidthAndExpandedState.Add(part.Key, 
                            new ChannelsSettingsV2.ElementWidthAndExpandedState(part.Value.Width, part.Value.IsExpanded));
                    }
                }
                
                return obj;
            });
            // This does the same copying as the V2 step, plus message drafts. A V2 collection,
            // whether it was stored earlier or created just above, is converted only when no V3
            // collection of the same name exists.
            ConvertSettingsTypes<ChannelsSettingsV2, ChannelsSettingsV3>(old_settings_v2 =>
            {
                var obj = new ChannelsSettingsV3
                {
                    ChannelsListWidth = old_settings_v2.ChannelsListWidth,
                    PinnedItemsList = old_settings_v2.PinnedItemsList
                };
                if (old_settings_v2.ChannelsMuteState != null)
                {
                    foreach (var item in old_settings_v2.ChannelsMuteState)
                    {
                        if (obj.ChannelsMuteState == null) obj.ChannelsMuteState = new Dictionary<int, ChannelsSettingsV3.MuteChannelInfo>();
                        obj.ChannelsMuteState.Add(item.Key, 
                            new ChannelsSettingsV3.MuteChannelInfo(item.Value.Time, item.Value.MuteStartDate));
                    }
                }

                if (old_settings_v2.ChannelsUsersListWidthAndExpandedState != null)
                {
                    foreach (var part in old_settings_v2.ChannelsUsersListWidthAndExpandedState)
                    {
                        if (obj.ChannelsUsersListWidthAndExpandedState == null) obj.ChannelsUsersListWidthAndExpandedState = new Dictionary<int, ChannelsSettingsV3.ElementWidthAndExpandedState>();
                        obj.ChannelsUsersListWidthAndExpandedState.Add(part.Key, 
                            new ChannelsSettingsV3.ElementWidthAndExpandedState(part.Value.Width, part.Value.IsExpanded));
                    }
                }
                
                // Drafts are copied as plain key and text pairs, and the dictionary is again
                // created only on the first entry.
                if (old_settings_v2.MessageDrafts != null)
                {
                    foreach (var item in old_settings_v2.MessageDrafts)
                    {
                        if (obj.MessageDrafts == null) obj.MessageDrafts = new Dictionary<int, string>();
                        obj.MessageDrafts.Add(item.Key, item.Value);
                    }
                }
                
                return obj;
            });
            // Only the list width is carried over to the newer private settings type.
            ConvertSettingsTypes<PrivateSettings, PrivateSettingsV2>(old_settings => new PrivateSettingsV2
            {
                PrivatesListWidth = old_settings.PrivatesListWidth
            });
            // Each per-key argument set is rebuilt field by field. The list and dictionary fields
            // get new instances instead of references to the deserialized source.
            ConvertSettingsTypes<ProjectControlTableSettings, ProjectControlTableSettingsV2>(old_settings =>
            {
                var new_settings = new ProjectControlTableSettingsV2();
                // The dictionary is always created, so the result holds an empty one even when the
                // old object is null.
                new_settings.SettingsDictionary = new Dictionary<int, ProjectControlTableSettingsV2.ProjectControlSettingsArgs>();
                if (old_settings != null)
                {
                    foreach (var item in old_settings.SettingsDictionary)
                    {
                        var new_args = new ProjectControlTableSettingsV2.ProjectControlSettingsArgs();
                        new_args.UserExecutorFilterState = item.Value.UserExecutorFilterState;
                        new_args.MatchingUsersFilterState = item.Value.MatchingUsersFilterState;
                        new_args.ResponsebleUserFilterState = item.Value.ResponsebleUserFilterState;
                        new_args.KitNameFilterState = item.Value.KitNameFilterState;
                        new_args.KitCodeFilterState = item.Value.KitCodeFilterState;
                        new_args.KitStatusFilterState = new List<string>(item.Value.KitStatusFilterState);
                        new_args.IsDownloadConfigDescriptionOpen = item.Value.IsDownloadConfigDescriptionOpen;
                        new_args.GroupExpanderStates =
                            new Dictionary<string, bool>(item.Value.GroupExpanderStates);
                        new_args.IsSortOnLoadingDocumentation = item.Value.IsSortOnLoadingDocumentation;
                        new_args.SelectedDownloadConfigId = item.Value.SelectedDownloadConfigId;
                        new_args.DownloadingCommentsList = new List<string>(item.Value.DownloadingCommentsList);
                        new_settings.SettingsDictionary.Add(item.Key, new_args);
                    }
                }

                return new_settings;
            });
            // This step replaces null lists and dictionaries in the source with empty collections
            // before copying them.
            ConvertSettingsTypes<ProjectControlTableSettingsV2, ProjectControlTableSettingsV3>(old_settings =>
            {
                var new_settings = new ProjectControlTableSettingsV3();
                new_settings.SettingsDictionary =
                    new Dictionary<int, ProjectControlTableSettingsV3.ProjectControlSettingsArgs>();
                if (old_settings != null)
                {
                    foreach (var item in old_settings.SettingsDictionary)
                    {
                        var new_args = new ProjectControlTableSettingsV3.ProjectControlSettingsArgs();
                        new_args.UserExecutorFilterState = item.Value.UserExecutorFilterState;
                        new_args.MatchingUsersFilterState = item.Value.MatchingUsersFilterState;
                        // The V2 property spelled ResponsebleUserFilterState feeds the V3 property
                        // spelled ResponsibleUserFilterState.
                        new_args.ResponsibleUserFilterState = item.Value.ResponsebleUserFilterState;
                        new_args.KitNameFilterState = item.Value.KitNameFilterState;
                        // V3 holds a single kit code where V2 kept a sequence. For example, ["A1",
                        // "B2"] becomes "A1", an empty sequence gives null from FirstOrDefault,
                        // and a null one gives an empty string.
                        new_args.KitCodeFilterState = item.Value.KitCodeFilterState != null ? item.Value.KitCodeFilterState.FirstOrDefault() : string.Empty;
                        // Status filters are not carried over. Every converted entry starts with
                        // an empty status list, and the additional filters and kit drafts below
                        // also start empty.
                        new_args.KitStatusFilterState = new List<string>();
                        new_args.IsDownloadConfigDescriptionOpen = item.Value.IsDownloadConfigDescriptionOpen;
                        new_args.GroupExpanderStates = new Dictionary<string, bool>(item.Value.GroupExpanderStates ?? new Dictionary<string, bool>());
                        new_args.IsSortOnLoadingDocumentation = item.Value.IsSortOnLoadingDocumentation;
                        new_args.SelectedDownloadConfigId = item.Value.SelectedDownloadConfigId;
                        new_args.DownloadingCommentsList = new List<string>(item.Value.DownloadingCommentsList ?? new List<string>());
                        new_args.KitAdditionalFiltersState = new List<string>();
                        new_args.NewKitDraftsList = new List<ProjectControlTableSettingsV3.EmptyKitDraft>();
                        new_settings.SettingsDictionary.Add(item.Key, new_args);
                    }
                }

                return new_settings;
            });
        }

        #region Методы реализации IDBSettings
        #region Чтение/запись/удаление
        /// <summary>
        /// Внутренний метод для чтения настроек
        /// </summary>
        /// <param name="id_server">id базы данных</param>
        /// <param name="id_user">id пользователя в контексте базы данных</param>
        /// <param name="key_setting">Ключ настройки, по которому хранятся и загружаются настройки</param>
        /// <returns></returns>
        private T[] ReadSettingInternal<T>(int? id_server, int? id_user, string key_setting)
        {
            // For example, server 5, user 7 and key "Theme" read the collection "s5_u7_Theme".
            var key_store_server_user_settings = GetInternalKey(id_server, id_user, key_setting);
            // Each call opens its own connection and disposes it when the method returns, so no
            // connection stays open between calls.
            using var db = new LiteDatabase(connection_string);
            var server_user_collection = db.GetCollection<T>(key_store_server_user_settings);
            // All documents of the collection are returned, mapped to T. The public overloads
            // differ only in which ids they pass, so a user-only key and a server-and-user key
            // never share a collection.
            return server_user_collection.FindAll().ToArray();
        }

        /// <inheritdoc cref="IDBSettings"/>
        public T[] ReadSetting<T>(int id_server, int id_user, string key_setting) =>
            ReadSettingInternal<T>(id_server, id_user, key_setting);

        /// <inheritdoc cref="IDBSettings"/>
        public T[] ReadSetting<T>(int id_user, string key_setting) => ReadSettingInternal<T>(null, id_user, key_setting);

        /// <inheritdoc cref="IDBSettings"/>
        public T[] ReadSetting<T>(string key_setting) => ReadSettingInternal<T>(null, null, key_setting);
        
        /// <summary>
        /// Внутренний метод для записи настроек
        /// </summary>
        /// <param name="id_server">id базы данных</param>
        /// <param name="id_user">id пользователя в контексте базы данных</param>
        /// <param name="key_setting">Ключ настройки, по которому хранятся и загружаются настройки</param>
        /// <param name="value">Значение которое необходимо записать</param>
        private void WriteSettingInternal<T>(int? id_server, int? id_user, string key_setting, T value)
        {
            var key_store_server_user_settings = GetInternalKey(id_server, id_user, key_setting);
            using var db = new LiteDatabase(connection_string);
            var server_user_collection = db.GetCollection<T>(key_store_server_user_settings);
            // Upsert inserts the value, or replaces the stored document that has the same id, so
            // writing the same object again updates it instead of adding a second document.
            server_user_collection.Upsert(value);
        }

        /// <inheritdoc cref="IDBSettings"/>
        public void WriteSetting<T>(int id_server, int id_user, string key_setting, T value) =>
            WriteSettingInternal(id_server, id_user, key_setting, value);

        /// <inheritdoc cref="IDBSettings"/>
        public void WriteSetting<T>(int id_user, string key_setting, T value) =>
            WriteSettingInternal(null, id_user, key_setting, value);

        /// <inheritdoc cref="IDBSettings"/>
        public void WriteSetting<T>(string key_setting, T value) => WriteSettingInternal(null, null, key_setting, value);

        /// <inheritdoc cref="IDBSettings"/>
        public void DeleteCollection(string key_setting)
        {
            using var db = new LiteDatabase(connection_string);
            // The name is used exactly as given, without the server and user prefixes that
            // GetInternalKey adds, so callers must pass the full stored collection name.
            db.DropCollection(key_setting);
            // Rebuild reclaims the space left by the dropped collection, so the file does not keep
            // growing.
            db.Rebuild();
        }

        /// <summary>
        /// Внутренний метод для удаления настройки по формируемому на основе аргументов ключу
        /// </summary>
        /// <param name="id_server">id базы данных</param>
        /// <param name="id_user">id пользователя в контексте базы данных (если не указано, используется id_server)</param>
        /// <param name="key_setting">Ключ настройки</param>
        /// <param name="id">Идентификатор документа для удаления</param>
        private void DeleteSettingInternal(int? id_server, int? id_user, string key_setting, int id)
        {
            var key_store_server_user_settings = GetInternalKey(id_server, id_user, key_setting);
            using var db = new LiteDatabase(connection_string);
            var server_user_collection = db.GetCollection(key_store_server_user_settings);
            // Only the document whose id equals id is removed from the prefixed collection; the
            // other documents stay.
            server_user_collection.Delete(id);
        }
        
        /// <inheritdoc cref="IDBSettings"/>
        public void DeleteSetting(int id_server, int id_user, string key_setting, int id) =>
            DeleteSettingInternal(id_server, id_user, key_setting, id);

        /// <inheritdoc cref="IDBSettings"/>
        public void DeleteSetting(int id_user, string key_setting, int id) =>
            DeleteSettingInternal(null, id_user, key_setting, id);

        /// <inheritdoc cref="IDBSettings"/>
        public void DeleteSetting(string key_setting, int id) => DeleteSettingInternal(null, null, key_setting, id);
        #endregion

        #region Поиск
        /// <inheritdoc cref="IDBSettings.FindSettings{T, TK}"/>
        public T[] FindSettings<T, TK>(string key_s, Expression<Func<T, TK>> index, Expression<Func<T, bool>> predicate)
        {
            using var db = new LiteDatabase(connection_string);
            
            // As in DeleteCollection, key_s is the stored collection name and is not passed
            // through GetInternalKey.
            var collection = db.GetCollection<T>(key_s);
            // EnsureIndex creates the index on first use and leaves an existing one alone. It runs
            // before Find so the query can use it.
            collection.EnsureIndex(index);
            var response = collection.Find(predicate);
            // The results are materialized before the connection is disposed at the end of the
            // method. Returning the lazy result instead would enumerate it after disposal.
            return response.ToArray();
        }
        #endregion

        #region Работа с файлом настроек
        /// <inheritdoc cref="IDBSettings.BackupSettingsFile"/>
        public void BackupSettingsFile(string path_settings)
        {
            try
            {
                // A missing file is not an error here: nothing is moved and no exception is
                // raised.
                if (File.Exists(path_settings))
                {
                    // Создаем папку для резервных копий если её нет
                    var backup_folder = Path.Combine(path_settings_folder, BackupFolderName);
                    if (!Directory.Exists(backup_folder))
                    {
                        Directory.CreateDirectory(backup_folder);
                    }

                    // Формируем имя файла резервной копии с датой и временем
                    var filename_without_ext = Path.GetFileNameWithoutExtension(path_settings);
                    var extension = Path.GetExtension(path_settings);
                    // Invariant culture keeps the digits and separators fixed whatever the
                    // machine's regional settings. The names follow the pattern
                    // Settings_backup_<day>-<month>-<year>_<hour>-<minute>-<second>.db.
                    var date_now = DateTime.Now.ToString("dd-MM-yyyy_HH-mm-ss", CultureInfo.InvariantCulture);
                    var backup_filename = $"{filename_without_ext}_backup_{date_now}{extension}";
                    var backup_path = Path.Combine(backup_folder, backup_filename);

                    // Two backups made within the same second would share a name, so a new GUID is
                    // appended until the name is free.
                    while (File.Exists(backup_path))
                    {
                        var guid = Guid.NewGuid().ToString();
                        backup_filename = $"{filename_without_ext}_backup_{date_now}_{guid}{extension}";
                        backup_path = Path.Combine(backup_folder, backup_filename);
                    }
                    // Перемещаем оригинальный файл в папку с резервными копиями
                    File.Move(path_settings, backup_path);
                }
            }
            catch (IOException ex)
            {
                // Each handled failure is logged and rethrown as the same exception type, with the
                // original attached as the inner exception. Other exception types propagate
                // without logging.
                Log.Instance.For(this).Error("Ошибка при создании резервной копии файла настроек", ex);
                throw new IOException("Не удалось создать резервную копию файла настроек", ex);
            }
            catch (UnauthorizedAccessException ex)
            {
                Log.Instance.For(this).Error("Недостаточно прав для создания резервной копии файла настроек", ex);
                throw new UnauthorizedAccessException("Недостаточно прав для создания резервной копии файла настроек", ex);
            }
            catch (ArgumentException ex)
            {
                Log.Instance.For(this).Error("Некорректный путь к файлу настроек", ex);
                throw new ArgumentException("Некорректный путь к файлу настроек", ex);
            }
        }
        #endregion

        #region Получение и запись файла в base64
        /// <inheritdoc cref="IDBSettings.GetSettingsInBase64"/>
        public string? GetSettingsInBase64(string? settings_path = null)
        {
            // Если путь не указан, используем стандартный путь к файлу настроек
            settings_path ??= Path.Combine(path_settings_folder, FileName);

            try
            {
                // Проверяем размер файла перед чтением
                var file_info = new FileInfo(settings_path);
                // MaxFileSizeBytes is 10 * 1024 * 1024 = 10,485,760 bytes. A file of exactly that
                // size is still read, and one byte more returns null. Reading Length on a missing
                // file throws FileNotFoundException, which is handled below.
                if (file_info.Length > MaxFileSizeBytes)
                {
                    Log.Instance.For(this).Warn("Файл слишком большой");
                    return null; // Файл слишком большой
                }
                var data = File.ReadAllBytes(settings_path);
                // Base64 encodes every 3 bytes as 4 characters, so the size limit caps the result
                // at about 13,981,014 characters.
                return Convert.ToBase64String(data);
            }
            catch (FileNotFoundException)
            {
                // C# requires this derived type to be caught before IOException, whose handler
                // would otherwise take it with a different log message.
                Log.Instance.For(this).Warn("Файл настроек не найден");
                return null; // Файл не найден
            }
            catch (IOException ex)
            {
                // Every failure path returns null, so callers cannot tell a missing file from an
                // oversized or unreadable one.
                Log.Instance.For(this).Error("Ошибка при чтении файла настроек", ex);
                return null; // Ошибка ввода-вывода
            }
            catch (UnauthorizedAccessException ex)
            {
                Log.Instance.For(this).Error("Недостаточно прав для чтения файла настроек", ex);
                return null; // Нет прав доступа
            }
        }

        /// <inheritdoc cref="IDBSettings.CreateSettingsFile"/>
        public void CreateSettingsFile(string settings_in_base64, string? save_path = null)
        {
            // Если путь не указан, используем стандартный путь
            save_path ??= Path.Combine(path_settings_folder, NewFileName);

            // Проверяем и создаем директорию если необходимо
            var directory = Path.GetDirectoryName(save_path);
            // The folder is created before decoding and outside the try blocks. It can therefore
            // remain when decoding fails, and errors from CreateDirectory propagate without
            // logging.
            if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            byte[] data;
            try
            {
                // A string that is not valid Base64 is reported as FormatException. A null
                // argument is not caught here and surfaces as Convert's ArgumentNullException.
                data = Convert.FromBase64String(settings_in_base64);
            }
            catch (FormatException ex)
            {
                Log.Instance.For(this).Error("Неверный формат Base64", ex);
                throw new FormatException("Некорректные данные файла", ex);
            }

            try
            {
                // WriteAllBytes overwrites an existing file. With the default path, the data only
                // replaces the settings when the next instance is constructed, which first backs
                // up the current file.
                File.WriteAllBytes(save_path, data);
            }
            catch (IOException ex)
            {
                Log.Instance.For(this).Error("Ошибка при сохранении файла настроек", ex);
                throw new IOException("Не удалось сохранить файл настроек", ex);
            }
            catch (UnauthorizedAccessException ex)
            {
                Log.Instance.For(this).Error("Недостаточно прав для сохранения файла настроек по указанному пути", ex);
                throw new UnauthorizedAccessException("Недостаточно прав для сохранения файла настроек по указанному пути", ex);
            }
            catch (ArgumentException ex)
            {
                Log.Instance.For(this).Error("Некорректный путь к файлу настроек", ex);
                throw new ArgumentException("Некорректный путь к файлу настроек", ex);
            }
        }
        #endregion
        #endregion

        #region Вспомогательные методы

        /// <summary>
        /// Исправление кривых ключей настроек под новый формат
        /// </summary>
        private void UpdatingSettings()
        {
            using var db = new LiteDatabase(connection_string);
            // The names are copied into an array first because collections are dropped and renamed
            // inside the loop.
            var names_collections = db.GetCollectionNames().ToArray();
            foreach (var name in names_collections)
            {
                // This matches the older layout, which starts with bare ids. For example,
                // "12_34_Theme" gives server 12 and user 34 and becomes "s12_u34_Theme", while
                // names that already start with a letter do not match.
                var match_server = Regex.Match(name, @"^(\d+)_(\d+)");
                if (match_server.Success)
                {
                    var id_server = match_server.Groups[1].Value;
                    var id_user = match_server.Groups[2].Value;
                    var new_prefix = $"{ServerPrefix}{id_server}_{UserPrefix}{id_user}";
                    var new_name = name.Replace(match_server.Value, new_prefix);
            
                    // An existing collection with the new name is dropped, so data under the older
                    // name replaces data already stored in the new layout.
                    if (db.CollectionExists(new_name))
                    {
                        db.DropCollection(new_name);
                    }
                    
                    try
                    {
                        // A failed rename is logged and skipped so the constructor can finish. The
                        // old name stays and is tried again at the next construction.
                        db.RenameCollection(name, new_name);
                    }
                    catch (Exception ex)
                    {
                        Log.Instance.For(this).Error($"Ошибка при переименовании коллекции {name} в {new_name}", ex);
                    }
                }
            }
        }
        
        /// <summary>
        /// Получает внутренний ключ который будет использоваться для сохранения настроек 
        /// и будет отличаться для разных пользователей в разных контекстах баз данных
        /// </summary>
        /// <param name="id_server">id базы данных</param>
        /// <param name="id_user">id пользователя в контексте базы данных (если не указано, используется id_server)</param>
        /// <param name="key_setting">Ключ настройки</param>
        /// <returns></returns>
        private static string GetInternalKey(int? id_server, int? id_user, string key_setting)
        {
            // Examples: (5, 7, "Theme") gives "s5_u7_Theme", (5, null, "Theme") gives "s5_Theme",
            // (null, 7, "Theme") gives "u7_Theme", and (null, null, "Theme") gives "Theme".
            var settings_prefix = string.Empty;
            if (id_server is not null) settings_prefix = $"{ServerPrefix}{id_server}{SpecialCharacter}";
            if (id_user is not null) settings_prefix += $"{UserPrefix}{id_user}{SpecialCharacter}";
            settings_prefix += key_setting;
            return settings_prefix;
        }

        /// <summary>
        /// Метод конвертации настроек авторизации
        /// </summary>
        [Obsolete("17 октября 2023 г.")]
        private void ConversionAuthorizationSettings()
        {
            using var db = new LiteDatabase(connection_string);
            var authorization_data = new List<AuthorizationDataV2>();
            // This runs only while the old collection exists and the V2 one does not, so after the
            // first conversion it does nothing. The old collection is left in place.
            if (db.CollectionExists("AuthorizationData") && !db.CollectionExists("AuthorizationDataV2"))
            {
                var collection_prev = db.GetCollection("AuthorizationData");
                // Documents are read untyped and mapped with the global BsonMapper. Each becomes a
                // V2 record whose fifth argument is always false.
                var legacy_settings = collection_prev.FindAll().ToArray();
                authorization_data.AddRange(
                    legacy_settings
                        .Select(document => BsonMapper.Global.ToObject<AuthorizationData>(document))
                        .Select(authorization_data =>
                            new AuthorizationDataV2(authorization_data.OpenPassword, authorization_data.CurrentEmail,
                                authorization_data.CurrentServer, authorization_data.CurrentContractor, false, authorization_data.IsDefault)));
                // Plain Insert is used because the V2 collection did not exist before this step.
                var collection = db.GetCollection<AuthorizationDataV2>("AuthorizationDataV2");
                foreach (var settings in authorization_data) collection.Insert(settings);
            }
        }
        
        /// <summary>
        /// Метод для конвертации одного типа настроек в другой
        /// </summary>
        /// <param name="conversion">Функция конвертации настроек в другой тип</param>
        /// <typeparam name="TOld">Старый тип</typeparam>
        /// <typeparam name="TNew">Новый тип</typeparam>
        /// <exception cref="ArgumentNullException"></exception>
        private void ConvertSettingsTypes<TOld, TNew>(Func<TOld, TNew> conversion) where TOld : new() where TNew : new()
        {
            if (conversion is null) throw new ArgumentNullException(nameof(conversion));

            using var db = new LiteDatabase(connection_string);
            var old_type_name = typeof(TOld).Name;
            var new_type_name = typeof(TNew).Name;

            // The pattern requires both the server part and the user part, so settings stored
            // under a user id alone or with no ids are not converted. With TOld ChannelsSettings,
            // "s1_u2_ChannelsSettings" matches, but the $ anchor rejects
            // "s1_u2_ChannelsSettingsV2".
            var pattern = $@"^s\d*_u\d*_{old_type_name}$";
            var regex = new Regex(pattern, RegexOptions.IgnoreCase);
            var names_collections = db.GetCollectionNames().ToArray();
            foreach (var collection_name in names_collections)
            {
                var match = regex.Match(collection_name);
                if (match.Success && !string.IsNullOrWhiteSpace(match.Value))
                {
                    // The prefix is kept and the type name is swapped, so "s1_u2_ChannelsSettings"
                    // becomes "s1_u2_ChannelsSettingsV2".
                    var new_name = collection_name.Replace(old_type_name, new_type_name);
                    // Skipping when the target already exists keeps repeated constructions from
                    // inserting the same settings twice.
                    if (db.CollectionExists(collection_name) && !db.CollectionExists(new_name))
                    {
                        var converted_objects_list = new List<TNew>(30);
                        var old_collection = db.GetCollection(collection_name);
                        var old_settings = old_collection.FindAll().ToArray();
                        // Each raw document is mapped to TOld with the global BsonMapper before
                        // conversion, because the old collection is read without a type.
                        converted_objects_list.AddRange(old_settings
                            .Select(document => BsonMapper.Global.ToObject<TOld>(document))
                            .Select(conversion));
                        var new_collection = db.GetCollection<TNew>(new_name);
                        // Each converted object is inserted as a separate new document into the
                        // target collection, which was empty before this step.
                        foreach (var converted_setting in converted_objects_list) new_collection.Insert(converted_setting);
                    }
                }
            }
        }
        #endregion

    }
}
