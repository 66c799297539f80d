/*
 * View model for the analytics page, which runs either as a region page or as a dialog. Both paths
 * navigate AnalyticsRegion to AnalyticsView, and a flag stops that navigation from running twice.
 * Closing the dialog restores the analytics page in the main navigation. A help command opens an
 * external documentation link and shows a warning dialog if that fails.
 */
using System.Diagnostics;
using System.Reflection;
using System.Threading;

using ClientCommand;
using ClientDialogControl.Extentions;
using ClientLogic;

using Extensions.Enums.FrontEnd;
using Extensions.Helpers;
using Extensions.Interfaces.Logic;

using Prism.Commands;
using Prism.Ioc;
using Prism.Regions;

namespace Client3.ViewModels
{
    public sealed class PageAnalyticsViewModel : PrismDialogBase
    {
        /// <summary>
        /// Set on the first OnNavigatedTo or by InitializeContent; this class never resets it, so
        /// later navigations do nothing.
        /// </summary>
        private bool block_double_load;

        public IAsyncCommand HelpLinkCommand { get; }

        public PageAnalyticsViewModel()
        {
            // Any exception thrown while opening the link is caught and shown as a warning dialog
            // instead of propagating.
            HelpLinkCommand = new AsyncCommand(async _ =>
            {
                try
                {
                    LANROTONavigation.NavigateExternalUrl("https://vendor-docs.example/Documentation/Analytics");
                }
                catch (System.Exception)
                {
                    await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog("Не удалось осуществить переход по ссылке.", CancellationToken.None, "Предупреждение");
                }
            });
        }

        public override void OnNavigatedTo(NavigationContext navigation_context)
        {
            if (block_double_load)
                return;

            block_double_load = true;

            // As a page, the region manager comes from the container; as a dialog, the
            // RegionManager already set on the instance is used.
            if (!IsDialog)
                RegionManager = ContainerLocator.Current.Resolve<IRegionManager>();

            RegionManager.RequestNavigate("AnalyticsRegion", "AnalyticsView");
        }

        protected override void InitializeContent()
        {
            // Setting the flag here means a later OnNavigatedTo on this instance does not navigate
            // the region a second time.
            block_double_load = true;

            // The title includes the file version of the entry assembly.
            Title = "СДП - " + FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location).FileVersion + " - Аналитика";

            RegionManager.RequestNavigate("AnalyticsRegion", "AnalyticsView");
        }

        public override void OnDialogClosed()
        {
            base.OnDialogClosed();

            // Runs after the base close handling and puts the analytics page back in the main
            // navigation.
            LANROTONavigation.Instace.NavigationLogic.RestorePage(MainPageName.PageAnalytics);
        }
    }
}
