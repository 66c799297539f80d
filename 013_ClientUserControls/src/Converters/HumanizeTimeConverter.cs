/*
 * Turns dates and time spans into readable Russian text for WPF bindings. The single-value
 * converter handles one value. The multi-value converter joins several values and can put a
 * separator after each one. Both throw on null or on any value that is neither a DateTime nor a
 * TimeSpan.
 */
using ClientUserControls.Helpers.PrivateProfile;
using Humanizer;
using System;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Animation;

namespace ClientUserControls.Converters
{
    /// <summary>
    /// Конвертер, преобразующий дату в человекочитаемый формат
    /// </summary>
    class HumanizeTimeConverter : IValueConverter
    {
        public object Convert(object value, Type target_type, object parameter, CultureInfo culture)
        {
            if (value == null) throw new ArgumentNullException(nameof(value));
            if (value is DateTime d) return d.Humanize();
            // Time spans go through the V2 helper here, while the multi-value converter below uses
            // the older HumanizeTimeSpan helper with different word arguments, so the two
            // converters can word the same span differently.
            if (value is TimeSpan t) return t.HumanizeTimeSpanV2("один|одна", "1", "ru-RU");

            throw new ArgumentException("Принимает только DateTime и TimeSpan");
        }

        public object ConvertBack(object value, Type target_type, object parameter, CultureInfo culture)
        {
            // One-way converter: binding back leaves the source untouched instead of throwing.
            return Binding.DoNothing;
        }
    }

    /// <summary>
    /// Конвертер, который принимает массив из дат и объединяет их человекоподобную строку
    /// </summary>
    class HumanizeTimeMultiConverter : IMultiValueConverter
    {
        /// <summary>
        /// An empty array passes the All check and yields an empty string.
        /// </summary>
        public object Convert(object[] values, Type target_type, object parameter, CultureInfo culture)
        {
            if (values == null) throw new ArgumentNullException(nameof(values));

            //если знак нужен после каждого разделителя
            var sep = parameter as string;

            //если все являются DateTime
            if (values.All(v => v is DateTime || v is TimeSpan))
            {
                var t = string.Empty;
                foreach (var i in values)
                {
                    if (i is DateTime d)
                    {
                        t += d.Humanize();
                    }
                    else if (i is TimeSpan tt)
                    {
                        t +=tt.HumanizeTimeSpan("один", "1", "ru-RU");
                    }
                    //если надо добавить разделитель
                    if (sep != null)
                    {
                        t += sep;
                    }
                }

                // TrimEnd removes any trailing characters found in the separator, not the
                // separator as a whole string. With ", ", the final ", " is dropped, and so is any
                // trailing comma or space from the last value. When no separator is given,
                // TrimEnd(null) trims trailing white space.
                t = t.TrimEnd(sep?.ToCharArray());
                return t;
            }

            throw new ArgumentException("Поддерживается только DateTime и TimeSpan");
        }

        public object[] ConvertBack(object value, Type[] target_types, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
