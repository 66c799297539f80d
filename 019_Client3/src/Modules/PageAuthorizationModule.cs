/*
 * Makes the authorization page navigable under the name of ApplicationPageName.Authorization,
 * which is the string "Authorization", and registers the dialogs this page needs.
 */
using Client3.Dialog;
using Prism.Ioc;
using Prism.Modularity;

namespace Client3.Modules
{
    /// <summary>
    /// Модуль окна авторизации
    /// </summary>
    public sealed class PageAuthorizationModule : IModule
    {
        /// <summary>
        /// Регистрация представлений и служб в контейнере.
        /// </summary>
        /// <param name="container_registry"></param>
        public void RegisterTypes(IContainerRegistry container_registry)
        {
            //ApplicationPageName.Authorization XAML
            container_registry.RegisterForNavigation<Views.PageAuthorizationView>(Extensions.Enums.FrontEnd.ApplicationPageName.Authorization.ToString());

            PrismDialogRegistration.RegisterAuthorizationDialogs(container_registry);
            // Besides the authorization dialogs, this module also registers the info dialogs.
            PrismDialogRegistration.RegisterInfoDialogs(container_registry);
        }

        /// <summary>
        /// Empty: this module adds nothing to regions and starts no navigation once loaded.
        /// </summary>
        public void OnInitialized(IContainerProvider container_provider)
        {
        }
    }
}
