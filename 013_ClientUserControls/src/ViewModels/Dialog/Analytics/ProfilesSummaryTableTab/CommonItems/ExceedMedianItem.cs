/*
 * Copies one ExceedingMedian record into a read-only row: Day as is, Value into
 * NumberOfFilesChanged and IsExceed into MedianUserProd, with no rounding or checks.
 */
using ClientExtensions.ExcelReporting.Utilities;
using Extensions.CommonTypes;
using System;

namespace ClientUserControls.ViewModels.Dialog.Analytics.ProfilesSummaryTableTab.CommonItems
{
    public class ExceedMedianItem
    {
        public DateTime Day { get; }
        public double NumberOfFilesChanged { get; }
        public bool MedianUserProd { get; }

        public ExceedMedianItem(ExceedingMedian exceed_median)
        {
            this.Day = exceed_median.Day;
            this.NumberOfFilesChanged = exceed_median.Value;
            this.MedianUserProd = exceed_median.IsExceed;
        }
    }
}
