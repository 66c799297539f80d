/*
 * Drives an admin screen that lists statements awaiting decision and a form for creating
 * statements on behalf of a chosen user. InitializeAsync prepares the creation form, loads the
 * non-rejected statements for the selected date range (the current month by default), hands them
 * to Filtration and filters them; ReloadTable repeats the load. Two dispatcher timer interrupters
 * debounce typing: one re-runs filtering, the other runs the server user search. Picking a found
 * user enables the creation part. Approve and confirm replace the affected row, reject removes it,
 * and a created statement joins the table only if it falls inside the loaded range.
 */
using ClientControlPanel.BaseClasses;
using ClientControlPanel.CommonItems;
using ClientControlPanel.Extentions;
using ClientControlPanel.Model;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using ClientCommand;
using ClientExtensions.Helpers.Timers.ActionInterrupters;
using ClientLogic;
using ClientLogic.PublicLogic;
using ClientUserControls.ViewModels.Dialog.Applications;
using ClientUserControls.ViewModels.Dialog.Applications.Items;
using Extensions;
using Extensions.CommonTypes.Analytics;
using Extensions.Enums.BackEnd;
using System;

namespace ClientControlPanel.ViewModels.SectionsContent
{
  public class StatementApprovingViewModel : SectionContentBase
  {
    /// <summary>
    /// Debounces filtering: FilteringCommand restarts this timer, and StartFiltering runs once it
    /// fires.
    /// </summary>
    private readonly ITimerActionInterrupter interrupter;
    /// <summary>
    /// Debounces the server user search in the same way, running ServerSearch when the timer fires.
    /// </summary>
    private readonly ITimerActionInterrupter server_timer_interrupter;

    /// <summary>
    /// InitializeStatementsCreation builds DataContextProperty from this same instance, so both
    /// refer to one set of creation data.
    /// </summary>
    private CreateStatementInfo statement_info;
    private CreateApplicationViewModel data_context_property;

    private bool is_loading;
    private UserEx selected_user;
    private bool can_create_statement;

    private string server_user_search;
    private UserEx selected_user_for_statement_creation;
    private DateTime selected_date_start;
    private DateTime selected_date_end;
    private bool is_creation_part_enabled;
    private StatementsFilterManager filtration;

    //GeneralProperty

    public ObservableCollection<StatementEx> StatementsCollection { get; set; }
    public CreateStatementInfo StatementInfo
    {
      get => statement_info;
      set => SetProperty(ref statement_info, value);
    }
    public CreateApplicationViewModel DataContextProperty
    {
      get => data_context_property;
      set => SetProperty(ref data_context_property, value);
    }
    public bool  IsLoading
    {
      get => is_loading;
      set => SetProperty(ref is_loading, value);
    }
    public bool CanCreateStatement
    {
      get => can_create_statement;
      set => SetProperty(ref can_create_statement, value);
    }

    public string ServerUserSearch
    {
      get => server_user_search;
      set
      {
        // Clearing the search text also drops the chosen user and the found list, so a stale
        // selection cannot feed statement creation.
        SetProperty(ref server_user_search, value);
        if (string.IsNullOrWhiteSpace(server_user_search))
        {
          SelectedUserForStatementCreation = null;
          FoundUsersCollection.Clear();
        }
      }
    }
    public ObservableCollection<UserEx> FoundUsersCollection { get; set; }

    public UserEx SelectedUserForStatementCreation
    {
      get => selected_user_for_statement_creation;
      set => SetProperty(ref selected_user_for_statement_creation, value);
    }
    public StatementsFilterManager Filtration
    {
      get => filtration;
      set => SetProperty(ref filtration, value);
    }


    //Dependent
    private UserEx SelectedUser
    {
      get => selected_user;
      set => SetProperty(ref selected_user, value);
    }

    /// <summary>
    /// These range setters raise no change notification; the values bound the server query and
    /// decide whether a newly created statement is added to the table.
    /// </summary>
    public DateTime SelectedDateEnd
    {
      get => selected_date_end;
      set => selected_date_end = value;
    }

    public DateTime SelectedDateStart
    {
      get => selected_date_start;
      set => selected_date_start = value;
    }
    public bool IsCreationPartEnabled
    {
      get => is_creation_part_enabled;
      set => SetProperty(ref is_creation_part_enabled, value);
    }

