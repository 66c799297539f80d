using System.Collections.Generic;

namespace Extensions.LocalSettingsModels
{
    /// <summary>
    /// Настройки страницы аналитики проставленных часов
    /// </summary>
    public class AnalitycsWorkingHoursSettings
    {
        /// <summary>
        /// Идентификатор настроек
        /// </summary>
        public int Id { get; set; }
        
        /// <summary>
        /// Отображать ли заявки с нулевым проставленным часом
        /// </summary>
        public bool ShowStatements { get; set; }

        /// <summary>
        /// Выбранные пользователи для фильтрации
        /// </summary>
        public Dictionary<int, bool>SelectedUserFilters { get; set; }
        
        /// <summary>
        /// Выбранные отделы для фильтрации
        /// </summary>
        public Dictionary<string, bool> SelectedDepartmentsFilters { get; set; }
        
        /// <summary>
        /// Выбранные заказы для фильтрации
        /// </summary>
        public Dictionary<string, bool> SelectedOrdersFilters { get; set; }
        
        /// <summary>
        /// Выбранные субзаказы для фильтрации
        /// </summary>
        public Dictionary<string, bool> SelectedSubOrdersFilters { get; set; }
        
        /// <summary>
        /// Выбранные ответвления для фильтрации
        /// </summary>
        public Dictionary<string, bool> SelectedReasonNameFilters { get; set; }
        
        /// <summary>
        /// Начало рабочих часов для фильтра
        /// </summary>
        public int? WorkingHoursStart { get; set; }
        
        /// <summary>
        /// Конец рабочих часов для фильтра
        /// </summary>
        public int? WorkingHoursEnd { get; set; }
    }
}
