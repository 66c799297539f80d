using System.Windows;
using System.Windows.Media;
using ClientCommand;

namespace ClientExtensions.Models
{
	/// <summary>
	/// An image for display: id, WPF source, size with a settable maximum, hash, visibility and an
	/// async command to show it.
	/// </summary>
	public interface IModelImage
	{
		int Id { get; }
		ImageSource Source { get; }
		double MaxSize { get; set; }
		double Width { get; }
		double Height { get; }

		string Hash { get; }

		Visibility Visibility { get; }

		AsyncCommand ShowImageCommand { get; }
	}
}
