using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using ClientCommand;
using Extensions;

namespace ClientExtensions.Models
{
	/// <summary>
	/// Image attached to a message that is being written: its bytes, a decoded preview and a hash
	/// of the bytes, by which the same picture is recognised. ShowImageCommand opens the image
	/// in the program the system uses for its extension.
	/// </summary>
	public class ImagePreviewItem : IModelImage
	{
		public int Id { get; }
		public ImageSource Source { get; }
		public byte[] Bytes { get; }
		public string Extension { get; }
		public string Name { get; }
		public double MaxSize { get; set; }
		public double Width => Source == null ? 0 : Math.Min(Source.Width, MaxSize > 0 ? MaxSize : Source.Width);
		public double Height => Source == null ? 0 : Math.Min(Source.Height, MaxSize > 0 ? MaxSize : Source.Height);
		public string Hash { get; }
		public Visibility Visibility => Source == null ? Visibility.Collapsed : Visibility.Visible;
		public AsyncCommand ShowImageCommand { get; }

		public ImagePreviewItem(int id, ImageSource source, byte[] bytes, string extension, string name = null, double max_size = 0)
		{
			Id = id;
			Source = source;
			Bytes = bytes ?? throw new ArgumentNullException(nameof(bytes));
			Extension = extension;
			Name = name;
			MaxSize = max_size;
			Hash = bytes.GetMD5Hash();
			ShowImageCommand = new AsyncCommand(_ => ShowImageAsync());
		}

		private Task ShowImageAsync() => Task.Run(() =>
		{
			var path = Path.Combine(Path.GetTempPath(), Hash + (string.IsNullOrEmpty(Extension) ? ".jpg" : Extension));
			if (!File.Exists(path))
				File.WriteAllBytes(path, Bytes);
			Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });
		});
	}
}
