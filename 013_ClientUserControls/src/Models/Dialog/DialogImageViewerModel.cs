using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using CoreLogicC;
using Extensions;
using Extensions.CommonTypes.FileType;
using ClientExtensions.Helpers;
using Prism.Mvvm;

namespace ClientUserControls.Models.Dialog
{
    /// <summary>
    /// Image viewer: previews of a set of images (attachments by file id, or one file of the file
    /// manager's disk), the selected image, its rotation, saving, copying and printing.
    /// </summary>
    public sealed class DialogImageViewerModel : BindableBase
    {
        private readonly CancellationTokenSource cancellation = new CancellationTokenSource();
        /// <summary>
        /// Path of the file manager entry shown, on the mounted drive; null when the images come by
        /// file id.
        /// </summary>
        private string file_path;
        private ImageItem selected_image;
        private ImageItem selected_preview;
        private TimeSpan load_time;

        public ObservableCollection<ImageItem> Preview { get; } = new ObservableCollection<ImageItem>();

        public ImageItem SelectedImage
        {
            get => selected_image;
            private set => SetProperty(ref selected_image, value);
        }

        public ImageItem SelectedPreview
        {
            get => selected_preview;
            private set => SetProperty(ref selected_preview, value);
        }

        public TimeSpan LoadTime
        {
            get => load_time;
            private set => SetProperty(ref load_time, value);
        }

        /// <summary>
        /// One preview per entry of images_info (file id → name); the image with selected_id is
        /// shown first.
        /// </summary>
        public void Initialize(int selected_id, Dictionary<int, string> images_info)
        {
            foreach (var image_info in images_info)
                Preview.Add(new ImageItem(image_info.Key, image_info.Value));
            LoadPreviewsAsync().ForgetSafely();
            ChangeImage(Preview.FirstOrDefault(p => p.Id == selected_id) ?? Preview.FirstOrDefault());
        }

        public async Task InitializeAsync(CommonFileSystemEntryFileManager entry)
        {
            file_path = ClientLogic.LANROTOGeneral.Instace.DriveLable + ":" + entry.FullPath;
            var item = new ImageItem(entry.Id, entry.Name);
            Preview.Add(item);
            var bytes = await ReadOriginalAsync(item);
            item.Source = ImageHelper.ToBitmapImage(bytes, 100);
            ChangeImage(item);
        }

        /// <summary>
        /// Shows the image of the preview; the display variant is loaded and its load time kept.
        /// </summary>
        public void ChangeImage(ImageItem preview)
        {
            if (preview == null || preview == SelectedPreview)
                return;

            SelectedPreview = preview;
            LoadImageAsync(preview, false).ForgetSafely();
        }

        /// <summary>
        /// Replaces the shown image by its original, full-size bytes.
        /// </summary>
        public void ShowFullSizeImage()
        {
            if (SelectedPreview != null)
                LoadImageAsync(SelectedPreview, true).ForgetSafely();
        }

        /// <summary>
        /// Turns the shown image by 90 degrees, clockwise when clockwise is true.
        /// </summary>
        public void RotateImage(bool clockwise)
        {
            if (SelectedImage?.Source == null)
                return;

            var rotated = new TransformedBitmap(SelectedImage.Source, new RotateTransform(clockwise ? 90 : -90));
            rotated.Freeze();
            SelectedImage.Source = rotated;
        }

        /// <summary>
        /// Saves the original bytes of the shown image under a name the user picks.
        /// </summary>
        public async Task SaveImageAsync()
        {
            if (SelectedPreview == null)
                return;

            var dialog = new Microsoft.Win32.SaveFileDialog { FileName = SelectedPreview.Name };
            if (dialog.ShowDialog() != true)
                return;

            var bytes = await ReadOriginalAsync(SelectedPreview);
            using var file = File.Create(dialog.FileName);
            await file.WriteAsync(bytes, 0, bytes.Length);
        }

        public Task CopyImageAsync()
        {
            if (SelectedImage?.Source != null)
                Clipboard.SetImage(SelectedImage.Source);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Prints the shown image, as turned, scaled to the printable page.
        /// </summary>
        public Task PrintImageAsync()
        {
            var print_dialog = new PrintDialog();
            if (SelectedImage?.Source == null || print_dialog.ShowDialog() != true)
                return Task.CompletedTask;

            var image = new Image { Source = SelectedImage.Source, Stretch = Stretch.Uniform };
            var page = new Size(print_dialog.PrintableAreaWidth, print_dialog.PrintableAreaHeight);
            image.Measure(page);
            image.Arrange(new Rect(page));
            print_dialog.PrintVisual(image, SelectedImage.Name);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Stops the loads still running and drops the images.
        /// </summary>
        public void CloseViewer()
        {
            cancellation.Cancel();
            Preview.Clear();
            SelectedImage = null;
            SelectedPreview = null;
        }

        private async Task LoadPreviewsAsync()
        {
            var logic = CoreLogicFactory.Instance.ImageViewerLogic;
            foreach (var item in Preview.ToArray())
                item.Source = ImageHelper.ToBitmapImage(await logic.GetImagePreviewAsync(item.Id.Value, cancellation.Token), 100);
        }

        private async Task LoadImageAsync(ImageItem preview, bool original)
        {
            var stopwatch = Stopwatch.StartNew();
            var bytes = original || file_path != null
                ? await ReadOriginalAsync(preview)
                : await CoreLogicFactory.Instance.ImageViewerLogic.GetImageAsync(preview.Id.Value, cancellation.Token);
            var image = new ImageItem(preview.Id, preview.Name) { Source = ImageHelper.ToBitmapImage(bytes) };
            stopwatch.Stop();
            // A late answer for an image no longer selected is dropped.
            if (preview != SelectedPreview)
                return;

            SelectedImage = image;
            LoadTime = stopwatch.Elapsed;
        }

        private Task<byte[]> ReadOriginalAsync(ImageItem item) =>
            file_path != null
                ? Task.Run(() => File.ReadAllBytes(file_path), cancellation.Token)
                : CoreLogicFactory.Instance.ImageViewerLogic.GetOriginalImageAsync(item.Id.Value, cancellation.Token);
    }
}
