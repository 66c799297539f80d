/*
 * Drives a dialog where the user ticks project kits and remark letters and links them through the
 * model's kit logic. The constructor copies the model's letters and its agreed or in-design kits
 * into bindable wrapper collections. It then subscribes to the model's collections so later
 * changes flow into those copies. Search setters and select-all setters rewrite the visibility or
 * selection flags on the wrappers. Accept and Cancel both call Dispose to detach the handlers
 * before setting the result, so the model stops calling into a closed dialog.
 */
using System;

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Extensions.CommonTypes.LetterType;

using ReactiveUI;
using ClientUserControls.Models.ProjectManager.ProjectControl;
using Extensions.CommonTypes.ProjectKit;
using System.ServiceModel;
using Extensions.Exceptions.Net;
using ClientExtensions.Models;
using ClientExtensions.Contracts.ExternalWindow;
using ClientExtensions.Helpers;
using ClientExtensions.Types;
using Extensions;

namespace ClientUserControls.ViewModels.Dialog.ProjectControl
{
	public class DialogCreateRemarkLettersViewModel : AbstractClasses.DialogBaseAsync<bool>,IDisposable
	{
		#region Variables
		private string search_text_kit;
		private string search_text_mail;
		private ObservableCollection<KitLetterElement> letters_collection;
		private ObservableCollection<ShortKitElement> kits_collection;
		private bool select_all_kits_check_box;
		private bool select_all_letters_check_box;
		private ProjectControlModel model;
		private double window_width;
		private double window_height;
		/// <summary>
		/// False while a letter window opened from this dialog is alive; External_window_OnShutdown
		/// sets it back to true.
		/// </summary>
		private bool can_open_multiple_letter_windows;
		#endregion

		#region Properties
		public double WindowWidth { get => window_width; set => this.RaiseAndSetIfChanged(ref window_width, value); }
		public double WindowHeight { get => window_height; set => this.RaiseAndSetIfChanged(ref window_height, value); }
		private ProjectControlModel Model { get => model; set => this.RaiseAndSetIfChanged(ref model, value); }
		public ObservableCollection<KitLetterElement> LettersCollection { get => letters_collection; set => this.RaiseAndSetIfChanged(ref letters_collection, value); }
		public ObservableCollection<ShortKitElement> KitsCollection { get => kits_collection; set => this.RaiseAndSetIfChanged(ref kits_collection, value); }
		/// <summary>
		/// Each assignment reruns SearchingInKits over all kits, and blank text clears the filter.
		/// </summary>
		public string SearchTextKit
		{
			get => search_text_kit; set
			{
				this.RaiseAndSetIfChanged(ref search_text_kit, value);
				SearchingInKits(search_text_kit);
			}
		}
		public string SearchTextMail
		{
			get => search_text_mail; set
			{
				this.RaiseAndSetIfChanged(ref search_text_mail, value);
				SearchingInMails(search_text_mail);
			}
		}
		/// <summary>
		/// Sets IsSelected on every kit, including kits hidden by the current search, so select-all
		/// after filtering also picks invisible rows.
		/// </summary>
		public bool SelectAllKitsCheckBox
		{
			get => select_all_kits_check_box;
			set
			{
				this.RaiseAndSetIfChanged(ref select_all_kits_check_box, value);
				if (value)
				{
					KitsCollection.Foreach(element => element.IsSelected = true);
				}
				else
				{
					KitsCollection.Foreach(element => element.IsSelected = false);
				}
			}
		}
		public bool SelectAllLettersCheckBox
		{
			get => select_all_letters_check_box;
			set
			{
				this.RaiseAndSetIfChanged(ref select_all_letters_check_box, value);
				if (value)
				{
					LettersCollection.Foreach(element => element.IsChecked = true);
				}
				else
				{
					LettersCollection.Foreach(element => element.IsChecked = false);
				}
			}
		}
		public bool CanOpenMultipleLetterWindows { get => can_open_multiple_letter_windows; set => this.RaiseAndSetIfChanged(ref can_open_multiple_letter_windows, value); }
		#endregion

