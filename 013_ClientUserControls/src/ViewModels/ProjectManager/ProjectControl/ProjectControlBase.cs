using ClientCommand;
using ClientUserControls.Models.ProjectManager.ProjectControl;
using ClientExtensions.AbstractClasses;
using ClientExtensions.Models;
using ClientExtensions.Types;
using Extensions;
using Extensions.CommonTypes;
using Extensions.CommonTypes.ProjectKit;
using Extensions.CommonTypes.ProjectType;
using Extensions.Exceptions.Net;
using Extensions.Interfaces.Logic.MainServer;
using Extensions.Logger;
using ClientLogic;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Windows;
using System.Windows.Controls;
using ClientExtensions;

namespace ClientUserControls.ViewModels.ProjectManager.ProjectControl
{
    public class ProjectControlBase : BindableValidableBase
    {
        /// <summary>
        /// Тип элемента в коллекции которая хранит набор Комплектов и Разделительных элементов
        /// </summary>
        private ProjectControlKitType type;
        /// <summary>
        /// Название Этапа
        /// </summary>
        private string stage_name;
        /// <summary>
        /// Порядковый номер Этапа
        /// </summary>
        private int stage_index;
        /// <summary>
        /// Порядковый номер комплекта внутри Этапа
        /// </summary>
        private ushort kit_index;
        /// <summary>
        /// Номер изменения, дополнения
        /// </summary>
        private int? change_number;
        /// <summary>
        /// Отображать элемент в View
        /// </summary>
        private bool is_visible;
        /// <summary>
        /// СОдержит Этап к которому принадлежит Комплект
        /// </summary>
        private CommonProjectStage stage;
        /// <summary>
        /// Ид родительского комплекта
        /// </summary>
        private int? id_parent;
        /// <summary>
        /// Ид набора через разделительный элемент
        /// </summary>
        private int? id_parent_separator;
        /// <summary>
        /// Пользователь имеет доступ к папке, в которой лежит раздел проекта
        /// </summary>
        private bool can_travel_to_kit_folder;
        /// <summary>
        /// Пользователь может удалить комплект
        /// </summary>
        private bool can_be_deleted;
        /// <summary>
        /// Пользователь может вернуть комплект на доработку. Когда Комплект в статусе "На согласовании"
        /// </summary>
        private bool can_be_returned;
        /// <summary>
        /// Пользователь может создать Изменение или Дополнение
        /// </summary>
        private bool can_create_change;
        /// <summary>
        /// Пользователь может возобновить остановленный комплект
        /// </summary>
        private bool can_be_resumed;
        /// <summary>
        /// Пользователь может редактировать исполнителя комплекта
        /// </summary>
        private bool can_edit_executor;
        /// <summary>
        /// Пользователь может инициировать процесс согласования комплекта
        /// </summary>
        private bool can_edit_matching_user;
        /// <summary>
        /// Пользователь может скачать документы из комплекта, при условии что комплект в статусе Согласовано
        /// </summary>
        private bool can_download_documentation;
        /// <summary>
        /// Пользователь может загружать документы в комплект и отправлять их на согласование
        /// </summary>
        private bool can_match_kit;
        /// <summary>
        /// Содержит обозначение комплекта (шифр, код)
        /// </summary>
        private string code;
        /// <summary>
        /// Содержит название комплекта
        /// </summary>
        private string name;
        /// <summary>
        /// Пользователь может вызывать окно истории редактирования
        /// </summary>
        private bool edit_history_visible;
        /// <summary>
        /// Пользователь может вызывать окно истории согласовения
        /// </summary>
        private bool matching_history_visible;
        /// <summary>
        /// Содержит плановый срок согласования комплекта
        /// </summary>
        private string planned_term;
        /// <summary>
        /// Указывает что ссылка(контейнер) на объект параметров комплекта построен(а)
        /// </summary>
        private bool is_navigated;
        /// <summary>
        /// Пользователь может перевести комлект в стасус "Приостановлен"
        /// </summary>
        private bool can_be_stoped;
        /// <summary>
        /// Содержит информацию о предыдущих ответственных исполнителях комплекта (устаревший, без функционала)
        /// </summary>
        private ObservableCollection<ProjectControlUser> old_executors_list;
        /// <summary>
        /// Выбран или нет (устаревший, без функционала)
        /// </summary>
        private bool is_selected;
        /// <summary>
        /// Содержит данные о согласованиях документов, согласованиях комплекта и его статусах
        /// </summary>
        private ObservableCollection<CommonApprovalKitHistory> approval_history_list;
        /// <summary>
        /// Выбран или нет (устаревший, без функционала)
        /// </summary>
        public bool IsSelected
        {
            get => this.is_selected;
            set => SetProperty(ref this.is_selected, value);
        }
        /// <summary>
        /// Содержит плановый срок согласования комплекта
        /// </summary>
        public string PlannedTerm
        {
            get => this.planned_term;
            // PlannedTerm keeps at most 10 characters; a null value reaches TruncateRight as is,
            // so its null handling decides what is stored.
            set => SetProperty(ref planned_term, value.TruncateRight(10, string.Empty));
        }
        /// <summary>
        /// Содержит данные о согласованиях документов, согласованиях комплекта и его статусах
        /// </summary>
        public ObservableCollection<CommonApprovalKitHistory> ApprovalHistoryList
        {
            get { return this.approval_history_list; }
            set { SetProperty(ref this.approval_history_list, value); }
        }
        /// <summary>
        /// Пользователь может вызывать окно истории согласовения
        /// </summary>
        public bool MatchingHistoryVisible
        {
            get { return this.matching_history_visible; }
            set { SetProperty(ref this.matching_history_visible, value); }
        }
        /// <summary>
        /// Содержит информацию о предыдущих ответственных исполнителях комплекта (устаревший, без функционала)
        /// </summary>
        public ObservableCollection<ProjectControlUser> OldExecutorsList
        {
            get { return this.old_executors_list; }
            set { SetProperty(ref this.old_executors_list, value); }
        }
        /// <summary>
        /// Коллекция пользователей выбранных для назначения в качестве ответсвенного для согласования комплекта
        /// </summary>
        public ObservableCollection<ProjectControlUser> AllUsersForResponsibleColumnCollection
        {
            get { return this.all_users_for_responsible_column_collection; }
            set { SetProperty(ref this.all_users_for_responsible_column_collection, value); }
        }
        private ObservableCollection<ProjectControlUser> all_users_for_matching_column_collection = new ObservableCollection<ProjectControlUser>();
        /// <summary>
        /// Коллекция пользователей выбранных для согласования комплекта
        /// </summary>
        public ObservableCollection<ProjectControlUser> AllUsersForMatchingColumnCollection
        {
            get { return this.all_users_for_matching_column_collection; }
            set { SetProperty(ref this.all_users_for_matching_column_collection, value); }
        }
        private ObservableCollection<ProjectControlUser> all_users_for_executors_column_collection = new ObservableCollection<ProjectControlUser>();
        /// <summary>
        /// Коллекция пользователей выбранных для назначения в качестве исполнителя комплекта
        /// </summary>
        public ObservableCollection<ProjectControlUser> AllUsersForExecutorsColumnCollection
        {
            get { return this.all_users_for_executors_column_collection; }
            set { SetProperty(ref this.all_users_for_executors_column_collection, value); }
        }
        private ObservableCollection<ProjectControlUser> all_users_for_responsible_column_collection = new ObservableCollection<ProjectControlUser>();
        /// <summary>
        /// Содержит данные о создателе комплекта
        /// </summary>
        public ProjectControlUser LoaderUser
        {
            get { return this.loader_user; }
            set { SetProperty(ref this.loader_user, value); }
        }
        private ProjectControlUser loader_user;
        /// <summary>
        /// Пользователь может вызывать окно истории редактирования
        /// </summary>
        public bool EditHistoryVisible
        {
            get { return this.edit_history_visible; }
            set { SetProperty(ref this.edit_history_visible, value); }
        }

