using ClientProjectControl.CommonItems;
using Prism.Mvvm;

namespace ClientProjectControl.Dialogs.ViewModels
{
    /// <summary>A kit row of the multiple kit changes dialog with the number of letters chosen for it.</summary>
    public class ProjectControlKitEx : BindableBase
    {
        private bool is_selected;
        private bool is_visible = true;
        private int letters_amount;

        public ProjectControlKit Kit { get; }
        public bool IsSelected { get => is_selected; set => SetProperty(ref is_selected, value); }
        public bool IsVisible { get => is_visible; set => SetProperty(ref is_visible, value); }
        public int LettersAmount { get => letters_amount; set => SetProperty(ref letters_amount, value); }

        public ProjectControlKitEx(ProjectControlKit kit, int letters_amount)
        {
            Kit = kit;
            LettersAmount = letters_amount;
        }
    }
}
