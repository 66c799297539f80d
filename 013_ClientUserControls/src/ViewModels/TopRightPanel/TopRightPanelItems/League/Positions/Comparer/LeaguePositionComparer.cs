/*
 * Orders LeagueInfo items by current place number for a sortable list, with the direction from
 * SortDirection. A place of 0, shown as "-", sorts after every ranked entry in both directions and
 * two zeros compare equal; ranked places compare numerically, reversed when descending, so
 * ascending gives 1, 2, 3 and then 0. A non-LeagueInfo or null argument throws
 * InvalidCastException.
 */
using ClientExtensions.Contracts;
using System;
using System.Collections;
using System.ComponentModel;

namespace ClientUserControls.ViewModels.TopRightPanel.TopRightPanelItems.League.Positions.Comparer
{
    public class LeaguePositionComparer : ICustomSorter, IComparer
    {
        private ListSortDirection sort_direction;

        public int Compare(object x, object y)
        {
            if(x is LeagueInfo position_x && y is LeagueInfo position_y)
            {
                if (position_x.LeaguePosition.CurrentPosition.Position == 0 && position_y.LeaguePosition.CurrentPosition.Position == 0)
                    return 0;
                if(SortDirection == ListSortDirection.Ascending)
                {
                    // When both places are 0, the entries count as equal (handled above).
                    if (position_x.LeaguePosition.CurrentPosition.Position == 0) 
                        return 1;
                    else if (position_y.LeaguePosition.CurrentPosition.Position == 0)
                        return -1;
                    return position_x.LeaguePosition.CurrentPosition.Position.CompareTo(position_y.LeaguePosition.CurrentPosition.Position);
                }
                else//descending
                {
                    // For descending, x 0 and y 7 gives 1 and x 7 and y 0 gives -1, so the
                    // unranked entry still ends up last.
                    if (position_y.LeaguePosition.CurrentPosition.Position == 0)
                        return -1;
                    else if (position_x.LeaguePosition.CurrentPosition.Position == 0)
                        return 1;
                    return position_y.LeaguePosition.CurrentPosition.Position.CompareTo(position_x.LeaguePosition.CurrentPosition.Position);
                }
            }
            else
            {
                throw new InvalidCastException("parameter must be LeagueInfo");
            }
        }

        public ListSortDirection SortDirection { get => sort_direction; set => sort_direction = value; }
    }
}
