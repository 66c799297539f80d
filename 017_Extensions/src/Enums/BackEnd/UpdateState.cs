namespace Extensions.Enums.BackEnd
{
    /// <summary>
    /// Состояние обновления
    /// . - отсутствие состояния
    /// Test - Тестовая версия(Только разработчиков)
    /// Beta - Бета версия (Возможны мелкие ошибки)
    /// ReleaseCandidat - Релизная версия-кандидат на релиз(выпуск релиза) 
    /// Release - Форсированный релиз
    /// </summary>
    public enum UpdateState
    {
        /// <summary>
        /// Members are implicitly numbered from 0 in the order listed, from None to Release.
        /// </summary>
        None,
        Test,
        Beta,
        ReleaseCandidat,
        Release
    }
}
