/*
 * Code-behind for the authorization page. It keeps the PasswordBox and the view model's Password
 * in step both ways, because the box cannot be bound. It does this by moving its PropertyChanged
 * subscription to whichever view model the DataContext holds. Hyperlinks are handed to
 * Process.Start.
 */
using System.Diagnostics;
using System.Windows.Controls;
using System.Windows.Navigation;
using Extensions.Logger;

namespace Client3.Views
{
	/// <summary>
	/// Логика взаимодействия для PageAuthorizationView.xaml
	/// </summary>
	public partial class PageAuthorizationView : UserControl
	{
		public PageAuthorizationView()
		{
			try
			{
				InitializeComponent();
			}
			catch (System.InvalidOperationException e)
			{
				// Only InvalidOperationException raised from PresentationFramework is logged at
				// debug level and swallowed; any other source is rethrown.
				if (e.Source == "PresentationFramework")
					Log.Instance.ForMethod().Debug(e.Message);
				else
					throw;
			}

			DataContextChanged += (sender, e) =>
			{
				// Unsubscribing the old view model stops it from writing into this box after it
				// has been replaced.
				if (e.OldValue is System.ComponentModel.INotifyPropertyChanged old_view_model) old_view_model.PropertyChanged -= ViewModel_OnPropertyChanged;
				if (e.NewValue is System.ComponentModel.INotifyPropertyChanged new_view_model) new_view_model.PropertyChanged += ViewModel_OnPropertyChanged;
			};
		}

		/// <summary>
		/// A PasswordBox has no bindable password: typing goes to the view model, and the view
		/// model clearing its password clears the box.
		/// </summary>
		private void PasswordBox_OnPasswordChanged(object sender, System.Windows.RoutedEventArgs e)
		{
			// The inequality checks here and below break the loop: box change sets Password,
			// PropertyChanged then finds the values equal and does not write back.
			if (DataContext is ViewModels.PageAuthorizationViewModel view_model && view_model.Password != PasswordBox.Password)
				view_model.Password = PasswordBox.Password;
		}

		private void ViewModel_OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// A null Password counts as an empty string, so clearing the view model to null
			// empties the box.
			if (e.PropertyName == nameof(ViewModels.PageAuthorizationViewModel.Password) && sender is ViewModels.PageAuthorizationViewModel view_model
				&& (view_model.Password ?? string.Empty) != PasswordBox.Password)
				PasswordBox.Password = view_model.Password ?? string.Empty;
		}

		private void Hyperlink_OnRequestNavigate(object sender, RequestNavigateEventArgs e)
		{
			Process.Start(e.Uri.ToString());
		}
	}
}
