using System;
using System.Text.RegularExpressions;
using Extensions.CommonTypes.FileType;

namespace ClientExtensions.Helpers
{
  public sealed class UrlConverter
  {
    public UrlConverter()
    {
    }

    public string EntryPathToTaldanexUrl(CommonFileSystemEntryFileManager entry)
    {

      if (entry == null) throw new ArgumentNullException("UrlConverter: EntryPathToTaldanexUrl entry is null");
      return "\"" + $@"taldanex://path/{entry.FullPath.Replace("\\", "/").TrimStart('/')}" + "\"";
    }


    public string LocalPathsToTaldanexUrls(string source, char drive_lable)
    {

      if (string.IsNullOrWhiteSpace(source)) return source;

      // Matches a quoted path on the given drive up to the nearest closing quote; the capture
      // group makes Regex.Split keep each matched path as its own piece.
      var split_pattern = $"(\"{drive_lable}:\\\\.+?\")";

      if (!Regex.IsMatch(source, split_pattern, RegexOptions.IgnoreCase)) return source;

      var str = string.Empty;

      var words = System.Text.RegularExpressions.Regex.Split(source, split_pattern);

      foreach (var word in words)
      {
        if (Regex.IsMatch(word, split_pattern, RegexOptions.IgnoreCase))
        {
          str += Regex.Replace(word, $"{drive_lable}:\\\\", $"taldanex://path/", RegexOptions.IgnoreCase ).Replace(@"\", "/");
        }
        else str += word;
      }

      return str;
    }
  }
}
