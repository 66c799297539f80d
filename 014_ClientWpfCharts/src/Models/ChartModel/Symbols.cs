/*
 * Holds marker style settings and draws a marker onto a WPF Canvas at a point already in canvas
 * coordinates. The first AddSymbol overload draws only the Circle type, with an optional tooltip.
 * The second takes a per-point brush and numeric value and also supports FilledCircle and
 * CircleWithValueInside; the latter draws the rounded value on a disc sized to fit it. A
 * SymbolType that an overload does not handle draws nothing. SetTooltipContent builds the tooltip
 * for both overloads.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Controls;
using Microsoft.Win32;

namespace ClientWpfCharts.Models.ChartModel
{
    public class Symbols
    {
        private SymbolTypeEnum symbol_type;
        private double symbol_size;
        private Brush border_color;
        private Brush fill_color;
        private double border_thickness;
        private String tooltip_info;

        public Symbols()
        {
            symbol_type = SymbolTypeEnum.None;
            symbol_size = 8.0;
            border_color = Brushes.Black;
            fill_color = Brushes.Black;
            border_thickness = 1.0;
        }

        public double BorderThickness { get => border_thickness; set => border_thickness = value; }

        public Brush BorderColor { get => border_color; set => border_color = value; }

        public Brush FillColor { get => fill_color; set => fill_color = value; }

        public double SymbolSize { get => symbol_size; set => symbol_size = value; }

        public SymbolTypeEnum SymbolType { get => symbol_type; set => symbol_type = value; }

        public String TooltipInfo { get => tooltip_info; set => tooltip_info = value; }

        /// <summary>
        /// Tooltip text comes from the tooltip_info parameter, not the TooltipInfo property, and a
        /// null or whitespace value adds no tooltip. The circle is always filled white, whatever
        /// FillColor holds.
        /// </summary>
        public void AddSymbol(Canvas chart_canvas, Point pt, String tooltip_info = null)
        {
            Polygon polyg = new Polygon();
            polyg.Stroke = BorderColor;
            polyg.StrokeThickness = BorderThickness;
            Ellipse ellipse = new Ellipse();
            ellipse.Stroke = BorderColor;
            ellipse.StrokeThickness = BorderThickness;
            Line line = new Line();

            // Subtracting half the size centres the marker: SymbolSize 8 at (100, 50) puts its
            // top-left at (96, 46).
            double hsize = 0.5 * SymbolSize;

            Panel.SetZIndex(polyg, 5);
            Panel.SetZIndex(ellipse, 5);

            switch (SymbolType)
            {
                case SymbolTypeEnum.None:
                    break;
                case SymbolTypeEnum.Circle:
                    ellipse.Fill = Brushes.White;
                    ellipse.Width = SymbolSize;
                    ellipse.Height = SymbolSize;
                    if (!string.IsNullOrWhiteSpace(tooltip_info)) { SetTooltipContent(ellipse, tooltip_info); }
                    Canvas.SetLeft(ellipse, pt.X - hsize);
                    Canvas.SetTop(ellipse, pt.Y - hsize);
                    chart_canvas.Children.Add(ellipse);
                    break;
            }
        }

        /// <summary>
        /// A non-null symbol_brush replaces BorderColor for the stroke and also colours the tooltip
        /// text, which shows value.
        /// </summary>
        public void AddSymbol(Canvas chart_canvas, Point pt, Brush symbol_brush, Double value)
        {
            Polygon polyg = new Polygon();
            polyg.Stroke = BorderColor;
            polyg.StrokeThickness = BorderThickness;
            Ellipse ellipse = new Ellipse();
            ellipse.Stroke = BorderColor;
            ellipse.StrokeThickness = BorderThickness;
            Line line = new Line();

            double hsize = 0.5 * SymbolSize;

            Panel.SetZIndex(polyg, 5);
            // Circle and FilledCircle markers get Z-index 100, placing them above canvas children
            // with lower indices, such as first-overload markers at 5.
            Panel.SetZIndex(ellipse, 100);

            switch (SymbolType)
            {
                case SymbolTypeEnum.None:
                    break;
                case SymbolTypeEnum.Circle:
                    ellipse.Fill = Brushes.White;
                    ellipse.Width = SymbolSize;
                    ellipse.Height = SymbolSize;
                    ellipse.Stroke = symbol_brush ?? BorderColor;
                    // value.ToString() uses the current culture here, whereas
                    // CircleWithValueInside formats with the invariant culture.
                    SetTooltipContent(ellipse, value.ToString(), symbol_brush);
                    Canvas.SetLeft(ellipse, pt.X - hsize);
                    Canvas.SetTop(ellipse, pt.Y - hsize);
                    chart_canvas.Children.Add(ellipse);
                    break;

                case SymbolTypeEnum.FilledCircle:
                    // As Circle, but the disc is filled with the point's brush.
                    ellipse.Fill = symbol_brush ?? FillColor;
                    ellipse.Width = SymbolSize;
                    ellipse.Height = SymbolSize;
                    ellipse.Stroke = symbol_brush ?? BorderColor;
                    SetTooltipContent(ellipse, value.ToString(), symbol_brush);
                    Canvas.SetLeft(ellipse, pt.X - hsize);
                    Canvas.SetTop(ellipse, pt.Y - hsize);
                    chart_canvas.Children.Add(ellipse);
                    break;

                case SymbolTypeEnum.CircleWithValueInside:
                    // There is no FillColor fallback here, so a null symbol_brush leaves the disc
                    // unfilled.
                    ellipse.Fill = symbol_brush;
                    ellipse.Width = 0;
                    ellipse.Height = 0;
                    ellipse.Stroke = symbol_brush ?? BorderColor;

                    TextBlock lbl = new TextBlock();
                    Size lbl_size = new Size();
                    double lbl_max_dim = 0.0;

                    // The disc and the label both get a tooltip, so hovering over either shows the
                    // exact value.
                    SetTooltipContent(ellipse, value.ToString(System.Globalization.CultureInfo.InvariantCulture), symbol_brush);

                    lbl.FontSize = 10.0;
                    lbl.Margin = new Thickness(2.0);
                    lbl.Foreground = Brushes.Azure;
                    // Math.Round uses banker's rounding by default, so 2.5 shows as 2 and 3.5 as
                    // 4.
                    lbl.Text = Math.Round(value).ToString(System.Globalization.CultureInfo.InvariantCulture);
                    SetTooltipContent(lbl, value.ToString(System.Globalization.CultureInfo.InvariantCulture), symbol_brush);
                    // Measuring with unlimited space gives the label's natural size, including its
                    // 2-pixel margin, before the label is placed.
                    lbl.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                    lbl_size = lbl.DesiredSize;
                    lbl_max_dim = Math.Max(lbl_size.Width, lbl_size.Height);
                    // The disc diameter is the larger label dimension, so a 20×17 label gets a
                    // 20-pixel circle that covers it.
                    ellipse.Width = ellipse.Height = lbl_max_dim;

                    // These values replace the earlier index of 100, so the label (20) draws above
                    // its disc (10).
                    Panel.SetZIndex(ellipse, 10);
                    Panel.SetZIndex(lbl, 20);

                    // Label and disc are each centred on pt. For a 20×17 label at (100, 50), the
                    // label's top-left is (90, 41.5) and the disc's is (90, 40).
                    Canvas.SetLeft(lbl, pt.X - 0.5 * lbl_size.Width);
                    Canvas.SetTop(lbl, pt.Y - 0.5 * lbl_size.Height);
                    Canvas.SetLeft(ellipse, pt.X - 0.5 * lbl_max_dim);
                    Canvas.SetTop(ellipse, pt.Y - 0.5 * lbl_max_dim);
                    chart_canvas.Children.Add(lbl);
                    chart_canvas.Children.Add(ellipse);
                    break;
            }
        }

        /// <summary>
        /// Each element gets a new ToolTip. Null text becomes empty, and a null brush falls back to
        /// black text.
        /// </summary>
        private static void SetTooltipContent(FrameworkElement element, String tooltip_text, Brush text_brush = null)
        {
            element.ToolTip = new ToolTip() { Content = tooltip_text ?? "", HasDropShadow = true, Foreground = text_brush ?? Brushes.Black };
        }
    }
}
