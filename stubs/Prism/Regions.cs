// Stands in for Prism (Prism.Wpf): regions, their adapters and behaviors, and navigation between views.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Prism.Common;
using Prism.Ioc;
using Prism.Mvvm;
using Prism.Unity;

namespace Prism.Regions
{
    public interface INavigationAware
    {
        bool IsNavigationTarget(NavigationContext navigationContext);

        void OnNavigatedTo(NavigationContext navigationContext);

        void OnNavigatedFrom(NavigationContext navigationContext);
    }

    public class NavigationParameters : ParametersBase
    {
    }

    public class NavigationContext
    {
        internal NavigationContext(IRegionNavigationService navigation_service, NavigationParameters parameters)
        {
            NavigationService = navigation_service;
            Parameters = parameters;
        }

        public IRegionNavigationService NavigationService { get; }

        public NavigationParameters Parameters { get; }
    }

    /// <summary>With KeepAlive false, a view (or view model) so marked leaves its region once deactivated.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class RegionMemberLifetimeAttribute : Attribute
    {
        public bool KeepAlive { get; set; } = true;
    }

    public interface IViewsCollection : IEnumerable<object>, INotifyCollectionChanged
    {
        bool Contains(object value);
    }

    internal sealed class ViewsCollection : ObservableCollection<object>, IViewsCollection
    {
    }

    public interface IRegion
    {
        string Name { get; set; }

        IViewsCollection Views { get; }

        IViewsCollection ActiveViews { get; }

        /// <summary>The manager the region is registered with.</summary>
        IRegionManager RegionManager { get; set; }

        IRegionNavigationService NavigationService { get; }

        IRegionManager Add(object view);

        /// <summary>With createRegionManagerScope, the view gets a new region manager of its own, which is returned.</summary>
        IRegionManager Add(object view, string viewName, bool createRegionManagerScope);

        void Remove(object view);

        void RemoveAll();

        void Activate(object view);

        void Deactivate(object view);
    }

    /// <summary>A region whose views are activated and deactivated one by one.</summary>
    public class Region : IRegion
    {
        private readonly ViewsCollection views = new ViewsCollection();
        private readonly ViewsCollection active_views = new ViewsCollection();

        public Region()
        {
            NavigationService = new RegionNavigationService(this);
        }

        public string Name { get; set; }

        public IViewsCollection Views => views;

        public IViewsCollection ActiveViews => active_views;

        public IRegionManager RegionManager { get; set; }

        public IRegionNavigationService NavigationService { get; }

        public IRegionManager Add(object view) => Add(view, null, false);

        public virtual IRegionManager Add(object view, string viewName, bool createRegionManagerScope)
        {
            // A view already in the region is added again, and viewName is ignored here; Prism's
            // Region throws InvalidOperationException for a repeated view or name.
            IRegionManager manager = RegionManager;
            if (createRegionManagerScope)
            {
                manager = RegionManager.CreateRegionManager();
                if (view is DependencyObject element) Regions.RegionManager.SetRegionManager(element, manager);
            }
            views.Add(view);
            return manager;
        }

        public void Remove(object view)
        {
            // A view not in the region is ignored here; Prism's Region throws ArgumentException.
            active_views.Remove(view);
            views.Remove(view);
        }

        public void RemoveAll()
        {
            foreach (object view in views.ToList()) Remove(view);
        }

        public virtual void Activate(object view)
        {
            // A view not in Views is still made active here; Prism's Region throws
            // ArgumentException.
            if (!active_views.Contains(view)) active_views.Add(view);
        }

        public virtual void Deactivate(object view)
        {
            if (active_views.Remove(view) && !KeepAlive(view)) views.Remove(view);
        }

        /// <summary>The view's RegionMemberLifetime, else its view model's; true when neither has one.</summary>
        private static bool KeepAlive(object view)
        {
            // Only the attribute counts here; Prism also asks IRegionMemberLifetime of the view or
            // its view model.
            var attribute = view.GetType().GetCustomAttribute<RegionMemberLifetimeAttribute>(true)
                ?? (view as FrameworkElement)?.DataContext?.GetType().GetCustomAttribute<RegionMemberLifetimeAttribute>(true);
            return attribute?.KeepAlive ?? true;
        }
    }

    /// <summary>Activating a view deactivates the one active before it.</summary>
    public class SingleActiveRegion : Region
    {
        public override void Activate(object view)
        {
            object current = ActiveViews.FirstOrDefault();
            if (current != null && current != view) Deactivate(current);
            base.Activate(view);
        }
    }

