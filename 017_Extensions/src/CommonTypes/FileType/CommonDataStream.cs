using System;
using System.IO;
using System.ServiceModel;

namespace Extensions.CommonTypes.FileType
{
    /// <summary>
    /// Общий класс потока файлов с заголовками
    /// </summary>
    [MessageContract]
    public sealed class CommonDataStream
    {
        /// <summary>
        /// Идентификатор файла к которому ведёт этот поток
        /// </summary>
        [MessageHeader(MustUnderstand = true)]
        public int IdFile { get; set; }

        /// <summary>
        /// Номер части
        /// </summary>
        [MessageHeader(MustUnderstand = true)]
        public int PartNumber { get; set; }

        /// <summary>
        /// Максимальное кол-во частей
        /// </summary>
        [MessageHeader(MustUnderstand = true)]
        public int MaxPartNumber { get; set; }

        /// <summary>
        /// CRC32 архива
        /// </summary>
        [MessageHeader(MustUnderstand = true)]
        public uint ZipCRC { get; set; }

        /// <summary>
        /// Сессионный ключ от фаервола
        /// </summary>
        [MessageHeader(MustUnderstand = true)]
        public Guid Token { get; set; }

        /// <summary>
        /// Размер файла
        /// </summary>
        [MessageHeader(MustUnderstand = true)]
        public long FileSize { get; set; }

        /// <summary>
        /// CRC32C
        /// </summary>
        [MessageHeader(MustUnderstand = true)]
        public long CRC32C { get; set; }

        /// <summary>
        /// MD5
        /// </summary>
        [MessageHeader(MustUnderstand = true)]
        public string MD5 { get; set; }

        /// <summary>
        /// Стрим для файла
        /// </summary>
        [MessageBodyMember(Order = 1)]
        public Stream NetStream { get; set; }

        public override string ToString()
        {
            return $"{nameof(CommonDataStream)} {nameof(IdFile)}:{IdFile}";
        }
    }
}
