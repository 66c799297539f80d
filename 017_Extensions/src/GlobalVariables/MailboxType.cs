namespace Extensions.GlobalVariables
{
    /// <summary>
    /// Типы ящиков
    /// </summary>
    public static class MailboxType
    {
        /// <summary>
        /// Активный ящик пользователя
        /// </summary>
        public const string User = "User";

        /// <summary>
        /// Ящик проекта
        /// </summary>
        public const string Project = "Project";
    }
}
