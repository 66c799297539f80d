namespace Extensions.Enums.BackEnd
{
    /// <summary>
    /// Коды событий проектов
    /// </summary>
    public enum ProjectEvent
    {
        /// <summary>
        /// Zero means no event; real codes start at 1.
        /// </summary>
        None = 0,
        /// <summary>
        /// Создания проекта
        /// </summary>
        CreatedProject = 1,
        /// <summary>
        /// Редактирование проекта
        /// </summary>
        ProjectEditingStarted = 2,
        /// <summary>
        /// Отправлен на согласование
        /// </summary>
        ProjectWasSentForConfirmCreation = 3,
        /// <summary>
        /// Отказано в создании
        /// </summary>
        RefusedAgreeCreation = 4,
        /// <summary>
        /// Согласована заявка на создание
        /// </summary>
        AgreedToCreateProject = 5,
        /// <summary>
        /// Проект закрыт
        /// </summary>
        ProjectIsClosed = 6,
        /// <summary>
        /// Проект удален
        /// </summary>
        ProjectDeleted = 7,
        /// <summary>
        /// Отправлен на открытие
        /// </summary>
        ProjectWasSentForConfirmReopening = 8,
        /// <summary>
        /// Отказано в открытии
        /// </summary>
        RefusedAgreeReopening = 9,
        /// <summary>
        /// Согласована на открытие
        /// </summary>
        AgreedReopenProject = 10,
        /// <summary>
        /// Начат процесс работ
        /// </summary>
        ProjectStartedWork = 11,
        /// <summary>
        /// Изменены основные данные проекта
        /// </summary>
        ChangedProjectData = 12,
        /// <summary>
        /// Добавление раздела в проект
        /// </summary>
        AddedStageToProject = 13,
        /// <summary>
        /// Удаление раздела из проекта
        /// </summary>
        RemovedStageFromProject = 14,
        /// <summary>
        /// Состав разделов в проекте изменен
        /// </summary>
        StageOfProjectIsChanged = 15,
        /// <summary>
        /// Состав сотрудников в проекте изменен
        /// </summary>
        MemberOfProjectWasChanged = 16,
        /// <summary>
        /// Отправлен запрос на согласование состава сотрудников проекта 
        /// </summary>
        ProjectWasSentForConfirmEditMember = 17,
        /// <summary>
        /// Отправлен запрос на согласование разделов проекта 
        /// </summary>
        ProjectWasSentForConfirmEditStages = 18,
        /// <summary>
        /// Отказ в согласовании состава сотрудников проекта
        /// </summary>
        RefusedAgreeEditMember = 19,
        /// <summary>
        /// Отказ в согласовании состава разделов проекта
        /// </summary>
        RefusedAgreeEditStages = 20,
        /// <summary>
        /// Согласование состава разделов проекта
        /// </summary>
        AgreedEditStages = 21,
        /// <summary>
        /// Проект перемещён в архив
        /// </summary>
        ProjectArchived = 22
    }

    /// <summary>
    /// Поля по которым отслеживаются изменения в проекте
    /// </summary>
    public enum ProjectField
    {
        /// <summary>
        /// Zero is a real field (ShortName), so a default value does not mean no field; keep the
        /// numbers fixed.
        /// </summary>
        ShortName = 0,
        Name = 1,
        Info = 2,
        ChPass = 3,
        ChShowOffline = 4,
        IsDefault = 5,
        GIP = 6,
        Code = 7,
        ManHours = 8,
        Order = 9,
        Suborder = 10,
    }
}
