using Extensions.Classes;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace Extensions
{
    public static class CryptographicClass
    {
        /// <summary>
        /// Возвращает шестнадцатеричное представление MD5 хеша для введенной строки.
        /// </summary>
        /// <param name="str">Строка для хеширования.</param>
        /// <returns>Шестнадцатеричное представление MD5 хеша.</returns>
        public static string GetMD5Hash(this string str)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] str_bytes = Encoding.UTF8.GetBytes(str);
                byte[] hash_result = md5.ComputeHash(str_bytes);
                string hash_result_string = BitConverter.ToString(hash_result).Replace("-", string.Empty);
                return hash_result_string.ToLower();
            }
        }

        /// <summary>
        /// Возвращает шестнадцатеричное представление MD5 хэша для входного потока.
        /// </summary>
        /// <param name="stream">Поток для вычисления хэша</param>
        /// <returns>Шестнадцатеричное представление MD5 хеша</returns>
        /// <exception cref="InvalidOperationException">Поток не поддерживает перемещение позиции.</exception>
        public static string GetMD5Hash(this Stream stream)
        {
            if (!stream.CanSeek)
            {
                throw new InvalidOperationException("Получение хэша повредит поток");
            }

            using (MD5 md5 = MD5.Create())
            {
                stream.Seek(0, SeekOrigin.Begin);

                byte[] hash_result = md5.ComputeHash(stream);
                string hash_result_string = BitConverter.ToString(hash_result).Replace("-", string.Empty);

                stream.Seek(0, SeekOrigin.Begin);

                return hash_result_string.ToLower();
            }
        }

        /// <summary>
        /// Возвращает шестнадцатеричное представление MD5 хэша для входного массива байт.
        /// </summary>
        /// <param name="array_bytes">Массив байт для вычисления хэша</param>
        /// <returns>Шестнадцатеричное представление MD5 хеша</returns>
        public static string GetMD5Hash(this byte[] array_bytes)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash_result = md5.ComputeHash(array_bytes);
                string hash_result_string = BitConverter.ToString(hash_result).Replace("-", string.Empty);
                return hash_result_string.ToLower();
            }
        }

        /// <summary>
        /// Возвращает шестнадцатеричное представление SHA512 хеша для введенной строки.
        /// </summary>
        /// <param name="str">Строка для хэширования</param>
        /// <returns>Шестнадцатеричное представление SHA512 хеша</returns>
        public static string GetSHA512Hash(this string str)
        {
            using (SHA512 sha512 = SHA512.Create())
            {
                byte[] str_bytes = Encoding.UTF8.GetBytes(str);
                byte[] hash_result = sha512.ComputeHash(str_bytes);
                string hash_result_string = BitConverter.ToString(hash_result).Replace("-", string.Empty);
                return hash_result_string.ToLower();
            }
        }

        /// <summary>
        /// Возвращает шестнадцатеричное представление SHA512 хеша для входного потока
        /// </summary>
        /// <param name="stream">Поток для вычисления хеша</param>
        /// <returns>Шестнадцатеричное представление SHA512 хеша</returns>
        /// <exception cref="InvalidOperationException">Поток не поддерживает перемещение позиции.</exception>
        public static string GetSHA512Hash(this Stream stream)
        {
            if (!stream.CanSeek)
            {
                throw new InvalidOperationException("Получение хэша повредит поток");
            }

            using (SHA512 sha512 = SHA512.Create())
            {
                if (stream.Position != 0) stream.Position = 0;

                byte[] hash_result = sha512.ComputeHash(stream);
                string hash_result_string = BitConverter.ToString(hash_result).Replace("-", string.Empty);
                return hash_result_string.ToLower();
            }
        }

        /// <summary>
        /// Возвращает шестнадцатеричное представление хеша Стрибог 512 бит для введенной строки.
        /// </summary>
        /// <param name="str">Строка для хеширования</param>
        /// <returns>Шестнадцатеричное представление хеша Стрибог 512 бит.</returns>
        public static string GetStribog512Hash(this string str)
        {
            var gost = new Gost34112012(512);
            byte[] str_bytes = Encoding.UTF8.GetBytes(str);
            byte[] hash_result = gost.GetHash(str_bytes);
            string hash_result_string = BitConverter.ToString(hash_result).Replace("-", string.Empty);
            return hash_result_string.ToLower();
        }

        /// <summary>
        /// Возвращает шестнадцатеричное представление хеша Стрибог 512 бит для входного потока.
        /// </summary>
        /// <param name="stream">Поток для вычисления хеша</param>
        /// <returns>Шестнадцатеричное представление хеша Стрибог 512 бит.</returns>
        /// <exception cref="InvalidOperationException">Поток не поддерживает перемещение позиции.</exception>
        public static string GetStribog512Hash(this Stream stream)
        {
            if (!stream.CanSeek)
            {
                throw new InvalidOperationException("Получение хэша повредит поток");
            }

            if (stream.Length > int.MaxValue) throw new ArgumentOutOfRangeException(nameof(stream));

            var gost = new Gost34112012(512);

            if (stream.Position != 0) stream.Position = 0;

            byte[] all_bytes = new byte[stream.Length];
            int readed_bytes = stream.Read(all_bytes, 0, all_bytes.Length);

            byte[] hash_result = gost.GetHash(all_bytes);
            string hash_result_string = BitConverter.ToString(hash_result).Replace("-", string.Empty);
            return hash_result_string.ToLower();
        }

        /// <summary>
        /// Возвращает UTF-8 закодированную строку соли в формате Base64.
        /// </summary>
        /// <param name="max_length">Максимальная длина соли.</param>
        /// <returns>Строка соли в формате Base 64.</returns>
        public static string GetSalt(int max_length = 64)
        {
            using RNGCryptoServiceProvider rnd_crypto_provider = new RNGCryptoServiceProvider();

            var byte_salt = new byte[max_length];
            rnd_crypto_provider.GetNonZeroBytes(byte_salt);
            return Convert.ToBase64String(byte_salt);
        }

        /// <summary>
        /// Шифрует входной массив байт алгоритмом AES, используя переданный ключ.
        /// </summary>
        /// <param name="input_block">Массив байт для шифрования</param>
        /// <param name="key">Ключ в виде UTF8-строки</param>
        /// <returns>Случайный IV (первый блок), за ним зашифрованный с помощью ключа массив байт</returns>
        public static async Task<byte[]> AESEncryptBlockAsync(this byte[] input_block, string key)
        {
            using (AesCryptoServiceProvider aes = new AesCryptoServiceProvider())
            {
                aes.GenerateIV();
                aes.Key = Encoding.UTF8.GetBytes(key);

                ICryptoTransform enc = aes.CreateEncryptor();

                byte[] output_block = null;

                // ReSharper disable once MethodHasAsyncOverload
                await Task.Run(() => output_block = aes.IV.Concat(enc.TransformFinalBlock(input_block, 0, input_block.Length)).ToArray()).ConfigureAwait(false);

                return output_block;
            }
        }

        /// <summary>
        /// Расшифровывает входной массив байт алгоритмом AES, используя переданный ключ.
        /// </summary>
        /// <param name="input_block">Массив байт для расшифровки: IV (первый блок), за ним шифртекст</param>
        /// <param name="key">Ключ в виде UTF8-строки</param>
        /// <returns>Расшифрованный с помощью ключа массив байт</returns>
        public static async Task<byte[]> AESDecryptBlockAsync(this byte[] input_block, string key)
        {
            using (AesCryptoServiceProvider aes = new AesCryptoServiceProvider())
            {
                aes.IV = input_block.Take(aes.BlockSize / 8).ToArray();
                aes.Key = Encoding.UTF8.GetBytes(key);

                ICryptoTransform enc = aes.CreateDecryptor();

                byte[] output_block = null;

                // ReSharper disable once MethodHasAsyncOverload
                await Task.Run(() => output_block = enc.TransformFinalBlock(input_block, aes.IV.Length, input_block.Length - aes.IV.Length)).ConfigureAwait(false);

                return output_block;
            }
        }

        /// <summary>
        /// Encodes plaintext using the Windows Data Protection API (DPAPI).  The protected/encoded data cannot be viewed and manipulated externally.
        /// </summary>
        /// <typeparam name="T">Тип данных</typeparam>
        /// <param name="input_obj">Входной объект который необходимо сериализовать.</param>
        /// <param name="scope">Значение <see cref="ProtectionScope"/>, которые определяют границы защиты данных.</param>
        /// <param name="optional_entropy">Опциональная строка для добавления дополнительной энтропии в процесс кодирования данных.</param>
        /// <returns>Закодированный объект <see cref="T"/> в буфере байт.</returns>
        public static async Task<byte[]> SecureSerializationAsync<T>(this T input_obj, ProtectionScope scope, string optional_entropy = null)
        {
            var unsecured_buf = await input_obj.BinarySerializationAsync().ConfigureAwait(false);

            byte[] secure_buf = null;
            byte[] assembly_name_entropy = Encoding.UTF8.GetBytes(Assembly.GetEntryAssembly()?.FullName ?? string.Empty);

            if (!string.IsNullOrWhiteSpace(optional_entropy))
            {
                assembly_name_entropy = Encoding.UTF8.GetBytes(optional_entropy);
            }

            // ReSharper disable once MethodHasAsyncOverload
            await Task.Run(() => secure_buf = ProtectedData.Protect(unsecured_buf, assembly_name_entropy, (DataProtectionScope) scope))
                            .ConfigureAwait(false);

            return secure_buf;
        }

        /// <summary>
        /// Decodes data encrypted using Windows Data Protection API (DPAPI).
        /// </summary>
        /// <typeparam name="T">Тип данных</typeparam>
        /// <param name="input_buf">Массив байт, содержащий информацию для декодирования.</param>
        /// <param name="scope">Значение <see cref="ProtectionScope"/>, которые определяют границы защиты данных.</param>
        /// <param name="optional_entropy">Опциональная строка для добавления дополнительной энтропии в процесс кодирования данных.</param>
        /// <returns>Раскодированный объект типа <see cref="T"/>.</returns>
        public static async Task<T> SecureDeSerializationAsync<T>(this byte[] input_buf, ProtectionScope scope,
            string optional_entropy = null)
        {
            byte[] unsecured_buf = null;
            byte[] assembly_name_entropy = Encoding.UTF8.GetBytes(Assembly.GetEntryAssembly()?.FullName ?? string.Empty);

            if (!string.IsNullOrWhiteSpace(optional_entropy))
            {
                assembly_name_entropy = Encoding.UTF8.GetBytes(optional_entropy);
            }

            // ReSharper disable once MethodHasAsyncOverload
            await Task.Run(() => unsecured_buf = ProtectedData.Unprotect(input_buf, assembly_name_entropy, (DataProtectionScope) scope))
                            .ConfigureAwait(false);

            return await unsecured_buf.BinaryDeSerializationAsync<T>().ConfigureAwait(false);
        }

        /// <summary>
        /// Описывает границы защиты данных при применении метода <see cref="ProtectedData.Protect(byte[], byte[], DataProtectionScope)"/>.
        /// </summary>
        public enum ProtectionScope
        {
            /// <summary>
            /// Данные защищаются с помощью ключа, который уникален для текущего пользователя.
            /// Только процесс, запущенный с теми же учетными данными, что и процесс, который выполннил защиту данных может их 
            /// раскодировать.
            /// </summary>
            CurrentUser,

            /// <summary>
            /// Данные защищаются с помощью ключа, который уникален для машины.
            /// Любой процесс запущенный на машине может раскодировать данные.
            /// Этот режим снижает надейность защиты данных и должен использоваться только когда требуется защита данных
            /// для мульти-профильных приложений.
            /// </summary>
            LocalMachine
        }
    }
}
