/*
 * Kinds of statement with Russian display labels in DescriptionAttribute and explicit numbers 0 to
 * 8; None = 0 is what an unset field holds.
 */
using System;
using System.ComponentModel;

namespace Extensions.Enums.BackEnd
{
    /// <summary>
    /// Типы заявлений
    /// </summary>
    [Serializable]
    public enum StatementType
    {
        [Description("Пусто")]
        None = 0,
        [Description("Отпуск")]
        Vacation = 1,
        [Description("Отгул")]
        DayOff = 2,
        [Description("Больничный")]
        SickLeave = 3,
        [Description("Командировка")]
        BusinessTrip = 4,
        [Description("Переработка")]
        WorkAfterHours = 5,
        [Description("Неучтённая работа")]
        UnrecordedWork = 6,
        [Description("Наставничество")]
        Mentorship = 7,
        /// <summary>
        /// Bill25 is the kind whose reasons control-panel codes 67 to 69 manage.
        /// </summary>
        [Description("Счёт 25")]
        Bill25 = 8
    }
}
