/*
 * Registers the profiles page, its sub-views (public and private user profiles, and applications)
 * and the profiles dialogs for navigation. Nothing is shown at initialization.
 */
using Prism.Ioc;
using Prism.Modularity;

namespace Client3.Modules
{
    /// <summary>
    /// Модуль окна Профили
    /// </summary>
    public sealed class PageProfilesModule : IModule
    {
        /// <summary>
        /// Регистрация областей навигации
        /// </summary>
        /// <param name="container_registry"></param>
        public void RegisterTypes(IContainerRegistry container_registry)
        {
            // The page name comes from MainPageName.PageProfiles.ToString(), which is
            // "PageProfiles". The sub-views use literal strings that callers must repeat exactly.
            container_registry.RegisterForNavigation<Views.PageProfilesView>(Extensions.Enums.FrontEnd.MainPageName.PageProfiles.ToString());
            container_registry.RegisterForNavigation<ClientUserControls.Views.Profiles.ProfilesView>("ProfilesView");
            container_registry.RegisterForNavigation<ClientUserControls.Views.Profiles.PublicUserProfileView>("PublicUserProfileView");
            container_registry.RegisterForNavigation<ClientUserControls.Views.Profiles.PrivateUserProfileView>("PrivateUserProfileView");
            container_registry.RegisterForNavigation<ClientUserControls.Views.Profiles.Applications.ApplicationsView>("ApplicationsView");
            Dialog.PrismDialogRegistration.RegisterProfilesDialogs(container_registry);
        }

        public void OnInitialized(IContainerProvider container_provider)
        {
        }
    }
}