    /// <summary>Every view added is active.</summary>
    public class AllActiveRegion : Region
    {
        /// <summary>
        /// Deactivate is not overridden here, so a view can be made inactive; Prism's
        /// AllActiveRegion throws InvalidOperationException on Deactivate.
        /// </summary>
        public override IRegionManager Add(object view, string viewName, bool createRegionManagerScope)
        {
            IRegionManager manager = base.Add(view, viewName, createRegionManagerScope);
            Activate(view);
            return manager;
        }
    }

    public interface IRegionNavigationService
    {
        IRegion Region { get; }

        void RequestNavigate(string source, NavigationParameters navigationParameters);
    }

    internal sealed class RegionNavigationService : IRegionNavigationService
    {
        public RegionNavigationService(IRegion region)
        {
            Region = region;
        }

        public IRegion Region { get; }

        /// <summary>
        /// Tells the active views (and their view models) OnNavigatedFrom, finds the target among the
        /// region's views of the name's type that agree in IsNavigationTarget (else creates the view
        /// registered under the name and adds it), activates it and tells it OnNavigatedTo. A failure
        /// ends the navigation and is traced, as Prism reports it only to a callback.
        /// </summary>
        public void RequestNavigate(string source, NavigationParameters navigationParameters)
        {
            try
            {
                var context = new NavigationContext(this, navigationParameters ?? new NavigationParameters());
                foreach (object active_view in Region.ActiveViews.ToArray())
                    ViewAndViewModel(active_view, aware => aware.OnNavigatedFrom(context));

                object view = LoadContent(source, context);
                Region.Activate(view);
                ViewAndViewModel(view, aware => aware.OnNavigatedTo(context));
            }
            catch (Exception exception)
            {
                Trace.TraceError($"Navigation of region {Region.Name} to {source} failed: {exception}");
            }
        }

        private object LoadContent(string source, NavigationContext context)
        {
            Type view_type = ((UnityContainerExtension)ContainerLocator.Current).TypeOf(source);
            var candidates = Region.Views.Where(v => v.GetType().Name == source || v.GetType().FullName == source).ToList();
            if (candidates.Count == 0 && view_type != null)
                candidates = Region.Views.Where(v => v.GetType() == view_type).ToList();

            foreach (object candidate in candidates)
            {
                bool accepted = true;
                ViewAndViewModel(candidate, aware => accepted = accepted && aware.IsNavigationTarget(context));
                if (accepted) return candidate;
            }

            if (view_type == null) throw new InvalidOperationException($"No view is registered for navigation as {source}.");
            object view = ContainerLocator.Current.Resolve(typeof(object), source);
            ViewModelLocator.Autowire(view);
            Region.Add(view);
            return view;
        }

        private static void ViewAndViewModel(object view, Action<INavigationAware> action)
        {
            if (view is INavigationAware view_aware) action(view_aware);
            if (view is FrameworkElement element && element.DataContext is INavigationAware view_model_aware) action(view_model_aware);
        }
    }

    public interface IRegionCollection : IEnumerable<IRegion>
    {
        IRegion this[string regionName] { get; }

        bool ContainsRegionWithName(string regionName);

        void Add(IRegion region);

        bool Remove(string regionName);
    }

    /// <summary>A manager's regions. Lookups first register the regions whose manager can now be found.</summary>
    internal sealed class RegionCollection : IRegionCollection
    {
        private readonly IRegionManager manager;
        private readonly List<IRegion> regions = new List<IRegion>();

        public RegionCollection(IRegionManager manager)
        {
            this.manager = manager;
        }

        public IRegion this[string regionName]
        {
            get
            {
                RegionManager.UpdateRegions();
                return regions.FirstOrDefault(r => r.Name == regionName)
                    ?? throw new KeyNotFoundException($"The region manager does not contain the {regionName} region.");
            }
        }

        public bool ContainsRegionWithName(string regionName)
        {
            RegionManager.UpdateRegions();
            return regions.Any(r => r.Name == regionName);
        }

        public void Add(IRegion region)
        {
            // A region with a null Name is accepted here; Prism throws InvalidOperationException
            // for it.
            if (regions.Any(r => r.Name == region.Name))
                throw new ArgumentException($"Region with the given name is already registered: {region.Name}");
            regions.Add(region);
            region.RegionManager = manager;
        }

        public bool Remove(string regionName)
        {
            IRegion region = regions.FirstOrDefault(r => r.Name == regionName);
            if (region == null) return false;
            regions.Remove(region);
            region.RegionManager = null;
            return true;
        }

