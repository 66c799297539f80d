using System.Collections.ObjectModel;
using Extensions.CommonTypes.GeneralType;
using Prism.Mvvm;

namespace ClientControlPanel.CommonItems
{
    /// <summary>
    /// A department in the department sections: the department, its heads, whether the search
    /// leaves it visible, and its work start and end as editable "hh:mm" text.
    /// </summary>
    public class DepartmentEx : BindableBase
    {
        private bool is_visible = true;
        private string schedule_start_work;
        private string schedule_end_work;

        public DepartmentEx(CommonDepartment department)
        {
            Department = department;
            schedule_start_work = department.StartWork.ToString(@"hh\:mm");
            schedule_end_work = department.EndWork.ToString(@"hh\:mm");
        }

        public CommonDepartment Department { get; }

        public ObservableCollection<CommonUser> DepartmentHead { get; } = new ObservableCollection<CommonUser>();

        public bool IsVisible { get => is_visible; set => SetProperty(ref is_visible, value); }

        public string ScheduleStartWork { get => schedule_start_work; set => SetProperty(ref schedule_start_work, value); }

        public string ScheduleEndWork { get => schedule_end_work; set => SetProperty(ref schedule_end_work, value); }
    }
}
