/*
 * Represents one cell of the GIP milestone table. A cell is either a placeholder for a group or
 * shows an action already created for a project milestone, linked back to the group's matching
 * available action. After construction, CheckRightsAndStates asks the group's model logic whether
 * the user may edit the table and sets the download-button and red-border flags.
 * ShowGipTableProofLoaderAsync opens the dialog for loading the action's result, and first asks
 * the user to choose file or letter when the action allows either. Both methods reach their
 * services through Group.Model and application-wide singletons, so Group and its Model must be
 * set.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Extensions.AbstractClasses;
using Extensions.CommonTypes.ProjectMilestone;
using Extensions.Exceptions.Net;
using Extensions;
using Extensions.Logger;
using ClientExtensions;
using ClientExtensions.Models;
using ClientExtensions.Types;
using ClientLogic;
using Prism.Mvvm;
using ClientUserControls.Models.ProjectManager;

namespace ClientUserControls.ViewModels.CommonItem
{
    /// <summary>
    /// Модель для ячейки таблицы
    /// </summary>
    public class GipTableMilestone : BindableBase
    {
        private GipTableGroup group;
        public GipTableGroup Group
        {
            get => group;
            set
            {
                group = value;
                RaisePropertyChanged(nameof(Group));
            }
        }

        private string description;
        public string Description
        {
            get => description;
            set
            {
                description = value;
                RaisePropertyChanged(nameof(Description));
            }
        }

        private string result_description;
        public string ResultDescription
        {
            get => result_description;
            set
            {
                result_description = value;
                RaisePropertyChanged(nameof(ResultDescription));
            }
        }

        private bool is_mouse_over_cell;
        public bool IsMouseOverCell
        {
            get => is_mouse_over_cell;
            set
            {
                is_mouse_over_cell = value;
                RaisePropertyChanged(nameof(IsMouseOverCell));
            }
        }

        /// <summary>
        /// A placeholder cell has no CreatedAction or AvailableAction; both stay null.
        /// </summary>
        private bool is_dummy;
        /// <summary>
        /// Свойство - Эта ячейка является реальной или нет
        /// -------------------------------------------------
        /// </summary>
        public bool IsDummy
        {
            get => is_dummy;
            set
            {
                is_dummy = value;
                RaisePropertyChanged(nameof(IsDummy));
            }
        }

        /// <summary>
        /// A real cell uses the created action's Id. A placeholder uses 10000 plus the created
        /// group's Id, so group 7 gives 10007, above any action Id under 10000.
        /// </summary>
        private int position;
        /// <summary>
        /// Свойство - Позиция ячейки
        /// -------------------------------------------------
        /// </summary>
        public int Position
        {
            get => position;
            set
            {
                position = value;
                RaisePropertyChanged(nameof(Position));
            }
        }

        /// <summary>
        /// Созданное событие в ячейке
        /// </summary>
        private GipTableCreatedMilestoneAction created_action;
        public GipTableCreatedMilestoneAction CreatedAction
        {
            get => created_action;
            set { created_action = value; RaisePropertyChanged(nameof(CreatedAction)); }
        }

        /// <summary>
        /// Доступное действие в ячейке 
        /// </summary>
        private GipTableAvailableMilestoneAction available_action;
        public GipTableAvailableMilestoneAction AvailableAction
        {
            get => available_action;
            set { available_action = value; RaisePropertyChanged(nameof(AvailableAction)); }
        }

        private bool is_visible;
        /// <summary>
        /// Доступно ли для просмотра
        /// </summary>
        public bool IsVisible
        {
            get => is_visible;
            set
            {
                // Whatever value is assigned, a placeholder stores false. IsDummy must therefore
                // be set before IsVisible for this rule to apply.
                is_visible = value;
                // Если действие не доступно для просмотра, то оно не наложено и не может быть просмотренно
                // ИПОЛЬЗОВАНИЕ: GIP-table -> ...... -> ячейка -> right_buttons_bar -> actions_list.
                if (this.IsDummy) is_visible = false;


                RaisePropertyChanged(nameof(IsVisible));
            }
        }

        private string additional_description;
        public string AdditionalDescription
        {
            get => additional_description;
            set { additional_description = value; RaisePropertyChanged(nameof(AdditionalDescription)); }
        }
        private bool can_user_download;
        public bool CanUserDownload
        {
            get => can_user_download;
            set
            {
                can_user_download = value;
                RaisePropertyChanged(nameof(CanUserDownload));
            }
        }

        private bool show_red_border_on_additional_text;
        public bool ShowRedBorderOnAdditionalText
        {
            get => show_red_border_on_additional_text;
            set
            {
                show_red_border_on_additional_text = value;
                RaisePropertyChanged(nameof(ShowRedBorderOnAdditionalText));
            }
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="group">группа контрольной точки</param>
        public GipTableMilestone(GipTableGroup group)
        {
            // The placeholder constructor never sets IsVisible, so it keeps the default false.
            this.IsDummy = true;



            this.Group = group;

            // Reads Group.CreatedGroup.Id, so a placeholder can only be built for a group whose
            // milestone has been created; a null CreatedGroup throws here.
            Position = 10000
                + this.Group.CreatedGroup.Id;
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="group">группа контрольной точки</param>
        /// <param name="created_action">наложенное действие</param>
        public GipTableMilestone(GipTableGroup group, CommonProjectMilestoneAction created_action)
        {
            // Cleared before IsVisible is set below, so the visibility setter does not force
            // false.
            this.IsDummy = false;

            this.Group = group;
            Position = created_action.Id;
            CreatedAction = new GipTableCreatedMilestoneAction(created_action, Group);
            IsVisible = true;
            AdditionalDescription = created_action.AdditionalText;
            ResultDescription = created_action.ResultName;

            // Found by matching Ids in the group's AvailableActionsCollection. It is null unless
            // GetAvailableActionsAsync has already filled that collection with a matching action.
            AvailableAction = group.AvailableActionsCollection.FirstOrDefault(
                milestone_action => milestone_action.AvailableAction.Id
                 == created_action.AvailableProjectMilestoneAction.Id);
            Description = created_action.ActionName;
        }

        /// <summary>
        /// Отображает кнопку для скачивания файла / письма в зависимости от типа ответа сервера.
        /// --------------------------------------------------------
        /// </summary>
        internal async Task CheckRightsAndStates()
        {
            Log.Instance.ForMethod().Debug($"Begin CheckRightsAndStates");

            // Fetched on every call. CanUserDownload is set only with edit rights, and then when
            // either the created action has non-blank additional text or its
            // AvailableContainAdditionalText is false. With rights, text "  " and
            // AvailableContainAdditionalText true gives false; AvailableContainAdditionalText
            // false gives true whatever the text. For a placeholder both null-conditional reads
            // give null, so the result is false.
            var has_rights = await this.Group.Model.project_milestone_logic.CanEditProjectMilestoneTableAsync(CancellationToken.None);

            // Если для контрольной точки разрешен текст и он не пуст. Или текст разрешен, просто показыаем кнопку.
            // UPD. Все равно показывать кнопку, если доступ на редактирование. Для унификации интерфейса.
            CanUserDownload = has_rights && (!string.IsNullOrWhiteSpace(this.CreatedAction?.CreatedAction?.AdditionalText)
                              || this.CreatedAction?.CreatedAction?.AvailableContainAdditionalText == false);

            // Set when the current profile's Id is among the project's creator Ids and
            // AdditionalDescription is blank; a placeholder's null description counts as blank.
            ShowRedBorderOnAdditionalText = Group.Model.Project.CreatorsIds.Any(i => i == ClientLogic.LANROTOGeneral.Instace.MyProfile.Id)
                                         && string.IsNullOrWhiteSpace(AdditionalDescription);

            Log.Instance.ForMethod().Debug($"End CheckRightsAndStates: Return void"); 
        }

        public async Task ShowGipTableProofLoaderAsync(ProjectGipTableModel model)
        {
            Log.Instance.ForMethod().Debug($"Begin {nameof(ShowGipTableProofLoaderAsync)}: ProjectGipTableModel model={model};");

            // Reads CreatedAction.CreatedAction directly, so this may only be called on a cell
            // that is not a placeholder.
            if (this.CreatedAction.CreatedAction.ResultType 
                == CommonProjectMilestoneAction.EResultType.LetterOrFile)
            {
                bool is_dialog_res = false;

                // InvokeAsync with an async lambda gives an operation whose result is the lambda's
                // task. The double await waits for the whole dialog sequence to finish, not just
                // for the dispatch.
                await await Application.Current.Dispatcher.InvokeAsync(async () =>
               {
                   is_dialog_res
                        = await LANROTODialog.Instace.DialogCommonLogic.ShowConfirmationAsync(
                           DialogControlName.ConfirmationControl,
                           new DialogBaseData("Внимание", "Выберите тип результата работы", "Файл", "Письмо", true));

                   // A true answer loads the result as UploadDocument and a false answer as
                   // Letter; the stored ResultType itself is left unchanged.
                   if (is_dialog_res)
                   {
                       await LANROTODialog.Instace.DialogGipTableLogic.
                            ShowGipTableProofLoaderAsync(model, this.CreatedAction.CreatedAction
                            , CommonProjectMilestoneAction.EResultType.UploadDocument);
                   }
                   else
                   {
                       await LANROTODialog.Instace.DialogGipTableLogic.
                           ShowGipTableProofLoaderAsync(model, this.CreatedAction.CreatedAction
                           , CommonProjectMilestoneAction.EResultType.Letter);
                   };
               });

            }
            else
            {
                // Every other result type is passed to the loader dialog as it stands.
                await LANROTODialog.Instace.DialogGipTableLogic.
                    ShowGipTableProofLoaderAsync(model, this.CreatedAction.CreatedAction, this.CreatedAction.CreatedAction.ResultType);
            }

            Log.Instance.ForMethod().Debug($"End ShowGipTableProofLoaderAsync: Return void");
        }
    }
}
