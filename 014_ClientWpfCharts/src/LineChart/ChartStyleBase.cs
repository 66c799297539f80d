/*
 * Draws data-space line series onto a WPF Canvas. The Xmin..Xmax and Ymin..Ymax ranges (0 to 10
 * each unless set) define the visible window. NormalizePoint maps each data point into canvas
 * pixels with the Y axis flipped. SetLinesControl names and styles each series and adds one
 * Polyline per series to ChartCanvas, while SetLines rewrites the series' own points in place.
 * ChartCanvas must be assigned before either call.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Shapes;
using System.Windows.Media;
using System.Collections.ObjectModel;

namespace ClientWpfCharts.LineChart
{
    public class ChartStyleBase
    {
        public Canvas ChartCanvas { get; set; }

        public double Xmin { get => xmin; set => xmin = value; }

        public double Xmax { get => xmax; set => xmax = value; }

        public double Ymin { get => ymin; set => ymin = value; }

        public double Ymax { get => ymax; set => ymax = value; }

        private double xmin = 0, xmax = 10, ymin = 0, ymax = 10;

        /// <summary>
        /// Linear map: X = (x - Xmin) * Width / (Xmax - Xmin), Y = Height - (y - Ymin) * Height /
        /// (Ymax - Ymin), so larger data Y goes up the canvas. With the default ranges and a
        /// 270×250 canvas, the point (5, 2) becomes (135, 200).
        /// </summary>
        protected virtual Point NormalizePoint(Point pt)
        {
            // An unset (NaN) or non-positive size is replaced by 270×250 on the canvas itself, so
            // this call can also resize ChartCanvas.
            if (Double.IsNaN(ChartCanvas.Width) || ChartCanvas.Width <= 0.0) ChartCanvas.Width = 270;
            if (Double.IsNaN(ChartCanvas.Height) || ChartCanvas.Height <= 0.0) ChartCanvas.Height = 250;
            return new Point
            {
                X = (pt.X - Xmin) * ChartCanvas.Width / (Xmax - Xmin),
                Y = ChartCanvas.Height - (pt.Y - Ymin) * ChartCanvas.Height / (Ymax - Ymin),
            };
        }

        [Obsolete("maybe obsolete, возможно переделать на виртуальный метод")]
        public void SetLines(ObservableCollection<LineSeries> dc)
        {
            if (dc.Count <= 0) return;

            for (int i = 0; i < dc.Count; i++)
            {
                if (dc[i].SeriesName == "Default") dc[i].SeriesName = "LineSeries" + i.ToString();
                dc[i].SetLinePattern();
                for (int j = 0; j < dc[i].LinePoints.Count; ++j)
                {
                    dc[i].LinePoints[j] = NormalizePoint(dc[i].LinePoints[j]);
                }
            }
        }

        public virtual void SetLinesControl(ObservableCollection<LineSeries> dc)
        {
            if (dc.Count <= 0) return;

            // i counts series in collection order, so unnamed series become LineSeries0,
            // LineSeries1, and so on.
            int i = 0;
            foreach (var s in dc)
            {
                var pc = new PointCollection();
                if (s.SeriesName == "Default") s.SeriesName = "LineSeries" + i.ToString();
                // Runs before LineDashPattern is read below, so the polyline gets the dash array
                // for the current LinePattern.
                s.SetLinePattern();
                foreach (var pt in s.LinePoints)
                {
                    var n_pt = NormalizePoint(pt);
                    pc.Add(n_pt);
                }
                var poly_lines = new Polyline();
                poly_lines.Points = pc;
                poly_lines.Stroke = s.LineColor;
                poly_lines.StrokeThickness = s.LineThickness;
                poly_lines.StrokeDashArray = s.LineDashPattern;
                // Existing children are not removed, so each call adds another set of polylines.
                ChartCanvas.Children.Add(poly_lines);
                ++i;
            }
        }
    }
}
