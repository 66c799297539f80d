/*
 * Holds two time spans, a current one and an older one. It formats each for display through
 * TimeSpanHelper.HumanizeTimeSpan with the culture name "ru-RU", and records at construction which
 * of the two is larger.
 */
using System;

using ClientUserControls.Helpers.PrivateProfile;

namespace ClientUserControls.ViewModels.Profiles.CommonItems.PrivateProfile.PropertyClasses.LastMonth {
    public sealed class AgreementKitMatchingSpeed {
        private readonly TimeSpan current;
        private readonly TimeSpan old;
        private readonly bool? is_up_position;

        TimeSpan Current {
            get {
                return current;
            }
        }
        public string CurrentString {
            get {
                return TimeSpanHelper.HumanizeTimeSpan(Current, "один", "1", "ru-RU");
            }
        }
        TimeSpan Old {
            get {
                return old;
            }
        }
        public string OldString {
            get {
                return TimeSpanHelper.HumanizeTimeSpan(Old, "один", "1", "ru-RU");
            }
        }
        public bool? IsUpPosition {
            get {
                return is_up_position;
            }
        }

        /// <summary>
        /// IsUpPosition is null when the spans are equal, true when current is longer and false
        /// when it is shorter. For example, current 2 h against old 3 h gives false.
        /// </summary>
        public AgreementKitMatchingSpeed(TimeSpan current, TimeSpan old) {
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
