/*
 * Backs the About dialog: it shows the application version text, copies given strings to the
 * clipboard, follows links clicked in the dialog and opens the feedback dialog. Links that the
 * in-app URL check recognises are handed to the navigation logic. All other links are passed to
 * the operating system to open.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using ClientCommand;
using ClientDialogControl.Extentions;
using ClientExtensions.Helpers;
using ClientLogic;
using Prism.Services.Dialogs;

namespace ClientUserControls.ViewModels.Dialog
{
    /// <summary>
    /// Виевойдель диалогового окна с информацией о программе
    /// </summary>     
    public sealed class DialogProgramAboutViewModel : PrismDialogBase
    {
        /// <summary>
        /// Версия программы
        /// </summary>
        private readonly string version_info;

        /// <summary>
        /// Версия программы
        /// </summary>
        public string VersionInfo => version_info;

        /// <summary>
        /// Событие открытия ссылки
        /// </summary>
        public IAsyncCommand<System.Uri> HandleUrlRequestNavigateEventCommand { get; }

        /// <summary>
        /// Событие копирования значения в буффер обмена
        /// </summary>
        public SyncCommand<string> CopyCommand { get; }

        /// <summary>
        /// Событие нажатия на кнопку отзыва о программе
        /// </summary>
        public SyncCommand ShowFeedbackDialogCommand { get; }

        public DialogProgramAboutViewModel()
        {
            DesiredSizePercentage = new Tuple<double, double>(30, 80);
            // Built once at construction, so the text stays fixed for the dialog's lifetime.
            version_info = $"Версия: {LANROTOGeneral.Instace.AppVersion}";

            // The command argument goes straight to the WPF clipboard as text.
            CopyCommand = new SyncCommand<string>(Clipboard.SetText);
            HandleUrlRequestNavigateEventCommand = new AsyncCommand<System.Uri>(async uri =>
            {
                // The check and the in-app navigation use the link text as written, while external
                // links use the absolute URI form.
                if (TaldanexUrlFormat.IsTaldanexUrl(uri.OriginalString))
                {
                    LANROTONavigation.Instace.NavigationLogic.OpenTaldanexUrl(uri.OriginalString);
                }
                else
                {
                    try
                    {
                        // Launching the URI lets the operating system pick the associated program.
                        // A Win32Exception, raised when nothing can be started for the link, is
                        // caught and shown as an error message instead of ending the command.
                        Process.Start(new ProcessStartInfo(uri.AbsoluteUri));
                    }
                    catch (System.ComponentModel.Win32Exception)
                    {
                        await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog("Ссылка не действительна либо не удалось запустить связанное со ссылкой приложение, приложение не найдено или оно отсутствует в списке программ по умолчанию.", CancellationToken.None, "Ошибка перехода по ссылке");
                    }
                }
            });
            // Opens the dialog registered under the name DialogFeedbackView.
            ShowFeedbackDialogCommand = new SyncCommand(() => LANROTODialog.Instace.PrismDialogLogic.ShowExternalDialog("DialogFeedbackView", CancellationToken.None));
        }

        protected override bool CanAccept()
        {
            return true;
        }

        protected override void InitializeContent()
        {
            Title = "О программе";
        }
    }
}
