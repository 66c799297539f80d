/*
 * Drives the main navigation menu. It holds six fixed page items, tracks the selected one and
 * keeps that selection in step with the app's navigation logic and with pages moved into separate
 * dialog windows. The constructor subscribes to notification counts and main-page changes, then
 * selects the projects page. Selection changes come from the bound setter, followed by
 * SelectedMenuChangedCommand. Pages detached through MoveToExternalWindowCommand are disabled in
 * the menu, and clicking them again activates their window and reverts the selection.
 */
using ClientExtensions;
using ClientExtensions.Contracts.Settings;
using Extensions.CommonTypes.GeneralType;
using Extensions.Enums.FrontEnd;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using ClientCommand;
using ClientDialogControl.Extentions;
using ClientLogic;

namespace ClientUserControls.ViewModels
{
    public class ElementNavigationMenuViewModel : BindableBase
    {
        #region prop

        ElementNavigationMenuItemViewModel selected_menu_item;

        /// <summary>
        /// Backing store for the expanded state, so the state is read from and written to
        /// application settings rather than kept here.
        /// </summary>
        private readonly IApplicationSettingsLogic application_settings_logic;

        public ObservableCollection<ElementNavigationMenuItemViewModel> MenuItems { get; private set; }
        public ElementNavigationMenuItemViewModel SelectedMenuItem
        {
            get => selected_menu_item;
            set
            {
                // Null is ignored, so a binding can never clear the selection.
                if (value == null) return;

                // Only items whose page is not in an external window are remembered. Reverting to
                // previous_selected therefore lands on an in-app page.
                if (selected_menu_item != null  && IsPageOpenedExternal(selected_menu_item.PageName) == null)
                {
                    previous_selected = selected_menu_item;
                }

                selected_menu_item = value;
                RaisePropertyChanged();
            }
        }

        public bool IsElementNavigationMenuExpanded
        {
            // Read from settings on each get; no property change is raised on set.
            get => application_settings_logic.GetIsElementNavigationMenuExpanded();
            set
            {
                if (IsElementNavigationMenuExpanded == value) return;

                application_settings_logic.SetIsElementNavigationMenuExpanded(value);
            }
        }

        public SyncCommand MoveToExternalWindowCommand { get; }

        public SyncCommand SelectedMenuChangedCommand { get; }


        #endregion
        #region ctor

        public ElementNavigationMenuViewModel()
        {
            application_settings_logic = LANROTOSettings.Instance.ApplicationSettingsLogic;

            MenuItems = new ObservableCollection<ElementNavigationMenuItemViewModel>()
            {
                    new ElementNavigationMenuItemViewModel("Проекты", MainPageName.TaskPage),
                    new ElementNavigationMenuItemViewModel("Файлы", MainPageName.FileStoragePage),
                    new ElementNavigationMenuItemViewModel("Сообщения", MainPageName.MessengerPage),
                    new ElementNavigationMenuItemViewModel("Каналы", MainPageName.ChannelPage),
                    new ElementNavigationMenuItemViewModel("Почта", MainPageName.MailboxPage),
                    new ElementNavigationMenuItemViewModel("Аналитика", MainPageName.AnalyticPage),
            };
            ClientLogic.LANROTONotification.Instace.NotificationLogic.OnMainMenuNotification +=
                NotificationLogicOnMainMenuNotificationLogic;

            LANROTONavigation.Instace.NavigationLogic.OnChangeMainPage += NavigationLogic_OnChangeMainPage;
            // Runs after OnChangeMainPage is subscribed. Its change request goes through the same
            // handler that keeps the menu in sync.
            SetMainPage(MainPageName.TaskPage);
            MoveToExternalWindowCommand = new SyncCommand(MoveToExternal);
            SelectedMenuChangedCommand = new SyncCommand(SelectedMenuChanged);
        }

        #endregion
        #region methods

        /// <summary>
        /// Last selected item whose page was open in the main window. It is used to undo a click on
        /// a detached page.
        /// </summary>
        ElementNavigationMenuItemViewModel previous_selected;