    public SyncCommand ServerUserSearchCommand { get; }
    public SyncCommand CreateStatementCommand { get; }
    public IAsyncCommand<StatementEx> ApproveAsMatchingCommand { get; }
    public IAsyncCommand<StatementEx> RejectCommand { get; }
    public IAsyncCommand<StatementEx> ApproveAsPersonnelOfficerCommand { get; }
    public SyncCommand<UserEx> SelectedFoundUserCommand { get; }
    public IAsyncCommand ReloadTableCommand { get; }
    public SyncCommand FilteringCommand { get; }

    public StatementApprovingViewModel()
    {
      StatementsCollection = new ObservableCollection<StatementEx>();
      FoundUsersCollection = new ObservableCollection<UserEx>();
      Filtration = new StatementsFilterManager();
      StatementInfo = new CreateStatementInfo(new CreateStatementData());
      // The current month, up to the end of its last day, is loaded at first.
      SelectedDateStart = DateTime.Today.FirstDayInMonth();
      SelectedDateEnd = DateTime.Today.GetLastDaysOfMonths().AddDays(1).AddSeconds(-1);

      // Both timers share one interval, so filtering and user search wait the same time after the
      // last keystroke.
      var interval = TimeSpan.FromMilliseconds(ApplicationGlobalNames.UserSearchTriggeringInterval);
      interrupter = TimerActionInterrupter.GetDispatcherTimerActionInterrupter(StartFiltering, interval);
      server_timer_interrupter = TimerActionInterrupter.GetDispatcherTimerActionInterrupter(ServerSearch, interval);

      // These commands only start or restart timers; the real work runs when the interval passes
      // without another restart.
      ServerUserSearchCommand = new SyncCommand(server_timer_interrupter.StartOrRestartTimer);
      FilteringCommand = new SyncCommand(interrupter.StartOrRestartTimer);
      // Creation is allowed only with a chosen user and statement data that reports no error.
      CreateStatementCommand = new SyncCommand(ExecuteCreateStatement, CanExecuteCreateStatement);
      ApproveAsMatchingCommand = new AsyncCommand<StatementEx>(ApproveStatementAsMatchingAsync);
      ApproveAsPersonnelOfficerCommand = new AsyncCommand<StatementEx>(ApproveStatementAsPersonnelOfficerAsync);
      RejectCommand = new AsyncCommand<StatementEx>(RejectAsync);
      SelectedFoundUserCommand = new SyncCommand<UserEx>(SelectedFoundUser);
      ReloadTableCommand = new AsyncCommand(ReloadTableExecuteAsync);
    }
    
    
    //SideMethod

    private async Task ReloadTable()
    {
      // Stops a second reload from starting while one is running. IsLoading is reset however the
      // reload ends.
      if (IsLoading)
        return;
      IsLoading = true;
      try
      {
        await GetStatementsAsync();
        // After each reload the loaded range is passed to the filter again, so filter dates match
        // the data shown.
        Filtration.SetDefaultDates(SelectedDateStart, SelectedDateEnd);
        StartFiltering();
      }
      finally
      {
        IsLoading = false;
      }
    }

    private void SelectedFoundUser(UserEx obj)
    {
      // Stops a pending search so it cannot refill the found list after a user has been chosen.
      server_timer_interrupter.StopTimer();
      if (obj == null)
        return;
      SelectedUserForStatementCreation = obj;
      // Setting the search text to the chosen name keeps it non-empty, so the setter does not
      // clear the selection just made.
      ServerUserSearch = obj.User.FullNameLong;

      // A user with no department or a non-developer department loses the Mentorship type. For a
      // developer whose list lacks Mentorship, the full list from GetAvailableStatements is
      // restored.
      if (SelectedUserForStatementCreation.User.CommonDepartment == null || SelectedUserForStatementCreation.User.CommonDepartment.IsNotDevelopers)
      {
        if (DataContextProperty.StatementInfo.StatementTypes.Contains(StatementType.Mentorship))
          DataContextProperty.StatementInfo.StatementTypes.Remove(StatementType.Mentorship);
      }
      else
      {
        if (!DataContextProperty.StatementInfo.StatementTypes.Contains(StatementType.Mentorship))
        {
          StatementType[] statement_types = admin_control_panel_logic.GetAvailableStatements();
          DataContextProperty.StatementInfo.StatementTypes.Clear();
          DataContextProperty.StatementInfo.StatementTypes.AddRange(statement_types);
        }
      }

      // This is always true here, because a null obj has already returned.
      IsCreationPartEnabled = SelectedUserForStatementCreation != null;      
      FoundUsersCollection.Clear();
    }

