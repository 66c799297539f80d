/*
 * Defines a chart line series. LineSeriesBase holds the stroke style, name and marker settings,
 * and LineSeries adds the point list that the chart style maps to canvas pixels and draws.
 * SetLinePattern turns the LinePattern choice into a WPF dash array.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Collections.ObjectModel;
using ClientWpfCharts.Models.ChartModel;

namespace ClientWpfCharts.LineChart
{
    public class LineSeries : LineSeriesBase
    {
        /// <summary>
        /// Created once in the constructor and get-only, so it is never null and callers fill it in
        /// place.
        /// </summary>
        public ObservableCollection<Point> LinePoints { get; }

        public LineSeries()
        {
            LinePoints = new ObservableCollection<Point>();
        }
    }

    public abstract class LineSeriesBase : NotifyPropertyChangedBase
    {
        public Brush LineColor { get => line_color; set => line_color = value; }

        public double LineThickness { get => line_thickness; set => line_thickness = value; }

        public LinePatternEnum LinePattern { get; set; }

        public String SeriesName { get => series_name; set => series_name = value; }

        /// <summary>
        /// This is the only setter here that raises a change notification.
        /// </summary>
        public DoubleCollection LineDashPattern { get => line_dash_pattern; set { line_dash_pattern = value; RaisePropertyChanged("LineDashPattern"); } }

        public Symbols Symbols { get; set; }

        /// <summary>
        /// Dash values are multiples of LineThickness, so Dash {4, 3} at thickness 1 gives 4-pixel
        /// dashes with 3-pixel gaps. Any other LinePattern leaves LineDashPattern unchanged.
        /// </summary>
        public void SetLinePattern()
        {
            switch (LinePattern)
            {
                case LinePatternEnum.Dash:
                    LineDashPattern = new DoubleCollection { 4.0, 3.0 };
                    break;
                case LinePatternEnum.Dot:
                    LineDashPattern = new DoubleCollection { 1.0, 2.0 };
                    break;
                case LinePatternEnum.DashDot:
                    LineDashPattern = new DoubleCollection { 4.0, 2.0, 1.0, 2.0 };
                    break;
                case LinePatternEnum.SquareDot:
                    LineDashPattern = new DoubleCollection { 1.0, 1.0 };
                    break;
            }
        }

        private Brush line_color = Brushes.Black;

        private double line_thickness = 1.0;

        /// <summary>
        /// The chart style replaces "Default" with an indexed name when it draws the series.
        /// </summary>
        private String series_name = "Default";

        private DoubleCollection line_dash_pattern;
    }
}
