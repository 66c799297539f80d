/*
 * Runs a dialog in which the user lists one or more new kits, each with a code and a name, to
 * insert at a chosen index inside one stage of the project. The constructor seeds the list with
 * one empty entry for that stage and wires commands that add, clear or remove, and reorder
 * entries. On Accept, CreateKitsAsync first rejects codes repeated in the list or already used by
 * the stage's kits. It then shifts the stage's kits at or after the target index by the number of
 * new kits and creates the new kits one by one at consecutive indexes. The dialog completes with
 * true only after every coded entry is created; Cancel completes it with false.
 */
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;

using ClientCommand;

using ClientExtensions;
using ClientExtensions.Helpers;
using ClientExtensions.Models;

using ClientLogic;

using ClientUserControls.AbstractClasses;
using ClientUserControls.Models.ProjectManager.ProjectControl;

using Extensions.CommonTypes.ProjectKit;
using Extensions.Exceptions.Net;

using ReactiveUI;

namespace ClientUserControls.ViewModels.Dialog.ProjectControl
{
    /// <summary>
    /// Диалог создания комплекта в выбранном этапе.
    /// </summary>
    public class DialogCreateKitInSpecifiedPlaceViewModel : DialogBaseAsync<bool>
    {
        #region Поля
        /// <summary>
        /// Dialog size, filled in the constructor from SetDialogWindowSizeHelper called with 80.
        /// </summary>
        private double window_width;
        private double window_height;

        /// <summary>
        /// Blocks a second creation while one is running; both Accept and CreateKitsAsync lower it.
        /// </summary>
        private bool can_accept_changes;
        #endregion


        #region Свойства

        /// <summary>
        /// Лист информации комплектов.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<ShortKitElement> FreshKitsCollection { get; set; }

        public double WindowWidth { get => window_width; set => this.RaiseAndSetIfChanged(ref window_width, value); }
        public double WindowHeight { get => window_height; set => this.RaiseAndSetIfChanged(ref window_height, value); }


        /// <summary>
        /// Модель.
        /// </summary>
        internal ProjectControlModel Model { get; set; }

        /// <summary>
        /// Индекс, по которому должен создасться новый комплект.
        /// </summary>
        ushort TargetIndex { get; set; }

        /// <summary>
        /// Идентификатор этапа, куда внедряется комплект.
        /// </summary>
        int StageId { get; }

        /// <summary>
        /// Можно ли принять изменения.
        /// </summary>
        public bool CanAcceptChanges { get => can_accept_changes; set => this.RaiseAndSetIfChanged(ref can_accept_changes, value); }

        #endregion


        #region Команды

        /// <inheritdoc cref="SyncCommand" />
        /// <summary>
        ///   Создать еще комплект.
        /// </summary>
        public SyncCommand CreateNewKitCommand { get; }

        /// <summary>
        /// Удалить комплект.
        /// </summary>
        public SyncCommand<ShortKitElement> DeleteNewKitCommand { get; }

        /// <summary>
        /// Переместить на позицию вверх.
        /// </summary>
        public SyncCommand<ShortKitElement> MoveUpNewKitCommand { get; }

        /// <summary>
        /// Переместить на позицию вниз.
        /// </summary>
        public SyncCommand<ShortKitElement> MoveDownNewKitCommand { get; }

        #endregion


