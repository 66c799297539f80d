namespace ClientExtensions.Contracts
{
    /// <summary>
    /// Implemented by objects that track unsaved changes. Whatever clears the flag is up to the
    /// implementer, since the property is read-only here.
    /// </summary>
    public interface IDirty
    {
        /// <summary>
        /// Свойство, указывающее на то, что в объекте содержаться изменения
        /// </summary>
        bool IsDirty { get; }
    }
}
