/*
 * Tracks the client's connection state and runs a one-way shutdown sequence for closing, logging
 * off, reloading or updating. Each of those four public methods checks is_closing and then calls
 * SetClosing, which marks the state Closed, shows the main window and switches to the Closing
 * page. The method then raises its own event. After the first such call gets through, every later
 * one returns at once, since nothing here resets the flag.
 */
using ClientExtensions.Types;
using Extensions.CommonTypes.FileType;
using Extensions.Enums.FrontEnd;
using System;
using Prism.Ioc;
using Prism.Modularity;

namespace ClientLogic.PublicLogic
{
    public sealed class ApplicationLogic : ClientExtensions.Contracts.Logic.IApplicationLogic
    {
        /// <summary>
        /// Set only by SetClosing and never cleared here; volatile so that reads on any thread see
        /// the latest write.
        /// </summary>
        private volatile bool is_closing;
        public ClientExtensions.Types.ConnectionState ConnectionState => connection_state;

        #region "Состояния подключения"
        private ClientExtensions.Types.ConnectionState connection_state;

        #endregion
        #region "События для закрытия приложения"
        public event EventHandler OnClose;

        public event EventHandler OnLogoff;

        public event EventHandler OnReload;

        public event EventHandler<CommonVersionInfo> OnUpdate;
        #endregion

        public ApplicationLogic()
        {
            // The named Prism module is loaded through the container when the object is built,
            // before any close request can arrive.
            var module_manager = ContainerLocator.Current.Resolve<IModuleManager>();
            module_manager.LoadModule("PageCloseApplicationModule");
        }

        private void SetClosing()
        {
            is_closing = true;

            SetConnectionState(ConnectionState.Closed);

            // The main window is brought up before the page switch, so the Closing page appears
            // even when the window was hidden.
            LANROTOGeneral.Instace.MainWindowStateLogic.Show();
            LANROTONavigation.Instace.NavigationLogic.ChangeApplicationPage(ApplicationPageName.Closing);
        }

        #region "Установка состояния подключения"
        public void SetConnectionState(ClientExtensions.Types.ConnectionState connection_state)
        {
            this.connection_state = connection_state;
        }

        /// <summary>
        /// Only Success gives Connected; every other result gives Disconnected.
        /// </summary>
        public void SetConnectionState(ClientExtensions.Types.ConnectingResultType connecting_result_type)
        {
            switch (connecting_result_type)
            {
                case ClientExtensions.Types.ConnectingResultType.Success:
                    SetConnectionState(ClientExtensions.Types.ConnectionState.Connected);
                    break;
                default:
                    SetConnectionState(ClientExtensions.Types.ConnectionState.Disconnected);
                    break;
            }
        }
        #endregion
        #region "Открытие п-ф закрытия приложения"
        public void Close()
        {
            if (is_closing) return;

            SetClosing();

            OnClose?.Invoke(this, EventArgs.Empty);
        }

        public void LogOff()
        {
            if (is_closing) return;

            SetClosing();

            OnLogoff?.Invoke(this, EventArgs.Empty);
        }

        public void Reload()
        {
            if (is_closing) return;

            SetClosing();

            OnReload?.Invoke(this, EventArgs.Empty);
        }

        public void Update(CommonVersionInfo common_version_info)
        {
            if (is_closing) return;
            // A null version info is ignored without entering the closing state, so a later close
            // request still works.
            if (common_version_info == null) return;

            SetClosing();

            OnUpdate?.Invoke(this, common_version_info);
        }
        #endregion
    }
}
