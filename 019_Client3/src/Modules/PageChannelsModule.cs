using Prism.Ioc;
using Prism.Modularity;

namespace Client3.Modules
{
    /// <summary>
    /// Модуль окна каналы
    /// </summary>
    public sealed class PageChannelsModule : IModule
    {
        /// <summary>
        /// Запуск метода после создания MainWindow.
        /// </summary>
        /// <param name="container_provider"></param>
        public void OnInitialized(IContainerProvider container_provider)
        {
            // Several modules navigate MainRegion in OnInitialized, so the page shown first
            // depends on the order in which modules are initialized.
            var regionManager = container_provider.Resolve<Prism.Regions.IRegionManager>();
            regionManager.RequestNavigate("MainRegion", Extensions.Enums.FrontEnd.MainPageName.PageChannels.ToString());
        }

        /// <summary>
        /// Регистрация областей навигации
        /// </summary>
        /// <param name="container_registry"></param>
        public void RegisterTypes(IContainerRegistry container_registry)
        {
            //MainPageName.PageChannels XAML
            container_registry.RegisterForNavigation<Views.PageChannelsView>(Extensions.Enums.FrontEnd.MainPageName.PageChannels.ToString());
            // The key differs from the class name.
            container_registry.RegisterForNavigation<ClientUserControls.Views.MessageManager.ChannelMessagesView>("ElementChannelView");
        }
    }
}
