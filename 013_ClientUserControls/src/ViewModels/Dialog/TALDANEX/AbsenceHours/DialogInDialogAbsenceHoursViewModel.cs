/*
 * Yes/no dialog view model that returns true on Accept and false on Cancel, and refuses
 * construction when neither button name is given.
 */
using ClientExtensions.Models;
using ClientUserControls.AbstractClasses;
using System;

namespace ClientUserControls.ViewModels.Dialog.TALDANEX.AbsenceHours
{
    public sealed class DialogInDialogAbsenceHoursViewModel : DialogBaseAsync<bool>
    {
        #region Constructors

        public DialogInDialogAbsenceHoursViewModel(DialogBaseData dialog_base_data) : base(dialog_base_data)
        {
            // Throws only when both names are null, so a dialog with only AcceptButtonName or only
            // CancelButtonName set passes this check.
            if (dialog_base_data.AcceptButtonName == null && dialog_base_data.CancelButtonName == null)
            {
                throw new ArgumentException("AcceptButtonName and CancelButtonName cannot be null");
            }
        }

        #endregion

        #region Public and private methods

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
