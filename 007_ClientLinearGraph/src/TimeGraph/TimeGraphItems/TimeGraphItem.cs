/*
 * Base view model for one node of the time-graph tree, which the TimeGraphModel walks through its
 * Projects and each node's Children. Every node holds a plan range and a fact range of dates.
 * Setting any date goes through TimeRangesSetter, which stores all four dates together, converts
 * each range to a width and left offset in days, and raises change notifications. The displayed
 * widths and margins are computed on read from the model's Scale, ScrollValue and
 * FirstColumnWidth, so UpdateScrollProperties must run down the tree whenever those change.
 * ExpandAllCommand toggles expansion either of all nodes at this level or of this node's siblings.
 */
using ClientCommand;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace ClientLinearGraph.TimeGraph.TimeGraphItems
{
	public abstract class TimeGraphItem : BindableBase
	{
		public abstract TimeGraphModel Model { get; }
		public virtual TimeGraphItem Parent => null;
		public virtual IEnumerable<TimeGraphItem> Children => Enumerable.Empty<TimeGraphItem>();
		public abstract short LevelMarginLeft { get; }
		private int change_mark = 0;
		public int ChangeMark
		{
			get { return change_mark; }
			set { SetProperty(ref change_mark, value); }
		}

		/// <summary>
		/// These properties are computed on read from the model's scroll and scale, so no setter
		/// raises them when the view scrolls; UpdateScrollProperties re-raises them instead.
		/// </summary>
		private readonly List<string> dependent_scroll_properties = new List<string>()
		{
			nameof(PlanLeft),
			nameof(PlanLefrMargin),
			nameof(FactLeft),
			nameof(FactLeftMargin),
			nameof(PlanWidth),
			nameof(FactWidth)
		};

		protected TimeGraphItem()
		{
			expand_all_command = new SyncCommand<string>(ExpandAll);
		}

		public void UpdateScrollProperties()
		{
			dependent_scroll_properties.ForEach(RaisePropertyChanged);
			foreach (var item in Children)
				item.UpdateScrollProperties();
		}

		public void RefreshViewCollections()
		{
			// Descendants are refreshed first, so this node's view refresh and
			// UpdateTimeRangesByView run only after every child has been refreshed.
			foreach (var item in Children)
			{
				item.RefreshViewCollections();
			}
			ViewItems?.Refresh();
			UpdateTimeRangesByView();
		}

		public virtual CollectionView ViewItems => null;


		public abstract byte ItemLevel { get; }
		public abstract string Name { get; }
		public abstract int Id { get; }
		public virtual DateTime CreationDate => new DateTime();

		public override string ToString()
		{
			return $"{Name} {StartPlanDate:dd.MM.yyyy} {EndPlanDate:dd.MM.yyyy} {StartFactDate:dd.MM.yyyy} {EndFactDate:dd.MM.yyyy}";
		}

		/// <summary>
		/// Each date setter passes the other three current values to TimeRangesSetter, so the four
		/// fields and the sizes derived from them always change together.
		/// </summary>
		DateTime? start_plan_date;
		public DateTime? StartPlanDate { get => start_plan_date; set => TimeRangesSetter(value, EndPlanDate, StartFactDate, EndFactDate); }
		DateTime? end_plan_date;
		public DateTime? EndPlanDate { get => end_plan_date; set => TimeRangesSetter(StartPlanDate, value, StartFactDate, EndFactDate); }
		DateTime? math_end_plan_date;
		public DateTime? MathEndPlanDate => math_end_plan_date;
		DateTime? start_fact_date;
		public DateTime? StartFactDate { get => start_fact_date; set => TimeRangesSetter(StartPlanDate, EndPlanDate, value, EndFactDate); }
		DateTime? end_fact_date;
		public DateTime? EndFactDate { get => end_fact_date; set => TimeRangesSetter(StartPlanDate, EndPlanDate, StartFactDate, value); }
		DateTime? math_end_fact_date;
		public DateTime? MathEndFactDate => math_end_fact_date;

		public virtual void UpdateTimeRangesByView() { }

		protected void TimeRangesSetter(DateTime? start_plan, DateTime? end_plan, DateTime? start_fact = null, DateTime? end_fact = null)
		{
			List<string> changed_list = new List<string>();
			if (start_plan_date != start_plan)
				changed_list.Add(nameof(StartPlanDate));
			if (end_plan_date != end_plan)
				changed_list.Add(nameof(EndPlanDate));
			if (start_fact_date != start_fact)
				changed_list.Add(nameof(StartFactDate));
			if (end_fact_date != end_fact)
				changed_list.Add(nameof(EndFactDate));
			// Nothing is stored or raised when all four dates are unchanged; otherwise all are
			// stored and ToolTip is always notified along with the dates that changed.
			if (changed_list.Count > 0)
			{
				start_plan_date = start_plan;
				end_plan_date = end_plan;
				// The math end is midnight of the day after the end date, which makes the end day
				// inclusive: a 1 March to 3 March range gives a math end of 4 March and a width of
				// 3 days.
				math_end_plan_date = ToMathEnd(end_plan_date);
				start_fact_date = start_fact;
				end_fact_date = end_fact;
				math_end_fact_date = ToMathEnd(end_fact_date);

				CalcSize(ref start_plan_date, ref math_end_plan_date,    (double width) => { SetProperty(ref plan_width, width, nameof(PlanWidth)); },
																		(double left) => 
				{
					// The margin is notified only when the left offset actually changes, while the
					// width raises only its own name.
					SetProperty(ref plan_left, left, () => RaisePropertyChanged(nameof(PlanLefrMargin))
					, nameof(PlanLeft));
				});

 				CalcSize(ref start_fact_date, ref math_end_fact_date,    (double width) => { SetProperty(ref fact_width, width, nameof(FactWidth)); },
																		(double left) =>
 				{
 					SetProperty(ref fact_left, left, () => RaisePropertyChanged(nameof(FactLeftMargin))
 					, nameof(FactLeft));
 				});

 				changed_list.Add(nameof(ToolTip));

				changed_list.ForEach(RaisePropertyChanged);
			}
		}

		private static DateTime? ToMathEnd(DateTime? end)
		{
			if (!end.HasValue)
				return null;
			return new DateTime(ToDate(end.Value).Ticks + TimeSpan.TicksPerDay);
		}

		/// <summary>
		/// Width is the number of days from start to end, or 0 if the end is not after the start.
		/// Left is the number of days from DateTime.MinValue to the start. Both are 0 when either
		/// date is missing.
		/// </summary>
		private static bool CalcSize(ref DateTime? start, ref DateTime? end, Action<double> width_setter, Action<double> left_setter)
		{
			double width = 0;
			double left = 0;
			bool res = false;
			if (start.HasValue && end.HasValue)
			{
				width = end.Value.Ticks > start.Value.Ticks ? (end.Value.Ticks - start.Value.Ticks) / (double)TimeSpan.TicksPerDay : 0;
				left = start.Value.Ticks / (double)TimeSpan.TicksPerDay;
				res = true;
			}
			width_setter(width);
			left_setter(left);
			return res;
		}

		readonly SyncCommand<string> expand_all_command;
		SyncCommand navigate_command;
		public SyncCommand<string> ExpandAllCommand => expand_all_command;
		/// <summary>
		/// "0" visits projects, their children and grandchildren, and changes only the nodes at
		/// this node's ItemLevel. "1" changes this node's siblings, or every project for a
		/// top-level node. Any other parameter does nothing. Each node gets the negation of this
		/// node's own state.
		/// </summary>
		private void ExpandAll(string parameter)
		{
			var expand = !IsExpanded;
			switch (parameter)
			{
				case "0":
					foreach (var project in Model.Projects)
					{
						if (project.ItemLevel == ItemLevel)
							project.IsExpanded = expand;
						foreach (var stage in project.Children)
						{
							if (stage.ItemLevel == ItemLevel)
								stage.IsExpanded = expand;
							foreach (var item in stage.Children)
								if (item.ItemLevel == ItemLevel)
									item.IsExpanded = expand;
						}
					}
					break;
				case "1":
					var children = Parent?.Children;
					if(children==null)
						children = Model.Projects;
					foreach(var node in children)
						node.IsExpanded = expand;
					break;
			}
		}

		double plan_width;
		/// <summary>
		/// Stored widths are in days; Scale turns them into display units, with 1 used when there
		/// is no model.
		/// </summary>
		public double PlanWidth => plan_width * (Model?.Scale ?? 1);
		double fact_width;
		public double FactWidth => fact_width * (Model?.Scale ?? 1);
		double plan_left;
		double PlanLeft => plan_left - (Model?.ScrollValue ?? 0);
		double fact_left;
		double FactLeft => fact_left - (Model?.ScrollValue ?? 0);
		/// <summary>
		/// For example, plan_left 100, ScrollValue 90, Scale 5 and FirstColumnWidth 200 give a left
		/// margin of 10 * 5 + 200 = 250.
		/// </summary>
		public Thickness PlanLefrMargin => new Thickness(PlanLeft * (Model?.Scale ?? 1) + (Model?.FirstColumnWidth ?? 0), 0, 0, 0);
		public Thickness FactLeftMargin => new Thickness(FactLeft * (Model?.Scale ?? 1) + (Model?.FirstColumnWidth ?? 0), 0, 0, 0);

		bool is_expanded;
		public bool IsExpanded { get => is_expanded; set => SetProperty(ref is_expanded, value); }
		public virtual string ToolTip => null;
		public virtual string StagesToolTip
		{
			get {
				// No tooltip for an empty bar, which happens when a date is missing or the range
				// does not extend past its start.
				if (PlanWidth <= 0)
					return null;
				return $"Срок этапа: {StartPlanDate:dd.MM.yyyy} - {EndPlanDate:dd.MM.yyyy}";
			}
		}
		public virtual string KitToolTip
		{
			get
			{
				if(FactWidth <= 0)
					return null;
				return $"Срок комплекта: {StartFactDate:dd.MM.yyyy} - {EndFactDate:dd.MM.yyyy}";
			}
		}
		/// <summary>
		/// Drops the time of day; the result has an unspecified Kind.
		/// </summary>
		public static DateTime ToDate(DateTime value)
		{
			return new DateTime(value.Year, value.Month, value.Day);
		}

		bool out_of_term_error;
		public bool OutOfTermError { get => out_of_term_error; set => SetProperty(ref out_of_term_error, value); }

		bool non_loaded_error;
		public bool NonLoadedError { get => non_loaded_error; set => SetProperty(ref non_loaded_error, value); }

		bool non_matching_error;
		public bool NonMatchingError { get => non_matching_error; set => SetProperty(ref non_matching_error, value); }

		/// <summary>
		/// A plain setter that raises no change notification, so the command must be assigned
		/// before the view binds to it.
		/// </summary>
		public SyncCommand NavigateCommand { get => navigate_command; set => navigate_command = value; }
	}
}