        /// <summary>
        /// The pattern requires the last character to be neither a dot, a pipe nor whitespace;
        /// inside the brackets the pipe is a literal character, not an alternation.
        /// </summary>
        [RegularExpression(@".*[^\.|\s]$", ErrorMessage = "Точка или пробел в конце обозначения(шифра) запрещена")]
        /// <summary>
        /// Содержит обозначение комплекта (шифр, код)
        /// </summary>
        public string Code
        {
            get { return this.code; }
            set
            {
                // Null, empty and whitespace-only input all collapse to an empty string, so Code
                // is never stored as null through this setter.
                if (String.IsNullOrWhiteSpace(value))
                {
                    SetProperty(ref code, String.Empty);
                }
                else
                {
                    // Truncation to 50 characters happens before quotes are removed, so a value
                    // with quotes can end up shorter than 50.
                    SetProperty(ref code, value.TruncateRight(50, "").Replace("\"", ""));
                }
                // Validation runs after every assignment, including the empty-string branch, so
                // HasErrors follows the stored value rather than the raw input.
                ValidateAsync(Code, nameof(Code));
            }
        }
        /// <summary>
        /// Указывает что ссылка(контейнер) на объект параметров комплекта построен(а)
        /// </summary>
        public bool IsNavigated
        {
            get { return this.is_navigated; }
            set { SetProperty(ref this.is_navigated, value); }
        }
        /// <summary>
        /// Содержит название комплекта
        /// </summary>
        public string Name
        {
            get { return this.name; }
            set
            {
                // Same normalisation as Code: blank input becomes an empty string, never null.
                if (String.IsNullOrWhiteSpace(value))
                {
                    SetProperty(ref name, String.Empty);
                }
                else
                {
                    // Name allows up to 500 characters, then double quotes are stripped.
                    SetProperty(ref name, value.TruncateRight(500, "").Replace("\"", ""));
                }

                ValidateAsync(Name, nameof(Name));
            }
        }
        /// <summary>
        /// Пользователь может инициировать процесс согласования документа
        /// </summary>
        public bool CanMatchKit
        {
            get { return this.can_match_kit; }
            set { SetProperty(ref this.can_match_kit, value); }
        }
        /// <summary>
        /// Пользователь может скачать документы из комплекта, при условии что комплект в статусе Согласовано
        /// </summary>
        public bool CanDownloadDocumentation
        {
            get { return this.can_download_documentation; }
            set { SetProperty(ref this.can_download_documentation, value); }
        }
        /// <summary>
        /// Пользователь может инициировать процесс согласования комплекта
        /// </summary>
        public bool CanEditMatchingUser
        {
            get { return this.can_edit_matching_user; }
            set { SetProperty(ref this.can_edit_matching_user, value); }
        }
        /// <summary>
        /// Kept separately from CanEditMatchingUser, so the two flags can differ for the same kit.
        /// </summary>
        private bool can_edit_matching_user_local = false;
        /// <summary>
        /// Пользователь может инициировать процесс согласования комплекта
        /// </summary>
        public bool CanEditMatchingUserLocal
        {
            get { return this.can_edit_matching_user_local; }
            set { SetProperty(ref this.can_edit_matching_user_local, value); }
        }
        private bool can_replace_matching_user = false;
        /// <summary>
        /// Пользователь может инициировать процесс согласования комплекта
        /// </summary>
        public bool CanReplaceMatchingUser
        {
            get { return this.can_replace_matching_user; }
            set { SetProperty(ref this.can_replace_matching_user, value); }
        }
        /// <summary>
        /// Пользователь может редактировать исполнителя комплекта
        /// </summary>
        public bool CanEditExecutor
        {
            get { return this.can_edit_executor; }
            set { SetProperty(ref this.can_edit_executor, value); }
        }
        /// <summary>
        /// Пользователь может возобновить остановленный комплект
        /// </summary>
        public bool CanBeResumed
        {
            get { return this.can_be_resumed; }
            set { SetProperty(ref this.can_be_resumed, value); }
        }
        /// <summary>
        /// Пользователь может создать Изменение или Дополнение
        /// </summary>
        public bool CanCreateChange
        {
            get { return this.can_create_change; }
            set { SetProperty(ref this.can_create_change, value); }
        }
        /// <summary>
        /// Содержит Этап к которому принадлежит Комплект
        /// </summary>
        public CommonProjectStage Stage
        {
            get { return this.stage; }
            set { SetProperty(ref this.stage, value); }
        }
        /// <summary>
        /// Название Этапа
        /// </summary>
        public string StageName
        {
            get { return this.stage_name; }
            set { SetProperty(ref this.stage_name, value); }
        }
        /// <summary>
        /// Порядковый номер Этапа
        /// </summary>
        public int StageIndex
        {
            get { return this.stage_index; }
            set { SetProperty(ref this.stage_index, value); }
        }
        /// <summary>
        /// Порядковый номер комплекта внутри Этапа
        /// </summary>
        public ushort KitIndex
        {
            get { return this.kit_index; }
            set { SetProperty(ref this.kit_index, value); }
        }
        /// <summary>
        /// Номер изменения, дополнения
        /// </summary>
        public int? ChangeNumber
        {
            get { return this.change_number; }
            set { SetProperty(ref this.change_number, value); }
        }
        /// <summary>
        /// Ид родительского комплекта
        /// </summary>
        public int? IdParent
        {
            get { return this.id_parent; }
            set { SetProperty(ref this.id_parent, value); }
        }
        /// <summary>
        /// Тип элемента в коллекции которая хранит набор Комплектов и Разделительных элементов
        /// </summary>
        public ProjectControlKitType Type
        {
            get { return this.type; }
            set { SetProperty(ref this.type, value); }
        }
        /// <summary>
        /// Отображать элемент в View
        /// </summary>
        public bool IsVisible
        {
            get { return this.is_visible; }
            set { SetProperty(ref this.is_visible, value); }
        }
        /// <summary>
        /// Ид набора через разделительный элемент
        /// </summary>
        public int? IdParentSeparator
        {
            get { return this.id_parent_separator; }
            set { SetProperty(ref this.id_parent_separator, value); }
        }
        /// <summary>
        /// Пользователь имеет доступ к папке, в которой лежит раздел проекта
        /// </summary>
        public bool CanTravelToKitFolder
        {
            get { return this.can_travel_to_kit_folder; }
            set { SetProperty(ref this.can_travel_to_kit_folder, value); }
        }
        /// <summary>
        /// Пользователь может удалить комплект
        /// </summary>
        public bool CanBeDeleted
        {
            get { return this.can_be_deleted; }
            set { SetProperty(ref this.can_be_deleted, value); }
        }
        /// <summary>
        /// Пользователь может вернуть комплект на доработку. Когда Комплект в статусе "На согласовании"
        /// </summary>
        public bool CanBeReturned
        {
            get { return this.can_be_returned; }
            set { SetProperty(ref this.can_be_returned, value); }
        }
        /// <summary>
        /// Пользователь может перевести комлект в стасус "Приостановлен"
        /// </summary>
        public bool CanBeStoped
        {
            get { return this.can_be_stoped; }
            set { SetProperty(ref this.can_be_stoped, value); }
        }

