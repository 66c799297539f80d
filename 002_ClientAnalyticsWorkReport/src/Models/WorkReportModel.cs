/*
 * Loads labor-cost totals for a date range into the report rows and keeps the filter panel and its
 * saved selections in step with them. GetReportsForSelectedRange validates the range and fetches
 * the totals through the labor-cost service. It then rebuilds the filter option lists, restores
 * saved filter choices on the first successful load, and replaces ReportsCollection. LoadSettings
 * and SaveSettings move selections between the FilterManager and a single
 * AnalitycsWorkingHoursSettings object. That object is read once in the constructor and written
 * back through the local settings service.
 */
using ClientAnalyticsWorkReport.CommonItems;
using ClientExtensions.Helpers;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using ClientLogic;
using ClientLogic.PublicLogic;
using CoreLogicC;
using Extensions.CommonTypes.Analytics;
using Extensions.CommonTypes.GeneralType;
using Extensions.CommonTypes.LaborCostsType;
using Extensions.CommonTypes.ProjectType;
using Extensions.Enums.BackEnd;
using Extensions.Interfaces.Logic;
using Extensions.Interfaces.Logic.MainServer;
using Extensions.LocalSettingsModels;

namespace ClientAnalyticsWorkReport.Models
{
	public class WorkReportModel : BindableBase
	{
		#region Properties

		/// <summary>
		/// Rows shown in the report; they are replaced as a whole on each successful load and
		/// cleared on an invalid range.
		/// </summary>
		internal ObservableCollection<WorkReport> ReportsCollection { get; private set; }

		/// <summary>
		/// Filled with the elements of LANROTOGeneral.Instace.DepartmentsArray as they are at
		/// construction time.
		/// </summary>
		internal List<CommonDepartment> DepartmentsList { get; set; }

		#endregion

		#region BindableProperties

		private FilterManager filtration;
		public FilterManager Filtration { get => filtration; set => SetProperty(ref filtration, value); }

		#endregion

		#region Collections

		internal readonly ILaborCostLogic labor_cost_logic;

		internal readonly IGeneralInfoLogic general_info_logic;

		internal readonly IStatementLogic statement_logic;

		#endregion

		#region Fields

		/// <summary>
		/// Stays true until a fetch returns data, so saved selections are applied once, after the
		/// first filter lists exist. An invalid range or a null result leaves it set.
		/// </summary>
		internal bool is_first_load;

		#endregion

		private readonly ClientExtensions.Contracts.Logic.ILocalSettingsLogic local_settings_logic;

		/// <summary>
		/// Read once in the constructor and kept. SaveSettings overwrites its fields and persists
		/// this same instance, and LoadSettings reads from it.
		/// </summary>
		private readonly AnalitycsWorkingHoursSettings working_hours_settings;

		public WorkReportModel()
		{
			is_first_load = true;
			
			Filtration = new FilterManager();
			ReportsCollection = new ObservableCollection<WorkReport>();
			DepartmentsList = new List<CommonDepartment>(LANROTOGeneral.Instace.DepartmentsArray);
			local_settings_logic = LANROTOGeneral.Instace.LocalSettingsLogic;
			working_hours_settings = local_settings_logic.GetState<AnalitycsWorkingHoursSettings>(
				typeof(AnalitycsWorkingHoursSettings));

			labor_cost_logic = CoreLogicFactory.Instance.LaborCostLogic;
			general_info_logic = CoreLogicFactory.Instance.GeneralInfoLogic;
			statement_logic = CoreLogicFactory.Instance.StatementLogic;
		}

		#region Methods

