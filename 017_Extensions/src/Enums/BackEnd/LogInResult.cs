namespace Extensions.Enums.BackEnd
{
    /// <summary>
    /// Результаты входа
    /// </summary>
    public enum LogInResult
    {
        /// <summary>
        /// Успешно
        /// </summary>
        Successfully = 0,

        /// <summary>
        /// Неверные данные
        /// </summary>
        Unsuccessful = 1,

        /// <summary>
        /// Почта не подтверждена
        /// </summary>
        EmailNotConfirm = 2,

        /// <summary>
        /// Не найден файл с лицензиями
        /// </summary>
        LicenseNotFound = 3,

        /// <summary>
        /// Лицензия не активирована
        /// </summary>
        LicenseNotActivated = 4,

        /// <summary>
        /// Срок действия лицензии истёк
        /// </summary>
        LicenseExpired = 5,

        /// <summary>
        /// Превышен лимит одновременных подключений
        /// </summary>
        LicenseLimitEnded = 6,

        /// <summary>
        /// С вашего IP адреса выполнялось слишком много неудачных попыток подключения, возможно атака на сервер.
        /// </summary>
        NumberOfAttemptsHasExpired = 7,

        /// <summary>
        /// Пользователь заблокирован.
        /// </summary>
        UserIsBlocked = 8,

        /// <summary>
        /// Вы не входите в категорию заказчиков.
        /// </summary>
        UserIsNotCustomer = 9,

        /// <summary>
        /// Невозможно использовать доступ к базе данных в сети из в данный момент.
        /// </summary>
        RemoteWorkNotAllowed = 10,
    }
}
