using Extensions.CommonTypes.Analytics;
using Extensions.Interfaces.Logic.MainServer;
using Prism.Mvvm;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;

namespace ClientUserControls.ViewModels.Analytics.ByMonthTab
{
    /// <summary>
    /// Модель представления одного месяца: этапы, чей последний плановый срок выпадает на этот месяц
    /// </summary>
    public class ByMonthOneMonthElement : BindableBase
    {
        private readonly IProjectStageByMonthLogic project_stage_by_month_logic;
        private ListCollectionView stages_collection;
        private Visibility month_visibility;

        /// <summary>
        /// Номер месяца (1..12), по нему сортируются месяцы года
        /// </summary>
        public int MonthNumber { get; }

        /// <summary>
        /// Год месяца
        /// </summary>
        public int Year { get; }

        /// <summary>
        /// Название месяца в текущей культуре
        /// </summary>
        public string Month => CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(MonthNumber);

        /// <summary>
        /// Этапы месяца (источник - ObservableCollection из <see cref="ByMonthStageElement"/>)
        /// </summary>
        public ListCollectionView StagesCollection
        {
            get => stages_collection;
            set
            {
                stages_collection = value;
                RaisePropertyChanged(nameof(StagesCollection));
            }
        }

        public Visibility MonthVisibility
        {
            get => month_visibility;
            set
            {
                month_visibility = value;
                RaisePropertyChanged(nameof(MonthVisibility));
            }
        }

        public ByMonthOneMonthElement(CommonProjectStageByMonthInfo stage, IProjectStageByMonthLogic logic)
        {
            project_stage_by_month_logic = logic;
            var time_max = stage.CommonProjectKit.Max(kit => kit.PlannedTerm);
            MonthNumber = time_max.Month;
            Year = time_max.Year;
            StagesCollection = new ListCollectionView(new ObservableCollection<ByMonthStageElement>());

            AddStage(stage);
        }

        /// <summary>
        /// Добавляет этап в месяц
        /// </summary>
        public void AddStage(CommonProjectStageByMonthInfo stage)
        {
            StagesCollection.AddNewItem(new ByMonthStageElement(stage, project_stage_by_month_logic));
            StagesCollection.CommitNew();
        }

        /// <summary>
        /// Загружает отображаемые свойства всех этапов месяца
        /// </summary>
        public async Task LoadDataAsync()
        {
            foreach (var stage in StagesCollection.SourceCollection.Cast<ByMonthStageElement>().ToArray())
            {
                await stage.LoadPropertiesAsync();
            }
        }
    }
}
