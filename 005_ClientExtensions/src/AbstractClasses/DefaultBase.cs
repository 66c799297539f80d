using ClientExtensions.Contracts;
using Prism.Mvvm;
using Prism.Regions;

namespace ClientExtensions.AbstractClasses
{
	/// <summary>
	/// Base of the page and element view models: property change notification, region
	/// navigation callbacks that do nothing unless overridden (an instance is reused for every
	/// navigation to its view), and the region manager its view lives in, handed over by
	/// RegionManagerAwareBehavior or set by the view model itself.
	/// </summary>
	public abstract class DefaultBase : BindableBase, INavigationAware, IRegionManagerAware
	{
		public IRegionManager RegionManager { get; set; }

		public virtual void OnNavigatedTo(NavigationContext navigation_context)
		{
		}

		public virtual bool IsNavigationTarget(NavigationContext navigation_context) => true;

		public virtual void OnNavigatedFrom(NavigationContext navigation_context)
		{
		}
	}
}
