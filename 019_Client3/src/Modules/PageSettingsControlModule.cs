/*
 * Registers the settings page under the name "PageSettings". On initialization it adds three
 * sections (cache, user visibility and project control) to SettingsPanelContentRegion in that
 * order.
 */
using ClientSettings.Views;
using ClientSettings.Views.SectionContent;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

namespace Client3.Modules
{
    public class PageSettingsControlModule : IModule
    {
        public void RegisterTypes(IContainerRegistry container_registry)
        {
            container_registry.RegisterForNavigation<PageSettingsControlView>(Extensions.Enums.FrontEnd.MainPageName.PageSettings.ToString());
        }

        public void OnInitialized(IContainerProvider container_provider)
        {
            var regionManager = container_provider.Resolve<IRegionManager>();
            // This CacheView comes from ClientSettings.Views.SectionContent, not from the control
            // panel's type of the same name.
            regionManager.RegisterViewWithRegion<CacheView>("SettingsPanelContentRegion");
            regionManager.RegisterViewWithRegion<UserVisibilityView>("SettingsPanelContentRegion");
            regionManager.RegisterViewWithRegion<SettingsProjectControlView>("SettingsPanelContentRegion");
        }
    }
}
