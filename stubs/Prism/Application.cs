// Stands in for Prism (Prism.Wpf, Prism.Unity): the application base that builds the container, regions and modules, then shows the shell.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Prism.Events;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
using Prism.Unity;
using Unity;

namespace Prism
{
    public abstract class PrismApplicationBase : Application
    {
        public IContainerProvider Container => ContainerLocator.Current;

        internal abstract UnityContainerExtension CreateContainerExtension();

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            var extension = CreateContainerExtension();
            ContainerLocator.Current = extension;
            var unity = extension.Instance;
            var catalog = new ModuleCatalog();
            unity.RegisterInstance<IContainerProvider>(extension);
            unity.RegisterInstance<IContainerRegistry>(extension);
            unity.RegisterInstance<IModuleCatalog>(catalog);
            unity.RegisterSingleton<IModuleManager, ModuleManager>();
            unity.RegisterSingleton<IEventAggregator, EventAggregator>();
            unity.RegisterSingleton<IRegionManager, RegionManager>();
            unity.RegisterSingleton<RegionAdapterMappings>();
            unity.RegisterSingleton<IRegionBehaviorFactory, RegionBehaviorFactory>();
            unity.RegisterSingleton<IDialogService, DialogService>();
            RegisterTypes(extension);

            ConfigureModuleCatalog(catalog);
            ConfigureRegionAdapterMappings(unity.Resolve<RegionAdapterMappings>());
            ConfigureDefaultRegionBehaviors(unity.Resolve<IRegionBehaviorFactory>());

            var shell = CreateShell();
            if (shell != null)
            {
                ViewModelLocator.Autowire(shell);
                RegionManager.SetRegionManager(shell, unity.Resolve<IRegionManager>());
                RegionManager.UpdateRegions();
                MainWindow = shell;
            }

            ((ModuleManager)unity.Resolve<IModuleManager>()).Run();
            MainWindow?.Show();
        }

        protected abstract Window CreateShell();

        protected virtual void RegisterTypes(IContainerRegistry container_registry) { }

        protected virtual void ConfigureModuleCatalog(IModuleCatalog module_catalog) { }

        /// <summary>The built-in adapters: ContentControl, Selector and ItemsControl.</summary>
        protected virtual void ConfigureRegionAdapterMappings(RegionAdapterMappings region_adapter_mappings)
        {
            region_adapter_mappings.RegisterMapping(typeof(ContentControl), Container.Resolve<ContentControlRegionAdapter>());
            region_adapter_mappings.RegisterMapping(typeof(Selector), Container.Resolve<SelectorRegionAdapter>());
            region_adapter_mappings.RegisterMapping(typeof(ItemsControl), Container.Resolve<ItemsControlRegionAdapter>());
        }

        /// <summary>
        /// Empty here; Prism's default registers its built-in region behaviors, such as
        /// AutoPopulateRegionBehavior.
        /// </summary>
        protected virtual void ConfigureDefaultRegionBehaviors(IRegionBehaviorFactory region_behaviors) { }
    }
}

namespace Prism.Unity
{
    /// <summary>The Prism application over a Unity container.</summary>
    public abstract class PrismApplication : PrismApplicationBase
    {
        internal override UnityContainerExtension CreateContainerExtension() => new UnityContainerExtension();
    }
}