        public IEnumerator<IRegion> GetEnumerator()
        {
            RegionManager.UpdateRegions();
            return regions.ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public interface IRegionManager
    {
        IRegionCollection Regions { get; }

        IRegionManager CreateRegionManager();

        void RequestNavigate(string regionName, string source);

        void RequestNavigate(string regionName, string source, NavigationParameters navigationParameters);

        /// <summary>Every region of this name, now or later, gets a view of this type.</summary>
        void RegisterViewWithRegion(string regionName, Type viewType);

        void RegisterViewWithRegion<TView>(string regionName);

        /// <summary>Every region of this name, now or later, gets what the delegate returns.</summary>
        void RegisterViewWithRegion(string regionName, Func<object> getContentDelegate);
    }

    /// <summary>
    /// The region manager, and the attached properties that make regions: an element with a
    /// RegionName gets a region (through the adapter for its type) once it is loaded or regions are
    /// updated, and the region is registered with the RegionManager found on the element or its
    /// nearest ancestor.
    /// </summary>
    public class RegionManager : IRegionManager
    {
        /// <summary>The region of an element with a RegionName; the element holds it, the list below only weakly.</summary>
        private sealed class RegionHost
        {
            public DependencyObject Target;
            public bool Created;
            public IRegion Region;
            public bool Registered;
        }

        private static readonly List<WeakReference<RegionHost>> hosts = new List<WeakReference<RegionHost>>();
        private static readonly Dictionary<string, List<Func<object>>> registered_views = new Dictionary<string, List<Func<object>>>();

        private static readonly DependencyProperty RegionHostProperty =
            DependencyProperty.RegisterAttached("RegionHost", typeof(RegionHost), typeof(RegionManager), new PropertyMetadata(null));

        public static readonly DependencyProperty RegionNameProperty =
            DependencyProperty.RegisterAttached("RegionName", typeof(string), typeof(RegionManager), new PropertyMetadata(null, OnRegionNameChanged));

        public static readonly DependencyProperty RegionManagerProperty =
            DependencyProperty.RegisterAttached("RegionManager", typeof(IRegionManager), typeof(RegionManager), new PropertyMetadata(null));

        public static string GetRegionName(DependencyObject obj) => (string)obj.GetValue(RegionNameProperty);

        public static void SetRegionName(DependencyObject obj, string value) => obj.SetValue(RegionNameProperty, value);

        public static IRegionManager GetRegionManager(DependencyObject obj) => (IRegionManager)obj.GetValue(RegionManagerProperty);

        public static void SetRegionManager(DependencyObject obj, IRegionManager value) => obj.SetValue(RegionManagerProperty, value);

        public RegionManager()
        {
            Regions = new RegionCollection(this);
        }

        public IRegionCollection Regions { get; }

        public IRegionManager CreateRegionManager() => new RegionManager();

        public void RequestNavigate(string regionName, string source) => RequestNavigate(regionName, source, null);

        /// <summary>Does nothing (but trace) when no region of the name is registered, as Prism reports it only to a callback.</summary>
        public void RequestNavigate(string regionName, string source, NavigationParameters navigationParameters)
        {
            if (Regions.ContainsRegionWithName(regionName))
                Regions[regionName].NavigationService.RequestNavigate(source, navigationParameters);
            else
                Trace.TraceWarning($"Navigation to {source} failed: no region {regionName}.");
        }

        public void RegisterViewWithRegion(string regionName, Type viewType) =>
            RegisterViewWithRegion(regionName, () =>
            {
                object view = ContainerLocator.Current.Resolve(viewType);
                ViewModelLocator.Autowire(view);
                return view;
            });

        public void RegisterViewWithRegion<TView>(string regionName) => RegisterViewWithRegion(regionName, typeof(TView));

        public void RegisterViewWithRegion(string regionName, Func<object> getContentDelegate)
        {
            if (!registered_views.TryGetValue(regionName, out List<Func<object>> factories))
                registered_views[regionName] = factories = new List<Func<object>>();
            factories.Add(getContentDelegate);

            foreach (RegionHost host in LiveHosts())
                if (host.Region?.Name == regionName)
                    AddRegisteredView(host.Region, getContentDelegate);
        }

        /// <summary>
        /// Removes each registered region from its manager when its host is no longer under that
        /// manager (as when its view has left the tree), then creates the regions not yet created and
        /// registers those whose manager can now be found.
        /// </summary>
        public static void UpdateRegions()
        {
            if (ContainerLocator.Current == null) return;
            List<RegionHost> live_hosts = LiveHosts();
            foreach (RegionHost host in live_hosts)
                if (host.Registered && FindRegionManager(host.Target) != host.Region.RegionManager)
                {
                    host.Registered = false;
                    host.Region.RegionManager?.Regions.Remove(host.Region.Name);
                }
            foreach (RegionHost host in live_hosts)
                if (!host.Registered) Update(host);
        }

        private static List<RegionHost> LiveHosts()
        {
            hosts.RemoveAll(reference => !reference.TryGetTarget(out _));
            return hosts.Select(reference => reference.TryGetTarget(out RegionHost host) ? host : null).Where(host => host != null).ToList();
        }

        private static void OnRegionNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(d) || e.NewValue == null) return;

            var host = new RegionHost { Target = d };
            d.SetValue(RegionHostProperty, host);
            hosts.Add(new WeakReference<RegionHost>(host));
            if (d is FrameworkElement element)
            {
                RoutedEventHandler loaded = null;
                loaded = (sender, args) =>
                {
                    element.Loaded -= loaded;
                    if (!host.Registered) UpdateRegions();
                };
                element.Loaded += loaded;
            }
        }

