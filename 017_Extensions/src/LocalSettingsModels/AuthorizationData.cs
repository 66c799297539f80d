/*
 * Holds one saved login: email, server, optional contractor, a default flag, and a password kept
 * only as bytes from CryptographicClass.SecureSerializationAsync with the CurrentUser scope. The
 * constructor and the OpenPassword setter turn plain text into those bytes. The OpenPassword
 * getter turns them back on every read, and CryptPassword exposes the bytes themselves. Each
 * crypto call blocks on its async result.
 */
using Extensions.CommonTypes.LicenseType;
using LiteDB;
using System;

namespace Extensions.LocalSettingsModels
{
    /// <summary>
    /// Данные авторизации пользователя: пароль, емейл, имя сервера и доп информация
    /// </summary>
    public sealed class AuthorizationData
    {
        private int id;
        private byte[] current_password;
        private string current_email;
        private CommonServerInfo current_server;
        private CommonContractor current_contractor;
        private bool is_default;

        public AuthorizationData() { }

        /// <summary>
        /// Инициализирует новый экземпляр <see cref="AuthorizationData"/> класса
        /// </summary>
        public AuthorizationData(string current_password, string current_email, CommonServerInfo current_server, CommonContractor current_contractor, bool is_default)
        {
            if (current_password is null)
                throw new ArgumentNullException(nameof(current_password));
            if (string.IsNullOrWhiteSpace(current_email))
                throw new ArgumentException("Value cannot be null or whitespace.", nameof(current_email));

            // GetAwaiter().GetResult() blocks until the bytes exist. A null result throws
            // InvalidOperationException, so a constructed object never starts with a null
            // password.
            var cryptResult = CryptographicClass.SecureSerializationAsync(current_password, CryptographicClass.ProtectionScope.CurrentUser).GetAwaiter().GetResult();

            // Работает синхронно
            if (cryptResult is not null)
                this.current_password = cryptResult;
            else
                throw new InvalidOperationException();

            this.current_email = current_email;
            // The server is required, but the contractor on the next line may be null. The later
            // setters ignore null for both, so a null contractor can only come from this
            // constructor or the parameterless one.
            this.current_server = current_server ?? throw new ArgumentNullException(nameof(current_server));
            this.current_contractor = current_contractor;
            this.is_default = is_default;
        }

        public int Id 
        { 
            get => id; 
            set => id = value; 
        }


        /// <summary>
        /// BsonIgnore keeps the plain text out of the LiteDB document; only CryptPassword carries
        /// the password there.
        /// </summary>
        [BsonIgnore]
        public string OpenPassword
        {
            get
            {
                var result = 
                    CryptographicClass.SecureDeSerializationAsync<string>(current_password, CryptographicClass.ProtectionScope.CurrentUser).GetAwaiter().GetResult();

                return result;
            }
            set
            {
                // Null, empty or whitespace input is ignored and the old bytes stay, so this
                // setter cannot clear a password.
                if (!string.IsNullOrWhiteSpace(value))
                {
                    var cryptResult = 
                        CryptographicClass.SecureSerializationAsync(value, CryptographicClass.ProtectionScope.CurrentUser).GetAwaiter().GetResult();

                    // Работает синхронно
                    current_password = cryptResult;
                }
            }
        }

        /// <summary>
        /// Последний пароль пользователя
        /// </summary>
        public byte[] CryptPassword 
        { 
            get => current_password;
            set
            {
                // Unlike OpenPassword, this setter throws on null instead of ignoring it.
                current_password = value ?? throw new ArgumentNullException(nameof(value));
            }
        }

        /// <summary>
        /// Последний емейл пользователя
        /// </summary>
        public string CurrentEmail
        {
            get => current_email;
            set
            {
                // Blank values are ignored and the last email is kept, whereas the constructor
                // throws on them.
                if (!string.IsNullOrWhiteSpace(value))
                    current_email = value;
            }
        }

        /// <summary>
        /// Сервер с которым работает пользователь
        /// </summary>
        public CommonServerInfo CurrentServer 
        { 
            get => current_server;
            set
            {
                if(value is not null)
                    current_server = value;
            }
        }

        public CommonContractor CurrentContractor
        {
            get => current_contractor;
            set
            {
                if (value is not null)
                    current_contractor = value;
            }
        }

        public bool IsDefault 
        { 
            get=> is_default; 
            set=> is_default = value; 
        }
    }
}
