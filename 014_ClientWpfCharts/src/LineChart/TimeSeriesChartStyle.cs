/*
 * Draws a date-based line chart on two canvases. AddTimeSeriesChartStyle measures tick labels to
 * size the margins, places ChartCanvas inside TextCanvas, and draws the border, grid lines, ticks,
 * labels and title texts. SetTimeSeriesLinesControl then plots each series as a polyline with
 * optional symbols. Both use NormalizePoint and the range and tick values of the base ChartStyle,
 * and X values act as indexes into DateList, so tick x = 3 is labelled with DateList[3].
 */
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows;
using System;
using System.Windows.Shapes;
using System.Collections.ObjectModel;
using ClientWpfCharts.Converters;
using ClientWpfCharts.Models.ChartModel;
using System.Collections.Generic;

namespace ClientWpfCharts.LineChart
{
	public class TimeSeriesChartStyle : ChartStyle
	{
		/// <summary>
		/// Starting margins; left and right are recomputed on every layout call, while bottom stays
		/// at 50.
		/// </summary>
		private double left_offset = 20;
		private double bottom_offset = 50;
		private double right_offset = 10;

		//------------------ Properties --------------------
		public List<DateTime> DateList { get; set; }

		public void AddTimeSeriesChartStyle(TextBlock tb_title, TextBlock tb_x_label, TextBlock tb_y_label, SolidColorBrush chart_border_brush, double chart_border_thickness)
		{
			Point p = new Point();
			Line l = new Line();

			// compute right offset based on length of the last X value
			TextBlock x_max = new TextBlock();
			x_max.Text = Xmax.ToString();
			x_max.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
			Size min_size = x_max.DesiredSize;
			// E.g. an Xmax text measuring 30 wide gives a right offset of 25.
			right_offset = min_size.Width / 2 + 10;

			// compute left offset based on length of Y axis labels
			double maxTickWidth = 0;
			// Walks the same values as the Y tick loop below; YTick must be positive or the loop
			// never ends. min_size keeps the last label's size for the height calculation.
			for (double i = Ymin; i <= Ymax; i += YTick)
			{
				p = NormalizePoint(new Point(Xmin, i));

				TextBlock y_Tick = new TextBlock();
				y_Tick.Text = Math.Round(i, 2).ToString();
				y_Tick.TextAlignment = TextAlignment.Right;
				y_Tick.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
				min_size = y_Tick.DesiredSize;
				if (maxTickWidth < min_size.Width) maxTickWidth = min_size.Width;
			}
			// E.g. a widest label of 36 gives a left offset of 46.
			left_offset = maxTickWidth + 10;

			Canvas.SetLeft(ChartCanvas, left_offset);
			Canvas.SetBottom(ChartCanvas, bottom_offset);
			// Math.Abs keeps the size non-negative when the margins exceed the text canvas.
			ChartCanvas.Width = Math.Abs(TextCanvas.Width - left_offset - right_offset);
			// Half the height of the last measured label, or of the Xmax text when no Y label was
			// measured, is left clear at the top.
			ChartCanvas.Height = Math.Abs(TextCanvas.Height - bottom_offset - min_size.Height / 2);

			Rectangle chart_border = new Rectangle();
			chart_border.Stroke = chart_border_brush;
			chart_border.StrokeThickness = chart_border_thickness;
			chart_border.Width = ChartCanvas.Width;
			chart_border.Height = ChartCanvas.Height;
			chart_border.Effect = new DropShadowEffect { Direction = 120, ShadowDepth = 0 };
			// Z index 10 keeps the border above grid lines and series, which stay at the default
			// index.
			Panel.SetZIndex(chart_border, 10);
			ChartCanvas.Children.Add(chart_border);

			//draw Y grid lines
			if (IsYGrid)
			{
				// Only interior ticks get lines, since the border already marks the ends: Xmin 0,
				// Xmax 10, XTick 2 gives lines at 2, 4, 6 and 8.
				for (double i = Xmin + XTick; i < Xmax; i += XTick)
				{
					Gridline = new Line();
					AddLinePattern();
					Gridline.X1 = NormalizePoint(new Point(i, Ymin)).X;
					Gridline.Y1 = NormalizePoint(new Point(i, Ymin)).Y;
					Gridline.X2 = NormalizePoint(new Point(i, Ymax)).X;
					Gridline.Y2 = NormalizePoint(new Point(i, Ymax)).Y;
					ChartCanvas.Children.Add(Gridline);
				}
			}

			if (IsXGrid)
			{
				for (double i = Ymin + YTick; i < Ymax; i += YTick)
				{
					Gridline = new Line();
					AddLinePattern();
					Gridline.X1 = NormalizePoint(new Point(Xmin, i)).X;
					Gridline.Y1 = NormalizePoint(new Point(Xmin, i)).Y;
					Gridline.X2 = NormalizePoint(new Point(Xmax, i)).X;
					Gridline.Y2 = NormalizePoint(new Point(Xmax, i)).Y;
					ChartCanvas.Children.Add(Gridline);
				}
			}

			//draw line and text values on X axes.

			for (double i = Xmin; i <= Xmax; i += XTick)
			{
				p = NormalizePoint(new Point(i, Ymin));

				l = new Line();
				l.Stroke = chart_border_brush;
				l.X1 = p.X;
				l.Y1 = p.Y;
				l.X2 = p.X;
				l.Y2 = p.Y - 5;
				Panel.SetZIndex(l, 10);
				ChartCanvas.Children.Add(l);

				// Only ticks that fall inside DateList get a label; (int) truncates, so a tick at
				// 1.5 shows DateList[1].
				if (i >= 0 && i < DateList.Count)
				{
					TextBlock x_Tick = new TextBlock();
					// Rotated to read upward; since it rotates about its top-left corner, the top
					// below is moved down by the label width.
					x_Tick.RenderTransform = new RotateTransform(-90);
					x_Tick.FontSize = 10;
					x_Tick.Text = DateList[(int)i].ToShortDateString();					
					x_Tick.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
					var label_size = x_Tick.DesiredSize;
					TextCanvas.Children.Add(x_Tick);

					// left_offset turns the ChartCanvas x into TextCanvas coordinates, and half
					// the height centres the rotated label on the tick.
					Canvas.SetLeft(x_Tick, (left_offset + p.X) - label_size.Height / 2);
					Canvas.SetTop(x_Tick, p.Y + 10 + label_size.Width);
				}
			}

			//draw line and text values on Y axes.

			for (double i = Ymin; i <= Ymax; i += YTick)
			{
				p = NormalizePoint(new Point(Xmin, i));
				l = new Line();
				l.Stroke = chart_border_brush;
				l.X1 = p.X;
				l.Y1 = p.Y;
				l.X2 = p.X + 5;
				l.Y2 = p.Y;
				Panel.SetZIndex(l, 10);
				ChartCanvas.Children.Add(l);

				TextBlock y_Tick = new TextBlock();				
				y_Tick.FontSize = 10;
				y_Tick.Text = Math.Round(i, 2).ToString();
				TextCanvas.Children.Add(y_Tick);

				// Measured from the right edge of TextCanvas, this puts the label's right edge 2
				// units left of the chart.
				Canvas.SetRight(y_Tick, ChartCanvas.Width + right_offset + 2);
				Canvas.SetTop(y_Tick, p.Y);
			}
			
			tb_title.Text = Title;
			tb_x_label.Text = XLabel;
			tb_y_label.Text = YLabel;

			// Aligns the axis label and title with the left edge of the plot area.
			tb_x_label.Margin = new Thickness(left_offset + 2, 2, 2, 2);
			tb_title.Margin = new Thickness(left_offset + 2, 2, 2, 2);
		}

