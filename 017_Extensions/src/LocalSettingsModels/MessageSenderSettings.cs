namespace Extensions.LocalSettingsModels;

/// <summary>
/// Локальные настройки отправщика сообщений
/// </summary>
public class MessageSenderSettings
{
    /// <summary>
    /// Идентификатор настроек
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Является ли текущий текстовый редактор редактором кода
    /// </summary>
    public bool IsCodeMessageEditor { get; set; }

    /// <summary>
    /// Как необходимо отобразить файл при переходе по ссылке
    /// </summary>
    public int NavigateType { get; set; } = (int)NavigateTypes.FileManager;

    /// <summary>
    /// Массив заготовок сообщений
    /// </summary>
    public string[] QuickAnswers { get; set; } =
    [
        "Здравствуйте @name @patronymic",
        "@name привет",
        "Добрый день",
        "",
        "Готово",
        "В процессе",
        "Завтра",
        "Загружено в ПСД",
        "Коллеги, ",
        "Внимание, ",
        "",
        ""
    ];

    /// <summary>
    /// Как открывать скачанный файл при переходе по ссылке
    /// </summary>
    public enum NavigateTypes
    {
        /// <summary>
        /// Открыть в программе для просмотра файлов
        /// </summary>
        FileManager,

        /// <summary>
        /// Открыть в программе по умолчанию
        /// </summary>
        DefaultProgram
    }
}
