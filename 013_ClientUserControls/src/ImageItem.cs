using System.Windows.Media.Imaging;
using Prism.Mvvm;

namespace ClientUserControls
{
    /// <summary>
    /// One image of the image viewer: its file id, name and the decoded picture.
    /// </summary>
    public sealed class ImageItem : BindableBase
    {
        private BitmapSource source;

        public ImageItem(int? id, string name)
        {
            Id = id;
            Name = name;
        }

        public int? Id { get; }

        public string Name { get; }

        public BitmapSource Source
        {
            get => source;
            set => SetProperty(ref source, value);
        }
    }
}
