using Extensions.Enums.FrontEnd;

namespace Extensions.Enums.FrontEnd
{
    /// <summary>
    /// Перечень страниц окна и их названия
    /// </summary>
    public enum ApplicationPageName
    {
        /// <summary>
        /// Пустое значение
        /// </summary>
        None = 0,

        /// <summary>
        /// Страница авторизации
        /// </summary>
        PageAuthorizationView = 1,
        
        /// <summary>
        /// Страница подтверждение почты
        /// </summary>
        PageConfirmationEmailView = 2,
        
        /// <summary>
        /// Основной интерфейс
        /// </summary>
        PageMainView = 3,
        
        /// <summary>
        /// Страница регистрации
        /// </summary>
        PageRegistrationView = 4,

        /// <summary>
        /// Shown when the application is closing; it has no summary, unlike the other pages.
        /// </summary>
        PageCloseApplicationView = 5,

        // Other names the callers use for the same pages.
        Authorization = PageAuthorizationView, PageAuthorization = PageAuthorizationView, PageLogin = PageAuthorizationView,
        ConfirmationEmail = PageConfirmationEmailView, ConfirmationEmailPage = PageConfirmationEmailView,
        Main = PageMainView, PageMain = PageMainView,
        Registration = PageRegistrationView, PageRegistration = PageRegistrationView,
        CloseApplication = PageCloseApplicationView, Closing = PageCloseApplicationView
    }
}
