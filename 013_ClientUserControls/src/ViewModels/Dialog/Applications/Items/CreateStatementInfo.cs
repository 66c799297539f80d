/*
 * Top-level model of the create-statement dialog: it offers the statement types the server allows
 * and holds the data object for the chosen type. Selecting a type disposes the current data object
 * and replaces it with a subclass for that type, then sets the type and the remembered manager
 * name on it. Creation is delegated to the current data object, after which a non-empty manager
 * name is saved to statement settings for the next dialog.
 */
using ClientExtensions.AbstractClasses;
using ClientExtensions.Helpers.Attributes;
using CoreLogicC;
using Extensions.Enums.BackEnd;
using Prism.Commands;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Extensions;
using Extensions.CommonTypes.Analytics;
using Extensions.CommonTypes.LicenseType;
using ClientLogic;
using ClientLogic.PublicLogic;
using ClientUserControls.ViewModels.Dialog.Items;
using ClientExtensions.Contracts.Settings;
using ClientExtensions.Contracts.Logic;
using ClientUserControls.ViewModels.Profiles.Applications;

namespace ClientUserControls.ViewModels.Dialog.Applications.Items
{
    /// <summary>
    /// Инфо о создании заявления
    /// </summary>
    public sealed partial class CreateStatementInfo : BindableValidableBase
    {
        /// <summary>
        /// Окно несовершенного действия
        /// </summary>
        public bool UseDialogOrApplicationExceptionTemplate { get; set; }

        /// <summary>
        /// Локальные настройки
        /// </summary>
        private readonly ILocalSettingsLogic local_settings;

        /// <summary>
        /// Глобальное состояние сервера
        /// </summary>
        private readonly GlobalServerCanResult server_can;

        /// <summary>
        /// Настройки заявлений
        /// </summary>
        private readonly IStatementsSettingsLogic statements_settings_logic;

        /// <summary>
        /// Типы заявлений
        /// </summary>
        public ObservableCollection<StatementType> StatementTypes
        {
            get => statement_types;
            set
            {
                if (statement_types == value)
                    return;

                statement_types = value;

                RaisePropertyChanged(nameof(StatementTypes));
            }
        }
        private ObservableCollection<StatementType> statement_types;

        /// <summary>
        /// Выбранный тип
        /// </summary>
        [RequiredEnum(ErrorMessage = "Выберите категорию")]

        public StatementType SelectedStatementType
        {
            get => selected_statement_type;
            set
            {
                if (selected_statement_type == value)
                    return;

                selected_statement_type = value;

                RaisePropertyChanged(nameof(SelectedStatementType));
                ValidateAsync(SelectedStatementType, nameof(SelectedStatementType));

                SetStatementType(value);
            }
        }
        private StatementType selected_statement_type;

        /// <summary>
        /// Данные создаваемого заявления
        /// </summary>
        public CreateStatementData StatementData
        {
            get => statement_data;
            set
            {
                if (statement_data == value)
                    return;

                statement_data = value;

                RaisePropertyChanged(nameof(StatementData));
            }
        }
        private CreateStatementData statement_data;

        /// <summary>
        /// Инициализация
        /// </summary>
        /// <param name="data"></param>
        public CreateStatementInfo(CreateStatementData data)
        {
            //Инициализация объекта
            UseDialogOrApplicationExceptionTemplate = true;
            // Null data is rejected. The object passed in keeps its own
            // UseDialogOrApplicationExceptionTemplate value; only objects built in
            // SetStatementType have it copied.
            StatementData = data ?? throw new ArgumentNullException(nameof(data));
            StatementTypes = new ObservableCollection<StatementType>();
            // Read once here; InitStatements uses it to drop types the server disables.
            server_can = CoreLogicFactory.Instance.SystemLogic.GlobalServerCan();
            local_settings = LANROTOGeneral.Instace.LocalSettingsLogic;
            statements_settings_logic = LANROTOSettings.Instance.StatementsSettingsLogic;

            //Инициализация
            InitStatements();

            // If the settings logic is absent or returns an empty name, ManagerName is left
            // untouched.
            var manager_name = statements_settings_logic?.GetManagerName();

            if (string.IsNullOrEmpty(manager_name))
                return;

            StatementData.ManagerName = manager_name;
        }

        /// <summary>
        /// Создает данные заявления для выбранного типа
        /// </summary>
        /// <param name="statement_type"></param>
        private void SetStatementType(StatementType statement_type)
        {
            // The old object is disposed first; for mentorship data this stops its search timer
            // and cancels any search.
            StatementData.Dispose();

            switch (statement_type)
            {
                case StatementType.Mentorship:
                    StatementData = new CreateMentorshipStatementData();
                    break;

                case StatementType.BusinessTrip:
                    StatementData = new CreateBusinessTripStatementData();
                    break;
                case StatementType.UnrecordedWork:
                    StatementData = new CreateUnrecordedWorkStatementData();
                    break;
                case StatementType.DayOff:
                    StatementData = new CreateDayOffStatementData();
                    break;

                case StatementType.WorkAfterHours:
                    // Overwork data is the only one given a start moment, the current time.
                    StatementData = new CreateWorkAfterHoursStatementData(DateTime.Now);
                    break;
                case StatementType.Bill25:
                    StatementData = new CreateBill25StatementData();
                    break;
                default:
                    StatementData = new CreateStatementData();
                    break;
            }

            StatementData.UseDialogOrApplicationExceptionTemplate = UseDialogOrApplicationExceptionTemplate;

            // The type is set after construction, so its setter recalculates the total and, for
            // types outside the base exclusion list, snaps the times to 08:00–17:00.
            StatementData.SelectedStatementHolder = statement_type;
            // The name is restored here, and the ManagerName setter writes it back to settings.
            StatementData.ManagerName = statements_settings_logic.GetManagerName();
        }

        /// <summary>
        /// Fills the types the server offers; overwork and Bill25 statements only where the
        /// server allows them.
        /// </summary>
        private void InitStatements()
        {
            foreach (var statement_type in CoreLogicFactory.Instance.StatementLogic.GetAvailableStatements())
            {
                // && binds tighter than ||, so each type is checked against its own flag; a null
                // server result counts as not allowed.
                if (statement_type == StatementType.WorkAfterHours && server_can?.OverWorkStatement != true
                    || statement_type == StatementType.Bill25 && server_can?.Bill25Statement != true)
                    continue;

                StatementTypes.Add(statement_type);
            }
        }

        internal async Task<CommonStatement> CreateStatementAsync()
        {
            // The manager name is saved after the call returns, whatever statement comes back.
            var statement = await StatementData.CreateStatementAsync();

            if (!string.IsNullOrEmpty(StatementData.ManagerName))
            {
                statements_settings_logic.SetManagerName(StatementData.ManagerName);
            }

            return statement;
        }
    }
}
