using System;
using System.IO;

namespace Extensions.GlobalVariables
{
    /// <summary>
    /// Общие значения для клиента и службы.
    /// </summary>
    public static class General
    {
        /// <summary>
        /// Имя файла открытого сертификата серверов, который лежит рядом с программой.
        /// </summary>
        private const string CertFileName = "server.cer";

        /// <summary>
        /// Открытый сертификат серверов (identity конечных точек net.tcp), читается из <see cref="CertFileName"/>.
        /// </summary>
        public static byte[] CertBytes => File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, CertFileName));

        /// <summary>
        /// Расширения файлов-архивов, в нижнем регистре и с точкой.
        /// </summary>
        public static readonly string[] ArchiveExtentions = { ".zip", ".rar", ".7z" };

        /// <summary>
        /// Включает проверку <see cref="GeneralClass.ForServerExecute"/> (только в Debug).
        /// </summary>
        public static readonly bool ServerCheck = true;
    }
}
