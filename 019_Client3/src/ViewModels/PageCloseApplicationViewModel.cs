using System;
using System.Threading.Tasks;
using ClientLogic;
using Extensions;
using Prism.Mvvm;
using CoreLogicC;

namespace Client3.ViewModels
{
    /// <summary>
    ///     Страница закрытия приложения. Это окно которое появляется до того как произойдет закрытия приложения. (тоесть
    ///     окна с сообщением "Выполняется выход и т.д."
    /// </summary>
    public sealed class PageCloseApplicationViewModel : BindableBase
    {
        /// <summary>
        ///     Признак того что мы активны, то есть уже закрываем приложение. Если пришла мысль закрыть, а мы уже закрываем,
        ///     то игнорируем.
        /// </summary>
        private bool is_active;

        /// <summary>
        ///     Сообщение о закрытии. (Выполняется выход, и тд)
        /// </summary>
        private string close_message;
        /// <summary>
        /// Set only through Activate and never reset, so once one close, logoff, reload or update
        /// starts, every later request from the application logic is ignored.
        /// </summary>
        public bool IsActive
        {
            get => is_active;
            private set => is_active = value;
        }

        public string CloseMessage
        {
            get => close_message;
            private set => SetProperty(ref close_message, value);
        }

        public PageCloseApplicationViewModel()
        {
            // The handlers are attached to the shared application logic and are never detached, so
            // this view model lives as long as that logic does.
            var application_logic = LANROTOGeneral.Instace.ApplicationLogic;
            application_logic.OnClose += Application_OnClose;
            application_logic.OnLogoff += Application_OnLogoff;
            application_logic.OnUpdate += Application_OnUpdate;
            application_logic.OnReload += Application_OnReload;
        }

        private void Application_OnClose(object sender, EventArgs e)
        {
            // The IsActive check comes first so that a second event arriving during a shutdown
            // cannot start a competing close sequence.
            if(IsActive) return;
            Activate();
            CloseAsync().ForgetSafely();
        }

        private void Application_OnLogoff(object sender, EventArgs e)
        {
            if(IsActive) return;
            Activate();
            LogOffAsync().ForgetSafely();
        }

        private void Application_OnReload(object sender, EventArgs e)
        {
            if(IsActive) return;
            Activate();
            ReloadAsync().ForgetSafely();
        }

        private void Application_OnUpdate(object sender, Extensions.CommonTypes.FileType.CommonVersionInfo e)
        {
            if(IsActive) return;
            Activate();
            UpdateAsync(e).ForgetSafely();
        }

        /// <summary>
        ///     Сказать что мы активны to true
        /// </summary>
        private void Activate() => IsActive = true;

        #region Methods

        /// <summary>
        ///     Закрытие
        /// </summary>
        private async Task CloseAsync()
        {
            // The message is set before the awaited work so the screen shows the status while the
            // logoff runs off the UI thread.
            CloseMessage = "Завершение работы";
            await Task.Run(() => CoreLogicFactory.Instance.LoginLogic.LogOffTALDANEX());

			// After the await, this resumes on the captured UI context, which is where
			// Application.Current.Shutdown has to run.
			System.Windows.Application.Current.Shutdown();
        }

        /// <summary>
        ///     Выход из учетной записи
        /// </summary>
        private async Task LogOffAsync()
        {
            CloseMessage = "Выход из учетной записи";
            // This passes itself as the sender, so the system logic sees this view model as the
            // source of the logoff.
            await Task.Run(() => CoreLogicFactory.Instance.SystemLogic.Logoff(this));
        }

        /// <summary>
        ///     Перезагрузка клиента
        /// </summary>
        private async Task ReloadAsync()
        {
            CloseMessage = "Перезагрузка клиента";
            await Task.Run(() => CoreLogicFactory.Instance.SystemLogic.Restart(this));
        }

        /// <summary>
        ///     Обновление клиента
        /// </summary>
        /// <param name="common_version_info">Информация о обновлении</param>
        private async Task UpdateAsync(Extensions.CommonTypes.FileType.CommonVersionInfo common_version_info)
        {
            CloseMessage = "Подготовка к обновлению";
            // The version info from the update event is passed on unchanged to the update logic.
            await Task.Run(() => CoreLogicFactory.Instance.UpdateLogic.Update(common_version_info));
        }
        #endregion
    }
}
