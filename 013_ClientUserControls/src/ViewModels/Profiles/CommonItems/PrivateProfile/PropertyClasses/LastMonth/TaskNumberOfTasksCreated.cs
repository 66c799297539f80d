/*
 * A distinct subclass of BaseTwoUint32AndDouble; its constructor forwards current, old and percent
 * as given and adds nothing.
 */
using ClientUserControls.ViewModels.Profiles.CommonItems.PrivateProfile.AbstractClasses;

namespace ClientUserControls.ViewModels.Profiles.CommonItems.PrivateProfile.PropertyClasses.LastMonth
{
    public sealed class TaskNumberOfTasksCreated : BaseTwoUint32AndDouble
    {
        public TaskNumberOfTasksCreated(uint current, uint old, double percent) 
            : base(current, old, percent)
        {
            
        }
    }
}
