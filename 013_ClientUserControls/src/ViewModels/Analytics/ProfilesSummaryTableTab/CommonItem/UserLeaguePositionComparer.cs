using System;
using System.Collections;
using System.ComponentModel;
using ClientExtensions.Contracts;

namespace ClientUserControls.ViewModels.Analytics.ProfilesSummaryTableTab.CommonItem
{
	/// <summary>
	/// Sorts rows by league position, treating position 0 as unranked and placing it last in both
	/// directions.
	/// </summary>
	public class UserLeaguePositionComparer : ICustomSorter, IComparer
	{
		public int Compare(object x, object y)
		{
			int result;
			if (x is SummaryTableRow summary_table_row && y is SummaryTableRow summary_table_row2)
			{
				int num = summary_table_row.LeagueInfo.LeaguePosition.CurrentPosition.Position;
				int num2 = summary_table_row2.LeagueInfo.LeaguePosition.CurrentPosition.Position;
				// Position 0 sorts after every ranked row in both directions, and two unranked
				// rows compare equal.
				if (this.SortDirection == ListSortDirection.Ascending)
				{
					if (num == 0)
					{
						result = num2 == 0 ? 0 : 1;
					}
					else if (num2 == 0)
					{
						result = -1;
					}
					else
					{
						result = num.CompareTo(num2);
					}
				}
				else if (num2 == 0)
				{
					result = num == 0 ? 0 : -1;
				}
				else if (num == 0)
				{
					result = 1;
				}
				else
				{
					// Operands are swapped here to reverse the order, leaving zeros last.
					result = num2.CompareTo(num);
				}
			}
			else
			{
				throw new InvalidCastException("parameter must be SummaryTableRow");
			}
			return result;
		}


		public ListSortDirection SortDirection { get; set; }
	}
}
