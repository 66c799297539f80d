/*
 * Keeps an observable list of statements still waiting for the current user's resolution. The list
 * is filled by InitializeAsync when the object is built and again on each tick of a time event
 * created with a five-minute span. Between reloads, create, update and delete events from the
 * statement logic patch the list. CanAddStatement is the single filter that both loading and the
 * events apply. A navigation request that arrives while a load is running is stored in
 * id_statement_for_navigation and applied once the load finishes.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ClientCommand;
using ClientDialogControl;
using ClientExtensions.AbstractClasses;
using ClientLogic;
using ClientUserControls.ViewModels.Profiles.Applications.ApplicationLogic;
using ClientUserControls.ViewModels.Profiles.Applications.ApplicationLogic.Additional;
using CoreLogicC;
using Extensions;
using Extensions.CommonTypes.Analytics;
using Extensions.CommonTypes.GeneralType;
using Extensions.Enums.BackEnd;
using Extensions.Interfaces.Logic;
using Prism.Services.Dialogs;

namespace ClientUserControls.ViewModels.Profiles.Applications
{
	public sealed class ApplicationsAcceptListData : BindableDisposableBase
	{
		private readonly IStatementLogic statement_logic;
		private ITimeEventLogic time_event_logic;
		private readonly CommonUser my_profile;
		private ApplicationBase selected_application;
		/// <summary>
		/// One-slot buffer for a statement id requested during a load; after every load it is
		/// replaced with a fresh one-element array.
		/// </summary>
		private int[] id_statement_for_navigation = new int[1];

		public ApplicationBase SelectedApplication
		{
			get => selected_application;
			set
			{
				// Assigning the same reference raises no change notification.
				if (selected_application == value) return;
				selected_application = value;
				this.RaisePropertyChanged();
			}
		}

		public ObservableCollection<ApplicationBase> AcceptList { get; }
		public bool IsLoading { get; private set; }
		public SyncCommand CancelCommand { get; }
		public IAsyncCommand<ApplicationBase> OpenAcceptApplicationDialogAsync { get; }

		public ApplicationsAcceptListData()
		{
			AcceptList = new ObservableCollection<ApplicationBase>();
			my_profile = LANROTOGeneral.Instace.MyProfile;
			statement_logic = CoreLogicFactory.Instance.StatementLogic;
			time_event_logic = CoreLogicFactory.Instance.CreateTimeEvent(new TimeSpan(0, 5, 0));
			// The handler is attached before StartAsync so the first tick cannot be missed.
			time_event_logic.OnTimeEvent += OnOnTimeEvent;
			time_event_logic.StartAsync().ForgetSafely();
			// Not awaited, so the constructor returns while the first load is still running with
			// IsLoading set.
			InitializeAsync().ForgetSafely();
			CancelCommand = new SyncCommand(() => LANROTONavigation.Instace.NavigationLogic.NavigateToPreviousLocation());
			OpenAcceptApplicationDialogAsync = new AsyncCommand<ApplicationBase>(async a =>
			{
				DialogParameters parameters = new DialogParameters
				{
					{"Object1", a.Statement}
				};
				IPrismDialogLogic logic = LANROTODialog.Instace.PrismDialogLogic;
				const string logic_name = "DialogAcceptApplicationView";
				IDialogResult dialog_result = await logic.ShowDialog(logic_name, CancellationToken.None, parameters);
				// Any non-null answer, true or false, removes the item because it has been
				// resolved. A dialog closed without "Boolean1" leaves the item in the list.
				bool? is_accept = dialog_result.Parameters.GetValue<bool?>("Boolean1");
				if (is_accept != null) AcceptList.Remove(a);
			});
			statement_logic.OnCreateStatement += OnCreateStatement;
			statement_logic.OnUpdateStatement += OnUpdateStatement;
			statement_logic.OnDeleteStatement += OnDeleteStatement;
		}

		private void OnOnTimeEvent(object sender, EventArgs e)
		{
			InitializeAsync().ForgetSafely();
		}

		private void OnUpdateStatement(object sender, CommonEventArgs<CommonStatement> e)
		{
			InsertStatement(e.UserObject);
		}

		private void OnDeleteStatement(object sender, CommonEventArgs<int> e)
		{
			// SingleOrDefault throws if two items share an id, so the insert paths must keep ids
			// unique.
			ApplicationBase application = AcceptList.SingleOrDefault(a => a.Statement.Id == e.UserObject);
			if (application != null)
			{
				AcceptList.Remove(application);
			}
		}

		/// <summary>
		/// Cases: accepted removes the item; failing CanAddStatement removes it; an existing item
		/// is replaced and moved to the top; a new item is added at the top. Remove with a null
		/// old_application does nothing.
		/// </summary>
		private void InsertStatement(CommonStatement common_statement)
		{
			ApplicationBase old_application =
				AcceptList.SingleOrDefault(a => a.Statement.Id == common_statement.Id);
			ApplicationBase new_application = ApplicationsClientLogic.GetApplication(common_statement);
			if (common_statement.StatementStatus == StatementStatus.Accepted)
			{
				AcceptList.Remove(old_application);
			}
			else if (!CanAddStatement(new_application.Statement))
			{
				AcceptList.Remove(old_application);
			}
			else if (old_application != null)
			{
				AcceptList.Remove(old_application);
				AcceptList.Insert(0, new_application);
				// The flag is set on the item now in the list, which is new_application after the
				// replace.
				AcceptList.Single(a => a.Statement.Id == new_application.Statement.Id).Created = true;
			}
			else
			{
				AcceptList.Insert(0, new_application);
				AcceptList.Single(a => a.Statement.Id == new_application.Statement.Id).Created = true;
			}
		}

		private void OnCreateStatement(object sender, CommonEventArgs<CommonStatement> e)
		{
			if (CanAddStatement(e.UserObject))
			{
				// The statement may already be present from a reload or an update, so a second
				// copy is not added.
				if (AcceptList.Any(s => s.Statement.Id == e.UserObject.Id)) return;
				AcceptList.Insert(0, ApplicationsClientLogic.GetApplication(e.UserObject));
			}
		}

		private async Task InitializeAsync()
		{
			IsLoading = true;
			// Clearing before the await leaves the list empty, with IsLoading true, while the
			// request is running.
			AcceptList.Clear();
			CommonStatement[] statements = await statement_logic.GetStatementByAcceptingUserAsync();
			// A statement that an event or an overlapping load listed during the await is not
			// added twice.
			CommonStatement[] sorted_statements = statements.Where(CanAddStatement).Where(s => AcceptList.All(a => a.Statement.Id != s.Id)).ToArray();
			// Descending id puts higher ids first, matching the events, which insert at index 0.
			// For example, ids 3, 9 and 5 are listed as 9, 5, 3.
			AcceptList.AddRange(ApplicationsClientLogic.GetApplications(sorted_statements).OrderByDescending(a => a.Statement.Id));
			if (id_statement_for_navigation.Length != 0)
			{
				ApplicationBase statement = AcceptList
					.SingleOrDefault(s => s.Statement.Id == id_statement_for_navigation.First());
				if (statement != null)
				{
					statement.IsNavigated = true;
				}

				// The reset means a stored id marks at most one load.
				id_statement_for_navigation = new int[1];
			}

			IsLoading = false;
		}

		private bool CanAddStatement(CommonStatement statement)
		{
			// The user must be listed as an accepting user with resolution None. SingleOrDefault
			// throws if such an entry appears twice.
			CommonStatement.AcceptingUser my_accept_user = statement.AcceptingUsers.SingleOrDefault(u =>
				u.IdUser == my_profile.Id && u.Resolution == CommonStatement.AcceptingUser.EResolution.None);
			// Example: the user is pending and the status is neither Rejected nor Accepted, so the
			// statement is shown. If the user has already resolved it, or the status is Rejected,
			// it is not shown.
			return my_accept_user != null && statement.StatementStatus != StatementStatus.Rejected &&
				statement.StatementStatus != StatementStatus.Accepted;
		}

		internal void MarkStatementForNavigatedIfExist(int statement_id)
		{
			// During a load the list is about to be cleared and refilled, so the id is kept for
			// InitializeAsync to apply afterwards.
			if (IsLoading)
			{
				id_statement_for_navigation[0] = statement_id;
			}
			else
			{
				ApplicationBase statement = AcceptList
					.SingleOrDefault(s => s.Statement.Id == statement_id);
				if (statement != null)
				{
					statement.IsNavigated = true;
				}
			}
		}

		protected override void SafeDispose()
		{
			// Each handler attached in the constructor is detached so the statement logic and the
			// timer no longer call into this object.
			statement_logic.OnCreateStatement -= OnCreateStatement;
			statement_logic.OnUpdateStatement -= OnUpdateStatement;
			statement_logic.OnDeleteStatement -= OnDeleteStatement;
			time_event_logic.OnTimeEvent -= OnOnTimeEvent;
			time_event_logic = null;
		}
	}
}
