/*
 * Lets the user edit a project's top-level stages in a dialog. Stages are loaded from the
 * project's logic, then added, reordered and deleted locally, and the whole list is sent back on
 * accept. Two pieces of state are shared between the methods: the stage list, and the hash code of
 * each stage captured at load time. CanAccept compares the list against those hash codes to decide
 * whether anything changed. Moving and deleting renumber every stage so its 1-based order number
 * follows its position in the list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ClientCommand;
using ClientDialogControl.Extentions;
using ClientExtensions.Helpers;
using ClientLogic;
using ClientLogic.PublicLogic;
using ClientProjects.CommonItems;
using Extensions;
using Extensions.CommonTypes.ProjectType;

namespace ClientProjects.Dialogs.ViewModels
{
	public sealed class DialogAddEditStageViewModel : PrismDialogBase
	{
		public DialogAddEditStageViewModel()
		{
			DesiredSizePercentage = new Tuple<double, double>(40, 90);
			Stages = new ObservableCollection<ValidableStageElement>();

			AcceptAsyncCommand = new AsyncCommand(async o => await SetStagesAsync(), o => CanAccept());
			// Order numbers are bytes, so adding is enabled only while the stage count is at most
			// byte.MaxValue (255).
			AddStageCommand = new SyncCommand(AddStage, () => Stages.Count <= byte.MaxValue);
			MoveUpCommand = new SyncCommand<byte>(MoveUp);
			MoveDownCommand = new SyncCommand<byte>(MoveDown);
			DeleteStageCommand = new SyncCommand<ValidableStageElement>(DeleteStageAsync);
		}

		private ProjectElement project;
		/// <summary>
		/// Holds the hash codes of the stages in list order, captured at the end of GetStagesAsync;
		/// CanAccept compares each position against it to detect edits, moves, additions and
		/// removals.
		/// </summary>
		private int[] hashes;

		public ProjectElement Project { get => project; set => SetProperty(ref project, value); }
		public ObservableCollection<ValidableStageElement> Stages { get; set; }

		public SyncCommand AddStageCommand { get; }
		public SyncCommand<ValidableStageElement> DeleteStageCommand { get; }
		public SyncCommand<byte> MoveUpCommand { get; }
		public SyncCommand<byte> MoveDownCommand { get; }

		private async Task GetStagesAsync()
		{
			Stages.Clear();
			CommonProjectStage[] project_stages = await ClientExceptionHandler.HandleMethodExceptions(Project.project_info_logic.GetStagesAsync(CancellationToken.None, false));
			for (int i = 0; i < project_stages.Length; i++)
			{
				// Only stages without a parent are listed, and a stage whose Id is already in the
				// list is skipped, so a stage repeated in the response appears once.
				if (!project_stages[i].IdParent.HasValue && !Stages.Any(element => element.Stage.Id == project_stages[i].Id))
				{
					Stages.Add(new ValidableStageElement(project_stages[i], Project.Project.CreationDate, project_stages[i].OrderNumber));
				}
			}
			// These hash codes are captured again on every load, so reloading through UpdateAsync
			// makes the freshly loaded list count as unchanged.
			hashes = new int[Stages.Count];
			for (int i = 0; i < Stages.Count; i++)
			{
				hashes[i] = Stages[i].GetHashCode();
			}
		}

		private void AddStage()
		{
			// A new stage gets one more than the highest order number rather than the count:
			// orders 1, 2, 5 give 6, and an empty list gives 1. Its stage is null, so
			// SetStagesAsync sends a null Id for it.
			byte order_number = Stages.Count > 0 ? Stages.Max(element => element.OrderNumber) : (byte)0;
			order_number++;
			Stages.Add(new ValidableStageElement(null, Project.Project.CreationDate, order_number));
		}

		private void MoveUp(byte order_number)
		{
			// The 1-based order number is used as position + 1, so moving stage 3 up calls Move(2,
			// 1); UpdateOrder then renumbers every stage so that relation holds after each move.
			if (order_number == 1) { return; }
			Stages.Move(order_number - 1, order_number - 2);
			UpdateOrder();
		}

		private void MoveDown(byte order_number)
		{
			// The last stage cannot move down; moving stage 2 of 4 down calls Move(1, 2).
			if (order_number == Stages.Count) { return; }
			Stages.Move(order_number - 1, order_number);
			UpdateOrder();
		}

		private async void DeleteStageAsync(ValidableStageElement validable_stage_element)
		{
			bool? dialog_result = await LANROTODialog.Instace.PrismDialogLogic.ShowConfirmationBlackDialog($"Удалить этап {validable_stage_element.StageName}?", CancellationToken.None, "Внимание", "Удалить", "Отмена");
			// Only an explicit confirmation deletes; a false or null result leaves the list
			// unchanged.
			if (dialog_result.HasValue && dialog_result.Value)
			{
				// The stage is matched by order number, and the remaining stages are renumbered
				// afterwards, so deleting stage 2 of 3 turns the old stage 3 into stage 2.
				ValidableStageElement removed_stage = Stages.SingleOrDefault(element => element.OrderNumber == validable_stage_element.OrderNumber);
				if (removed_stage is null) { return; }
				Stages.Remove(removed_stage);
				if (!Stages.Any()) { return; }
				UpdateOrder();
			}
		}

		private void UpdateOrder()
		{
			for (int i = 0; i < Stages.Count; i++)
			{
				Stages[i].SetOrderNumber(Convert.ToByte(i + 1));
			}
		}

		private async Task SetStagesAsync()
		{
			// Names are grouped case-insensitively, so "Design" and "design" count as the same
			// name; if any name occurs more than once, one with the highest count is reported and
			// nothing is sent or closed.
			Dictionary<string, int> result = Stages.GroupBy(stage => stage.StageName.ToLower()).ToDictionary(stage => stage.Key, stage => stage.Count());

			int max = result.Values.Max();
			if (max > 1)
			{
				string stage_name = result.First(s => s.Value == max).Key;
				await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog($"Обнаружены стадии с одинаковым именем: \"{stage_name}\"", CancellationToken.None, "Внимание");
				return;
			}

			// Each stage becomes a CommonProjectStage carrying its existing Id (null for new
			// stages), its current order number and a name with whitespace trimmed.
			CommonProjectStage[] updated_stages = Stages.Select(stage_item => new CommonProjectStage(stage_item.Stage?.Id, stage_item.OrderNumber, stage_item.StartDate!.Value,
				stage_item.EndDate, StringHelper.TrimWhiteSpaces(stage_item.StageName))).ToArray();

			// If the logic reports that stages cannot be edited, the dialog stays open and nothing
			// is sent.
			if (!await Project.project_info_logic.CanEditStagesAsync(CancellationToken.None)) { return; }

			// Not-started projects are saved through ManageEditStagesAsync and in-progress ones
			// through SetStagesAsync; for any other status no call is made, and Accept still runs.
			if (Project.Project.ProjectStatus.ProjectStatus == Extensions.Enums.BackEnd.ProjectStatuses.NoStarted)
			{
				await ClientExceptionHandler.HandleMethodExceptions(Project.project_info_logic.ManageEditStagesAsync(updated_stages, CancellationToken.None));
			}
			if (Project.Project.ProjectStatus.ProjectStatus == Extensions.Enums.BackEnd.ProjectStatuses.InProgrss)
			{
				await ClientExceptionHandler.HandleMethodExceptions(Project.project_info_logic.SetStagesAsync(updated_stages, CancellationToken.None));
			}
			Accept();
		}

		public async Task UpdateAsync()
		{
			await GetStagesAsync();
		}

		protected override bool CanAccept()
		{
			//Если не добавили этапы
			if (Stages.Count == 0)
			{
				return false;
			}
			//Если есть ошибки у одного из этапов
			if (Stages.Any(s => s.IsHasError))
			{
				return false;
			}
			//Если кол-во этапов отличается
			if (Stages.Count != hashes.Length)
			{
				return true;
			}
			//Если один из элементов был изменен или перемещен
			for (int i = 0; i < Stages.Count; i++)
			{
				// Hash codes are compared position by position, so a reorder counts as a change
				// whenever the moved stages' hash codes differ.
				if (Stages.ElementAt(i).GetHashCode() != hashes[i])
				{
					return true;
				}
			}
			return false;
		}

		protected override void InitializeContent()
		{
			Project = Parameters.GetValue<ProjectElement>("Object1");
			Title = $"Этапы проекта";

			// Loading runs without being awaited, so InitializeContent returns before the stages
			// arrive.
			GeneralClass.ForgetSafely(GetStagesAsync());
		}
	}
}
