/*
 * Holds the display text for one statement in a summary table cell: a short cell label, a longer
 * tooltip, and whether the statement has begun. The constructor only stores a statement of a real
 * type. ProcessStatementInfoAsync must then be awaited to compute the total time and fill
 * IsCurrent and both texts. Each property setter raises a change notification through Prism's
 * BindableBase only when the value actually changes.
 */
using System;
using System.Threading.Tasks;
using ClientUserControls.ViewModels.Profiles.Applications.ApplicationLogic.Additional;
using Extensions;
using Extensions.CommonTypes.Analytics;
using Extensions.Enums.BackEnd;
using Prism.Mvvm;

namespace ClientUserControls.ViewModels.Analytics.ProfilesSummaryTableTab
{
	public sealed class ProfilesTableStatementInfo : BindableBase
	{
		public CommonStatement Statement
		{
			get => this.statement;
			private set
			{
				if (this.statement == value)
				{
					return;
				}
				this.statement = value;
				this.RaisePropertyChanged("Statement");
			}
		}


		public bool? IsCurrent
		{
			get => this.is_current;
			private set
			{
				if (this.is_current == value)
				{
					return;
				}
				this.is_current = value;
				this.RaisePropertyChanged("IsCurrent");
			}
		}


		public string FormattedFullTooltipTextInfo
		{
			get => this.formatted_full_tooltip_text_info;
			private set
			{
				if (this.formatted_full_tooltip_text_info == value)
				{
					return;
				}
				this.formatted_full_tooltip_text_info = value;
				this.RaisePropertyChanged("FormattedFullTooltipTextInfo");
			}
		}


		public string FormattedShortCellTextInfo
		{
			get => this.formatted_short_cell_text_info;
			private set
			{
				if (this.formatted_short_cell_text_info == value)
				{
					return;
				}
				this.formatted_short_cell_text_info = value;
				this.RaisePropertyChanged("FormattedShortCellTextInfo");
			}
		}


		public ProfilesTableStatementInfo(CommonStatement common_statement)
		{
			// A null or None-typed input leaves Statement null, so only the empty cell text is
			// set; ProcessStatementInfoAsync on such an instance throws ArgumentNullException.
			if (common_statement == null || common_statement.StatementType == StatementType.None)
			{
				this.FormattedShortCellTextInfo = string.Empty;
				return;
			}
			this.FormattedShortCellTextInfo = string.Empty;
			this.Statement = common_statement;
		}


		internal async Task ProcessStatementInfoAsync()
		{
			if (this.Statement == null)
			{
				throw new ArgumentNullException("Statement");
			}
			string total_time = await ApplicationBase.CalculateTotalSelectedTimeAsync(this.Statement.StartPeriod, this.Statement.EndPeriod, this.Statement.StatementType, false);
			// Only the start is compared with the local clock, so any statement that has begun,
			// including one whose end has passed, is treated as current.
			this.IsCurrent = new bool?(this.Statement.StartPeriod <= DateTime.Now);
			// IsCurrent was assigned just above, so reading Value cannot fail here.
			this.FormattedFullTooltipTextInfo = this.PrepareFullTooltipTextInfo(this.IsCurrent.Value, total_time);
			this.FormattedShortCellTextInfo = this.PrepareShortCellTextTooltipInfo(this.IsCurrent.Value, total_time);
		}


		private string PrepareFullTooltipTextInfo(bool is_current_statement, string total_time)
		{
			string short_type = null;
			// WorkAfterHours and None leave short_type null; the sentence is still formatted but
			// then replaced by an empty string.
			if (is_current_statement)
			{
				switch (this.Statement.StatementType)
				{
				case StatementType.Vacation:
					short_type = "в отпуске";
					break;
				case StatementType.DayOff:
					short_type = "в отгуле";
					break;
				case StatementType.BusinessTrip:
					short_type = "в командировке";
					break;
				case StatementType.SickLeave:
					short_type = "на больничном";
					break;
				case StatementType.UnrecordedWork:
					short_type = "неучтенная работа";
					break;
				case StatementType.Bill25:
					short_type = "основание по счёту 25";
					break;
				case StatementType.WorkAfterHours:
					break;
				case StatementType.None:
					break;
				default:
					// Any value outside the listed cases throws, so a new StatementType member
					// needs a case here and in PrepareShortCellTextTooltipInfo.
					throw new ArgumentOutOfRangeException();
				}
				string res = string.Format("Сейчас {0} до {1:g} (всего {2})", short_type, this.Statement.EndPeriod, total_time);
				return (short_type == null) ? string.Empty : res;
			}
			if (this.Statement.StatementType == StatementType.None || this.Statement.StatementType == StatementType.WorkAfterHours)
			{
				return string.Empty;
			}
			// Upcoming statements take their label from the enum's description, lowercased, with
			// start and end in the general date/time format "g".
			return string.Format("Ближайшее заявление - {0}, c {1:g} по {2:g} (всего {3})", new object[]
			{
				this.Statement.StatementType.GetEnumDescription<StatementType>().ToLower(),
				this.Statement.StartPeriod,
				this.Statement.EndPeriod,
				total_time
			});
		}


		private string PrepareShortCellTextTooltipInfo(bool is_current_statement, string total_time)
		{
			string short_type = null;
			// The abbreviation is chosen before the current check because both the current and
			// upcoming formats use it.
			switch (this.Statement.StatementType)
			{
			case StatementType.Vacation:
				short_type = "Отп.";
				break;
			case StatementType.DayOff:
				short_type = "Отг.";
				break;
			case StatementType.BusinessTrip:
				short_type = "Ком.";
				break;
			case StatementType.SickLeave:
				short_type = "Бол.";
				break;
			case StatementType.UnrecordedWork:
				short_type = "н-раб.";
				break;
			case StatementType.Bill25:
				short_type = "счёт 25";
				break;
			case StatementType.WorkAfterHours:
				break;
			case StatementType.None:
				break;
			default:
				throw new ArgumentOutOfRangeException();
			}
			if (is_current_statement)
			{
				// The current form shows the end date in the short date format "d"; a null
				// abbreviation yields an empty string.
				string res = string.Format("{0} до {1:d}", short_type, this.Statement.EndPeriod);
				return (short_type == null) ? string.Empty : res;
			}
			if (this.Statement.StatementType == StatementType.None || this.Statement.StatementType == StatementType.WorkAfterHours)
			{
				return string.Empty;
			}
			// The upcoming form shows the start date instead of the end date.
			return string.Format("Бл. {0} c {1:d}", short_type, this.Statement.StartPeriod);
		}


		private CommonStatement statement;


		private bool? is_current;


		private string formatted_full_tooltip_text_info;


		/// <summary>
		/// Starts empty so the cell binds to an empty string rather than null before processing
		/// runs.
		/// </summary>
		private string formatted_short_cell_text_info = string.Empty;
	}
}
