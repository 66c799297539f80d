using ClientCommand;
using ClientDialogControl;
using ClientExtensions.AbstractClasses;
using ClientExtensions.Contracts.Logic.Navigation;
using ClientLogic;
using ClientUserControls;
using CoreLogicC;
using Extensions.Enums.FrontEnd;
using Extensions.Exceptions.Net;
using Prism.Regions;
using System;
using System.ComponentModel.DataAnnotations;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Client3.ViewModels
{
	/// <summary>
	///     Страница Подтверждения почты
	/// </summary>
	public sealed class PageConfirmationEmailViewModel : NavigationValidationBindableBase
	{
		/// <summary>
		///     Навигация по страницам
		/// </summary>
		private readonly INavigationLogic navigation_logic;

		/// <summary>
		///     Почта на которую было выслано письмо с кодом
		/// </summary>
		private string email;

		/// <summary>
		///     Код, который был выслан на почту
		/// </summary>
		private string code;

		/// <summary>
		///     Комманда для перехода на страницу входа
		/// </summary>
		private readonly SyncCommand cancel_command;

		/// <summary>
		///     Модель для всплывающей подсказки
		/// </summary>
		private NotificationPopupViewModel notification_popup;

		#region Prop

		/// <summary>
		///     Проверка почты
		/// </summary>
		public string Email
		{
			get => email;

			set
			{
				if(email == value) return;

				email = value;

				RaisePropertyChanged(nameof(Email));
			}
		}

		/// <summary>
		///     Код подтверждения
		/// </summary>
		[Range(1, 9999999, ErrorMessage = "Значение должно быть числовым")]
		public string Code
		{
			get => code;

			set
			{
				if(code == value) return;

				code = value;

				RaisePropertyChanged(nameof(Code));

				// Validation runs after every change, and its result feeds HasErrors, which
				// ConfirmationEmailAsync checks before any server call.
				ValidateAsync(Code, nameof(Code));
			}
		}

		/// <summary>
		///     Модель для всплывающей подсказки
		/// </summary>
		public NotificationPopupViewModel NotificationPopup
		{
			get => notification_popup;

			set
			{
				if(notification_popup == value) return;

				notification_popup = value;

				RaisePropertyChanged(nameof(NotificationPopup));
			}
		}

		/// <summary>
		///     Комманда подтверждения почты
		/// </summary>
		public IAsyncCommand ConfirmationEmailCommand { get; }

		/// <summary>
		///     Комманда повторной отправки кода
		/// </summary>
		public IAsyncCommand ResendCodeAsyncCommand { get; }

		/// <summary>
		///     Комманда для перехода на страницу входа
		/// </summary>
		public ICommand CancelCommand => cancel_command;

		#endregion

		/// <summary>
		///     Конструктор
		/// </summary>
		public PageConfirmationEmailViewModel()
		{
			navigation_logic = LANROTONavigation.Instace.NavigationLogic;

			cancel_command = new SyncCommand(Cancel);

			NotificationPopup = new NotificationPopupViewModel();

			ConfirmationEmailCommand =
				new ProgressiveAsyncCommand<string>(async (parameter, cancel_token, progress) =>
														{
															try
															{
																await ConfirmationEmailAsync(cancel_token);

															}
															catch (TaskCanceledException) { }
														},
													(progress) => { }
												   );

			ResendCodeAsyncCommand =
				new AsyncCommand(async o =>
								 {
									 // With no email there is nowhere to resend the code, so this
									 // stops before calling the registration logic.
									 if(string.IsNullOrWhiteSpace(Email)) throw new NullReferenceException(nameof(Email));

									 await CoreLogicFactory.Instance.RegistrationLogic.ResendingMailAsync(Email, CancellationToken.None);
								 }
								);
		}

		/// <summary>
		///     При переходе на страницу
		/// </summary>
		/// <param name="navigation_context">Контекст для перехода</param>
		public override void OnNavigatedTo(NavigationContext navigation_context)
		{
			// The page expects an "Email" navigation parameter; without one the navigation fails
			// here.
			var email_value = (string) navigation_context.Parameters[nameof(Email)];

			if(string.IsNullOrWhiteSpace(email_value)) throw new NullReferenceException(nameof(email));

			Email = email_value;

			// Clearing the code on every arrival keeps a previous attempt's input from being
			// submitted again.
			Code = null;
		}

		/// <summary>
		///     Проверка навигации
		/// </summary>
		/// <param name="navigationContext">Информация для навигации</param>
		/// <returns>Всегда возвращает true</returns>
		public override bool IsNavigationTarget(NavigationContext navigationContext)
		{
			// Returning true lets Prism reuse this instance, which is why OnNavigatedTo resets the
			// state.
			return true;
		}

		#region Methods

		/// <summary>
		///     Подтверждение почты
		/// </summary>
		private async Task ConfirmationEmailAsync(CancellationToken cancel_token)
		{
			if(string.IsNullOrWhiteSpace(Email)) throw new NullReferenceException(nameof(Email));

			// A code that failed validation is reported locally, with no request sent.
			if(HasErrors)
			{
				NotificationPopup.SetNotification("Код введен неверно");
				return;
			}

			try
			{
				// Convert.ToInt32 returns 0 for a null code. Example: "0042" is sent as 42.
				await CoreLogicFactory.Instance.RegistrationLogic.ConfirmationEmailAsync(Email, Convert.ToInt32(Code), cancel_token);

				// The email is cleared before leaving so the confirmed address is not kept on the
				// page.
				Email = string.Empty;

				Cancel();
			}
			catch(FaultException<EmailNotConfirmException> e)
			{
				await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog(e.Message, CancellationToken.None, "Предупреждение");
			}
			catch(AggregateException ex)
			{
				// Only a wrapped ArgumentException is shown as a wrong code; any other aggregate
				// error is dropped without a message.
				if(ex.GetBaseException() is FaultException<ArgumentException>)
				{
					NotificationPopup.SetNotification("Код введен неверно");
				}
			}
		}

		/// <summary>
		///     Комманда нового перехода на страницу авторизации
		/// </summary>
		private void Cancel()
		{
			navigation_logic.ChangeApplicationPage(ApplicationPageName.PageLogin);
		}

		#endregion
	}
}
