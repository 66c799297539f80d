/*
 * Keeps an observable archive of statements whose status is Accepted or Rejected, apart from those
 * the current user wrote without also being listed as an accepting user. The list is rebuilt by a
 * full reload at construction and on every five-minute timer tick. Between reloads, the statement
 * logic's update and delete events patch it in place. Reloads and event handlers all change the
 * same collection, so each path checks statement ids before adding. Dispose detaches the handlers
 * so the shared statement logic and the timer stop reaching this object.
 */
using ClientCommand;
using CoreLogicC;
using Extensions;
using Extensions.CommonTypes.Analytics;
using Extensions.CommonTypes.GeneralType;
using Extensions.Enums.BackEnd;
using Extensions.Interfaces.Logic;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using ClientLogic;
using ClientLogic.PublicLogic;
using ClientUserControls.ViewModels.Profiles.Applications.ApplicationLogic.Additional;
using ClientUserControls.ViewModels.Profiles.Applications.ApplicationLogic;

namespace ClientUserControls.ViewModels.Profiles.Applications
{
    public sealed class ApplicationsArchiveListData : IDisposable
    {
        #region Fields 

        private readonly IStatementLogic statement_logic;
        private readonly CommonUser my_profile;
        private ITimeEventLogic time_event_logic;
        #endregion

        #region Property

        public ObservableCollection<ApplicationBase> ArchiveList { get; set; }

        #endregion

        #region Constructor

        public ApplicationsArchiveListData()
        {
            ArchiveList = new ObservableCollection<ApplicationBase>();

            statement_logic = CoreLogicFactory.Instance.StatementLogic;

            my_profile = LANROTOGeneral.Instace.MyProfile;

            // The first load runs unawaited, so events subscribed below can arrive before it
            // finishes; the load then keeps what they listed.
            InitializeAsync().ForgetSafely();

            statement_logic.OnUpdateStatement += OnUpdateStatement;
            statement_logic.OnDeleteStatement += OnDeleteStatement;

            // Each tick calls OnOnTimeEvent, which runs a full reload. The timer is started
            // unawaited, after its handler is attached.
            time_event_logic = CoreLogicFactory.Instance.CreateTimeEvent(TimeSpan.FromMinutes(5));
            time_event_logic.OnTimeEvent += OnOnTimeEvent;
            time_event_logic.StartAsync().ForgetSafely();
        }


        /// <summary>
        /// Clears before the await, so the list stays empty while the request is in flight. A
        /// statement that an event or an overlapping run listed during the await is not added twice.
        /// </summary>
        private async Task InitializeAsync()
        {
            ArchiveList.Clear();

            CommonStatement[] statements = await statement_logic.GetStatementByAcceptingUserAsync(CancellationToken.None);

            // Keeps the first statement per Id, so a response with ids 7,3,7,9 reduces to 7,3,9.
            var filtered_list = statements
                .GroupBy(s => s.Id)
                .Select(group => group.First());

            CommonStatement[] sorted_statements = filtered_list.Where(CanAddStatement)
                .Where(s => ArchiveList.All(a => a.Statement.Id != s.Id))
                .ToArray();


            // Highest Id comes first, so the ids 7,3,9 above end up as 9,7,3. Later events insert
            // at index 0, above these.
            ArchiveList.AddRange(ApplicationsClientLogic.GetApplications(sorted_statements)
                .OrderByDescending(a => a.Statement.Id)
                .Distinct());

        }

        private void OnUpdateStatement(object sender, CommonEventArgs<CommonStatement> e)
        {
            // An update that fails CanAddStatement leaves the list untouched.
            if (CanAddStatement(e.UserObject))
            {
                ApplicationBase old_statement = ArchiveList
                    .SingleOrDefault(a => a.Statement.Id == e.UserObject.Id);

                var application = ApplicationsClientLogic.GetApplication(e.UserObject);

                // An existing entry is removed and its rebuilt application is put at index 0, so
                // an updated statement moves to the top. SingleOrDefault throws if the id is
                // already listed twice.
                if (old_statement != null)
                {
                    ArchiveList.Remove(old_statement);
                    ArchiveList.Insert(0, application);
                }
                else
                {
                    ArchiveList.Insert(0, application);
                }
            }
        }

        /// <summary>
        /// Only Accepted or Rejected statements pass. The one case excluded despite that status is
        /// a statement the current user wrote without also appearing among its accepting users. If
        /// the user is listed as accepting, authorship does not matter. SingleOrDefault throws when
        /// the user is listed more than once.
        /// </summary>
        private bool CanAddStatement(CommonStatement statement)
        {
            CommonStatement.AcceptingUser accepting_user = statement.AcceptingUsers.SingleOrDefault(u => u.IdUser == my_profile.Id);

            bool my_statement = statement.IdUser == my_profile.Id;

            if (accepting_user != null)
            {
                return statement.StatementStatus == StatementStatus.Accepted || statement.StatementStatus == StatementStatus.Rejected;
            }

            if (my_statement)
            {
                return false;
            }

            return statement.StatementStatus == StatementStatus.Accepted || statement.StatementStatus == StatementStatus.Rejected;
        }

        /// <summary>
        /// Removes by statement id; an id not in the archive is ignored.
        /// </summary>
        private void OnDeleteStatement(object sender, CommonEventArgs<int> e)
        {
            ApplicationBase old_statement = ArchiveList
                    .SingleOrDefault(a => a.Statement.Id == e.UserObject);

            if (old_statement != null)
            {
                ArchiveList.Remove(old_statement);
            }
        }

        private void OnOnTimeEvent(object sender, EventArgs e)
        {
            InitializeAsync().ForgetSafely();
        }

        #endregion

        /// <summary>
        /// Detaches all three handlers and drops the timer reference; the list keeps its items.
        /// </summary>
        public void Dispose()
        {
            statement_logic.OnUpdateStatement -= OnUpdateStatement;
            statement_logic.OnDeleteStatement -= OnDeleteStatement;
            time_event_logic.OnTimeEvent -= OnOnTimeEvent;
            time_event_logic = null;
        }
    }
}
