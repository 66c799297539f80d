using Extensions.CommonTypes.ProjectType;
using Prism.Mvvm;

namespace ClientControlPanel.CommonItems
{
    /// <summary>
    /// A project in the GIP section: the project, whether the search leaves it visible, and
    /// whether the current user may remove or replace its GIPs.
    /// </summary>
    public class ProjectEx : BindableBase
    {
        private bool is_visible = true;
        private bool can_using_delete_button;
        private bool can_using_replace_button;

        public ProjectEx(CommonProject project)
        {
            Project = project;
        }

        public CommonProject Project { get; }

        public bool IsVisible { get => is_visible; set => SetProperty(ref is_visible, value); }

        public bool CanUsingDeleteButton { get => can_using_delete_button; set => SetProperty(ref can_using_delete_button, value); }

        public bool CanUsingReplaceButton { get => can_using_replace_button; set => SetProperty(ref can_using_replace_button, value); }
    }
}
