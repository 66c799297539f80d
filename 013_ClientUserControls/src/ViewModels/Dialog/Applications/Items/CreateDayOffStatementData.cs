/*
 * Form data for a day-off statement: a start and end date-time, defaulting to today from 08:00 to
 * 17:00. Each setter stores the value, starts the total-time recalculation, raises change
 * notification and revalidates both dates, since each date's comparison rule names the other.
 */
using ClientExtensions.Helpers;
using CoreLogicC;
using Extensions;
using Extensions.CommonTypes;
using Extensions.CommonTypes.Analytics;
using Extensions.Enums.BackEnd;
using System;
using System.ComponentModel.DataAnnotations;

namespace ClientUserControls.ViewModels.Dialog.Applications.Items
{
    public sealed class CreateDayOffStatementData : CreateStatementData, IDisposable
    {
        private DateTime selected_start_date;
        private DateTime selected_end_date;

        /// <summary>
        /// Must be less than or equal to SelectedEndDate under the DateComparison rule; an error on
        /// either date also shows up through HasErrors.
        /// </summary>
        [Required(ErrorMessage = "Выберите дату")]
        [DateComparison(nameof(SelectedEndDate), ClientExtensions.Types.ComparisonType.LessOrEqual, true, ErrorMessage = "Дата или время создания заявления не может быть позже или равна дате завершения заявления")]
        public override DateTime SelectedStartDate
        {
            get => selected_start_date;
            set
            {
                selected_start_date = value;
                // Started without awaiting, so the total may update after this setter returns.
                TotalCalculationTimeAsync().ForgetSafely();
                RaisePropertyChanged(nameof(SelectedStartDate));
                // Both dates are revalidated because a change to one can create or clear the
                // other's comparison error.
                Validate(SelectedStartDate, nameof(SelectedStartDate));
                Validate(SelectedEndDate, nameof(SelectedEndDate));
            }
        }

        [Required(ErrorMessage = "Выберите дату")]
        [DateComparison(nameof(SelectedStartDate), ClientExtensions.Types.ComparisonType.GreaterOrEqual, true, ErrorMessage = "Дата или время завершения заявления не может быть раньше или равна дате создания заявления")]
        public override DateTime SelectedEndDate
        {
            get => selected_end_date;
            set
            {
                selected_end_date = value;
                // Same sequence as the start-date setter, with this property validated first.
                TotalCalculationTimeAsync().ForgetSafely();
                RaisePropertyChanged(nameof(SelectedEndDate));
                Validate(SelectedEndDate, nameof(SelectedEndDate));
                Validate(SelectedStartDate, nameof(SelectedStartDate));
            }
        }

        public CreateDayOffStatementData() : base()
        {
            // Fields are written directly, so construction triggers no recalculation, notification
            // or validation.
            selected_start_date = ClientExtensions.Helpers.DateTimeHelpers.ChangeTime(DateTime.Now, 8, 0, 0, 0);
            selected_end_date = ClientExtensions.Helpers.DateTimeHelpers.ChangeTime(DateTime.Now, 17, 0, 0, 0);
        }
    }
}
