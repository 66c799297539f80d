/*
 * String and collection extensions for comparing, trimming, cutting, parsing, joining and
 * clipboard copying. The Remove helpers call Substring without length checks, so callers must pass
 * strings long enough for the requested cut.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;

namespace ClientExtensions.Helpers
{
  public static class StringHelper
  {
    /// <summary>
    /// A null source or value returns false.
    /// </summary>
    public static bool Contains(this string source, string value, StringComparison comparison)
    {
      return source != null && value != null && source.IndexOf(value, comparison) >= 0;
    }

    /// <summary>
    /// Trims only the space character; tabs and line breaks stay.
    /// </summary>
    public static string TrimWhiteSpaces(this string source) => source.Trim(' ');

    /// <summary>
    /// Removes a trailing "\n" or "\r\n"; for example "a\r\n" becomes "a".
    /// </summary>
    public static string TrimEndNewLine(this string source)
    {
      var rx = new Regex(@"(\n)$|(\r\n)$");
      return rx.Replace(source, string.Empty);
    }

    /// <summary>
    /// The clipboard needs an STA thread, so the copy runs on a new STA thread and Join blocks
    /// until it finishes; passing true keeps the data on the clipboard after the process exits.
    /// </summary>
    public static void CopyTextToClipboardThread(this string text)
    {
      if (text == null) return;

      var save_data = new DataObject();
      save_data.SetData(DataFormats.UnicodeText, text, true);
      var thread = new Thread(() => Clipboard.SetDataObject(save_data, true));
      thread.SetApartmentState(ApartmentState.STA);
      thread.Start();
      thread.Join();

    }

    /// <summary>
    /// Runs on the calling thread, which must be STA.
    /// </summary>
    public static void CopyTextToClipboard(this string text)
    {
      if (text == null) return;

      Clipboard.SetText(text);

    }
    
    public static string RemoveLastCharacter(this string instr)
    {
      //Substring(0, n) - начиная с позиции 0 взять n элементов
      return instr.Substring(0, instr.Length - 1);
    }

    public static string RemoveLast(this string instr, int number)
    {
      //Substring(0, n) - начиная с позиции 0 взять n элементов
      return instr.Substring(0, instr.Length - number);
    }

    public static string RemoveFirstCharacter(this string instr)
    {

      return instr.Substring(1);
    }

    public static string RemoveFirst(this string instr, int number)
    {

      return instr.Substring(number);
    }

    /// <summary>
    /// Returns 0 for null or unparsable input.
    /// </summary>
    public static int ToInt(this string input)
    {

      if (!int.TryParse(input, out var val)) val = default(int);
      return val;

    }

    /// <summary>
    /// search is a regular expression, not plain text, and matches do not overlap: "aaa" with "aa"
    /// gives 1, and "." counts every character.
    /// </summary>
    public static int Occurrence(this string instr, string search)
    {
      return Regex.Matches(instr, search).Count;
    }

    public static string Join<T>(this IEnumerable<T> self, string separator)
    {
      // Calls ToString on each element, so a null element throws.
      return string.Join(separator, self.Select(e => e.ToString()).ToArray());
    }

    public static string Join(this Array array, string separator)
    {
      // A null array gives an empty string.
      return string.Join(separator, array?.Cast<object>() ?? Enumerable.Empty<object>());
    }

    /// <summary>
    /// Removes each character Path reports as invalid in a file name, e.g. "a?b.txt" becomes
    /// "ab.txt".
    /// </summary>
    public static string CleanFileName(string file_name)
    {
      return Path.GetInvalidFileNameChars()
        .Aggregate(file_name, (current, c) => current.Replace(c.ToString(), string.Empty));
    }
  }

  
}
