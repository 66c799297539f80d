using System;
using System.Collections.Specialized;
using System.Windows;
using ClientExtensions.Contracts;
using Prism.Regions;

namespace ClientExtensions.Behaviors
{
    /// <summary>
    /// Region behavior (registered by the application as "RegionManagerAwareBehavior") that hands
    /// each view added to a region, and the view's DataContext, the region manager they live in
    /// through IRegionManagerAware. A view or view model that asks for it through
    /// ICreateRegionManagerScope gets a new scoped region manager, attached to the view, so its
    /// inner regions do not clash with those of other views; removed views are given null.
    /// </summary>
    public class RegionManagerAwareBehavior : RegionBehavior
    {
        protected override void OnAttach()
        {
            Region.Views.CollectionChanged += ViewsCollectionChanged;
        }

        private void ViewsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (var item in e.NewItems)
                {
                    IRegionManager region_manager = Region.RegionManager;
                    if (item is FrameworkElement element && NeedsScope(element))
                    {
                        region_manager = Prism.Regions.RegionManager.GetRegionManager(element) is IRegionManager attached && attached != Region.RegionManager
                            ? attached
                            : Region.RegionManager.CreateRegionManager();
                        Prism.Regions.RegionManager.SetRegionManager(element, region_manager);
                    }
                    ForRegionManagerAware(item, aware => aware.RegionManager = region_manager);
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (var item in e.OldItems)
                    ForRegionManagerAware(item, aware => aware.RegionManager = null);
            }
        }

        private static bool NeedsScope(FrameworkElement element)
            => (element as ICreateRegionManagerScope)?.CreateRegionManagerScope == true
               || (element.DataContext as ICreateRegionManagerScope)?.CreateRegionManagerScope == true;

        private static void ForRegionManagerAware(object item, Action<IRegionManagerAware> action)
        {
            if (item is IRegionManagerAware view_aware)
                action(view_aware);
            if (item is FrameworkElement element && element.DataContext is IRegionManagerAware data_context_aware && !ReferenceEquals(data_context_aware, item))
                action(data_context_aware);
        }
    }
}
