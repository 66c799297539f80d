/*
 * WPF validation rule that accepts text parsing to an integer within Min..Max inclusive. Empty
 * text counts as 0, and because Min and Max both default to 0, a rule with neither set accepts
 * only 0 or empty text.
 */
using System;
using System.Globalization;
using System.Windows.Controls;

namespace ClientExtensions.Helpers.ValidationRules
{
  public class IntRangeRule : ValidationRule
  {
    public int Min { get; set; }
    public int Max { get; set; }
    public string ErrorMessage { get; set; }

    public IntRangeRule(string error_message)
    {
      ErrorMessage = error_message;
    }

    public override ValidationResult Validate(object value, CultureInfo culture_info)
    {
      var user_input = 0;

      // A non-string value fails the cast and null fails on Length; both fall into the catch with
      // parse errors and are reported as invalid.
      try
      {
        if (((string)value).Length > 0)
          user_input = int.Parse((string)value);
      }
      catch (Exception ex)
      {
        return new ValidationResult(false, $"Illegal characters or {ex.Message}");
      }

      // Example with Min 1 and Max 10: "5" passes, while "11" and empty text fail.
      if ((user_input < Min) || (user_input > Max))
      {
        return new ValidationResult(false,
          ErrorMessage ?? $"Please enter an age in the range: {Min}-{Max}");
      }

      return ValidationResult.ValidResult;
    }
  }
}
