/*
 * Backs one row of the file manager list for a file or folder entry. The constructor derives the
 * display data: type label, icon, read/write indicator and project-control link. It also builds
 * the commands for the row's context actions. Clipboard, paste, rename, copy, move and delete
 * delegate to the tab or the shared IO logic, then publish a CostilDljaObnovlenii event so
 * subscribers can refresh. Edit history, open-user info and previous-version restore load data on
 * demand through server and core logic and fill observable collections or open Prism dialogs. For
 * folders, FileIcon, both info collections and the file-only commands stay null.
 */
using ClientCommand;
using ClientDialogControl;
using ClientExtensions.Contracts.FileManager;
using ClientExtensions.Contracts.Logic.FileManager;
using ClientExtensions.Types;
using ClientLogic;
using ClientLogic.Events;
using ClientLogic.PublicLogic;
using Extensions;
using Extensions.CommonTypes.FileType;
using Extensions.CommonTypes.GeneralType;
using Extensions.Interfaces.Logic.MainServer;
using CoreLogicC;
using Prism.Events;
using Prism.Ioc;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;

namespace ClientUserControls.ViewModels.FileManager
{
    /// <summary>
    ///     Модель вида для элемента listbox, соответствующая определенному файлу или папке
    /// </summary>
    public sealed class FileManagerFilesListItemViewModel : BindableBase, IFileManagerFilesListItemLogic
    {
        /// <summary>
        /// The tab that owns this row. It supplies clipboard copying, entry opening and the server
        /// logic used for edit history and version restore. It is required, because the constructor
        /// throws on null.
        /// </summary>
        private readonly IFileManagerTab tab;

        /// <summary>
        /// Shared IO logic taken from the file manager singleton at construction. It serves icon
        /// lookup, open-with, paste, rename, copy, move and delete.
        /// </summary>
        private readonly IFileManagerIOLogic file_manager_io_logic;

        private string file_type;

        private IconType file_write_read_icon;

        private bool has_file_write_read_info;

        private CommonFileSystemEntryFileManager common_entry;

        private string updating_message;

        private BitmapFrame file_icon;

        private bool updating;

        private bool can_go_to_project_control;

        private string link_to_project_control;

        /// <summary>
        /// Resolved from the Prism container in the constructor and used only to publish the
        /// refresh event after list-changing actions.
        /// </summary>
        private readonly IEventAggregator event_aggregator;

        /// <summary>
        /// Created only for files, so it stays null for folder rows.
        /// </summary>
        private ObservableCollection<CommonFileEditInfo> file_edit_info;
        #region Свойства, отвечающие за поиск
        /// <summary>
        ///     Выполняется ли команда?
        /// </summary>
        public bool Updating
        {
            get => updating;
            set
            {
                // The equality check skips the change notification when the value is unchanged;
                // the other hand-written setters follow the same pattern, and SetProperty does the
                // same for the rest.
                if (updating == value) return;
                updating = value;
                RaisePropertyChanged(nameof(Updating));
            }
        }

        /// <summary>
        ///     Сообщение о загрузке списка
        /// </summary>
        public string UpdatingMessage
        {
            get => updating_message;
            set
            {
                if (updating_message == value) return;
                updating_message = value;
                RaisePropertyChanged(nameof(UpdatingMessage));
            }
        }
        #endregion
        /// <summary>
        ///     Изображение, соответствующее файлу
        /// </summary>
        public BitmapFrame FileIcon 
        { 
            get => file_icon; 
            set
            {
                if (file_icon == value) return;
                file_icon = value;
                RaisePropertyChanged(nameof(FileIcon));
            }
        }

        /// <summary>
        ///     Название типа файла
        /// </summary>
        public string FileType
        {
            get => file_type;
            set
            {
                if (file_type == value) return; 
                file_type = value;
                RaisePropertyChanged(nameof(FileType));
            }
        }

        /// <summary>
        ///     Иконка записи или чтения файла
        /// </summary>
        public IconType FileWriteReadIcon
        {
            get => file_write_read_icon;
            set
            {
                if (file_write_read_icon == value) return;
                file_write_read_icon = value;
                RaisePropertyChanged(nameof(FileWriteReadIcon));
            }
        }

