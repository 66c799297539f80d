/*
 * Keeps one shared observable collection of image previews loaded from a fixed folder under the
 * user's AppData. A reload clears the collection and then reads the files on a worker thread. Each
 * added item and each error message is marshaled back through the dispatcher of the calling
 * thread. File errors become dialogs through IOOpertaion and yield default values instead of
 * exceptions.
 */
using ClientExtensions.Helpers;
using ClientExtensions.Models;
using ClientLogic;
using Extensions;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace ClientUserControls.ViewModels.MessageManager {
	internal static class QuickImages {
		private static readonly Lazy<ObservableCollection<ImagePreviewItem>> quick_images
			= new Lazy<ObservableCollection<ImagePreviewItem>>(() => new ObservableCollection<ImagePreviewItem>());
		private static readonly string quick_images_dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "TALDANEX3\\QuickImages");
		/// <summary>
		/// 5 * 1024 * 1024 = 5,242,880 bytes. Files of this size or larger are reported and
		/// skipped.
		/// </summary>
		private const int MaxImageLength = 1024 * 1024 * 5;
		public static ObservableCollection<ImagePreviewItem> Images { get => quick_images.Value; }
		public static void OpenCatalog() {
			if(!Directory.Exists(quick_images_dir)) {
				IOOpertaion(() => Directory.CreateDirectory(quick_images_dir), quick_images_dir);
			}
			IOOpertaion(() => Process.Start(quick_images_dir), quick_images_dir);
		}
		/// <summary>
		/// A count of one allows only one reload at a time.
		/// </summary>
		private static readonly SemaphoreSlim quick_image_sem = new SemaphoreSlim(1);
		/// <summary>
		/// Once set, calls with anyway false do nothing.
		/// </summary>
		private static bool quick_images_loaded;
		public static async Task UpdateQuickImagesAsync(bool anyway) {
			await quick_image_sem.WaitAsync();
			if(anyway || !quick_images_loaded) {
				quick_images.Value.Clear();
				// The dispatcher is captured before Task.Run. If the calling thread has no
				// dispatcher, this is null and every dispatcher?.Invoke below is skipped.
				var dispatcher = Dispatcher.FromThread(Thread.CurrentThread);
				await Task.Run(() => LoadQuickImages(dispatcher));
				quick_images_loaded = true;
			}
			quick_image_sem.Release();
		}

		private static void LoadQuickImages(Dispatcher dispatcher) {
			if(!Directory.Exists(quick_images_dir)) {
				IOOpertaion(() => Directory.CreateDirectory(quick_images_dir), quick_images_dir);

			}
			var files = IOOpertaion<string[]>(() => Directory.GetFiles(quick_images_dir), quick_images_dir, dispatcher);
			if(files != null) {
				foreach(var file in files) {
					// Checks existence again, since a file can vanish after listing, and keeps
					// only files that IsImage accepts.
					if(File.Exists(file) && file.IsImage()) {
						var file_info = IOOpertaion<FileInfo>(() => new FileInfo(file), file, dispatcher);
						if(file_info == null) continue;
						if(file_info.Length >= MaxImageLength) {
							dispatcher?.Invoke(() => ShowMsg($"Превышен допустимый размер файла {file_info.FullName}"));
							continue;
						}
						var bytes = IOOpertaion(() => File.ReadAllBytes(file_info.FullName), file_info.FullName, dispatcher);
						if(bytes == null) continue;
						var image_source = bytes.ToBitmapImage(80);
						// Freezing lets a bitmap made on the worker thread be used on the UI
						// thread.
						image_source?.Freeze();
						var img = new ImagePreviewItem(0, image_source, bytes, file_info.Extension, file_info.Name, 80);
						// A null Source marks bytes that could not be decoded as an image.
						if(img.Source != null) {
							dispatcher?.Invoke(() => quick_images.Value.Add(img));
						} else {
							dispatcher?.Invoke(() => ShowMsg($"Не известный формат изображения или файл поврежден {file_info.FullName}"));
						}
					}
				}
			}
		}

		/// <summary>Обработка ошибок при работе с файлами или папками</summary>
		private static T IOOpertaion<T>(Func<T> io_action, string operation_name, Dispatcher dispatcher = null) {
			string msg = null;
			try {
				return io_action();
			} catch(ArgumentException) {
				msg = $"Не верно задан путь {operation_name}";
			} catch(UnauthorizedAccessException) {
				msg = $"Нет доступа к папке или файлу {operation_name}";
			} catch(PathTooLongException) {
				msg = $"Путь слишком длинный {operation_name}";
			} catch(FileNotFoundException) {
				msg = $"Файл не найден {operation_name}";
			} catch(DirectoryNotFoundException) {
				msg = $"Папка не найдена {operation_name}";
			} catch(Exception ex) {
				msg = ex.Message;
			}
			if(msg != null) {
				if(dispatcher != null) {
					dispatcher.Invoke(() => ShowMsg(msg));
				} else {
					ShowMsg(msg);
				}
			}
			// Reached only after a caught exception. It yields null for reference types, which is
			// why callers check for null.
			return default;
		}

		private static void ShowMsg(string msg) {
			LANROTODialog.Instace.PrismDialogLogic.ShowInfoDialog(msg, CancellationToken.None, "Внимание", "Ок");
		}
	}
}
