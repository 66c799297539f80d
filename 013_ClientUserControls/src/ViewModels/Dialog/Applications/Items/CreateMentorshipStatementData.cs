/*
 * Dialog model for a mentorship statement: besides the common fields it needs a mentor category
 * and the beginner user, picked from a live user search. Keystrokes restart a 500 ms
 * DispatcherTimer, so one server search runs only after typing pauses; each non-blank query gets a
 * fresh cancellation source, and a search still marked as running is cancelled. Results keep only
 * users whose department is known and not flagged IsNotDevelopers. Date, type and category changes
 * recalculate the shown total time. Dispose releases the general-info logic and unhooks the timer,
 * and CreateStatementInfo calls it when the dialog switches to another type.
 */
namespace ClientUserControls.ViewModels.Dialog.Applications.Items
{
    using ClientCommand;
    using ClientExtensions.Helpers.Attributes;
    using CoreLogicC;
    using Extensions;
    using Extensions.CommonTypes.Analytics;
    using Extensions.CommonTypes.GeneralType;
    using Extensions.Enums.BackEnd;
    using Extensions.Interfaces.Logic.MainServer;
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel.DataAnnotations;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Threading;
    using ClientExtensions.AbstractClasses;
    using ClientLogic.PublicLogic;
    using ClientExtensions.Types;
    using ClientExtensions.Helpers.Attributes.Statements;
    using Prism.Commands;
    using ClientExtensions.Helpers;


    /// <summary>
    /// Создание заявления на наставничество
    /// </summary>
    public sealed class CreateMentorshipStatementData : CreateStatementData, IDisposable
    {
        /// <summary>
        /// Taken once in the constructor and used by every search; Dispose releases it.
        /// </summary>
        private readonly IGeneralInfoLogic general_info_logic;


        #region VARIABLES
        /// <summary>
        /// Debounce timer: started by SearchUsers and stopped by each new keystroke or by its own
        /// first tick, so each pause in typing fires one search.
        /// </summary>
        private DispatcherTimer timer;
        /// <summary>
        /// Token source for the running search; a new one is created for each non-blank query.
        /// </summary>
        private CancellationTokenSource cancel_search;
        #endregion

        /// <summary>
        /// Выбранный тип заявления
        /// </summary>
        public override StatementType SelectedStatementHolder
        {
            // The type lives in this class's own field and the base accessors are not called, so
            // base code that reads SelectedStatementHolder gets this value through the override.
            get => selected_statement_type;

            set
            {
                if (selected_statement_type == value)
                    return;

                selected_statement_type = value;

                RaisePropertyChanged(nameof(SelectedStatementHolder));

                // Only the total time is recalculated on a type change; Notation is not
                // revalidated here.
                GeneralClass.ForgetSafely(TotalCalculationTimeAsync());
            }
        }


        private StatementType selected_statement_type;

        /// <summary>
        /// Дата начала
        /// </summary>
        [Required(ErrorMessage = "Выберите дату")]
        [DateComparison(nameof(SelectedEndDate), ComparisonType.LessThan, true, ErrorMessage = "Дата или время создания заявления не может быть позже или равна дате завершения заявления")]
        public override DateTime SelectedStartDate
        {
            get => selected_start_date;
            set
            {
                selected_start_date = value;

                GeneralClass.ForgetSafely(TotalCalculationTimeAsync());

                RaisePropertyChanged(nameof(SelectedStartDate));
                Validate(SelectedStartDate, nameof(SelectedStartDate));
                Validate(SelectedEndDate, nameof(SelectedEndDate));
            }
        }
        /// <summary>
        /// This shadows the base field. The base constructor initializes only its own field, so
        /// this constructor sets this one.
        /// </summary>
        private DateTime selected_start_date;

