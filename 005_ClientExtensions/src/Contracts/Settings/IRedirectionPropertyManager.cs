namespace ClientExtensions.Contracts.Settings
{
    /// <summary>
    /// Hands out the one RedirectionProperty kept for each name.
    /// </summary>
    public interface IRedirectionPropertyManager<T>
    {
        RedirectionProperty<T> GetProperty(string name);
    }
}
