/*
 * Gives its own type to a current count, a previous count and a percentage, all passed unchanged
 * to BaseTwoUint32AndDouble.
 */
using ClientUserControls.ViewModels.Profiles.CommonItems.PrivateProfile.AbstractClasses;

namespace ClientUserControls.ViewModels.Profiles.CommonItems.PrivateProfile.PropertyClasses.LastMonth
{
    public sealed class TaskNumberOfTasksCompleted : BaseTwoUint32AndDouble
    {
        public TaskNumberOfTasksCompleted(uint current, uint old, double percent) 
            : base(current, old, percent)
        {
            
        }
    }
}
