/*
 * A push popup that shows a message for a main page, or a custom message with an icon and an
 * action. It can be closed and raises OnCloseRequest.
 */
using System;
using ClientExtensions.Models;
using ClientExtensions.Types;
using Extensions.Enums.FrontEnd;

namespace ClientExtensions.Contracts.PushWindow
{
	public interface IPushWindow
	{
		event EventHandler OnCloseRequest;

		void ShowPush(MainPageName main_page_name, PushCommonMessage message);

		void ShowCustomPush(PushCommonMessage message, IconType icon_type, Action action);

		void ClosePush();
	}
}
