using ClientProjectControl.CommonItems;
using ClientLogic.PublicLogic;
using ClientExtensions.Helpers.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

using static ClientLogic.PublicLogic.ClientExceptionHandler;

using ClientExtensions;

using Extensions.Interfaces.Logic.MainServer;
using Extensions.AbstractClasses;

using ClientWebConverter;

using ClientExtensions.AbstractClasses;

using ClientExtensions.Helpers.Paths;


using Prism.Regions;
using ClientWebConverter.EventArguments;

using ViewModelStates;
using ClientDialogControl.Enums;

namespace ClientProjectControl.Extensions
{
    public partial class ProjectControlMethods
    {
        #region private

        #region public methods

        #region async

        #region region CreateKitAsync
        /// <summary>
        /// Start of the method: ProjectControlMethods.CreateKitAsync
        /// </summary>
        /// <returns>Task</returns>
        public async Task CreateKitAsync(ProjectControlKit kit, int max_kit_index)
        {
            // Nothing is sent when the code is empty; the name is optional and picks which
            // overload runs.
            if (string.IsNullOrEmpty(kit.KitCode) == false)
            {
                if (string.IsNullOrEmpty(kit.KitName) == false)
                {
                    // The cast truncates max_kit_index to 16 bits, so negative or larger values
                    // wrap. On failure the code is cleared so the row reads as not created.
                    await HandleMethodExceptions(Model.kit_logic.CreateProjectKitAsync(kit.Stage.Id.Value, kit.KitCode.Trim(), kit.KitName.Trim(), (ushort)max_kit_index),
                        catch_action_async: async () => { kit.KitCode = string.Empty; });
                }
                else
                {
                    await HandleMethodExceptions(Model.kit_logic.CreateProjectKitAsync(kit.Stage.Id.Value, kit.KitCode.Trim(), (ushort)max_kit_index),
                        catch_action_async: async () => { kit.KitCode = string.Empty; });
                }
            }
        }
        #endregion


        #region region EditKitNameAsync
        // Method: ProjectControlMethods.EditKitNameAsync
        public async Task EditKitNameAsync(ProjectControlKit kit)
        {
            // On failure the edited name is reset to the name last held in Kit.
            await HandleMethodExceptions(
                Model.kit_logic.EditKitNameAsync(kit.Kit.Id, kit.KitName),
                catch_action_async: async () => { kit.KitName = kit.Kit.Name; });
        }
        #endregion


        #region region EditKitPlannedTermAsync
        // Method: ProjectControlMethods.EditKitTermAsync
        public async Task EditKitTermAsync(ProjectControlKit kit)
        {
            // Convert.ToDateTime parses with the current culture; a PlannedDate that does not
            // parse throws here, before the server call, so the rollback below does not run for
            // it.
            DateTime temp = Convert.ToDateTime(kit.PlannedDate);
            // On failure the displayed date falls back to the stored term, in short date format.
            await HandleMethodExceptions(Model.kit_logic.EditPlannedTermAsync(kit.Kit.Id, temp),
                catch_action_async: async () => kit.PlannedDate = kit.Kit.PlannedTerm.ToShortDateString());
        }
        #endregion


        #region region RemoveKitAsync
        /// <summary>
        /// Start of the method: ProjectControlMethods.RemoveKitAsync
        /// </summary>
        /// <returns>Task</returns>
        public async Task RemoveKitAsync()
        {
            await HandleMethodExceptions(Model.kit_logic.RemoveProjectKitAsync(CurrentKit.Kit.Id));
            // Kits is checked after the removal call returns, so this prompt appears only once the
            // collection no longer holds any kit.
            if (Kits.Count == 0)
                Model.kit_prompt.PublishPrompt("Вы удалили все комплекты. Если редактируемый проект построен по блочной структуре, то обязателно загрузите в него исходную спецификацию перед дальнейшими действиями!");
        }
        #endregion

        #region region RestructFreeKitsRestoringAndReplacing
        public async Task RestructFreeKitsRestoringAndReplacing()
        {
            // The whole renumbering loop runs inside one handler with an empty catch, so a failure
            // on one kit stops the rest, and kits already renumbered stay renumbered.
            await HandleMethodExceptions(
                  async () =>
                  {
                      ushort index = 0;
                      // Only kits whose stage id is null count as free; they are renumbered in
                      // their current index order, so relative order is kept.
                      var kits = Kits.Where(item => item.Kit.Stage.Id == null).OrderBy(item => item.KitIndex);

                      foreach (var kit in kits)
                      {
                          index++;

                          // Indexes become 1, 2, 3… without gaps; the server is called only for
                          // kits whose index differs. Example: indexes 2, 5, 6 become 1, 2, 3,
                          // with three calls.
                          if (kit.KitIndex != index)
                              await Model.kit_logic.EditProjectKitIndexAsync(kit.Kit.Id, index);
                      }
                  },
                  catch_action: () => { });
        }
        #endregion



        #region region EditMatchingUsersAsync
        /// <summary>
        /// Start of the method: ProjectControlMethods.EditMatchingUsersAsync
        /// </summary>
        /// <returns>Task</returns>
        public async Task EditMatchingUsersAsync(ProjectControlKit kit, List<ProjectControlUser> new_selected_users)
        {
            ViewModel.NoticeString = "Изменение списков согласующих..";

            await HandleMethodExceptions(
                Model.kit_logic.EditMatchingUsersAsync(kit.Kit.Id, new_selected_users.Select(user => user.User.Id).ToHashSet()),
                catch_action_async: async () => CheckAllUsersVisibility(kit)
                );

            // The notice is cleared even when the call failed, because failures are handled inside
            // HandleMethodExceptions.
            ViewModel.NoticeString = string.Empty;
        }
        #endregion


        #region region ReplaceMatchingUserAsync
        /// <summary>
        /// Start of the method: ProjectControlMethods.ReplaceMatchingUserAsync
        /// </summary>
        /// <returns>Task</returns>
        public async Task ReplaceMatchingUserAsync(ProjectControlKit kit, List<ProjectControlUser> new_selected_users)
        {
            ViewModel.NoticeString = "Замена согласующего..";

            await HandleMethodExceptions(
                Model.kit_logic.ReplaceMatchingUserAsync(kit.Kit.Id, new_selected_users.Select(user => user.User.Id).First()),
                catch_action_async: async () => CheckAllUsersVisibility(kit)
                );

            ViewModel.NoticeString = string.Empty;
        }
        #endregion


        #region region EditExecutorUserAsync
        /// <summary>
        /// Start of the method: ProjectControlMethods.EditExecutorUserAsync
        /// </summary>
        /// <returns>Task</returns>
        public async Task EditExecutorUserAsync(ProjectControlKit kit, List<ProjectControlUser> new_selected_users)
        {
            ViewModel.NoticeString = "Изменение списков исполнителей..";

            await HandleMethodExceptions(
                Model.kit_logic.EditExecutorUserAsync(kit.Kit.Id, new_selected_users.Select(user => user.User.Id).ToHashSet()),
                catch_action_async: async () => CheckAllUsersVisibility(kit)
                );

            ViewModel.NoticeString = string.Empty;
        }
        #endregion

        #endregion

        #endregion

        #endregion
    }
}
