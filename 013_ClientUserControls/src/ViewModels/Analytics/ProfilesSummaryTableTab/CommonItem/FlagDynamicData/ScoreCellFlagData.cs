/*
 * Bindable score cell for the summary table holding either a percentage share of a total or a raw
 * score, its display text, and a column caption chosen by the AlternativeNamesRating server flag.
 */
using System;
using System.Globalization;
using CoreLogicC;
using Extensions.CommonTypes.GeneralType;
using Extensions.CommonTypes.LicenseType;
using Prism.Mvvm;

namespace ClientUserControls.ViewModels.Analytics.ProfilesSummaryTableTab.CommonItem.FlagDynamicData
{
    public class ScoreCellFlagData : BindableBase
    {
        /// <summary>
        /// Fetched once, on first use of the type, and shared by every instance, so flags changed
        /// later are not seen by new cells.
        /// </summary>
        private static GlobalServerCanResult ServerFlags = CoreLogicFactory.Instance.SystemLogic.GlobalServerCan();

        private double value;
        private string display_value;
        private string excel_column_name;

        public double Value
        {
            get => value;
            private set
            {
                // Changes smaller than 0.00001 are ignored and raise no notification.
                if (Math.Abs(this.value - value) < 0.00001) return;
                this.value = value;
                RaisePropertyChanged();
            }
        }

        public string DisplayValue
        {
            get => display_value;
            private set
            {
                if (display_value == value) return;
                display_value = value;
                RaisePropertyChanged();
            }
        }

        public string ExcelColumnName
        {
            get => excel_column_name;
            private set
            {
                if (excel_column_name == value) return;
                excel_column_name = value;
                RaisePropertyChanged();
            }
        }

        public ScoreCellFlagData(int value, int sum_of_scores)
        {
            // A zero score or zero total gives 0 without dividing.
            if (value == 0 || sum_of_scores == 0)
            {
                Value = 0d;
            }
            else
            {
                // Casting first avoids integer division; e.g. 25 of 200 gives 12.5, shown as
                // 12.500 with the current culture's decimal separator.
                Value = Math.Round((double) value / sum_of_scores * 100, 3, MidpointRounding.AwayFromZero);
            }

            DisplayValue = Value.ToString("0.000", CultureInfo.CurrentCulture);

            Init();
        }

        /// <summary>
        /// Stores the raw score; default formatting shows e.g. 42 as "42" with no decimals.
        /// </summary>
        public ScoreCellFlagData(int value)
        {
            Value = value;

            DisplayValue = Value.ToString(CultureInfo.CurrentCulture);

            Init();
        }

        private void Init()
        {
            SetExcelColumnName();
        }

        private void SetExcelColumnName()
        {
            ExcelColumnName = ServerFlags.AlternativeNamesRating ? "Вклад, " + "% " : "Баллы";
        }
    }
}