        /// <summary>
        /// Есть ли информация о редактировании или чтении файла
        /// </summary>
        public bool HasFileWriteReadInfo
        {
            get => has_file_write_read_info;
            set
            {
                if (has_file_write_read_info == value) return;
                has_file_write_read_info = value;
                RaisePropertyChanged(nameof(HasFileWriteReadInfo));
            }
        }

        /// <summary>
        ///     Сущность  элемента списка
        /// </summary>
        public CommonFileSystemEntryFileManager CommonEntry
        {
            get => common_entry;
            set
            {
                if (common_entry == value) return;
                common_entry = value;
                RaisePropertyChanged(nameof(CommonEntry));
            }
        }

        /// <summary>
        ///     Информация о редактировании файла
        /// </summary>
        public ObservableCollection<CommonFileEditInfo> FileEditInfo
        {
            get => file_edit_info;
            set => SetProperty(ref file_edit_info, value);
        }

        /// <summary>
        ///     Информация о сохранении или переключении
        /// </summary>
        public ObservableCollection<FileWriteReadInfo> FileWriteReadInfo { get; private set; }

        /// <summary>
        ///     Может ли приложение перейти в комнату управления файлом
        /// </summary>
        public bool CanGoToProjectControl
        {
            get => can_go_to_project_control;
            set => SetProperty(ref can_go_to_project_control, value);
        }

        /// <summary>
        ///     Ссылка для перехода к элементу заказа файла в комнате управления заказом
        /// </summary>
        public string LinkToProjectControl
        {
            get => link_to_project_control;
            set => SetProperty(ref link_to_project_control, value);
        }

        /// <summary>
        ///     Команда для открытия окна конфиденциальных переговоров с пользователем
        /// </summary>
        public SyncCommand<int> OpenPrivatCommand { get; }

        /// <summary>
        ///     Команда, которая откроет файл или папку для данного элемента списка
        /// </summary>
        public IAsyncCommand ActivateEntryAsyncCommand { get; }

        /// <summary>
        /// Opens the file through the IO logic's open-with flow. It is created only for files, so
        /// it is null for folders.
        /// </summary>
        public IAsyncCommand OpenWithAsyncCommand { get; }

        /// <summary>
        ///     Команда "Копировать как файл"
        /// </summary>
        public SyncCommand CopyAsFileCommand { get; }

        /// <summary>
        ///     Команда "Копировать как текст"
        /// </summary>
        public SyncCommand CopyPathAsTextCommand { get; }

        /// <summary>
        ///     Команда "Вставить"
        /// </summary>
        public IAsyncCommand PastePathCommand { get; }

        /// <summary>
        ///     Команда "Переименовать"
        /// </summary>
        public IAsyncCommand RenameEntryAsyncCommand { get; }

        /// <summary>
        ///     Команда "Копировать в..."
        /// </summary>
        public IAsyncCommand CopyEntryAsyncCommand { get; }

        /// <summary>
        ///     Команда "Перенести в..."
        /// </summary>
        public IAsyncCommand MoveEntryAsyncCommand { get; }

        /// <summary>
        ///     Команда "Удалить"
        /// </summary>
        public IAsyncCommand DeleteEntryAsyncCommand { get; }

        /// <summary>
        ///     Команда "Посмотреть историю редактирования"
        /// </summary>
        public IAsyncCommand ShowFileEditInfoAsyncCommand { get; }

        /// <summary>
        ///     Команда "Посмотреть историю обращения к файлу"
        /// </summary>
        public IAsyncCommand ShowFileWriteReadInfoAsyncCommand { get; }

        /// <summary>
        ///     Команда "Вернуть предыдущую версию документа"
        /// </summary>
        public IAsyncCommand RestorePreviousVersionAsyncCommand { get; }

        /// <summary>
        ///     Команда для показа свойств папки
        /// </summary>
        public IAsyncCommand FolderPropertiesAsyncCommand { get; }

        /// <summary>
        ///     Команда для перенаправления в комнату управления файлом, расположенным в проекте
        /// </summary>
        public SyncCommand GoToProjectControlCommand { get; }

