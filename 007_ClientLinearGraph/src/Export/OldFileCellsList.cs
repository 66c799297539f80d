/*
 * Groups RealCell entries under one name as a single record.
 */
using System.Collections.Generic;

namespace ClientLinearGraph.Export;

record OldFileCellsList
{
    internal string ListName { get; init; }

    internal List<RealCell> CellsCollection { get; init; }

    internal OldFileCellsList(string list_name, IEnumerable<RealCell> cells_collection)
    {
        ListName = list_name;
        // Reads the input into a new list, so later changes to the source sequence don't show
        // here.
        CellsCollection = new (cells_collection);
    }
}
