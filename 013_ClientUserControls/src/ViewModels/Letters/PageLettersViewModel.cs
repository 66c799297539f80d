/*
 * Backs the Mail dialog page. It tracks the mailbox most recently chosen through
 * SelectedMailboxEvent and opens compose dialogs for it. At construction it checks whether the
 * user may manage letters, and it also opens the help page. Both compose commands pass the mailbox
 * id under the "Int1" key and differ only in the dialog view they show. Region manager setup runs
 * once, in whichever of InitializeContent or OnNavigatedTo comes first, guarded by
 * block_double_load. Closing the dialog asks the navigation logic to restore the letters page.
 */
using ClientCommand;
using ClientDialogControl;
using ClientDialogControl.Extentions;
using ClientLogic;
using CoreLogicC;
using ClientUserControls.Events.Letters;
using Extensions;
using Extensions.Interfaces.Logic.MainServer;
using Prism.Events;
using Prism.Ioc;
using Prism.Regions;
using Prism.Services.Dialogs;
using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading.Tasks;

namespace ClientUserControls.ViewModels.Letters
{
    /// <summary>
    /// ViewModel диалога Почта
    /// </summary>
    public class PageLettersViewModel : PrismDialogBase
    {
        #region Поля

        private readonly ILettersLogic letters_logic;

        /// <summary>
        /// Zero until the first SelectedMailboxEvent with a non-null mailbox arrives. The compose
        /// commands send whatever value is current.
        /// </summary>
        private int selected_mailbox_id;
     
        private bool can_add_letters;
        #endregion

        /// <summary>
        /// Set by the first of InitializeContent or OnNavigatedTo; after that, both skip their
        /// setup.
        /// </summary>
        private bool block_double_load = false;

        

        #region Свойства

        public bool CanAddLetters
        {
            get => can_add_letters;
            private set
            {
                if (can_add_letters == value) return;
                can_add_letters = value;
                RaisePropertyChanged();
            }
        }

        #endregion


        #region Команды запуска

        public IAsyncCommand CreateLetterCommand { get; }
        public IAsyncCommand AddLetterCommand { get; }
        public IAsyncCommand HelpLinkCommand { get; }

        public PageLettersViewModel(IEventAggregator event_aggregator)
        {
            letters_logic = CoreLogicFactory.Instance.LettersLogic;


            event_aggregator.GetEvent<SelectedMailboxEvent>().Subscribe(mailbox =>
            {
                if (mailbox is not null)
                {
                    selected_mailbox_id = mailbox.Id;
                }
            });

            // The check is started and not awaited, so CanAddLetters stays false until it
            // completes.
            IsUserLetterManagerAsync().ForgetSafely();

            CreateLetterCommand = new AsyncCommand(async _ =>
            {
                var parameters = new DialogParameters { { "Int1", selected_mailbox_id } };

                await LANROTODialog.Instace.PrismDialogLogic.ShowExternalDialog("ComposeLetterView", default, parameters);
            });

            AddLetterCommand = new AsyncCommand(async _ =>
            {
                var parameters = new DialogParameters { { "Int1", selected_mailbox_id } };

                await LANROTODialog.Instace.PrismDialogLogic.ShowExternalDialog("ComposeLetterAdvancedView", default, parameters);
            });

            HelpLinkCommand = new AsyncCommand(async _ =>
            {
                // A failure to open the help page is shown as a warning dialog instead of escaping
                // from the command.
                try
                {
                    LANROTONavigation.NavigateExternalUrl("https://help.example/Documentation/Messages#letters");
                }
                catch (Exception)
                {
                    await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog(
                        "Не удалось осуществить переход по ссылке.", default, "Предупреждение");
                }
            });
        }

        private async Task IsUserLetterManagerAsync()
        {
            CanAddLetters = await letters_logic.CanManageLetterAsync();
        }

        protected override void InitializeContent()
        {
            if (!block_double_load)
            {
                block_double_load = true;
                if(RegionManager==null)
                {
                    RegionManager = ContainerLocator.Current.Resolve<IRegionManager>();
                }

                // The title embeds the entry assembly's file version between a fixed prefix and
                // suffix.
                Title = "СДП - " + FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location).FileVersion + " - Почта";
            }
        }

        public override void OnDialogClosed()
        {
            // Base cleanup runs before the letters page is restored.
            base.OnDialogClosed();

            LANROTONavigation.Instace.NavigationLogic.RestorePage(Extensions.Enums.FrontEnd.MainPageName.LettersIM);
        }

        public override void OnNavigatedTo(NavigationContext navigation_context)
        {
            if (!block_double_load)
            {
                block_double_load = true;
                if (RegionManager == null)
                {
                    RegionManager = ContainerLocator.Current.Resolve<IRegionManager>();
                }
            }
        }
        #endregion
    }
}
