/*
 * A Prism dialog view model that lists a project's kits and shows their approval and upload
 * history. On initialization it reads a ProjectControlModel from the dialog parameters and builds
 * one ProjectControlKit per non-empty kit. Selecting a kit rebuilds the upload-history rows from
 * that kit's loader and former executors. Two search boxes filter the kit list by setting each
 * kit's IsVisible. Their commands only start or restart a timer interrupter, and each interrupter
 * was created with the matching search method as its action. A copy command puts an approval
 * comment on the clipboard.
 */
using ClientCommand;
using ClientDialogControl.Extentions;
using ClientExtensions.Helpers.Timers.ActionInterrupters;
using ClientProjectControl.CommonItems;
using ClientProjectControl.Models;
using Extensions;
using Extensions.CommonTypes.ProjectKit;
using Prism.Services.Dialogs;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace ClientProjectControl.Dialogs.ViewModels
{
    public class DialogKitHistoryViewModel : PrismDialogBase
    {
        private bool is_loading;
        public bool IsLoading
        {
            get => is_loading;
            set => SetProperty(ref is_loading, value);
        }

        private ObservableCollection<ProjectControlKit> kits;
        public ObservableCollection<ProjectControlKit> Kits
        {
            get => kits;
            set => SetProperty(ref kits, value);
        }

        private ProjectControlKit selected_item;
        public ProjectControlKit SelectedItem
        {
            get => selected_item;
            set
            {
                // History rows are rebuilt only for a non-null selection, so clearing the
                // selection leaves the previous kit's rows in place.
                SetProperty(ref selected_item, value);
                if (selected_item != null)
                {
                    SetUploadHistory();
                }
            }
        }

        private ProjectControlModel Model { get; set; }

        private string search_kit_string;
        public string SearchKitString
        {
            get => search_kit_string;
            set => SetProperty(ref search_kit_string, value);
        }

        /// <summary>
        /// Built in the constructor with StartKitSearch as its action and restarted by
        /// StartKitSearchCommand, so filtering runs from the interrupter rather than directly from
        /// the command.
        /// </summary>
        private readonly ITimerActionInterrupter kit_search_interrupter;

        private string search_history_string;
        public string SearchHistoryString
        {
            get => search_history_string;
            set => SetProperty(ref search_history_string, value);
        }

        /// <summary>
        /// Read only by StartHistorySearch: 0 matches approval-history authors, any other value
        /// matches the loader and former executors.
        /// </summary>
        public int SelectedTabIndex { get; set; }

        private ObservableCollection<TwoStringRecord> upload_history_collection;
        public ObservableCollection<TwoStringRecord> UploadHistoryCollection
        {
            get => upload_history_collection;
            set => SetProperty(ref upload_history_collection, value);
        }

        public SyncCommand<CommonApprovalKitHistory> CopyCommentCommand { get; }
        public SyncCommand StartKitSearchCommand { get; }
        public SyncCommand StartHistorySearchCommand { get; }

        private readonly ITimerActionInterrupter history_search_interrupter;

        public DialogKitHistoryViewModel() : base()
        {
            UploadHistoryCollection = new ObservableCollection<TwoStringRecord>();
            Kits = new ObservableCollection<ProjectControlKit>();
            kit_search_interrupter = TimerActionInterrupter.GetDispatcherTimerActionInterrupter(StartKitSearch);
            history_search_interrupter = TimerActionInterrupter.GetDispatcherTimerActionInterrupter(StartHistorySearch);
            DesiredSizePercentage = new System.Tuple<double, double>(80, 60);
            CopyCommentCommand = new SyncCommand<CommonApprovalKitHistory>(CopyComment);
            StartKitSearchCommand = new SyncCommand(() => kit_search_interrupter.StartOrRestartTimer());
            StartHistorySearchCommand = new SyncCommand(() => history_search_interrupter.StartOrRestartTimer());
        }

        /// <summary>
        /// The first row is always the last documentation load, using a placeholder name when
        /// LoaderUser is null. It is followed by one row per former executor in list order, or a
        /// single placeholder row when that list is null or empty. For example, a kit with a loader
        /// and two former executors yields three rows.
        /// </summary>
        private void SetUploadHistory()
        {
            UploadHistoryCollection.Clear();
            UploadHistoryCollection.Add(new TwoStringRecord()
            {
                UserName = SelectedItem.LoaderUser != null ? SelectedItem.LoaderUser.User.FullName : "Нет данных",
                Action = "Последняя загрузка документации"
            });

            if (SelectedItem.OldExecutorsList == null || SelectedItem.OldExecutorsList.Count == 0)
            {
                UploadHistoryCollection.Add(new TwoStringRecord()
                {
                    UserName = "Нет данных",
                    Action = "Редактирование комплекта"
                });
            }
            else
            {
                foreach (var user in SelectedItem.OldExecutorsList)
                {
                    UploadHistoryCollection.Add(new TwoStringRecord()
                    {
                        UserName = user.User.FullName,
                        Action = "Редактирование комплекта"
                    });
                }
            }
        }

        private void StartKitSearch()
        {
            // The countdown started by the command is stopped before filtering, so the pending run
            // is consumed here.
            kit_search_interrupter.StopTimer();
            // Null, empty or whitespace-only input resets every kit to visible.
            if (string.IsNullOrWhiteSpace(SearchKitString))
            {
                foreach (var kit in Kits)
                {
                    kit.IsVisible = true;
                }
            }
            else
            {
                foreach (var kit in Kits)
                {
                    // Lowercasing both sides makes the substring test case-insensitive, so "ar"
                    // matches a code such as "AR-01". A kit stays visible if either its code or
                    // its name matches.
                    bool contains_code = kit.KitCode.ToLower().Contains(SearchKitString.ToLower());
                    bool contains_name = kit.KitName.ToLower().Contains(SearchKitString.ToLower());
                    kit.IsVisible = contains_code || contains_name;
                }
            }
        }

        private void StartHistorySearch()
        {
            history_search_interrupter.StopTimer();
            // Both searches write the same IsVisible flag, so whichever search runs last decides
            // what is shown.
            if (string.IsNullOrWhiteSpace(SearchHistoryString))
            {
                foreach (var kit in Kits)
                {
                    kit.IsVisible = true;
                }
            }
            else
            {
                foreach (var kit in Kits)
                {
                    bool contains_user = false;
                    if (SelectedTabIndex == 0) //история согласования
                    {
                        contains_user = kit.ApprovalHistoryList.Any(history => history.CommonUser.FullNameLong.ToLower().Contains(SearchHistoryString.ToLower()));
                    }
                    else //история выгрузок
                    {
                        // && binds tighter than ||, so a null OldExecutorsList falls through to
                        // the loader check instead of throwing.
                        contains_user = kit.OldExecutorsList != null && kit.OldExecutorsList.Any(user => user.User.FullNameLong.ToLower().Contains(SearchHistoryString.ToLower())) || 
                            kit.LoaderUser != null && kit.LoaderUser.User.FullNameLong.ToLower().Contains(SearchHistoryString.ToLower());
                    }
                    // Comments are searched in the approval history on either tab, so a comment
                    // hit shows the kit even when no user matches.
                    bool contains_comment = kit.ApprovalHistoryList.Any(history => history.Comment.ToLower().Contains(SearchHistoryString.ToLower()));
                    kit.IsVisible = contains_user || contains_comment;
                }
            }
        }

        private void CopyComment(CommonApprovalKitHistory history)
        {
            Clipboard.Clear();
            // With either Ctrl key held, the copied text is "FullName(DateTime)", then a newline,
            // then the comment. Otherwise only the comment is copied.
            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
            {
                string text = $"{history.CommonUser.FullName}({history.DateTime}){System.Environment.NewLine}{history.Comment}";
                Clipboard.SetText(text);
            }
            else
            {
                Clipboard.SetText(history.Comment);
            }
            // Flush keeps the copied text on the clipboard after this application closes.
            Clipboard.Flush();
        }

        protected override void InitializeContent()
        {
            IsLoading = true;
            // The model must arrive under the "Object1" key as a ProjectControlModel. Otherwise
            // the dialog ends with Abort before any title or kit list is set.
            if (Parameters.TryGetValue("Object1", out ProjectControlModel model))
            {
                Model = model;
            }
            else
            {
                End(ButtonResult.Abort);
                return;
            }

            Title = "История комплектов проекта - " + Model.Project.ShortName;

            Kits.Clear();
            // Empty kits are skipped. Each wrapper starts its InitializeAsync without awaiting it,
            // so IsLoading turns false while kit data may still be loading.
            foreach (var kit in Model.Kits.Where(kit => !kit.IsEmpty))
            {
                var new_kit = new ProjectControlKit(Model, kit.Stage, kit.Kit);
                new_kit.InitializeAsync().ForgetSafely();
                Kits.Add(new_kit);
            }
            IsLoading = false;
        }
    }
}
