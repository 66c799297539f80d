/*
 * Adds nothing to BaseTwoUint32AndDouble; the constructor hands the current count, the old count
 * and the percent straight to the base.
 */
using ClientUserControls.ViewModels.Profiles.CommonItems.PrivateProfile.AbstractClasses;

namespace ClientUserControls.ViewModels.Profiles.CommonItems.PrivateProfile.PropertyClasses.LastMonth {
    public sealed class DeadlineKitWasDevelopedOnTime: BaseTwoUint32AndDouble {
        public DeadlineKitWasDevelopedOnTime(uint current, uint old, double percent)
            : base(current, old, percent) { }
    }
}
