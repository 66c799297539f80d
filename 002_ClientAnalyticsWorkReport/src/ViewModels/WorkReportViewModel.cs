/*
 * Drives a labor-cost report screen. Its data comes from a WorkReportModel that is created on
 * first navigation and shared by every step. Initialization loads the reports for the selected
 * date range, copies them into ReportsCollection and takes the model's filter set. It can then
 * append synthetic statement rows (vacation, sick leave, day off), apply the filters and total the
 * hours of the visible rows. Date changes and filter edits are debounced through dispatcher
 * timers, and TableLoading keeps two loads from overlapping. CreateExcelAsync writes two
 * spreadsheets: one built from the table rows and one gathered again from the server per
 * department.
 */
using ClientAnalyticsWorkReport.CommonItems;
using ClientAnalyticsWorkReport.Extentions;
using ClientAnalyticsWorkReport.Models;
using ClientCommand;
using ClientExtensions.AbstractClasses;
using ClientExtensions.Helpers;
using ClientExtensions.Helpers.Timers.ActionInterrupters;
using ClientLogic;
using ClientLogic.PublicLogic;
using CoreLogicC;
using Extensions;
using Extensions.CommonTypes;
using Extensions.CommonTypes.Analytics;
using Extensions.CommonTypes.GeneralType;
using Extensions.CommonTypes.LaborCostsType;
using Extensions.Enums.BackEnd;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Forms;

namespace ClientAnalyticsWorkReport.ViewModels
{
	public class WorkReportViewModel : DefaultBase
	{
		/// <summary>
		/// Sum of TotalLaborCosts over the rows whose IsVisible is true; CalculateResultHours
		/// rebuilds it from zero rather than adjusting it as rows change.
		/// </summary>
		private double result_hours;

		private FilterManager filtration;

		private DateTime selected_date_start;

		private DateTime selected_date_end;

		private string excel_creation_process;

		private bool table_loading;

		/// <summary>
		/// Debounces date edits: each SelectedDatesChangedCommand restarts a 500 ms timer, and only
		/// the last edit in a burst triggers a load.
		/// </summary>
		private readonly ITimerActionInterrupter interrupter;

		/// <summary>
		/// Debounces filter edits with a 300 ms timer that ends in OnFilterTimerElapsed.
		/// </summary>
		private readonly ITimerActionInterrupter filter_interrupter;

		private int excel_creation_percentage;

		private bool is_show_statements_checked;

		/// <summary>
		/// These four strings are both the labels given to synthetic statement rows and the names
		/// of the filters created for them. RemoveAllStatements finds rows and filters by these
		/// exact values, so a change here changes both sides together.
		/// </summary>
		private const string StatementString = "Заявление";

		private const string DayOffString = "Отгул";

		private const string SickLeaveString = "Больничный";

		private const string VacationString = "Отпуск";

		public int ExcelCreationPercentage
		{
			get => excel_creation_percentage;
			set => SetProperty(ref excel_creation_percentage, value);
		}

		/// <summary>
		/// Отчёт о распределении трудозатрат
		/// </summary>
		internal WorkReportModel Model { get; set; }

		/// <summary>
		/// Начальная дата, выбранная пользоватеелм
		/// </summary>
		public DateTime SelectedDateStart
		{
			get => selected_date_start;
			set => SetProperty(ref selected_date_start, value);
		}

		/// <summary>
		/// Конечная дата, выбранная пользоватеелм
		/// </summary>
		public DateTime SelectedDateEnd
		{
			get => selected_date_end;
			// The time is forced to 23:59:59 so the end day is included in full; picking a day at
			// midnight still covers that whole day. Statement periods in AddStatementsAsync are
			// clipped against this value.
			set => SetProperty(ref selected_date_end, new DateTime(value.Year, value.Month, value.Day, 23, 59, 59));
		}

		/// <summary>
		/// Отфильтрованные отчеты для таблицы
		/// </summary>
		public ObservableCollection<WorkReport> ReportsCollection { get; set; }

		public double ResultHours
		{
			get => result_hours;
			set => SetProperty(ref result_hours, value);
		}

		public FilterManager Filtration
		{
			get => filtration;
			set => SetProperty(ref filtration, value);
		}