		/// <summary>
		/// Collects distinct values for each filter: users and departments by Id, and orders,
		/// sub-orders and reason names by string equality. Departments are skipped for users that
		/// have none, and orders and sub-orders for totals that have no project. The reason name
		/// follows the same rule as DepartmentUser: the Bill25Reason name if present, otherwise the
		/// project's ShortName.
		/// </summary>
		private void PrepareFilters(LaborCostsTotal[] labor_costs_totals)
		{
			var users = new List<CommonUser>();
			var orders = new List<string>();
			var sub_orders = new List<string>();
			var project_names = new List<string>();
			var departments = new List<CommonDepartment>();

			foreach (var costs_total in labor_costs_totals)
			{
				if (users.All(user => user.Id != costs_total.CommonUser.Id)) users.Add(costs_total.CommonUser);

				if (costs_total.CommonUser.CommonDepartment != null)
					if (departments.All(department => department.Id != costs_total.CommonUser.CommonDepartment.Id))
						departments.Add(costs_total.CommonUser.CommonDepartment);

				if (costs_total.CommonProject != null)
				{
					if (orders.All(s => s != costs_total.CommonProject.Order)) orders.Add(costs_total.CommonProject.Order);
					if (sub_orders.All(s => s != costs_total.CommonProject.Suborder)) sub_orders.Add(costs_total.CommonProject.Suborder);
				}

				var reason_name = costs_total.Bill25Reason != null
					? costs_total.Bill25Reason.ReasonName
					: costs_total.CommonProject.ShortName;

				if (project_names.All(s => s != reason_name)) project_names.Add(reason_name);
			}

			Filtration.Initialize(users, departments, orders, sub_orders, project_names);
		}

		/// <summary>
		/// Must run after PrepareFilters, because it only updates filters that already exist. Users
		/// are matched by AdditionalData cast to int and all other filters by Name. A filter
		/// missing from the saved dictionary keeps its current IsSelected, and a saved key with no
		/// matching filter is ignored. Null bounds leave AmountStart and AmountEnd unchanged.
		/// </summary>
		internal void LoadSettings()
		{
			Filtration.ShowStatements = working_hours_settings.ShowStatements;

			if (working_hours_settings.WorkingHoursStart.HasValue)
				Filtration.AmountStart = working_hours_settings.WorkingHoursStart.ToString();

			if (working_hours_settings.WorkingHoursEnd.HasValue)
				Filtration.AmountEnd = working_hours_settings.WorkingHoursEnd.ToString();

			if (working_hours_settings.SelectedUserFilters != null)
			{
				foreach (var user_filter in Filtration.UsersFilters)
				{
					if (working_hours_settings.SelectedUserFilters.TryGetValue((int)user_filter.AdditionalData,
						out var is_selected))
					{
						user_filter.IsSelected = is_selected;
					}
				}
			}

			if (working_hours_settings.SelectedDepartmentsFilters != null)
			{
				foreach (var department_filter in Filtration.DepartmentsFilters)
				{
					if (working_hours_settings.SelectedDepartmentsFilters.TryGetValue(department_filter.Name, out var is_selected))
					{
						department_filter.IsSelected = is_selected;
					}
				}
			}

			if (working_hours_settings.SelectedOrdersFilters != null)
			{
				foreach (var order_filter in Filtration.OrderFilters)
				{
					if (working_hours_settings.SelectedOrdersFilters.TryGetValue(order_filter.Name, out var is_selected))
					{
						order_filter.IsSelected = is_selected;
					}
				}
			}

			if (working_hours_settings.SelectedSubOrdersFilters != null)
			{
				foreach (var sub_order_filter in Filtration.SubOrderFilters)
				{
					if (working_hours_settings.SelectedSubOrdersFilters.TryGetValue(sub_order_filter.Name, out var is_selected))
					{
						sub_order_filter.IsSelected = is_selected;
					}
				}
			}

			if (working_hours_settings.SelectedReasonNameFilters != null)
			{
				foreach (var reason_name_filter in Filtration.ProjectsFilters)
				{
					if (working_hours_settings.SelectedReasonNameFilters.TryGetValue(reason_name_filter.Name, out var is_selected))
					{
						reason_name_filter.IsSelected = is_selected;
					}
				}
			}
		}

