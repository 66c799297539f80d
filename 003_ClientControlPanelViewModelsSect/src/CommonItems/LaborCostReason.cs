using Prism.Mvvm;

namespace ClientControlPanel.CommonItems
{
    /// <summary>
    /// What a labor cost record is booked to: a project ("Проекты") or a Bill 25 reason
    /// ("Счёт 25"), by id and shown name; IsVisible follows the reason search.
    /// </summary>
    public class LaborCostReason : BindableBase
    {
        private bool is_visible = true;

        public string ReasonName { get; set; }

        public int ReasonId { get; set; }

        public string ReasonType { get; set; }

        public bool IsVisible { get => is_visible; set => SetProperty(ref is_visible, value); }
    }
}
