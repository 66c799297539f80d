using ClientExtensions.AbstractClasses;
using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace ClientDialogControl.Extentions
{
    /// <summary>
    /// Dialog view model whose properties are checked by their validation attributes; the errors
    /// reach the dialog's fields through INotifyDataErrorInfo.
    /// </summary>
    public abstract class PrismValidableDialogBase : PrismDialogBase, INotifyDataErrorInfo
    {
        private readonly ValidationErrors validation_errors;

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        protected PrismValidableDialogBase()
        {
            validation_errors = new ValidationErrors(this, OnErrorsChanged);
        }

        public bool HasErrors => validation_errors.HasErrors;

        public IEnumerable GetErrors(string property_name) => validation_errors.GetErrors(property_name);

        protected Task<bool> ValidateAsync(object value, [CallerMemberName] string property_name = null)
            => validation_errors.ValidateAsync(value, property_name);

        /// <summary>
        /// A dialog opens with no errors: those left from an earlier opening are cleared.
        /// </summary>
        protected override void InitializeContent()
        {
            validation_errors.Clear();
        }

        private void OnErrorsChanged(string property_name)
        {
            ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(property_name));
            RaisePropertyChanged(nameof(HasErrors));
        }
    }
}
