/*
 * Registers the private messages page and its message view for navigation. Once the module loads,
 * it navigates MainRegion to that page.
 */
using Prism.Ioc;
using Prism.Modularity;

namespace Client3.Modules
{
    public sealed class PagePrivatsModule : IModule
    {
        public void RegisterTypes(IContainerRegistry container_registry)
        {
            //MainPageName.PagePrivats XAML
            container_registry.RegisterForNavigation<Views.PagePrivatsView>(Extensions.Enums.FrontEnd.MainPageName.PagePrivats.ToString());
            // "ElementPrivatView" is a literal name, so callers must navigate with exactly this
            // spelling.
            container_registry.RegisterForNavigation<ClientUserControls.Views.MessageManager.PrivateMessagesView>("ElementPrivatView");
        }

        public void OnInitialized(IContainerProvider container_provider)
        {
            Prism.Regions.IRegionManager regionManager = container_provider.Resolve<Prism.Regions.IRegionManager>();
            regionManager.RequestNavigate("MainRegion", Extensions.Enums.FrontEnd.MainPageName.PagePrivats.ToString());
        }
    }
}