		#region Commands
		public ClientCommand.SyncCommand CloseWindowsCommand { get; }
		public ClientCommand.IAsyncCommand ChoseKitsAndMailCommand { get; }
		public ClientCommand.SyncCommand CreateLetterCommand { get; }
        #endregion
        /// <summary>
        /// The model argument must be a ProjectControlModel; otherwise the cast yields null and the
        /// subscription below throws NullReferenceException.
        /// </summary>
        public DialogCreateRemarkLettersViewModel(object model,DialogBaseData dialog_base_data) : base(dialog_base_data)
		{
			CanOpenMultipleLetterWindows = true;
			(double width, double height) window_size = ClientExtensions.Helpers.SetDialogWindowSizeHelper.SetDialogWindowSize(80);
			WindowWidth = window_size.width;
			WindowHeight = window_size.height;
			KitsCollection = new ObservableCollection<ShortKitElement>();
			Model = model as ProjectControlModel;
			Model.KitsList.CollectionChanged += KitsList_CollectionChanged;
			Model.RemarkLettersList.CollectionChanged += RemarkLettersList_CollectionChanged;
			Model.GetProjectRemarkLettersAsync().ForgetSafely();
			// The initial letters are sorted by creation date, but letters that arrive later are
			// appended at the end without re-sorting.
			LettersCollection = new ObservableCollection<KitLetterElement>(Model.RemarkLettersList.Select(letter => new KitLetterElement(letter, false)).OrderBy(element=>element.Mail.CreateDate));

			// At start, only kits with status Agreed or InDesigning are shown. Each kit's stage is
			// found with First, which throws InvalidOperationException if its IdStage is not in
			// StagesList. Kits are ordered by stage OrderNumber, then IndexNumber: stage 1 kits 2
			// and 1 plus stage 0 kit 5 come out as 5, 1, 2.
			var all_kits = Model.KitsList.Where(common_project_kit => common_project_kit.KitStat.Uid == CommonProjectKit.KitStatus.UID.Agreed || common_project_kit.KitStat.Uid == CommonProjectKit.KitStatus.UID.InDesigning).Select
				(common_project_kit => new ShortKitElement(common_project_kit, Model.StagesList.First(stage => stage.Id == common_project_kit.IdStage))).ToList();
			KitsCollection.AddRange(all_kits.OrderBy(element=>element.Stage.OrderNumber).ThenBy(element=>element.Kit.IndexNumber));
			CloseWindowsCommand = new ClientCommand.SyncCommand(() => { Cancel(); });
			// Sends the ids of all selected kits and all checked letters in one AddChangesAsync
			// call, and does nothing unless at least one of each is chosen. Rows hidden by search
			// still count.
			ChoseKitsAndMailCommand = new ClientCommand.AsyncCommand(async o =>
			{
				if (LettersCollection.Count > 0 && KitsCollection.Count > 0)
				{
					var kits_id = KitsCollection.Where(kits_element => kits_element.IsSelected).Select(kits_element => kits_element.Kit.Id).ToList();
					var chosen_mails_list = LettersCollection.Where(element => element.IsChecked).Select(element => element.Mail.Id).ToList();
					if (chosen_mails_list.Count > 0 && kits_id.Count > 0)
					{
						try
						{
							await Model.kit_logic.AddChangesAsync(kits_id.ToArray(), chosen_mails_list.ToArray());
							// The dialog closes only after the server call succeeds. An
							// access-denied fault shows the warning below and leaves the dialog
							// open with its selections. Other exceptions are not caught here.
							Cancel();
						}
						catch (FaultException<AccessDeniedException> ex)
						{
							await ClientLogic.LANROTODialog.Instace.DialogCommonLogic.ShowInformationAsync(ClientExtensions.Types.DialogControlName.DialogBaseAsync, new DialogBaseData("Предупреждение", ex.Message, "Хорошо", null, false));
						}
					}
				}
			});
			// Opens an external letter window for the project when the window logic allows it, and
			// blocks further openings until that window shuts down.
			CreateLetterCommand = new ClientCommand.SyncCommand(() =>
			{
				var external_window = ClientLogic.LANROTOExternalWindow.Instace.GetNewLogic(1);
				if (external_window.CanCreateNewWindow)
				{
					var wind = external_window.CreateExternalWindow<Views.Dialog.ProjectControl.CreateKitLetterView,CreateKitLetterViewModel>(Model.Project);
					wind.Open();
					CanOpenMultipleLetterWindows = false;
					wind.OnShutdown += External_window_OnShutdown;
				}
			});
        }

        /// <summary>
        /// Unsubscribes from the closing window so it no longer references this view model, then
        /// re-enables opening letter windows.
        /// </summary>
        private void External_window_OnShutdown(object sender, Guid e)
        {
			var w = sender as IExternalWindow;
			if(w!=null)
            {
				w.OnShutdown -= External_window_OnShutdown;
            }
			CanOpenMultipleLetterWindows = true;
		}