		public string ExcelCreationProcess
		{
			get => excel_creation_process;
			set
			{
				// Equality check before raising, so bindings are notified only on a real change.
				if ( value == excel_creation_process ) return;

				excel_creation_process = value;

				RaisePropertyChanged();
			}
		}

		public bool TableLoading
		{
			get => table_loading;
			set
			{
				// TableLoading also serves as the reentrancy guard read at the top of
				// Initialization.
				if ( value == table_loading ) return;

				table_loading = value;

				RaisePropertyChanged();
			}
		}

		public bool IsShowStatementsChecked
		{
			get => is_show_statements_checked;
			set => SetProperty(ref is_show_statements_checked, value);
		}


		public SyncCommand FilteringCommand { get; }

		public SyncCommand SelectedDatesChangedCommand { get; }

		public SyncCommand<IEnumerable<DataGridCellInfo>> CellSelectionChangedCommand { get; }

		public IAsyncCommand CreateExcelCommand { get; }

		public IAsyncCommand ReloadTableCommand { get; }

		public SyncCommand ClearAllFilterCommand { get; }

		public IAsyncCommand ShowStatementsCommand { get; }

		public WorkReportViewModel()
		{
			ReportsCollection = new ObservableCollection<WorkReport>();
			SelectedDateStart = DateTime.Today.FirstDayInMonth();
			// Passing through the setter moves today's date to 23:59:59.
			SelectedDateEnd = DateTime.Today;

			// The lambda refers to interrupter itself. That works because it runs only when the
			// timer fires, after the field has been assigned. It stops the timer first so the load
			// runs once, and ForgetSafely starts Initialization without awaiting it.
			interrupter = TimerActionInterrupter.GetDispatcherTimerActionInterrupter(() =>
			{
				interrupter.StopTimer();
				GeneralClass.ForgetSafely(Initialization());
			}, TimeSpan.FromMilliseconds(500));
			filter_interrupter = TimerActionInterrupter.GetDispatcherTimerActionInterrupter(OnFilterTimerElapsed, TimeSpan.FromMilliseconds(300));

			FilteringCommand = new SyncCommand(filter_interrupter.StartOrRestartTimer);
			SelectedDatesChangedCommand = new SyncCommand(interrupter.StartOrRestartTimer);
			CellSelectionChangedCommand = new SyncCommand<IEnumerable<DataGridCellInfo>>(CellSelectionChanged);
			CreateExcelCommand = new AsyncCommand(_ => CreateExcelAsync());
			ReloadTableCommand = new AsyncCommand(_ => ReloadTableAsync());
			ClearAllFilterCommand = new SyncCommand(ClearAllFilter);
			ShowStatementsCommand = new AsyncCommand(_ => ShowStatementsAsync());
		}

		/// <summary>
		/// Existing statement rows and filters are always removed first, so toggling the option on
		/// twice does not duplicate them. StartFiltering then reapplies the filters and recomputes
		/// ResultHours for either state.
		/// </summary>
		private async Task ShowStatementsAsync()
		{
			TableLoading = true;

			RemoveAllStatements();

			if ( Filtration.ShowStatements )
			{
				await AddStatementsAsync();
			}

			StartFiltering();

			TableLoading = false;
		}

		/// <summary>
		/// A row counts as a statement only if it has no CommonProject, no Bill25Reason and Order
		/// equal to StatementString. That is how AddStatementsAsync builds its rows, since it
		/// passes null for both fields.
		/// </summary>
		private void RemoveAllStatements()
		{
			List<WorkReport> statements_to_remove = new List<WorkReport>();

			// Matches are gathered first and removed afterwards, because removing from an
			// ObservableCollection while enumerating it throws.
			foreach ( WorkReport work_report in ReportsCollection )
			{
				if ( ( work_report.LaborCosts.CommonProject == null )
				  && ( work_report.LaborCosts.Bill25Reason == null )
				  && ( work_report.Order == StatementString ) )
				{
					statements_to_remove.Add(work_report);
				}
			}

			foreach ( WorkReport work_report in statements_to_remove )
			{
				ReportsCollection.Remove(work_report);
			}

			// Each loop repeats until no filter with that name remains, so duplicate filters are
			// removed as well.
			while ( Filtration.OrderFilters.Any(filter => filter.Name == StatementString) )
			{
				Filtration.OrderFilters.Remove(Filtration.OrderFilters.First(filter => filter.Name == StatementString));
			}

			while ( Filtration.ProjectsFilters.Any(filter => filter.Name == VacationString) )
			{
				Filtration.ProjectsFilters.Remove(Filtration.ProjectsFilters.First(filter => filter.Name == VacationString));
			}

			while ( Filtration.ProjectsFilters.Any(filter => filter.Name == SickLeaveString) )
			{
				Filtration.ProjectsFilters.Remove(Filtration.ProjectsFilters.First(filter => filter.Name == SickLeaveString));
			}

			while ( Filtration.ProjectsFilters.Any(filter => filter.Name == DayOffString) )
			{
				Filtration.ProjectsFilters.Remove(Filtration.ProjectsFilters.First(filter => filter.Name == DayOffString));
			}
		}


