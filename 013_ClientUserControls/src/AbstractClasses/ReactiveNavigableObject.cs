using Prism.Regions;
using ReactiveUI;

namespace ClientUserControls.AbstractClasses
{
    /// <summary>
    /// Reactive view model of a page shown in a region: it takes its data when navigated to, and the
    /// region keeps reusing the same instance.
    /// </summary>
    public abstract class ReactiveNavigableObject : ReactiveObject, INavigationAware
    {
        public abstract void OnNavigatedTo(NavigationContext navigation_context);

        public virtual bool IsNavigationTarget(NavigationContext navigation_context) => true;

        /// <summary>
        /// Leaving the page keeps its data for the next visit; a derived page may release it here.
        /// </summary>
        public virtual void OnNavigatedFrom(NavigationContext navigation_context)
        {
        }
    }
}
