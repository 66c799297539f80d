using System.Collections.Generic;

namespace Extensions.LocalSettingsModels
{
    /// <summary>
    /// Настройки страницы анталитики плановых заявлений
    /// </summary>
    public class AnallyticsByGipSettings
    {
        /// <summary>
        /// Идентификатор настроек
        /// </summary>
        public int Id { get; set; }
        
        /// <summary>
        /// Настройки фильтров
        /// </summary>
        public List<object> Filters { get; set; }
        
        /// <summary>
        /// Настройки сортировок
        /// </summary>
        public List<object> Sorting { get; set; }

        /// <summary>
        /// Объект для хранения фильтра GIP
        /// </summary>
        public object GipFilter { get; set; }
    }
}