    private async Task CreateStatementAsync ()
    {
      CommonStatement new_statement = null;

      // Vacation, SickLeave and DayOff share one call, BusinessTrip and UnrecordedWork also link a
      // project by SelectedProjectManHours.Id, and Bill25 links an issue. StatementData is
      // expected to be the data class matching the selected type. None leaves new_statement null,
      // so only filtering runs.
      switch (DataContextProperty.StatementInfo.SelectedStatementType)
      {
        case StatementType.None:
          break;
        case StatementType.Vacation:
           new_statement =  await admin_control_panel_logic.CreateStatementAsync(SelectedUserForStatementCreation.User.Id, DataContextProperty.StatementInfo.StatementData.SelectedStartDate,DataContextProperty.StatementInfo.StatementData.SelectedEndDate,DataContextProperty.StatementInfo.StatementData.ManagerName				          ,DataContextProperty.StatementInfo.StatementData.SelectedStatementHolder				          , DataContextProperty.StatementInfo.StatementData.Notation);
          break;
        case StatementType.SickLeave:
          new_statement =  await admin_control_panel_logic.CreateStatementAsync(SelectedUserForStatementCreation.User.Id, DataContextProperty.StatementInfo.StatementData.SelectedStartDate,DataContextProperty.StatementInfo.StatementData.SelectedEndDate,DataContextProperty.StatementInfo.StatementData.ManagerName				          ,DataContextProperty.StatementInfo.StatementData.SelectedStatementHolder				          , DataContextProperty.StatementInfo.StatementData.Notation);
          break;
        case StatementType.DayOff:
          new_statement =  await admin_control_panel_logic.CreateStatementAsync(SelectedUserForStatementCreation.User.Id, DataContextProperty.StatementInfo.StatementData.SelectedStartDate,DataContextProperty.StatementInfo.StatementData.SelectedEndDate,DataContextProperty.StatementInfo.StatementData.ManagerName				          ,DataContextProperty.StatementInfo.StatementData.SelectedStatementHolder				          , DataContextProperty.StatementInfo.StatementData.Notation);
          break;


        case StatementType.BusinessTrip:
          new_statement = await admin_control_panel_logic.CreateStatementAndLinkProjectAsync(SelectedUserForStatementCreation.User.Id, DataContextProperty.StatementInfo.StatementData.SelectedStartDate, DataContextProperty.StatementInfo.StatementData.SelectedEndDate, DataContextProperty.StatementInfo.StatementData.ManagerName, DataContextProperty.StatementInfo.StatementData.SelectedStatementHolder, DataContextProperty.StatementInfo.StatementData.Notation,
            (DataContextProperty.StatementInfo.StatementData as CreateBusinessTripStatementData).SelectedProjectManHours.Id);
          break;
        case StatementType.WorkAfterHours:
          // CreateAndCheckDateRange fills OverworksList; when it ends up empty an info dialog is
          // shown and nothing is sent to the server.
          await (DataContextProperty.StatementInfo.StatementData as CreateWorkAfterHoursStatementData).CreateAndCheckDateRange();
          if ((DataContextProperty.StatementInfo.StatementData as CreateWorkAfterHoursStatementData).OverworksList.Count == 0)
          {
            await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog("Повторяющиеся переработки будут удалены при отправке.");
            return;
          }
          new_statement = await admin_control_panel_logic.CreateStatementWorkAfterHoursAsync(SelectedUserForStatementCreation.User.Id,(DataContextProperty.StatementInfo.StatementData as
            CreateWorkAfterHoursStatementData).OverworksList.ToArray(), DataContextProperty.StatementInfo.StatementData.ManagerName,
            DataContextProperty.StatementInfo.StatementData.SelectedStatementHolder,
            DataContextProperty.StatementInfo.StatementData.Notation);
          break;
        case StatementType.UnrecordedWork:
          new_statement = await admin_control_panel_logic.CreateStatementAndLinkProjectAsync(SelectedUserForStatementCreation.User.Id, DataContextProperty.StatementInfo.StatementData.SelectedStartDate, DataContextProperty.StatementInfo.StatementData.SelectedEndDate, DataContextProperty.StatementInfo.StatementData.ManagerName, DataContextProperty.StatementInfo.SelectedStatementType, DataContextProperty.StatementInfo.StatementData.Notation, (DataContextProperty.StatementInfo.StatementData as CreateUnrecordedWorkStatementData).SelectedProjectManHours.Id);
          break;
        case StatementType.Mentorship:
          // This re-check is needed because the type could have been chosen before the user
          // changed. Like the selection logic, it treats a null department as non-developer.
          if (SelectedUserForStatementCreation.User.CommonDepartment == null || SelectedUserForStatementCreation.User.CommonDepartment.IsNotDevelopers)
          {
            await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog("Заявление типа " +
                                                          DataContextProperty.StatementInfo.SelectedStatementType.GetEnumDescription() +
                                                          " от имени " + SelectedUserForStatementCreation.User.FullNameLong +
                                                          " не может быть создано. " + Environment.NewLine+ " Пользователь должен принадлежать к отделу разработчиков");
            return;
          }
          // Mentor and beginner are compared by user Id, and the same person on both sides is
          // refused.
          if ((DataContextProperty.StatementInfo.StatementData as CreateMentorshipStatementData).SelectedBeginnerUser.Id ==
              SelectedUserForStatementCreation.User.Id)
          {
            await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog("Нельзя создать наставничество на самого себя.");
            return;
          }
          new_statement = await admin_control_panel_logic.CreateStatementMentorshipAsync(SelectedUserForStatementCreation.User.Id,DataContextProperty.StatementInfo.StatementData.SelectedStartDate,DataContextProperty.StatementInfo.StatementData.SelectedEndDate,DataContextProperty.StatementInfo.StatementData.ManagerName,DataContextProperty.StatementInfo.SelectedStatementType, DataContextProperty.StatementInfo.StatementData.Notation,              (DataContextProperty.StatementInfo.StatementData as CreateMentorshipStatementData).SelectedBeginnerUser.Id,
              (DataContextProperty.StatementInfo.StatementData as CreateMentorshipStatementData).SelectedEngineerCategory);
          break;

        case StatementType.Bill25:
          new_statement = await admin_control_panel_logic.CreateStatementAndLinkIssueAsync(SelectedUserForStatementCreation.User.Id,DataContextProperty.StatementInfo.StatementData.SelectedStartDate,DataContextProperty.StatementInfo.StatementData.SelectedEndDate,DataContextProperty.StatementInfo.StatementData.ManagerName,DataContextProperty.StatementInfo.SelectedStatementType, DataContextProperty.StatementInfo.StatementData.Notation,(DataContextProperty.StatementInfo.StatementData as CreateBill25StatementData).SelectedBill25.Id);
          break;
      }

      // The statement is added only when its whole period lies inside the loaded range. For
      // example, with the range from the 1st to the last day at 23:59:59, a statement ending next
      // month is not shown until a reload covers it.
      if (new_statement != null && new_statement.StartPeriod >= SelectedDateStart && new_statement.EndPeriod <= SelectedDateEnd)
      {
        await AddNewStatementAsync(new_statement);
      }
      // Filtering runs even when nothing was added, so every row's filter state is evaluated
      // again.
      StartFiltering();
      // A null result, from None or from the server, ends here without the success dialog.
      if (new_statement == null)
        return;
      await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog(
        "Заявление типа " + new_statement.StatementType.GetEnumDescription() + " от имени " +
        SelectedUserForStatementCreation.User.FullNameLong +" успешно создано.");
    }

