/*
 * Shows one letter in a dialog: its number and creation date in the title, the creator's full
 * name, its HTML body and its attachments. The letter arrives as dialog parameter Object1.
 * InitializeContent stores it and starts InitializeAsync, which fetches the creator and body,
 * builds AttachedFile items and then makes the web browser visible. Attachments are opened through
 * the letters logic by file id, unless the name counts as executable. On close, the logic
 * reference, the attachment list and the body are released.
 */
using ClientCommand;
using ClientDialogControl.Extentions;
using ClientLogic;
using ClientLogic.PublicLogic;
using ClientUserControls.Models.Letters.Data;
using CoreLogicC;
using Extensions;
using Extensions.CommonTypes.LetterType;
using Extensions.Interfaces.Logic.MainServer;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace ClientUserControls.ViewModels.Dialog
{
    /// <summary>
    /// Модель отображения содержимого письма
    /// </summary>
    public class ElementShowLetterContentViewModel : PrismDialogBase
    {
        /// <summary>
        /// Логика работы с письмом
        /// </summary>
        private ILettersLogic letters_logic;
        /// <summary>
        /// Письмо, которое необходимо показать
        /// </summary>
        private CommonLetter letter;
        /// <summary>
        /// Имя создателя письма
        /// </summary>
        private string user_letter_creator;
        /// <summary>
        /// Прикрепленные файлы к письму
        /// </summary>
        private ObservableCollection<AttachedFile> attached_files;
        /// <summary>
        /// Текстовое содержимое письма
        /// </summary>
        private string body;
        /// <summary>
        /// Информация об письме, которое необходимо показать
        /// </summary>
        public CommonLetter Letter { get => letter; set { letter = value; RaisePropertyChanged(); } }
        /// <summary>
        /// Имя создателя письма
        /// </summary>
        public string UserLetterCreator { get => user_letter_creator; set { user_letter_creator = value; RaisePropertyChanged(); } }
        /// <summary>
        /// Прикрепленные файлы к письму
        /// </summary>
        public ObservableCollection<AttachedFile> AttachedFiles { get => attached_files; set { attached_files = value; RaisePropertyChanged(); } }
        /// <summary>
        /// Текстовое содержимое письма
        /// </summary>
        public string Body
        {
            get => body;
            private set
            {
                // Equal values are skipped, so no change notification is raised for them.
                if (body == value)
                    return;
                body = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Событие открытия прикрепленного файла
        /// </summary>
        public IAsyncCommand<AttachedFile> OpenAttachmentCommand { get; }
        /// <summary>
        /// Конструктор класса
        /// </summary>
        public ElementShowLetterContentViewModel()
        {
            DesiredSizePercentage = new Tuple<double, double>(40, 60);
            // Kept for the dialog's lifetime because both the body fetch and opening attachments
            // use it; it is cleared in OnDialogClosed.
            letters_logic = CoreLogicFactory.Instance.LettersLogic;
            // The browser stays hidden until InitializeAsync has put the real body in place.
            IsWebBrowserShow = false;
            AttachedFiles = new ObservableCollection<AttachedFile>();
            // Placeholder HTML with an empty body and a UTF-8 content type, so the view has a
            // valid document before the letter's body arrives.
            Body = "<HTML><head><meta http-equiv='Content-Type' content='text/html;charset=UTF-8'></head><BODY></BODY></HTML>";
            OpenAttachmentCommand = new AsyncCommand<AttachedFile>(async attached_file =>
            {
                // Names that IOClass.IsExecuteFile classes as executable are not opened; the user
                // gets a message listing the refused extensions instead.
                if (IOClass.IsExecuteFile(attached_file.FileName))
                {
                    await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog("Попытка открыть исполняемый файл (.exe .dll .com .bat .scr .cmd)");
                }
                else
                {
                    // The file is looked up by its id, and its name is passed along with the id.
                    await ClientExceptionHandler.HandleMethodExceptions(letters_logic.OpenFileByIdAsync
                         (attached_file.IdFile, attached_file.FileName));
                }
            });
        }
        /// <summary>
        /// Инициализация свойств класса
        /// </summary>
        private async Task InitializeAsync()
        {
            // The title is set first, so it shows before the network calls below finish.
            Title = $"Письмо №{Letter.LetterNumber} Создано: {Letter.CreateDate.ToString()}";
            using (var general_info_logic = CoreLogicFactory.Instance.GeneralInfoLogic)
            {
                // The creator is looked up by id, and only the long full name is kept.
                UserLetterCreator = (await ClientExceptionHandler.HandleMethodExceptions
                        (general_info_logic.GetUserByIdAsync(Letter.IdUserCreator))).FullNameLong;
                Body = await ClientExceptionHandler.HandleMethodExceptions
                    (letters_logic.GetBodyLetterByIdAsync(Letter.Id));
                // The list is cleared and refilled in place, one AttachedFile per attachment of
                // the letter, so the bound collection instance is kept.
                AttachedFiles.Clear();
                AttachedFiles.AddRange(Letter.Attachments.Select(attach => new AttachedFile(attach)));
                // Set last, after the body has been assigned, so the browser first appears with
                // the letter content rather than the placeholder.
                IsWebBrowserShow = true;
            }
        }
        /// <summary>
        /// Высталялем кнопке подтверждения, возможность нажатия
        /// </summary>
        protected override bool CanAccept()
        {
            return true;
        }
        /// <summary>
        /// Инициализация параметров окна
        /// </summary>
        protected override void InitializeContent()
        {
            // The letter is read under key Object1. InitializeAsync then runs without being
            // awaited, so InitializeContent returns before the data is loaded.
            Letter = Parameters.GetValue<CommonLetter>("Object1");
            InitializeAsync().ForgetSafely();
        }
        /// <summary>
        /// Свойство отображения веб-браузера окна
        /// </summary>
        private bool is_web_browser_show;
        /// <summary>
        /// Unlike Body, the setter raises a change on every assignment, even when the value is
        /// unchanged.
        /// </summary>
        public bool IsWebBrowserShow
        {
            get => is_web_browser_show;
            set
            {
                is_web_browser_show = value;
                RaisePropertyChanged();
            }
        }
        public override void OnDialogClosed()
        {
            base.OnDialogClosed();
            // Drops the references to the logic object, the attachment list and the body once the
            // dialog has closed; the property assignments raise change notifications.
            letters_logic = null;
            AttachedFiles = null;
            Body = null;
        }
    }
}
