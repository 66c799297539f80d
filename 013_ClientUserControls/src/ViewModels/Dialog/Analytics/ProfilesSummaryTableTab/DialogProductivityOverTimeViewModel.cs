/*
 * Shows a user's productivity over time as a chart and a table. InitializeContent reads the user
 * and a ProductivityOverTime from the dialog parameters and copies the median. It then fills
 * ProductivityOverTimeItems and sets the axis bounds. When there are file-change counts, each
 * count is paired with its polynomial value; when there are none, only polynomial values are used
 * and productivity is zero. AddDecreasedProductivitiesChart then turns the sorted items into at
 * most three line series and fills Dates, so the X index of each point is also its position in
 * Dates.
 */
using ClientDialogControl.Extentions;
using ClientUserControls.ViewModels.Dialog.Analytics.ProfilesSummaryTableTab.CommonItems;
using ClientWpfCharts.LineChart;
using Extensions.CommonTypes;
using Extensions.CommonTypes.GeneralType;
using Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace ClientUserControls.ViewModels.Dialog.Analytics.ProfilesSummaryTableTab
{
    public sealed class DialogProductivityOverTimeViewModel : PrismDialogBase
    {
        /// <summary>
        /// Aims for about nine Y ticks: the step is the largest value divided by this, rounded,
        /// with a minimum of 1.
        /// </summary>
        private double y_divider = 9;

        private CommonUser user;
        private double median;
        private bool is_productivities_table_tab_visible;

        private double x_min;
        private double x_max;
        private double x_tick;

        private double y_min;
        private double y_max;
        private double y_tick;


        public CommonUser User
        {
            get => user;
            private set
            {
                if (user == value)
                    return;
                user = value;
                RaisePropertyChanged(nameof(User));
            }
        }
        public double Median
        {
            get => median;
            private set
            {
                // Changes smaller than 1e-6 count as equal and raise no notification.
                if (Math.Abs(median - value) < 1e-6)
                    return;
                median = value;
                RaisePropertyChanged(nameof(Median));
            }
        }

        public bool IsProductivitiesTableTabVisible
        {
            get => is_productivities_table_tab_visible;
            private set
            {
                if (is_productivities_table_tab_visible == value)
                    return;
                is_productivities_table_tab_visible = value;
                RaisePropertyChanged(nameof(IsProductivitiesTableTabVisible));
            }
        }

        public ObservableCollection<ProductivityOverTimeItem> ProductivityOverTimeItems { get; }
        /// <summary>
        /// DataCollection gets only the series that have something positive to draw, and Dates
        /// holds one day per X index.
        /// </summary>
        public ObservableCollection<LineSeriesBase> DataCollection
        {
            get; set;
        }
        public ObservableCollection<DateTime> Dates
        {
            get; set;
        }

        public double XMin
        {
            get => x_min;
            private set => SetProperty(ref x_min, value);
        }

        public double XMax
        {
            get => x_max;
            private set => SetProperty(ref x_max, value);
        }

        public double XTick
        {
            get => x_tick;
            private set => SetProperty(ref x_tick, value);
        }

        public double YMin
        {
            get => y_min;
            private set => SetProperty(ref y_min, value);
        }

        public double YMax
        {
            get => y_max;
            private set => SetProperty(ref y_max, value);
        }

        public double YTick
        {
            get => y_tick;
            private set => SetProperty(ref y_tick, value);
        }

        public DialogProductivityOverTimeViewModel()
        {
            ProductivityOverTimeItems = new ObservableCollection<ProductivityOverTimeItem>();
            DataCollection = new ObservableCollection<LineSeriesBase>();
            Dates = new ObservableCollection<DateTime>();
        }

        /// <summary>
        /// Pairs the file-change entry and the polynomial entry found at the same position.
        /// Polynomial therefore needs at least as many entries as NumberOfFileChanges, or ElementAt
        /// throws.
        /// </summary>
        private void InitFullDataSet(ProductivityOverTime productivity_data)
        {
            var productivity_list = new List<ProductivityOverTimeItem>();
            for (int i = 0; i < productivity_data.NumberOfFileChanges.Count; ++i)
            {
                var day_productivity = productivity_data.NumberOfFileChanges.ElementAt(i).Key;
                var productivity = productivity_data.NumberOfFileChanges.ElementAt(i).Value;

                var day_polynomial_value = productivity_data.Polynomial.ElementAt(i).Key;
                var polynomial_value = productivity_data.Polynomial.ElementAt(i).Value;
                
                productivity_list.Add(new ProductivityOverTimeItem(day_productivity, productivity, day_polynomial_value, polynomial_value));
            }

            // Items are sorted by the file-change day after pairing, so each polynomial value
            // stays with the count it was paired with by position.
            ProductivityOverTimeItems.AddRange(productivity_list.OrderBy(p => p.Day));

            YMin = 0;

            var value_y_max = ProductivityOverTimeItems.Count > 0 ? ProductivityOverTimeItems.Max(m => m.Value) : 0;

            // For example, a max of 50 gives 50/9 ≈ 5.56, rounded to a tick of 6, so YMax is 56. A
            // max of 5 is below 9, so the tick is 1 and YMax is 6.
            YTick = value_y_max < y_divider ? 1 : Math.Round((value_y_max / y_divider), 0);
            YMax = value_y_max + YTick;

            XMin = 0;
            // Points sit at X = 0..Count-1, so XMax = Count leaves one unit of space after the
            // last point.
            XMax = ProductivityOverTimeItems.Count;
            XTick = 1;
        }

        /// <summary>
        /// Used when there are no file-change counts: each polynomial entry becomes an item with
        /// zero productivity, dated by the polynomial key.
        /// </summary>
        private void InitTrimDataSet(ProductivityOverTime productivity_data)
        {
            var productivity_list = new List<ProductivityOverTimeItem>();
            for (int i = 0; i < productivity_data.Polynomial.Count; ++i)
            {
                var day_productivity = productivity_data.Polynomial.ElementAt(i).Key;
                var productivity = 0.0;

                var day_polynomial_value = productivity_data.Polynomial.ElementAt(i).Key;
                var polynomial_value = productivity_data.Polynomial.ElementAt(i).Value;

                productivity_list.Add(new ProductivityOverTimeItem(day_productivity, productivity, day_polynomial_value, polynomial_value));
            }

            ProductivityOverTimeItems.AddRange(productivity_list.OrderBy(p => p.Day));

            YMin = 0;

            // The largest polynomial value is doubled for headroom. For example, a max of 3 gives
            // 6, which is below 9, so the tick is 1 and YMax is 6.
            var value_y_max = productivity_data.Polynomial.Count > 0 ? productivity_data.Polynomial.Max(m => m.Value) * 2 : 0;

            YTick = value_y_max < y_divider ? 1 : Math.Round((value_y_max / y_divider), 0);
            // If every polynomial value is zero, YMax becomes 1 so the axis still has a non-zero
            // range.
            YMax = value_y_max == 0 ? 1 : value_y_max;

            XMin = 0;
            XMax = ProductivityOverTimeItems.Count;
            XTick = 1;
        }

        /// <summary>
        /// Builds the productivity, median and polynomial series in one pass over the sorted items,
        /// adding each item's day to Dates in the same pass.
        /// </summary>
        private void AddDecreasedProductivitiesChart()
        {
            var productivity_series_data = new TimeLineSeries()
            {
                ShowValuesOnPoints = false,
                LineColor = Brushes.DodgerBlue,
                LineThickness = 2,
                Symbols = { SymbolType = ClientWpfCharts.Models.ChartModel.SymbolTypeEnum.FilledCircle },
                SeriesName = "Продуктивность",
                LinePattern = LinePatternEnum.Solid
            };
            var median_line_series_data = new TimeLineSeries()
            {
                ShowValuesOnPoints = false,
                LineColor = Brushes.DimGray,
                LineThickness = 1,
                SeriesName = "Медиана",
                LinePattern = LinePatternEnum.Solid
            };
            var polynomial_series_data = new TimeLineSeries()
            {
                ShowValuesOnPoints = false,
                LineColor = Brushes.DarkOrange,
                LineThickness = 2,
                SeriesName = "Среднее",
                LinePattern = LinePatternEnum.Dot
            };

            for (int i = 0; i < ProductivityOverTimeItems.Count; ++i)
            {
                var current_item = ProductivityOverTimeItems[i];

                // X is the item's index in the sorted list, not a date; the chart maps it to a day
                // through Dates.
                var x = i;

                var y = current_item.Value;
                // The point uses the exact value, while its label is rounded to one decimal place.
                var y_value = Math.Round(current_item.Value, 1);
                productivity_series_data.TimeLinePoints.Add((new Point(x, y), y_value, false));

                var polynomial_y = Median;
                // The median is the same Y at every X, which draws a horizontal line.
                median_line_series_data.TimeLinePoints.Add((new Point(x, polynomial_y), polynomial_y, false));
               
                var polynomial_y_value = current_item.PolynomialValue;
                polynomial_series_data.TimeLinePoints.Add((new Point(x, polynomial_y_value), polynomial_y, false));

                Dates.Add(current_item.Day);
            }

            // Each series is added only if it has some positive value, so all-zero data produces
            // an empty chart.
            if (ProductivityOverTimeItems.Any(i => i.Value > 0))
            {
                DataCollection.Add(productivity_series_data);
            }        
            if (Median > 0)
            {
                DataCollection.Add(median_line_series_data);
            }         
            if (ProductivityOverTimeItems.Any(i => i.PolynomialValue > 0))
            {
                DataCollection.Add(polynomial_series_data);
            }
        }

        protected override bool CanAccept()
        {
            return true;
        }

        protected override void InitializeContent()
        {
            Title = "Продуктивность во времени";

            User = Parameters.GetValue<CommonUser>("Object1");
            var productivity_data = Parameters.GetValue<ProductivityOverTime>("Object2");

            // Median must be set before AddDecreasedProductivitiesChart runs, because that method
            // reads it for every point.
            Median = productivity_data.Median;

            // The table tab is shown only when at least one day has a non-zero file-change count.
            IsProductivitiesTableTabVisible = productivity_data.NumberOfFileChanges.Any(p => p.Value != 0);

            // Choosing the branch also sets the axis bounds, and both branches append to
            // ProductivityOverTimeItems without clearing it.
            if (productivity_data.NumberOfFileChanges.Count > 0)
            {
                InitFullDataSet(productivity_data);
            }
            else
            {
                InitTrimDataSet(productivity_data);
            }

            AddDecreasedProductivitiesChart();
        }
    }
}