		private void ClearAllFilter()
		{
			// Filtration stays null until the first Initialization has assigned it.
			if ( Filtration != null )
			{
				Filtration.ClearAllFilter();

				// Restarts the filter debounce instead of filtering now, so a clear followed
				// quickly by edits is filtered once.
				filter_interrupter.StartOrRestartTimer();
			}
		}

		private void CellSelectionChanged(IEnumerable<DataGridCellInfo> cells)
		{
			// Only the first selected cell is considered.
			if ( cells == null ) { return; }

			// DataGridCellInfo is a struct, so an empty sequence yields a default value whose
			// Column is null; the next check returns on it.
			DataGridCellInfo cell = cells.FirstOrDefault();

			if ( cell.Column == null || cell.Item == null ) { return; }

			// Display index 0 opens the row's private view and index 4 opens its project. Both
			// depend on the column order in the view, so reordering columns changes what a click
			// does.
			if ( cell.Column.DisplayIndex == 0 && cell.Item is WorkReport work_report )
			{
				work_report.OpenPrivate();
			}

			if ( cell.Column.DisplayIndex == 4 && cell.Item is WorkReport order_work_report )
			{
				order_work_report.OpenProject();
			}
		}

		private async Task ReloadTableAsync()
		{
			// Stops any pending date debounce so it cannot start a second load right after this
			// one.
			interrupter.StopTimer();

			// Passing true makes Initialization add statement rows again whenever ShowStatements
			// is on.
			await Initialization(true);
		}

		private void OnFilterTimerElapsed()
		{
			// Stopped here so the timer fires once per burst of edits.
			filter_interrupter.StopTimer();

			StartFiltering();

			// CheckThreeState runs after the rows have been filtered.
			Filtration.CheckThreeState();
		}


