using System.Globalization;
using Extensions.CommonTypes.LaborCostsType;
using Prism.Mvvm;

namespace ClientControlPanel.CommonItems
{
    /// <summary>
    /// A labor cost row: the stored record (null for a draft row not yet created) with the shown
    /// reason name and date text, the reason chosen for a draft, and the row's duplicate, popup
    /// and filter states.
    /// </summary>
    public class LaborCostEx : BindableBase
    {
        private string costs_name;
        private string costs_date;
        private LaborCostReason reason;
        private bool is_duplicated;
        private bool is_popup_open;
        private bool is_visible = true;

        public LaborCostEx(CommonLaborCosts base_costs)
        {
            BaseCosts = base_costs;
            costs_date = base_costs?.DateTimeLocal.ToString(CultureInfo.CurrentCulture);
        }

        public CommonLaborCosts BaseCosts { get; }

        public string CostsName { get => costs_name; set => SetProperty(ref costs_name, value); }

        public string CostsDate { get => costs_date; set => SetProperty(ref costs_date, value); }

        public LaborCostReason Reason { get => reason; set => SetProperty(ref reason, value); }

        public bool IsDuplicated { get => is_duplicated; set => SetProperty(ref is_duplicated, value); }

        public bool IsPopupOpen { get => is_popup_open; set => SetProperty(ref is_popup_open, value); }

        public bool IsVisible { get => is_visible; set => SetProperty(ref is_visible, value); }
    }
}
