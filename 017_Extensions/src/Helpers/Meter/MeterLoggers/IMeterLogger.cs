namespace Extensions.Helpers.Meter.MeterLoggers
{
    /// <summary>
    /// Представляет логгер для тестирования производительности
    /// </summary>
    public interface IMeterLogger
    {
        /// <summary>
        /// Регистрирует указанное значение
        /// </summary>
        /// <param name="label">
        /// Значение для журнала
        /// </param>
        void Log(string label);
    }
}
