using System.ComponentModel.DataAnnotations;
using ClientExtensions.Helpers.Attributes;

namespace ClientProjects.CommonItems
{
    /// <summary>
    /// Form of a new project. It starts empty and checked, so the required fields show their
    /// errors until filled.
    /// </summary>
    public sealed class ValidableProjectElementForCreation : ValidableProjectElementBase
    {
        private string man_hours;
        private bool can_create_default_project;

        public ValidableProjectElementForCreation()
        {
            ShortName = string.Empty;
            FullName = string.Empty;
            ProjectCode = string.Empty;
            ManHours = string.Empty;
        }

        /// <summary>
        /// Нормативные трудозатраты (ч)
        /// </summary>
        [Required(ErrorMessage = "Укажите нормативные трудозатраты.")]
        [RegularExpression("[0-9]+", ErrorMessage = "Разрешены только цифры.")]
        [NumberRange(0, int.MaxValue, ErrorMessage = "Слишком большое число.")]
        public string ManHours { get => man_hours; set { SetProperty(ref man_hours, value); Validate(value); } }

        /// <summary>
        /// Может ли пользователь создать проект по умолчанию
        /// </summary>
        public bool CanCreateDefaultProject { get => can_create_default_project; set => SetProperty(ref can_create_default_project, value); }
    }
}
