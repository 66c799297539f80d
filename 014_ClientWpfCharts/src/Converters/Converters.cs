/*
 * Three WPF value converters that XAML can use directly as markup extensions: bool to Visibility,
 * Color to SolidColorBrush, and LegendLocation to a horizontal or vertical alignment. ProvideValue
 * hands back a cached converter object; the bool and legend converters keep theirs in a static
 * field shared by every use. Only the color converter can convert back; the other two throw when
 * asked.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Markup;
using ClientWpfCharts;
using ClientWpfCharts.LineChart;

namespace ClientWpfCharts.Converters
{
    // Converts bool value to Visibility value
    public class ConvertBoolToVisibility : MarkupExtension, IValueConverter
    {
        #region Converter implementation

        /// <summary>
        /// Static, so every XAML use of the extension reuses this one object once it is created.
        /// </summary>
        private static ConvertBoolToVisibility converter = null;

        public object Convert(object value, Type target_type, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return null;

	        // With no parameter, true means Visible; a parameter of "False" inverts the mapping,
	        // so a false value then gives Visible.
	        var b_parameter = true;
	        // bool.TryParse writes false when parsing fails, so a non-null parameter that is not
	        // "True" or "False" (a non-string becomes null here) also inverts the mapping.
	        if (parameter != null) bool.TryParse(parameter as string,out b_parameter);
			// The cast throws if the bound value is not a bool, e.g. value true with parameter
			// "False" gives Collapsed.
			return (bool)value == b_parameter ? Visibility.Visible : Visibility.Collapsed;
		}

		public object ConvertBack(object value, Type target_type, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

		#endregion

		public override object ProvideValue(IServiceProvider service_provider)
        {
            return converter ?? (converter = new ConvertBoolToVisibility());
        }
    }

    public class ConvertColorToBrush : MarkupExtension, IValueConverter
    {
        #region Converter implementation

        /// <summary>
        /// An instance field, not static, so the cached converter belongs to this extension object
        /// only.
        /// </summary>
        private ConvertColorToBrush instance = null;

        public object Convert(object value, Type target_type, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return null;

            // Any non-Color value gives null, which leaves the target brush unset.
            if (value is Color)
                return new SolidColorBrush((Color)value);

            return null;
        }

		public object ConvertBack(object value, Type target_type, object parameter, System.Globalization.CultureInfo culture)
		{
			// Assumes the brush is a SolidColorBrush; any other brush type makes the cast throw.
			return value != null ? ((SolidColorBrush)value).Color : value;
		}

		#endregion

		public override object ProvideValue(IServiceProvider service_provider)
        {
            return instance ?? (instance = new ConvertColorToBrush());
        }

    }

    public class ConvertLegendLocationToAlignment : MarkupExtension, IValueConverter
    {
        // Parameter can be "H" like Horizontal or "V" like Vertical
        // If nothing specified we'll assume we need a horizontal alignment.

        private static ConvertLegendLocationToAlignment instance;

        public override object ProvideValue(IServiceProvider service_provider)
        {
            return instance ?? (instance = new ConvertLegendLocationToAlignment());
        }

        public object Convert(object value, Type target_type, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null or any other type yields null, leaving the target alignment at its default.
            if (!(value is LegendLocation))
                return null;

            var pos = (LegendLocation)value;

            // -------- H stands for Horizontal alignment ---------
            bool horizontal_alignment = string.IsNullOrEmpty((string)parameter) || ((string)parameter).StartsWith("H");
            // The (string) cast above throws for a non-string parameter; e.g. parameter "V" with
            // BottomRight skips this block and returns VerticalAlignment.Bottom.
            if (horizontal_alignment)
                switch (pos)
                {
                    case LegendLocation.TopLeft:
                    case LegendLocation.BottomLeft:
                        return HorizontalAlignment.Left;
                    case LegendLocation.TopRight:
                    case LegendLocation.BottomRight:
                        return HorizontalAlignment.Right;
                    // All four defined locations are handled, so only an undefined enum value
                    // reaches this.
                    default:
                        return null;
                }

            // -------- Otherwise we want vertical alignment figured out -----------
            switch (pos)
            {
                case LegendLocation.TopLeft:
                case LegendLocation.TopRight:
                    return VerticalAlignment.Top;
                case LegendLocation.BottomLeft:
                case LegendLocation.BottomRight:
                    return VerticalAlignment.Bottom;
            }

            // Reached only by enum values outside the four named corners.
            return null;
        }

        public object ConvertBack(object value, Type target_type, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }


}