        /// <summary>
        /// Дата конца
        /// </summary>
        [Required(ErrorMessage = "Выберите дату")]
        [DateComparison(nameof(SelectedStartDate), ComparisonType.MoreThan, true, ErrorMessage = "Дата или время завершения заявления не может быть раньше или равна дате создания заявления")]
        [MentorshipDateRestriction(nameof(SelectedStartDate), ErrorMessage = "Наставничество можно оформить минимум на последний день месяца, в течении 100 дней")]
        public override DateTime SelectedEndDate
        {
            get => selected_end_date;
            set
            {
                // Besides the order check, MentorshipDateRestriction measures the end against
                // SelectedStartDate, which is why a change to either date revalidates both.
                selected_end_date = value;

                GeneralClass.ForgetSafely(TotalCalculationTimeAsync());

                RaisePropertyChanged(nameof(SelectedEndDate));
                Validate(SelectedEndDate, nameof(SelectedEndDate));
                Validate(SelectedStartDate, nameof(SelectedStartDate));
            }
        }

        private DateTime selected_end_date;

        /// <summary>
        /// Квалификации наставника
        /// </summary>
        public ObservableCollection<EngineerCategory> EngineerCategories { get; private set; }

        /// <summary>
        /// Выбранная категория наставника
        /// </summary>
        [RequiredEnum(ErrorMessage = "Выберите категорию")]
        public EngineerCategory SelectedEngineerCategory
        {
            get => selected_engineer_category;
            set
            {
                if (selected_engineer_category == value)
                    return;

                // RequiredEnum rejects the default value, and HasError separately treats category
                // 0 as missing.
                selected_engineer_category = value;

                GeneralClass.ForgetSafely(TotalCalculationTimeAsync());

                RaisePropertyChanged(nameof(SelectedEngineerCategory));
                ValidateAsync(SelectedEngineerCategory, nameof(SelectedEngineerCategory));
            }
        }

        private EngineerCategory selected_engineer_category;

        /// <summary>
        /// Найденные пользователи
        /// </summary>
        public ObservableCollection<CommonUser> Users { get; set; }

        /// <summary>
        /// Выбранный пользователь, на кого берут наставничество
        /// </summary>
        [Required(ErrorMessage = "Выберите пользователя")]
        public CommonUser SelectedBeginnerUser
        {
            get => selected_beginner_user;
            set
            {
                if (selected_beginner_user == value)
                    return;

                selected_beginner_user = value;

                RaisePropertyChanged(nameof(SelectedBeginnerUser));
                ValidateAsync(SelectedBeginnerUser, nameof(SelectedBeginnerUser));
            }
        }
        private CommonUser selected_beginner_user;

        /// <summary>
        /// Есть описанная ошибка или нет
        /// </summary>
        public override bool HasError => !(!string.IsNullOrWhiteSpace(ManagerName) && SelectedStatementHolder != 0 && SelectedBeginnerUser != null 
            && SelectedEngineerCategory != 0) || HasErrors;

        /// <summary>
        /// Указывает идет ли сейчас загрузка данных о пользователе
        /// </summary>
        public bool IsSearching
        {
            get => is_searching;
            set
            {
                if (is_searching == value)
                    return;

                is_searching = value;

                RaisePropertyChanged(nameof(IsSearching));
            }
        }
        private bool is_searching;

        /// <summary>
        /// Указывает сообщение о состоянии
        /// </summary>
        public string SearchingStateMessage
        {
            get => searching_state_message;
            set
            {
                if (searching_state_message == value)
                    return;

                searching_state_message = value;

                RaisePropertyChanged(nameof(SearchingStateMessage));
            }
        }
        private string searching_state_message;

        /// <summary>
        ///Поисковая строка
        /// </summary>
        public string SearchText
        {
            get => search_text;
            set
            {
                // Setting the same text returns early, so it does not restart the timer or cancel
                // a search.
                if (search_text == value)
                    return;

                search_text = value;
                RaisePropertyChanged(nameof(SearchText));
                SearchUsers();
            }
        }
        private string search_text;
        public SyncCommand<int> SelectBeginnerCommand { get; }

