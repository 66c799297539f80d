// Stands in for Prism (Prism.Core, Prism.Wpf): module catalog and on-demand module loading.
using System;
using System.Collections.Generic;
using System.Linq;
using Prism.Ioc;

namespace Prism.Modularity
{
    public interface IModule
    {
        void RegisterTypes(IContainerRegistry container_registry);

        void OnInitialized(IContainerProvider container_provider);
    }

    public enum InitializationMode
    {
        /// <summary>Loaded when the application starts.</summary>
        WhenAvailable,
        /// <summary>Loaded only when IModuleManager.LoadModule asks for it.</summary>
        OnDemand
    }

    public class ModuleInfo
    {
        public string ModuleName { get; set; }

        /// <summary>Assembly-qualified name of the IModule type.</summary>
        public string ModuleType { get; set; }

        public InitializationMode InitializationMode { get; set; }

        internal bool IsInitialized { get; set; }
    }

    public interface IModuleCatalog
    {
        IModuleCatalog AddModule(ModuleInfo module_info);
    }

    public class ModuleCatalog : IModuleCatalog
    {
        internal List<ModuleInfo> Modules { get; } = new List<ModuleInfo>();

        public IModuleCatalog AddModule(ModuleInfo module_info)
        {
            // This throws at once here; Prism's catalog throws DuplicateModuleException when the
            // catalog is validated.
            if (Modules.Any(m => m.ModuleName == module_info.ModuleName))
                throw new InvalidOperationException($"A module named {module_info.ModuleName} is already in the catalog.");
            Modules.Add(module_info);
            return this;
        }
    }

    public interface IModuleManager
    {
        void LoadModule(string module_name);
    }

    /// <summary>Creates a catalog module through the container, then lets it register its types and initialize, once.</summary>
    public class ModuleManager : IModuleManager
    {
        private readonly ModuleCatalog catalog;
        private readonly IContainerProvider container_provider;
        private readonly IContainerRegistry container_registry;

        public ModuleManager(IModuleCatalog catalog, IContainerProvider container_provider, IContainerRegistry container_registry)
        {
            this.catalog = (ModuleCatalog)catalog;
            this.container_provider = container_provider;
            this.container_registry = container_registry;
        }

        public void LoadModule(string module_name)
        {
            // Prism throws ModuleNotFoundException here, not InvalidOperationException.
            ModuleInfo module_info = catalog.Modules.FirstOrDefault(m => m.ModuleName == module_name)
                ?? throw new InvalidOperationException($"Module {module_name} is not in the catalog.");
            Initialize(module_info);
        }

        /// <summary>Loads the modules marked WhenAvailable.</summary>
        internal void Run()
        {
            foreach (ModuleInfo module_info in catalog.Modules.Where(m => m.InitializationMode == InitializationMode.WhenAvailable).ToList())
                Initialize(module_info);
        }

        private void Initialize(ModuleInfo module_info)
        {
            if (module_info.IsInitialized) return;
            module_info.IsInitialized = true;
            Type module_type = Type.GetType(module_info.ModuleType, true);
            var module = (IModule)container_provider.Resolve(module_type);
            module.RegisterTypes(container_registry);
            module.OnInitialized(container_provider);
        }
    }
}
