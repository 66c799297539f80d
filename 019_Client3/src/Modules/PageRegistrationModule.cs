/*
 * Registers two pages for navigation, registration and e-mail confirmation, under the names
 * "Registration" and "ConfirmationEmail" from ApplicationPageName. No regions are filled and
 * nothing is navigated on load.
 */
using Prism.Ioc;
using Prism.Modularity;

namespace Client3.Modules
{
    public sealed class PageRegistrationModule : IModule
    {
        /// <summary>
        /// Регистрация представлений и служб в контейнере.
        /// </summary>
        /// <param name="container_registry"></param>
        public void RegisterTypes(IContainerRegistry container_registry)
        {
            //ApplicationPageName.Registration XAML
            container_registry.RegisterForNavigation<Views.PageRegistrationView>(Extensions.Enums.FrontEnd.ApplicationPageName.Registration.ToString());

            //ApplicationPageName.ConfirmationEmail XAML
            container_registry.RegisterForNavigation<Views.PageConfirmationEmailView>(Extensions.Enums.FrontEnd.ApplicationPageName.ConfirmationEmail.ToString());
        }

        /// <summary>
        /// Empty, since this module has nothing to do after its types are registered.
        /// </summary>
        public void OnInitialized(IContainerProvider container_provider)
        {
        }
    }
}
