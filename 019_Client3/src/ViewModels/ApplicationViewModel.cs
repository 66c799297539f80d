/*
 * Wires the shell window to the client's shared logic objects. The constructor stores the UI
 * synchronization context, initializes the notification and window-state logic, and builds three
 * hotkey commands that pass a key to the global hotkey logic: one with no modifier, one with
 * Shift, one with Ctrl. It then hooks the main window's Loaded, Closing and Closed events. Loaded
 * restores the window size, sets up the tray icon and starts the bug tracker, then opens the
 * authorization page. Closing only hides the window, and Closed saves its size unless the
 * authorization page is showing. The shell must already be Application.Current.MainWindow when
 * this view model is created.
 */
using System;
using System.Collections.Generic;
using ClientCommand;
using Prism.Mvvm;
using System.Windows;
using ClientExtensions;
using Extensions;
using Extensions.Interfaces.Logic;
using System.Windows.Input;
using ClientUserControls.Controls;
using System.Windows.Media;
using Prism.Ioc;
using CoreLogicC;
using Prism.Modularity;
using ClientExtensions.Types;
using Extensions.Enums.FrontEnd;
using Extensions.CommonTypes.GeneralType;
using ClientLogic;

namespace Client3.ViewModels
{
    public sealed class ApplicationViewModel : BindableBase
    {
        /// <summary>
        /// Assigned in MainWindow_Loaded and null before that; the tray click handlers are
        /// subscribed only after it is set.
        /// </summary>
        private IShellNotifyIcon shell_notify_icon;

        private IBugTrackerLogic bug_tracker_logic;

        private string title;
        public string Title { get => title; set => SetProperty(ref title, value); }

        /// <summary>
        /// Each of the three commands takes the pressed key as its parameter; the two below add
        /// Shift or Control as the modifier.
        /// </summary>
        public SyncCommand<Key> HotKeyCommand { get; }

        public SyncCommand<Key> ShiftModifierHotKeyCommand { get; }

        public SyncCommand<Key> CtrlModifierHotKeyCommand { get; }

        private TaskbarNotificationAreaContextMenu context_menu;

        /// <summary>
        /// Created for the shell (ApplicationView), which is already the application's main window.
        /// </summary>
        public ApplicationViewModel()
        {
            // Called first, so the synchronization context is stored before any client logic is
            // initialized.
            InitCoreLogic();
            InitClientLogic();

            var global_hot_key_logic = LANROTOGeneral.Instace.GlobalHotKeyLogic;
            HotKeyCommand = new SyncCommand<Key>(global_hot_key_logic.ExecuteKey);
            ShiftModifierHotKeyCommand = new SyncCommand<Key>(key => global_hot_key_logic.ExecuteKey(key, ModifierKeys.Shift));
            CtrlModifierHotKeyCommand = new SyncCommand<Key>(key => global_hot_key_logic.ExecuteKey(key, ModifierKeys.Control));

            // Must not be null here; the event subscriptions below throw if the shell is not yet
            // the main window.
            var main_window = Application.Current.MainWindow;
            main_window.Loaded += MainWindow_Loaded;
            main_window.Closing += MainWindow_Closing;
            main_window.Closed += MainWindow_Closed;
        }

        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Initialize must come before Load, which restores the window size from the settings
            // store passed here.
            WindowSizeSettingsService.Instance.Initialize(CoreLogicFactory.Instance.DBSettings);
            WindowSizeSettingsService.Instance.Load(Application.Current.MainWindow);

            // Each notification type gets a tray icon; EasySequenceDiagrams and DefaultNew share
            // the same resource.
            var tray_icons = new Dictionary<NotificationType, System.Drawing.Icon>()
            {
                { NotificationType.EasySequenceDiagrams, Properties.Resources.TaskbarNotificationArea_TALDANEX },
                { NotificationType.PrivatMessageReceived, Properties.Resources.TaskbarNotificationArea_Privat },
                { NotificationType.ChannelMessageReceived, Properties.Resources.TaskbarNotificationArea_Channel },
                { NotificationType.ProjectMessageReceived, Properties.Resources.TaskbarNotificationArea_Project },
                { NotificationType.LetterReceived, Properties.Resources.TaskbarNotificationArea_Letter },
                { NotificationType.DefaultNew, Properties.Resources.TaskbarNotificationArea_TALDANEX }
            };
            LANROTONotification.Instace.NotificationLogic.InitializeTaskbarNotificationArea(tray_icons);

