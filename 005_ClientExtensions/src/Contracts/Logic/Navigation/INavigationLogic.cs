/*
 * Drives navigation in the client: changing application and main pages, going back, and opening
 * concrete targets. Targets include private chats, channels, projects, mailboxes, letters, user
 * profiles, the control panel, settings, a confirmation email page and a documentation approval
 * URL. Many openings have a matching event. External openings and restores each have a Preview
 * event and a main event for each of six sections: project, files, privates, channels, letters and
 * analytics.
 */
using System;
using ClientExtensions.Contracts.AdditionalTabParameters;
using ClientExtensions.Contracts.Letters;
using ClientExtensions.Models;
using ClientExtensions.Types.Profiles;
using Extensions.CommonTypes.GeneralType;
using Extensions.Enums.FrontEnd;

namespace ClientExtensions.Contracts.Logic.Navigation
{
	public interface INavigationLogic
	{
		/// <summary>
		/// The property and SetSelectedProject both use int?, so "no project" is expressed as null.
		/// </summary>
		int? SelectedProjectId { get; }

		void SetSelectedProject(int? id);

		void ChangeApplicationPage(ApplicationPageName application_page_name);

		void ChangeMainPage(MainPageName main_page_name);

		void NavigateToPreviousLocation();

		void OpenConfirmationEmailPage(string email);

		void Open(MainPageName main_page_name, int id);

		/// <summary>
		/// Opens a main page from a push message instead of from an item id.
		/// </summary>
		void Open(MainPageName main_page_name, PushCommonMessage common_message);

		void CustomOpen(Action action);

		void OpenPrivate(int user_id);

		/// <summary>
		/// If the caller names no item, id_selected_item is 0.
		/// </summary>
		void OpenUserProfile(int user_id, ProfileTabName profile_tab_name, int id_selected_item = 0);

		void OpenControlPanel();

		void OpenSettingsControl();

		void OpenChannel(int channel_id);

		void OpenProject(int project_id, IAdditionalTabParameters param);

		void OpenMailbox(int mailbox_id);

		/// <summary>
		/// Takes the folder object itself rather than a folder type, so the caller supplies a ready
		/// IFolder.
		/// </summary>
		void OpenLetter(int mailbox_id, IFolder folder, int id_letter);

		// Отрыть страницу согласования документации
		void OpenTaldanexUrl(string taldanex_url);

		void OpenPageExternal(MainPageName page_name);

		void RestorePage(MainPageName page_name);

		/// <summary>
		/// Event arguments are CommonEventArgs with one or two ints, a page name, tab parameters or
		/// a tuple.
		/// </summary>
		event EventHandler<CommonEventArgs<MainPageName>> OnChangeMainPage;
		event EventHandler<CommonEventArgs<IAdditionalTabParameters>> OnOpenProject;
		event EventHandler<CommonEventArgs<int>> OnOpenPrivate;
		/// <summary>
		/// The reply-message events carry two ints, whereas OnOpenChannel and OnOpenPrivate carry
		/// one.
		/// </summary>
		event EventHandler<CommonEventArgs<int, int>> OnOpenChannelReplyMessage;
		event EventHandler<CommonEventArgs<int>> OnOpenChannel;
		event EventHandler<CommonEventArgs<int, int>> OnOpenPrivateReplyMessage;
		event EventHandler<CommonEventArgs<int>> OnOpenMailbox;
		/// <summary>
		/// The tuple has the same element types, in the same order, as OpenLetter's parameters.
		/// </summary>
		event EventHandler<CommonEventArgs<(int, IFolder, int)>> OnOpenLetter;
		event EventHandler OnOpenExternalProject;
		/// <summary>
		/// The external-open events are plain EventHandler without payload and come in Preview and
		/// main pairs.
		/// </summary>
		event EventHandler PreviewOnOpenExternalProject;
		event EventHandler OnOpenExternalFiles;
		event EventHandler PreviewOnOpenExternalFiles;
		event EventHandler OnOpenExternalPrivates;
		event EventHandler PreviewOnOpenExternalPrivates;
		event EventHandler OnOpenExternalChannels;
		event EventHandler PreviewOnOpenExternalChannels;
		event EventHandler OnOpenExternalLetters;
		event EventHandler PreviewOnOpenExternalLetters;
		event EventHandler OnOpenExternalAnalitycs;
		event EventHandler PreviewOnOpenExternalAnalitycs;
		/// <summary>
		/// The restore events follow the same Preview and main pairing, one pair per section, also
		/// without payload.
		/// </summary>
		event EventHandler OnRestoredProject;
		event EventHandler PreviewOnRestoredProject;
		event EventHandler OnRestoredFiles;
		event EventHandler PreviewOnRestoredFiles;
		event EventHandler OnRestoredPrivates;
		event EventHandler PreviewOnRestoredPrivates;
		event EventHandler OnRestoredChannels;
		event EventHandler PreviewOnRestoredChannels;
		event EventHandler OnRestoredLetters;
		event EventHandler PreviewOnRestoredLetters;
		event EventHandler OnRestoredAnalitycs;
		event EventHandler PreviewOnRestoredAnalitycs;
	}
}