        /// <summary>
        /// Mirrors letters added to the model as unchecked wrappers, taking only the first item of
        /// each Add notification. Other actions leave the wrappers unchanged, and an unknown action
        /// throws.
        /// </summary>
        private void RemarkLettersList_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
				case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
					var letter = e.NewItems[0] as CommonLetter;
					if (letter != null)
					{
						LettersCollection.Add(new KitLetterElement(letter, false));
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
        /// Keeps KitsCollection in step with the model's kits by Id. An Add accepts any kit that is
        /// not archived, and a Remove drops the wrapper with the same Id if one is present.
        /// </summary>
        private void KitsList_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
				case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
					var kit = e.NewItems[0] as CommonProjectKit;
					if (kit != null)
					{
						if (kit.KitStat.Uid != CommonProjectKit.KitStatus.UID.Archived)
						{
							KitsCollection.Add(new ShortKitElement(kit, Model.StagesList.First(stage => stage.Id == kit.IdStage)));
						}
					}
					break;
				case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
					var old_kit = e.OldItems[0] as CommonProjectKit;
					if (old_kit != null)
					{
						if (KitsCollection.Any(element => element.Kit.Id == old_kit.Id))
						{
							var kit_element = KitsCollection.First(element => element.Kit.Id == old_kit.Id);
							KitsCollection.Remove(kit_element);
						}
					}
					break;
				case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
					var new_kit = e.NewItems[0] as CommonProjectKit;
					if (new_kit != null)
					{
						var current_kit = KitsCollection.FirstOrDefault(element => element.Kit.Id == new_kit.Id);
						// A Replace applies only when the kit is already listed and its new status
						// is not archived. The new wrapper is appended at the end, so it loses its
						// sorted position.
						if (new_kit.KitStat.Uid != CommonProjectKit.KitStatus.UID.Archived && current_kit!=null)
						{
							KitsCollection.Remove(current_kit);
							KitsCollection.Add(new ShortKitElement(new_kit, Model.StagesList.First(stage => stage.Id == new_kit.IdStage)));
						}
					}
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
		/// Filters kits by name, ignoring case, by setting IsVisible instead of removing items.
		/// With spaces, a kit stays visible only if its name contains every word: for "plan ar",
		/// "Plan AR-1" shows and "Plan KZh" hides. Blank text shows all kits again.
		/// </summary>
		private void SearchingInKits(string search_in_kits)
        {
            if (!string.IsNullOrWhiteSpace(search_in_kits))
            {
                if (search_in_kits.Length > 0)
                {
                    foreach (var kit in KitsCollection)
                    {
                        if (search_in_kits.Contains(' '))
                        {
                            foreach (var word in search_in_kits.Split(' '))
                            {
                                // Visibility becomes true after each matching word and false with
                                // a break on the first miss, so it ends true only when all words
                                // match. Double spaces give empty words, which every name
                                // contains.
                                if (!kit.Kit.Name.ToLower().Contains(word.ToLower()))
                                {
                                    kit.IsVisible = false;
                                    break;
                                }
                                else
                                {
                                    kit.IsVisible = true;
                                }
                            }
                        }
                        else
                        {
                            kit.IsVisible = !string.IsNullOrEmpty(kit.Kit.Name) && kit.Kit.Name.ToLower().Contains(search_in_kits.ToLower());
                        }
                    }
                }
            }
            else
            {
                foreach (var item in KitsCollection)
                    if (!item.IsVisible) item.IsVisible = true;
            }
        }
		/// <summary>
		/// Applies the same word-by-word, case-insensitive filter as SearchingInKits to each
		/// letter's Theme.
		/// </summary>
		private void SearchingInMails(string search_in_mails)
        {
			if (!string.IsNullOrWhiteSpace(search_in_mails))
			{
				if (search_in_mails.Length > 0)
				{
					foreach (var letter in LettersCollection)
					{
						if (search_in_mails.Contains(' '))
						{
							foreach (var word in search_in_mails.Split(' '))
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
							letter.IsVisible = letter.Mail.Theme.ToLower().Contains(search_in_mails.ToLower());
						}
					}
				}
			}
			else
			{
				foreach (var item in LettersCollection)
					if (!item.IsVisible) item.IsVisible = true;
			}
		}

		protected override bool CanAccept()
		{
			return true;
		}

		protected override void Accept()
		{
			Dispose();
			SetResult(true);
		}

		protected override void Cancel()
		{
			Dispose();
			SetResult(false);
		}

		/// <summary>
		/// Detaches both model handlers. Accept and Cancel call it, so a closed dialog no longer
		/// mirrors model changes.
		/// </summary>
		public void Dispose()
		{
			Model.KitsList.CollectionChanged -= KitsList_CollectionChanged;
			Model.RemarkLettersList.CollectionChanged -= RemarkLettersList_CollectionChanged;
		}
	}
}
