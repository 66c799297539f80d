namespace ClientUserControls.ViewModels.SettingsManager
{
    /// <summary>
    /// Значение, которое можно выбрать в настройке: хранимые данные и их представление.
    /// </summary>
    public interface ISettingValue
    {
        /// <summary>
        /// Данные, которые сохраняются в настройке.
        /// </summary>
        object SettingValueData { get; }

        /// <summary>
        /// Текст, который видит пользователь.
        /// </summary>
        string SettingValuePresentation { get; }
    }
}
