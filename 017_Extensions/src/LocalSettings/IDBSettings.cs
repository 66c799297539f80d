#nullable enable
using System;
using System.Linq.Expressions;

namespace Extensions.LocalSettings
{
    /// <summary>
    /// Локальные настройки в БД LiteDB: коллекция на каждый ключ настройки, отдельно для сервера и пользователя.
    /// </summary>
    public interface IDBSettings
    {
        T[] ReadSetting<T>(int id_server, int id_user, string key_setting);
        T[] ReadSetting<T>(int id_user, string key_setting);
        T[] ReadSetting<T>(string key_setting);
        void WriteSetting<T>(int id_server, int id_user, string key_setting, T value);
        void WriteSetting<T>(int id_user, string key_setting, T value);
        void WriteSetting<T>(string key_setting, T value);
        /// <summary>Удаляет коллекцию по её полному имени.</summary>
        void DeleteCollection(string key_setting);
        void DeleteSetting(int id_server, int id_user, string key_setting, int id);
        void DeleteSetting(int id_user, string key_setting, int id);
        void DeleteSetting(string key_setting, int id);
        /// <summary>Ищет документы коллекции key_s по условию, создавая индекс index.</summary>
        T[] FindSettings<T, TK>(string key_s, Expression<Func<T, TK>> index, Expression<Func<T, bool>> predicate);
        /// <summary>Перемещает файл настроек в папку резервных копий.</summary>
        void BackupSettingsFile(string path_settings);
        /// <summary>Файл настроек в base64; null, если файл не прочитан или больше 10 МБ.</summary>
        string? GetSettingsInBase64(string? settings_path = null);
        /// <summary>Записывает файл настроек из base64; по умолчанию он заменит текущий при следующем запуске.</summary>
        void CreateSettingsFile(string settings_in_base64, string? save_path = null);
    }
}
