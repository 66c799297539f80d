/*
 * Yes/no confirmation dialog view model built on DialogBaseAsync<bool>: CanAccept always returns
 * true, Accept passes true to SetResult and Cancel passes false, so the caller gets a plain bool
 * answer.
 */
using ClientExtensions.Models;
using ClientUserControls.AbstractClasses;

namespace ClientUserControls.ViewModels.Dialog
{
    public sealed class DialogConfirmationViewModel : DialogBaseAsync<bool>
    {
        public DialogConfirmationViewModel(DialogBaseData dialog_base_data) : base(dialog_base_data)
        {          
        }

        protected override bool CanAccept()
        {
            return true;
        }

        protected override void Accept()
        {
            SetResult(true);
        }

        protected override void Cancel()
        {
            SetResult(false);
        }
    }
}
