/*
 * Backs the placeholder row in each stage where the user types a new kit code and, optionally, a
 * name. The constructor marks the row as Empty, turns off every kit action, copies the edit and
 * create rights from the model and wires the commands. Creating a kit picks the next index in the
 * stage and calls the model's kit logic. It then sets caret flags on the shared model so the view
 * knows which field to focus next.
 */
using ClientCommand;
using ClientUserControls.Models.ProjectManager.ProjectControl;
using ClientExtensions.Models;
using ClientExtensions.Types;
using Extensions;
using Extensions.CommonTypes.ProjectType;
using Extensions.Exceptions.Net;
using Extensions.Logger;
using ClientLogic;
using System;
using System.ComponentModel;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Windows;

namespace ClientUserControls.ViewModels.ProjectManager.ProjectControl
{
    //Строка добавления комплекта к проекту
    public class ProjectControlEmpty : ProjectControlBase
    {
        public IAsyncCommand CreateKitCommand { get; }

        internal ProjectControlEmpty(ProjectControlModel model, CommonProjectStage stage)
            : base(model, stage)
        {
            Type = ProjectControlKitType.Empty;

            // Adding 10000 sorts this row after the stage's real kits, so stage 3 gives 10003.
            // Stage must be non-null here, and a result outside the ushort range makes Convert
            // throw OverflowException.
            KitIndex = Convert.ToUInt16(Stage.OrderNumber + 10000);

            CanTravelToKitFolder = false;
            CanBeDeleted = false;
            CanBeReturned = false;
            CanCreateChange = false;
            CanBeResumed = false;

            CanEditExecutor = false;
            CanEditMatchingUser = false;
            CanDownloadDocumentation = false;
            CanMatchKit = false;

            EditHistoryVisible = false;
            MatchingHistoryVisible = false;

            CanUserEdit = model.CanEditKit;
            CanUserCreate = Model.CanCreateKit;

            CreateKitCommand = new AsyncCommand(async (_) => await CreateKitAsync());
            CancelEditCodeCommand = new SyncCommand(CancelEditCode);
            CancelEditNameCommand = new SyncCommand(CancelEditName);

            this.PropertyChanged += ProjectControlEmpty_PropertyChanged;

        }

        /// <summary>
        /// Keeps EditCodeResultSaved true only while the code box is blank, so a code that is typed
        /// but not yet created counts as unsaved.
        /// </summary>
        private void ProjectControlEmpty_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Code))
            {
                EditCodeResultSaved = string.IsNullOrWhiteSpace(Code);
            }
        }

        private async Task CreateKitAsync()
        {
            // Nothing is sent for a blank code or while validation reports errors, such as a
            // trailing dot or space.
            if (string.IsNullOrWhiteSpace(Code) || HasErrors)
            {
                return;
            }

            try
            {
                ushort index = 0;
                // The new index is one past the stage's recorded maximum: a maximum of 4 gives 5,
                // and a stage with no entry gives 1. Single throws if the stage appears more than
                // once.
                if (Model.StageIdMaxIndex.Any(tuple1 => tuple1.IdStage == Stage.Id.Value))
                {
                    index = Model.StageIdMaxIndex.Single(tuple => tuple.IdStage == Stage.Id).MaxIndex;
                }
                index = (ushort)(index + 1);

                // Without a name the caret moves on to the new kit's name field. With a name it
                // returns to the empty code box for the next kit.
                if (string.IsNullOrWhiteSpace(Name))
                {
                    await Model.kit_logic.CreateProjectKitAsync(Stage.Id.Value, Code.Trim(), index);
                    Model.IsCaretMoveToEmptyCode = false;
                    Model.IsCaretMoveToKitName = true;
                }
                else
                {
                    await Model.kit_logic.CreateProjectKitAsync(Stage.Id.Value, Code.Trim(), Name.Trim(), index);
                    Model.IsCaretMoveToEmptyCode = true;
                    Model.IsCaretMoveToKitName = false;
                }
                Model.IsCaretPositionLocked = false;
            }
            catch (FaultException<AccessDeniedException> ex)
            {
                Log.Instance.ForMethod().Error(ex);

                await LANROTODialog.Instace.DialogCommonLogic.ShowInformationAsync(
                    DialogControlName.OneButton, new DialogBaseData("Предупреждение", ex.Message, "Ок"));
                Code = string.Empty;

            }
            catch (FaultException<FileAlreadyExistException> ex)
            {
                Log.Instance.ForMethod().Error(ex);

                await LANROTODialog.Instace.DialogCommonLogic.ShowInformationAsync(
                    DialogControlName.OneButton, new DialogBaseData("Предупреждение", ex.Message, "Ок"));
                Code = string.Empty;
            }
            catch (FaultException<KitDoesNotAllowThisActionException> ex)
            {
                Log.Instance.ForMethod().Error(ex);

                await LANROTODialog.Instace.DialogCommonLogic.ShowInformationAsync(
                    DialogControlName.OneButton, new DialogBaseData("Предупреждение", ex.Message, "Ок"));
                Code = string.Empty;
            }
        }

        /// <summary>
        /// Both cancel commands first clear the caret flags and then empty their field. For Code,
        /// this also resets EditCodeResultSaved through the change handler.
        /// </summary>
        void CancelEditCode()
        {
            Model.IsCaretMoveToKitName = false;
            Model.IsCaretMoveToEmptyCode = false;
            Code = string.Empty;
        }

        void CancelEditName()
        {
            Model.IsCaretMoveToKitName = false;
            Model.IsCaretMoveToEmptyCode = false;
            Name = string.Empty;
        }
    }
}
