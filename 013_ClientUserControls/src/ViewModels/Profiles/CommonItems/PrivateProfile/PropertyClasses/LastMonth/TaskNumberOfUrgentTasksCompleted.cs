/*
 * Wraps two unsigned counts and a percentage under this name, handing all three straight to
 * BaseTwoUint32AndDouble with no added members.
 */
using ClientUserControls.ViewModels.Profiles.CommonItems.PrivateProfile.AbstractClasses;

namespace ClientUserControls.ViewModels.Profiles.CommonItems.PrivateProfile.PropertyClasses.LastMonth
{
    public sealed class TaskNumberOfUrgentTasksCompleted : BaseTwoUint32AndDouble
    {
        public TaskNumberOfUrgentTasksCompleted(uint current, uint old, double percent) 
            : base(current, old, percent)
        {
        }
    }
}