    /// <summary>
    /// Wraps a statement with its author, loaded by IdUser, and derives the action flags from its
    /// status. Any non-rejected statement can be rejected, and Created or InTheProcessOfApproval
    /// can be approved by the officer. Only Created can be approved as matching. For example,
    /// InTheProcessOfApproval allows reject and officer approval but not matching approval.
    /// </summary>
    private async Task AddNewStatementAsync(CommonStatement new_statement)
    {
      if (new_statement == null)
        return;
      var user =
        await general_info_logic.GetUserByIdAsync(new_statement.IdUser);

      StatementEx statement_ex = new StatementEx(new_statement, new UserEx(user));
      await statement_ex.InitializeAsync();
      statement_ex.CanBeRejected = new_statement.StatementStatus != StatementStatus.Rejected;
      statement_ex.CanBeApprovedAsOfficer = new_statement.StatementStatus == StatementStatus.InTheProcessOfApproval
                                          || new_statement.StatementStatus == StatementStatus.Created;
      statement_ex.CanBeApprovedAsMatching = new_statement.StatementStatus == StatementStatus.Created;
      StatementsCollection.Add(statement_ex);
    }

    private void ServerSearch()
    {
      // Stops the timer so the search runs once per pause in typing. The creation part is disabled
      // until a user is picked from the new results.
      server_timer_interrupter.StopTimer();
      IsCreationPartEnabled = false;
      var found_users = Model.SearchServerUsers(ServerUserSearch);
      FoundUsersCollection.Clear();
      // The found list is replaced, not merged, on each search.
      FoundUsersCollection.AddRange(found_users);
    }

