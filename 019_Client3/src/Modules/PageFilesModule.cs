using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

namespace Client3.Modules
{
    /// <summary>
    /// Модуль окна Файлы
    /// </summary>
    public sealed class PageFilesModule : IModule
    {
        /// <summary>
        /// Регистрация областей навигации
        /// </summary>
        /// <param name="container_registry"></param>
        public void RegisterTypes(IContainerRegistry container_registry)
        {
            container_registry.RegisterForNavigation<ClientUserControls.Views.FileManager.FileManagerTabView>("FileManagerTabElement");
            container_registry.RegisterForNavigation<Views.PageFilesView>(Extensions.Enums.FrontEnd.MainPageName.PageFiles.ToString());
            Dialog.PrismDialogRegistration.RegisterFileManagerDialogs(container_registry);
        }

        /// <summary>
        /// Инициализация страницы
        /// </summary>
        /// <param name="container_provider"></param>
        public void OnInitialized(IContainerProvider container_provider)
        {
            // добавить панели в RegionManager и запустить как панель по умолчанию
            IRegionManager region_manager = ContainerLocator.Current.Resolve<IRegionManager>();

            // The file manager logic is kept in a closure and used each time a panel view is
            // created.
            var file_manager_client_logic = ClientLogic.LANROTOFileManager.Instace.FileManagerClientLogic;

            // One panel view for each name in FileManagerPanels.
            foreach (var file_manager_panel_region_name in ClientExtensions.RegionName.FileManagerPanels)
            {
                // Add the view for file manager panels here.
                region_manager.RegisterViewWithRegion(file_manager_panel_region_name,
                () => {
                    var view = container_provider.Resolve<ClientUserControls.Views.FileManager.FileManagerPanelView>();
                    // Each panel gets its own scoped region manager, so regions
                    // inside one panel do not clash with the same region names in another.
                    IRegionManager new_region_manager = region_manager.CreateRegionManager();
                    RegionManager.SetRegionManager(view, new_region_manager);

                    file_manager_client_logic.AddPanel(file_manager_panel_region_name, new_region_manager);

                    var context = view.DataContext as ClientUserControls.ViewModels.FileManager.FileManagerPanelViewModel;
                    // The first panel is made active each time any panel is created.
                    file_manager_client_logic.SetActivePanel("FileManagerFirstPanelRegion");
                    // Skipped when the DataContext is not a FileManagerPanelViewModel.
                    context?.Initialize(file_manager_panel_region_name);

                    return view;
                });
            }

            // Navigates MainRegion once the panels are registered.
            region_manager.RequestNavigate("MainRegion", Extensions.Enums.FrontEnd.MainPageName.PageFiles.ToString());
        }
    }
}
