/*
 * Sends kit edits from the project-control screen to the server through Model.kit_logic: creating,
 * renaming, rescheduling, deleting, renumbering stage-less kits, and changing a kit's matching and
 * executor users. Most calls are wrapped in ClientExceptionHandler.HandleMethodExceptions, along
 * with a task_before_catch lambda that puts the kit's bound field back to the value stored in
 * kit.Kit or refreshes user visibility. The user-editing methods show a progress notice in
 * ViewModel.NoticeString and clear it once the handler returns.
 */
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
using Extensions.CommonTypes.ProjectKit;

using ClientWebConverter;

using ClientExtensions.AbstractClasses;



using Prism.Regions;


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
            // An empty or null KitCode means nothing is sent. When KitName is empty, the overload
            // without a name is used.
            if (string.IsNullOrEmpty(kit.KitCode) == false)
            {
                if (string.IsNullOrEmpty(kit.KitName) == false)
                {
                    // The server call is made while the argument list is being built, so
                    // kit.Stage.Id.Value must be set; a null Id throws before the handler gets the
                    // task. Code and name are trimmed, and max_kit_index is narrowed to ushort.
                    // The lambda clears KitCode.
                    await ClientExceptionHandler.HandleMethodExceptions(Model.kit_logic.CreateProjectKitAsync(kit.Stage.Id.Value, kit.KitCode.Trim(), kit.KitName.Trim(), (ushort)max_kit_index),
                        task_before_catch: async () => { kit.KitCode = string.Empty; });
                }
                else
                {
                    // This is the same request without a name, and it clears KitCode the same way.
                    await ClientExceptionHandler.HandleMethodExceptions(Model.kit_logic.CreateProjectKitAsync(kit.Stage.Id.Value, kit.KitCode.Trim(), (ushort)max_kit_index),
                        task_before_catch: async () => { kit.KitCode = string.Empty; });
                }
            }
        }
        #endregion


        #region region EditKitNameAsync
        // Method: ProjectControlMethods.EditKitNameAsync
        public async Task EditKitNameAsync(ProjectControlKit kit)
        {
            // The lambda sets the edited KitName back to kit.Kit.Name, the name held on the kit's
            // Kit object.
            await ClientExceptionHandler.HandleMethodExceptions(
                Model.kit_logic.EditKitNameAsync(kit.Kit.Id, kit.KitName, default),
                task_before_catch: async () => { kit.KitName = kit.Kit.Name; });
        }
        #endregion


        #region region EditKitPlannedTermAsync
        // Method: ProjectControlMethods.EditKitTermAsync
        public async Task EditKitTermAsync(ProjectControlKit kit)
        {
            // PlannedDate is a date string that Convert.ToDateTime parses with the current
            // culture. This happens outside the handler, so unparsable text throws a
            // FormatException here.
            DateTime temp = Convert.ToDateTime(kit.PlannedDate);
            // The lambda rewrites PlannedDate from kit.Kit.PlannedTerm as a short date string.
            await ClientExceptionHandler.HandleMethodExceptions(Model.kit_logic.EditPlannedTermAsync(kit.Kit.Id, temp, default),
                task_before_catch: async () => kit.PlannedDate = kit.Kit.PlannedTerm.ToShortDateString());
        }
        #endregion


        #region region RemoveKitAsync
        /// <summary>
        /// Start of the method: ProjectControlMethods.RemoveKitAsync
        /// </summary>
        /// <returns>Task</returns>
        public async Task RemoveKitAsync()
        {
            // Single() throws unless exactly one kit is selected.
            await DeleteKit(GetSelectedKits().Single());
            // Once the last kit is gone, the dialog warns that a block-structured project needs
            // its source specification loaded again.
            if (Model.Kits.Count == 0)
                await ClientLogic.LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog("Вы удалили все комплекты. Если редактируемый проект построен по блочной структуре, то обязателно загрузите в него исходную спецификацию перед дальнейшими действиями!");
        }
        #endregion

        #region region RestructFreeKitsRestoringAndReplacing
        /// <summary>
        /// Renumbers the kits that have no stage so their KitIndex values run 1, 2, 3… in their
        /// current order.
        /// </summary>
        public async Task RestructFreeKitsRestoringAndReplacing()
        {
            await ClientExceptionHandler.HandleMethodException(
                  async () =>
                  {
                      ushort index = 0;
                      // OrderBy is deferred and is evaluated when the foreach below runs.
                      var kits = Model.Kits.Where(item => item.Stage.Id == null).OrderBy(item => item.KitIndex);

                      foreach (var kit in kits)
                      {
                          index++;

                          // Only kits whose index differs get a request, one per kit. Example:
                          // indices 1, 2, 4 lead to a single request that sets the third kit to 3;
                          // indices 2, 5, 6 lead to three requests, for 1, 2 and 3.
                          if (kit.KitIndex != index)
                              await Model.kit_logic.RenumberingKitsAsync(new[] { new RenumberingKitValue(RenumberingKitValue.EType.Kit, kit.Kit.Id, index) });
                      }
                  },
                  task_before_catch: async () => { });
        }
        #endregion



        #region region EditMatchingUsersAsync
        /// <summary>
        /// Start of the method: ProjectControlMethods.EditMatchingUsersAsync
        /// </summary>
        /// <returns>Task</returns>
        public async Task EditMatchingUsersAsync(ProjectControlKit kit, List<ProjectControlUser> new_selected_users)
        {
            // This progress text stays visible while the request is in flight.
            ViewModel.NoticeString = "Изменение списков согласующих..";

            // The selected users are reduced to a set of Ids, which drops duplicates. The lambda
            // re-runs CheckAllUsersVisibility for the kit.
            await ClientExceptionHandler.HandleMethodExceptions(
                Model.kit_logic.EditMatchingUsersAsync(kit.Kit.Id, new_selected_users.Select(user => user.User.Id).ToHashSet(), default),
                task_before_catch: async () => CheckAllUsersVisibility(kit)
                );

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

            // Only the first selected user is sent. First() throws on an empty list, and it runs
            // before the handler is involved.
            await ClientExceptionHandler.HandleMethodExceptions(
                Model.kit_logic.ReplaceMatchingUserAsync(kit.Kit.Id, new_selected_users.Select(user => user.User.Id).First(), default),
                task_before_catch: async () => CheckAllUsersVisibility(kit)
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

            // The executors are sent as a set of user Ids, in the same way as the matching users.
            await ClientExceptionHandler.HandleMethodExceptions(
                Model.kit_logic.EditExecutorUserAsync(kit.Kit.Id, new_selected_users.Select(user => user.User.Id).ToHashSet(), default),
                task_before_catch: async () => CheckAllUsersVisibility(kit)
                );

            ViewModel.NoticeString = string.Empty;
        }
        #endregion

        #endregion

        #endregion

        #endregion
    }
}
