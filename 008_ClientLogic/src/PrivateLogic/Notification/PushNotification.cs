/*
 * Shows one push popup at a time. InitializeControlConstructor must run before Push or CustomPush,
 * which use the constructor to create each window from the main window state and navigation logic.
 * Opening a new push first unhooks and closes the current window. A close request from the window
 * does the same, so at most one window is held and its handler is removed before the window is
 * dropped.
 */
using ClientExtensions.Contracts.ControlConstructor;
using ClientExtensions.Contracts.PushWindow;
using ClientExtensions.Models;
using ClientExtensions.Types;
using Extensions.Enums.FrontEnd;
using System;

namespace ClientLogic.PrivateLogic.Notification
{
    /// <summary>
    /// Class notification request
    /// </summary>
    internal sealed class PushNotification
    {
        private IControlConstructor control_constructor;

        private IPushWindow push_window;

        public void InitializeControlConstructor(IControlConstructor constructor)
        {
            // Later calls are ignored once a constructor is set, even if they pass null. A null on
            // the first call throws.
            if (control_constructor != null) return;

            control_constructor = constructor ?? throw new ArgumentNullException(nameof(constructor));
        }

        /// <summary>
        /// Push notification
        /// </summary>
        public void Push(MainPageName main_page_name, PushCommonMessage message)
        {
            // Unsubscribing first means a close request from the old window can no longer reach
            // this object and clear the field after the new window is stored.
            if (push_window != null)
            {
                push_window.OnCloseRequest -= PushWindow_OnCloseRequest;
                push_window.ClosePush();
                push_window = null;
            }

            push_window = control_constructor.CreatePushWindow(LANROTOGeneral.Instace.MainWindowStateLogic, LANROTONavigation.Instace.NavigationLogic);

            push_window.OnCloseRequest += PushWindow_OnCloseRequest;

            push_window.ShowPush(main_page_name, message);
        }

        /// <summary>
        /// Push notification
        /// </summary>
        public void CustomPush(PushCommonMessage message, IconType icon_type, Action action)
        {
            if (push_window != null)
            {
                push_window.OnCloseRequest -= PushWindow_OnCloseRequest;
                push_window.ClosePush();
                push_window = null;
            }

            // The same creation and subscription sequence as Push. Only the show call differs,
            // taking an icon and an action instead of a main page.
            push_window = control_constructor.CreatePushWindow(LANROTOGeneral.Instace.MainWindowStateLogic, LANROTONavigation.Instace.NavigationLogic);

            push_window.OnCloseRequest += PushWindow_OnCloseRequest;

            push_window.ShowCustomPush(message, icon_type, action);
        }

        private void PushWindow_OnCloseRequest(object sender, EventArgs e)
        {
            // The handler is removed before the field is cleared, while push_window still refers
            // to the window that raised the request.
            push_window.OnCloseRequest -= PushWindow_OnCloseRequest;
            push_window.ClosePush();
            push_window = null;
        }
    }
}
