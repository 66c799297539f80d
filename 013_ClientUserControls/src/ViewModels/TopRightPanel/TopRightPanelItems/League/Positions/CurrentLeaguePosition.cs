/*
 * Holds a place number with the text used to display it, where the position subclasses pass "-"
 * for place 0. The text goes into both DisplayPosition and PositionToString, and null text throws
 * ArgumentNullException.
 */
using System;
using Extensions.CommonTypes.Analytics;

namespace ClientUserControls.ViewModels.TopRightPanel.TopRightPanelItems.League.Positions
{
	public partial class CurrentLeaguePosition
	{
		public string PositionToString { get; set; }

		public CommonLeagueInfo.ELeagueType LeagueType { get; private set; }
		
		public CurrentLeaguePosition(int position_value, string position_to_string)
		{
			Position = position_value;
			DisplayPosition = position_to_string;
			PositionToString = position_to_string ?? throw new ArgumentNullException(nameof(position_to_string));
		}
	}
}
