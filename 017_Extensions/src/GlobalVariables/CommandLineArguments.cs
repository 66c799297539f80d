namespace Extensions.GlobalVariables
{
    /// <summary>
    /// Доступные аргументы командной строки
    /// </summary>
    public static class CommandLineArguments
    {
        /// <summary>
        /// Адаптированный вход
        /// </summary>
        public const string Adata = "adata";

        /// <summary>
        /// Запрос на подтверждение закрытия
        /// </summary>
        public const string ConfirmWinClose = "confirm_win_close";

        /// <summary>
        /// Закрыть
        /// </summary>
        public const string Close = "close";

        /// <summary>
        /// Разрешить множественный запуск
        /// </summary>
        public const string Nosingle = "nosingle";

        /// <summary>
        /// Переподключиться
        /// </summary>
        public const string Restart = "restart";

        /// <summary>
        /// Выйти из учётной записи
        /// </summary>
        public const string Logoff = "logoff";

        /// <summary>
        /// Запустить Windows службы
        /// </summary>
        public const string StartService = "start_service";

        /// <summary>
        /// Тест серверов
        /// </summary>
        public const string TestServers = "test_servers";

        /// <summary>
        /// Switch text is matched as written, so spelling and case are part of the contract; this
        /// one has no summary.
        /// </summary>
        public const string NoSendBug = "no_send_bug";
    }
}
