namespace ClientExtensions.Contracts
{
    /// <summary>
    /// Задает необходимость создавать новый ScopeRegionManager для элемента, в котором находится навигация
    /// </summary>
    public interface ICreateRegionManagerScope
    {
        /// <summary>
        /// Необходимо ли создавать новый ScopeRegionManager для элемента, в котором находится навигация
        /// </summary>
        bool CreateRegionManagerScope { get; }
    }
}
