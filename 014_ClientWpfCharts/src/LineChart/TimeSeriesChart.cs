using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ClientWpfCharts.LineChart
{
    /// <summary>
    /// Line chart over days: draws the <see cref="TimeLineSeries"/> of <see cref="DataCollection"/>
    /// with <see cref="TimeSeriesChartStyle"/>, X being the point's index, labelled from
    /// <see cref="Dates"/>. It takes the size its parent gives it and redraws when that size, a
    /// property or one of the two collections changes.
    /// </summary>
    public class TimeSeriesChart : Canvas
    {
        public static readonly DependencyProperty DataCollectionProperty = Register(nameof(DataCollection), typeof(ObservableCollection<LineSeriesBase>), null);
        public static readonly DependencyProperty DatesProperty = Register(nameof(Dates), typeof(ObservableCollection<DateTime>), null);
        public static readonly DependencyProperty XMinProperty = Register(nameof(XMin), typeof(double), 0.0);
        public static readonly DependencyProperty XMaxProperty = Register(nameof(XMax), typeof(double), 0.0);
        public static readonly DependencyProperty XTickProperty = Register(nameof(XTick), typeof(double), 0.0);
        public static readonly DependencyProperty YMinProperty = Register(nameof(YMin), typeof(double), 0.0);
        public static readonly DependencyProperty YMaxProperty = Register(nameof(YMax), typeof(double), 0.0);
        public static readonly DependencyProperty YTickProperty = Register(nameof(YTick), typeof(double), 0.0);

        public ObservableCollection<LineSeriesBase> DataCollection { get => (ObservableCollection<LineSeriesBase>)GetValue(DataCollectionProperty); set => SetValue(DataCollectionProperty, value); }
        public ObservableCollection<DateTime> Dates { get => (ObservableCollection<DateTime>)GetValue(DatesProperty); set => SetValue(DatesProperty, value); }
        public double XMin { get => (double)GetValue(XMinProperty); set => SetValue(XMinProperty, value); }
        public double XMax { get => (double)GetValue(XMaxProperty); set => SetValue(XMaxProperty, value); }
        public double XTick { get => (double)GetValue(XTickProperty); set => SetValue(XTickProperty, value); }
        public double YMin { get => (double)GetValue(YMinProperty); set => SetValue(YMinProperty, value); }
        public double YMax { get => (double)GetValue(YMaxProperty); set => SetValue(YMaxProperty, value); }
        public double YTick { get => (double)GetValue(YTickProperty); set => SetValue(YTickProperty, value); }

        public TimeSeriesChart()
        {
            ClipToBounds = true;
            SizeChanged += (_, __) => Redraw();
        }

        private static DependencyProperty Register(string name, Type type, object default_value) =>
            DependencyProperty.Register(name, type, typeof(TimeSeriesChart), new PropertyMetadata(default_value, OnChartPropertyChanged));

        private static void OnChartPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var chart = (TimeSeriesChart)d;
            // The view model fills its collections after binding, so their changes redraw as well.
            if (e.OldValue is INotifyCollectionChanged old_collection) old_collection.CollectionChanged -= chart.OnCollectionChanged;
            if (e.NewValue is INotifyCollectionChanged new_collection) new_collection.CollectionChanged += chart.OnCollectionChanged;
            chart.Redraw();
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => Redraw();

        private void Redraw()
        {
            Children.Clear();
            // The style steps its loops by the ticks and divides by the ranges, so nothing is drawn
            // until the view model has set them.
            if (ActualWidth <= 0 || ActualHeight <= 0 || XTick <= 0 || YTick <= 0 || XMax <= XMin || YMax <= YMin)
                return;

            var text_canvas = new Canvas { Width = ActualWidth, Height = ActualHeight };
            var chart_canvas = new Canvas();
            text_canvas.Children.Add(chart_canvas);
            Children.Add(text_canvas);

            var style = new TimeSeriesChartStyle
            {
                TextCanvas = text_canvas, ChartCanvas = chart_canvas, DateList = Dates?.ToList() ?? new List<DateTime>(),
                Xmin = XMin, Xmax = XMax, XTick = XTick, Ymin = YMin, Ymax = YMax, YTick = YTick
            };
            // The dialogs show their own title and name no axes, so the style's texts stay unshown.
            style.AddTimeSeriesChartStyle(new TextBlock(), new TextBlock(), new TextBlock(), Brushes.Gray, 1);
            if (DataCollection != null)
                style.SetTimeSeriesLinesControl(DataCollection, false);
        }
    }
}
