/*
 * Names the four chart corners where a legend can be placed.
 */
using ClientWpfCharts;
using ClientWpfCharts.LineChart;
using ClientWpfCharts.Models.ChartModel;

namespace ClientWpfCharts
{
    public enum LegendLocation
    {
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight
    }
}
