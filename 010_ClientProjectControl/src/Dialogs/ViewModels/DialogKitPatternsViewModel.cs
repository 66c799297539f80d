/*
 * A Prism dialog view model that lets the user load kit template files (.sdptpl) into project
 * stages and save a stage's kits to such a file. InitializeContent takes a ProjectControlModel
 * from the dialog parameters and builds one StageDataHolder per stage, listing that stage's kits
 * as save candidates. Tab index 0 is the loading side and 1 the saving side. The selection, tab
 * and browse handlers switch PatternPath between the selected stage's LoadingPath and SavingPath,
 * then ask every holder to refresh through ElementSelected. Model is assigned only in
 * InitializeContent, so the commands that use it depend on that step having succeeded.
 */
using ClientCommand;
using ClientLogic;
using ClientLogic.PublicLogic;
using ClientProjectControl.CommonItems;
using ClientProjectControl.Models;
using Extensions.CommonTypes.ProjectKit;
using Extensions.CommonTypes.ProjectType;
using static Extensions.LocalSettingsModels.ProjectControlTableSettingsV3;
using Microsoft.Win32;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using ClientDialogControl.Extentions;
using ClientUserControls.ViewModels.Dialog.ProjectControl;
using ClientExtensions.Helpers.Collections;

namespace ClientProjectControl.Dialogs.ViewModels
{
	public class DialogKitPatternsViewModel: PrismDialogBase
	{
		#region Properties

		/// <summary>
		/// Assigned in InitializeContent; SetPatternsWidth, SavePattern, LoadPatterns and
		/// GetPatternAsync all dereference it without a null check.
		/// </summary>
		private ProjectControlModel Model { get; set; }
		bool can_user_create_kits = false;

		public bool CanUserCreateKits
		{
			get => can_user_create_kits;
			set => SetProperty(ref can_user_create_kits, value);
		}

		ObservableCollection<StageDataHolder> kits_stages;

		public ObservableCollection<StageDataHolder> KitsStages
		{
			get => kits_stages;
			set => SetProperty(ref kits_stages, value);
		}

		StageDataHolder selected_stage;

		public StageDataHolder SelectedStage
		{
			get => selected_stage;
			set => SetProperty(ref selected_stage, value);
		}

		/// <summary>
		/// 0 selects the load tab and 1 the save tab; any other value makes the switch-based
		/// handlers do nothing.
		/// </summary>
		int selected_tab_index;
		public int SelectedTabIndex
		{
			get => selected_tab_index;
			set => SetProperty(ref selected_tab_index, value);
		}

		string pattern_path;

		public string PatternPath
		{
			get => pattern_path;
			set => SetProperty(ref pattern_path, value);
		}

		double stages_list_width;
		public double StagesListWidth
		{
			get => stages_list_width;
			set => SetProperty(ref stages_list_width, value);
		}

		#endregion

		#region Commands

		public SyncCommand StageSelectionChangedCommand { get; }
		public IAsyncCommand OpenBrowserCommand { get; }
		public IAsyncCommand LoadPatternsCommand { get; }
		public IAsyncCommand SavePatternCommand { get; }
		public SyncCommand TabChangedCommand { get; }
		public SyncCommand<double> SetPatternsWidthCommand { get; }
		public SyncCommand<bool?> AllSelectionChangedCommand { get; }

		#endregion

		public DialogKitPatternsViewModel()
		{
			KitsStages = new ObservableCollection<StageDataHolder>();
			DesiredSizePercentage = new Tuple<double, double>(60, 80);
			StageSelectionChangedCommand = new SyncCommand(StageSelectionChanged);
			OpenBrowserCommand = new AsyncCommand(async (_) => await OpenBrowser(), null);
			TabChangedCommand = new SyncCommand(TabChanged);
			AllSelectionChangedCommand = new SyncCommand<bool?>(AllSelectionChanged);
			// Load and save can run only when a stage is selected and its holder reports that the
			// operation is possible.
			LoadPatternsCommand = new AsyncCommand(async (_) => await LoadPatterns(), (d) => SelectedStage != null && SelectedStage.CanLoadPattern);
			SavePatternCommand = new AsyncCommand(async (_) => await SavePattern(), (d) => SelectedStage != null && SelectedStage.CanSavePattern);

			SetPatternsWidthCommand = new SyncCommand<double>(SetPatternsWidth);
		}