        private void SelectedMenuChanged()
        {

            //есть ли сейчас эта вкладка открытой в новом окне?
            var current_page_open_window = IsPageOpenedExternal(this.MenuItems
                .First(model => model.PageName == SelectedMenuItem.PageName).PageName);

            // The page lives in its own window. If that window is activated, the item is disabled
            // and the selection goes back. If activation fails, nothing changes here.
            if (current_page_open_window != null)
            {
                //если найдено активируем и заканчиваем
                var find_window = LANROTODialog.Instace.PrismDialogLogic.ActivateOpenedDialog(current_page_open_window.Id);
                if (find_window)
                {
                    SelectedMenuItem.IsEnabled = false;
                    SelectedMenuItem.IsContextMenuEnabled = false;
                    // While previous_selected is still null, the setter ignores it and the
                    // detached item stays selected.
                    SelectedMenuItem = previous_selected;
                }
            }
            //если не нашли, логика обычная
            else
            {
                SelectedMenuItem.IsEnabled = true;
                SelectedMenuItem.IsContextMenuEnabled = true;
                LANROTONavigation.Instace.NavigationLogic.ChangeMainPage(SelectedMenuItem.PageName);
            }

            // Whatever path was taken, a selection that ends on the file storage page leaves that
            // item disabled with no context menu.
            if (SelectedMenuItem.PageName == MainPageName.FileStoragePage)
            {
                SelectedMenuItem.IsContextMenuEnabled = false;
                SelectedMenuItem.IsEnabled = false;
            }
        }
        /// <summary>
        /// Single throws unless exactly one menu item has the notified page. The count becomes that
        /// item's badge.
        /// </summary>
        void NotificationLogicOnMainMenuNotificationLogic(object sender, CommonEventArgs<MainPageName, int> e) =>
            this.MenuItems.Single(m => m.PageName == e.UserObject).SetEvent(e.UserObject2);

        void NavigationLogic_OnChangeMainPage(object sender, CommonEventArgs<MainPageName> e)
        {
            // Page changes before any selection exists are ignored.
            if (SelectedMenuItem == null)
                return;

            //есть ли у этой страницы открытое внешнее окно?
            var open_window = IsPageOpenedExternal(e.UserObject);
            //если открыто, надо смотреть - правильная ли сейчас страница или нет
            if (open_window != null)
            {
                // A detached page whose window is activated needs no menu change. Otherwise it is
                // treated as an in-app page and selected unless it already is.
                var isOK = LANROTODialog.Instace.PrismDialogLogic.ActivateOpenedDialog(open_window.Id);
                if (!isOK)
                {
                    if (SelectedMenuItem.PageName == e.UserObject)
                    {
                        return;
                    }

                    SetMainPage(e.UserObject);
                }
            }
            else
            {
                //если открытой страницы нет
                //нужно проверить - та ли это страница?
                if (SelectedMenuItem.PageName == e.UserObject)
                {
                    return;
                }

                SetMainPage(e.UserObject);
            }
        }

        /// <summary>
        /// Вызывается тогда, когда надо выяснить - не открыта ли страница в отдельном окне
        /// </summary>
        private PrismDialogLocator IsPageOpenedExternal(MainPageName page_name) =>
            LANROTODialog.Instace.PrismDialogLogic.DialogsList.FirstOrDefault(locator => locator.ViewName == page_name.ToString());

        /// <summary>
        /// Sends the selected page to its own window, or brings that window forward if it is
        /// already detached.
        /// </summary>
        private void MoveToExternal()
        {
            //страница - лежит ли она уже в отдельном окне
            var find_dialog = IsPageOpenedExternal(SelectedMenuItem.PageName);
            //если лежит, надо активировать
            if (find_dialog != null)
            {
                LANROTODialog.Instace.PrismDialogLogic.ActivateOpenedDialog(find_dialog.Id);
            }
            else
            {
                // The page is captured before the selection moves, because SelectedMenuItem is
                // replaced below.
                var page = SelectedMenuItem.PageName;
                SelectedMenuItem.IsEnabled = false;
                SelectedMenuItem.IsContextMenuEnabled = false;
                //теперь переходим в меню на страницу, у которой нет закрытого состояния
                var next = MenuItems.FirstOrDefault(model => model.IsEnabled);
                if (next == null) next = MenuItems.Single(model => model.PageName == MainPageName.FileStoragePage);
                SelectedMenuItem = next;

                LANROTONavigation.Instace.NavigationLogic.OpenPageExternal(page);
            }
        }

        /// <summary>
        /// A page that is not in the menu gives null, which the setter ignores. Navigation then
        /// goes again to the page that stays selected.
        /// </summary>
        void SetMainPage(MainPageName main_page_name)
        {
            //смотрит на itemcontrol и его открытые меню. Выбирает ту страницу, которая соответствует
            SelectedMenuItem = MenuItems.SingleOrDefault(m => m.PageName == main_page_name);

            LANROTONavigation.Instace.NavigationLogic.ChangeMainPage(SelectedMenuItem.PageName);
        }

        #endregion
    }
}
