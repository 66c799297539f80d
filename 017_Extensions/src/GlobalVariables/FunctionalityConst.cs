namespace Extensions.GlobalVariables
{
    /// <summary>
    /// Функционал версии
    /// </summary>
    /// <remarks>
    /// 1-front; 2-back; 3-12-front; 13...-back;
    /// </remarks>
    public static class FunctionalityConst
    {
        /// <summary>
        /// Базовый функционал
        /// </summary>
        public const int Base = 1;

        /// <summary>
        /// Функционал таблицы ГИП
        /// </summary>
        public const int GipTable = 2;

        /// <summary>
        /// Доп функции
        /// </summary>
        public const int Experimental = 3;

        /// <summary>
        /// Переработка
        /// </summary>
        public const int OverWorkStatement = 4;

        /// <summary>
        /// Счёт 25
        /// </summary>
        public const int Bill25Statement = 5;

        /// <summary>
        /// Новый процесс работ по проектам/разделам
        /// </summary>
        public const int NewWorkflowForProjectSections = 6;

        /// <summary>
        /// Обоснование трудозатрат
        /// </summary>
        public const int JustificationLaborCosts = 7;

        /// <summary>
        /// Фактическая обработка без СДП
        /// </summary>
        public const int ActualProcessingWithoutTALDANEX = 8;

        /// <summary>
        /// Отключить кадровиков
        /// </summary>
        public const int DisabledPersonnelOfficers = 9;

        /// <summary>
        /// Коэффициент использования рабочего времени
        /// </summary>
        public const int WorkingTimeUtilizationRate = 10;

        /// <summary>
        /// Подсчитывать баллы за сегодня
        /// </summary>
        public const int CurrentDayPoints = 11;

        /// <summary>
        /// Редактирование трудозатрат в окне заявки
        /// </summary>
        public const int EditingLaborCostsInRequestWindow = 12;

        /// <summary>
        /// ГИП может выводить проекты из архива
        /// </summary>
        public const int GIPCanUnArchiveProjects = 13;

        /// <summary>
        /// Авторасширение filestream
        /// </summary>
        public const int AutoIncreaseFilestream = 14;

        /// <summary>
        /// График по табличной форме
        /// </summary>
        public const int LineGraphTabularForm = 15;

        /// <summary>
        /// Закрытие рейтинга из главного меню
        /// </summary>
        public const int CloseRatingFromMainWindow = 16;

        /// <summary>
        /// Лиги в рейтинге
        /// </summary>
        public const int LeaguesInRanking = 17;

        /// <summary>
        /// Отключить прежнее управление проблемными проектами
        /// </summary>
        public const int DisableControlInvalidProjects = 18;

        /// <summary>
        /// Возможность сделать альтернативные имена отделов и подразделений в рейтинге
        /// </summary>
        public const int AlternativeNamesRating = 19;
    }
}
