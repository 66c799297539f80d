/*
 * Builds the contents of a dialog listing the days when a user's file-change counts fall outside
 * the median. InitializeContent reads the user and an ExceedingMedian collection from the dialog
 * parameters, wraps the entries in day order into ExceedMedians, and takes the median from the
 * collection. It then sets the axis ranges and adds the median line before the productivity line.
 * The productivity line also fills Dates, so the date labels exist only when that line is drawn.
 */
using ClientUserControls.ViewModels.Dialog.Analytics.ProfilesSummaryTableTab.CommonItems;
using ClientDialogControl.Extentions;
using ClientWpfCharts.LineChart;
using Extensions.CommonTypes;
using Extensions.CommonTypes.GeneralType;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace ClientUserControls.ViewModels.Dialog.Analytics.ProfilesSummaryTableTab
{
    /// <summary>
    /// View-model диалога предупреждения о выходе за пределы медианы
    /// </summary>
    public sealed class DialogExceedMedianWarningViewModel : PrismDialogBase
    {
        #region Поля

        private double median;

        private CommonUser user;

        private double x_min;

        private double y_min;

        private double y_max;

        private double y_tick;

        private double x_tick;

        private double x_max;

        private bool is_productivities_table_tab_visible;

        #endregion

        #region Свойства

        /// <summary>
        /// Видимость таба "Таблица продуктивностей"
        /// </summary>
        public bool IsProductivitiesTableTabVisible
        {
            get => is_productivities_table_tab_visible;
            private set => SetProperty(ref is_productivities_table_tab_visible, value);
        }

        /// <summary>
        /// Список аномалий
        /// </summary>
        public ObservableCollection<ExceedMedianItem> ExceedMedians { get; }

        /// <summary>
        /// Набор данных графика
        /// </summary>
        public ObservableCollection<LineSeriesBase> DataCollection { get; set; }

        /// <summary>
        /// Список дат
        /// </summary>
        public ObservableCollection<DateTime> Dates { get; set; }

        /// <summary>
        /// Пользователь
        /// </summary>
        public CommonUser User
        {
            get => user;
            private set => SetProperty(ref user, value);
        }

        /// <summary>
        /// Медиана
        /// </summary>
        public double Median
        {
            get => median;
            private set => SetProperty(ref median, value);
        }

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

        #endregion

        #region Переменные

        /// <summary>
        /// Target number of Y-axis divisions. A top value below it gets a tick of 1, otherwise the
        /// tick is the top value / 9 rounded.
        /// </summary>
        private double y_divider = 9;

        #endregion

        #region Конструкторы

        /// <summary>
        /// Создаёт новый view-model
        /// </summary>
        public DialogExceedMedianWarningViewModel()
        {
            ExceedMedians = new ObservableCollection<ExceedMedianItem>();

            DataCollection = new ObservableCollection<LineSeriesBase>();

            Dates = new ObservableCollection<DateTime>();
        }

        #endregion

        #region Методы

        /// <summary>
        /// Добавляет график аномалий и даты
        /// </summary>
        private void AddExceedMedianAndDatesChartLine()
        {
            // Returning here also leaves Dates empty, because the dates are added only inside the
            // loop below.
            if (!ExceedMedians.Any(i => i.NumberOfFilesChanged > 0))
                return;

            var time_line_series = new TimeLineSeries();
            {
                time_line_series.ShowValuesOnPoints = false;
                time_line_series.LineColor = Brushes.DodgerBlue;
                time_line_series.LineThickness = 2;
                time_line_series.SeriesName = "Продуктивность";
                time_line_series.Symbols.SymbolType = ClientWpfCharts.Models.ChartModel.SymbolTypeEnum.Circle;
                time_line_series.LinePattern = LinePatternEnum.Dash;

                for (var i = 0; i < ExceedMedians.Count; i++)
                {
                    var exceed_medians = ExceedMedians[i];

                    var time_line_point_x = i;
                    var time_line_point_y = exceed_medians.NumberOfFilesChanged;

                    // MedianUserProd is passed as the point flag, marking that day's point on the
                    // chart.
                    time_line_series.TimeLinePoints.Add((new Point(time_line_point_x, time_line_point_y), time_line_point_y, exceed_medians.MedianUserProd));

                    // Dates are added in the same order as the points, so label i matches x = i.
                    Dates.Add(exceed_medians.Day);
                }
            }

            DataCollection.Add(time_line_series);
        }

        /// <summary>
        /// Добавляет график медиану
        /// </summary>
        private void AddMedianChartLine()
        {
            // A zero or negative median draws no line.
            if (Median <= 0)
                return;

            var time_line_series = new TimeLineSeries();
            {
                time_line_series.ShowValuesOnPoints = false;
                time_line_series.LineColor = Brushes.DimGray;
                time_line_series.LineThickness = 1;
                time_line_series.SeriesName = "Медиана";
                time_line_series.LinePattern = LinePatternEnum.Dash;

                // Uses the ExceedMedians count for the number of points, so it must run after that
                // list is filled.
                for (var i = 0; i < ExceedMedians.Count; i++)
                {
                    var time_line_point_x = i;
                    var time_line_point_y = Median;
                    time_line_series.TimeLinePoints.Add((new Point(time_line_point_x, time_line_point_y), time_line_point_y, false));
                }
            }

            DataCollection.Add(time_line_series);
        }

        #endregion

        #region Перегрузка методов

        /// <inheritdoc />
        protected override bool CanAccept()
        {
            return true;
        }

        /// <inheritdoc />
        protected override void InitializeContent()
        {
            Title = "Выход за пределы медианы";

            User = Parameters.GetValue<CommonUser>("Object1");

            // Entries are read from the "Array1" parameter. The code uses it without a null check.
            var exceeding_medians = Parameters.GetValue<ICollection<ExceedingMedian>>("Array1");

            // The table tab is shown only when some entry has a non-zero value.
            IsProductivitiesTableTabVisible = exceeding_medians.Any(p => p.Value != 0);

            // Sorting by Day keeps the table rows and the chart x positions in date order.
            foreach (var exceeding_median in exceeding_medians.OrderBy(m => m.Day))
            {
                ExceedMedians.Add(new ExceedMedianItem(exceeding_median));
            }

            // The median comes from the first element in the collection's own order, not from the
            // earliest day.
            Median = exceeding_medians.FirstOrDefault().Median;

            YMin = 0;
            // Worked example: a top count of 5 is below 9, so the tick is 1 and YMax is 6. A top
            // count of 40 gives a tick of round(4.44) = 4 and YMax 44.
            var y_max = ExceedMedians.Max(m => m.NumberOfFilesChanged);
            YTick = y_max < y_divider ? 1 : Math.Round(y_max / y_divider, 0);
            YMax = y_max + YTick;

            XMin = 0;
            // Points sit at x = 0 … Count − 1, so XMax equals the number of entries.
            XMax = ExceedMedians.Count;
            XTick = 1;

            // The median line is added first and the productivity line second. The productivity
            // line is the only one that fills Dates.
            AddMedianChartLine();
            AddExceedMedianAndDatesChartLine();
        }
        #endregion
    }
}
