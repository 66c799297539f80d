/*
 * Makes the close-application page navigable under the name "CloseApplication" from
 * ApplicationPageName. Nothing else is registered.
 */
using Prism.Ioc;
using Prism.Modularity;

namespace Client3.Modules
{
    public sealed class PageCloseApplicationModule : IModule
    {
        /// <summary>
        /// Регистрация представлений и служб в контейнере.
        /// </summary>
        /// <param name="container_registry"></param>
        public void RegisterTypes(IContainerRegistry container_registry)
        {
            //ApplicationPageName.CloseApplication XAML
            container_registry.RegisterForNavigation<Views.PageCloseApplicationView>(Extensions.Enums.FrontEnd.ApplicationPageName.CloseApplication.ToString());
        }

        /// <summary>
        /// Left empty; IModule requires the method, but there is nothing to do here.
        /// </summary>
        public void OnInitialized(IContainerProvider container_provider)
        {
        }
    }
}
