/*
 * Holds a current and an old unsigned count, and records at construction in IsUpPosition whether
 * the count rose (true), fell (false) or stayed the same (null).
 */
namespace ClientUserControls.ViewModels.Profiles.CommonItems.PrivateProfile.PropertyClasses.LastMonth {
    public sealed class DevDeveloped {
        private readonly uint current;
        private readonly uint old;
        private readonly bool? is_up_position;

        public uint Current {
            get {
                return current;
            }
        }
        public uint Old {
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
        /// For example, current 7 and old 4 give true; 4 and 4 give null; 0 and 4 give false.
        /// </summary>
        public DevDeveloped(uint current, uint old) {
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