        /// <summary>
        /// Creates the region once (a failure is thrown once), registers it when a manager is found,
        /// then fills a new region with the views registered for its name.
        /// </summary>
        private static void Update(RegionHost host)
        {
            bool created = !host.Created;
            if (created)
            {
                host.Created = true;
                var mappings = ContainerLocator.Current.Resolve<RegionAdapterMappings>();
                host.Region = mappings.GetMapping(host.Target.GetType()).Initialize(host.Target, GetRegionName(host.Target));
            }
            if (host.Region == null) return;

            IRegionManager manager = FindRegionManager(host.Target);
            if (manager != null)
            {
                host.Registered = true;
                manager.Regions.Add(host.Region);
            }

            if (created && registered_views.TryGetValue(host.Region.Name, out List<Func<object>> factories))
                foreach (Func<object> factory in factories.ToArray())
                    AddRegisteredView(host.Region, factory);
        }

        private static void AddRegisteredView(IRegion region, Func<object> factory)
        {
            object view = factory();
            if (view != null) region.Add(view);
        }

        private static IRegionManager FindRegionManager(DependencyObject element)
        {
            while (element != null)
            {
                IRegionManager manager = GetRegionManager(element);
                if (manager != null) return manager;
                element = LogicalTreeHelper.GetParent(element)
                    ?? (element is Visual || element is Visual3D ? VisualTreeHelper.GetParent(element) : null);
            }
            return null;
        }
    }

    public interface IRegionBehavior
    {
        IRegion Region { get; set; }

        void Attach();
    }

    /// <summary>Base of a behavior attached to each region when it is created.</summary>
    public abstract class RegionBehavior : IRegionBehavior
    {
        public IRegion Region { get; set; }

        /// <summary>
        /// Attaching with no Region set is not refused here, and Region can be set again
        /// afterwards; Prism's RegionBehavior throws InvalidOperationException for both.
        /// </summary>
        public void Attach() => OnAttach();

        protected abstract void OnAttach();
    }

    public interface IRegionBehaviorFactory : IEnumerable<string>
    {
        /// <summary>Adds the behavior type under the key unless the key is taken.</summary>
        void AddIfMissing(string behaviorKey, Type behaviorType);

        IRegionBehavior CreateFromKey(string key);
    }

    public class RegionBehaviorFactory : IRegionBehaviorFactory
    {
        private readonly IContainerProvider container_provider;
        private readonly List<KeyValuePair<string, Type>> behaviors = new List<KeyValuePair<string, Type>>();

        public RegionBehaviorFactory(IContainerProvider container_provider)
        {
            this.container_provider = container_provider;
        }

        public void AddIfMissing(string behaviorKey, Type behaviorType)
        {
            // A type that is not an IRegionBehavior is accepted here; Prism's factory throws
            // ArgumentException.
            if (behaviors.All(b => b.Key != behaviorKey)) behaviors.Add(new KeyValuePair<string, Type>(behaviorKey, behaviorType));
        }

        /// <summary>
        /// An unknown key throws InvalidOperationException from First here; Prism throws
        /// ArgumentException.
        /// </summary>
        public IRegionBehavior CreateFromKey(string key) =>
            (IRegionBehavior)container_provider.Resolve(behaviors.First(b => b.Key == key).Value);

