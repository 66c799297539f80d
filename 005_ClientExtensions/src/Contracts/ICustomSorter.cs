/*
 * A non-generic comparer that also carries a settable sort direction, ascending or descending.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace ClientExtensions.Contracts
{
    public interface ICustomSorter : IComparer
    {
        ListSortDirection SortDirection { get; set; }
    }
}
