/*
 * Dialog that lists earlier versions of a file or folder and lets the user pick which ones to
 * restore under new names. InitializeContent reads the entry from "Object1" and the versions from
 * "Array1", and wraps each version in a FileEditInfoViewModel. The search box goes through a timer
 * interrupter: StartSearchCommand restarts the timer, and when it fires, StartSearchAsync hides
 * the rows that do not match. Accept turns every IsSelected row into an id → new-name pair and
 * returns them as "Array1".
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

using Prism.Services.Dialogs;

using ClientCommand;

using ClientDialogControl.Extentions;

using ClientExtensions.Helpers.Timers.ActionInterrupters;

using ClientLogic;

using Extensions;
using Extensions.CommonTypes.FileType;
using Extensions.CommonTypes.ProjectType;

using ClientUserControls.ViewModels.Dialog.TALDANEX;
using System.IO;

namespace ClientUserControls.ViewModels.Dialog
{
	public sealed class DialogRestorePreviousVersionViewModel : PrismDialogBase
	{
		#region Фиелды
		private FileEditInfoViewModel selected_entry;
		private string search_text;
		private bool is_loading;
		/// <summary>
		/// Debounce timer created in the constructor; its tick runs StartSearchAsync, which stops
		/// the timer again.
		/// </summary>
		private readonly ITimerActionInterrupter interrupter;
		private string message;
		#endregion

		#region Свойства


		public ObservableCollection<FileEditInfoViewModel> Entries { get; set; }
		public FileEditInfoViewModel SelectedEntry
		{
            get => selected_entry;
			set => SetProperty(ref selected_entry, value);
		}

		public bool IsLoading
		{
            get => is_loading;
			set => SetProperty(ref is_loading, value);
		}
		public string SearchText
		{
            get => search_text;
			set => SetProperty(ref search_text, value);
		}
		public string Message
		{
            get => message;
			set => SetProperty(ref message, value);
		}
		#endregion

		#region Команды
		public SyncCommand<object> SelectEntryForRestoreCommand { get; }
		public SyncCommand StartSearchCommand { get; }
		#endregion



		public DialogRestorePreviousVersionViewModel()
		{
			// The interval is 0.5 ms; each StartSearchCommand call restarts it instead of
			// searching directly.
			interrupter = TimerActionInterrupter.GetDispatcherTimerActionInterrupter(async () => await StartSearchAsync(),
				TimeSpan.FromMilliseconds(0.5));
			Entries = new ObservableCollection<FileEditInfoViewModel>();

			SelectEntryForRestoreCommand = new SyncCommand<object>
			(
				models =>
				{
					var list = new List<FileEditInfoViewModel>();
					if (models is System.Collections.IEnumerable enumerable)
					{
						foreach (var item in enumerable)
						{
							if (item is FileEditInfoViewModel model)
							{
								list.Add(model);
							}
						}
					}
					// Intersect and Except compare by reference, because FileEditInfoViewModel
					// does not override Equals. As a result, only the exact row objects passed in
					// become selected.
					foreach (var restore_info in Entries.Intersect(list))
					{
						restore_info.IsSelected = true;
					}
					foreach (var restore_info in Entries.Except(list))
					{ 
						restore_info.IsSelected = false;
					}
				}
			);
			StartSearchCommand = new SyncCommand(() => interrupter.StartOrRestartTimer());

			AcceptAsyncCommand = new AsyncCommand(async _ =>
			{
				var result = new Dictionary<int, string>();
				// Dictionary.Add throws if two selected rows share an Id.
				foreach (var info_view_model in Entries.Where(model => model.IsSelected))
				{
					if (info_view_model.FileEditInfo.FileSystemEntry.IsDirectory)
					{
						// Folder name example: "Docs" edited on a given date at 14:30 becomes
						// "Docs (Восстановлено от <date> 14-30) " followed by four random
						// characters. The colon becomes "-" because Windows file names cannot
						// contain ':'.
						result.Add(info_view_model.FileEditInfo.FileSystemEntry.Id.Value,
							info_view_model.FileEditInfo.FileSystemEntry.Name + " (Восстановлено от "
							+ info_view_model.FileEditInfo.FileSystemEntry.EditDateTimeLocal.ToShortDateString() + " " +
							info_view_model.FileEditInfo.FileSystemEntry.EditDateTimeLocal.ToShortTimeString().Replace(":", "-") + ") "
							+ Path.GetRandomFileName().Remove(4));
					}
					else
					{
						// Files are split so the suffix goes before the extension, e.g. "a.txt"
						// becomes "a (Восстановлено от …) xxxx.txt".
						var name = Path.GetFileNameWithoutExtension(info_view_model.FileEditInfo.FileSystemEntry.Name);
						var extension = Path.GetExtension(info_view_model.FileEditInfo.FileSystemEntry.Name);
						result.Add(info_view_model.FileEditInfo.FileSystemEntry.Id.Value,
							name + " (Восстановлено от "
							+ info_view_model.FileEditInfo.FileSystemEntry.EditDateTimeLocal.ToShortDateString() + " " +
							info_view_model.FileEditInfo.FileSystemEntry.EditDateTimeLocal.ToShortTimeString().Replace(":", "-") + ") "
							+ Path.GetRandomFileName().Remove(4) + extension);
					}
				}
				Accept(new DialogParameters
				{
					{
						"Array1", result
                    }
				});
			}, a => CanAccept());
			CancelAsyncCommand = new AsyncCommand(async _ =>
			{
				Cancel();
			});
		}

		private async Task StartSearchAsync()
		{
			// The one-millisecond delay makes the rest of the method run as a continuation instead
			// of inside the timer tick.
			await Task.Delay(1);
			if (interrupter is null)
			{
				return;
			}
			interrupter.StopTimer();
			// An empty or whitespace query shows every row again.
			if (string.IsNullOrWhiteSpace(SearchText))
			{
				for (int i = 0, count = Entries.Count; i < count; i++)
				{
					Entries[i].IsVisible = true;
				}
			}
			else
			{
				for (int i = 0, count = Entries.Count; i < count; i++)
				{
					// Case-insensitive substring match on the name only: "REP" matches
					// "report.docx".
					Entries[i].IsVisible = Entries[i].FileEditInfo.FileSystemEntry.Name.ToLower().Contains(SearchText.ToLower());
				}
			}
		}

		protected override bool CanAccept()
		{
			return SelectedEntry is not null;
		}


		protected override void InitializeContent()
		{
			IsLoading = true;
			// Requires the caller to pass "Object1" as a CommonFileSystemEntry; its IsDirectory
			// picks the title and its Name becomes Message.
			var info = Parameters.GetValue<CommonFileSystemEntry>("Object1");
			Title = info.IsDirectory ? "Предыдущие версии в папке" : "Предыдущие версии";
			Message = info.Name;
			var infos = Parameters.GetValue<CommonFileEditInfo[]>("Array1");
			// Throws if "Array1" is missing, because the loop needs a non-null array.
			foreach (var edit_info in infos)
			{
				Entries.Add(new FileEditInfoViewModel(edit_info));
			}
			IsLoading = false;

		}
	}
}
