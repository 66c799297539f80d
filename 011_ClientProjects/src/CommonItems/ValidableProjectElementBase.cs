using System.ComponentModel.DataAnnotations;
using ClientExtensions.AbstractClasses;
using ClientExtensions.Helpers.Attributes;

namespace ClientProjects.CommonItems
{
    /// <summary>
    /// Fields of the project form shared by creation and editing; every change is checked at once
    /// against the property's attributes.
    /// </summary>
    public abstract class ValidableProjectElementBase : BindableValidableBase
    {
        private string short_name;
        private string full_name;
        private string info;
        private bool is_default_project;
        private string project_code;
        private string new_order;
        private string new_sub_order;

        [Required(ErrorMessage = "Укажите краткое название проекта.")]
        [StringLength(100, ErrorMessage = "Краткое название - не длиннее 100 символов.")]
        public string ShortName { get => short_name; set { SetProperty(ref short_name, value); Validate(value); } }

        [Required(ErrorMessage = "Укажите полное название проекта.")]
        [StringLength(1000, ErrorMessage = "Полное название - не длиннее 1000 символов.")]
        public string FullName { get => full_name; set { SetProperty(ref full_name, value); Validate(value); } }

        public string Info { get => info; set => SetProperty(ref info, value); }

        public bool IsDefaultProject { get => is_default_project; set => SetProperty(ref is_default_project, value); }

        /// <summary>
        /// The code starts the names of exported files, so characters forbidden in file names
        /// are refused.
        /// </summary>
        [Required(ErrorMessage = "Укажите код проекта.")]
        [ExcludeChar(@"*|\/:""<>?", ErrorMessage = "Код проекта не может содержать символы * | \\ / : \" < > ?")]
        public string ProjectCode { get => project_code; set { SetProperty(ref project_code, value); Validate(value); } }

        /// <summary>
        /// Код заказчика
        /// </summary>
        public string NewOrder { get => new_order; set => SetProperty(ref new_order, value); }

        /// <summary>
        /// Код проекта заказчика
        /// </summary>
        public string NewSubOrder { get => new_sub_order; set => SetProperty(ref new_sub_order, value); }

        public bool IsHasError => HasErrors;
    }
}