		public void SetTimeSeriesLinesControl(ObservableCollection<LineSeriesBase> dc, bool show_values_on_points)
		{
			// An empty collection draws nothing.
			if (!(dc.Count > 0)) return;

			int serie_cnt = 0;
			// Each element is cast to TimeLineSeries, so any other LineSeriesBase subclass in the
			// collection throws.
			foreach (TimeLineSeries lineSeries in dc)
			{
				var pc = new PointCollection();
				// The counter tracks position, so a third series still named "Default" becomes
				// "LineSeries2".
				if (lineSeries.SeriesName == "Default") lineSeries.SeriesName = "LineSeries" + serie_cnt.ToString();

				// Runs before the polyline reads LineDashPattern.
				lineSeries.SetLinePattern();

				foreach (var (point, value, status) in lineSeries.TimeLinePoints)
				{
					var p = NormalizePoint(point);
					pc.Add(p);

					if (lineSeries.Symbols.SymbolType != SymbolTypeEnum.None)
					{
						// A true flag marks the point in crimson, otherwise blue.
						var current_brush = status ? Brushes.Crimson : Brushes.DodgerBlue;
						// Symbols go in before the polyline, so the line is drawn over them unless
						// AddSymbol sets a higher Z index.
						lineSeries.Symbols.AddSymbol(ChartCanvas, p, current_brush, value);
					}
				}

				var polyLine = new Polyline();
				polyLine.Points = pc;
				polyLine.Stroke = lineSeries.LineColor;
				polyLine.StrokeThickness = lineSeries.LineThickness;
				polyLine.StrokeDashArray = lineSeries.LineDashPattern;

				ChartCanvas.Children.Add(polyLine);
				serie_cnt++;
			}
		}

	}
}
