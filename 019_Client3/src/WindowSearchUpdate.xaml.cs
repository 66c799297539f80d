/*
 * Startup window that checks for updates before the main App runs. SingleInstance starts App only
 * if this dialog returns true. On load, the check runs on a pool thread. No update sets true,
 * FatalApplicationException shows a message and sets false, and a found update is passed to
 * Update. After ten seconds a timer swaps in a connection hint and reveals the cancel button and
 * help.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Navigation;
using System.Windows.Threading;
using CoreLogicC;
using CoreLogicC.LogicExceptions;
using Extensions;

namespace Client3
{
	/// <summary>
	///     Логика взаимодействия для WindowSearchUpdate.xaml
	/// </summary>
	public partial class WindowSearchUpdate
	{
		private readonly DispatcherTimer cancel_timer;

		public WindowSearchUpdate()
		{
			InitializeComponent();

			Cancel_Button.Visibility = Visibility.Hidden;
			// The tick handler stops the timer, so it fires once, ten seconds after construction.
			cancel_timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(10) };
			cancel_timer.Tick += CancelTimer_Tick;
			cancel_timer.Start();

			Loaded += WindowSearchUpdate_Loaded;
		}

		private void WindowSearchUpdate_Loaded(object sender, RoutedEventArgs e)
		{
			GeneralClass.ForgetSafely(GetUpdateAsync());
		}

		private async Task GetUpdateAsync()
		{
			await Task.Run(() =>
							   {
								   try
								   {
									   var result = CoreLogicFactory.Instance.UpdateLogic.CheckUpdate();
									   if (result != null)
									   {
										   // This path sets no DialogResult, so the window remains
										   // open.
										   CoreLogicFactory.Instance.UpdateLogic.Update( result );
									   }
									   else
									   {
										   // DialogResult belongs to the window's UI thread, so it
										   // is set through Dispatcher.Invoke from inside
										   // Task.Run.
										   Dispatcher.Invoke(() => DialogResult = true);
									   }
								   }
								   catch (FatalApplicationException)
								   {
									   MessageBox.Show("Служба СДП недоступна. Переустановите приложение.", "Ошибка запуска", MessageBoxButton.OK);

									   Dispatcher.Invoke(() => DialogResult = false);
								   }
							   });
		}

		private void CancelTimer_Tick(object sender, EventArgs e)
		{
			cancel_timer.Stop();

			MainMessageTextBlock.Text = "Проверьте ваше интернет соединение";
			Cancel_Button.Visibility = Visibility.Visible;
			HelpInfo.Visibility = Visibility.Visible;
		}

		private void Cancel_Button_Click(object sender, RoutedEventArgs e)
		{
			// Closing without a DialogResult makes ShowDialog report false, so SingleInstance does
			// not start App.
			Close();
		}

		private void Hyperlink_OnRequestNavigate(object sender, RequestNavigateEventArgs e)
		{
			Process.Start(e.Uri.ToString());
		}
	}
}
