namespace ClientExtensions.Types
{
	/// <summary>
	/// Image extensions in lowercase with a leading dot, so a case-sensitive comparison misses
	/// ".JPG".
	/// </summary>
	public static class ImageExtensionType
	{
		public const string Jpg = ".jpg";
		public const string Png = ".png";
		public const string Bmp = ".bmp";
	}
}
