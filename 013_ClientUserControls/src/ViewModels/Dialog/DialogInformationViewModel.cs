/*
 * Information dialog view model with the same outcomes as the confirmation dialog: acceptance is
 * never blocked, Accept sets the result to true and Cancel sets it to false.
 */
using ClientCommand;
using ClientExtensions.Models;
using ClientUserControls.AbstractClasses;

namespace ClientUserControls.ViewModels.Dialog
{
    public class DialogInformationViewModel : DialogBaseAsync<bool>
    {
        #region Public and private methods

        public DialogInformationViewModel(DialogBaseData dialog_base_data) : base(dialog_base_data)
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
        #endregion
    }
}