        internal ProjectControlModel Model
        {
            get => model;
            set => SetProperty(ref model, value);
        }
        /// <summary>
        /// The edit and create rights are copied from the model once by derived types; later
        /// changes in the model are not reflected here.
        /// </summary>
        bool can_user_edit;
        bool can_user_create;

        public bool CanUserEdit
        {
            get { return this.can_user_edit; }
            set { SetProperty(ref this.can_user_edit, value); }
        }

        public bool CanUserCreate
        {
            get { return this.can_user_create; }
            set { SetProperty(ref this.can_user_create, value); }
        }
        /// <summary>
        /// True means no unsaved edit is pending in the cell; derived rows clear it while input is
        /// in progress.
        /// </summary>
        bool edit_code_result_saved;
        bool edit_name_result_saved;
        public bool EditCodeResultSaved
        {
            get { return this.edit_code_result_saved; }
            set { SetProperty(ref this.edit_code_result_saved, value); }
        }
        public bool EditNameResultSaved
        {
            get { return this.edit_name_result_saved; }
            set { SetProperty(ref this.edit_name_result_saved, value); }
        }
        ProjectControlModel model;
        public SyncCommand CancelEditCodeCommand { get; internal set; }
        public SyncCommand CancelEditNameCommand { get; internal set; }

        /// <summary>
        /// When stage or model is null the object stays with default values: invisible, no stage
        /// name, and both Saved flags false.
        /// </summary>
        internal ProjectControlBase(ProjectControlModel model, CommonProjectStage stage)
        {
            Model = model;
            Stage = stage;

            if (Stage == null || Model == null)
                return;

            IsVisible = true;
            // StageIndex comes from the stage order number so rows of one stage sort together.
            StageIndex = Stage.OrderNumber;

            // If the stage has no end date the interpolated date part is empty, giving text like
            // "Name" (Cрок этапа - ).
            StageName = $"\"{Stage.StageName}\" (Cрок этапа - {Stage.EndDate?.Date.ToShortDateString()})";

            EditCodeResultSaved = true;
            EditNameResultSaved = true;

        }
    }
}
