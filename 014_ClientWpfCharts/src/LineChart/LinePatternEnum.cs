/*
 * Line dash styles, numbered from one so zero matches no member.
 */
using System.Windows;
using ClientWpfCharts.Models.ChartModel;

namespace ClientWpfCharts.LineChart
{
    public enum LinePatternEnum
    {
        Solid = 1,
        Dash = 2,
        Dot = 3,
        DashDot = 4,
        SquareDot = 5
    }
}
