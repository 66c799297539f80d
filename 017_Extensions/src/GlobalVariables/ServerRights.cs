namespace Extensions.GlobalVariables
{
    /// <summary>
    /// Наименование прав пользователей
    /// </summary>
    /// <remarks>
    /// При внесении изменений с названиями прав пользователей, поменять это вместе с сервером.
    /// </remarks>
    public static class ServerRights
    {
        /// Суперадминистраторы
        public const string SuperAdministrators = "SuperAdministrators";

        /// Обычные администраторы
        public const string Administrators = "Administrators";

        ///  Зарегистрированные пользователи
        public const string RegisteredUsers = "RegisteredUsers";

        ///  Группа Инженеров
        public const string Engineers = "Engineers";

        /// <summary>
        ///  Группа Подрядчики
        /// </summary>
        public const string Contractors = "Contractors";

        ///  Группа Работодатели
        public const string Employers = "Employers";

        /// Создатели проектов
        public const string ProjectCreator = "ProjectCreator";

        /// Сотрудники на проекте
        public const string ProjectParticipants = "ProjectParticipants";

        ///  Менеджер писем
        public const string LetterManagers = "LetterManagers";

        /// Отмена сортировки
        public const string CancelSorter = "CancelSorter";

        /// Кадровик
        public const string PersonnelOfficer = "PersonnelOfficer";

        /// Начальник отдела
        public const string DepartmentHead = "DepartmentHead";

        /// Просмотр сводной таблицы
        public const string ProfilePivotTableUser = "ProfilePivotTableUser";

        /// Модератор
        public const string Moderator = "Moderator";

        /// Архивариус
        public const string Archivist = "Archivist";

        /// <summary>
        /// Запрет пользователя
        /// </summary>
        public const string UserBlock = "UserBlock";
    }
}