		/// <summary>
		/// Progress moves through 1, 25, 50, 75 and 100. Cancelling the folder dialog resets the
		/// status text to empty and progress to 0. Only missing-directory and access-denied errors
		/// are caught and shown in a dialog; in that case progress stays at its last value.
		/// </summary>
		private async Task CreateExcelAsync()
		{
			ExcelCreationPercentage = 1;
			ExcelCreationProcess = "Создание отчетов по трудозатратам";

			FolderBrowserDialog fb_dialog = new FolderBrowserDialog();

			DialogResult result = fb_dialog.ShowDialog();

			if ( result == DialogResult.OK )
			{
				ExcelCreationPercentage = 25;

				// The trailing separator lets the generator join file names straight onto the
				// directory.
				string directory = fb_dialog.SelectedPath + @"\";

				try
				{
					if ( ReportsCollection.Any() )
					{
						ExcelCreationProcess = "| Создание отчётов - Распределение трудозатрат по проектам |";

						List<WorkReportUser> report_users = new List<WorkReportUser>();

						// Groups rows per user by CommonUser.Id with a linear search, keeping each
						// user's rows in table order. Every row in ReportsCollection is used,
						// visible or not, including statement rows.
						foreach ( WorkReport work_report in ReportsCollection )
						{
							WorkReportUser existing_user = report_users.FirstOrDefault(user => user.User.Id == work_report.LaborCosts.CommonUser.Id);

							if ( existing_user != null )
							{
								existing_user.Reports.Add(work_report);
							}
							else
							{
								WorkReportUser work_report_user = new WorkReportUser();

								work_report_user.Reports.Add(work_report);

								work_report_user.User = work_report.LaborCosts.CommonUser;

								report_users.Add(work_report_user);
							}
						}

						// Users are ordered by FullNameLong. The period label uses only the date
						// parts of the range.
						await ExcelGenerator.CreateExcelFromWorkReportsTableAsync(directory, new List<WorkReportUser>(report_users.OrderBy(user => user.User.FullNameLong)), string.Format(@"с {0:dd-MM-yy} по {1:dd-MM-yy}", SelectedDateStart.Date, SelectedDateEnd.Date));
					}
					else
					{
						ExcelCreationProcess = "| Нет данных для отчёта - Распределение трудозатрат по проектам |";
					}

					ExcelCreationPercentage = 50;


					// This report is built from fresh server queries, not from the table rows, so
					// filters do not affect it.
					List<DepartmentUsersCollector> department_users_collectors = await GetDepartmentsWithUserLaborCostsAsync();

					if ( department_users_collectors.Any() )
					{
						ExcelCreationProcess = "| Создание отчётов - Учёт рабочего времени |";

						// One entry per date in the range. The holiday flags are requested for the
						// same array so both line up.
						List<DateTime> date_times = GeneralClass.GetAllDatesBetween(SelectedDateStart, SelectedDateEnd).ToList();

						(DateTime date_time, bool is_holiday)[] holidays = await CoreLogicFactory.Instance.GeneralInfoLogic.IsHolidayAsync(date_times.ToArray(), CancellationToken.None);

						await ExcelGenerator.CreateExcelFromDepartmentsUserInfo(directory, department_users_collectors, date_times, holidays, SelectedDateStart, SelectedDateEnd);
					}
					else
					{
						ExcelCreationProcess = "| Нет данных для отчёта - Учёт рабочего времени |";
					}

					ExcelCreationPercentage = 75;



					// Each of the four checks covers a different combination of empty and
					// non-empty results, so exactly one status message applies.
					if ( department_users_collectors.Any() && ReportsCollection.Any() )
					{
						ExcelCreationProcess = $"| ({DateTime.Now:dd/MM/yy HH:mm}) Отчёты сформированы. |";
					}

					if ( department_users_collectors.Count == 0 && ReportsCollection.Any() )
					{
						ExcelCreationProcess = $"| ({DateTime.Now:dd/MM/yy HH:mm}) Сформирован отчёт \"Распределение трудозатрат по проектам\". Не удалось собрать данные для отчёта \"Учёт рабочего времени\" |";
					}


					if ( department_users_collectors.Any() && ReportsCollection.Count == 0 )
					{
						ExcelCreationProcess = $"| ({DateTime.Now:dd/MM/yy HH:mm}) Сформирован отчёт \"Учёт рабочего времени\". Не удалось собрать данные для отчёта \"Распределение трудозатрат по проектам\" |";
					}


					if ( department_users_collectors.Count == 0 && ReportsCollection.Count == 0 )
					{
						ExcelCreationProcess = $"| ({DateTime.Now:dd/MM/yy HH:mm}) Не удалось собрать данные для отчётов \"Распределение трудозатрат по проектам\", \"Учёт рабочего времени\" |";
					}

					ExcelCreationPercentage = 100;
				}
				catch (DirectoryNotFoundException ex)
				{
					await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog(ex.Message, CancellationToken.None, "Внимание", "Ок", true);
				}
				catch (UnauthorizedAccessException ex)
				{
					await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog(ex.Message, CancellationToken.None, "Внимание", "Ок", true);
				}
			}
			else
			{
				ExcelCreationProcess = "";
				ExcelCreationPercentage = 0;
			}
		}

