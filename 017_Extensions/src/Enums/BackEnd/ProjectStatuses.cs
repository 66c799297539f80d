namespace Extensions.Enums.BackEnd
{
    /// <summary>
    /// Перечисление статусов проектов
    /// </summary>
    public enum ProjectStatuses
    {
        /// <summary>
        /// Zero is the unset default and not a state a project is in.
        /// </summary>
        None = 0,
        /// <summary>
        /// Проект открытый для проработки
        /// </summary>
        InTheWork = 1,
        /// <summary>
        /// Проект закрыт для проработки
        /// </summary>
        Closed = 2,
        /// <summary>
        /// В согласовании создания
        /// </summary>
        ConfirmCreation = 3,
        /// <summary>
        /// В согласовании открытия
        /// </summary>
        ConfirmOpen = 4,
        /// <summary>
        /// В процессе создания
        /// </summary>
        ProcessOfCreation = 5,

        /// <summary>
        /// В согласовании изменения состава главным архитектором
        /// </summary>
        ConfirmOfChangeStages = 6,

        /// <summary>
        /// В согласовании изменения состава сотрудников ГИПом
        /// </summary>
        ConfirmOfChangeMember = 7,

        /// <summary>
        /// Удален
        /// </summary>
        Deleted = 8,

        /// <summary>
        /// Архивный проект
        /// </summary>
        Archive = 9,

        /// <summary>
        /// Names the projects page and its dialogs use: a project not yet started is one in
        /// creation, one in progress is in work.
        /// </summary>
        NoStarted = ProcessOfCreation,
        InProgrss = InTheWork,

        /// <summary>
        /// Employer-side states the projects list groups and highlights (ClientProjects.ProjectElement);
        /// codes after the server's nine.
        /// </summary>
        Working = 10,
        WorkInAcceptance = 11,
        Revision = 12,
        NotCompleted = 13,
        Debt = 14,
        Completed = 15,
        Suspended = 16,
        CorrectionNotCompleted = 17,
        Corrections = 18,
    }
}
