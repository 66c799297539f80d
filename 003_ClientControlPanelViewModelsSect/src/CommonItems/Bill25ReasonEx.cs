using ClientExtensions.AbstractClasses;
using Extensions.CommonTypes;

namespace ClientControlPanel.CommonItems
{
    /// <summary>
    /// A Bill 25 reason in its section, or (with no reason) the entry the new reason is typed into:
    /// the reason, whether the search leaves it visible, and the new name and description.
    /// </summary>
    public class Bill25ReasonEx : BindableValidableBase
    {
        private bool is_visible = true;
        private string new_bill25_name;
        private string new_bill25_description;

        public Bill25ReasonEx(Bill25Reason reason)
        {
            Reason = reason;
        }

        public Bill25Reason Reason { get; }

        public bool IsVisible { get => is_visible; set => SetProperty(ref is_visible, value); }

        public string NewBill25Name { get => new_bill25_name; set => SetProperty(ref new_bill25_name, value); }

        public string NewBill25Description { get => new_bill25_description; set => SetProperty(ref new_bill25_description, value); }
    }
}
