/*
 * Converts objects to and from byte arrays with BinaryFormatter, so only object graphs the
 * formatter can serialize make the round trip. ObjectToByteArray produces the bytes that either
 * ByteArrayToObject overload turns back into an object graph. The generic overload also casts the
 * result to the expected type. All three methods reject a null argument with
 * ArgumentNullException.
 */
namespace ClientExtensions.Helpers.Objects
{
    using System;
    using System.IO;
    using System.Runtime.Serialization.Formatters.Binary;

    /// <summary>
    /// Хелпер для манипуляции с объектами для тяжелых манипуляций.
    /// </summary>
    public static class ObjectHelper
    {
        /// <inheritdoc cref="ByteArrayToObject{T}(byte[])"/>
        public static byte[] ObjectToByteArray(object obj)
        {
            if (obj == null)
                throw new ArgumentNullException(nameof(obj));

            BinaryFormatter bf = new BinaryFormatter();
            MemoryStream memoryStream = new MemoryStream();
            bf.Serialize(memoryStream, obj);
            // ToArray copies the whole written contents regardless of the stream position, so no
            // rewind is needed here.
            return memoryStream.ToArray();
        }

        /// <summary>
        /// <inheritdoc cref="ObjectToByteArray(object)"/>
        /// <para><paramref name="arr_bytes"><inheritdoc cref="arr_bytes" path="/summary"/></paramref></para>
        /// </summary>
        /// <param name="arr_bytes">Массив байт.</param>
        /// <returns><see cref="Object"/>.</returns>
        /// <exception cref="ArgumentNullException"></exception>
        public static object ByteArrayToObject(byte[] arr_bytes)
        {
            if (arr_bytes == null)
                throw new ArgumentNullException(nameof(arr_bytes));

            MemoryStream memoryStream = new MemoryStream();
            BinaryFormatter binaryFormatter = new BinaryFormatter();

            memoryStream.Write(arr_bytes, 0, arr_bytes.Length);
            // Write leaves the position at the end. Rewinding is required because Deserialize
            // reads from the current position.
            memoryStream.Seek(0, SeekOrigin.Begin);
            return binaryFormatter.Deserialize(memoryStream);
        }

        /// <inheritdoc cref="ByteArrayToObject(byte[])"/>
        public static T ByteArrayToObject<T>(byte[] arr_bytes)
        {
            if (arr_bytes == null)
                throw new ArgumentNullException(nameof(arr_bytes));

            MemoryStream ms = new MemoryStream();
            BinaryFormatter binaryFormatter = new BinaryFormatter();

            ms.Write(arr_bytes, 0, arr_bytes.Length);
            ms.Seek(0, SeekOrigin.Begin);
            // The cast throws InvalidCastException when the stored object is not a T.
            return (T)binaryFormatter.Deserialize(ms);
        }
    }
}
