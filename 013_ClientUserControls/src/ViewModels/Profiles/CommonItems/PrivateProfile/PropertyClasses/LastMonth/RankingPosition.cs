/*
 * Compares a current and previous place, each with its score and total, and derives the distance
 * between them and a direction flag. A zero in either place is handled separately, measuring
 * distance from the total instead of from the other place.
 */
using System;

namespace ClientUserControls.ViewModels.Profiles.CommonItems.PrivateProfile.PropertyClasses.LastMonth
{
    public class RankingPosition
    {
        private readonly int current;
        /// <summary>
        /// Computed in the constructor from whichever places are nonzero; see the four branches
        /// below.
        /// </summary>
        private readonly int place_difference;
        private readonly int current_score;
        private readonly int total_number;
        private readonly int old;
        private readonly int old_current_score;
        private readonly int old_total_number;
        private readonly bool? is_up_position;

        public int Current => current;
        public int PlaceDifference => place_difference;
        public int CurrentScore => current_score;
        public int TotalNumber => total_number;
        
        public int Old => old;
        public int OldCurrentScore => old_current_score;
        public int OldTotalNumber => old_total_number;

        public bool? IsUpPosition => is_up_position;

        public RankingPosition(int current, int current_score, int total_number, int old, int old_current_score, int old_total_number)
        {
            this.current = current;
            this.current_score = current_score;
            this.total_number = total_number;
            this.old = old;
            this.old_current_score = old_current_score;
            this.old_total_number = old_total_number;

            // Neither place is set: the distance is the full total, for example total 20 gives 20,
            // and the direction stays null.
            if (current == 0 && old == 0)
            {
                place_difference = System.Math.Abs(total_number - current);
                is_up_position = null;
            }
            else if (old == 0)
            {
                // Only the old place is missing, so the distance is measured from the current
                // total. For example, total 20 and current 5 give 15 and false; a current equal to
                // the total gives 0 and null.
                place_difference = System.Math.Abs(total_number - current);
                is_up_position = place_difference != 0 ? false : null;
            }
            else if (current == 0)
            {
                // With no current place, the difference is measured from the bottom, old total minus
                // old. It is true when nonzero and null when old equals old total.
                place_difference = System.Math.Abs(old_total_number - old);
                is_up_position = place_difference != 0 ? true : null;
            }
            else
            {
                // Both places are set, so the distance is plain. For example, old 3 and current 7
                // give 4 and true, since a larger number counts as up here.
                place_difference = System.Math.Abs(old - current);

                if (current == old)
                {
                    is_up_position = null;
                }
                else if (current > old)
                {
                    is_up_position = true;
                }
                else
                {
                    is_up_position = false;
                }
            }
        }
    }
}