        #region Конструкторы

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="kit_index">Выбранный индекс комплекта.</param>
        /// <param name="stage_id">Идентификатор этапа, куда создается комплект.</param>
        /// <param name="model">Выбранный вид проекта.</param>
        /// <param name="dialog_base_data">Базовые данные диалога.</param>
        public DialogCreateKitInSpecifiedPlaceViewModel(ushort kit_index, int stage_id, object model, DialogBaseData dialog_base_data)
            : base(dialog_base_data)
        {
            CanAcceptChanges = true;
            StageId = stage_id;

            // The helper returns the width as the first tuple item and the height as the second.
            var sizes = SetDialogWindowSizeHelper.SetDialogWindowSize(80);

            WindowWidth = sizes.Item1;
            WindowHeight = sizes.Item2;

            // The model is expected to be a ProjectControlModel whose StagesList contains
            // stage_id, since the first entry is built from that stage.
            Model = model as ProjectControlModel;
            FreshKitsCollection = new System.Collections.ObjectModel.ObservableCollection<ShortKitElement>()
            {
                new ShortKitElement(Model.StagesList.First(stage => stage.Id == StageId), "", "")
            };
            
            TargetIndex = kit_index;
            
            CreateNewKitCommand = new SyncCommand(() =>
            {
                // Each added entry starts with an empty code and name in the same stage.
                FreshKitsCollection.Add(new ShortKitElement(Model.StagesList.First(stage => stage.Id == stage_id), "", ""));
            });

            DeleteNewKitCommand = new SyncCommand<ShortKitElement>((kit) =>
            {
                // если в коллекции больше одного комплекта
                // то мы можем удалить объект из коллекции
                if (FreshKitsCollection.Count > 1)
                    FreshKitsCollection.Remove(kit);
                else
                    // иначе мы оставляем одну плитку на месте, и удаляем информацию в ней
                {
                    kit.Code = "";
                    kit.Name = "";
                }
            });

            // Moves an entry one place up; the can-execute check disables it for the first entry,
            // so index - 1 is never negative.
            MoveUpNewKitCommand = new SyncCommand<ShortKitElement>(kit =>
            {
                var index = FreshKitsCollection.IndexOf(kit);
                FreshKitsCollection.Move(index, index - 1);
            },
            kit => FreshKitsCollection.IndexOf(kit) > FreshKitsCollection.IndexOf(FreshKitsCollection.First()));

            // Moves an entry one place down; the can-execute check disables it for the last entry,
            // so index + 1 stays inside the list.
            MoveDownNewKitCommand = new SyncCommand<ShortKitElement>(kit =>
            {
                var index = FreshKitsCollection.IndexOf(kit);
                FreshKitsCollection.Move(index, index + 1);
            },
            kit => FreshKitsCollection.IndexOf(kit) < FreshKitsCollection.IndexOf(FreshKitsCollection.Last()));
        }

        #endregion


        #region Методы

