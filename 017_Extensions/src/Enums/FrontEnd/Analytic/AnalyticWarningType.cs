namespace Extensions.Enums.FrontEnd.Analytic
{
    /// <summary>
    /// Тип значения для предупреждения аналитических справок
    /// </summary>
    public enum AnalyticWarningType
    {
        /// <summary>
        /// Пусто
        /// </summary>
        None = 0,

        /// <summary>
        /// Имеются "Проблемные проекты"
        /// </summary>
        InvalidProjects = 1,

        /// <summary>
        /// Снижение производительности отдела
        /// </summary>
        DecreaseProductivity = 2,

        /// <summary>
        /// Превышение значений медиан
        /// </summary>
        ExceedMedian = 3
    }
}
