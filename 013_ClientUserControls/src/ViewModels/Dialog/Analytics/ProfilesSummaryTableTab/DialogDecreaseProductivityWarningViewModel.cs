/*
 * Builds the contents of a dialog that warns about a drop in one user's productivity.
 * InitializeContent reads the user and a DecreasedProductivityComplex from the dialog parameters,
 * then fills the day-ordered DecreasedProductivities list, the chart axis ranges, the Dates labels
 * and the line series in DataCollection. When NumberOfFileChanges has entries, the full set is
 * built with median, polynomial, productivity and file-change lines. Otherwise a trimmed set is
 * built from the DecreasedProductivities entries alone, with only the median and polynomial lines.
 * The Excel export reads DecreasedProductivities, User and Dates, so it depends on
 * InitializeContent having run first.
 */
using ClientUserControls.ViewModels.Dialog.Analytics.ProfilesSummaryTableTab.CommonItems;
using ClientCommand;
using ClientDialogControl.Extentions;
using ClientExtensions.ExcelReporting.Utilities;
using ClientLogic;
using ClientWpfCharts.LineChart;
using Extensions.CommonTypes;
using Extensions.CommonTypes.GeneralType;
using Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Media;

namespace ClientUserControls.ViewModels.Dialog.Analytics.ProfilesSummaryTableTab
{
    /// <summary>
    /// View-model диалога предупреждения о снижении продуктивности
    /// </summary>
    public sealed class DialogDecreaseProductivityWarningViewModel : PrismDialogBase
    {
        #region Поля

        private CommonUser user;

        private bool is_productivities_table_tab_visible; // Видимость таба "Таблица продуктивностей"

        private double x_min;

        private double x_max;

        private double x_tick;

        private double y_min;

        private double y_max;

        private double y_tick;

        private bool is_increase;

        private double median;

        #endregion

        #region Свойства