		/// <summary>
		/// Writes the width into the current settings so that InitializeContent can restore it the
		/// next time the dialog opens.
		/// </summary>
		private void SetPatternsWidth(double width)
		{
			ProjectControlSettingsArgs current_settings = Model.GetCurrentSettings();
			current_settings.PatternsStagesListWidth = width;
			Model.SaveSettings(current_settings);
		}

		private async Task SavePattern()
		{
			// With no destination chosen, the user is asked for a path and file name, and nothing
			// is written.
			if (string.IsNullOrWhiteSpace(PatternPath))
			{
				await LANROTODialog.Instace.PrismDialogLogic.ShowInfoDialog("Выберите путь и наименование сохраняемого файла");
				return;
			}

			// Only the ticked kits of the selected stage's save list go into the template; if none
			// is ticked, an empty array is still passed on.
			CommonProjectKit[] common_project_kits = SelectedStage.SavePatternInfo.Where(element => element.IsSelected).Select(element =>element.Kit).ToArray();
			await ClientExceptionHandler.HandleMethodExceptions(Model.kit_logic.SaveTemplateAsync(common_project_kits, PatternPath, default));

			bool? res = await LANROTODialog.Instace.PrismDialogLogic.ShowConfirmationDialog("Шаблон создан. Открыть папку?", default);

			if (res == true)
			{
				// The folder is found by cutting the file name text out of the path, so
				// "C:\t\a.sdptpl" becomes "C:\t\".
				string directory_path = PatternPath.Replace(System.IO.Path.GetFileName(PatternPath), string.Empty);
				System.Diagnostics.Process.Start("explorer.exe", directory_path);
			}
		}

		private async Task LoadPatterns()
		{
			// Applies templates to every stage flagged IsStageSelected, not just SelectedStage,
			// using each stage's own ticks in its load list.
			foreach (StageDataHolder stage in KitsStages.Where(holder => holder.IsStageSelected))
			{
				// If a stage has no entry here, a message is shown and the loop stops; stages
				// processed earlier keep their applied kits.
				if (!Model.StageIdMaxIndex.TryGetValue(stage.Stage.Id.Value, out int max_index))
				{
					await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog($"Не удалось добавить комплекты в этап. Этап \"{stage.Stage.StageName}\" не найден");
					break;
				}

				CommonProjectKit[] project_kits = stage.LoadPatternInfo
					.Where(element => element.IsSelected)
					.Select(element => element.Kit)
					.ToArray();

				// The stage's current maximum index is passed as index_number after a cast to
				// ushort.
				await ClientExceptionHandler.HandleMethodExceptions(Model.kit_logic.ApplyTemplateAsync(stage.Stage.Id.Value, project_kits, default, index_number: (ushort)max_index));
			}
		}

		private void AllSelectionChanged(bool? state)
		{
			// A null state, as from an indeterminate check box, is ignored.
			if (SelectedStage == null || !state.HasValue)
			{
				return;
			}
			// Ticks or unticks every kit in the list that belongs to the current tab, then lets
			// every holder refresh for that tab.
			switch (SelectedTabIndex)
			{
				case 0:
					foreach (ShortKitElement elem in SelectedStage.LoadPatternInfo)
					{
						elem.IsSelected = state.Value;
					}

					foreach (StageDataHolder holder in KitsStages)
					{
						holder.ElementSelected(0);
					}

					break;

				case 1:
					foreach (ShortKitElement elem in SelectedStage.SavePatternInfo)
					{
						elem.IsSelected = state.Value;
					}

					foreach (StageDataHolder holder in KitsStages)
					{
						holder.ElementSelected(1);
					}

					break;
			}
		}

		/// <summary>
		/// Has the same body as TabChanged: it shows the path stored for the current stage and tab,
		/// then refreshes every holder.
		/// </summary>
		private void StageSelectionChanged()
		{
			if (SelectedStage != null)
			{
				switch (SelectedTabIndex)
				{
					case 0:
						PatternPath = SelectedStage.LoadingPath;

						foreach (StageDataHolder holder in KitsStages)
						{
							holder.ElementSelected(0);
						}

						break;

					case 1:
						PatternPath = SelectedStage.SavingPath;

						foreach (StageDataHolder holder in KitsStages)
						{
							holder.ElementSelected(1);
						}

						break;
				}
			}
		}

