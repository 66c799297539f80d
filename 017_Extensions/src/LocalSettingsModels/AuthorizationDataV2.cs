/*
 * Keeps the same saved-login record as AuthorizationData, plus an IsDomainAuthorization flag.
 * Password bytes are produced and read back through CryptographicClass with the CurrentUser scope,
 * blocking on each async call. The constructor is looser: a null password or email becomes an
 * empty string instead of throwing, so a record can have no email and an empty password. Only the
 * server must be non-null.
 */
using Extensions.CommonTypes.LicenseType;
using LiteDB;
using System;

namespace Extensions.LocalSettingsModels
{
    /// <summary>
    /// Данные авторизации пользователя: пароль, емейл, имя сервера и доп информация
    /// </summary>
    public sealed class AuthorizationDataV2
    {
        private int id;
        private bool is_domain_authorization;
        private byte[] current_password;
        private string current_email;
        private CommonServerInfo current_server;
        private CommonContractor current_contractor;
        private bool is_default;

        public AuthorizationDataV2() { }

        /// <summary>
        /// Инициализирует новый экземпляр <see cref="AuthorizationDataV2"/> класса
        /// </summary>
        public AuthorizationDataV2(string current_password, string current_email, CommonServerInfo current_server,
            CommonContractor current_contractor, bool is_domain_auth, bool is_default)
        {
            // Because of this substitution, an empty password still goes through
            // SecureSerializationAsync and is stored as bytes, while the OpenPassword setter would
            // ignore the same empty value.
            current_password ??= string.Empty;
            // An empty email set here cannot be replaced by another blank one, since CurrentEmail
            // ignores blank input, but any non-blank email replaces it.
            current_email ??= string.Empty;

            // A null result from the blocked async call throws InvalidOperationException, so
            // CryptPassword is non-null after construction.
            var cryptResult = CryptographicClass.SecureSerializationAsync(current_password, CryptographicClass.ProtectionScope.CurrentUser).GetAwaiter().GetResult();

            // Работает синхронно
            if (cryptResult is not null)
                this.current_password = cryptResult;
            else
                throw new InvalidOperationException();

            this.current_email = current_email;
            this.current_server = current_server ?? throw new ArgumentNullException(nameof(current_server));
            this.current_contractor = current_contractor;
            is_domain_authorization = is_domain_auth;
            this.is_default = is_default;
        }

        public int Id 
        { 
            get => id; 
            set => id = value; 
        }

        public bool IsDomainAuthorization
        {
            get => is_domain_authorization;
            set => is_domain_authorization = value;
        }

        /// <summary>
        /// LiteDB does not store this property. The getter deserializes CryptPassword on each read,
        /// and the setter skips null, empty or whitespace text, leaving the old bytes.
        /// </summary>
        [BsonIgnore]
        public string OpenPassword
        {
            get
            {
                var result = CryptographicClass.SecureDeSerializationAsync<string>(current_password, CryptographicClass.ProtectionScope.CurrentUser).GetAwaiter().GetResult();
                return result;
            }
            set
            {
                if (!string.IsNullOrWhiteSpace(value))
                {
                    var cryptResult = CryptographicClass.SecureSerializationAsync(value, CryptographicClass.ProtectionScope.CurrentUser).GetAwaiter().GetResult();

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
                // Throws on null, whereas the other reference setters here ignore null.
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
                // Null is ignored, so once set, the server cannot be cleared through this
                // property.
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
