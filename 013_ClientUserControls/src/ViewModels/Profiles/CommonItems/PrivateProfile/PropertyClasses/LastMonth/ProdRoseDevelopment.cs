/*
 * Passes a current double and a median straight into BaseTwoDoubleProp; the type exists only to be
 * distinct from its siblings.
 */
using ClientUserControls.ViewModels.Profiles.CommonItems.PrivateProfile.AbstractClasses;

namespace ClientUserControls.ViewModels.Profiles.CommonItems.PrivateProfile.PropertyClasses.LastMonth
{
    public sealed class ProdRoseDevelopment : BaseTwoDoubleProp
    {
        public ProdRoseDevelopment(double current, double median) 
            : base(current, median)
        {
            
        }
    }
}