		/// <summary>
		///		Получает комплексную модель, содержащую пользователей и их трудозатраты по отделам.
		/// </summary>
		/// <returns>Инофрмация по пользователям и их трудозатратам.</returns>
		private async Task<List<DepartmentUsersCollector>> GetDepartmentsWithUserLaborCostsAsync()
		{
			// Works through the departments in turn, one user at a time. For each user it fetches
			// labor costs and the statements of the sick-leave, vacation and day-off types only.
			// Departments whose users have no labor costs are left out of the result.
			List<DepartmentUsersCollector> department_users_collectors = new List<DepartmentUsersCollector>();

			List<CommonDepartment> model_departments_list = new List<CommonDepartment>(Model.DepartmentsList);


			// The department held in sto is the first one whose name has three characters and
			// starts with one of three given letters. It is taken out of the main loop and handled
			// after it.
			CommonDepartment sto = Model.DepartmentsList.FirstOrDefault(department => ( department.Name.Length == 3 ) && ( ( department.Name[0].Equals('С') ) || ( department.Name[0].Equals('Т') ) || ( department.Name[0].Equals('О')) ));

			if ( sto != null )
			{
				model_departments_list.Remove(sto);
			}


			foreach ( CommonDepartment department in model_departments_list )
			{
				CommonUser[] users = await Model.general_info_logic.GetUsersByIdDepartmentAsync(department.Id, CancellationToken.None);

				List<LaborCostsUser> user_labor_costs = new List<LaborCostsUser>();

				List<CommonStatement> user_statements = new List<CommonStatement>();

				foreach ( CommonUser common_user in users )
				{
					// Results pass through ClientExceptionHandler.HandleMethodExceptions before
					// they are added.
					LaborCostsUser[] labor_costs_users = await ClientExceptionHandler.HandleMethodExceptions(Model.labor_cost_logic.GetLaborCostsUserByDateAsync(common_user.Id, SelectedDateStart, SelectedDateEnd, true, CancellationToken.None));
					
					user_labor_costs.AddRange(labor_costs_users);


					IEnumerable<CommonStatement> statements = ( await ClientExceptionHandler.HandleMethodExceptions(Model.GetStatementsAsync(common_user.Id, SelectedDateStart, SelectedDateEnd)) )
						.Where(statement => ( statement.StatementType == StatementType.SickLeave ) || ( statement.StatementType == StatementType.Vacation) || (statement.StatementType == StatementType.DayOff))
						.Select(statement => statement);
					
					user_statements.AddRange(statements);
				}

				if ( user_labor_costs.Any() )
				{
					department_users_collectors.Add(new DepartmentUsersCollector(department, user_labor_costs, user_statements));
				}
			}

			// The users of sto are merged into the collector whose department name is exactly
			// "СТО" via AddStoUser. If no such collector exists, those users appear nowhere in the
			// result.
			if ( sto != null )
			{
				DepartmentUsersCollector true_sto = department_users_collectors.FirstOrDefault(collector => collector.Department.Name.Equals("СТО"));

				if ( true_sto != null )
				{
					CommonUser[] users = await Model.general_info_logic.GetUsersByIdDepartmentAsync(sto.Id, CancellationToken.None);

					List<LaborCostsUser> sto_labor_costs = new List<LaborCostsUser>();

					List<CommonStatement> sto_statements = new List<CommonStatement>();

					// sto_labor_costs and sto_statements keep growing across users, and the lists
					// as they stand are passed on each AddStoUser call.
					foreach ( CommonUser common_user in users )
					{
						LaborCostsUser[] labor_costs_users = await ClientExceptionHandler.HandleMethodExceptions(Model.labor_cost_logic.GetLaborCostsUserByDateAsync(common_user.Id, SelectedDateStart, SelectedDateEnd, true, CancellationToken.None));
						
						sto_labor_costs.AddRange(labor_costs_users);

						IEnumerable<CommonStatement> statements = ( await ClientExceptionHandler.HandleMethodExceptions(Model.GetStatementsAsync(common_user.Id, SelectedDateStart, SelectedDateEnd)) )
							.Where(statement => ( statement.StatementType == StatementType.SickLeave ) || ( statement.StatementType == StatementType.Vacation) || (statement.StatementType == StatementType.DayOff))
							.Select(statement => statement);

						sto_statements.AddRange(statements);

						// AddStoUser is called only for users whose own labor costs include an
						// entry with their Id.
						LaborCostsUser costs_user = labor_costs_users.FirstOrDefault(user => user.CommonUser.Id == common_user.Id);

						if ( costs_user != null )
						{
							true_sto.AddStoUser(sto_labor_costs, sto_statements, costs_user);
						}
					}
				}
			}

			return department_users_collectors;
		}


