/*
 * Drives a dialog that attaches chosen remark letters to one kit whose id is fixed at
 * construction. The constructor copies the model's remark letters into PermissionMailCollection
 * and subscribes to the model list, so letters added later are appended. IsVisible tracks whether
 * any letters are present. The search setter filters the letters by theme, and the choose command
 * sends the checked letter ids with that single kit id. Accept and Cancel detach the handler
 * before setting the result.
 */
using ClientUserControls.Models.ProjectManager.ProjectControl;
using Extensions.CommonTypes.LetterType;

using System.Collections.ObjectModel;
using System.Linq;

using ReactiveUI;
using System.ServiceModel;
using System;
using Extensions.Exceptions.Net;
using ClientExtensions.Models;
using ClientExtensions;
using ClientExtensions.Contracts.ExternalWindow;

namespace ClientUserControls.ViewModels.Dialog.ProjectControl
{
	public class DialogCreateResponseLetterViewModel : AbstractClasses.DialogBaseAsync<bool>
	{
		#region Variables
		private string search_text;
		private ObservableCollection<KitLetterElement> permission_mail_collection;
		private bool is_visible;
		private ProjectControlModel model;
		private double width;
		private double height;
		private bool can_open_multiple_letter_windows;
		#endregion
		#region Properties
		public bool CanOpenMultipleLetterWindows { get => can_open_multiple_letter_windows; set => this.RaiseAndSetIfChanged(ref can_open_multiple_letter_windows, value); }
		public ObservableCollection<KitLetterElement> PermissionMailCollection { get => permission_mail_collection; set => this.RaiseAndSetIfChanged(ref permission_mail_collection, value); }
		public string SearchText
		{
			get => search_text; set
			{
				this.RaiseAndSetIfChanged(ref search_text, value);
				Searching(search_text);
			}


		}
		public bool IsVisible { get => is_visible; set => this.RaiseAndSetIfChanged(ref is_visible, value); }
		private ProjectControlModel Model { get => model; set => this.RaiseAndSetIfChanged(ref model, value); }
		public double Width { get => width; set => this.RaiseAndSetIfChanged(ref width, value); }
		public double Height { get => height; set => this.RaiseAndSetIfChanged(ref height, value); }
		#endregion
		#region Commands
		public ClientCommand.SyncCommand CloseWindowsCommand { get; }
		public ClientCommand.IAsyncCommand ChoseMailCommand { get; }
		public ClientCommand.SyncCommand CreateNewLetterCommand { get; }
        #endregion

        #region Constructors
        /// <summary>
        /// The model argument must be a ProjectControlModel; otherwise the cast gives null and the
        /// following calls throw NullReferenceException.
        /// </summary>
        public DialogCreateResponseLetterViewModel(object model, int kit_id, DialogBaseData dialog_base_data) : base(dialog_base_data)
		{
			CanOpenMultipleLetterWindows = true;
			SetDialogWindowSize(80);
			IsVisible = true;
			Model = model as ProjectControlModel;
			// The load is started without awaiting it. Letters already in the list are copied
			// below, and later ones arrive through the CollectionChanged handler subscribed next.
			Model.GetProjectRemarkLettersAsync();
			Model.RemarkLettersList.CollectionChanged += RemarkLettersList_CollectionChanged;
			PermissionMailCollection = new ObservableCollection<KitLetterElement>(Model.RemarkLettersList.Select(letter => new KitLetterElement(letter, false)));
			// Hides the content when no letters are loaded yet; it is shown again as letters
			// arrive.
			IsVisible = Model.RemarkLettersList.Count > 0;
			
			CloseWindowsCommand = new ClientCommand.SyncCommand(Cancel);
			// When letters exist, the checked letter ids are sent with the single kit id, and the
			// dialog accepts on success. With nothing checked, nothing happens, and with an empty
			// list the dialog cancels. An access-denied fault shows a warning and keeps the dialog
			// open.
			ChoseMailCommand = new ClientCommand.AsyncCommand(async o =>
			{
				if (PermissionMailCollection.Count > 0)
				{
					var chosen_mails_list = PermissionMailCollection.Where(element => element.IsChecked).Select(element => element.Mail.Id).ToList();
					if (chosen_mails_list.Count > 0)
					{
						var kits_id = new int[] { kit_id };
						try
						{
							await Model.kit_logic.AddChangesAsync(kits_id, chosen_mails_list.ToArray());
							Accept();
						}
						catch (FaultException<AccessDeniedException> ex)
						{
							await ClientLogic.LANROTODialog.Instace.DialogCommonLogic.ShowInformationAsync(ClientExtensions.Types.DialogControlName.DialogBaseAsync, new DialogBaseData("Предупреждение", ex.Message, "Хорошо", null, false));
						}
					}
				}
				else
				{
					Cancel();
				}
			});
			// Opens a letter window for the project if allowed, and blocks further openings until
			// that window fires OnShutdown.
			CreateNewLetterCommand = new ClientCommand.SyncCommand(() =>
			{
				var external_window = ClientLogic.LANROTOExternalWindow.Instace.GetNewLogic(1);
				if (external_window.CanCreateNewWindow)
				{
					var view_with_model = external_window.CreateExternalWindow<Views.Dialog.ProjectControl.CreateKitLetterView, CreateKitLetterViewModel>(Model.Project);
					view_with_model.Open();
					CanOpenMultipleLetterWindows = false;
					view_with_model.OnShutdown += External_window_OnShutdown;

				}
			});

		}

