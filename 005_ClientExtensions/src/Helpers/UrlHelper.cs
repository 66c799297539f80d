/*
 * Checks that text is an absolute http or https URL whose host has at least one dot; a
 * single-label host fails, and null text throws from IsMatch.
 */
using System.Text.RegularExpressions;


namespace ClientExtensions.Helpers
{
// ReSharper disable once InconsistentNaming
  public static class UrlHelper
  {
    public static bool IsValidUrl(this string text)
    {
      var regex = new Regex(@"^http(s)?://([\w-]+\.)+[\w-]+(/[\w- ./?%&=]*)?\z");
      return regex.IsMatch(text);
    }
  }
}
