namespace ClientExtensions.Contracts
{
    /// <summary>
    /// Поисковый запрос
    /// </summary>
    public interface ISearchTerm
    {
        /// <summary>
        /// Поисковый запрос, отдельные поисковые слова
        /// </summary>
        string[] Terms { get; }
    }
}