		/// <summary>
		/// Each dictionary is created anew, so selections stored for filters that are not in the
		/// current lists are dropped on save. The ContainsKey checks keep the first filter of a
		/// repeated key and stop Dictionary.Add from throwing on a duplicate.
		/// </summary>
		internal void SaveSettings()
		{
			working_hours_settings.SelectedUserFilters = new Dictionary<int, bool>();
			working_hours_settings.SelectedDepartmentsFilters = new Dictionary<string, bool>();
			working_hours_settings.SelectedOrdersFilters = new Dictionary<string, bool>();
			working_hours_settings.SelectedSubOrdersFilters = new Dictionary<string, bool>();
			working_hours_settings.SelectedReasonNameFilters = new Dictionary<string, bool>();

			foreach (var user_filter in Filtration.UsersFilters)
			{
				if (!working_hours_settings.SelectedUserFilters.ContainsKey((int)user_filter.AdditionalData))
				{
					working_hours_settings.SelectedUserFilters.Add((int)user_filter.AdditionalData, user_filter.IsSelected);
				}
			}

			foreach (var department_filter in Filtration.DepartmentsFilters)
			{
				if (!working_hours_settings.SelectedDepartmentsFilters.ContainsKey(department_filter.Name))
				{
					working_hours_settings.SelectedDepartmentsFilters.Add(department_filter.Name, department_filter.IsSelected);
				}
			}

			foreach (var order_filter in Filtration.OrderFilters)
			{
				if (!working_hours_settings.SelectedOrdersFilters.ContainsKey(order_filter.Name))
				{
					working_hours_settings.SelectedOrdersFilters.Add(order_filter.Name, order_filter.IsSelected);
				}
			}

			foreach (var sub_order_filter in Filtration.SubOrderFilters)
			{
				if (!working_hours_settings.SelectedSubOrdersFilters.ContainsKey(sub_order_filter.Name))
				{
					working_hours_settings.SelectedSubOrdersFilters.Add(sub_order_filter.Name, sub_order_filter.IsSelected);
				}
			}

			foreach (var project_filter in Filtration.ProjectsFilters)
			{
				if (!working_hours_settings.SelectedReasonNameFilters.ContainsKey(project_filter.Name))
				{
					working_hours_settings.SelectedReasonNameFilters.Add(project_filter.Name, project_filter.IsSelected);
				}
			}

			// A blank bound is stored as null, which LoadSettings then skips; any other text goes
			// through ToInt.
			working_hours_settings.WorkingHoursStart = string.IsNullOrWhiteSpace(Filtration.AmountStart) ? null : (int?)Filtration.AmountStart.ToInt();
			working_hours_settings.WorkingHoursEnd = string.IsNullOrWhiteSpace(Filtration.AmountEnd) ? null : (int?)Filtration.AmountEnd.ToInt();
			working_hours_settings.ShowStatements = Filtration.ShowStatements;

			local_settings_logic.SaveState(working_hours_settings);
		}

		#endregion

		#region AsyncSupports

		/// <summary>
		/// Passes no cancellation token; the result is whatever HandleMethodExceptions yields for
		/// the call.
		/// </summary>
		internal async Task<CommonStatement[]> GetStatementsAsync(int id, DateTime start, DateTime end)
		{
			return await statement_logic.GetStatementByIdUserAndDateTimeAsync(id, start, end, CancellationToken.None).
				HandleMethodExceptions();
		}

		internal async Task GetReportsForSelectedRange(DateTime selected_date_start, DateTime selected_date_end)
		{
			// An end date before the start date clears the rows and shows a message instead of
			// querying; equal dates pass.
			if (selected_date_end < selected_date_start)
			{
				ReportsCollection.Clear();
				await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog("Неверный диапазон дат", CancellationToken.None);
				return;
			}

			var labor_costs_totals = await labor_cost_logic.GetLaborCostsTotalByDateAsync(
				selected_date_start, selected_date_end, true, CancellationToken.None).HandleMethodExceptions();
			{
				// A null result returns early and leaves the filters and the previous rows
				// untouched.
				if (labor_costs_totals == null) return;
			}

			// Filter lists are rebuilt on every load so that they match the fetched totals;
			// LoadSettings needs them in place before it runs.
			PrepareFilters(labor_costs_totals);

			if (is_first_load)
			{
				LoadSettings();
				is_first_load = false;
			}

			ReportsCollection.Clear();

			foreach (var labor_costs_total in labor_costs_totals)
				ReportsCollection.Add(new WorkReport(labor_costs_total));
		}

		#endregion
	}
}