        /// <summary>
        /// Создание комплектов
        /// </summary>
        /// <returns>Результат создания комплекта. False при ошибке создания, True - комплект создался.</returns>
        private async Task<bool> CreateKitsAsync()
        {
            // Each entry's code is compared as typed, before trimming, with every other entry's
            // code. IndexOf skips the entry itself, and the first repeated code stops creation
            // with a warning.
            foreach (var short_kit_element in FreshKitsCollection)
            {
                var index = FreshKitsCollection.IndexOf(short_kit_element);
                if (FreshKitsCollection.Any(element => FreshKitsCollection.IndexOf(element) != index && element.Code == short_kit_element.Code))
                {
                    await LANROTODialog.Instace.DialogCommonLogic.ShowInformationAsync(
                        ClientExtensions.Types.DialogControlName.DialogSpecifiedKit,
                        new DialogBaseData(
                            "Предупреждение",
                            "Нельзя создавать комплекты с одинаковыми шифрами в одном этапе",
                            "Ок"));
                    return false;
                }
            }

            // Gathers the codes of this stage's existing kits that match a new entry, each quoted
            // on its own line, so one warning lists every clash.
            var existed_kits = string.Empty;
            foreach (var kit in Model.KitsList.Where(kit => kit.IdStage == StageId))
            {
                var short_kit_element = FreshKitsCollection.FirstOrDefault(element => element.Code == kit.Code);

                if (short_kit_element != null)
                {
                    existed_kits += "\"" + short_kit_element.Code + "\"" + System.Environment.NewLine;
                }
            }

            if (!string.IsNullOrWhiteSpace(existed_kits))
            {
                await LANROTODialog.Instace.DialogCommonLogic.ShowInformationAsync(
                                ClientExtensions.Types.DialogControlName.DialogSpecifiedKit,
                                new DialogBaseData(
                                    "Предупреждение",
                                    "Комплекты с такими шифрами уже существуют: " + System.Environment.NewLine + existed_kits,
                                    "Ок"));
                return false;
            }

            // From this point the server is changed; Accept raises the flag again once creation
            // ends.
            CanAcceptChanges = false;

            //MAIN_KIT комплектам всегда ставится 1 индекс.
            var ind = TargetIndex < 10000 ? TargetIndex : (ushort)1;

            // Each existing kit of the stage at or after the insertion index is shifted by the
            // number of entries that have a code. For example, inserting 2 kits at index 3 moves
            // kits at 3, 4 and 5 to 5, 6 and 7.
            var renumbered = new List<RenumberingKitValue>();
            var common_kits = Model.KitsList.Where(kit => kit.IdStage == StageId);
            foreach (CommonProjectKit common_kit in common_kits)
            {
                if (common_kit.IndexNumber >= ind)
                {
                    ushort current_index = common_kit.IndexNumber;
                    current_index += (ushort)FreshKitsCollection.Count(element => !string.IsNullOrWhiteSpace(element.Code));

                    renumbered.Add(new RenumberingKitValue(RenumberingKitValue.EType.Kit, common_kit.Id, current_index));
                }
            }

            // The renumbering goes out in one call before any kit is created, so the target
            // indexes are free when creation starts.
            if (renumbered.Any())
            {
                await Model.kit_logic.RenumberingKitsAsync(renumbered.ToArray());
            }

            // A refused set gives the shifted sets back the places of the sets not created, so the
            // numbering keeps no gap and a retry shifts them from where they were.
            var end = ind + FreshKitsCollection.Count(element => !string.IsNullOrWhiteSpace(element.Code));
            // The local function captures ind, which the loop increments, so end - ind is the
            // number of kits not yet created when a fault hits. With 2 kits at index 3, a failure
            // on the second leaves ind at 4 and end at 5, so kits at 5, 6 and 7 move back to 4, 5
            // and 6.
            async Task GiveBackPlacesAsync()
            {
                if (renumbered.Any())
                    await Model.kit_logic.RenumberingKitsAsync(renumbered.Select(value => new RenumberingKitValue(value.Type, value.IdKit, (ushort)(value.Index - (end - ind)))).ToArray());
            }

            // Entries with a blank code are skipped here and left out of the counts above, so they
            // take no index.
            foreach (var element in FreshKitsCollection.Where(element => !string.IsNullOrWhiteSpace(element.Code)))
            {
                try
                {
                    // Sets are created in collection order with consecutive indexes. If creation
                    // fails part way, the sets already created stay in place.
                    await Model.kit_logic.CreateProjectKitAsync(element.Stage.Id.Value, element.Code.Trim(), element.Name.Trim(), ind);
                    ind++;
                }
                catch (FaultException<AccessDeniedException> ex)
                {
                    // Each handled fault restores the numbering, shows the server's message and
                    // reports failure; for a duplicate file the failing code is added to the
                    // message.
                    await GiveBackPlacesAsync();
                    await LANROTODialog.Instace.DialogCommonLogic.ShowInformationAsync(
                        ClientExtensions.Types.DialogControlName.DialogSpecifiedKit,
                        new DialogBaseData(
                            "Предупреждение",
                            ex.Message,
                            "Ок"));
                    return false;
                }
                catch (FaultException<FileAlreadyExistException> ex)
                {
                    await GiveBackPlacesAsync();
                    await LANROTODialog.Instace.DialogCommonLogic.ShowInformationAsync(
                    ClientExtensions.Types.DialogControlName.DialogSpecifiedKit,
                    new DialogBaseData(
                        "Предупреждение",
                        ex.Message + " (Шифр: " + element.Code + ")",
                        "Ок"));
                    return false;
                }
                catch (FaultException<KitDoesNotAllowThisActionException> ex)
                {
                    await GiveBackPlacesAsync();
                    await LANROTODialog.Instace.DialogCommonLogic.ShowInformationAsync(
                    ClientExtensions.Types.DialogControlName.DialogSpecifiedKit,
                    new DialogBaseData(
                        "Предупреждение",
                        ex.Message,
                        "Ок"));
                    return false;
                }
            }

            return true;
        }
        #endregion


        #region Переопределяемые методы

        /// <summary>
        /// Accepting needs kit editing rights, a code in every entry and no validation errors on
        /// any entry.
        /// </summary>
        protected override bool CanAccept() => Model.CanEditKit && FreshKitsCollection.All(element => !string.IsNullOrWhiteSpace(element.Code)) && FreshKitsCollection.All(element => !element.HasErrors);

        /// <summary>
        /// The flag prevents a second run while creation is in progress and is raised again
        /// afterwards, so the user can retry after a warning.
        /// </summary>
        protected override async void Accept()
        {
            if (CanAcceptChanges)
            {
                CanAcceptChanges = false;

                var creation_result = await CreateKitsAsync();

                CanAcceptChanges = true;

                if (creation_result == false)
                    return;

                SetResult(true);
            }
        }

        /// <summary>
        /// Cancelling completes the dialog with false without calling the server.
        /// </summary>
        protected override void Cancel() => SetResult(false);
        #endregion
    }
}
