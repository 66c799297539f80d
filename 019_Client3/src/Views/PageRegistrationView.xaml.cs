/*
 * Keeps the PasswordBox in two-way sync with NewUser.Password of the registration view model,
 * since a PasswordBox password cannot be bound. The view follows DataContextChanged to track the
 * current view model and that model's PropertyChanged to track its NewUser. It re-subscribes each
 * time, so only the current registration model feeds the box, and the box writes back only to that
 * model.
 */
using System.ComponentModel;
using System.Windows;
using Client3.Model.Registration;
using Client3.ViewModels;
using System.Windows.Controls;

namespace Client3.Views
{
    /// <summary>
    /// Логика взаимодействия для PageRegistrationView.xaml
    /// </summary>
    public partial class PageRegistrationView : UserControl
    {
        public PageRegistrationView()
        {
            this.InitializeComponent();

            DataContextChanged += (sender, e) =>
            {
                // Unsubscribing from the old view model keeps a replaced context from still
                // swapping the observed model.
                if (e.OldValue is PageRegistrationViewModel old_view_model) old_view_model.PropertyChanged -= ViewModel_OnPropertyChanged;
                if (e.NewValue is PageRegistrationViewModel new_view_model) new_view_model.PropertyChanged += ViewModel_OnPropertyChanged;
                // Runs on every DataContext change; a context that is not a registration view
                // model passes null, which detaches the model and clears the box.
                ObserveNewUser((e.NewValue as PageRegistrationViewModel)?.NewUser);
            };
        }

        private IPageRegistrationModel observed_new_user;

        /// <summary>
        /// A PasswordBox has no bindable password: typing goes to the current registration model,
        /// and the model's password (cleared, or another model chosen) is shown back.
        /// </summary>
        private void PasswordBox_OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            // The inequality check breaks the loop in which ShowPassword sets the box,
            // PasswordChanged writes the model, and the model raises PropertyChanged again.
            if (observed_new_user != null && observed_new_user.Password != PasswordBox.Password)
                observed_new_user.Password = PasswordBox.Password;
        }

        private void ViewModel_OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(PageRegistrationViewModel.NewUser))
                ObserveNewUser(((PageRegistrationViewModel)sender).NewUser);
        }

        private void ObserveNewUser(IPageRegistrationModel new_user)
        {
            // The old model is detached first, so its later password changes no longer reach the
            // box.
            if (observed_new_user != null) observed_new_user.PropertyChanged -= NewUser_OnPropertyChanged;
            observed_new_user = new_user;
            if (observed_new_user != null) observed_new_user.PropertyChanged += NewUser_OnPropertyChanged;
            ShowPassword();
        }

        private void NewUser_OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IPageRegistrationModel.Password)) ShowPassword();
        }

        private void ShowPassword()
        {
            string password = observed_new_user?.Password ?? string.Empty;
            // Setting the box only when the value differs avoids a redundant PasswordChanged
            // event.
            if (PasswordBox.Password != password) PasswordBox.Password = password;
        }
    }
}