    internal override async Task InitializeAsync()
    {
      
      // The creation form is set up before loading so its type list is ready.
      // Filtration.Initialize receives the collection itself together with the loaded range before
      // the first filtering pass.
      IsLoading = true;
      InitializeStatementsCreation();
      await GetStatementsAsync();
      Filtration.Initialize(StatementsCollection, SelectedDateStart, SelectedDateEnd);
      Filtration.CheckAnyFilterEnabled();
      StartFiltering();
      IsLoading = false;
    }

    private void InitializeStatementsCreation()
    {
      // UseDialogOrApplicationExceptionTemplate is turned off for the form built here; the type
      // list is then refilled from GetAvailableStatements.
      DataContextProperty = new CreateApplicationViewModel(StatementInfo);
      DataContextProperty.StatementInfo.UseDialogOrApplicationExceptionTemplate = false;

      StatementType[] statement_types = 
        admin_control_panel_logic.GetAvailableStatements();
      DataContextProperty.StatementInfo.StatementTypes.Clear();
      DataContextProperty.StatementInfo.StatementTypes.AddRange(statement_types);

    }

    private async Task GetStatementsAsync()
    {
      // The table is cleared before loading, so a null result leaves it empty. Rejected statements
      // are skipped, so only statements still open for a decision appear.
      StatementsCollection.Clear();
      CommonStatement[] common_statements = 
        await ClientExceptionHandler
          .HandleMethodExceptions(
            admin_control_panel_logic.GetStatementsForDecisionMakingAsync(SelectedDateStart, SelectedDateEnd));

      if (common_statements == null)
        return;

      foreach (var common_statement in common_statements)
      {
        if (common_statement.StatementStatus == StatementStatus.Rejected)
          continue;
        await AddNewStatementAsync(common_statement);
      }
    }

    private void StartFiltering()
    {
      // Stopping the timer keeps a pending debounce from running the same pass again.
      // CheckAnyFilterEnabled runs once before FilterStatement is applied to every row.
      interrupter.StopTimer();
      Filtration.CheckAnyFilterEnabled();
      foreach (var statement_ex in StatementsCollection)
      {
        Filtration.FilterStatement(statement_ex);
      }
    }

    private async Task ApproveStatementAsMatchingAsync(StatementEx statement)
    {
      CommonStatement approved_statement = await ClientExceptionHandler
        .HandleMethodExceptions(admin_control_panel_logic
          .ApprovalOfStatementAsync(statement.Statement.Id));

      // A null result leaves the row as it was; the same holds for the officer confirmation below.
      if (approved_statement == null)
        return;

      await UpdateCollectionAsync(approved_statement);
    }

    private async Task ApproveStatementAsPersonnelOfficerAsync(StatementEx statement)
    {
      CommonStatement confirmed_statement = await ClientExceptionHandler
        .HandleMethodExceptions(admin_control_panel_logic
          .ConfirmOfStatementAsync(statement.Statement.Id));

      if (confirmed_statement == null)
        return;

      await UpdateCollectionAsync(confirmed_statement);
    }

    /// <summary>
    /// The row with the same Id is replaced by a freshly built one, so its action flags follow the
    /// new status. If no such row is in the table, nothing is added.
    /// </summary>
    private async Task UpdateCollectionAsync(CommonStatement updated_statement)
    {
      // SingleOrDefault assumes statement Ids are unique in the table.
      var statement_ex = StatementsCollection.SingleOrDefault(ex => ex.Statement.Id == updated_statement.Id);
      
      if (statement_ex != null)
      {
        StatementsCollection.Remove(statement_ex);
        await AddNewStatementAsync(updated_statement);
        StartFiltering();
      }
    }

    private async Task RejectAsync(StatementEx statement)
    {
      await ClientExceptionHandler.HandleMethodExceptions(admin_control_panel_logic
        .RejectStatementAsync(statement.Statement.Id));

      // The row is removed, in line with GetStatementsAsync never showing rejected statements.
      StatementsCollection.Remove(statement);
    }

    public override void Dispose()
    {
      interrupter.Dispose();
      base.Dispose();
    }


    /// <summary>
    /// async void lets this serve as a SyncCommand action, starting creation without the command
    /// awaiting it.
    /// </summary>
    private async void ExecuteCreateStatement()
    {
      await CreateStatementAsync();
    }

    private bool CanExecuteCreateStatement()
    {
      // Reads DataContextProperty, so this check assumes InitializeAsync has already built the
      // creation view model.
      return SelectedUserForStatementCreation != null && !DataContextProperty.StatementInfo.StatementData.HasError;
    }

    private async Task ReloadTableExecuteAsync(object parameter)
    {
      await ReloadTable();
    }
  }
}
