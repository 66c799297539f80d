/*
 * Builds a card for one project with a grid of its top-level, non-deleted stages. Notification and
 * note counts come from the project, and the notification badge is colored by how many there are.
 * The constructor forces a layout pass whose height grows with the stage count.
 * GetElementsPositions then reads fixed panels, grid column headers and per-row cells into one
 * array, with stage-specific entries tagged by stage Id.
 */
using ClientExtensions.Helpers;
using Extensions.CommonTypes.Analytics;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ClientUserControls.Views.Analytics.MainEngineersTab
{
    using ClientUserControls.ViewModels.Analytics.MainEngineersTab;
    using System;
    using System.Linq;

    public partial class MainEngineersProjectElementControl
    {
        /// <summary>
        /// Holds only stages with no parent that aren't marked deleted; GetElementsPositions sizes
        /// its result array from this count.
        /// </summary>
        public ObservableCollection<MainEngineerStageElement> StagesList { get; set; }
        public int NotesAmount { get; set; }
        public int NotificationsAmount { get; set; }
        public SolidColorBrush NotificationsBackground { get; set; }
        public SolidColorBrush NotificationsForeground { get; set; }
        public string EmploymentPercentage { get; set; }
        public string ProjectName { get; set; }

        public MainEngineersProjectElementControl(CommonProjectByGipInfo project, List<CommonProjectStageByGipInfo> stages)
        {
            StagesList = new ObservableCollection<MainEngineerStageElement>();
            foreach (var stage in stages.Where(stage => !stage.IdParent.HasValue && !stage.IsDelete))
            {
                StagesList.Add(
                    new MainEngineerStageElement(stage));
            }
            ProjectName = project.ShortName;
            NotificationsAmount = project.CommonSystemNotifications.Length;
            NotesAmount = project.CommonProjectNotes.Length;
            NotificationsBackground = Brushes.Transparent;
            // From 1 to 9 notifications turn yellow with black text, and 10 or more turn red with
            // white. With none, the background stays transparent and NotificationsForeground is
            // left unassigned.
            if (NotificationsAmount > 0 && NotificationsAmount < 10)
            {
                NotificationsBackground = Brushes.Yellow;
                NotificationsForeground = Brushes.Black;
            }
            else if (NotificationsAmount >= 10)
            {
                NotificationsBackground = Brushes.Red;
                NotificationsForeground = Brushes.White;
            }
            // Values are filled before binding because the properties raise no change
            // notifications.
            DataContext = this;
            InitializeComponent();
            Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));
            // Height reserves 60 pixels plus 25 for each stage in the full stages list, filtered
            // ones included: four stages give 160.
            Arrange(new Rect(new Size(395, 60 + 25 * stages.Count)));
            UpdateLayout();
        }

        public (double width, double height, Point point, int stageId)[] GetElementsPositions()
        {
            // Slots 0 to 2 hold the project, notifications and notes elements. Slots 3 to 6 hold
            // the column headers at display indexes 0, 2, 3 and 4. Each stage row then adds four
            // cells: three stages give 7 + 12 = 19 entries.
            var res = new (double width, double height, Point point, int stageId)[7 + this.StagesList.Count * 4];
            res[0] = (width: this.ProjectDockPanel.ActualWidth, height: this.ProjectDockPanel.ActualHeight, point: this.ProjectDockPanel.TranslatePoint(new Point(0,0), this.MainEngineerProjectControlName), stageId: -1);
            res[1] = (width: this.NotificationsBorder.ActualWidth, height: this.NotificationsBorder.ActualHeight, point: this.NotificationsBorder.TranslatePoint(new Point(0, 0), this.MainEngineerProjectControlName), stageId: -1);
            res[2] = (width: this.NotesDockPanel.ActualWidth, height: this.NotesDockPanel.ActualHeight, point: this.NotesDockPanel.TranslatePoint(new Point(0, 0), this.MainEngineerProjectControlName), stageId: -1);
            // Headers are picked by DisplayIndex rather than by collection order, and the column
            // at display index 1 is not reported.
            var headers = DataGridName.FindVisualChildren<System.Windows.Controls.Primitives.DataGridColumnHeader>().ToList();
            System.Windows.Controls.Primitives.DataGridColumnHeader column_header;
            column_header = headers.Find(header => header.DisplayIndex == 0);
            // Entries that belong to no stage carry a stageId of -1.
            res[3] = (width: column_header.ActualWidth, height: column_header.ActualHeight, point: column_header.TranslatePoint(new Point(0, 0), this.MainEngineerProjectControlName), stageId: -1);
            column_header = headers.Find(header => header.DisplayIndex == 2);
            res[4] = (width: column_header.ActualWidth, height: column_header.ActualHeight, point: column_header.TranslatePoint(new Point(0, 0), this.MainEngineerProjectControlName), stageId: -1);
            column_header = headers.Find(header => header.DisplayIndex == 3);
            res[5] = (width: column_header.ActualWidth, height: column_header.ActualHeight, point: column_header.TranslatePoint(new Point(0, 0), this.MainEngineerProjectControlName), stageId: -1);
            column_header = headers.Find(header => header.DisplayIndex == 4);
            res[6] = (width: column_header.ActualWidth, height: column_header.ActualHeight, point: column_header.TranslatePoint(new Point(0, 0), this.MainEngineerProjectControlName), stageId: -1);
            var rows = DataGridName.FindVisualChildren<DataGridRow>().ToList();
            // Row entries start right after the seven fixed slots.
            int index = 7;
            foreach (var row in rows)
            {
                // In every row, the cells at display indexes 0, 2, 3 and 4 are recorded in that
                // order, all tagged with the same stage Id.
                var cells = new List<DataGridCell>(row.FindVisualChildren<DataGridCell>());
                var row_cell = cells.Find(cell => cell.Column.DisplayIndex == 0);
                // The stage Id comes from the row's bound MainEngineerStageElement, through the
                // value of its nullable Id.
                var stageId = ((MainEngineerStageElement)row_cell.DataContext).Stage.Id.Value;
                res[index] = (width: row_cell.ActualWidth, height: row_cell.ActualHeight, point: row_cell.TranslatePoint(new Point(0, 0), this.MainEngineerProjectControlName), stageId: stageId);
                index++;
                row_cell = cells.Find(cell => cell.Column.DisplayIndex == 2);
                res[index] = (width: row_cell.ActualWidth, height: row_cell.ActualHeight, point: row_cell.TranslatePoint(new Point(0, 0), this.MainEngineerProjectControlName), stageId: stageId);
                index++;
                row_cell = cells.Find(cell => cell.Column.DisplayIndex == 3);
                res[index] = (width: row_cell.ActualWidth, height: row_cell.ActualHeight, point: row_cell.TranslatePoint(new Point(0, 0), this.MainEngineerProjectControlName), stageId: stageId);
                index++;
                row_cell = cells.Find(cell => cell.Column.DisplayIndex == 4);
                res[index] = (width: row_cell.ActualWidth, height: row_cell.ActualHeight, point: row_cell.TranslatePoint(new Point(0, 0), this.MainEngineerProjectControlName), stageId: stageId);
                index++;
            }

            return res;
        }
    }
}
