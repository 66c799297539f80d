using System;
using System.ComponentModel.DataAnnotations;
using ClientExtensions.AbstractClasses;
using ClientExtensions.Helpers;
using ClientExtensions.Types;
using Extensions.CommonTypes.ProjectType;

namespace ClientProjects.CommonItems
{
    /// <summary>
    /// Editable stage of the stages dialog: a stage starts no earlier than the project was
    /// created and ends no earlier than it starts. Stage is null for a stage added in the dialog.
    /// </summary>
    public sealed class ValidableStageElement : BindableValidableBase
    {
        private string stage_name;
        private DateTime? start_date;
        private DateTime? end_date;
        private byte order_number;

        public ValidableStageElement(CommonProjectStage stage, DateTime project_creation_date, byte order_number)
        {
            Stage = stage;
            ProjectCreationDate = project_creation_date;
            this.order_number = order_number;
            StageName = stage?.StageName ?? string.Empty;
            StartDate = stage?.StartDate;
            EndDate = stage?.EndDate;
        }

        public CommonProjectStage Stage { get; }

        public DateTime ProjectCreationDate { get; }

        public byte OrderNumber => order_number;

        [Required(ErrorMessage = "Укажите название этапа.")]
        [StringLength(200, ErrorMessage = "Название этапа - не длиннее 200 символов.")]
        public string StageName { get => stage_name; set { SetProperty(ref stage_name, value); Validate(value); } }

        [Required(ErrorMessage = "Укажите дату начала этапа.")]
        [DateComparison(nameof(ProjectCreationDate), ComparisonType.GreaterOrEqual, true, ErrorMessage = "Этап не может начаться раньше создания проекта.")]
        public DateTime? StartDate
        {
            get => start_date;
            set
            {
                SetProperty(ref start_date, value);
                Validate(value);
                // The end is checked against the start, so it is checked again.
                Validate(EndDate, nameof(EndDate));
            }
        }

        [DateComparison(nameof(StartDate), ComparisonType.GreaterOrEqual, true, ErrorMessage = "Этап не может закончиться раньше начала.")]
        public DateTime? EndDate { get => end_date; set { SetProperty(ref end_date, value); Validate(value); } }

        public bool IsHasError => HasErrors;

        internal void SetOrderNumber(byte order_number)
        {
            this.order_number = order_number;
            RaisePropertyChanged(nameof(OrderNumber));
        }

        /// <summary>
        /// Depends on the edited values and the position, so the dialog can tell an edited or moved
        /// stage from its loaded state.
        /// </summary>
        public override int GetHashCode() => (StageName, StartDate, EndDate, OrderNumber).GetHashCode();
    }
}
