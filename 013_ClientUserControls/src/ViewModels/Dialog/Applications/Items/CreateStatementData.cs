/*
 * Base dialog model for creating a statement. It holds the manager name, type, start and end dates
 * and comment, validates them through data-annotation attributes, and keeps a readable total of
 * the selected time. Each date or type change starts a recalculation that first snaps most types
 * to an 08:00–17:00 working day and then asks the application logic for the total. Derived classes
 * override the dates, type, HasError and CreateStatementAsync to add their own fields.
 * CreateStatementInfo calls CreateStatementAsync and Dispose, and the manager name is saved to
 * statement settings on every edit so later dialogs can prefill it.
 */
namespace ClientUserControls.ViewModels.Dialog.Applications.Items
{
    using System;
    using System.Threading.Tasks;
    using System.ComponentModel.DataAnnotations;
    using ClientExtensions.Helpers;
    using Prism.Commands;
    using Extensions.Enums.BackEnd;
    using ClientExtensions.Helpers.Attributes.Statements;
    using ClientExtensions.AbstractClasses;
    using Extensions.CommonTypes.Analytics;
    using ClientLogic;
    using ClientLogic.PublicLogic;
    using CoreLogicC;
    using ClientExtensions.Helpers.Attributes;
    using System.Threading;
    using Extensions;
    using ClientExtensions.Types;
    using ClientUserControls.ViewModels.Profiles.Applications;
    using ClientUserControls.ViewModels.Profiles.Applications.ApplicationLogic.Additional;

    /// <summary>
    /// Модель данных создания заявления
    /// </summary>
    public class CreateStatementData : BindableValidableBase, IDisposable
    {
        /// <summary>
        /// Окно несовершенного действия
        /// </summary>
        internal bool UseDialogOrApplicationExceptionTemplate { get; set; }

        /// <summary>
        /// ФИО
        /// </summary>
        [Required(ErrorMessage = "Заполните это поле")]
        [StringLength(50, ErrorMessage = "Превышена допустимая длина в 50 символов")]
        [RegularExpression(@"^\S(.*\S)?$", ErrorMessage = "Пробелы в начале и конце строки не допустимы")]
        public string ManagerName
        {
            get => manager_name;
            set
            {
                // The name is saved to settings on each edit, even one that fails validation.
                SetProperty(ref manager_name, value);
                ValidateAsync(ManagerName,nameof(ManagerName));
                SetNameToSettings(value);
            }
        }
        private string manager_name;

        /// <summary>
        /// Выбранный тип заявления
        /// </summary>
        public virtual StatementType SelectedStatementHolder
        {
            get => selected_statement_holder;
            set 
            {
                if (selected_statement_holder == value)
                    return;

                selected_statement_holder = value;

                RaisePropertyChanged(nameof(SelectedStatementHolder));
                // Notation is revalidated because its RequireUnrecordedWorkComment attribute
                // depends on the type, so choosing a type that requires a comment shows the error
                // at once.
                ValidateAsync(Notation, nameof(Notation));
                GeneralClass.ForgetSafely(TotalCalculationTimeAsync());
            }
        }


        private StatementType selected_statement_holder;
        /// <summary>
        /// Дата начала
        /// </summary>
        [Required(ErrorMessage = "Выберите дату")]
        [DateComparison(nameof(SelectedEndDate), ComparisonType.LessThan, false, ErrorMessage = "Дата или время создания заявления не может быть позже или равна дате завершения заявления")]
        public virtual DateTime SelectedStartDate
        {
            get => selected_start_date;
            set
            {
                selected_start_date = value;
                RaisePropertyChanged(nameof(SelectedStartDate));

                // Compares calendar dates only: yesterday at 23:59 shows the notice, and today at
                // 00:00 does not. This sets a notice flag, not a validation error.
                if (value.Date < DateTime.Now.Date)
                {
                    IsStartDateRestrictionAttentionVisible = true;
                }
                else
                {
                    IsStartDateRestrictionAttentionVisible = false;
                }

                // Both dates are revalidated since their comparison attributes point at each
                // other.
                Validate(SelectedStartDate, nameof(SelectedStartDate));
                Validate(SelectedEndDate, nameof(SelectedEndDate));

                GeneralClass.ForgetSafely(TotalCalculationTimeAsync());
            }
        }


        private DateTime selected_start_date;

        /// <summary>
        /// Дата конца
        /// </summary>

        [Required(ErrorMessage = "Выберите дату")]

        [DateComparison(nameof(SelectedStartDate), ComparisonType.MoreThan, false, ErrorMessage = "Дата или время завершения заявления не может быть раньше или равна дате создания заявления")]
        [ClientExtensions.Helpers.Attributes.DateRange(nameof(SelectedStartDate), 90, ErrorMessage = "Запрещено создавать заявления больше 90 дней.")]
        public virtual DateTime SelectedEndDate
        {
            get => selected_end_date;
            set
            {
                // Besides DateComparison, DateRange limits the end to 90 days from
                // SelectedStartDate.
                selected_end_date = value;
                RaisePropertyChanged(nameof(SelectedEndDate));

                Validate(SelectedEndDate, nameof(SelectedEndDate));
                Validate(SelectedStartDate, nameof(SelectedStartDate));

                GeneralClass.ForgetSafely(TotalCalculationTimeAsync());
            }
        }
        private DateTime selected_end_date;

