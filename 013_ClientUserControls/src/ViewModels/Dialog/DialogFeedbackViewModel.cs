/*
 * Collects a user feedback report and sends it as a bug-tracker ticket. The view model owns one
 * FeedbackData instance that the bound form edits. The add and remove commands change its
 * attachment list. The send command is enabled only while the header is non-blank, and it runs
 * AcceptAsync. AcceptAsync checks that the attached files still exist and asks for confirmation if
 * some have vanished. It then builds a ticket from the current profile, machine name, server and
 * form text, and closes the dialog through Accept.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ClientCommand;
using ClientDialogControl.Extentions;
using ClientExtensions.AbstractClasses;
using ClientLogic;
using CoreLogicC;

namespace ClientUserControls.ViewModels.Dialog
{
    /// <summary>
    /// Виевойдель диалогового окна отправления отзыва
    /// </summary>     
    public class DialogFeedbackViewModel : PrismDialogBase
    {
        /// <summary>
        /// Данные об отзыве
        /// </summary>
        private FeedbackData feedback_data;

        /// <summary>
        /// Данные об отзыве
        /// </summary>
        public FeedbackData FeedbackData
        {
            get => feedback_data;
            set => SetProperty(ref feedback_data, value);
        }

        /// <summary>
        /// Событие добавления файла
        /// </summary>
        public SyncCommand AddAttachmentCommand { get; }

        /// <summary>
        /// Событие удаления файла
        /// </summary>
        public SyncCommand<FileInfo> RemoveAttachmentCommand { get; }

        /// <summary>
        /// Событие отправления отзыва об ошибке
        /// </summary>
        public IAsyncCommand SendFeedbackAsyncCommand { get; }

        public DialogFeedbackViewModel()
        {
            // Relative size requested for this dialog, given as a pair of percentages.
            DesiredSizePercentage = new Tuple<double, double>(30, 60);

            AddAttachmentCommand = new SyncCommand(() =>
            {
                // Several files may be chosen at once. FeedbackData.AddAttachments then keeps only
                // existing files within its size limit and up to its attachment cap, so picking
                // more files than fit is not an error.
                var open_file_dialog = new Microsoft.Win32.OpenFileDialog
                {
                    Filter = "Jpg;Png|*.JPG;*.PNG",
                    Multiselect = true
                };
                // ShowDialog returns a nullable bool and the pattern matches only true, so a
                // cancelled or closed picker adds nothing.
                if (open_file_dialog.ShowDialog() is true)
                    FeedbackData.AddAttachments(open_file_dialog.FileNames);
            });
            RemoveAttachmentCommand = new SyncCommand<FileInfo>(file_info =>
            {
                FeedbackData.RemoveAttachment(file_info);
            });
            // The predicate reads FeedbackData.HasError each time the command is queried, so
            // sending is disabled while the header is empty or whitespace.
            SendFeedbackAsyncCommand = new AsyncCommand(async (obj, token) =>
            {
                await AcceptAsync(token);
            }, obj => !FeedbackData.HasError);
            // Assigned after the commands because their lambdas read the FeedbackData property
            // only when invoked, not when they are created. Assigning it through the setter raises
            // a change notification for the bound form.
            FeedbackData = new FeedbackData();
        }

        /// <summary>
        /// Accepting is always permitted here; sending is gated by the send command's own predicate
        /// instead.
        /// </summary>
        protected override bool CanAccept()
        {
            return true;
        }

        protected override void InitializeContent()
        {
            Title = "Отзыв о программе";
        }

        private async Task AcceptAsync(CancellationToken cancellation_token)
        {
            // Item1 is true only when every attachment still exists on disk, and Item2 holds the
            // paths of those that do. Missing files are therefore dropped from both the upload and
            // the name list below.
            var files = FeedbackData.GetPathToFiles();
            // Each name is wrapped in exclamation marks and the names are joined by spaces. For
            // files a.png and b.jpg, the text appended to the ticket body is "!a.png! !b.jpg!".
            var files_names = files.Item2.Select(file => $"!{Path.GetFileName(file)}!");
            var names = string.Join(" ", files_names);

            if (files.Item1)
            {
                await AcceptLogic(files.Item2);

                Accept();
            }
            else
            {
                // Reached when at least one attachment disappeared after it was added. Confirming
                // sends the ticket with only the files still present; any other result neither
                // sends nor calls Accept.
                var dialog_result = await LANROTODialog.Instace.PrismDialogLogic.ShowConfirmationBlackDialog("Недоступны файлы, добавленные для отправки, продолжить?", 
                    CancellationToken.None, "Отсутствуют файлы", "Отправить", "Отмена");
                if (dialog_result is true)
                {
                    await AcceptLogic(files.Item2);

                    Accept();
                }
            }
            // A local function, so it shares the cancellation token and the computed names with
            // the caller. The profile lookup passes the token, while the ticket call does not.
            async Task AcceptLogic(string[] path_to_files)
            {
                // The general info logic object is disposed as soon as the ticket request
                // completes or throws.
                using (var general_info_logic = CoreLogicFactory.Instance.GeneralInfoLogic)
                {
                    var me = await general_info_logic.GetMyProfileAsync(cancellation_token);
                    var selected_server_info = CoreLogicFactory.Instance.SystemLogic.GetCurrentServer();
                    // The body lines are user id, full name, machine name and server, then a blank
                    // line, the description, another blank line and the file names. The ticket
                    // title is the selected type and the header joined by a colon, e.g. "<type>:
                    // <header>".
                    await CoreLogicFactory.Instance.BugTrackerLogic.CreateManualTicketsAsync($"User id:  {me.Id}{Environment.NewLine}" +
                                                                                             $"User:     {me.Surname} {me.Name} {me.Patronymic}{Environment.NewLine}" +
                                                                                             $"Computer: {Environment.MachineName}{Environment.NewLine}" +
                                                                                             $"Server:   {selected_server_info.Name}{Environment.NewLine}{Environment.NewLine}" +
                                                                                             $"{FeedbackData.Description}{Environment.NewLine}{Environment.NewLine}" +
                                                                                             $"{names}",
                        $"{FeedbackData.SelectedType}: {FeedbackData.Header}",
                        path_to_files);
                }
            }
        }
    }
}
