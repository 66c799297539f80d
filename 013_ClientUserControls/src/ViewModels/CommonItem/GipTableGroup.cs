using System.Windows;
using ClientExtensions.Models;
using ClientExtensions.Types;
using ClientLogic;
using Extensions.AbstractClasses;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using Extensions.CommonTypes.ProjectMilestone;
using Prism.Mvvm;
using ClientExtensions.AbstractClasses;
using ClientUserControls.Models.ProjectManager;

namespace ClientUserControls.ViewModels.CommonItem
{
    /// <summary>
    /// ViewModel для строки ГИП таблицы
    /// </summary>
    public class GipTableGroup : Prism.Mvvm.BindableBase
    {
        #region Свойства

        /// <summary>
        /// Доступная контрольная точка
        /// </summary>
        private CommonAvailableProjectMilestone available_group;
        public CommonAvailableProjectMilestone AvailableGroup
        {
            get => available_group;
            set { available_group = value; RaisePropertyChanged(nameof(AvailableGroup)); }
        }

        /// <summary>
        ///  Контрольная точка созданная для проекта (null если еще не накладывалось)
        /// </summary>
        private CommonProjectMilestone created_group;
        /// <summary>
        /// Null means the milestone has not been applied to the project yet. SetProgress changes
        /// Progress only when this is set.
        /// </summary>
        public CommonProjectMilestone CreatedGroup
        {
            get => created_group;
            set { created_group = value; RaisePropertyChanged(nameof(CreatedGroup)); }
        }

        /// <summary>
        /// Доступные действия для контрольной точки
        /// </summary>
        public ObservableCollection<GipTableAvailableMilestoneAction> AvailableActionsCollection { get; set; }

        /// <summary>
        /// Модель GipTable
        /// -------------------------------------------------
        /// </summary>
        private ProjectGipTableModel model;
        /// <summary>
        /// Supplies project_milestone_logic to GetAvailableActionsAsync, so it must be set before
        /// that call.
        /// </summary>
        internal ProjectGipTableModel Model
        {
            get => model;
            set { model = value; RaisePropertyChanged(nameof(Model)); }
        }
        /// <summary>
        /// Дополнительное описание группы
        /// </summary>
        private string additional_description;
        public string AdditionalDescription
        {
            get => additional_description;
            set { additional_description = value; RaisePropertyChanged(nameof(AdditionalDescription)); }
        }

        /// <summary>
        /// Доступна ли группа для отображения
        /// </summary>
        private bool is_visible;
        public bool IsVisible
        {
            get => is_visible;
            set
            {
                SetProperty(ref is_visible, value);
            }
        }

        /// <summary>
        /// Прогресс по выполнению этой группы
        /// </summary>
        private double progress;
        public double Progress
        {
            get => progress;
            set => SetProperty(ref progress, value);
        }

        /// <summary>
        /// Раскрыто ли свойство
        /// </summary>
        private bool is_expanded;
        public bool IsExpanded
        {
            get => is_expanded;
            set => SetProperty(ref is_expanded, value);
        }

        #endregion Свойства


        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="available_group">доступная группа контрольных точек</param>
        /// <param name="created_group">контрольная точка (если созданная)</param>
        public GipTableGroup(CommonAvailableProjectMilestone available_group,
            ProjectGipTableModel model,
            CommonProjectMilestone created_group = null)
        {
            // A new row starts visible and expanded, with an empty description.
            IsVisible = true;
            IsExpanded = true;
            AdditionalDescription = string.Empty;

            // Created once and only appended to. GipTableMilestone looks up its available action
            // here, so this must be filled before those cells are built.
            AvailableActionsCollection = new ObservableCollection<GipTableAvailableMilestoneAction>();

            Model = model;

            AvailableGroup = available_group;
            CreatedGroup = created_group;

        }

        /// <summary>
        /// Заполнить выподающие списки для групп
        /// </summary>
        public async Task GetAvailableActionsAsync()
        {
            Extensions.Logger.Log.Instance.ForMethod().Debug("Begin GetAvailableActionsAsync");

            // Получить из локального кэша доступные подзадачи для задачи
            CommonAvailableProjectMilestoneAction[] actions =
                await Model.project_milestone_logic.GetAvailableMilestoneActionAsync(AvailableGroup.Id, CancellationToken.None);

            // A null result leaves the collection unchanged. Each call appends without clearing,
            // so calling twice lists every action twice.
            if (actions != null)
            {
                foreach (CommonAvailableProjectMilestoneAction action in actions)
                    this.AvailableActionsCollection.Add(new GipTableAvailableMilestoneAction(this, action));
            }

            Extensions.Logger.Log.Instance.ForMethod().Debug($"End GetAvailableActionsAsync: Return void");
        }

        /// <summary>
        /// Установить прогресс группы
        /// </summary>
        /// <param name="amount"> Количество </param>
        public void SetProgress(double amount)
        {
            if (CreatedGroup != null)
            {
                // The cast drops the fractional part toward zero, so 42.7 becomes 42 and -0.5
                // becomes 0.
                Progress = (int) amount;
            }
            else
                amount = -1;
        }
    }
}