        public string TotalTimeSelected
        {
            get => total_time_selected;
            // Written only by TotalCalculationTimeAsync; an unchanged text raises no notification.
            private set
            {
                if (total_time_selected == value)
                    return;

                total_time_selected = value;

                RaisePropertyChanged(nameof(TotalTimeSelected));
            }
        }
        private string total_time_selected;

        /// <summary>
        /// Полоса Комментарий
        /// </summary>
        [StringLength(449, ErrorMessage = "Превышена допустимая длина в 449 символов")]

        [RequireUnrecordedWorkComment(nameof(SelectedStatementHolder), ErrorMessage = "Комментарий к данному типу заявления обязателен.")]
        public virtual string Notation
        {
            get => notation;
            set
            {
                if (notation == value)
                    return;

                notation = value;
                RaisePropertyChanged(nameof(Notation));
                ValidateAsync(Notation, nameof(Notation));
            }
        }

        /// <summary>
        /// Полоса Комментарий
        /// </summary>
        private string notation;
        /// <summary>
        /// Определяет можно ли видеть уведомление ограничений IsStartDateRestrictionAttention
        /// </summary>
        public bool IsStartDateRestrictionAttentionVisible
        {
            get => is_start_date_restriction_attention_visible;

            set
            {
                if (is_start_date_restriction_attention_visible == value) return;

                is_start_date_restriction_attention_visible = value;

                RaisePropertyChanged(nameof(IsStartDateRestrictionAttentionVisible));
            }
        }

        private bool is_start_date_restriction_attention_visible;

        /// <summary>
        /// Есть описанная ошибка или нет
        /// </summary>
        public virtual bool HasError => !(!string.IsNullOrWhiteSpace(ManagerName) && (SelectedStatementHolder != 0)) || HasErrors;

        public CreateStatementData()
        {
            // Both dates start at the current moment; the recalculation started next reads and may
            // set them through the virtual properties.
            selected_start_date = DateTime.Now;
            selected_end_date = DateTime.Now;

            GeneralClass.ForgetSafely(TotalCalculationTimeAsync());
        }

        protected async Task TotalCalculationTimeAsync()  
        {
            // Snapping runs first. If it changes a date, that date's setter starts another
            // recalculation, which finds 08:00 and 17:00 already in place and changes nothing
            // more.
            CreateMissedTimeManager();

            // The total is computed from the dates and type as they stand after snapping.
            TotalTimeSelected = await ApplicationBase.CalculateTotalSelectedTimeAsync(SelectedStartDate, SelectedEndDate, SelectedStatementHolder, false);
        }

        #region Create
        /// <summary>
        /// Создает заявление
        /// </summary>
        /// <returns></returns>
        protected internal virtual async Task<CommonStatement> CreateStatementAsync()
        {
            // A whitespace-only comment is sent as null.
            var statement = await ClientExceptionHandler.HandleMethodExceptions(CoreLogicFactory.Instance.StatementLogic
                .CreateStatementAsync(SelectedStartDate,
                SelectedEndDate, 
                ManagerName,
                SelectedStatementHolder, 
                string.IsNullOrWhiteSpace(Notation) ? null : Notation, 
                CancellationToken.None));

            return statement;
        }
        #endregion
        private void SetNameToSettings(string manager_name)
        {
            // Null is ignored; any other value, the empty string included, is stored as the
            // remembered manager name.
            if (manager_name == null)
                return;

            if (manager_name == string.Empty || manager_name.Length > 0)
                LANROTOSettings.Instance.StatementsSettingsLogic.SetManagerName(manager_name);
        }

        /// <summary>
        /// Empty here; it lets CreateStatementInfo dispose whichever data object it holds before
        /// switching types.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Назначает время обычного рабочего дня (с 8:00 до 17:00) для всех заявлений,
        /// кроме отгула, неучтённой работы, командировки и Bill25
        /// </summary>
        private void CreateMissedTimeManager()
        {
            // Example: for a type outside this list, a start at 10:30 becomes 08:00 on the same
            // day, and an end at 12:15 becomes 17:00. Only hour and minute are checked, so
            // 08:00:30 is left as it is.
            if (SelectedStatementHolder != StatementType.DayOff
                && SelectedStatementHolder != StatementType.UnrecordedWork
                && SelectedStatementHolder != StatementType.BusinessTrip
                && SelectedStatementHolder != StatementType.Bill25)
            {
                if (SelectedStartDate.Hour != 8 || SelectedStartDate.Minute != 0)
                {
                    var start_time = new TimeSpan(8, 0, 0);

                    SelectedStartDate = SelectedStartDate.Date + start_time;
                }

                if (SelectedEndDate.Hour != 17 || SelectedEndDate.Minute != 0)
                {
                    var end_time = new TimeSpan(17, 0, 0);

                    SelectedEndDate = SelectedEndDate.Date + end_time;
                }
            }
        }
    }
}
