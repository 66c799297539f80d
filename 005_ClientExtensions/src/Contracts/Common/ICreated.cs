namespace ClientExtensions.Contracts.Common
{
    /// <summary>
    /// Представляет признак того, что элемент был создан.
    /// </summary>
    public interface ICreated
    {
        /// <summary>
        /// Признак того, что элемент был создан.
        /// </summary>
        bool Created { get; set; }
    }
}
