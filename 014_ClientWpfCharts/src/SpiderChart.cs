using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace ClientWpfCharts
{
    /// <summary>
    /// Radar (spider) chart: one spoke per axis, a web of rings, and each <see cref="ChartLine"/>
    /// drawn as a closed polygon whose i-th point lies on the i-th spoke at its value. The scale
    /// runs from 0 at the centre to <see cref="Maximum"/> (or, when that is 0, the largest value of
    /// all lines) at the rim. Line names are listed as a legend under the chart.
    /// </summary>
    public class SpiderChart : FrameworkElement
    {
        /// <summary>
        /// Ring k of the web lies at radius * k / 5. With a radius of 150 the rings sit at 30, 60,
        /// 90, 120 and 150.
        /// </summary>
        private const int RingCount = 5;
        /// <summary>
        /// Space kept free around the web for axis labels. Each label is centred on its spoke 35
        /// beyond the rim and wraps at a width of 140.
        /// </summary>
        private const double LabelMargin = 70;
        private const double LegendRowHeight = 18;

        public static readonly DependencyProperty LinesProperty = DependencyProperty.Register(
            nameof(Lines), typeof(IEnumerable<ChartLine>), typeof(SpiderChart),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty AxesProperty = DependencyProperty.Register(
            nameof(Axes), typeof(IEnumerable), typeof(SpiderChart),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty AxisLabelMemberPathProperty = DependencyProperty.Register(
            nameof(AxisLabelMemberPath), typeof(string), typeof(SpiderChart),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(
            nameof(Maximum), typeof(double), typeof(SpiderChart),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// The lines to draw; each has one point per axis, in the order of <see cref="Axes"/>.
        /// </summary>
        public IEnumerable<ChartLine> Lines
        {
            get => (IEnumerable<ChartLine>)GetValue(LinesProperty);
            set => SetValue(LinesProperty, value);
        }

        /// <summary>
        /// The axes, clockwise from the top. Each item's label is its <see cref="AxisLabelMemberPath"/>
        /// property, or the item's text when no path is set.
        /// </summary>
        public IEnumerable Axes
        {
            get => (IEnumerable)GetValue(AxesProperty);
            set => SetValue(AxesProperty, value);
        }

        public string AxisLabelMemberPath
        {
            get => (string)GetValue(AxisLabelMemberPathProperty);
            set => SetValue(AxisLabelMemberPathProperty, value);
        }

        /// <summary>
        /// Value at the rim; 0 takes the largest value of all lines.
        /// </summary>
        public double Maximum
        {
            get => (double)GetValue(MaximumProperty);
            set => SetValue(MaximumProperty, value);
        }

        protected override Size MeasureOverride(Size available_size)
        {
            // An unbounded layout slot gets 400; a bounded one is taken whole.
            double width = double.IsInfinity(available_size.Width) ? 400 : available_size.Width;
            double height = double.IsInfinity(available_size.Height) ? 400 : available_size.Height;
            return new Size(width, height);
        }

        protected override void OnRender(DrawingContext dc)
        {
            string[] labels = GetAxisLabels();
            // Null lines are dropped here, so later loops need no null checks.
            ChartLine[] lines = Lines?.Where(l => l != null).ToArray() ?? new ChartLine[0];
            int axes_count = labels.Length;
            // Fewer than three axes give no polygon, so nothing is drawn at all, legend included.
            if (axes_count < 3) return;

            // Only lines with a name take a legend row. Three named lines take 54.
            double legend_height = lines.Count(l => !string.IsNullOrEmpty(l.Name)) * LegendRowHeight;
            // With 600 by 500, and two named lines taking 36, the radius is min(600, 464) / 2 - 70
            // = 162.
            double radius = Math.Min(ActualWidth, ActualHeight - legend_height) / 2 - LabelMargin;
            // Too small to draw a web plus its labels, so nothing is drawn.
            if (radius <= 0) return;
            var centre = new Point(ActualWidth / 2, (ActualHeight - legend_height) / 2);
            double maximum = GetMaximum(lines);
            // FormattedText needs the DPI scale to render text sharply.
            double pixels_per_dip = VisualTreeHelper.GetDpi(this).PixelsPerDip;

            var web_pen = new Pen(Brushes.LightGray, 1);
            for (int ring = 1; ring <= RingCount; ring++)
                dc.DrawGeometry(null, web_pen, Polygon(centre, Enumerable.Repeat(radius * ring / RingCount, axes_count).ToArray()));

            for (int i = 0; i < axes_count; i++)
            {
                Point end = PointOnSpoke(centre, radius, i, axes_count);
                dc.DrawLine(web_pen, centre, end);

                var text = Text(labels[i], 12, Brushes.Black, pixels_per_dip);
                text.TextAlignment = TextAlignment.Center;
                text.MaxTextWidth = LabelMargin * 2;
                Point at = PointOnSpoke(centre, radius + LabelMargin / 2, i, axes_count);
                dc.DrawText(text, new Point(at.X - text.MaxTextWidth / 2, at.Y - text.Height / 2));
            }

            foreach (ChartLine line in lines)
            {
                double[] values = (line.PointDataSource ?? Enumerable.Empty<ChartLine.PointData>())
                    .Take(axes_count).Select(p => p.Value).ToArray();
                // A line with fewer points than axes is skipped. Points past the last axis are cut
                // off by Take.
                if (values.Length != axes_count) continue;

                // Values are clamped to the range 0 to maximum. With a maximum of 10 on a radius
                // of 150, a value of 5 lands at 75, 15 lands at 150, and -2 lands at 0. GetMaximum
                // never returns 0, so there is no division by zero.
                double[] distances = values.Select(v => radius * Math.Max(0, Math.Min(v, maximum)) / maximum).ToArray();
                var fill = new SolidColorBrush(line.FillColor);
                var pen = new Pen(new SolidColorBrush(line.LineColor), line.LineThickness);
                dc.DrawGeometry(fill, pen, Polygon(centre, distances));

                int index = 0;
                // Not null here: the check above already required axes_count points from this
                // source.
                foreach (ChartLine.PointData point in line.PointDataSource.Take(axes_count))
                {
                    Point at = PointOnSpoke(centre, distances[index], index, axes_count);
                    dc.DrawEllipse(point.Brush, null, at, 4, 4);
                    if (line.DrawDataOnPoints)
                        dc.DrawText(Text(point.Value.ToString("0.##", CultureInfo.CurrentCulture), 11, Brushes.Black, pixels_per_dip),
                            new Point(at.X + 5, at.Y - 16));
                    index++;
                }
            }

            // The legend starts right under the square chart area and grows down by one row per
            // named line.
            double legend_y = ActualHeight - legend_height;
            foreach (ChartLine line in lines.Where(l => !string.IsNullOrEmpty(l.Name)))
            {
                dc.DrawRectangle(new SolidColorBrush(line.LineColor), null, new Rect(4, legend_y + 4, 12, 10));
                dc.DrawText(Text(line.Name, 12, Brushes.Black, pixels_per_dip), new Point(22, legend_y + 1));
                legend_y += LegendRowHeight;
            }
        }

        private string[] GetAxisLabels()
        {
            if (Axes == null) return new string[0];

            string path = AxisLabelMemberPath;
            return Axes.Cast<object>().Select(axis =>
            {
                if (axis == null) return string.Empty;
                if (string.IsNullOrEmpty(path)) return axis.ToString();
                // The label comes from a property found by reflection. A missing property or a
                // null value gives an empty label instead of an error.
                return axis.GetType().GetProperty(path)?.GetValue(axis)?.ToString() ?? string.Empty;
            }).ToArray();
        }

        private double GetMaximum(IEnumerable<ChartLine> lines)
        {
            // A negative Maximum is treated like 0 and falls back to the data.
            if (Maximum > 0) return Maximum;

            // Counts every point of every line, including points past the last axis and lines
            // later skipped for having too few points.
            double largest = lines.SelectMany(l => l.PointDataSource ?? Enumerable.Empty<ChartLine.PointData>())
                .Select(p => p.Value).DefaultIfEmpty(0).Max();
            // With no positive value at all, 1 is used, so every point sits at the centre and the
            // division stays defined.
            return largest > 0 ? largest : 1;
        }

        /// <summary>
        /// The point at a distance from the centre on the spoke of an axis; axis 0 points up and
        /// the others follow clockwise.
        /// </summary>
        private static Point PointOnSpoke(Point centre, double distance, int axis, int axes_count)
        {
            // Starting at -90 degrees puts axis 0 straight up. Because WPF's y axis points down,
            // growing angles run clockwise. With 4 axes: up, right, down, left.
            double angle = 2 * Math.PI * axis / axes_count - Math.PI / 2;
            return new Point(centre.X + distance * Math.Cos(angle), centre.Y + distance * Math.Sin(angle));
        }

        private static Geometry Polygon(Point centre, double[] distances)
        {
            var geometry = new StreamGeometry();
            using (StreamGeometryContext context = geometry.Open())
            {
                // The figure is filled and closed back to the first point. At least one distance
                // is needed; callers always pass three or more.
                context.BeginFigure(PointOnSpoke(centre, distances[0], 0, distances.Length), true, true);
                for (int i = 1; i < distances.Length; i++)
                    context.LineTo(PointOnSpoke(centre, distances[i], i, distances.Length), true, false);
            }
            // Frozen geometry cannot change afterwards and can be handed to the render thread
            // without copying.
            geometry.Freeze();
            return geometry;
        }

        private FormattedText Text(string text, double size, Brush brush, double pixels_per_dip) =>
            new FormattedText(text ?? string.Empty, CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                new Typeface("Segoe UI"), size, brush, pixels_per_dip);
    }
}
