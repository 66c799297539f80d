/*
 * Prism region adapter that lets a StackPanel host a region: each view added to the region is
 * appended to the panel's Children. Only Add notifications are handled, so views removed from the
 * region stay in the panel, and each added view must be a FrameworkElement or the loop's cast
 * throws.
 */
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using Prism.Regions;

namespace ClientExtensions.Helpers
{
  public sealed class StackPanelRegionAdapter : RegionAdapterBase<StackPanel>
  {
    public StackPanelRegionAdapter(IRegionBehaviorFactory factory) : base(factory) { }

    protected override void Adapt(IRegion region, StackPanel region_target)
    {

      region.Views.CollectionChanged += (s, e) =>
      {

        if (e.Action == NotifyCollectionChangedAction.Add)
        {
          foreach (FrameworkElement element in e.NewItems) region_target.Children.Add(element);
        }

      };

    }

    /// <summary>
    /// AllActiveRegion keeps every view active at once, matching a panel that shows all its
    /// children together.
    /// </summary>
    protected override IRegion CreateRegion()
    {
      return new AllActiveRegion();
    }
  }
}
