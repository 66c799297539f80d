namespace ClientExtensions.Contracts.Common
{
    /// <summary>
    /// Представляет видимый элемент
    /// </summary>
    public interface IVisible
    {
        /// <summary>
        /// Свойство, указывающее, видим ли элемент
        /// </summary>
        bool Visible { get; }
    }
}
