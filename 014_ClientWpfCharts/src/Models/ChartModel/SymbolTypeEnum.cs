/*
 * Symbol styles for data points; None makes a series skip symbols.
 */
namespace ClientWpfCharts.Models.ChartModel
{
	#region Enums
    public enum SymbolTypeEnum
    {
        None,
        Circle,
        CircleWithValueInside,
        FilledCircle
    }

    #endregion
}