        /// <summary>
        ///     Конструктор
        /// </summary>
        /// <param name="common_file_system_entry">Сущность представленного в списке файла/папки</param>
        /// <param name="tab">Вкладка</param>
        public FileManagerFilesListItemViewModel(CommonFileSystemEntryFileManager common_file_system_entry, IFileManagerTab tab)
        {
            // Only the tab is null-checked; the entry is dereferenced straight away through
            // IsDirectory, so a null entry fails there with a NullReferenceException.
            this.tab = tab ?? throw new ArgumentNullException(nameof(tab));
            CommonEntry = common_file_system_entry;
            event_aggregator = ContainerLocator.Current.Resolve<IEventAggregator>();
            file_manager_io_logic = ClientLogic.LANROTOFileManager.Instace.FileManagerIOLogic;
            // Folders get only a type label; the icon, both info collections and the file-only
            // commands are built in the else branch.
            if (common_file_system_entry.IsDirectory)
            {
                FileType = "Папка";
            }
            else
            {
                // The icon lookup runs without being awaited, so the constructor returns at once
                // and FileIcon raises its change notification whenever the lookup finishes.
                UpdateFileIconAsync(common_file_system_entry.FullPath).ForgetSafely();
                FileEditInfo = new ObservableCollection<CommonFileEditInfo>();
                FileWriteReadInfo = new ObservableCollection<FileWriteReadInfo>();
                HasFileWriteReadInfo = common_file_system_entry.OpenUsers != null;
                OpenPrivatCommand = new SyncCommand<int>(user_id => LANROTONavigation.Instace.NavigationLogic.OpenPrivate(user_id));
                // These lambdas capture the constructor argument, not the CommonEntry property, so
                // they keep acting on the original entry even if CommonEntry is replaced later.
                ShowFileEditInfoAsyncCommand = new AsyncCommand(async @_ => await UpdateFileEditHistoryAsync(common_file_system_entry.Id.Value));
                ShowFileWriteReadInfoAsyncCommand = new AsyncCommand(async @_ => 
                await UpdateFileWriteReadInfoAsync(common_file_system_entry.OpenUsers));
                string extension = Path.GetExtension(common_file_system_entry.Name);
                // Example: "Report.PDF" gives "PDF", with the dot stripped and the case kept; a
                // name with no extension, or one that is only a dot, gives "Файл".
                FileType = string.IsNullOrWhiteSpace(extension) || extension == "." ? "Файл" : extension.TrimStart('.');
                OpenWithAsyncCommand = new AsyncCommand(async @_ => await file_manager_io_logic.OpenFileWithAsync(common_file_system_entry.FullPath));
            }

            GoToProjectControlCommand = new SyncCommand(GoToProjectControl);

            // Reads CommonEntry only when executed, so unlike the file-only commands it follows
            // the current property value.
            ActivateEntryAsyncCommand = new AsyncCommand(async @_ => await tab.OpenEntryAsync(CommonEntry));

            CopyAsFileCommand = new SyncCommand(() =>
            {
                tab.CopyAsFilePaths();
                FireCostilEvent();
            });

            CopyPathAsTextCommand = new SyncCommand(() =>
            {
                tab.CopyAsTextPaths();
                FireCostilEvent();
            });

            PastePathCommand = new AsyncCommand(async @_ =>
            {
                await file_manager_io_logic.PasteAsync();
                // Each list-changing command publishes the refresh event only after its operation
                // returns, so an exception from the operation skips the publish.
                FireCostilEvent();
            });

            // Rename is disabled while the folder-properties task runs. The CanExecute lambda
            // reads FolderPropertiesAsyncCommand, which is only assigned further down, so it must
            // not be evaluated before the constructor finishes.
            RenameEntryAsyncCommand = new AsyncCommand(async @_ =>
            {
                await file_manager_io_logic.RenameAsync(CommonEntry);
                FireCostilEvent();
            }, @_ => FolderPropertiesAsyncCommand.Task.IsNotRunning);

            CopyEntryAsyncCommand = new AsyncCommand(async @_ =>
            {
                await file_manager_io_logic.CopyAsync();
                FireCostilEvent();
            });

            MoveEntryAsyncCommand = new AsyncCommand(async @_ =>
            {
                await file_manager_io_logic.MoveAsync();
                FireCostilEvent();
            });

            // Delete carries the same guard as rename against a running folder-properties task.
            DeleteEntryAsyncCommand = new AsyncCommand(async @_ =>
            {
                await file_manager_io_logic.DeleteAsync();
                FireCostilEvent();
            }, @_ => FolderPropertiesAsyncCommand.Task.IsNotRunning);

            // Restore and folder properties need a server Id, so entries without one cannot run
            // them.
            RestorePreviousVersionAsyncCommand = new AsyncCommand(@_ => RestorePreviousVersionAsync(), @_ => CommonEntry.Id.HasValue);

            FolderPropertiesAsyncCommand = new AsyncCommand(@_ => ShowFolderPropertiesAsync(), @_ => CommonEntry.Id.HasValue);

            // Also runs for folders; with null OpenUsers it leaves the icon unchanged and only
            // sets HasFileWriteReadInfo to false.
            UpdateFileWriteReadIcon(common_file_system_entry.OpenUsers);
            
            // The link is derived once from the full path at construction and is not recomputed if
            // CommonEntry changes later.
            CreateLinkToProjectControl();
        }

