namespace Extensions.Interfaces.Internal
{
    /// <summary>
    /// Интерфейс условий обновления
    /// </summary>
    public interface IConditionUpdate
    {
        /// <summary>
        /// Доступен стабильный релиз
        /// </summary>
        bool CanGetStable { get; }

        /// <summary>
        /// Доступен бета версия
        /// </summary>
        bool CanGetBeta { get; }

        /// <summary>
        /// Доступен релиз
        /// </summary>
        bool CanGetRelease { get; }

        /// <summary>
        /// Требуется рестарт программы для обновления
        /// </summary>
        bool NeedRestart { get; }

        /// <summary>
        /// Условие для обновления
        /// </summary>
        /// <returns>Выполнено: <c>true</c></returns>
        bool ConditionUpdate();

        /// <summary>
        /// Коррекция значение после обновления
        /// </summary>
        void Correction();
    }
}
