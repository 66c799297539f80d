/*
 * Code-behind for one notification entry. On its first load it colours the icon by notification
 * type and starts listening for hyperlink navigation. Each link click goes to the item's view
 * model and then to the bindable CloseCommand.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Navigation;
using ClientCommand;
using ClientExtensions.Types;
using ClientUserControls.Controls;
using ClientUserControls.ViewModels.TopRightPanel.TopRightPanelItems;

namespace ClientUserControls.Views.TopRightPanel.TopRightPanelItems
{
	public partial class NotificationCenterItemView : UserControl
	{
		/// <summary>
		/// Dependency property behind CloseCommand, so a parent template can bind it. Its default
		/// is null, and then a link click only navigates.
		/// </summary>
		public static readonly DependencyProperty CloseCommandProperty =
			DependencyProperty.Register(nameof(CloseCommand), typeof(SyncCommand<NotificationCenterItemViewModel>),
				typeof(NotificationCenterItemView), new PropertyMetadata(null));

		private RequestNavigateEventHandler request_navigate_event_handler;

		/// <summary>
		/// Resolved from application resources when each instance is constructed, by converting the
		/// resource's string form with BrushConverter.
		/// </summary>
		private readonly Brush orange = (Brush)new BrushConverter()
			.ConvertFromString(Application.Current.Resources["ThemeWarningBg0"].ToString());

		private readonly Brush red = (Brush)new BrushConverter()
			.ConvertFromString(Application.Current.Resources["ThemeAlertBg0"].ToString());

		public NotificationCenterItemView()
		{
			InitializeComponent();

			Loaded += OnLoaded;
		}

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			// Detached first so the setup runs once per instance and a later Loaded does not add a
			// second RequestNavigate handler.
			Loaded -= OnLoaded;

			// BonusGained icons are red and every other type is orange.
			NotificationIcon.Foreground = NotificationIcon.IconType == IconType.BonusGained
				? System.Windows.Media.Brushes.Red
				: orange;

			// A hyperlink click inside the item opens the link, as the item's view model does it,
			// and closes that notification if a CloseCommand is bound.
			request_navigate_event_handler = (s, ev) =>
			{
				(DataContext as NotificationCenterItemViewModel)?.HandleUrlRequestNavigateEventCommand.Execute(ev.Uri);
				// CloseCommand receives the item's view model as its parameter.
				CloseCommand?.Execute(DataContext);
			};
			AddHandler(Hyperlink.RequestNavigateEvent, request_navigate_event_handler);
		}

		public SyncCommand<NotificationCenterItemViewModel> CloseCommand
		{
			get { return (SyncCommand<NotificationCenterItemViewModel>)GetValue(CloseCommandProperty); }
			set { SetValue(CloseCommandProperty, value); }
		}
	}
}
