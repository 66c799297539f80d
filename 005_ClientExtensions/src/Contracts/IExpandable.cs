namespace ClientExtensions.Contracts
{
    /// <summary>
    /// Элемент представляется в качестве нового раскрывающегося элемента.
    /// </summary>
    public interface IExpandable
    {
        /// <summary>
        /// Гетерогенный идентификатор элемента.
        /// </summary>
        /// <remarks>
        /// Должен быть уникальным для всей коллекции.
        /// Может содержать как идентификатор элемента, так и целочисленный хэнкод.
        /// </remarks>
        int Id { get; }
        /// <summary>
        /// Признак того, что элемент раскрыт.
        /// </summary>
        bool IsExpanded { get; set; }
    }
}
