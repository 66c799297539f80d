using ClientLogic;
using ClientUserControls.ViewModels.Analytics.CommonItems;
using Extensions.CommonTypes.Analytics;
using Extensions.CommonTypes.GeneralType;
using Extensions.Interfaces.Logic.MainServer;
using Prism.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;

namespace ClientUserControls.ViewModels.Analytics.ByMonthTab
{
    /// <summary>
    /// Модель представления одного этапа в таблице по месяцам; отображаемые значения считаются так же,
    /// как в ByMonthStageControl
    /// </summary>
    public class ByMonthStageElement : BindableBase
    {
        /// <summary>
        /// Not checked for null here; it is only handed on to each NoteElement.
        /// </summary>
        private readonly IProjectStageByMonthLogic project_stage_by_month_logic;
        /// <summary>
        /// Set before the first await, so a second call made while kits are still loading returns
        /// at once instead of adding them twice. It is never reset, so a later call does not load
        /// the kits again.
        /// </summary>
        private bool delivery_kits_loaded;
        private string end_date;
        private string project_name;
        private string days_left;
        private int days_left_amount;
        private int notes_amount;
        private SolidColorBrush days_left_background;
        private SolidColorBrush days_left_foreground;
        private Visibility checkmark_visibility;
        private Visibility days_left_visibility;
        private Visibility stage_visibility;
        private CommonUser main_engineer;
        private bool is_my_stage;

        public CommonProjectStageByMonthInfo Stage { get; }
        public ObservableCollection<NoteElement> Notes { get; } = new ObservableCollection<NoteElement>();
        public ObservableCollection<DeliveryKitElement> DeliveryKitsCollection { get; } = new ObservableCollection<DeliveryKitElement>();

        public string EndDate { get => end_date; set => SetProperty(ref end_date, value); }
        public string ProjectName { get => project_name; set => SetProperty(ref project_name, value); }
        public string DaysLeft { get => days_left; set => SetProperty(ref days_left, value); }
        public int DaysLeftAmount { get => days_left_amount; set => SetProperty(ref days_left_amount, value); }
        public int NotesAmount { get => notes_amount; set => SetProperty(ref notes_amount, value); }
        public SolidColorBrush DaysLeftBackground { get => days_left_background; set => SetProperty(ref days_left_background, value); }
        public SolidColorBrush DaysLeftForeground { get => days_left_foreground; set => SetProperty(ref days_left_foreground, value); }
        public Visibility CheckmarkVisibility { get => checkmark_visibility; set => SetProperty(ref checkmark_visibility, value); }
        public Visibility DaysLeftVisibility { get => days_left_visibility; set => SetProperty(ref days_left_visibility, value); }
        public Visibility StageVisibility { get => stage_visibility; set => SetProperty(ref stage_visibility, value); }
        public CommonUser MainEngineer { get => main_engineer; set => SetProperty(ref main_engineer, value); }
        public bool IsMyStage { get => is_my_stage; set => SetProperty(ref is_my_stage, value); }

        public ByMonthStageElement(CommonProjectStageByMonthInfo stage, IProjectStageByMonthLogic logic)
        {
            Stage = stage ?? throw new ArgumentNullException(nameof(stage));
            project_stage_by_month_logic = logic;
            StageVisibility = Visibility.Visible;
        }

        /// <summary>
        /// Заполняет отображаемые свойства этапа и его примечания
        /// </summary>
        public Task LoadPropertiesAsync()
        {
            // The stage ends at the latest planned term of its kits. A stage needs at least one
            // kit, as Max throws on an empty sequence.
            var end_date_time = Stage.CommonProjectKit.Max(kit => kit.PlannedTerm);
            MainEngineer = Stage.GIPUser;
            ProjectName = Stage.CommonProject.ShortName;
            // Requires the stage to have a GIP user, since its Id is read here.
            IsMyStage = LANROTOGeneral.Instace.MyProfile.Id == MainEngineer.Id;
            // Whole days from today to the end date, time of day ignored: an end on the 20th seen
            // on the 12th gives 8, shown as "(8д)". Past end dates give negative numbers.
            DaysLeftAmount = (int)(end_date_time.Date - DateTime.Today).TotalDays;
            DaysLeft = "(" + DaysLeftAmount + "д)";
            DaysLeftBackground = Brushes.Transparent;
            DaysLeftForeground = Brushes.Black;
            // 3 to 8 days left is yellow, and 2 or fewer, overdue stages included, is red with
            // white text. More than 8 keeps the transparent default.
            if (DaysLeftAmount <= 8 && DaysLeftAmount > 2)
            {
                DaysLeftBackground = Brushes.Yellow;
            }
            else if (DaysLeftAmount <= 2)
            {
                DaysLeftBackground = Brushes.Red;
                DaysLeftForeground = Brushes.White;
            }
            EndDate = end_date_time.ToShortDateString();
            // An agreed stage shows a checkmark in place of the days-left badge.
            CheckmarkVisibility = Stage.AllAgreed ? Visibility.Visible : Visibility.Collapsed;
            DaysLeftVisibility = Stage.AllAgreed ? Visibility.Collapsed : Visibility.Visible;

            // Cleared first, so a repeated call rebuilds the notes rather than appending to them.
            Notes.Clear();
            // A stage without notes gives an empty list and NotesAmount 0.
            foreach (var note in Stage.CommonProjectNotes ?? Array.Empty<CommonProjectNote>())
            {
                // Примечания правит ГИП этапа или автор примечания.
                Notes.Add(new NoteElement(note, project_stage_by_month_logic)
                {
                    CanUserWorkWithNote = IsMyStage || note.IdUser == LANROTOGeneral.Instace.MyProfile.Id
                });
            }
            NotesAmount = Notes.Count;

            return Task.CompletedTask;
        }

        /// <summary>
        /// Загружает комплекты выдачи этапа с их исполнителями и ответственными (один раз)
        /// </summary>
        public async Task GetDeliveryKitsCollectionAsync()
        {
            if (delivery_kits_loaded) return;
            delivery_kits_loaded = true;

            // Kits load one after another, and each is added only once its status and executor are
            // fetched.
            foreach (var kit in Stage.CommonProjectKit)
            {
                var kit_element = new DeliveryKitElement(kit);
                await kit_element.GetStatusAndExecutorAsync();
                DeliveryKitsCollection.Add(kit_element);
            }
        }
    }
}