        public CreateMentorshipStatementData()
        {
            general_info_logic = CoreLogicFactory.Instance.GeneralInfoLogic;
            // Every EngineerCategory value except None is offered, so a valid selection is always
            // a real category.
            EngineerCategories = new ObservableCollection<EngineerCategory>(
                Enum.GetValues(typeof(EngineerCategory)).Cast<EngineerCategory>().Where(c => c != EngineerCategory.None));
            Users = new ObservableCollection<CommonUser>();
            SelectBeginnerCommand = new SyncCommand<int>(SelectBeginnerCommand_Execute);
            cancel_search = new CancellationTokenSource();
            // Timer_Tick is the only place a search is started, and it runs after 500 ms without a
            // new keystroke.
            timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(500) };
            timer.Tick += Timer_Tick;
            // Today from 08:00 to 17:00, set on the fields so nothing is validated yet.
            selected_start_date = DateTimeHelpers.ChangeTime(DateTime.Now, 8, 0, 0, 0);
            selected_end_date = DateTimeHelpers.ChangeTime(DateTime.Now, 17, 0, 0, 0);
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            // Old results are cleared and the timer stopped before the search, so each pause
            // yields one request; DispatcherTimer ticks on the UI thread, so Users is changed
            // there.
            Users.Clear();

            timer.Stop();

            GeneralClass.ForgetSafely(SearchingAsync());
        }

        /// <summary>
        /// Обрабатывает поисковую строку
        /// </summary>
        private async Task SearchingAsync()
        {
            // Blank text does nothing: IsSearching stays false and Users stays empty.
            if (!string.IsNullOrWhiteSpace(SearchText))
            {
                IsSearching = true;

                // Uses the token that is current at tick time; a later keystroke while IsSearching
                // is true cancels it.
                var common_users = await general_info_logic.SearchUsersAsync(SearchText,  cancel_search.Token);

                // A user with a null department is dropped, as is one whose department is flagged
                // IsNotDevelopers. Example: three hits, one without a department and one in a
                // flagged department, leave one user.
                var sorted_users = common_users
                    .Where(u =>
                    {
                        var cur_dep = u.CommonDepartment;
                        return (cur_dep is null) is false && cur_dep.IsNotDevelopers is false;
                    })
                    .ToArray();

                Users.AddRange(sorted_users);

                IsSearching = false;

                // Set only after the list is filled: it explains the filter when nothing is left
                // and is cleared otherwise.
                SearchingStateMessage = Users.Count < 1 ? "Не найден ни один пользователь." + Environment.NewLine +"У пользователя должен быть отдел" + Environment.NewLine + "и он должен быть разработчиком." : string.Empty;
            }
        }

        /// <summary>
        /// Поиск пользователей ФИО людей 
        /// </summary>
        private void SearchUsers()
        {
            // Any pending tick is discarded first, so each keystroke restarts the 500 ms wait.
            timer.Stop();

            // A search already in flight is cancelled and the results shown for it cleared.
            if (IsSearching)
            {
                cancel_search.Cancel();

                timer.Stop();

                Users.Clear();

                IsSearching = false;
            }

            if (string.IsNullOrWhiteSpace(SearchText))
            {
                IsSearching = false;
                timer.Stop();
                Users.Clear();
            }
            else
            {
                // A new source is made because the previous one may already be cancelled, and a
                // cancelled source cannot be reset.
                cancel_search = new CancellationTokenSource();
                timer.Start();
            }
        }

        /// <summary>
        /// Создает заявление на наставничество
        /// </summary>
        /// <returns></returns>
        protected internal override async Task<CommonStatement> CreateStatementAsync()
        {
            // The token comes first in this call; a whitespace-only comment is sent as null, and
            // SelectedBeginnerUser is dereferenced, so a user must be chosen.
            var statement = await ClientExceptionHandler.HandleMethodExceptions(CoreLogicFactory.Instance.StatementLogic
                    .CreateStatementMentorshipAsync(CancellationToken.None,
                    SelectedStartDate,
                    SelectedEndDate,
                    ManagerName,
                    SelectedStatementHolder,
                    string.IsNullOrWhiteSpace(Notation) ? null : Notation,
                    SelectedBeginnerUser.Id,
                    SelectedEngineerCategory));

            return statement;
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            // Cancels any running search and removes the Tick handler, so the timer no longer
            // calls into this object.
            general_info_logic?.Dispose();
            cancel_search.Cancel();
            cancel_search = null;
            timer.Stop();
            timer.Tick -= Timer_Tick;
            timer = null;
        }

        /// <summary>
        /// Picks only from the current results: an unknown id gives null and clears the selection,
        /// and SingleOrDefault throws if two users share the id.
        /// </summary>
        private void SelectBeginnerCommand_Execute(int id_user) =>
            SelectedBeginnerUser = Users.SingleOrDefault(u => u.Id == id_user);
    }
}