		private async Task Initialization(bool is_reloading = false)
		{
			// A call that arrives while a load is running is dropped, not queued.
			if ( TableLoading ) { return; }

			TableLoading = true;

			// Taken before the load, which clears it.
			bool is_first_load = Model.is_first_load;

			// Model.GetReportsForSelectedRange rebuilds Model.ReportsCollection and
			// Model.Filtration, so both are read only after it returns.
			await Model.GetReportsForSelectedRange(SelectedDateStart, SelectedDateEnd);
			Filtration = Model.Filtration;

			// Clearing the collection also removes any statement rows from the previous load.
			ReportsCollection.Clear();

			short count = 0;

			foreach ( WorkReport work_report in Model.ReportsCollection )
			{
				// Pauses for one millisecond after every eleven added rows, because count goes
				// from 0 to 11 before the check passes. This keeps the UI thread responsive on
				// large loads.
				if ( count > 10 )
				{
					count = 0;
					await Task.Delay(1);
				}

				ReportsCollection.Add(work_report);

				count++;
			}

			// Statements are re-added only on the first load or an explicit reload. A load started
			// by a date change leaves them out even when ShowStatements is on.
			if ( ( Filtration.ShowStatements ) && ( is_first_load || is_reloading ) )
			{
				await AddStatementsAsync();
			}

			CalculateResultHours();
			StartFiltering();

			TableLoading = false;
		}


