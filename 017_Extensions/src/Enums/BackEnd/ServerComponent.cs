using System.ComponentModel;

namespace Extensions.Enums.BackEnd
{
    /// <summary>
    /// Распределенных сервера
    /// </summary>
    public enum ServerComponent
    {
        /// <summary>
        /// Description holds the assembly file name; None has an empty name.
        /// </summary>
        [Description("")]
        None,

        /// <summary>
        /// Сервер авторизации
        /// </summary>
        [Description("AuthorizationServer.dll")]
        Authorization,

        /// <summary>
        /// Основной сервер
        /// </summary>
        [Description("MainServer.dll")]
        Main,

        /// <summary>
        /// Сервер файлов
        /// </summary>
        [Description("FileServer.dll")]
        File,

        /// <summary>
        /// Сервер потоковых данных
        /// </summary>
        [Description("FileStreamServer.dll")]
        Filestream
    }
}
