/*
 * View model for the profiles page: it forwards incoming navigation parameters into a nested
 * profiles region and offers a command that opens the profiles help page in an external browser.
 */
using ClientExtensions.AbstractClasses;
using ClientLogic;
using ClientCommand;
using Prism.Regions;
using System;
using ClientUserControls;
using System.Threading;

namespace Client3.ViewModels
{
    /// <summary>
    /// Вью профилей
    /// </summary>
    public sealed class PageProfilesViewModel : DefaultBase
    {
        /// <summary>
        /// Комманда перехода по ссылке
        /// </summary>
        public IAsyncCommand HelpLinkCommand { get; }

        public PageProfilesViewModel()
        {
            // If opening the external link throws, the exception is swallowed and a warning dialog
            // is shown instead, so a failed link never breaks the page.
            HelpLinkCommand = new AsyncCommand(async _ =>
                {
                    try
                    {
                        LANROTONavigation.NavigateExternalUrl("https://docs.example/Documentation/Profiles");
                    }
                    catch (Exception)
                    {
                        await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog("Не удалось осуществить переход по ссылке.", CancellationToken.None, "Предупреждение", "Ок", true);
                    }
                }, null);
        }

        /// <summary>
        /// Passes the parameters received by this page unchanged to the view loaded into the nested
        /// region.
        /// </summary>
        public override void OnNavigatedTo(NavigationContext navigation_context)
        {
            RegionManager.RequestNavigate("ProfilesRegion", "ProfilesView", navigation_context.Parameters);
        }

        /// <summary>
        /// Returning true makes Prism reuse this existing instance for every navigation request to
        /// this page instead of creating a new one.
        /// </summary>
        public override bool IsNavigationTarget(NavigationContext navigation_context)
        {
            return true;
        }
    }
}
