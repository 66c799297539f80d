/*
 * Stores typed settings per server and per user through an IDBSettings store, addressing each
 * entry by server id, user id and a string key. The server id is computed once in the constructor.
 * The user id must be supplied once through SetUserId before any read, write or delete; until then
 * each of those throws InvalidOperationException. GetState and SaveState are typed wrappers that
 * use the settings class name as the key, and SaveState raises SettingsChanged after writing.
 */
using ClientExtensions.Contracts.Logic;
using CoreLogicC;
using Extensions.LocalSettings;
using System;
using System.Linq;

namespace ClientLogic.PublicLogic
{
    public sealed class LocalSettingsLogic : ILocalSettingsLogic
    {
        private readonly IDBSettings db_settings;
        private readonly int server_id;
        public event EventHandler<Type> SettingsChanged;
        private int user_id;

        public LocalSettingsLogic()
        {
            db_settings = CoreLogicFactory.Instance.DBSettings;
            // The id comes from the hash of the server name, which keys the stored settings.
            // String.GetHashCode is not guaranteed stable across runtimes; int.MinValue, which
            // Math.Abs cannot negate, is taken as int.MaxValue.
            int server_hash = CoreLogicFactory.Instance.SystemLogic.GetCurrentServer()?.Name?.GetHashCode() ?? throw new ArgumentNullException("server_name null");
            server_id = server_hash == int.MinValue ? int.MaxValue : Math.Abs(server_hash);

            if (db_settings == null) throw new ArgumentNullException("db_settings is null");
        }

        #region "Методы для закрытия логики класса"
        private void ThrowIfServerOrUserDoNotInitialized()
        {
            // A server name whose hash is 0 gives server_id 0, which this check rejects on every
            // call.
            if (!(server_id > 0)) throw new InvalidOperationException("LocalSettingsLogic - server_id don`t initialized.");
            if (!(user_id > 0)) throw new InvalidOperationException("LocalSettingsLogic - user_id don`t initialized.");
        }
        #endregion
        #region "Методы для сохранения информации"
        /// <summary>
        /// The key is type.Name, not the full type name. With no stored entry or an empty array a
        /// fresh T is returned; with several entries only the first is used.
        /// </summary>
        public T GetState<T>(Type type) where T : class, new()
        {
            T[] result = GetForCurrentUser<T>(type.Name);

            if (result == null || result.Length == 0)
            {
                return new T();
            }

            return result.First();
        }

        public T[] GetForCurrentUser<T>(string key)
        {
            ThrowIfServerOrUserDoNotInitialized();

            return db_settings.ReadSetting<T>(server_id, user_id, key);
        }

        public void SaveState<T>(T settings) where T : class
        {
            if (settings == null) throw new ArgumentNullException(nameof(settings));

            // The runtime type's Name is the key. A derived instance is therefore stored under its
            // own name, and GetState must be given that same type to read it back.
            var settings_type = settings.GetType();

            AddOrUpdateForCurrentUser(settings_type.Name, settings);
            // Raised only after WriteSetting returns; an exception from the write skips the event.
            SettingsChanged?.Invoke(this, settings_type);
        }

        public void AddOrUpdateForCurrentUser<T>(string key, T value)
        {
            ThrowIfServerOrUserDoNotInitialized();

            db_settings.WriteSetting(server_id, user_id, key, value);
        }

        public void DeleteForCurrentUser<T>(string key, int db_id)
        {
            ThrowIfServerOrUserDoNotInitialized();

            db_settings.DeleteSetting(server_id, user_id, key, db_id);
        }

        public void SetUserId(int user_id)
        {
            // The first positive id sticks, and later calls return silently even with a different
            // id. A zero or negative id throws only while no id has been set.
            if (this.user_id > 0) return;
            if (!(user_id > 0)) throw new ArgumentOutOfRangeException(nameof(user_id));

            this.user_id = user_id;
        }
        #endregion
    }
}
