namespace ClientExtensions.Contracts.Common
{
    /// <summary>
    /// Представляет признак прошедшей навигации.
    /// </summary>
    public interface INavigated
    {
        /// <summary>
        /// Признак, что навигация произведена.
        /// </summary>
        bool IsNavigated { get; set; }
    }
}