        public IEnumerator<string> GetEnumerator() => behaviors.Select(b => b.Key).ToList().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public interface IRegionAdapter
    {
        IRegion Initialize(object regionTarget, string regionName);
    }

    public abstract class RegionAdapterBase<T> : IRegionAdapter where T : class
    {
        private readonly IRegionBehaviorFactory region_behavior_factory;

        protected RegionAdapterBase(IRegionBehaviorFactory regionBehaviorFactory)
        {
            region_behavior_factory = regionBehaviorFactory;
        }

        /// <summary>Creates the region, lets it drive the control, then attaches the factory's behaviors.</summary>
        public IRegion Initialize(object regionTarget, string regionName)
        {
            IRegion region = CreateRegion();
            region.Name = regionName;
            // A target of the wrong type fails with InvalidCastException here; Prism throws
            // InvalidOperationException.
            Adapt(region, (T)regionTarget);
            foreach (string key in region_behavior_factory)
            {
                IRegionBehavior behavior = region_behavior_factory.CreateFromKey(key);
                behavior.Region = region;
                behavior.Attach();
            }
            return region;
        }

        protected abstract void Adapt(IRegion region, T regionTarget);

        protected abstract IRegion CreateRegion();
    }

    /// <summary>The control shows the active view; the first view added is activated when none is.</summary>
    public class ContentControlRegionAdapter : RegionAdapterBase<ContentControl>
    {
        public ContentControlRegionAdapter(IRegionBehaviorFactory regionBehaviorFactory) : base(regionBehaviorFactory) { }

        protected override void Adapt(IRegion region, ContentControl regionTarget)
        {
            // Content already set on the control is overwritten here; Prism's adapter throws
            // InvalidOperationException.
            region.ActiveViews.CollectionChanged += (s, e) => regionTarget.Content = region.ActiveViews.FirstOrDefault();
            region.Views.CollectionChanged += (s, e) =>
            {
                if (e.Action == NotifyCollectionChangedAction.Add && !region.ActiveViews.Any()) region.Activate(e.NewItems[0]);
            };
        }

        protected override IRegion CreateRegion() => new SingleActiveRegion();
    }

    /// <summary>The control lists every view.</summary>
    public class ItemsControlRegionAdapter : RegionAdapterBase<ItemsControl>
    {
        public ItemsControlRegionAdapter(IRegionBehaviorFactory regionBehaviorFactory) : base(regionBehaviorFactory) { }

        /// <summary>
        /// Items already in the control make WPF throw on ItemsSource here; Prism's adapter moves
        /// them into the region instead.
        /// </summary>
        protected override void Adapt(IRegion region, ItemsControl regionTarget) => regionTarget.ItemsSource = region.Views;

        protected override IRegion CreateRegion() => new AllActiveRegion();
    }

    /// <summary>The control lists every view; its selection and the active view follow each other.</summary>
    public class SelectorRegionAdapter : RegionAdapterBase<Selector>
    {
        public SelectorRegionAdapter(IRegionBehaviorFactory regionBehaviorFactory) : base(regionBehaviorFactory) { }

        protected override void Adapt(IRegion region, Selector regionTarget)
        {
            regionTarget.ItemsSource = region.Views;
            regionTarget.SelectionChanged += (s, e) =>
            {
                if (e.OriginalSource != regionTarget) return;
                foreach (object item in e.AddedItems)
                    if (region.Views.Contains(item)) region.Activate(item);
            };
            region.ActiveViews.CollectionChanged += (s, e) =>
            {
                object active = region.ActiveViews.FirstOrDefault();
                if (active != null && regionTarget.SelectedItem != active) regionTarget.SelectedItem = active;
            };
        }

        protected override IRegion CreateRegion() => new SingleActiveRegion();
    }

    /// <summary>Which adapter serves a control type: the one mapped to the type or its nearest base.</summary>
    public class RegionAdapterMappings
    {
        private readonly Dictionary<Type, IRegionAdapter> mappings = new Dictionary<Type, IRegionAdapter>();

        /// <summary>
        /// A second mapping for a type throws ArgumentException here; Prism throws
        /// InvalidOperationException.
        /// </summary>
        public void RegisterMapping(Type controlType, IRegionAdapter adapter) => mappings.Add(controlType, adapter);

        public IRegionAdapter GetMapping(Type controlType)
        {
            for (Type type = controlType; type != null; type = type.BaseType)
                if (mappings.TryGetValue(type, out IRegionAdapter adapter)) return adapter;
            throw new KeyNotFoundException($"No region adapter is mapped for {controlType}.");
        }
    }
}