            shell_notify_icon = CoreLogicFactory.Instance.ShellNotifyIcon;
            // The menu wraps the same notify icon and is shown by the right-click handler.
            context_menu = new TaskbarNotificationAreaContextMenu(shell_notify_icon);
            shell_notify_icon.LeftButtonClick += ShellNotifyIcon_LeftButtonClick;
            shell_notify_icon.RightButtonClick += ShellNotifyIcon_RightButtonClick;

            bug_tracker_logic = CoreLogicFactory.Instance.BugTrackerLogic;
            // Subscribed before Start, so tickets raised as soon as the tracker starts still reach
            // the crash dialog.
            bug_tracker_logic.OnCreateTickets += BugTrackerLogic_OnCreateTickets;
            bug_tracker_logic.Start();

            // The module is loaded first so that the authorization page is available when
            // RequestNavigate looks it up by name.
            var module_manager = ContainerLocator.Current.Resolve<IModuleManager>();
            module_manager.LoadModule("PageAuthorizationModule");

            var region_manager = ContainerLocator.Current.Resolve<Prism.Regions.IRegionManager>();
            region_manager.RequestNavigate("ApplicationRegion", ApplicationPageName.PageAuthorization.ToString());
        }

        private void ShellNotifyIcon_RightButtonClick(object sender, EventArgs e)
        {
            this.context_menu.Show();
        } 

        private void ShellNotifyIcon_LeftButtonClick(object sender, EventArgs e)
        {
            ClientLogic.LANROTOGeneral.Instace.MainWindowStateLogic.Show();
        } 

        private void MainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Cancelling turns every close request into a hide, so the app stays in the tray; a
            // left click on the icon shows it again.
            e.Cancel = true;
            ClientLogic.LANROTOGeneral.Instace.MainWindowStateLogic.Hide();
        }

        private void MainWindow_Closed(object sender, EventArgs e)
        {
            // The window size is not saved while the authorization page is selected.
            if (ClientLogic.LANROTONavigation.Instace.NavigationInfoLogic.SelectedApplicationPageName == ApplicationPageName.PageAuthorization)
                return;

            WindowSizeSettingsService.Instance.Save(sender as Window);
        }

        private void InitClientLogic()
        {
            var controlConstructor = new ControlConstructor();
            ClientLogic.LANROTONotification.Instace.NotificationLogic.InitializeControlConstructor(controlConstructor);
            ClientLogic.LANROTOGeneral.Instace.MainWindowStateLogic.Initialize(Application.Current.MainWindow);
            // The version shown comes from the file version of the executing assembly.
            ClientLogic.LANROTOGeneral.Instace.SetApplicationVersion(System.Diagnostics.FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location).FileVersion);
        }

        private static void InitCoreLogic()
        {
            Extensions.GlobalVariables.ThreadVar.SyncContext = System.Threading.SynchronizationContext.Current;
            // Debug.Assert runs only in debug builds; a release build stores a null context
            // without warning.
            System.Diagnostics.Debug.Assert(System.Threading.SynchronizationContext.Current != null, "Контекст синхронизации равен null");
        }

        /// <summary>
        /// ShowDialog blocks until the crash dialog closes. If it returns true, UserObject gets the
        /// typed feedback and UserObject2 is set to false. If it returns false or null, only
        /// UserObject2 is set, to true, and UserObject keeps its previous value.
        /// </summary>
        private static void BugTrackerLogic_OnCreateTickets(object sender, CommonEventArgs<string, bool> e)
        {
            var window = new WindowCrashFeedback { Owner = Application.Current.MainWindow };
            if (window.ShowDialog().GetValueOrDefault())
            {
                e.UserObject = window.CrashFeedbackText;
                e.UserObject2 = false;
            }
            else
            {
                e.UserObject2 = true;
            }
        }
    }
}
