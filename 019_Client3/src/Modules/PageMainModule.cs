/*
 * Sets up the main application page. It registers PageMainView under the name "Main", registers
 * the notification center under its element name, and registers the main dialogs. On
 * initialization it fills TopRightPanelRegion with the status and user widgets.
 */
using Client3.Views;
using ClientUserControls.Views.TopRightPanel;
using ClientUserControls.Views.FileManager;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

namespace Client3.Modules
{
    /// <summary>
    /// Модуль основного окна
    /// </summary>
    public sealed class PageMainModule : IModule
    {
        /// <summary>
        /// Регистрация окна и вьюшек информации и пользователя
        /// </summary>
        /// <param name="container_registry"></param>
        public void RegisterTypes(IContainerRegistry container_registry)
        {
            container_registry.RegisterForNavigation<PageMainView>(Extensions.Enums.FrontEnd.ApplicationPageName.Main.ToString());
            // NotificationCenterViewModel opens the notification center by this name.
            container_registry.RegisterForNavigation<NotificationCenterView>(ClientUserControls.ViewModels.TopRightPanel.TopRightPanelElementName.NotificationCenter.ToString());

            Client3.Dialog.PrismDialogRegistration.RegisterMainDialogs(container_registry);
        }

        public void OnInitialized(IContainerProvider container_provider)
        {
            IRegionManager regionManager = container_provider.Resolve<IRegionManager>();
            // All nine widgets share TopRightPanelRegion and are added in the order listed here.
            // Moving a line changes where that widget is added in the panel.
            regionManager.RegisterViewWithRegion<UpdateInfoView>("TopRightPanelRegion");
            regionManager.RegisterViewWithRegion<NetworkQualityView>("TopRightPanelRegion");
            regionManager.RegisterViewWithRegion<WorkBonusView>("TopRightPanelRegion");
            regionManager.RegisterViewWithRegion<RatingControlView>("TopRightPanelRegion");
            // NotificationCenterView appears twice in this module. Here it is placed in the panel
            // by view discovery, while the registration above lets navigation reach it by the
            // NotificationCenter name.
            regionManager.RegisterViewWithRegion<NotificationCenterView>("TopRightPanelRegion"); // Notification
            regionManager.RegisterViewWithRegion<FileManagerTasksView>("TopRightPanelRegion");
            regionManager.RegisterViewWithRegion<UsersOnlineView>("TopRightPanelRegion");
            regionManager.RegisterViewWithRegion<UserMenuView>("TopRightPanelRegion");
            regionManager.RegisterViewWithRegion<LeagueView>("TopRightPanelRegion");
        }
    }
}