        /// <summary>
        /// Detaches from the closed window and lets the user open a letter window again.
        /// </summary>
        private void External_window_OnShutdown(object sender, Guid e)
        {
			var w = sender as IExternalWindow;
			if(w!= null)
            {
				w.OnShutdown -= External_window_OnShutdown;
			}
			CanOpenMultipleLetterWindows = true;
		}
        #endregion

        #region Private Helpers
        /// <summary>
        /// Sizes the dialog through the shared helper; the constructor passes 80.
        /// </summary>
        private void SetDialogWindowSize(double percent)
		{
			var window_size = ClientExtensions.Helpers.SetDialogWindowSizeHelper.SetDialogWindowSize(percent);
			Width = window_size.width;
			Height = window_size.height;
		}
		/// <summary>
		/// Appends the first item of each Add notification as an unchecked wrapper and reveals the
		/// content. Other actions leave the list as it is.
		/// </summary>
		private void RemarkLettersList_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			switch (e.Action)
			{
				case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
					var letter = e.NewItems[0] as CommonLetter;
					if (letter != null)
					{
						PermissionMailCollection.Add(new KitLetterElement(letter, false));
						IsVisible = true;
					}
					break;
				case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
					break;
				case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
					break;
				case System.Collections.Specialized.NotifyCollectionChangedAction.Move:
					break;
				case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
					break;
				default:
					throw new System.ArgumentOutOfRangeException();
			}
		}
		/// <summary>
		/// Filters letters by Theme, ignoring case, through IsVisible. With spaces, every word must
		/// appear: "reply plan" hides a letter whose theme has "plan" but not "reply". Blank text
		/// shows all letters again.
		/// </summary>
		private void Searching(string search_text)
		{
			if (!string.IsNullOrWhiteSpace(search_text))
			{
				// The field holds the same value as the parameter, because the setter passes the
				// field in.
				if (this.search_text.Length > 0)
				{
					foreach (var letter in PermissionMailCollection)
					{
						if (search_text.Contains(' '))
						{
							foreach (var word in search_text.Split(' '))
							{
								if (!letter.Mail.Theme.ToLower().Contains(word.ToLower()))
								{
									letter.IsVisible = false;
									break;
								}
								else
								{
									letter.IsVisible = true;
								}
							}
						}
						else
						{
							letter.IsVisible = letter.Mail.Theme.ToLower().Contains(search_text.ToLower());
						}
					}
				}
			}
			else
			{
				foreach (var item in PermissionMailCollection)
					if (!item.IsVisible) item.IsVisible = true;
			}
		}
		#endregion

		#region Override
		protected override bool CanAccept()
		{
			return true;
		}

		/// <summary>
		/// Detaching first stops the model from adding wrappers to a dialog that has already
		/// returned its result.
		/// </summary>
		protected override void Accept()
		{
			Model.RemarkLettersList.CollectionChanged -= RemarkLettersList_CollectionChanged;
			SetResult(true);
		}

		protected override void Cancel()
		{
			Model.RemarkLettersList.CollectionChanged -= RemarkLettersList_CollectionChanged;
			SetResult(false);
		}
        #endregion
    }
}