		private void TabChanged()
		{
			if (SelectedStage != null)
			{
				switch (SelectedTabIndex)
				{
					case 0:
						PatternPath = SelectedStage.LoadingPath;

						foreach (StageDataHolder holder in KitsStages)
						{
							holder.ElementSelected(0);
						}

						break;

					case 1:
						PatternPath = SelectedStage.SavingPath;

						foreach (StageDataHolder holder in KitsStages)
						{
							holder.ElementSelected(1);
						}

						break;
				}
			}
		}

		/// <summary>
		/// On the load tab, the chosen existing file is read into the selected stage at once; on
		/// the save tab, only the target path is recorded. Cancelling leaves PatternPath unchanged,
		/// but the holders are still refreshed with a null argument.
		/// </summary>
		private async Task OpenBrowser()
		{
			if (SelectedStage == null)
			{
				return;
			}
			if (SelectedTabIndex == 0)
			{
				OpenFileDialog file_browser = new OpenFileDialog()
				{
					Filter = "Файлы шаблонов (*.sdptpl)|*.sdptpl"
				};

				bool? result = file_browser.ShowDialog();
				if (result == true)
				{
					PatternPath = file_browser.FileName;
					SelectedStage.LoadingPath = PatternPath;

					await GetPatternAsync();
				}

			}
			else if (SelectedTabIndex == 1)
			{
				SaveFileDialog file_browser = new SaveFileDialog()
				{
					Filter = "Файлы шаблонов (*.sdptpl)|*.sdptpl"
				};

				bool? result = file_browser.ShowDialog();
				if (result == true)
				{
					PatternPath = file_browser.FileName;
					SelectedStage.SavingPath = PatternPath;
				}
			}

			foreach (StageDataHolder holder in KitsStages)
			{
				holder.ElementSelected(null);
			}
		}

		private async Task GetPatternAsync()
		{
			// The load list is replaced by the file's contents rather than merged with them.
			SelectedStage.LoadPatternInfo.Clear();

			List<CommonProjectKit> kits = new List<CommonProjectKit>(await ClientExceptionHandler.HandleMethodExceptions<CommonProjectKit[]>(Model.kit_logic.LoadTemplateAsync(PatternPath, default)));

			List<ShortKitElement> ordered_list = new List<ShortKitElement>();
			foreach (CommonProjectKit common_project_kit in kits)
			{
				// Every loaded kit is bound to the selected stage and then sorted by KitIndex.
				ordered_list.Add(new ShortKitElement(common_project_kit, SelectedStage.Stage));
			}

			SelectedStage.LoadPatternInfo.AddRange(ordered_list.OrderBy(element => element.KitIndex));
		}

		protected override void InitializeContent()
		{
			// The caller must pass the ProjectControlModel under "Object1"; without it, a message
			// is shown through the dispatcher and the dialog closes with Abort.
			if (!Parameters.TryGetValue("Object1", out ProjectControlModel model))
			{
				Application.Current.Dispatcher.Invoke(async () => await LANROTODialog.Instace.PrismDialogLogic.ShowInfoDialog("Не удалось запустить диалоговое окно. Отсутствует параметр содержащий данные."));
				End(ButtonResult.Abort);
				return;
			}
			else
			{
				Model = model;
			}

			ProjectControlSettingsArgs settings_args = Model.GetCurrentSettings();

			// Any stored width of 100 or less, including an unset 0, falls back to 100; for
			// example 80 becomes 100 while 250 is kept.
			if (settings_args.PatternsStagesListWidth > 100)
			{
				StagesListWidth = settings_args.PatternsStagesListWidth;
			}
			else
			{
				StagesListWidth = 100;
			}

			Title = $"Управление шаблонами комплектов в проекте - {Model.Project.ShortName}";

			CanUserCreateKits = Model.AccessRights.CanUserCreateKits;

			// The local model is the same object just assigned to Model.
			foreach (CommonProjectStage common_project_stage in model.Stages)
			{
				StageDataHolder holder = new StageDataHolder(common_project_stage);
				List<ShortKitElement> ordered_list = new List<ShortKitElement>();

				// Kits are matched to the stage by Id, and empty or obsolete kits are left out, so
				// they can never be saved to a template.
				foreach (ProjectControlKit kit in Model.Kits.Where(kit => kit.Stage.Id == common_project_stage.Id && !kit.IsEmpty && !kit.IsObsolete))
				{
					ordered_list.Add(new ShortKitElement(kit.Kit, common_project_stage));
				}

				holder.SavePatternInfo.AddRange(ordered_list.OrderBy(element => element.KitIndex));
				KitsStages.Add(holder);
			}
		}
	}
}
