namespace Extensions.Enums.BackEnd
{
    /// <summary>
    /// Причины завершения сеанса
    /// </summary>
    public enum LogOffReason
    {
        /// <summary>
        /// Вход с другого клиента
        /// </summary>
        LoginFromAnotherClient,

        /// <summary>
        /// Перезапуск сервера
        /// </summary>
        ServerRestart,

        /// <summary>
        /// Выключение сервера
        /// </summary>
        ServerShutdown,
    }
}
