/*
 * Holds a current and an old double value. At construction it records in IsUpPosition whether the
 * current one is higher (true), lower (false) or equal (null).
 */
namespace ClientUserControls.ViewModels.Profiles.CommonItems.PrivateProfile.PropertyClasses.LastMonth {
    public sealed class DevContribution {
        private readonly double current;
        private readonly double old;
        private readonly bool? is_up_position;

        public double Current {
            get {
                return current;
            }
        }
        public double Old {
            get {
                return old;
            }
        }
        public bool? IsUpPosition {
            get {
                return is_up_position;
            }
        }

        /// <summary>
        /// If either value is NaN, both the equality test and the greater-than test are false, so
        /// IsUpPosition becomes false.
        /// </summary>
        public DevContribution(double current, double old) {
            this.current = current;
            this.old = old;
            if(current == old) {
                is_up_position = null;
            }
            else {
                if(current > old) {
                    is_up_position = true;
                }
                else {
                    is_up_position = false;
                }
            }
        }
    }
}
