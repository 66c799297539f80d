using Prism.Mvvm;

namespace ClientProjectControl.Models.ModelParts
{
    /// <summary>Visibility of the kit widget of the project control page; it is hidden once the last kit is gone.</summary>
    public class ProjectControlWidgets : BindableBase
    {
        private bool is_widget_visible = true;

        public bool IsWidgetVisible { get => is_widget_visible; set => SetProperty(ref is_widget_visible, value); }
    }
}
