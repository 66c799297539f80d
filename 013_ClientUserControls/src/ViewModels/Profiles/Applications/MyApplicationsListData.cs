/*
 * Keeps an observable list of statements written by the current user. The list is reloaded from
 * GetMyStatementsAsync at construction and every five minutes. The create event adds newly created
 * own statements at the top, and the update event replaces entries already listed. One command
 * opens the creation dialog. The other deletes a statement on the server after confirmation and
 * removes it locally only if that call raised no error. Dispose detaches the timer and the
 * statement handlers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ClientCommand;
using ClientDialogControl;
using ClientLogic;
using ClientLogic.PublicLogic;
using CoreLogicC;
using Extensions;
using Extensions.CommonTypes.Analytics;
using Extensions.CommonTypes.GeneralType;
using Extensions.Enums.BackEnd;
using Extensions.Interfaces.Logic;
using ClientUserControls.ViewModels.Profiles.Applications.ApplicationLogic.Additional;
using ClientUserControls.ViewModels.Profiles.Applications.ApplicationLogic;
using Extensions.Logger;

namespace ClientUserControls.ViewModels.Profiles.Applications
{
    public sealed class MyApplicationsListData : IDisposable
    {
        #region Fields

        private readonly IStatementLogic statement_logic;

        private readonly CommonUser my_profile;

        private ITimeEventLogic time_event_logic;

        #endregion

        #region Property

        public ObservableCollection<ApplicationBase> MyApplications { get; }

        #endregion

        #region Command

        public IAsyncCommand OpenCreateApplicationDialogAsyncCommand { get; }

        public IAsyncCommand<ApplicationBase> DeleteApplicationAsyncCommand { get; }

        #endregion

        #region Constructor

        public MyApplicationsListData()
        {
            MyApplications = new ObservableCollection<ApplicationBase>();

            my_profile = LANROTOGeneral.Instace.MyProfile;

            statement_logic = CoreLogicFactory.Instance.StatementLogic;

            #region Команды

            // Only opens the dialog, passing StatementType.None under the "Enum1" key; the list is
            // not changed here.
            OpenCreateApplicationDialogAsyncCommand = new AsyncCommand(async _ =>
            {
                var parameters = new Prism.Services.Dialogs.DialogParameters
                {
                    { "Enum1", StatementType.None }
                };
                await LANROTODialog.Instace.PrismDialogLogic.ShowExternalDialog("DialogCreateApplicationView", CancellationToken.None, parameters);
            });

            DeleteApplicationAsyncCommand = new AsyncCommand<ApplicationBase>(async a =>
            {
                bool? answer = await LANROTODialog.Instace.PrismDialogLogic.ShowConfirmationBlackDialog("Вы точно хотите удалить заявление?", CancellationToken.None, "Предупреждение", "Ок", "Отмена", true);
                // The dialog result is nullable, and only an explicit true proceeds; false or null
                // leaves everything unchanged.
                if (answer is true)
                {
                    bool got_exception = false;

                    // The third argument runs on failure and sets the flag. The item is removed
                    // locally only when the server delete finished without an exception.
                    await ClientExceptionHandler.HandleMethodExceptions(
                        statement_logic.DeleteStatementAsync(a.Statement.Id, CancellationToken.None),
                        null,
                        async () => { got_exception = true; });

                    if (!got_exception)
                    {
                        MyApplications.Remove(a);
                    }
                }
            }
            );

            #endregion
            // The timer starts and the first load is launched, both unawaited, before the
            // statement events are attached. An event that arrives during the load is still not
            // listed twice, because InitAsync skips ids that are already present.
            time_event_logic = CoreLogicFactory.Instance.CreateTimeEvent(TimeSpan.FromMinutes(5));
            time_event_logic.OnTimeEvent += OnOnTimeEvent;
            time_event_logic.StartAsync().ForgetSafely();
            InitAsync().ForgetSafely();
            statement_logic.OnUpdateStatement += OnUpdateStatement;
            statement_logic.OnCreateStatement += OnCreateStatement;
        }

        private void OnOnTimeEvent(object sender, EventArgs e)
        {
            InitAsync().ForgetSafely();
        }

        /// <summary>
        /// Clears before awaiting, like the archive; a statement that an event or an overlapping
        /// load listed during the await is not added twice.
        /// </summary>
        private async Task InitAsync()
        {
            MyApplications.Clear();
            CommonStatement[] statements = await statement_logic.GetMyStatementsAsync(CancellationToken.None);
            // Skips ids already present when the response arrives, then orders by Id descending,
            // so 4,9,6 becomes 9,6,4. Unlike the archive, duplicate ids within one response are
            // not grouped.
            MyApplications.AddRange(ApplicationsClientLogic.GetApplications(statements.Where(s => MyApplications.All(a => a.Statement.Id != s.Id)).ToArray()).OrderByDescending(a => a.Statement.Id));
        }

        private void OnCreateStatement(object sender, CommonEventArgs<CommonStatement> e)
        {
            // Reads the profile again from LANROTOGeneral instead of the cached field; statements
            // by other users are ignored.
            if (e.UserObject.IdUser == LANROTOGeneral.Instace.MyProfile.Id)
            {
                var new_application = ApplicationsClientLogic.GetApplication(e.UserObject);
                MyApplications.Insert(0, new_application);

                // Single needs exactly one entry with this id. If a reload had already listed the
                // statement, two entries exist and Single throws.
                MyApplications.Single(a => a.Statement.Id == new_application.Statement.Id).Created = true;
            }
        }

        private void OnUpdateStatement(object sender, CommonEventArgs<CommonStatement> e)
        {
            InsertStatement(e.UserObject);
        }

        /// <summary>
        /// Only replaces statements already in the list, moving the rebuilt one to index 0 and
        /// marking it Created. An update for an unlisted statement adds nothing and shows up only
        /// after the next reload. The Warn-level logs record entry, id and status, whether the
        /// statement was found, and exit.
        /// </summary>
        private void InsertStatement(CommonStatement common_statement)
        {
            Extensions.Logger.Log.Instance.ForMethod().Warn($@"Begin {nameof(InsertStatement)}: {nameof(CommonStatement)} {nameof(common_statement)}={common_statement};");
            Extensions.Logger.Log.Instance.ForMethod().Warn($@"OnUpdateStatement пришло обновлённое заявление id = {common_statement.Id}; status = {common_statement.StatementStatus}");
            ApplicationBase old_statement = MyApplications.SingleOrDefault(
                a => a.Statement.Id == common_statement.Id);
            Extensions.Logger.Log.Instance.ForMethod().Warn(old_statement == null ? $@"Заявление id = {common_statement.Id} не найдено в списке " : $@"Заявление id = {common_statement.Id} найдено в списке ");
            var new_application = ApplicationsClientLogic.GetApplication(common_statement);
            if (old_statement != null)
            {
                MyApplications.Remove(old_statement);
                MyApplications.Insert(0, new_application);

                MyApplications.Single(a => a.Statement.Id == new_application.Statement.Id).Created = true;
            }

            Log.Instance.ForMethod().Warn($@"End {nameof(InsertStatement)}: Return void");
        }

        #endregion
        /// <summary>
        /// Detaches the timer tick and both statement handlers and drops the timer reference; the
        /// collection keeps its items.
        /// </summary>
        public void Dispose()
        {
            time_event_logic.OnTimeEvent -= OnOnTimeEvent;
            statement_logic.OnUpdateStatement -= OnUpdateStatement;
            statement_logic.OnCreateStatement -= OnCreateStatement;
            time_event_logic = null;
        }
    }
}
