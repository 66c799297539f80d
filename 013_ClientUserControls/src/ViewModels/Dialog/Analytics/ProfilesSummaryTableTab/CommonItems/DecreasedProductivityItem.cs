/*
 * Holds one day's productivity value and a decreased flag as a read-only row, whose Excel
 * attributes describe how each property is exported. The constructor rounds the value to two
 * places, so 3.14159 becomes 3.14.
 */
using ClientExtensions.ExcelReporting.Utilities;
using System;

namespace ClientUserControls.ViewModels.Dialog.Analytics.ProfilesSummaryTableTab.CommonItems
{
    public class DecreasedProductivityItem
    {
        [Excel(1 + 6 + 1, ColumnName = "Дата", OnlyDate = true, Width = 12)]
        public DateTime Day { get; }

        [Excel(1 + 9 + 1, ColumnName = "Значение", CellStyleIndex = 118)]
        public double Value { get; }

        [Excel(1 + 12 + 1, ColumnName = "Снижение", CellStyleIndex = 114)]
        public bool IsDecreased { get; }

        public DecreasedProductivityItem(DateTime day, double value, bool is_decreased)
        {
            this.Day = day;
            this.Value = Math.Round(value, 2);
            this.IsDecreased = is_decreased;
        }
    }
}