        /// <summary>
        /// Пользователь
        /// </summary>
        public CommonUser User
        {
            get => user;
            private set
            {
                // The == comparison skips the change notification when the same user is assigned
                // again.
                if (user == value)
                    return;

                user = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Медиана
        /// </summary>
        public double Median
        {
            get => median;
            private set
            {
                // Values closer than 0.0001 count as equal, so setting 3.00005 after 3.0 keeps the
                // old value and raises no notification.
                if (Math.Abs(median - value) < 0.0001)
                    return;

                median = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Признак увеличения
        /// </summary>
        public bool IsIncrease
        {
            get => is_increase;
            private set
            {
                if (is_increase == value)
                    return;

                is_increase = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Видимость таба "Таблица продуктивностей"
        /// </summary>
        public bool IsProductivitiesTableTabVisible
        {
            get => is_productivities_table_tab_visible;
            private set
            {
                if (is_productivities_table_tab_visible == value)
                    return;

                is_productivities_table_tab_visible = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Список снижений
        /// </summary>
        public ObservableCollection<DecreasedProductivityItem> DecreasedProductivities { get; }

        /// <summary>
        /// Набор данных графика
        /// </summary>
        public ObservableCollection<LineSeriesBase> DataCollection { get; set; }

        /// <summary>
        /// Список дат
        /// </summary>
        public ObservableCollection<DateTime> Dates { get; set; }

        /// <summary>
        /// Минимальное значение по оси Х
        /// </summary>
        public double XMin
        {
            get => x_min;
            private set => SetProperty(ref x_min, value);
        }

        /// <summary>
        /// Максимальное значение по оси Х
        /// </summary>
        public double XMax
        {
            get => x_max;
            private set => SetProperty(ref x_max, value);
        }

        /// <summary>
        /// Деление по оси Х
        /// </summary>
        public double XTick
        {
            get => x_tick;
            private set => SetProperty(ref x_tick, value);
        }

        /// <summary>
        /// Минимальное значение по оси Y
        /// </summary>
        public double YMin
        {
            get => y_min;
            private set => SetProperty(ref y_min, value);
        }

        /// <summary>
        /// Максимальное значение по оси Y
        /// </summary>
        public double YMax
        {
            get => y_max;
            private set => SetProperty(ref y_max, value);
        }

        /// <summary>
        /// Деление по оси Y
        /// </summary>
        public double YTick
        {
            get => y_tick;
            private set => SetProperty(ref y_tick, value);
        }

        /// <summary>
        /// Команда экспорта в Excel
        /// </summary>
        public IAsyncCommand ExportToExcelAsyncCommand { get; }

        #endregion

        #region Переменные

        /// <summary>
        /// Target number of Y-axis divisions. Both Init methods divide the top value by it to get
        /// the tick, but any top value below 9 gets a tick of 1.
        /// </summary>
        private double y_divider = 9;

        #endregion

        #region Конструкторы

        /// <summary>
        /// Создаёт новый view-model
        /// </summary>
        public DialogDecreaseProductivityWarningViewModel()
        {
            DecreasedProductivities = new ObservableCollection<DecreasedProductivityItem>();

            DataCollection = new ObservableCollection<LineSeriesBase>();

            Dates = new ObservableCollection<DateTime>();

            // IsDecreasedProductivitiesExist is the command's can-execute check, so export is
            // offered only for a non-empty list.
            ExportToExcelAsyncCommand = new AsyncCommand(async _ => await ExportToExcelAsync(), IsDecreasedProductivitiesExist);
        }

        #endregion

        #region Методы

        /// <summary>
        /// Инициализирует полный набор данных
        /// </summary>
        /// <param name="decreased_productivity">Сложное снижение продуктивности</param>
        private void InitFullDataSet(DecreasedProductivityComplex decreased_productivity)
        {
            // Ordering by Day makes the table rows and the productivity line's x positions follow
            // date order. Items are appended to whatever the collection already holds.
            foreach (var (day, productivity, is_decreased) in decreased_productivity.DecreasedProductivities.OrderBy(p => p.Day))
            {
                DecreasedProductivities.Add(new DecreasedProductivityItem(day, productivity, is_decreased));
            }

            YMin = 0;
            // Enumerable.Max throws on an empty sequence, so an empty dictionary yields 0 instead.
            var y_max = decreased_productivity.NumberOfFileChanges.Count == 0 ? 0 : decreased_productivity.NumberOfFileChanges.Max(p => p.Value);
            // Worked example: a top value of 40 gives 40 / 9 ≈ 4.44, rounded to a tick of 4. A top
            // value of 6 is below 9, so the tick is 1.
            YTick = y_max < y_divider ? 1 : Math.Round(y_max / y_divider, 0);
            // One tick of headroom is added above the highest value, so 40 with tick 4 gives YMax
            // 44.
            YMax = y_max + YTick;

            XMin = 0;
            // Points are drawn at x = 0 … Count − 1, one per day, so XMax is the day count.
            XMax = decreased_productivity.NumberOfFileChanges.Count;
            XTick = 1;
        }

        /// <summary>
        /// Инициализирует урезанный набор данных
        /// </summary>
        /// <param name="decreased_productivity">Сложное снижение продуктивности</param>
        private void InitTrimDataSet(DecreasedProductivityComplex decreased_productivity)
        {
            foreach (var (day, productivity, is_decreased) in decreased_productivity.DecreasedProductivities.OrderBy(p => p.Day))
            {
                DecreasedProductivities.Add(new DecreasedProductivityItem(day, productivity, is_decreased));
            }

            YMin = 0;
            // The Y range here comes from twice the polynomial's highest value, not from file
            // changes. Max throws InvalidOperationException if Polynomial is empty.
            var y_max = decreased_productivity.Polynomial.Values.Max() * 2;
            YTick = y_max < y_divider ? 1 : Math.Round(y_max / y_divider, 0);
            // Unlike the full set, no extra tick is added: a polynomial maximum of 7 gives y_max
            // 14, a tick of round(14 / 9) = 2 and YMax 14.
            YMax = y_max;

            XMin = 0;
            // The X range is the number of DecreasedProductivities entries, one point per day.
            XMax = decreased_productivity.DecreasedProductivities.Length;
            XTick = 1;
        }

        /// <summary>
        /// Добавляет даты
        /// </summary>
        private void AddDates(ObservableCollection<DateTime> dates, DateTime[] days)
        {
            dates.AddRange(days);
        }

        /// <summary>
        /// Добавляет график медиану
        /// </summary>
        private void AddMedianChartLine(Dictionary<DateTime, double> number_of_file_changes, double median)
        {
            // A zero or negative median draws no line.
            if (median <= 0)
                return;

            var time_line_series = new TimeLineSeries();
            {
                time_line_series.ShowValuesOnPoints = false;
                time_line_series.LineColor = Brushes.SaddleBrown;
                time_line_series.LineThickness = 1;
                time_line_series.SeriesName = "Медиана";
                time_line_series.LinePattern = LinePatternEnum.Dash;

                // The dictionary is used only for its count: each x index gets a point at the same
                // median height, which draws a flat line across the chart.
                for (var i = 0; i < number_of_file_changes.Count; i++)
                {
                    var time_line_point_x = i;
                    var time_line_point_y = median;
                    time_line_series.TimeLinePoints.Add((new Point(time_line_point_x, time_line_point_y), time_line_point_y, false));
                }
            }

            DataCollection.Add(time_line_series);
        }

        /// <summary>
        /// Добавляет график полинома
        /// </summary>
        private void AddPolynomialChartLine(Dictionary<DateTime, double> polynomial)
        {
            // The line is skipped when no value is positive, and that includes an empty
            // dictionary.
            if (!polynomial.Any(i => i.Value > 0))
                return;

            var time_line_series = new TimeLineSeries();
            {
                time_line_series.ShowValuesOnPoints = false;
                time_line_series.LineColor = Brushes.DarkOrange;
                time_line_series.LineThickness = 2;
                time_line_series.SeriesName = "Среднее";
                time_line_series.LinePattern = LinePatternEnum.Solid;

                for (var i = 0; i < polynomial.Count; i++)
                {
                    var time_line_point_x = i;
                    // X positions follow the dictionary's enumeration order, not a sort by date.
                    var time_line_point_y = polynomial.ElementAt(i).Value;
                    time_line_series.TimeLinePoints.Add((new Point(time_line_point_x, time_line_point_y), time_line_point_y, false));
                }
            }

            DataCollection.Add(time_line_series);
        }

        /// <summary>
        /// Добавляет график продуктивности
        /// </summary>
        private void AddProductivityChartLine(ObservableCollection<DecreasedProductivityItem> decreased_productivities)
        {
            // Reads the already-filled view-model list, so it must run after InitFullDataSet.
            if (!decreased_productivities.Any(i => i.Value > 0))
                return;

            var time_line_series = new TimeLineSeries();
            {
                time_line_series.ShowValuesOnPoints = false;
                time_line_series.LineColor = Brushes.DodgerBlue;
                time_line_series.LineThickness = 2;
                time_line_series.Symbols.SymbolType = ClientWpfCharts.Models.ChartModel.SymbolTypeEnum.Circle;
                time_line_series.SeriesName = "Среднее";
                time_line_series.LinePattern = LinePatternEnum.Dash;

                for (var i = 0; i < decreased_productivities.Count; i++)
                {
                    var decreased_productivity = decreased_productivities[i];

                    var time_line_point_x = i;
                    var time_line_point_y = decreased_productivity.Value;

                    // This is the only series whose third tuple element can be true. It carries
                    // IsDecreased, so decreased days are flagged on their points.
                    time_line_series.TimeLinePoints.Add((new Point(time_line_point_x, time_line_point_y), time_line_point_y, decreased_productivity.IsDecreased));
                }
            }

            DataCollection.Add(time_line_series);
        }

        /// <summary>
        /// Добавляет график плавающего среднего
        /// </summary>
        private void AddMovingAverageChartLine(Dictionary<DateTime, double> number_of_file_changes)
        {
            if (!number_of_file_changes.Any(i => i.Value > 0))
                return;

            var time_line_series = new TimeLineSeries();
            {
                time_line_series.ShowValuesOnPoints = false;
                time_line_series.LineColor = Brushes.DarkCyan;
                time_line_series.LineThickness = 2;
                time_line_series.SeriesName = "Продуктивность";
                time_line_series.LinePattern = LinePatternEnum.SquareDot;

                for (var i = 0; i < number_of_file_changes.Count; i++)
                {
                    var number_of_file_changes_value = number_of_file_changes.ElementAt(i).Value;

                    var time_line_point_x = i;
                    var time_line_point_y = number_of_file_changes_value;
                    time_line_series.TimeLinePoints.Add((new Point(time_line_point_x, time_line_point_y), time_line_point_y, false));
                }
            }

            DataCollection.Add(time_line_series);
        }

        /// <summary>
        /// Проверяет наличие снижений продуктивности
        /// </summary>
        private bool IsDecreasedProductivitiesExist(object parameter)
        {
            // The parameter is ignored, and the result depends only on whether the list has items.
            return DecreasedProductivities.Count > 0;
        }

        private async Task ExportToExcelAsync()
        {
            // Asks the user for the target folder. Any result other than OK ends the export
            // without doing anything.
            var fb_dialog = new FolderBrowserDialog();

            var result = fb_dialog.ShowDialog();
            if (result == DialogResult.OK)
            {
                var directory = fb_dialog.SelectedPath;
                // This throw sits outside the try block, so the catch handlers below do not show
                // it and it leaves the command.
                if (!Directory.Exists(directory))
                {
                    throw new DirectoryNotFoundException("Папка не существует, либо находится в процессе редактирования");
                }

                try
                {
                    // Only DirectoryNotFoundException and UnauthorizedAccessException from report
                    // generation are turned into an info dialog. Any other exception propagates.
                    var path_to_excel = await GenerateDecreasedProductivitiesExcelReportAsync(directory, DecreasedProductivities);

                    var confirmation = await LANROTODialog.Instace.PrismDialogLogic.ShowConfirmationBlackDialog(
                                           $"Отчёт сформирован.{Environment.NewLine}" +
                                           $"Открыть расположение файла?",
                                           CancellationToken.None, "Информация",
                                           "Открыть", "Не открывать", true);
                    // The confirmation result is a nullable bool, and only an explicit true opens
                    // the file location.
                    if (confirmation.HasValue && confirmation.Value)
                    {
                        LANROTONavigation.OpenExplorerAndSelectFile(path_to_excel);
                    }
                }
                catch (DirectoryNotFoundException e)
                {
                    await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog(e.Message,
                        CancellationToken.None, "Внимание", "Ок", true);
                }
                catch (UnauthorizedAccessException e)
                {
                    await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog(e.Message,
                        CancellationToken.None, "Внимание", "Ок", true);
                }
            }
        }

        /// <summary>
        /// Формирует Excel-отчёт по снижениям продуктивности
        /// </summary>
        /// <param name="path_directory">Папка для сохранения отчёта</param>
        /// <param name="decreased_productivities">Список снижений</param>
        /// <returns>Полный путь к файлу отчёта</returns>
        private async Task<string> GenerateDecreasedProductivitiesExcelReportAsync(string path_directory, IEnumerable<DecreasedProductivityItem> decreased_productivities)
        {
            if (decreased_productivities == null)
                throw new ArgumentNullException(nameof(decreased_productivities));

            // The file name is "Снижение продуктивности. (<FullName> <first date> - <last
            // date>).xlsx", with both dates in dd.MM.yy. Dates.First() throws if Dates is empty.
            var file_name = string.Format("{0} ({1} {2:dd.MM.yy} - {3:dd.MM.yy}).{4}",
                "Снижение продуктивности.", User.FullName, Dates.First(), Dates.Last(), "xlsx");
            var full_path = Path.Combine(path_directory, file_name);

            // Workbook generation and the disk write run on a thread-pool thread. Their exceptions
            // surface at this await and reach the caller's catch blocks.
            await Task.Run(() =>
            {
                var excel_provider = new ExcelProvider();
                excel_provider.Generate(decreased_productivities, null, "Лист 1");
                // WriteAllBytes overwrites an existing file with the same name.
                File.WriteAllBytes(full_path, excel_provider.File);
            });

            return full_path;
        }

        #endregion

        #region Перегрузка методов

        /// <inheritdoc />
        protected override bool CanAccept()
        {
            // The dialog can always be accepted. There is no input to validate.
            return true;
        }

        /// <inheritdoc />
        protected override void InitializeContent()
        {
            // The user is required: a missing or null "Object1" parameter makes initialization
            // throw.
            User = Parameters.GetValue<CommonUser>("Object1");
            if (User == null)
                throw new ArgumentNullException(nameof(User));

            Title = "Снижение продуктивности";

            var decreased_productivity = Parameters.GetValue<DecreasedProductivityComplex>("Object2");

            Median = decreased_productivity.Median;
            IsIncrease = decreased_productivity.Increase;
            // The table tab is shown only when at least one day has a non-zero value.
            IsProductivitiesTableTabVisible = decreased_productivity.DecreasedProductivities.Any(p => p.Value != 0);
            // The branch is chosen by whether file-change data exists: the full chart when it
            // does, the trimmed chart when it is empty.
            if (decreased_productivity.NumberOfFileChanges.Count > 0)
            {
                InitFullDataSet(decreased_productivity);
                AddDates(Dates, decreased_productivity.NumberOfFileChanges.Keys.ToArray());
                // Series order in DataCollection follows the call order, so the median line is
                // first. The productivity call must follow InitFullDataSet, which fills the list
                // it reads.
                AddMedianChartLine(decreased_productivity.NumberOfFileChanges, decreased_productivity.Median);
                AddPolynomialChartLine(decreased_productivity.Polynomial);
                AddProductivityChartLine(DecreasedProductivities);
                AddMovingAverageChartLine(decreased_productivity.NumberOfFileChanges);
            }
            else
            {
                InitTrimDataSet(decreased_productivity);
                AddDates(Dates, decreased_productivity.DecreasedProductivities.Select(p => p.Day).ToArray());
                // ToDictionary throws ArgumentException if two entries share the same Day.
                AddMedianChartLine(decreased_productivity.DecreasedProductivities.ToDictionary(p => p.Day, i => i.Value), decreased_productivity.Median);
                AddPolynomialChartLine(decreased_productivity.Polynomial);
            }
        }
        #endregion
    }
}
