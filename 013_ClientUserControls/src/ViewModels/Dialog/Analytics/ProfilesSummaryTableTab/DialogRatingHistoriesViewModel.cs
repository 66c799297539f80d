/*
 * Shows a user's rating history as a one-line chart with a table. InitializeContent reads the user
 * and a RatingHistory array from the dialog parameters and copies the ratings into
 * RatingHistoryItems in the order given. It then sets the axis bounds from the largest rating and
 * calls AddRatingHistoryAndDatesChartLine. That method plots each rating at its index and adds the
 * matching date to Dates.
 */
using ClientDialogControl.Extentions;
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
    public sealed class DialogRatingHistoriesViewModel : PrismDialogBase
    {
        /// <summary>
        /// The Y step is the largest rating divided by this and rounded, with a minimum of 1.
        /// </summary>
        private double y_divider = 9;

        private bool is_rating_histories_table_tab_visible;
        private CommonUser user;

        private double x_min;
        private double x_max;
        private double x_tick;

        private double y_min;
        private double y_tick;
        private double y_max;

        public bool IsRatingHistoryTableTabVisible
        {
            get => is_rating_histories_table_tab_visible;
            private set => SetProperty(ref is_rating_histories_table_tab_visible, value);
        }
        public ObservableCollection<RatingHistory> RatingHistoryItems { get; }
        public ObservableCollection<LineSeriesBase> DataCollection
        {
            get; set;
        }
        public ObservableCollection<DateTime> Dates
        {
            get; set;
        }
        public CommonUser User
        {
            get => user;
            private set => SetProperty(ref user, value);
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

        public DialogRatingHistoriesViewModel()
        {
            RatingHistoryItems = new ObservableCollection<RatingHistory>();
            DataCollection = new ObservableCollection<LineSeriesBase>();
            Dates = new ObservableCollection<DateTime>();
        }

        private void AddRatingHistoryAndDatesChartLine()
        {
            var rating_series_data = new TimeLineSeries()
            {
                ShowValuesOnPoints = false,
                LineColor = Brushes.DodgerBlue,
                Symbols = { SymbolType = ClientWpfCharts.Models.ChartModel.SymbolTypeEnum.FilledCircle },
                LineThickness = 2,
                SeriesName = "Места",
                LinePattern = LinePatternEnum.Solid
            };

            // X is the item's position in the array as received; no sorting is done here, so the
            // date order depends on the caller.
            for (int i = 0; i < RatingHistoryItems.Count; ++i)
            {
                var current_item = RatingHistoryItems[i];

                var x = i;

                var y = current_item.Rating;
                rating_series_data.TimeLinePoints.Add((new Point(x, y), y, false));
                Dates.Add(current_item.Date);
            }

            // The series is added only when some rating is positive, so all-zero history leaves
            // DataCollection empty.
            if (RatingHistoryItems.Any(i => i.Rating > 0))
            {
                DataCollection.Add(rating_series_data);
            }
        }

        protected override bool CanAccept()
        {
            return true;
        }

        protected override void InitializeContent()
        {
            Title = "История мест";

            User = Parameters.GetValue<CommonUser>("Object1");
            var rating_arrays = Parameters.GetValue<RatingHistory[]>("Array1");

            RatingHistoryItems.AddRange(rating_arrays);

            // The table tab is shown only when at least one rating is non-zero.
            IsRatingHistoryTableTabVisible = rating_arrays.Any(p => p.Rating != 0);

            YMin = 0;

            // Enumerable.Max throws on an empty sequence, so at least one rating is expected here.
            var value_y_max = RatingHistoryItems.Max(r => r.Rating);

            // For example, a max rating of 27 gives 27/9 = 3, so the tick is 3 and YMax is 30. A
            // max of 4 gives a tick of 1 and YMax 5.
            YTick = value_y_max < y_divider ? 1 : Math.Round((value_y_max / y_divider), 0);
            YMax = value_y_max + YTick;

            XMin = 0;
            // Points sit at X = 0..Count-1, so XMax = Count leaves one unit of space after the
            // last point.
            XMax = RatingHistoryItems.Count;
            XTick = 1;

            AddRatingHistoryAndDatesChartLine();
        }
    }
}
