/*
 * Lets an object hold a settable Prism region manager given to it from outside.
 */
using Prism.Regions;

namespace ClientExtensions.Contracts
{
    public interface IRegionManagerAware
    {
        IRegionManager RegionManager { get; set; }
    }
}
