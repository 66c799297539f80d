/*
 * View model for viewing a single letter: its HTML body, the creator's full name, its attachments,
 * and a button to accept or reject a statement. Through the event aggregator it resets everything
 * when the folder selection is cleared and remembers the last selected folder.
 * `UpdateLetterModelAsync` loads the body and creator, fills the attachments, extracts a link code
 * from the body, and asks the statement logic whether the statement can be confirmed.
 * Status-change events from the statement logic toggle the button only when they concern the
 * current letter's link code.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ClientExtensions.Contracts.Letters;
using ClientExtensions.Types.Letters;
using ClientLogic;
using ClientLogic.PublicLogic;
using ClientUserControls.Events.Letters;
using ClientUserControls.Models.Letters.Data;
using CoreLogicC;
using Extensions;
using Extensions.CommonTypes.GeneralType;
using Extensions.CommonTypes.LetterType;
using Extensions.Enums.BackEnd;
using Extensions.Interfaces.Logic;
using Extensions.Interfaces.Logic.MainServer;
using Microsoft.Win32;
using Prism.Events;
using Prism.Ioc;
using System.Collections.ObjectModel;
using Prism.Mvvm;
using System.Text.RegularExpressions;

namespace ClientUserControls.Models.Letters
{
    public sealed class LetterModel : BindableBase
    {
        private readonly ILettersLogic letters_logic;

        private IStatementLogic statement_logic;

        /// <summary>
        /// The last non-null folder from `SelectedFolderEvent`. `CanConfirmStatementAsync` reads
        /// its type.
        /// </summary>
        private IFolder selected_folder;

        private string body;
        private CommonLetter letter;
        private string user_letter_creator;
        private bool is_statements_button_visible;
        private bool is_web_browser_show = true;
        private ObservableCollection<AttachedFile> attached_files;
        /// <summary>
        /// The code extracted from the current body, used to ignore status events for other
        /// letters.
        /// </summary>
        private string link_code_statement;

        public string Body
        {
            get => body;
            private set
            {
                if (body == value) return;
                body = value;
                RaisePropertyChanged();
            }
        }

        public CommonLetter Letter
        {
            get => letter;
            private set
            {
                if (letter == (value)) return;
                letter = value;
                RaisePropertyChanged();
            }
        }

        public string UserLetterCreator
        {
            get => user_letter_creator;
            set
            {
                if (user_letter_creator == value) return;
                user_letter_creator = value;
                RaisePropertyChanged();
            }
        }

        public bool IsWebBrowserShow
        {
            get => is_web_browser_show;
            set
            {
                if (is_web_browser_show == value) return;
                is_web_browser_show = value;
                RaisePropertyChanged();
            }
        }

        public bool IsStatementsButtonVisible
        {
            get => is_statements_button_visible;
            private set
            {
                if (is_statements_button_visible == value) return;
                is_statements_button_visible = value;
                RaisePropertyChanged();
            }
        }

        public ReadOnlyObservableCollection<AttachedFile> AttachedFiles { get; }



        public LetterModel()
        {
            var event_aggregator = ContainerLocator.Current.Resolve<IEventAggregator>();

            letters_logic = CoreLogicFactory.Instance.LettersLogic;

            attached_files = new ObservableCollection<AttachedFile>();
            AttachedFiles = new ReadOnlyObservableCollection<AttachedFile>(attached_files);

            event_aggregator.GetEvent<OnClearFolderSelectionEvent>().Subscribe(() =>
            {
                // The body is reset to an empty UTF-8 HTML page rather than to null or an empty
                // string.
                Body = "<HTML><head><meta http-equiv='Content-Type' content='text/html;charset=UTF-8'></head><BODY></BODY></HTML>";

                attached_files.Clear();

                SetWebBrowserVisibility(false);

                Letter = null;

                UserLetterCreator = null;

                IsStatementsButtonVisible = false;
            });
            event_aggregator.GetEvent<SelectedFolderEvent>().Subscribe((folder) =>
            {
                // A null folder is ignored, so the previously selected folder stays in effect.
                if (folder != null)
                {
                    selected_folder = folder;
                }
            });
            statement_logic = CoreLogicFactory.Instance.StatementLogic;

            statement_logic.OnChangedLinkCodeStatus += OnChangedLinkCodeStatus;
        }

        /// <summary>
        /// Events for another link code are ignored. For the current code, the flag in the event
        /// becomes the button's visibility.
        /// </summary>
        private void OnChangedLinkCodeStatus(object sender, CommonEventArgs<string, bool> e)
        {
            if (e.UserObject != link_code_statement) return;
            IsStatementsButtonVisible = e.UserObject2;
        }

        /// <summary>
        /// Offers the attachment's own file name and extension as defaults. If the dialog is
        /// cancelled, nothing happens; otherwise the download and write run without awaiting.
        /// </summary>
        public void SaveAttachment(AttachedFile attached_file)
        {
            var dialog = new SaveFileDialog
            {
                Filter = "All files(*.*)|*.*",
                OverwritePrompt = true,
                FileName = Path.GetFileName(attached_file.FileName),
                DefaultExt = Path.GetExtension(attached_file.FileName)
            };

            if (dialog.ShowDialog() != true) { return; }

#pragma warning disable CS4014 // Because this call is not awaited, execution of the current method continues before the call is completed
            SaveFileAsync(dialog.FileName, attached_file.IdFile).ForgetSafely();
#pragma warning restore CS4014 // Because this call is not awaited, execution of the current method continues before the call is completed
        }
        public async Task OpenAttachment(AttachedFile attached_file)
        {
            // Files the IO helper treats as executable only produce a warning and are never
            // opened.
            if (IOClass.IsExecuteFile(attached_file.FileName))
            {
                await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog("Попытка открыть исполняемый файл (.exe .dll .com .bat .scr .cmd)", System.Threading.CancellationToken.None, "Предупреждение");
            }
            else
            {
                await letters_logic.OpenFileByIdAsync(attached_file.IdFile, attached_file.FileName, System.Threading.CancellationToken.None);
            }
        }
        /// <summary>
        /// The order of steps matters: the body is loaded first because the link code is parsed
        /// from it, and `Letter` is set before its attachments and letter type are read.
        /// </summary>
        public async Task UpdateLetterModelAsync(int letter_id, CommonLetter common_letter)
        {
            Body = await ClientExceptionHandler.HandleMethodExceptions(letters_logic.GetBodyLetterByIdAsync(letter_id, System.Threading.CancellationToken.None));
            Letter = common_letter;

            // The `using` block disposes this logic instance when the update ends.
            using (IGeneralInfoLogic general_info_logic = CoreLogicFactory.Instance.GeneralInfoLogic)
            {
                CommonUser user_creator = await general_info_logic.GetUserByIdAsync(common_letter.IdUserCreator, System.Threading.CancellationToken.None);
                // Joins surname, name and patronymic with single spaces.
                UserLetterCreator = user_creator.Surname + " " + user_creator.Name + " " + user_creator.Patronymic;

                attached_files.Clear();
                attached_files.AddRange(Letter.Attachments.Select(attach => new AttachedFile(attach)));

                if (!IsWebBrowserShow) SetWebBrowserVisibility(true);

                link_code_statement = GetLinkCodeFromBody(Body);

                // The visibility is computed from the link code extracted just above.
                IsStatementsButtonVisible = await CanConfirmStatementAsync(link_code_statement);
            }

        }
        public void SetWebBrowserVisibility(bool is_visible)
        {
            IsWebBrowserShow = is_visible;
        }

        /// <summary>
        /// Only an explicit true answer continues; false or null cancels. The link code is parsed
        /// again from the current body, and the button is hidden after the request.
        /// </summary>
        public async Task AcceptStatementAsync()
        {
            var answer = await LANROTODialog.Instace.PrismDialogLogic.ShowConfirmationBlackDialog("Вы точно хотите принять заявление?", System.Threading.CancellationToken.None, "Внимание", "Принять", "Отмена");
            if (answer != true) return;

            string link_code = GetLinkCodeFromBody(Body);

            await ClientExceptionHandler.HandleMethodExceptions(statement_logic.ConfirmationOfStatementAsync(link_code, StatementStatus.Accepted, System.Threading.CancellationToken.None));

            IsStatementsButtonVisible = false;
        }

        /// <summary>
        /// Same as `AcceptStatementAsync`, but sends the rejected status.
        /// </summary>
        public async Task CancelStatementAsync()
        {
            var answer = await LANROTODialog.Instace.PrismDialogLogic.ShowConfirmationBlackDialog("Вы точно хотите отклонить заявление?", System.Threading.CancellationToken.None, "Предупреждение", "Принять", "Отмена");
            if (answer != true) return;

            string link_code = GetLinkCodeFromBody(Body);
            await ClientExceptionHandler.HandleMethodExceptions(statement_logic.ConfirmationOfStatementAsync(link_code, StatementStatus.Rejected, System.Threading.CancellationToken.None));

            IsStatementsButtonVisible = false;
        }
        /// <summary>
        /// Downloads the bytes, then writes them to the chosen path. The listed file-system errors
        /// become warning dialogs; any other exception propagates.
        /// </summary>
        private async Task SaveFileAsync(string path, int attach_id)
        {
            ILettersLogic letters_logic = CoreLogicFactory.Instance.LettersLogic;
            var attachment_bytes = await letters_logic.GetBodyAttachmentByIdAsync(attach_id, System.Threading.CancellationToken.None);

            try
            {
                File.WriteAllBytes(path, attachment_bytes);
            }
            catch (PathTooLongException)
            {
                await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog("Превышена допустимая длина пути", System.Threading.CancellationToken.None, "Предупреждение");
            }
            catch (UnauthorizedAccessException)
            {
                await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog("Ошибка доступа, невозможно сохранить файл", System.Threading.CancellationToken.None, "Предупреждение");
            }
            catch (DirectoryNotFoundException)
            {
                await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog("Не удается найти часть файла или каталога", System.Threading.CancellationToken.None, "Предупреждение");
            }
            catch (NotSupportedException e)
            {
                await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog(e.Message, System.Threading.CancellationToken.None, "Предупреждение");
            }
            catch (System.Security.SecurityException e)
            {
                await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog(e.Message, System.Threading.CancellationToken.None, "Предупреждение");
            }
        }

        /// <summary>
        /// Returns the word characters after the first `code=`, matched case-insensitively, or null
        /// if there is none. Example: `...?code=Ab12&amp;x=1` gives "Ab12", because `\w+` stops at
        /// `&amp;`; in `xcode=5` there is no word boundary before `code`, so nothing matches. A
        /// null body throws.
        /// </summary>
        private static string GetLinkCodeFromBody(string body)
        {
            if (body is null)
            {
                throw new ArgumentNullException(nameof(body));
            }

            string link_code = null;
            var link_regex = new Regex(@"\b(?<prefix>code=)(?<code>\w+)\b", RegexOptions.IgnoreCase);

            Match link_match = link_regex.Match(body);

            if (link_match.Success)
            {
                link_code = link_match.Groups["code"].Value;
            }
            return link_code;
        }

        /// <summary>
        /// A blank code returns false without any server call. Otherwise both server checks run,
        /// and the result is true only if the user may confirm, the code is valid, a body is
        /// loaded, the selected folder has the `Входящие` type, and the letter is a statement.
        /// </summary>
        private async Task<bool> CanConfirmStatementAsync(string link_code)
        {
            if (string.IsNullOrWhiteSpace(link_code))
            {
                return false;
            }

            bool is_link_code_valid = await statement_logic.ValidateLinkCodeAsync(link_code, System.Threading.CancellationToken.None);

            bool can_confirm = await statement_logic.CanConfirmationOfStatementsAsync(System.Threading.CancellationToken.None);

            return (can_confirm
                && Body != null
                && selected_folder.FolderType == FolderType.Входящие
                && Letter.LetterType == CommonLetter.LType.Statement)
                && is_link_code_valid;
        }
    }
}
