/*
 * Registers the letters page, its list view and the letters dialogs for navigation. On
 * initialization it attaches the mailbox and letter views to their regions and navigates
 * MainRegion to the letters page.
 */
using Prism.Ioc;
using Prism.Modularity;

namespace Client3.Modules
{
    /// <summary>
    /// Модуль окна личной переписки
    /// </summary>
    public sealed class PageLettersModule : IModule
    {
        /// <summary>
        /// Регистрация областей навигации
        /// </summary>
        /// <param name="container_registry"></param>
        public void RegisterTypes(IContainerRegistry container_registry)
        {
            //MainPageName.PageLetters XAML
            container_registry.RegisterForNavigation<ClientUserControls.Views.Letters.PageLettersView>(Extensions.Enums.FrontEnd.MainPageName.PageLetters.ToString());
            container_registry.RegisterForNavigation<ClientUserControls.Views.Letters.LettersListView>("LettersListView");

            Dialog.PrismDialogRegistration.RegisterLettersDialogs(container_registry);
        }

        public void OnInitialized(IContainerProvider container_provider)
        {
            Prism.Regions.IRegionManager regionManager = container_provider.Resolve<Prism.Regions.IRegionManager>();
            // These views are attached by region name, not navigated to. They are created when
            // regions named MailboxesRegion and LetterRegion come into being.
            regionManager.RegisterViewWithRegion<ClientUserControls.Views.Letters.MailBoxesView>("MailboxesRegion");
            regionManager.RegisterViewWithRegion<ClientUserControls.Views.Letters.LetterView>("LetterRegion");
            regionManager.RequestNavigate("MainRegion", Extensions.Enums.FrontEnd.MainPageName.PageLetters.ToString());
        }
    }
}
