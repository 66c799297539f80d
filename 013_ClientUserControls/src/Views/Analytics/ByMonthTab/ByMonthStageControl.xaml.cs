/*
 * Builds a fixed-size card for one project stage in the by-month view. The constructor turns the
 * stage into plain bindable properties and binds the control to itself. It then forces a layout
 * pass at 350 by 100 so that child sizes and positions exist before the card is shown.
 * GetElementsPositions later reads those laid-out sizes and offsets for seven named child
 * elements, measured against StageControl.
 */
using Extensions.CommonTypes.Analytics;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace ClientUserControls.Views.Analytics.ByMonthTab
{
    using ClientLogic;
    using ClientUserControls.Helpers;

    /// <summary>
    /// Логика взаимодействия для ByMonthStageControl.xaml
    /// </summary>
    public partial class ByMonthStageControl
    {
        /// <summary>
        /// Auto-properties without change notification: bindings read them once, so FillProperties
        /// must run before DataContext is set and InitializeComponent binds.
        /// </summary>
        public CommonProjectStageByMonthInfo Stage { get; set; }
        public string EndDate { get; set; }
        public string ProjectName { get; set; }
        public string EmploymentPercentage { get; set; }
        public string DaysLeft { get; set; }
        public int DaysLeftAmount { get; set; }
        public SolidColorBrush DaysLeftBackground { get; set; }
        public SolidColorBrush DaysLeftForeground { get; set; }
        public Visibility CheckmarkVisibility { get; set; }
        public Visibility DaysLeftVisibility { get; set; }
        public int NotesAmount { get; set; }
        public UserDefault MainEngineer { get; set; }
        public bool IsMyStage { get; set; }

        /// <summary>
        /// The layout calls fill ActualWidth, ActualHeight and positions, which stay zero until
        /// layout runs, so GetElementsPositions returns real values even before the card joins a
        /// visual tree.
        /// </summary>
        public ByMonthStageControl(CommonProjectStageByMonthInfo stage)
        {
            Stage = stage;
            FillProperties();
            DataContext = this;
            InitializeComponent();
            Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));
            Arrange(new Rect(new Size(350, 100)));
            UpdateLayout();
        }

        private void FillProperties()
        {
            // The stage's end date is the latest PlannedTerm among its kits. Max over an empty kit
            // list throws InvalidOperationException.
            var endDate = Stage.CommonProjectKit.Max(kit => kit.PlannedTerm);
            MainEngineer = Stage.GIPUser.ToUserDefault();
            NotesAmount = Stage.CommonProjectNotes.Length;
            ProjectName = Stage.CommonProject.ShortName;
            // True when the current profile's Id matches the Id of the stage's MainEngineer user.
            IsMyStage = LANROTOGeneral.Instace.MyProfile.Id == MainEngineer.User.Id;
            // Whole days between calendar dates, since Date drops the time. An end date three days
            // ahead gives 3, and an end date two days past gives -2.
            DaysLeftAmount = (int)(endDate.Date - DateTime.Today).TotalDays;
            DaysLeft = "(" + DaysLeftAmount + "д)";
            DaysLeftBackground = Brushes.Transparent;
            DaysLeftForeground = Brushes.Black;
            // More than 8 days keeps a transparent background with black text. Values from 3 to 8
            // turn yellow. Anything at 2 or below, including overdue negatives, turns red with
            // white text.
            if (DaysLeftAmount <= 8 && DaysLeftAmount > 2)
            {
                DaysLeftBackground = Brushes.Yellow;
                DaysLeftForeground = Brushes.Black;
            }
            else if (DaysLeftAmount <= 2)
            {
                DaysLeftBackground = Brushes.Red;
                DaysLeftForeground = Brushes.White;
            }
            EndDate = endDate.ToShortDateString();
            // The checkmark and the days-left badge are mutually exclusive: agreement shows the
            // checkmark and hides the countdown.
            CheckmarkVisibility = Stage.AllAgreed ? Visibility.Visible : Visibility.Collapsed;
            DaysLeftVisibility = Stage.AllAgreed ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// Returns seven entries in fixed order: stage, date, project, days-left and notes panels,
        /// then avatar, then table. Every point is the element's top-left corner relative to
        /// StageControl.
        /// </summary>
        public (double width, double height, Point point)[] GetElementsPositions()
        {
            var res = new(double width, double height, Point point)[7];
            res[0] = (width: this.StageDockPanelName.ActualWidth, height: this.StageDockPanelName.ActualHeight, point: this.StageDockPanelName.TranslatePoint(new Point(0, 0), this.StageControl));
            res[1] = (width: this.DateDockPanelName.ActualWidth, height: this.DateDockPanelName.ActualHeight, point: this.DateDockPanelName.TranslatePoint(new Point(0, 0), this.StageControl));
            res[2] = (width: this.ProjectDockPanelName.ActualWidth, height: this.ProjectDockPanelName.ActualHeight, point: this.ProjectDockPanelName.TranslatePoint(new Point(0, 0), this.StageControl));
            res[3] = (width: this.DaysLeftDockPanelName.ActualWidth, height: this.DaysLeftDockPanelName.ActualHeight, point: this.DaysLeftDockPanelName.TranslatePoint(new Point(0, 0), this.StageControl));
            res[4] = (width: this.NotesDockPanelName.ActualWidth, height: this.NotesDockPanelName.ActualHeight, point: this.NotesDockPanelName.TranslatePoint(new Point(0, 0), this.StageControl));
            res[5] = (width: this.AvatarControl.ActualWidth, height: this.AvatarControl.ActualHeight, point: this.AvatarControl.TranslatePoint(new Point(0, 0), this.StageControl));
            res[6] = (width: this.TableName.ActualWidth, height: this.TableName.ActualHeight, point: this.TableName.TranslatePoint(new Point(0, 0), this.StageControl));

            return res;
        }
    }
}
