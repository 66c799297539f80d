/*
 * Edits the responsible users of a kit and the planned dates of the kits in a stage through the
 * model's kit logic. The first method sends the selected users' ids for one kit, with a notice
 * string shown while it runs. The second takes a grouped list row and resolves its stage from the
 * group name. It then checks access rights and the shared SelectedDateForAllKitsInStage, and
 * starts a date edit for each non-empty, non-obsolete kit of that stage.
 */
using ClientLogic.PublicLogic;
using ClientProjectControl.CommonItems;
using ClientExtensions.Helpers.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Data;
using Extensions.AbstractClasses;
using System.Windows;
using static ClientLogic.PublicLogic.ClientExceptionHandler;

namespace ClientProjectControl.Extensions
{
    /// <summary>
    /// Различные методы редактирования дат и ответственных
    /// </summary>
    public partial class ProjectControlMethods
    {
        /// <summary>
        /// Редактировать список ответственных по комплекту
        /// </summary>
        public async Task EditProjectControlUserKit(ProjectControlKit kit, List<ProjectControlUser> new_selected_users)
        {
            ViewModel.NoticeString = "Изменение списков ответственных..";

            // User ids are collected into a HashSet, so a user selected twice is sent once.
            await ClientExceptionHandler.HandleMethodExceptions(Model.kit_logic.EditResponsibleUserAsync(kit.Kit.Id, new_selected_users.Select(user => user.User.Id).ToHashSet(), System.Threading.CancellationToken.None),
                null, async () => //Сообшение о пустой библиоете (выводит только нотификатор)
                    ViewModel.NoticeString = "Внимание, пожалуйста, добавьте комплекты в проект", null);
            // The notice is cleared once the handled call has been awaited.
            ViewModel.NoticeString = String.Empty;
        }

        /// <summary>
        /// Редактирование даты для всех комплектов #ПАКЕТНОЕ_ИЗМЕНЕНИЕ
        /// </summary>
        public async Task EditPlannedTermOfEveryKitInSelectedStage(GroupItem group)
        {
            if (group is null)
                return;

            if (!Model.AccessRights.CanUserCreateKits)
            {
                await ClientLogic.LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog("У вас нет прав на редактирование даты во всех комплектах в этом этапе", System.Threading.CancellationToken.None, "Внимание", "Ок", true);
                return;
            }

            // Only a CollectionViewGroup whose Name is a string is treated as a stage group;
            // anything else exits silently.
            var content = group.Content;
            if (content is CollectionViewGroup collectionViewGroup
                && collectionViewGroup.Name is string stage_name)
            {
                // The stage id is taken from the first kit whose StageName matches the group name;
                // without such a kit or an id nothing is edited.
                var need_kit = Model.Kits.FirstOrDefault(base_kit => base_kit.StageName == stage_name);

                if (need_kit?.Stage.Id is null)
                    return;

                var stage_id = need_kit.Stage.Id.Value;

                // The date is checked once, before any kit is touched, so an out-of-range year
                // changes no kit.
                if (SelectedDateForAllKitsInStage.Year < 1761
                || SelectedDateForAllKitsInStage.Year > 9000)
                {
                    await ClientLogic.LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog("Выбрана не подходящая дата", System.Threading.CancellationToken.None, "Внимание", "Ок", true);
                    return;
                }

                // Kits are matched by stage id, not by name, and empty or obsolete kits are
                // skipped.
                foreach (var kit in Model.Kits.Where(kit => kit.Stage.Id is not null
                && kit.Stage.Id == stage_id && !kit.IsEmpty && !kit.IsObsolete))
                {
                    // Each iteration's local function captures its own kit, since a foreach
                    // variable is fresh per iteration; the handler also gets a callback that
                    // copies the kit's PlannedTerm into PlannedDate.
                    async Task KitEditing()
                    {
                        await ClientExceptionHandler.HandleMethodExceptions(Model.kit_logic.EditPlannedTermAsync(kit.Kit.Id, SelectedDateForAllKitsInStage, System.Threading.CancellationToken.None),
                            null, async () => kit.PlannedDate = kit.Kit.PlannedTerm.ToShortDateString(), null);
                    }

                    // The edit is handed off without being awaited, so the loop does not wait for
                    // one kit before starting the next.
                    global::Extensions.GeneralClass.ForgetSafelyLimit(KitEditing, true);
                }
            }
        }
    }
}
