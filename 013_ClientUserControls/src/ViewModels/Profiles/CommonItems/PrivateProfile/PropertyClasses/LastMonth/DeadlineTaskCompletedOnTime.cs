/*
 * A named subtype of BaseTwoUint32AndDouble whose only member forwards current, old and percent
 * unchanged to the base constructor.
 */
using ClientUserControls.ViewModels.Profiles.CommonItems.PrivateProfile.AbstractClasses;

namespace ClientUserControls.ViewModels.Profiles.CommonItems.PrivateProfile.PropertyClasses.LastMonth {
    public sealed class DeadlineTaskCompletedOnTime: BaseTwoUint32AndDouble {
        public DeadlineTaskCompletedOnTime(uint current, uint old, double percent)
            : base(current, old, percent) { }
    }
}
