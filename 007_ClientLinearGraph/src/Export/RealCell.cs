/*
 * Pairs an OpenXML spreadsheet Cell with a separate string value, so both travel together.
 */
using DocumentFormat.OpenXml.Spreadsheet;

namespace ClientLinearGraph.Export;

record RealCell
{
    internal Cell BaseCell { get; init; }

    internal string RealValue { get; init; }

    internal RealCell(Cell cell, string value)
    {
        BaseCell = cell;
        RealValue = value;
    }
}