        /// <summary>
        ///     Сообщить, что произошли какие-либо изменения в списке конкретной вкладки
        /// </summary>
        private void FireCostilEvent()
        {
            // Publishes true on the CostilDljaObnovlenii event; what happens next is up to the
            // subscribers.
            event_aggregator.GetEvent<CostilDljaObnovlenii>().Publish(true); //Сделано так, чтобы был отдельный событийный класс
        }

        /// <summary>
        ///     Обработчик команды перехода в Документооборот
        /// </summary>
        private void GoToProjectControl()
        {
            // Uses whatever CreateLinkToProjectControl built; if it returned before building a
            // link, LinkToProjectControl is still null.
            LANROTONavigation.Instace.NavigationLogic.OpenTaldanexUrl(LinkToProjectControl);
        }

        /// <summary>
        /// Создает ссылку для перехода в Документооборот и включает в себя заказчика, название заказа и необходимые каталоги.
        /// Выделяет ключевое название заказа
        /// </summary>
        private void CreateLinkToProjectControl()
        {
            // Splits on single backslashes and drops empty pieces, so leading, trailing or doubled
            // separators do not shift the indexes used below: segments 0 and 1 form the link base,
            // and segment 3 supplies the tail.
            List<string> project_path_catalogues = Regex.Split(CommonEntry.FullPath, @"\\").ToList();
            project_path_catalogues.RemoveAll(s => s == string.Empty);
            string customer_catalogue = string.Empty;
            string order_catalogue = string.Empty;
            string nessesary_catalogues = string.Empty;

            // With fewer than two segments, or a second segment equal to "Документы ГИПа", the row
            // gets no link and CanGoToProjectControl stays false.
            if (project_path_catalogues.Count < 2 || project_path_catalogues[1] == "Документы ГИПа") return;

            //Итак, мы находим заказчика и заказ:
            CanGoToProjectControl = true;
            customer_catalogue = project_path_catalogues[0] + "/";
            order_catalogue = project_path_catalogues[1] + "/";
            // The link already holds the first two segments, each followed by a slash, after the
            // prefix. Every early return below keeps this two-segment link.
            LinkToProjectControl = "taldanex://kit/" + customer_catalogue + order_catalogue;

            if (project_path_catalogues.Count <= 2) return;

            // A third segment equal to "Документация", no fourth segment, or a fourth segment
            // equal to "Аннулировано" all keep the two-segment link.
            if (project_path_catalogues[2] == "Документация") return;

            //Для того, чтобы перейти к папке стадии - необходимо название стадии. Туда и переходим
            if (project_path_catalogues.Count <= 3) return;
            if (project_path_catalogues[3] == "Аннулировано") return;
            // The fourth segment is split on dashes and empty parts are dropped, so doubled dashes
            // yield no blank names.
            List<string> stage_names = project_path_catalogues[3].Split('-').ToList();
            stage_names.RemoveAll(s => s == "");
            string last_stage_name = stage_names.LastOrDefault();
            if (!string.IsNullOrWhiteSpace(last_stage_name) && last_stage_name.Contains("(Изм."))
            {
                stage_names.Remove(stage_names.Last());
                // The regex removes "(Изм", any number of dots, one digit and ")". So "B(Изм.2)"
                // becomes "B", while a two-digit suffix such as "(Изм.12)" does not match and
                // stays in place.
                stage_names.Add(Regex.Replace(last_stage_name, @"\(Изм\.*[0-9]\)", string.Empty));
            }

            string searching_object = string.Empty;
            // The loop starts at 1, so the first dash-separated part is left out. Example:
            // "Cust\Order\Sub\S-A-B(Изм.2)\f.dwg" gives S, A and B, which are joined as "A-B", so
            // the link ends "Cust/Order/A-B". A stage folder with no dash yields an empty tail,
            // and the link ends at "Order/".
            for (int i = 1; i < stage_names.Count; i++)
            {
                string stage_name = stage_names[i];
                searching_object += stage_name + "-";
            }
            searching_object = searching_object.Trim('-');
            nessesary_catalogues = searching_object;

            LinkToProjectControl = "taldanex://kit/" + customer_catalogue + order_catalogue + nessesary_catalogues;
        }

