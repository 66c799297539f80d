/*
 * Groups labor-cost records and absence statements by user for the work report.
 * DepartmentUsersCollector walks the labor-cost entries and creates one DepartmentUser for each
 * distinct CommonUser.Id. Each DepartmentUser receives all entries of that user and the full
 * statement list. A DepartmentUser keeps that user's absence statements and builds one
 * LaborCostReason per entry from the user's flattened cost records. It also adds a day-off reason
 * from DayOff statements and fills VacationAndSickList from sick-leave and vacation statements.
 * Each LaborCostReason holds LaborCostsEx counters, one per date.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Extensions.CommonTypes.Analytics;
using Extensions.CommonTypes.GeneralType;
using Extensions.CommonTypes.LaborCostsType;
using Extensions.CommonTypes.ProjectType;

namespace ClientAnalyticsWorkReport.Extentions
{
	/// <summary>
	/// Department is only stored here; which users are collected depends only on the entries passed
	/// in.
	/// </summary>
	public class DepartmentUsersCollector
	{
		public CommonDepartment Department { get; set; }

		public List<DepartmentUser> DepartmentUsers { get; set; }

		internal DepartmentUsersCollector(CommonDepartment department,
			List<LaborCostsUser> all_labor_costs_users, List<CommonStatement> statements)
		{
			DepartmentUsers = new List<DepartmentUser>();
			Department = department;
			
			Fill(all_labor_costs_users, statements);
		}

		/// <summary>
		/// Users are deduplicated by CommonUser.Id. The first entry of each user becomes
		/// DepartmentUser.User, and every entry with that Id goes into that user's list, the first
		/// one included. With entries A(id 3), B(id 5) and C(id 3), two users are made: 3 with [A,
		/// C] and 5 with [B].
		/// </summary>
		private void Fill(List<LaborCostsUser> all_labor_costs_users, List<CommonStatement> statements)
		{
			foreach (var user in all_labor_costs_users)
			{
				if (DepartmentUsers.All(u => u.User.CommonUser.Id != user.CommonUser.Id))
				{
					var list =
						all_labor_costs_users.Where(u => u.CommonUser.Id == user.CommonUser.Id).Select(u => u).ToList();

					var department_user = new DepartmentUser(user, list, statements);

					DepartmentUsers.Add(department_user);
				}
			}
		}

		/// <summary>
		/// Adds one user the same way Fill does, and does nothing if a DepartmentUser with that
		/// CommonUser.Id already exists. If the user has no entry in all_labor_costs_users, its
		/// list is empty.
		/// </summary>
		internal void AddStoUser(List<LaborCostsUser> all_labor_costs_users, List<CommonStatement> statements,
			LaborCostsUser user)
		{
			if (DepartmentUsers.All(u => u.User.CommonUser.Id != user.CommonUser.Id))
			{
				var list =
					all_labor_costs_users.Where(u => u.CommonUser.Id == user.CommonUser.Id).Select(u => u).ToList();

				var department_user = new DepartmentUser(user, list, statements);

				DepartmentUsers.Add(department_user);
			}
		}
	}

	public class DepartmentUser
	{
		public List<LaborCostReason> CurrentUserLaborCostReasons { get; set; }

		public LaborCostsUser User { get; set; }

		public List<CommonStatement> Statements { get; set; }

		public List<LaborCostsEx> VacationAndSickList { get; set; }

		/// <summary>
		/// Keeps only this user's DayOff, SickLeave and Vacation statements from the shared list.
		/// </summary>
		public DepartmentUser(LaborCostsUser user, List<LaborCostsUser> user_labor_costs, List<CommonStatement> all_users_statements)
		{
			User = user;
			Statements = new List<CommonStatement>();
			CurrentUserLaborCostReasons = new List<LaborCostReason>();
			VacationAndSickList = new List<LaborCostsEx>();

			foreach (var statement in all_users_statements)
			{
				if (statement.IdUser == user.CommonUser.Id && (statement.StatementType ==
					Extensions.Enums.BackEnd.StatementType.DayOff || statement.StatementType ==
					Extensions.Enums.BackEnd.StatementType.SickLeave || statement.StatementType ==
					Extensions.Enums.BackEnd.StatementType.Vacation))
				{
					Statements.Add(statement);
				}
			}

			// The cost records of all this user's entries are flattened into one list. Each
			// LaborCostReason below receives this whole list and keeps only the records that match
			// its own project or bill-reason Id.
			var all_user_labor_costs_costs = new List<CommonLaborCosts>();

			foreach (var users_labor_costs in user_labor_costs)
				foreach (var labor_cost in users_labor_costs.CommonLaborCosts) all_user_labor_costs_costs.Add(labor_cost);

			foreach (var labor_costs in user_labor_costs)
			{
				// An entry that has a Bill25Reason is treated as a bill reason, and any other
				// entry as a project. The same choice gives the name, the Id, and is_project,
				// which is true only when Bill25Reason is null.
				var reason_name = labor_costs.Bill25Reason != null
					? labor_costs.Bill25Reason.ReasonName
					: labor_costs.CommonProject.ShortName;

				var labor_costs_reason = new LaborCostReason(all_user_labor_costs_costs, reason_name,
					labor_costs.Bill25Reason?.Id ?? labor_costs.CommonProject.Id, user.CommonUser, labor_costs.Bill25Reason == null, 
					labor_costs.CommonProject);

				if (labor_costs.Bill25Reason != null)
				{
					// Bill reasons get a fixed order label and an empty sub-order. Project entries
					// take the project's Order and Suborder, with null turned into an empty
					// string.
					labor_costs_reason.Order = "Счет 25";
					labor_costs_reason.SubOrder = "";
				}
				else
				{
					labor_costs_reason.Order = labor_costs.CommonProject.Order ?? "";
					labor_costs_reason.SubOrder = labor_costs.CommonProject.Suborder ?? "";
				}

				CurrentUserLaborCostReasons.Add(labor_costs_reason);
			}

			// Day-off hours are counted per whole hour from StartPeriod up to but excluding
			// EndPeriod, taking hours 8–16 except 12. A full day 08:00–17:00 gives 8 hours
			// (8,9,10,11,13,14,15,16); 09:30–11:30 gives 09:30 and 10:30, so 2.
			if (Statements.Any(statement => statement.StatementType == Extensions.Enums.BackEnd.StatementType.DayOff))
			{
				// Id -1 and a null is_project mark this synthetic reason. Its cost list is empty,
				// so all of its dates come from AddDatesForStatements below.
				var day_off_labor_cost_reason = new LaborCostReason(new List<CommonLaborCosts>(), "Отгул", -1, user.CommonUser, null, null);

				var list = new List<LaborCostsEx>();

				foreach (var statement in
					Statements.Where(statement => statement.StatementType == Extensions.Enums.BackEnd.StatementType.DayOff))
				{
					var start = statement.StartPeriod;
					var end = statement.EndPeriod;

					var current_user_day_off_dates = new List<DateTime>();

					while (start < end)
					{
						if (start.Hour != 12 && start.Hour >= 8 && start.Hour < 17)
							current_user_day_off_dates.Add(start);

						start = start.AddHours(1);
					}

					foreach (var date_time in current_user_day_off_dates)
					{
						// The list holds one entry per calendar date, so hours from several
						// day-off statements on the same day add up: 08:00–10:00 and 14:00–16:00
						// on one date give Amount 4. Time keeps the first counted hour rather than
						// midnight.
						var work_date = list.SingleOrDefault(ex => ex.Time.Date.Equals(date_time.Date));

						if (work_date != null) work_date.Amount++;
						else list.Add(new LaborCostsEx(date_time) { Amount = 1 });
					}
				}

				day_off_labor_cost_reason.AddDatesForStatements(list);

				CurrentUserLaborCostReasons.Add(day_off_labor_cost_reason);
			}

			// SickLeave and Vacation statements fill whole days at 8 hours each. A day already present
			// is skipped, so when statements overlap the first one decides the sick-leave flag.
			foreach (var statement in
				Statements.Where(statement => statement.StatementType != Extensions.Enums.BackEnd.StatementType.DayOff))
			{
				var list = Extensions.GeneralClass.GetAllDatesBetween(statement.StartPeriod, statement.EndPeriod);

				foreach (var date_time in list)
				{
					if (VacationAndSickList.All(ex => ex.Time.Date != date_time.Date))
					{
						VacationAndSickList.Add(new LaborCostsEx(date_time)
						{
							Amount = 8,
							IsSickLeaveStatementTime = statement.StatementType == Extensions.Enums.BackEnd.StatementType.SickLeave
						});
					}
				}
			}
		}
	}

	public class LaborCostReason
	{
		public string Order { get; set; }

		public string SubOrder { get; set; }

		public string ReasonName { get; set; }

		public CommonUser User { get; set; }

		public int ReasonId { get; set; }

		private bool? IsProject { get; set; }

		public CommonProject Project { get; set; }

		public List<LaborCostsEx> CurrentUserReasonLaborCosts { get; set; }

		/// <summary>
		/// Counts cost records per calendar date. With is_project true, only records whose
		/// IdProject equals reason_id are kept; with false, only those whose IdBillReason equals
		/// it; with null, every record passes. Three matching records on one date give one
		/// LaborCostsEx at that date's midnight with Amount 3.
		/// </summary>
		public LaborCostReason(List<CommonLaborCosts> user_lb_costs_list, string reason_name, int reason_id, 
			CommonUser user, bool? is_project, CommonProject project)
		{
			CurrentUserReasonLaborCosts = new List<LaborCostsEx>();
			IsProject = is_project;
			ReasonName = reason_name;
			ReasonId = reason_id;
			User = user;
			Project = project;

			foreach (var common_labor_costs in user_lb_costs_list)
			{
				if (IsProject != null && (bool)IsProject && ReasonId != common_labor_costs.IdProject) continue;
				if (IsProject != null && !(bool)IsProject && ReasonId != common_labor_costs.IdBillReason) continue;

				if (CurrentUserReasonLaborCosts.All(ex => ex.Time.Date != common_labor_costs.DateTimeLocal.Date))
				{
					CurrentUserReasonLaborCosts.Add(new LaborCostsEx(common_labor_costs.DateTimeLocal.Date) { Amount = 1 });
				}
				else
				{
					var existed = CurrentUserReasonLaborCosts.Single(ex => ex.Time.Date == common_labor_costs.DateTimeLocal.Date);
					existed.Amount++;
				}
			}
		}

		/// <summary>
		/// Appends the entries as they are, without merging them with dates already present.
		/// </summary>
		internal void AddDatesForStatements(List<LaborCostsEx> list)
		{
			CurrentUserReasonLaborCosts.AddRange(list);
		}
	}

	/// <summary>
	/// Counter for one date. Amount is a record count for labor-cost reasons, an hour count for
	/// day-offs, and 8 per day for sick leave or vacation.
	/// </summary>
	public class LaborCostsEx
	{
		public DateTime Time { get; set; }

		public int Amount { get; set; }

		public bool IsSickLeaveStatementTime { get; set; }

		public LaborCostsEx(DateTime date_time) => Time = date_time;
	}
}
