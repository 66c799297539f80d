/*
 * Code-behind that closes NotificationsPopupControl when any hyperlink inside this control raises
 * RequestNavigate.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Navigation;
using ClientUserControls.ViewModels.TopRightPanel;

namespace ClientUserControls.Views.TopRightPanel
{
	public partial class NotificationCenterView : UserControl
	{
		private readonly RequestNavigateEventHandler request_navigate_event_handler;
		public NotificationCenterView()
		{
			InitializeComponent();

			request_navigate_event_handler = (sender, e) => { NotificationsPopupControl.IsOpened = false; };
			// The handler is added on the control itself, so a RequestNavigate bubbling up from
			// any nested hyperlink reaches it unless that event is already marked handled.
			AddHandler(Hyperlink.RequestNavigateEvent, request_navigate_event_handler);
		}
	}
}
