/*
 * Alternates ascending and descending sorts per sorting type, running the matching callback; a
 * type's first sort is ascending.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ClientUserControls.ViewModels.FileManager {
    internal sealed class FileItemSort {
        private readonly Dictionary<SortingType, bool> sort_ascending_list = new Dictionary<SortingType, bool>();
        public void Sort(SortingType sort_type, Func<object> ascending_sort_func, Func<object> descending_sort_func) {
            if (!sort_ascending_list.ContainsKey(sort_type)) {
                sort_ascending_list.Add(sort_type, true);
            }
            bool is_sort_ascending = sort_ascending_list[sort_type];
            if (is_sort_ascending)
                ascending_sort_func();
            else
                descending_sort_func();
            // Every type resets to ascending before this one flips, so changing type restarts
            // ascending, while repeated calls on one type alternate ascending, descending,
            // ascending.
            foreach (SortingType sort_key in sort_ascending_list.Keys.ToArray()) {
                sort_ascending_list[sort_key] = true;
            }
            sort_ascending_list[sort_type] = !is_sort_ascending;
        }
    }
}
