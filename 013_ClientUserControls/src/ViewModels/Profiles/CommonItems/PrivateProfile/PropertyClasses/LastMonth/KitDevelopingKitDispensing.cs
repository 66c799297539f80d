/*
 * Pairs a current and an old double value with an up/down flag set in the constructor. The class
 * is not sealed, so it can be subclassed.
 */
namespace ClientUserControls.ViewModels.Profiles.CommonItems.PrivateProfile.PropertyClasses.LastMonth {
    public class KitDevelopingKitDispensing {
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
        /// For example, current 1.5 with old 1.2 gives true and equal values give null. A lower
        /// current, or NaN on either side, gives false.
        /// </summary>
        public KitDevelopingKitDispensing(double current, double old) {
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
