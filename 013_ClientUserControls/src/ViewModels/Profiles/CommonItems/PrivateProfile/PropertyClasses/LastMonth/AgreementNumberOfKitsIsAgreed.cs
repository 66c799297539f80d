/*
 * Passes a current count, an old count and a percentage unchanged to BaseTwoUint32AndDouble, and
 * adds no state or behaviour of its own.
 */
using ClientUserControls.ViewModels.Profiles.CommonItems.PrivateProfile.AbstractClasses;

namespace ClientUserControls.ViewModels.Profiles.CommonItems.PrivateProfile.PropertyClasses.LastMonth {
    public sealed class AgreementNumberOfKitsIsAgreed: BaseTwoUint32AndDouble {
        public AgreementNumberOfKitsIsAgreed(uint current, uint old, double percent)
            : base(current, old, percent) { }
    }
}
