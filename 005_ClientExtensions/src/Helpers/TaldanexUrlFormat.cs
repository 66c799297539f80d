using ClientExtensions.Types;

// ReSharper disable InconsistentNaming

namespace ClientExtensions.Helpers
{
  public static class TaldanexUrlFormat
  {
    public const string Protocol  = "taldanex";
    public const string PathRoot = "taldanex://path/";
    public const string KitRoot = "taldanex://kit/";
    public const string StatementRoot = "taldanex://statement/";
    public const string ReplyMessageInternal = "taldanex://reply/";


    public static string ToLocalTaldanexPath(this string url, char drive_letter)
    {
      if (string.IsNullOrWhiteSpace(url)) return url;

      var path = url.Replace("\\", "/");
      return path.ToLower().StartsWith(PathRoot)
        ? $"{drive_letter}:\\{path.Substring(PathRoot.Length)}".Replace("/", "\\") 
        : url;
    }

    public static string ToUrlTaldanexPath(this string path, char drive_letter)
    {
      if (string.IsNullOrWhiteSpace(path)) return path;

      var backslash_path = path.Replace("/", "\\");

      return backslash_path.ToLower().StartsWith($@"{char.ToLower(drive_letter)}:\")
        ? (PathRoot + backslash_path.Substring(3)).Replace("\\", "/")
        : path;
    }

    /// <summary>
    /// Case-sensitive and without slash normalisation, unlike the overload below; null gives false.
    /// </summary>
    public static bool IsTaldanexUrl(this string url)
    {
      return url?.StartsWith("taldanex://")??false;
    }

    public static bool IsTaldanexUrl(this string url, TaldanexUrlType  taldanex_url_type)
    {
      if (string.IsNullOrWhiteSpace(url)) return false;

      url = url.ToLower().Replace("\\", "/");

      switch (taldanex_url_type)
      {
        case TaldanexUrlType.None:
          return url.StartsWith("taldanex://");
        case TaldanexUrlType.Path:
          return url.StartsWith(PathRoot);
        case TaldanexUrlType.Kit:
          return url.StartsWith(KitRoot);
        case TaldanexUrlType.Reply:
          return url.StartsWith(ReplyMessageInternal);
        default:
          return false;
      }
    }


  }
}