		/// <summary>
		/// Collects the distinct users found in the current rows and fetches their statements for
		/// the range. For each statement type it counts working hours: the period is clipped to the
		/// selected range, then walked hour by hour while the hour is before the end. An hour
		/// counts when its clock hour falls in 8–11 or 13–16. For example, sick leave from 09:00 to
		/// 18:00 counts 9, 10, 11 and 13 through 16, giving 7 hours.
		/// </summary>
		private async Task AddStatementsAsync()
		{
			List<CommonUser> users = new List<CommonUser>();

			foreach ( WorkReport work_report in ReportsCollection )
			{
				if ( users.All(user => user.Id != work_report.LaborCosts.CommonUser.Id) )
				{
					users.Add(work_report.LaborCosts.CommonUser);
				}
			}

			foreach ( CommonUser user in users )
			{
				CommonStatement[] statements = await Model.GetStatementsAsync(user.Id, SelectedDateStart, SelectedDateEnd);

				double sick_labor_costs = 0;
				double vacation_labor_costs = 0;
				double day_offs_labor_costs = 0;

				// Holds the hour stamps already counted for the current type, so overlapping
				// statements of one type are not counted twice. It is cleared between types, so an
				// hour covered by two different types counts in both.
				List<DateTime> dates_in_statements = new List<DateTime>();

				foreach ( CommonStatement statement in statements.Where(statement => statement.StatementType == StatementType.SickLeave) )
				{
					DateTime start_period = statement.StartPeriod;
					DateTime end_period = statement.EndPeriod;

					// Clipping keeps hours outside the selected range out of the totals.
					if ( statement.StartPeriod < SelectedDateStart )
					{
						start_period = SelectedDateStart;
					}

					if ( statement.EndPeriod > SelectedDateEnd )
					{
						end_period = SelectedDateEnd;
					}

					while ( start_period < end_period )
					{
						if ( ( ( start_period.Hour >= 8 && start_period.Hour < 12 ) || ( start_period.Hour >= 13 && start_period.Hour < 17 ) ) && ( dates_in_statements.All(time => time != start_period) ) )
						{
							dates_in_statements.Add(start_period);

							sick_labor_costs++;
						}

						start_period = start_period.AddHours(1);
					}
				}

				dates_in_statements.Clear();


				foreach ( CommonStatement statement in statements.Where(statement => statement.StatementType == StatementType.Vacation) )
				{
					DateTime start_period = statement.StartPeriod;
					DateTime end_period = statement.EndPeriod;

					if ( statement.StartPeriod < SelectedDateStart )
					{
						start_period = SelectedDateStart;
					}

					if ( statement.EndPeriod > SelectedDateEnd )
					{
						end_period = SelectedDateEnd;
					}

					while ( start_period < end_period )
					{
						if ( ( ( start_period.Hour >= 8 && start_period.Hour < 12 ) || ( start_period.Hour >= 13 && start_period.Hour < 17 ) ) && ( dates_in_statements.All(time => time != start_period) ) )
						{
							dates_in_statements.Add(start_period);

							vacation_labor_costs++;
						}

						start_period = start_period.AddHours(1);
					}
				}

				dates_in_statements.Clear();


				foreach ( CommonStatement statement in statements.Where(statement => statement.StatementType == StatementType.DayOff) )
				{
					DateTime start_period = statement.StartPeriod;
					DateTime end_period = statement.EndPeriod;

					if ( statement.StartPeriod < SelectedDateStart )
					{
						start_period = SelectedDateStart;
					}

					if ( statement.EndPeriod > SelectedDateEnd )
					{
						end_period = SelectedDateEnd;
					}

					while ( start_period < end_period )
					{
						if ( ( ( start_period.Hour >= 8 && start_period.Hour < 12 ) || ( start_period.Hour >= 13 && start_period.Hour < 17 ) ) && ( dates_in_statements.All(time => time != start_period) ) )
						{
							dates_in_statements.Add(start_period);

							day_offs_labor_costs++;
						}

						start_period = start_period.AddHours(1);
					}
				}


				// Each non-zero type produces one synthetic row per user, with null project and
				// reason, labelled by the type and with Order set to StatementString. A matching
				// project filter is added, already selected, if none exists yet.
				if ( vacation_labor_costs > 0 )
				{
					WorkReport vacation_work_report = new WorkReport(new LaborCostsTotal(user, null, null, vacation_labor_costs));

					vacation_work_report.WorkReasonName = VacationString;

					vacation_work_report.Order = StatementString;

					ReportsCollection.Add(vacation_work_report);

					if ( Filtration.ProjectsFilters.All(filter => filter.Name != VacationString) )
					{
						Filter filter = new Filter();

						filter.Name = VacationString;

						filter.IsSelected = true;

						Filtration.ProjectsFilters.Add(filter);
					}
				}



				if ( sick_labor_costs > 0 )
				{
					WorkReport sick_work_report = new WorkReport(new LaborCostsTotal(user, null, null, sick_labor_costs));

					sick_work_report.WorkReasonName = SickLeaveString;

					sick_work_report.Order = StatementString;

					ReportsCollection.Add(sick_work_report);

					if ( Filtration.ProjectsFilters.All(filter => filter.Name != SickLeaveString) )
					{
						Filter filter = new Filter();

						filter.Name = SickLeaveString;

						filter.IsSelected = true;

						Filtration.ProjectsFilters.Add(filter);
					}
				}


				if ( day_offs_labor_costs > 0 )
				{
					WorkReport day_off_work_report = new WorkReport(new LaborCostsTotal(user, null, null, day_offs_labor_costs));

					day_off_work_report.WorkReasonName = DayOffString;

					day_off_work_report.Order = StatementString;

					ReportsCollection.Add(day_off_work_report);

					if ( Filtration.ProjectsFilters.All(filter => filter.Name != DayOffString) )
					{
						Filter filter = new Filter();

						filter.Name = DayOffString;

						filter.IsSelected = true;

						Filtration.ProjectsFilters.Add(filter);
					}
				}


				// The single StatementString order filter is added once, when any statement hours
				// exist.
				if ( ( ( vacation_labor_costs > 0 ) || ( sick_labor_costs > 0 ) ) || ( day_offs_labor_costs > 0 ) )
				{
					if ( Filtration.OrderFilters.All(filter => filter.Name != StatementString) )
					{
						Filter filter = new Filter();

						filter.Name = StatementString;

						filter.IsSelected = true;

						Filtration.OrderFilters.Add(filter);
					}
				}
			}

			// The synthetic rows change the totals, so they are recomputed here.
			CalculateResultHours();
		}

		/// <summary>
		/// Applies the filters to every row and saves the settings through the model. ResultHours
		/// is then recomputed from the rows left visible.
		/// </summary>
		private void StartFiltering()
		{
			foreach ( WorkReport work_report in ReportsCollection )
			{
				Filtration.FilterReport(work_report);
			}

			Model.SaveSettings();

			CalculateResultHours();
		}

		private void CalculateResultHours()
		{
			ResultHours = 0;

			foreach ( WorkReport work_report in ReportsCollection )
			{
				if ( work_report.IsVisible )
				{
					ResultHours += work_report.LaborCosts.TotalLaborCosts;
				}
			}
		}



		public override void OnNavigatedTo(NavigationContext navigation_context)
		{
			base.OnNavigatedTo(navigation_context);

			// The model is created and loaded only on the first navigation; later navigations keep
			// the loaded data without reloading.
			if ( Model == null )
			{
				Model = new WorkReportModel();
				GeneralClass.ForgetSafely(Initialization());
			}
		}
	}
}
