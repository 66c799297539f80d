using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ClientWpfCharts.LineChart
{
    /// <summary>
    /// Adds to the plot canvas and range the canvas for labels, the texts, the tick steps and
    /// the grid switches.
    /// </summary>
    public class ChartStyle : ChartStyleBase
    {
        /// <summary>
        /// Holds the plot canvas and the tick labels drawn around it.
        /// </summary>
        public Canvas TextCanvas { get; set; }

        public string Title { get; set; }

        public string XLabel { get; set; }

        public string YLabel { get; set; }

        // Steps between ticks in data units; they must stay positive, since the drawing loops
        // advance by them.
        public double XTick { get; set; } = 1;

        public double YTick { get; set; } = 1;

        public bool IsXGrid { get; set; } = true;

        public bool IsYGrid { get; set; } = true;

        /// <summary>
        /// The grid line being added.
        /// </summary>
        protected Line Gridline { get; set; }

        /// <summary>
        /// Draws the grid line thin, light grey and dashed, so it stays behind the series.
        /// </summary>
        protected void AddLinePattern()
        {
            Gridline.Stroke = Brushes.LightGray;
            Gridline.StrokeThickness = 1.0;
            Gridline.StrokeDashArray = new DoubleCollection { 4.0, 3.0 };
        }
    }
}