        /// <summary>
        ///     Обновить окно диалога с проверкой имени восстанавливаемого файла
        /// </summary>
        /// <param name="file_name">Имя восстанавливаемого файла</param>
        private async Task<string> CheckFileName(string file_name)
        {
            IPrismDialogLogic prism_dialog_logic = LANROTODialog.Instace.PrismDialogLogic;
            // Prompts for a new name prefilled with the current one and fully selected; the
            // character string and the number are passed to the dialog unchanged.
            IDialogResult result = await prism_dialog_logic.ShowInputEditTextBlackDialog("Имя восстанавливаемого файла превышает допустимую длину.",
                    string.Empty, CancellationToken.None, file_name, TextSelectionType.All, @"*|\/:""<>?", 8000);
            var file_new_name = result.Parameters.GetValue<string>("String1");
            // Blank or null input returns null, which makes the restore loop stop.
            if (string.IsNullOrWhiteSpace(file_new_name)) return null;
            // A name over 244 characters prompts again recursively, prefilled with what was typed,
            // until the user shortens or clears it; a name of exactly 244 characters is accepted.
            if (file_new_name.Length > 244) return await CheckFileName(file_new_name);
            return file_new_name;
        }

        /// <summary>
        ///     Показать изображение действительное для файла
        /// </summary>
        /// <param name="full_path">Полный путь файла</param>
        private async Task UpdateFileIconAsync(string full_path)
        {
            var current_ext = Path.GetExtension(full_path);
            // The icon is chosen by extension only, so every file with the same extension is shown
            // with the image looked up for it.
            FileIcon = await file_manager_io_logic.GetFileIconAsync(current_ext);
        }

        /// <summary>
        ///     Обновить иконку, означающую сохранение или обращение к файлу
        /// </summary>
        /// <param name="open_users_c">Список открывающих пользователей</param>
        private void UpdateFileWriteReadIcon(CommonFileSystemEntryFileManager.OpenUsersC[] open_users_c)
        {
            // If any open user has write access the icon is file_write, otherwise file_read; an
            // empty array still counts as info present and shows file_read.
            if (open_users_c != null)
                FileWriteReadIcon = open_users_c.Any(u => u.VFSFileAccess.IsWriteAccess()) ? IconType.file_write : IconType.file_read;
            HasFileWriteReadInfo = open_users_c != null;
        }

        /// <summary>
        /// Обновить информацию о сохранении или обращении файла
        /// </summary>
        /// <param name="open_users_c">Список пользователей, открывающих файл</param>
        private async Task UpdateFileWriteReadInfoAsync(CommonFileSystemEntryFileManager.OpenUsersC[] open_users_c)
        {
            if (open_users_c == null) return;
            List<FileWriteReadInfo> temp = new List<FileWriteReadInfo>();
            // Users are resolved one at a time with a single GeneralInfoLogic instance, which is
            // disposed after the loop.
            using (IGeneralInfoLogic general_info_logic = CoreLogicFactory.Instance.GeneralInfoLogic)
            {
                foreach (CommonFileSystemEntryFileManager.OpenUsersC user in open_users_c)
                {
                    CommonUser common_user = await general_info_logic.GetUserByIdAsync(user.IdUser);
                    temp.Add(new FileWriteReadInfo(user.VFSFileAccess, common_user));
                }
            }
            // Results are sorted into a temporary array first, so the bound list keeps its old
            // contents until every lookup finishes. The order is AccessIcon descending, then
            // surname ascending.
            FileWriteReadInfo[] temp_ordered = temp.OrderByDescending(u => u.AccessIcon).ThenBy(u => u.User.User.Surname).ToArray();
            FileWriteReadInfo.Clear();
            FileWriteReadInfo.AddRange(temp_ordered);
        }

