/*
 * Holds one read-only point of a productivity series, paired with a point of its polynomial curve.
 * Both numbers are rounded to two places, so 12.3456 becomes 12.35; both dates are stored
 * unchanged.
 */
using ClientExtensions.ExcelReporting;
using System;

namespace ClientUserControls.ViewModels.Dialog.Analytics.ProfilesSummaryTableTab.CommonItems
{
    public class ProductivityOverTimeItem
    {
        public DateTime Day { get; }
        public double Value { get; }

        public double PolynomialValue { get; }
        public DateTime PolynomialDateTime { get; }

        public ProductivityOverTimeItem(DateTime day, double value, DateTime polynomial_date_time, double polynomial_value)
        {
            this.Day = day;
            this.Value = Math.Round(value, 2);
            this.PolynomialDateTime = polynomial_date_time;
            this.PolynomialValue = Math.Round(polynomial_value, 2);
        }
    }
}
