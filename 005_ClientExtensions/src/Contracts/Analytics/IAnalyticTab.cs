using ClientExtensions.Types.Analytics;

namespace ClientExtensions.Contracts.Analytics
{
    /// <summary>
    /// Вкладка
    /// </summary>
    public interface IAnalyticTab : Common.IVisible
    {
        /// <summary>
        /// Заголовок вкладки
        /// </summary>
        string Title { get; }
        /// <summary>
        /// Наименование вкладки
        /// </summary>
        AnalyticTabName Name { get; }
        /// <summary>
        /// Иконка вкладки
        /// </summary>
        ClientExtensions.Types.IconType Icon { get; }
        /// <summary>
        /// Текст подсказки
        /// </summary>
        string Tooltip { get; }
        /// <summary>
        /// Необходимо ли отображать анимированный элемент вкладки, который обозначает, что элемент вкладки требует внимания
        /// </summary>
        bool IsWarning { get; set; }
    }
}
