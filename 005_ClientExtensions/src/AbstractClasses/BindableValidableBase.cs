using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Prism.Mvvm;

namespace ClientExtensions.AbstractClasses
{
	/// <summary>
	/// Bindable model whose properties are checked by their validation attributes. Validate and
	/// ValidateAsync check one property's new value; the errors reach the view through
	/// INotifyDataErrorInfo.
	/// </summary>
	public abstract class BindableValidableBase : BindableBase, INotifyDataErrorInfo
	{
		private readonly ValidationErrors validation_errors;

		public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

		protected BindableValidableBase()
		{
			validation_errors = new ValidationErrors(this, OnErrorsChanged);
		}

		public bool HasErrors => validation_errors.HasErrors;

		public IEnumerable GetErrors(string property_name) => validation_errors.GetErrors(property_name);

		protected bool Validate(object value, [CallerMemberName] string property_name = null)
			=> validation_errors.Validate(value, property_name);

		protected Task<bool> ValidateAsync(object value, [CallerMemberName] string property_name = null)
			=> validation_errors.ValidateAsync(value, property_name);

		private void OnErrorsChanged(string property_name)
		{
			ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(property_name));
			RaisePropertyChanged(nameof(HasErrors));
		}
	}
}
