/*
 * Implements the client's navigation service on top of Prism regions. It switches views in
 * ApplicationRegion and MainRegion, raises events that tell page view models which item to open,
 * and records the current page and selected item in a NavigationInfoLogic it owns. Most open
 * methods follow one order: validate the id, call ChangeMainPage, raise the page's event, then
 * record the selection. ChangeMainPage first checks the dialog list for a detached window already
 * showing the requested page and activates it instead of navigating the main window. Pages can
 * also be moved out of MainRegion into an external dialog and later restored; each move raises a
 * Preview event before it and an event after it. Custom links are dispatched by prefix to file
 * paths, project kits, statements and quoted messages.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using ClientCommand;
using ClientDialogControl.Extentions;
using ClientExtensions.Contracts.AdditionalTabParameters;
using ClientExtensions.Contracts.Letters;
using ClientExtensions.Contracts.Logic.Navigation;
using ClientExtensions.Events.AdditionalTabParameters;
using ClientExtensions.Events.AdditionalTabParameters.Tabs;
using ClientExtensions.Helpers.MessageConverter;
using ClientExtensions.Models;
using ClientExtensions.Types;
using ClientExtensions.Types.Profiles;
using ClientExtensions.Types.Records.Chat;
using ClientLogic.PublicLogic.Navigation;
using CoreLogicC;
using Extensions;
using Extensions.CommonTypes.FileType;
using Extensions.CommonTypes.GeneralType;
using Extensions.Enums.FrontEnd;
using Prism.Ioc;
using Prism.Regions;
using Prism.Services.Dialogs;


namespace ClientLogic.PublicLogic.Navigation
{
	/// <inheritdoc cref="INavigationLogic"/>
	internal sealed class NavigationLogic : INavigationLogic
	{
		#region events

		/// <summary>
		/// Raised by ChangeMainPage once the page has been requested, whether by navigating the
		/// main region or by activating the page's detached window; the argument is the requested
		/// page.
		/// </summary>
		public event EventHandler<CommonEventArgs<MainPageName>> OnChangeMainPage;

		/// <summary>
		/// Carries the tab parameters passed to OpenProject, not the bare project id; OpenKitAsync
		/// uses this to aim at the project control tab.
		/// </summary>
		public event EventHandler<CommonEventArgs<IAdditionalTabParameters>> OnOpenProject;

		/// <summary>
		/// The argument is the user whose private chat is opened; for a reply link it is the other
		/// party of the conversation, not necessarily the sender.
		/// </summary>
		public event EventHandler<CommonEventArgs<int>> OnOpenPrivate;

		/// <summary>
		/// The arguments are the quoted message id, then the peer user id; it is raised right after
		/// OnOpenPrivate for the same peer.
		/// </summary>
		public event EventHandler<CommonEventArgs<int, int>> OnOpenPrivateReplyMessage;

		/// <summary>
		/// The argument is the channel id; reply links raise it with the quote's sender field.
		/// </summary>
		public event EventHandler<CommonEventArgs<int>> OnOpenChannel;

		/// <summary>
		/// The arguments are the quoted message id followed by the channel id; it is raised after
		/// OnOpenChannel.
		/// </summary>
		public event EventHandler<CommonEventArgs<int, int>> OnOpenChannelReplyMessage;

		/// <summary>
		/// The argument is a mailbox id that OpenMailbox has checked to be positive.
		/// </summary>
		public event EventHandler<CommonEventArgs<int>> OnOpenMailbox;

		/// <summary>
		/// The tuple holds the mailbox id, the folder and the letter id, in that order; the folder
		/// is passed on without a null check.
		/// </summary>
		public event EventHandler<CommonEventArgs<(int, IFolder, int)>> OnOpenLetter;

		#region External page

		/// <inheritdoc cref="INavigationLogic.OnOpenExternalProject"/>
		public event EventHandler OnOpenExternalProject;

		/// <inheritdoc cref="INavigationLogic.OnOpenExternalProject"/>
		public event EventHandler PreviewOnOpenExternalProject;


		/// <inheritdoc cref="INavigationLogic.OnOpenExternalFiles"/>
		public event EventHandler OnOpenExternalFiles;

		/// <inheritdoc cref="INavigationLogic.OnOpenExternalFiles"/>
		public event EventHandler PreviewOnOpenExternalFiles;


		/// <inheritdoc cref="INavigationLogic.OnOpenExternalPrivates"/>
		public event EventHandler OnOpenExternalPrivates;

		/// <inheritdoc cref="INavigationLogic.OnOpenExternalPrivates"/>
		public event EventHandler PreviewOnOpenExternalPrivates;


		/// <inheritdoc cref="INavigationLogic.OnOpenExternalChannels"/>
		public event EventHandler OnOpenExternalChannels;

		/// <inheritdoc cref="INavigationLogic.OnOpenExternalChannels"/>
		public event EventHandler PreviewOnOpenExternalChannels;


		/// <inheritdoc cref="INavigationLogic.OnOpenExternalLetters"/>
		public event EventHandler OnOpenExternalLetters;

		/// <inheritdoc cref="INavigationLogic.OnOpenExternalLetters"/>
		public event EventHandler PreviewOnOpenExternalLetters;


		/// <inheritdoc cref="INavigationLogic.OnOpenExternalAnalitycs"/>
		public event EventHandler OnOpenExternalAnalitycs;

		/// <inheritdoc cref="INavigationLogic.OnOpenExternalAnalitycs"/>
		public event EventHandler PreviewOnOpenExternalAnalitycs;

		#endregion

		#region Restored page

		/// <inheritdoc cref="INavigationLogic.OnRestoredProject"/>
		public event EventHandler OnRestoredProject; //When restore page in MainRegion

		/// <inheritdoc cref="INavigationLogic.OnRestoredProject"/>
		public event EventHandler PreviewOnRestoredProject; //When re-open page in MainRegion


		/// <inheritdoc cref="INavigationLogic.OnRestoredFiles"/>
		public event EventHandler OnRestoredFiles;

		/// <inheritdoc cref="INavigationLogic.OnRestoredFiles"/>
		public event EventHandler PreviewOnRestoredFiles;


		/// <inheritdoc cref="INavigationLogic.OnRestoredPrivates"/>
		public event EventHandler OnRestoredPrivates; //When restore page in MainRegion

		/// <inheritdoc cref="INavigationLogic.OnRestoredPrivates"/>
		public event EventHandler PreviewOnRestoredPrivates; //When re-open page in MainRegion


		/// <inheritdoc cref="INavigationLogic.OnRestoredChannels"/>
		public event EventHandler OnRestoredChannels; //When restore page in MainRegion

		/// <inheritdoc cref="INavigationLogic.OnRestoredChannels"/>
		public event EventHandler PreviewOnRestoredChannels; //When re-open page in MainRegion


		/// <inheritdoc cref="INavigationLogic.OnRestoredLetters"/>
		public event EventHandler OnRestoredLetters; //When restore page in MainRegion

		/// <inheritdoc cref="INavigationLogic.OnRestoredLetters"/>
		public event EventHandler PreviewOnRestoredLetters; //When re-open page in MainRegion


		/// <inheritdoc cref="INavigationLogic.OnRestoredAnalitycs"/>
		public event EventHandler OnRestoredAnalitycs; //When restore page in MainRegion

		/// <inheritdoc cref="INavigationLogic.OnRestoredAnalitycs"/>
		public event EventHandler PreviewOnRestoredAnalitycs; //When re-open page in MainRegion

		#endregion

		#endregion

		#region viewField

		/// <summary>
		/// Resolved once from Prism's ContainerLocator in the constructor, so the container must be
		/// set up before this class is created. Every navigation and region edit in this class goes
		/// through it.
		/// </summary>
		private readonly IRegionManager region_manager;

		/// <summary>
		/// Kept as the concrete type so this class can call its setters, while the public property
		/// exposes it only through the interface.
		/// </summary>
		private readonly NavigationInfoLogic navigation_info_logic;

		/// <summary>
		/// Changed only through SetSelectedProject; none of the navigation methods in this class
		/// read or update it.
		/// </summary>
		private int? selected_project_id;

		public INavigationInfoLogic NavigationInfoLogic =>
			this.navigation_info_logic;


		public int? SelectedProjectId
		{
			get => this.selected_project_id;
			private set => this.selected_project_id = value;
		}

		#endregion

		#region constructor

		public NavigationLogic()
		{
			this.region_manager = ContainerLocator
				.Current
				.Resolve<IRegionManager>();

			// Each NavigationLogic gets its own info holder. NavigateToPreviousLocation, however,
			// reads the page through LANROTONavigation.Instace.
			this.navigation_info_logic = new NavigationInfoLogic();
		}

		#endregion

		#region Move logic

		public void SetSelectedProject(int? id)
		{
			this.SelectedProjectId = id;
		}

		public void ChangeApplicationPage(ApplicationPageName application_page_name)
		{
			// The zero enum value is rejected with ArgumentNullException. Any other value is used
			// by its name as the view name in ApplicationRegion, so enum names must match the
			// registered view names.
			if (application_page_name == 0) throw new ArgumentNullException(nameof(application_page_name));

			this.region_manager.RequestNavigate("ApplicationRegion", application_page_name.ToString());

			this.navigation_info_logic.SetApplicationPageName(application_page_name);
		}

		public void ChangeMainPage(MainPageName main_page_name)
		{
			if (main_page_name == 0) throw new ArgumentNullException(nameof(main_page_name));

			// A page counts as detached when a dialog locator's ViewName equals the page name. In
			// that case the main region is left untouched.
			PrismDialogLocator dialog_locator = this.GetOpenedExternalPage(main_page_name);

			if (dialog_locator != null)
			{
				// Looks for the WPF window whose view model is the dialog with that locator's id
				// and asks the dialog logic to bring it forward. Windows with other data contexts
				// are skipped; if none matches, nothing is activated, but the event below still
				// fires.
				foreach (Window window in Application.Current.Windows)
				{
					if (!(window.DataContext is PrismDialogBase dialog_base)) continue;

					if (dialog_base.DialogId == dialog_locator.Id)
					{
						LANROTODialog.Instace.PrismDialogLogic.ActivateOpenedDialog(dialog_base.DialogId);
						break;
					}
				}
			}
			else
			{
				Window main_window = Application.Current.MainWindow;

				if (main_window != null)
				{
					// A minimized main window is restored, and then its RestoreBounds are copied
					// back, so it returns to its last normal position and size before the page
					// appears.
					if (main_window.WindowState == WindowState.Minimized)
					{
						SystemCommands.RestoreWindow(main_window);
						main_window.Top = main_window.RestoreBounds.Top;
						main_window.Left = main_window.RestoreBounds.Left;
						main_window.Width = main_window.RestoreBounds.Width;
						main_window.Height = main_window.RestoreBounds.Height;
					}

					if (!main_window.IsVisible)
					{
						main_window.Show();
					}
				}

				// The page's enum name serves as the view name registered for MainRegion.
				this.region_manager.RequestNavigate("MainRegion", main_page_name.ToString());
			}

			// The event is raised and the page recorded on both branches, after the page has been
			// activated or requested.
			this.OnChangeMainPage?.Invoke(this, new CommonEventArgs<MainPageName>(main_page_name));

			this.navigation_info_logic.SetMainPageName(main_page_name);
		}

		public void NavigateToPreviousLocation()
		{
			// Reads the main page recorded as selected and passes it back into ChangeMainPage. If
			// that page is open in a detached window, this re-activates the window.
			MainPageName main_page_name_last_page = LANROTONavigation.Instace.NavigationInfoLogic.SelectedMainPageName;

			this.ChangeMainPage(main_page_name_last_page);
		}

		public void OpenConfirmationEmailPage(string email)
		{
			// Blank or whitespace addresses are rejected before any navigation.
			if (string.IsNullOrWhiteSpace(email)) throw new ArgumentNullException(nameof(email));

			// The address is passed to the confirmation page under the key "Email" in the
			// navigation parameters.
			NavigationParameters navigation_parameters = new NavigationParameters
			                                             {
				                                             { "Email", email }
			                                             };

			this.region_manager.RequestNavigate("ApplicationRegion",
				ApplicationPageName.ConfirmationEmailPage.ToString(), navigation_parameters);

			this.navigation_info_logic.SetApplicationPageName(ApplicationPageName.ConfirmationEmailPage);
		}

		/// <inheritdoc cref="INavigationLogic.Open(MainPageName,int)"/>
		public void Open(MainPageName main_page_name, int id)
		{
			// Dispatches to the per-page opener, each of which calls ChangeMainPage and raises its
			// own event. None throws InvalidOperationException, and any page other than the four
			// listed throws ArgumentOutOfRangeException. Projects accept only positive ids, while
			// channels and privates also accept zero.
			switch (main_page_name)
			{
				case MainPageName.None:
					throw new InvalidOperationException(nameof(main_page_name));
				case MainPageName.Channels:
					this.OpenChannel(id);
					break;
				case MainPageName.Privates:
					this.OpenPrivate(id);
					break;
				case MainPageName.Projects:
					this.OpenProject(id, new ProjectTabParameters(id));
					break;
				case MainPageName.Mailboxes:
					this.OpenMailbox(id);
					break;
				default:
					throw new ArgumentOutOfRangeException(nameof(main_page_name), main_page_name, null);
			}

			// Records the page again after the called opener has already recorded it through
			// ChangeMainPage.
			this.navigation_info_logic.SetMainPageName(main_page_name);
		}

		/// <inheritdoc cref="INavigationLogic.Open(MainPageName,PushCommonMessage)"/>
		public void Open(MainPageName main_page_name, PushCommonMessage common_message)
		{
			// The page is switched first. For a letter push only OnOpenLetter follows, so no
			// selected item is recorded. Any other push is routed through Open(page, SenderId);
			// for example, a Privates push from user 12 opens the private chat with 12.
			this.ChangeMainPage(main_page_name);

			if (common_message is PushCommonLetter common_letter)
			{
				this.OnOpenLetter?.Invoke(this, new CommonEventArgs<(int, IFolder, int)>((common_letter.MailboxId, common_letter.Folder, common_letter.LetterId)));
			}
			else
			{
				this.Open(main_page_name, common_message.SenderId);
			}

			this.navigation_info_logic.SetMainPageName(main_page_name);
		}

		/// <inheritdoc cref="INavigationLogic.CustomOpen(Action)"/>
		public void CustomOpen(Action action)
		{
			// Runs the caller's action directly. A null action is ignored, and no navigation state
			// is recorded either way.
			action?.Invoke();
		}

		/// <inheritdoc cref="INavigationLogic.OpenPrivate"/>
		public void OpenPrivate(int user_id)
		{
			// Zero passes this check; only negative ids are rejected.
			if (user_id < 0) throw new ArgumentOutOfRangeException(nameof(user_id));

			// The page is requested before the event is raised, so handlers run with the privates
			// page already requested.
			this.ChangeMainPage(MainPageName.Privates);

			this.OnOpenPrivate?.Invoke(this, new CommonEventArgs<int>(user_id));

			this.navigation_info_logic.SetSelectedItemInMainPage(MainPageName.Privates, user_id);
		}

		/// <inheritdoc cref="INavigationLogic.OpenUserProfile"/>
		public void OpenUserProfile(int user_id, ProfileTabName profile_tab_name, int id_selected_item = 0)
		{
			if (user_id < 0) throw new ArgumentOutOfRangeException(nameof(user_id));

			// Only the info, private and statement tabs are accepted; any other tab throws before
			// navigation.
			switch (profile_tab_name)
			{
				case ProfileTabName.InfoTab:
				case ProfileTabName.PrivateProfile:
				case ProfileTabName.StatementTab:
					// The profile page receives a single "profiles" parameter that holds the user
					// id, tab and selected item as one tuple.
					NavigationParameters navigation_parameters = new NavigationParameters
					                                             {
						                                             { "profiles", (user_id, profile_tab_name, id_selected_item) }
					                                             };

					// Navigates MainRegion directly rather than through ChangeMainPage. As a
					// result, no OnChangeMainPage event is raised, detached windows are not
					// considered and the main page name is not recorded; only the selected item
					// below is.
					this.region_manager.RequestNavigate("MainRegion", MainPageName.Profile.ToString(),
						navigation_parameters);
					break;
				default:
					throw new ArgumentOutOfRangeException(nameof(profile_tab_name), profile_tab_name, null);
			}

			this.navigation_info_logic.SetSelectedItemInMainPage(MainPageName.Profile, user_id);
		}

		public void OpenControlPanel()
		{
			// Both this method and OpenSettingsControl navigate with empty parameters and leave
			// the navigation info and events untouched.
			NavigationParameters navigation_parameters = new NavigationParameters();

			this.region_manager.RequestNavigate("MainRegion", MainPageName.ControlPanel.ToString(), navigation_parameters);
		}

		public void OpenSettingsControl()
		{
			NavigationParameters navigation_parameters = new NavigationParameters();

			this.region_manager.RequestNavigate("MainRegion", MainPageName.Settings.ToString(), navigation_parameters);
		}

		/// <inheritdoc cref="INavigationLogic.OpenChannel"/>
		public void OpenChannel(int channel_id)
		{
			// As with privates, zero is accepted and only negative channel ids throw.
			if (channel_id < 0) throw new ArgumentOutOfRangeException(nameof(channel_id));

			this.ChangeMainPage(MainPageName.Channels);

			this.OnOpenChannel?.Invoke(this, new CommonEventArgs<int>(channel_id));

			this.navigation_info_logic.SetSelectedItemInMainPage(MainPageName.Channels, channel_id);
		}

		public void OpenProject(int project_id, IAdditionalTabParameters param)
		{
			// Unlike privates and channels, a zero project id is rejected here.
			if (!(project_id > 0)) throw new ArgumentOutOfRangeException(nameof(project_id));

			this.ChangeMainPage(MainPageName.Projects);

			// Handlers receive the parameters, which may name a specific tab, rather than the id;
			// the id is only recorded below.
			this.OnOpenProject?.Invoke(this, new CommonEventArgs<IAdditionalTabParameters>(param));

			this.navigation_info_logic.SetSelectedItemInMainPage(MainPageName.Projects, project_id);
		}

		/// <inheritdoc cref="INavigationLogic.OpenMailbox"/>
		public void OpenMailbox(int mailbox_id)
		{
			if (!(mailbox_id > 0)) throw new ArgumentOutOfRangeException(nameof(mailbox_id));

			this.ChangeMainPage(MainPageName.Mailboxes);

			this.OnOpenMailbox?.Invoke(this, new CommonEventArgs<int>(mailbox_id));

			this.navigation_info_logic.SetSelectedItemInMainPage(MainPageName.Mailboxes, mailbox_id);
		}

		/// <inheritdoc cref="INavigationLogic.OpenLetter"/>
		public void OpenLetter(int mailbox_id, IFolder folder, int id_letter)
		{
			// Both ids must be positive; the folder is not checked.
			if (!(mailbox_id > 0)) throw new ArgumentOutOfRangeException(nameof(mailbox_id));

			if (!(id_letter > 0)) throw new ArgumentOutOfRangeException(nameof(id_letter));

			this.ChangeMainPage(MainPageName.Mailboxes);

			this.OnOpenLetter?.Invoke(this, new CommonEventArgs<(int, IFolder, int)>((mailbox_id, folder, id_letter)));

			// Only the mailbox is recorded as the selected item, not the letter.
			this.navigation_info_logic.SetSelectedItemInMainPage(MainPageName.Mailboxes, mailbox_id);
		}

		public void OpenTaldanexUrl(string taldanex_url)
		{
			if (string.IsNullOrWhiteSpace(taldanex_url))
				throw new ArgumentNullException(nameof(taldanex_url) + " cannot be null");

			// Spaces are trimmed from both ends first, then double quotes. For example, `"x" `
			// becomes `"x"` and then x. A link that starts with a quote followed by a space keeps
			// that space, and then no prefix matches.
			string url = taldanex_url.Trim(' ').Trim('"');

			// Using trimmed url with the leading " sign removed.
			if (url.StartsWith("taldanex://path/")) this.OpenPathAsync(url).ForgetSafely();

			// Path and kit links start their work without awaiting it, so this method returns
			// before the lookup and any dialog. Statement and reply links run synchronously.
			if (url.StartsWith("taldanex://kit/")) this.OpenKitAsync(url).ForgetSafely();

			// The prefixes are distinct, so at most one branch runs; a link with no known prefix
			// does nothing.
			if (url.StartsWith("taldanex://statement/")) this.OpenStatement(url);

			if (url.StartsWith("taldanex://reply/")) this.OpenReplyMessage(url);
		}

		public void OpenPageExternal(MainPageName page_name)
		{
			// Pages that have a detached-window variant get their own opener. Contacts, profile
			// and control panel are ignored, and any other value, including None, throws.
			switch (page_name)
			{
				case MainPageName.Channels:
					this.OpenChannelsExternal();
					break;
				case MainPageName.Analytics:
					this.OpenAnalyticsExternal();
					break;
				case MainPageName.Projects:
					this.OpenProjectsExternal();
					break;
				case MainPageName.Mailboxes:
					this.OpenLettersExternal();
					break;
				case MainPageName.Privates:
					this.OpenPrivatesExternal();
					break;
				case MainPageName.Files:
					this.OpenFilesExternal();
					break;
				case MainPageName.Contacts:
				case MainPageName.Profile:
				case MainPageName.ControlPanel:
					break;
				default:
					throw new ArgumentOutOfRangeException(nameof(page_name), page_name, null);
			}
		}

		public void RestorePage(MainPageName page_name)
		{
			// The detached page's view model calls this from OnDialogClosed, before the dialog's
			// callback drops it from DialogsList; it no longer counts as open, so ChangeMainPage
			// navigates the main window instead of bringing the closing window forward.
			PrismDialogLocator closing_page = this.GetOpenedExternalPage(page_name);
			if (closing_page != null) LANROTODialog.Instace.PrismDialogLogic.DialogsList.Remove(closing_page);

			// Uses the same mapping as OpenPageExternal, with each restorer putting its page's
			// view back into MainRegion.
			switch (page_name)
			{
				case MainPageName.Channels:
					this.RestoreChannelsPage();
					break;
				case MainPageName.Analytics:
					this.RestoreAnalyticsPage();
					break;
				case MainPageName.Projects:
					this.RestoreProjectPage();
					break;
				case MainPageName.Mailboxes:
					this.RestoreLettersPage();
					break;
				case MainPageName.Privates:
					this.RestorePrivatesPage();
					break;
				case MainPageName.Files:
					this.RestoreFilesPage();
					break;
				case MainPageName.Contacts:
				case MainPageName.Profile:
				case MainPageName.ControlPanel:
					break;
				default:
					throw new ArgumentOutOfRangeException(nameof(page_name), page_name, null);
			}
		}

		#region Private

		private PrismDialogLocator GetOpenedExternalPage(MainPageName main_page_name)
		{
			// Matches on the page's enum name, the same string each external opener passes to
			// ShowExternalDialog; this is what ties a page to its detached window. Returns the
			// first match, or null.
			return LANROTODialog
				.Instace
				.PrismDialogLogic
				.DialogsList
				.FirstOrDefault(locator => locator.ViewName == main_page_name.ToString());
		}

		/// <summary> Проводит поиск по вьюшке во всех вьюшках региона. </summary>
		/// <param name="region_name"> Имя региона. </param>
		/// <param name="view_name"> Имя Вью, которое проверяется. </param>
		/// <returns> Возвращает объект, либо null. </returns>
		private object RegionContainsView(string region_name, string view_name)
		{
			// Compares each view's ToString with a full type name, which for views that keep the
			// default ToString is their namespace-qualified type name. The named region must
			// already be registered.
			return this.region_manager.Regions[region_name].Views.FirstOrDefault(o => o.ToString() == view_name);
		}

		/// <summary> Открывает главную страницу каналов. </summary>
		private void RestoreChannelsPage()
		{
			// The preview event fires even when the view is already in the region and nothing else
			// happens.
			this.PreviewOnRestoredChannels?.Invoke(this, EventArgs.Empty);

			object view = RegionContainsView("MainRegion", "Client3.Views.PageChannelsView");
			if (view == null)
			{
				// The view type is found by its short name, which the enum's own value names, here
				// "PageChannelsView". Single throws if there is no such type or there are several.
				Type type = System.Reflection.Assembly.GetEntryAssembly()?.ExportedTypes
				                 .Single(exported_type => exported_type.Name == nameof(MainPageName.PageChannelsView));

				// The found Type is handed to the region's Add, then ChangeMainPage navigates and
				// OnRestoredChannels follows. When the view is still present, none of these run.
				this.region_manager.Regions["MainRegion"].Add(type);
				this.ChangeMainPage(MainPageName.Channels);
				this.OnRestoredChannels?.Invoke(this, EventArgs.Empty);
			}
		}

		private void OpenChannelsExternal()
		{
			// The preview event fires before the page leaves the main window.
			this.PreviewOnOpenExternalChannels?.Invoke(this, EventArgs.Empty);

			object main_region_view = this.RegionContainsView("MainRegion", "Client3.Views.PageChannelsView");
			if (main_region_view != null)
			{
				// Removes the channels view from MainRegion, then empties and unregisters its
				// nested ChannelRegion so the copy in the detached window can register a region
				// with the same name. Prism's region manager holds only one region per name.
				this.region_manager.Regions["MainRegion"].Remove(main_region_view);

				if (this.region_manager.Regions.ContainsRegionWithName("ChannelRegion"))
				{
					this.region_manager.Regions["ChannelRegion"].RemoveAll();
					this.region_manager.Regions.Remove("ChannelRegion");
				}
			}

			// The dialog is started with the page name as its view name and is not awaited, so
			// OnOpenExternalChannels may fire before the window is shown.
			LANROTODialog
				.Instace
				.PrismDialogLogic
				.ShowExternalDialog(MainPageName.Channels.ToString(), CancellationToken.None)
				.ForgetSafely();

			this.OnOpenExternalChannels?.Invoke(this, EventArgs.Empty);
		}

		/// <summary> Открывает главную страницу аналитики. </summary>
		private void RestoreAnalyticsPage()
		{
			// Unlike the other restorers, analytics always removes any existing view, adds the
			// type again, navigates and raises OnRestoredAnalitycs.
			this.PreviewOnRestoredAnalitycs?.Invoke(this, EventArgs.Empty);

			object view = this.RegionContainsView("MainRegion", "Client3.Views.PageAnalyticsView");

			if (view != null)
			{
				this.region_manager.Regions["MainRegion"].Remove(view);
			}

			// Looked up in the entry assembly by the type name "PageAnalyticsView".
			Type type = System.Reflection.Assembly.GetEntryAssembly()?.ExportedTypes
			                 .Single(exported_type => exported_type.Name == nameof(MainPageName.PageAnalyticsView));

			this.region_manager.Regions["MainRegion"].Add(type);

			this.ChangeMainPage(MainPageName.Analytics);

			this.OnRestoredAnalitycs?.Invoke(this, EventArgs.Empty);
		}


		/// <summary> Открывает страницу аналитики во внешнем окне. </summary>
		private void OpenAnalyticsExternal()
		{
			this.PreviewOnOpenExternalAnalitycs?.Invoke(this, EventArgs.Empty);

			object main_region_view = this.RegionContainsView("MainRegion", "Client3.Views.PageAnalyticsView");

			if (main_region_view != null)
			{
				this.region_manager.Regions["MainRegion"].Remove(main_region_view);

				// Both nested analytics regions are emptied and unregistered, but only when the
				// view was in the main window, as with channels.
				if (this.region_manager.Regions.ContainsRegionWithName("AnalyticsInfoRegion"))
				{
					this.region_manager.Regions["AnalyticsInfoRegion"].RemoveAll();
					this.region_manager.Regions.Remove("AnalyticsInfoRegion");
				}

				if (this.region_manager.Regions.ContainsRegionWithName("AnalyticsRegion"))
				{
					this.region_manager.Regions["AnalyticsRegion"].RemoveAll();
					this.region_manager.Regions.Remove("AnalyticsRegion");
				}
			}

			LANROTODialog
				.Instace
				.PrismDialogLogic
				.ShowExternalDialog(MainPageName.Analytics.ToString(), CancellationToken.None)
				.ForgetSafely();

			this.OnOpenExternalAnalitycs?.Invoke(this, EventArgs.Empty);
		}

		/// <summary> Открывает страницу файлов в главном окне. </summary>
		private void RestoreFilesPage()
		{
			this.PreviewOnRestoredFiles?.Invoke(this, EventArgs.Empty);

			object view = this.RegionContainsView("MainRegion", "Client3.Views.PageFilesView");

			// Like channels, the files page is restored only when its view is absent from
			// MainRegion.
			if (view == null)
			{
				Type type = System.Reflection.Assembly.GetEntryAssembly()?.ExportedTypes
				                 .Single(exported_type => exported_type.Name == nameof(MainPageName.PageFilesView));

				this.region_manager.Regions["MainRegion"].Add(type);

				this.ChangeMainPage(MainPageName.Files);

				this.OnRestoredFiles?.Invoke(this, EventArgs.Empty);
			}
		}


		/// <summary> Открывает страницу файлов во внешнем окне. </summary>
		private void OpenFilesExternal()
		{
			this.PreviewOnOpenExternalFiles?.Invoke(this, EventArgs.Empty);

			object main_region_view = this.RegionContainsView("MainRegion", "Client3.Views.PageFilesView");

			// The files, letters, projects and privates openers remove only the page view; none of
			// them unregister nested regions.
			if (main_region_view != null)
			{
				this.region_manager.Regions["MainRegion"].Remove(main_region_view);
			}

			// Not awaited; OnOpenExternalFiles follows at once.
			LANROTODialog
				.Instace
				.PrismDialogLogic
				.ShowExternalDialog(MainPageName.Files.ToString(), CancellationToken.None)
				.ForgetSafely();

			this.OnOpenExternalFiles?.Invoke(this, EventArgs.Empty);
		}


		/// <summary> Открывает главную страницу Сообщений. </summary>
		private void RestoreLettersPage()
		{
			this.PreviewOnRestoredLetters?.Invoke(this, EventArgs.Empty);

			object view = this.RegionContainsView("MainRegion", "ClientUserControls.Views.Letters.PageLettersView");
			if (view == null)
			{
				// Letters views are looked up in the ClientUserControls assembly, not the entry
				// assembly, under the type name "PageLettersView".
				Type type = System.Reflection.Assembly.Load("ClientUserControls")?.ExportedTypes
				                 .Single(exported_type => exported_type.Name == nameof(MainPageName.PageLettersView));

				this.region_manager.Regions["MainRegion"].Add(type);
				this.ChangeMainPage(MainPageName.Mailboxes);

				this.OnRestoredLetters?.Invoke(this, EventArgs.Empty);
			}
		}

		/// <summary> Открывает главную страницу Сообщений во внешнем окне. </summary>
		private void OpenLettersExternal()
		{
			this.PreviewOnOpenExternalLetters?.Invoke(this, EventArgs.Empty);

			// The letters view lives under the ClientUserControls namespace, matching the assembly
			// its restorer loads.
			object main_region_view = this.RegionContainsView("MainRegion",
				"ClientUserControls.Views.Letters.PageLettersView");

			if (main_region_view != null)
			{
				this.region_manager.Regions["MainRegion"].Remove(main_region_view);
			}

			LANROTODialog
				.Instace
				.PrismDialogLogic
				.ShowExternalDialog(MainPageName.Mailboxes.ToString(), CancellationToken.None)
				.ForgetSafely();

			this.OnOpenExternalLetters?.Invoke(this, EventArgs.Empty);
		}

		/// <summary> Открывает главную страницу проектов во внешнем окне. </summary>
		private void OpenProjectsExternal()
		{
			this.PreviewOnOpenExternalProject?.Invoke(this, EventArgs.Empty);

			// The projects view lives under the ClientProjects namespace, matching the assembly
			// its restorer loads.
			object main_region_view = this.RegionContainsView("MainRegion", "ClientProjects.Views.PageProjectsView");

			if (main_region_view != null)
			{
				this.region_manager.Regions["MainRegion"].Remove(main_region_view);
			}

			LANROTODialog
				.Instace
				.PrismDialogLogic
				.ShowExternalDialog(MainPageName.Projects.ToString(), CancellationToken.None)
				.ForgetSafely();

			this.OnOpenExternalProject?.Invoke(this, EventArgs.Empty);
		}

		/// <summary> Открывает главную страницу проектов. </summary>
		private void RestoreProjectPage()
		{
			this.PreviewOnRestoredProject?.Invoke(this, EventArgs.Empty);

			object view = this.RegionContainsView("MainRegion", "ClientProjects.Views.PageProjectsView");

			if (view == null)
			{
				// Projects views are looked up in the ClientProjects assembly under the type name
				// "PageProjectsView".
				Type type = System.Reflection.Assembly.Load("ClientProjects")?.ExportedTypes
				                 .Single(exported_type => exported_type.Name == nameof(MainPageName.PageProjectsView));

				this.region_manager.Regions["MainRegion"].Add(type);

				this.ChangeMainPage(MainPageName.Projects);

				this.OnRestoredProject?.Invoke(this, EventArgs.Empty);
			}
		}

		/// <summary> Открывает главную страницу Приватов во внешнем окне. </summary>
		private void OpenPrivatesExternal()
		{
			this.PreviewOnOpenExternalPrivates?.Invoke(this, EventArgs.Empty);

			// The lookup here and the type name in RestorePrivatesPage both use "PagePrivatsView";
			// both must agree with the view's actual type name.
			object main_region_view = this.RegionContainsView("MainRegion", "Client3.Views.PagePrivatsView");

			if (main_region_view != null)
			{
				this.region_manager.Regions["MainRegion"].Remove(main_region_view);
			}

			LANROTODialog
				.Instace
				.PrismDialogLogic
				.ShowExternalDialog(MainPageName.Privates.ToString(), CancellationToken.None)
				.ForgetSafely();

			this.OnOpenExternalPrivates?.Invoke(this, EventArgs.Empty);
		}

		/// <summary> Открывает главную страницу Приватов. </summary>
		private void RestorePrivatesPage()
		{
			this.PreviewOnRestoredPrivates?.Invoke(this, EventArgs.Empty);

			object view = this.RegionContainsView("MainRegion", "Client3.Views.PagePrivatsView");

			if (view == null)
			{
				// Looked up in the entry assembly, like channels and files.
				Type type = System.Reflection.Assembly.GetEntryAssembly()?.ExportedTypes
				                 .Single(exported_type => exported_type.Name == nameof(MainPageName.PagePrivatsView));

				this.region_manager.Regions["MainRegion"].Add(type);

				this.ChangeMainPage(MainPageName.Privates);

				this.OnRestoredPrivates?.Invoke(this, EventArgs.Empty);
			}
		}


		private async Task OpenPathAsync(string url)
		{
			// Convert "taldanex://path/" into normal Win32 path with the backslashes.
			string full_path = url.Replace("taldanex://path/", @"\").Replace("/", @"\");

			// Set only by the failure callback, so a null entry can be told apart: a failed call
			// returns without a dialog, while a lookup that found nothing shows an info dialog.
			bool is_exception = false;

			// For a link whose remainder after the prefix is "srv/share/doc", full_path is
			// "\srv\share\doc". Every forward slash in the link becomes a backslash, not just the
			// ones after the prefix.
			CommonFileSystemEntryFileManager entry = await ClientExceptionHandler
			                                               .HandleMethodExceptions(CoreLogicFactory
			                                                                       .Instance
			                                                                       .FileManagerLogic
			                                                                       .GetFileSystemEntryAsync(full_path, CancellationToken.None),
			                                               async () =>
			                                               {
				                                               is_exception = true;
			                                               });

			if (entry == null)
			{
				if (!is_exception)
				{
					await LANROTODialog
					      .Instace
					      .PrismDialogLogic
					      .ShowInfoBlackDialog("Путь не найден", token: CancellationToken.None);
				}

				return;
			}

			// The files page is selected first, the active panel is then marked with
			// IsStepFromChat, and only after that is a tab for the path created and activated.
			this.ChangeMainPage(MainPageName.Files);
			LANROTOFileManager.Instace.FileManagerClientLogic.ActivePanel.IsStepFromChat = true;
			LANROTOFileManager.Instace.FileManagerClientLogic.ActivePanel.CreateTab(full_path, activate: true);
		}

		private async Task OpenKitAsync(string url)
		{
			// Strips the prefix and splits the remainder on '/'. Segment 0 is the project short
			// name and segment 1 is the stage.
			string project_stage_kit = url.Replace("taldanex://kit/", "");
			string[] url_parts = project_stage_kit.Split('/');

			// With fewer than two segments, url_parts[1] throws IndexOutOfRangeException; with
			// exactly two, kit_code stays empty.
			string project_name = url_parts[0];
			string stage_name = url_parts[1];
			string kit_code = String.Empty;

			// Segment 2 starts the kit code and every later segment is appended with a slash, so
			// kit codes may contain slashes. For example, the remainder "P1/S2/A/B" gives project
			// "P1", stage "S2" and kit "A/B".
			for (int i = 0; i < url_parts.Length; ++i)
			{
				string part = url_parts[i];
				if (i == 2)
				{
					kit_code = part;
				}

				if (i > 2)
				{
					kit_code += "/" + part;
				}
			}

			// The general info logic is disposed when the block ends, after the project list has
			// been fetched and OpenProject has run.
			using (Extensions.Interfaces.Logic.MainServer.IGeneralInfoLogic general_logic =
				CoreLogicFactory.Instance.GeneralInfoLogic)
			{
				var my_projects = await general_logic.GetMyProjectAsync(CancellationToken.None);
				// Projects are matched by short name with string.Equals, which is ordinal and
				// case-sensitive; the first match wins.
				var my_project = my_projects.FirstOrDefault(project => project.ShortName.Equals(project_name));

				// If the project is not in the user's own list, an info dialog is shown and
				// nothing opens.
				if (my_project == null)
				{
					await LANROTODialog
					      .Instace
					      .PrismDialogLogic
					      .ShowInfoBlackDialog("У вас нет прав доступа к этому проекту",
						      token: CancellationToken.None);

					return;
				}

				ProjectControlParameters project_control_parameters =
					new ProjectControlParameters(stage_name, kit_code);

				// The stage and kit travel inside ProjectTabParameters aimed at the project
				// control tab; OpenProject hands these to OnOpenProject.
				IAdditionalTabParameters param = new ProjectTabParameters(my_project.Id,
					project_control_parameters, ProjectTabName.ProjectControlTab);

				this.OpenProject(my_project.Id, param);
			}
		}

		private void OpenStatement(string url)
		{
			string id_statement_string = url.Replace("taldanex://statement/", string.Empty);
			// If the remainder is not an integer, TryParse leaves id_statement at 0; for example,
			// "abc" opens the statement tab with selected item 0.
			int.TryParse(id_statement_string, out int id_statement);

			// Statements open in the current user's own profile through OpenUserProfile, so no
			// main page name is recorded.
			this.OpenUserProfile(LANROTOGeneral.Instace.MyProfile.Id, ProfileTabName.StatementTab, id_statement);
		}

		private void OpenReplyMessage(string url)
		{
			// The whole link goes to MessageConverter, which yields the message id, sender,
			// receiver and channel flag used below.
			RReplyMessagePayload reply_message = MessageConverter.GetProcessedReplyMessage(url);

			// Negative ids are rejected; zero passes.
			if (reply_message.IdMessage < 0) throw new ArgumentOutOfRangeException(nameof(reply_message.IdMessage));

			if (reply_message.Sender < 0) throw new ArgumentOutOfRangeException(nameof(reply_message.Sender));

			// For a channel quote, the sender field serves as the channel id. ChangeMainPage is
			// called directly, and OnOpenChannel is raised before OnOpenChannelReplyMessage.
			if (reply_message.IsChannel)
			{
				this.ChangeMainPage(MainPageName.Channels);
				this.OnOpenChannel?.Invoke(this, new CommonEventArgs<int>(reply_message.Sender));

				this.OnOpenChannelReplyMessage?.Invoke(this, new CommonEventArgs<int, int>(reply_message.IdMessage,
					reply_message.Sender));

				this.navigation_info_logic.SetSelectedItemInMainPage(MainPageName.Channels, reply_message.Sender);
			}
			else
			{
				// A private quote must involve the current user as sender or receiver; otherwise
				// InvalidOperationException is thrown before any navigation.
				if (LANROTOGeneral.Instace.MyProfile.Id != reply_message.Reciever &&
				    LANROTOGeneral.Instace.MyProfile.Id != reply_message.Sender)
				{
					throw new InvalidOperationException(
						"Получатель или отправитель цитаты не является текущим пользователем");
				}

				this.ChangeMainPage(MainPageName.Privates);

				// The chat opened is with the other party. If the current user is 5, a quote from
				// 5 to 9 opens 9, and a quote from 9 to 5 also opens 9. The same choice feeds both
				// events and the recorded selection.
				this.OnOpenPrivate?.Invoke(this, new CommonEventArgs<int>(reply_message.Sender ==
				                                                          LANROTOGeneral.Instace.MyProfile.Id
					? reply_message.Reciever
					: reply_message.Sender));

				this.OnOpenPrivateReplyMessage?.Invoke(this, new CommonEventArgs<int, int>(reply_message.IdMessage,
					reply_message.Sender == LANROTOGeneral.Instace.MyProfile.Id
						? reply_message.Reciever
						: reply_message.Sender));

				this.navigation_info_logic.SetSelectedItemInMainPage(MainPageName.Privates,
					reply_message.Sender == LANROTOGeneral.Instace.MyProfile.Id
						? reply_message.Reciever
						: reply_message.Sender);
			}
		}

		#endregion

		#endregion
	}
}