        /// <summary>
        ///     Обновить всплывающее окно с историей редактирования
        /// </summary>
        /// <param name="file_id">Идентификатор файла</param>
        private async Task UpdateFileEditHistoryAsync(int file_id)
        {
            // The searching message and the busy flag are set before the server call. Afterwards
            // the busy flag drops, and the message changes to "Список пуст" only when nothing came
            // back; otherwise it stays as set here.
            UpdatingMessage = "Поиск";
            Updating = true;
            CommonFileEditInfo[] file_edit_info = await tab.ServerLogic.GetCommonFileEditInfoAsync(file_id);
            FileEditInfo.Clear();
            FileEditInfo.AddRange(file_edit_info);
            Updating = false;
            if (file_edit_info.Length == 0) UpdatingMessage = "Список пуст";
        }

        /// <summary>
        ///     Восстановить предыдущую версию файла
        /// </summary>
        private async Task RestorePreviousVersionAsync()
        {
            IFileManagerLogic file_manager_logic = CoreLogicFactory.Instance.FileManagerLogic;
            try
            {
                // The call is wrapped by ClientExceptionHandler; a null result skips the dialog
                // and the refresh event.
                CommonFileEditInfo[] file_editions_info = await ClientExceptionHandler.HandleMethodExceptions(file_manager_logic.GetPreviousVersionsAsync(CommonEntry.Id.Value));
                if(file_editions_info != null)
                {
                    DialogParameters parameters = new DialogParameters { { "Object1", CommonEntry }, { "Array1", file_editions_info } };
                    IDialogResult result = await LANROTODialog.Instace.PrismDialogLogic.ShowExternalDialog("DialogRestorePreviousVersionView", CancellationToken.None, parameters);
                    // Any result other than OK with parameters, or a missing dictionary under
                    // "Array1", ends the method without restoring anything or publishing.
                    if (result.Result != ButtonResult.OK || result.Parameters == null) return;
                    if (!result.Parameters.TryGetValue<Dictionary<int, string>>("Array1", out var parameter_value)) return;
                    foreach (KeyValuePair<int, string> entry_new_name in parameter_value)
                    {
                        // This is a break, not a continue: the first negative key or blank name
                        // stops the loop and skips the remaining entries, though the refresh event
                        // still fires afterwards.
                        if (entry_new_name.Key < 0 || string.IsNullOrWhiteSpace(entry_new_name.Value)) break;
                        string new_file_name = entry_new_name.Value;
                        // Names of 244 characters or more go through CheckFileName, and clearing
                        // the name in that dialog stops the loop.
                        if (new_file_name.Length >= 244)
                        {
                            new_file_name = await CheckFileName(entry_new_name.Value);
                            if (string.IsNullOrWhiteSpace(new_file_name)) break;
                        }
                        

                        // Restores using the chosen name and the dictionary key, with each call
                        // wrapped separately by the exception handler.
                        await ClientExceptionHandler.HandleMethodExceptions(tab.ServerLogic.RestorePreviousVersionAsync(new_file_name, entry_new_name.Key));
                    }
                    FireCostilEvent();
                }
            }
            finally
            {
                // Disposing in finally covers normal completion, early returns and exceptions
                // alike.
                file_manager_logic?.Dispose();
            }
        }

        /// <summary>
        ///     Показать диалоговое окно со свойствами папки
        /// </summary>
        private async Task ShowFolderPropertiesAsync()
        {
            // Passes the entry as "Object1" and ignores the dialog result; while the dialog runs,
            // rename and delete are disabled by their CanExecute guards.
            DialogParameters parameters = new DialogParameters { { "Object1", CommonEntry } };
            await LANROTODialog.Instace.PrismDialogLogic.ShowExternalDialog("DialogFolderPropertiesView", CancellationToken.None, parameters);
        }
    }
}
