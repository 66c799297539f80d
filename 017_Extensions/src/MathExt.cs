using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Extensions
{
    /// <summary>
    /// Static statistics and numeric extension methods.
    /// </summary>
    public static class MathExt
    {
        /// <summary>
        /// Возвращает значение медианы для входного набора <see cref="source_numbers"/> или 0 если входной набор пуст.
        /// </summary>
        /// <param name="source_numbers">Входной набор со значениями для медианы.</param>
        /// <returns>Значение медианы для входного набора <see cref="source_numbers"/> или 0 если входной набор пуст.</returns>
        public static double Median(this IEnumerable<double> source_numbers)
        {
            if (source_numbers == null) throw new ArgumentNullException(nameof(source_numbers));

            // Copying into a list means the source is enumerated once, and sorting never touches
            // the caller's collection.
            var arr_source = new List<double>(source_numbers);

            switch (arr_source.Count)
            {
                case 0:
                    // Empty input returns 0 rather than throwing, so it cannot be told apart from
                    // a real median of 0.
                    return 0;

                case 1:
                    return arr_source.Single();
            }

            arr_source.Sort();

            var source_count = arr_source.Count;
            // {7, 1, 5, 3} sorts to {1, 3, 5, 7}, so mid_point is 2 and the median is (5 + 3) / 2
            // = 4. With 5 elements the value at index 2 is returned.
            var mid_point = source_count / 2;

            //if count is odd, return value at midpoint; if even, return average of midpoint double values
            var result = (source_count % 2 != 0) ? arr_source[mid_point] : (arr_source[mid_point] + arr_source[mid_point - 1]) / 2;
            return result;
        }

        /// <summary>
        /// Сложение всех <see cref="TimeSpan"/> структур переданных в <see cref="time_spans"/>.
        /// </summary>
        /// <param name="time_spans">Коллекция <see cref="TimeSpan"/> структур для сложения.</param>
        /// <returns>Результат сложения всех <see cref="TimeSpan"/> структур.</returns>
        public static TimeSpan Sum(this IEnumerable<TimeSpan> time_spans)
        {
            // Ticks are summed in checked long arithmetic, so overflow throws OverflowException.
            // Empty input gives TimeSpan.Zero.
            return TimeSpan.FromTicks(time_spans.Sum(span => span.Ticks));
        }

        /// <summary>
        /// Вычисляет среднее арифметическое всех <see cref="TimeSpan"/> структур переданных в <see cref="time_spans"/>.
        /// </summary>
        /// <param name="time_spans">Коллекция <see cref="TimeSpan"/> структур для вычисления среднего арифметического.</param>
        /// <returns>Среднее арифметическое всех <see cref="TimeSpan"/> структур переданных в <see cref="time_spans"/> или 
        /// <see cref="TimeSpan.Zero"/>.</returns>
        public static TimeSpan Average(this IEnumerable<TimeSpan> time_spans)
        {
            var array_time_spans = time_spans as TimeSpan[] ?? time_spans.ToArray();
            // The tick average is a double, and Convert.ToInt64 rounds half to even, so ticks 1
            // and 2 average 1.5 and give 2.
            return !array_time_spans.Any() ? TimeSpan.Zero : TimeSpan.FromTicks(Convert.ToInt64(array_time_spans.Average(span => span.Ticks)));
        }

        /// <summary>
        /// Логарифмическая шкалы с переносом с любыми значениями base и y. Это нужно для того, чтобы получить рендер-значение для положения
        /// текущей точки на графике. Так как значения могут регулярно меняться, то вычисление делается на основе максимальных значений.
        /// </summary>
        /// <param name="max_by_y">Максимальное значение по оси y.</param>
        /// <param name="max_by_x">Максимальное значение по оси x.</param>
        /// <param name="current_x">Текущее значение по оси x, для которой рассчитывается положение на графике в логарифмической шкале.</param>
        /// <returns>Положение точки по оси y в логарифмической шкале.</returns>
        public static double LogarithmicScale(double max_by_y, double max_by_x, double current_x)
        {
            if (max_by_y <= 0) throw new ArgumentOutOfRangeException(nameof(max_by_y));
            if (max_by_x < 0) throw new ArgumentOutOfRangeException(nameof(max_by_x));
            if (current_x < 0) throw new ArgumentOutOfRangeException(nameof(current_x));
            
            // The +1 keeps the logarithm defined at 0 and maps 0 to 0. With max_by_y 100 and
            // max_by_x 99 the scale is 50, and current_x 9 gives 50. When max_by_x is 0 the scale
            // is infinite.
            double scale_height = max_by_y / Math.Log10(max_by_x + 1);
            double rendered_value = Math.Log10(current_x + 1) * scale_height;
            // NaN arises when max_by_x and current_x are both 0, as 0 times infinity. A positive
            // current_x with max_by_x 0 still yields infinity.
            if (double.IsNaN(rendered_value)) rendered_value = 0;
            
            return rendered_value;
        }

        /// <summary>
        /// Раздвоение входного числа на целую часть и дробную.
        /// </summary>
        /// <param name="number">Число для разделения на целую часть и дробную.</param>
        /// <returns>Значения <see cref="ValueTuple"/> с числами целой части <see cref="double"/> и дробной части <see cref="double"/>.</returns>
        public static (double, double) SplitDouble(this double number)
        {
            double int_part = Math.Truncate(number);
            // The fraction keeps the sign, so -2.75 gives (-2, -0.75). Doubles can leave rounding
            // error: 1.1 gives a fraction slightly above 0.1.
            double fraction_part = number - Math.Truncate(number);
            return (int_part, fraction_part);
        }

        /// <summary>
        /// Округление <see cref="double"/> до заданного количества знаков после запятой.
        /// </summary>
        /// <param name="d">Округляемое число.</param>
        /// <param name="digit">Количество знаков после запятой.</param>
        /// <returns>Округленное число.</returns>
        public static double Round(this double d, ushort digit)
        {
            // Midpoints round to even, so 2.5 with 0 digits gives 2. More than 15 digits throws
            // ArgumentOutOfRangeException.
            return Math.Round(d, digit);
        }

        /// <summary>
        /// Calculates the mode of the IEnumerable<T> sequence.
        /// </summary>
        /// <typeparam name="T">Any type.</typeparam>
        /// <param name="source">The collection of type T.</param>
        /// <returns>An IEnumerable collection of all modes of type T.</returns>
        public static IEnumerable<T> Mode<T>(this IEnumerable<T> source)
        {
            if (source == null) throw new ArgumentNullException(nameof(source));

            // Grouping is deferred, so the source is enumerated for Max and again each time the
            // result is enumerated. An empty source makes Max throw InvalidOperationException. All
            // ties are returned in order of first appearance, so {1, 2, 2, 3, 3} gives {2, 3}.
            var groupedValues = source.GroupBy(x => x);
            var maxCount = groupedValues.Max(g => g.Count());

            return groupedValues.Where(g => g.Count() == maxCount).Select(g => g.Key);
        }

        /// <summary>
        /// Calculates the population standard deviation of the sequence.
        /// </summary>
        /// <typeparam name="T">Type convertible to <see cref="double"/>.</typeparam>
        /// <param name="source">The collection of type T.</param>
        /// <returns>The standard deviation.</returns>
        public static double StandardDeviation<T>(this IEnumerable<T> source) where T : IConvertible
        {
            if (source == null) throw new ArgumentNullException(nameof(source));

            // Materialized once so the count, average and sum all read the same values.
            var doubleCollection = source.Select(x => x.ToDouble(CultureInfo.InvariantCulture)).ToList();
            int count = doubleCollection.Count();

            if (count == 0)
            {
                throw new InvalidOperationException("The source sequence is empty.");
            }

            double average = doubleCollection.Average();            
            double sum = doubleCollection.Sum(d => Math.Pow(d - average, 2));

            // Population deviation divides by count, not count - 1. {2, 4, 4, 4, 5, 5, 7, 9} has
            // mean 5 and squared deviations summing to 32, so 32 / 8 = 4 and the result is 2.
            return Math.Sqrt(sum / count);
        }

        /// <summary>
        /// Returns the elements of the sequence in random order.
        /// </summary>
        /// <typeparam name="T">Any type.</typeparam>
        /// <param name="source">The collection of type T.</param>
        /// <returns>The shuffled elements.</returns>
        public static IEnumerable<T> Shuffle<T>(this IEnumerable<T> source)
        {
            if (source == null) throw new ArgumentNullException(nameof(source));

            // The copy leaves the source untouched. The result is an already shuffled array, not a
            // lazy sequence.
            var array_data = source.ToArray();

            var rnd = new Random();
            for (var i = array_data.Length - 1; i > 0; i--)
            {
                // j ranges over 0..i inclusive, so an element may stay in place. This Fisher–Yates
                // range gives every order equal probability.
                int j = rnd.Next(i + 1);
                (array_data[i], array_data[j]) = (array_data[j], array_data[i]);
            }

            return array_data;
        }
    }
}
