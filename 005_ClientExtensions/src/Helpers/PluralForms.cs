/*
 * Formats a day count with the Russian word for day, in the plural form that its last digits call
 * for.
 */
using System.Text.RegularExpressions;

namespace ClientExtensions.Helpers
{
    public static class PluralForms
    {
        public static string ToDayDeclension(this int days)
        {
            // Teens are tested first: 112 ends in 12 and gets дней, while 21 gets день and 23 gets
            // дня.
            if (Regex.Match(days.ToString(), @"1\d$").Success) return string.Format("{0} дней", days);
            else if (Regex.Match(days.ToString(), @"1$").Success) return string.Format("{0} день", days);
            else if (Regex.Match(days.ToString(), @"(2|3|4)$").Success) return string.Format("{0} дня", days);
            else return string.Format("{0} дней", days);
        }
    }
}
