/*
 * Re-exposes the RankingPosition base under day-oriented names: the public properties return the
 * base's Current, TotalNumber, Old, OldTotalNumber and IsUpPosition. The constructor fills the
 * base's six-argument constructor with zero in the second and fifth slots.
 */
namespace ClientUserControls.ViewModels.Profiles.CommonItems.PrivateProfile.PropertyClasses.LastMonth {
    public sealed class CurrentDayRating: RankingPosition {
        private readonly int current;
        private readonly int total_number;

        private readonly int yesterday;
        private readonly int yesterday_total_number;
        private readonly bool? is_up_position;

        public int Current {
            get {
                return base.Current;
            }
        }
        public int TotalNumber {
            get {
                return base.TotalNumber;
            }
        }
        /// <summary>
        /// Yesterday reads the base's Old value, not a field of this class.
        /// </summary>
        public int Yesterday {
            get {
                return base.Old;
            }
        }
        public int YesterdayTotalNumber {
            get {
                return base.OldTotalNumber;
            }
        }
        public bool? IsUpPosition {
            get {
                return base.IsUpPosition;
            }
        }

        public CurrentDayRating(int current, int total_number, int yesterday, int yesterday_total_number)
            : base(current, 0, total_number, yesterday, 0, yesterday_total_number) { }
    }
}
