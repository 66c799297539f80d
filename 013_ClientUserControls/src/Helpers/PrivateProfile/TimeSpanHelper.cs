/*
 * Extension methods that turn a TimeSpan into Humanizer's culture-specific wording, Russian by
 * default, and then rewrite words with a regular expression, by default putting the digit in place
 * of the word for one.
 */
using System;
using System.Text.RegularExpressions;
using Humanizer;
using Humanizer.Localisation;

namespace ClientUserControls.Helpers.PrivateProfile
{
    internal static class TimeSpanHelper
    {
        public static string HumanizeTimeSpan(this TimeSpan time_span, string replace_text = "один", string new_value = "1", string culture = "ru-RU")
        {
            if (replace_text == null) throw new ArgumentNullException(nameof(replace_text));
            if (new_value == null) throw new ArgumentNullException(nameof(new_value));
            
            // Up to two units, no larger than hours and no smaller than minutes, so days are
            // counted as hours and seconds are dropped.
            var str = time_span.Humanize(2, new System.Globalization.CultureInfo(culture), maxUnit: TimeUnit.Hour, minUnit: TimeUnit.Minute);
            // replace_text is a regex pattern, not literal text.
            return Regex.Replace(str, replace_text, new_value);
        }

        public static string HumanizeTimeSpanV2(this TimeSpan time_span, string pattern = "один|одна", string new_value = "1", string culture = "ru-RU")
        {
            if (pattern == null) throw new ArgumentNullException(nameof(pattern));
            if (new_value == null) throw new ArgumentNullException(nameof(new_value));

            // Up to three units down to seconds; the default pattern matches both the masculine
            // and feminine forms.
            var str = time_span.Humanize(3, new System.Globalization.CultureInfo(culture), maxUnit: TimeUnit.Hour, minUnit: TimeUnit.Second);
            return Regex.Replace(str, pattern, new_value);
        }
    }
}
