/*
 * Form data for a Bill25 statement: a start and end date-time plus a Bill25Reason chosen from a
 * list that loads in the background when the object is created. Each date setter recalculates the
 * total time, raises change notification and revalidates both dates, because each date's
 * comparison rule refers to the other. HasError collects the checks used to enable creation.
 * CreateStatementAsync sends the collected values to StatementLogic to create the statement and
 * link an issue.
 */
using ClientExtensions.Helpers;
using CoreLogicC;
using Extensions;
using Extensions.CommonTypes;
using Extensions.CommonTypes.Analytics;
using Extensions.Enums.BackEnd;
using Extensions.Interfaces.Logic.MainServer;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ClientUserControls.ViewModels.Dialog.Applications.Items
{
    public sealed class CreateBill25StatementData : CreateStatementData
    {
        private DateTime selected_start_date;
        private DateTime selected_end_date;
        private Bill25Reason selected_bill25;

        /// <summary>
        /// Validated against SelectedEndDate with LessOrEqual, so moving either date can change
        /// this property's error state.
        /// </summary>
        [Required(ErrorMessage = "Выберите дату")]
        [DateComparison(nameof(SelectedEndDate), ClientExtensions.Types.ComparisonType.LessOrEqual, true, ErrorMessage = "Дата или время создания заявления не может быть позже или равна дате завершения заявления")]
        public override DateTime SelectedStartDate 
        {
            get => selected_start_date; 
            set
            {
                selected_start_date = value;
                // Recalculation runs fire-and-forget and may finish after the notification and
                // validation below.
                TotalCalculationTimeAsync().ForgetSafely();
                RaisePropertyChanged(nameof(SelectedStartDate));
                // Both dates are revalidated because changing one can clear or create the other's
                // comparison error.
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
                // Same order as the start-date setter: recalculate, notify, then revalidate both
                // dates.
                TotalCalculationTimeAsync().ForgetSafely();
                RaisePropertyChanged(nameof(SelectedEndDate));
                Validate(SelectedEndDate, nameof(SelectedEndDate));
                Validate(SelectedStartDate, nameof(SelectedStartDate));
            }
        }

        public ObservableCollection<Bill25Reason> Bill25Reasons { get; }

        [Required(ErrorMessage = "Выберите счет")]
        public Bill25Reason SelectedBill25
        {
            get => selected_bill25;
            set
            {
                // Setting the same reason again does nothing and raises no notification.
                if (selected_bill25 == value)
                    return;

                selected_bill25 = value;
                RaisePropertyChanged(nameof(SelectedBill25));
            }
        }

        /// <summary>
        /// True if any check fails; for example, a blank ManagerName blocks creation even when the
        /// dates and reason are valid. SelectedBill25 is checked directly because its setter does
        /// not run Validate.
        /// </summary>
        public override bool HasError => string.IsNullOrWhiteSpace(ManagerName)
                                  || SelectedStatementHolder == StatementType.None
                                  || SelectedBill25 == null
                                  || HasErrors;

        public CreateBill25StatementData()
        {
            Bill25Reasons = new ObservableCollection<Bill25Reason>();
            // Defaults are today from 08:00 to 17:00, written to the fields so the setters'
            // recalculation and validation do not run during construction.
            selected_start_date = ClientExtensions.Helpers.DateTimeHelpers.ChangeTime(DateTime.Now, 8,0,0,0);
            selected_end_date = ClientExtensions.Helpers.DateTimeHelpers.ChangeTime(DateTime.Now, 17, 0, 0, 0);
            // Not awaited, so Bill25Reasons starts empty and fills later.
            InitAsync().ForgetSafely();
        }

        private async Task InitAsync()
        {
            using (IGeneralInfoLogic general_info_logic = CoreLogicFactory.Instance.GeneralInfoLogic)
            {
                Bill25Reason[] bill25_reasons = await CoreLogicFactory.Instance.StatementLogic.GetAllBill25ReasonsAsync(CancellationToken.None);

                // Reasons are added sorted by ReasonName.
                Bill25Reasons.AddRange(bill25_reasons.OrderBy(r => r.ReasonName));
            }
        }

        protected internal override async Task<CommonStatement> CreateStatementAsync()
        {
			// A blank or whitespace Notation is sent as null. SelectedBill25.Id needs a selected
			// reason, which HasError requires before accept is enabled.
			CommonStatement common_statement = await ClientLogic.PublicLogic.ClientExceptionHandler.HandleMethodExceptions(
				CoreLogicFactory.Instance.StatementLogic.CreateStatementAndLinkIssueAsync(SelectedStartDate, SelectedEndDate, ManagerName, StatementType.Bill25, string.IsNullOrWhiteSpace(Notation) ? null : Notation, SelectedBill25.Id, CancellationToken.None));

			return common_statement;
        }
	}
}
