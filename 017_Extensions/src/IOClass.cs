using Extensions.Enums.BackEnd;
using Extensions.Logger;
using Microsoft.Win32.SafeHandles;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using System.Threading.Tasks;
using TurboJpegWrapper;

namespace Extensions
{
    /// <summary>
    /// Static helpers for file names, streams, copying, images, access masks and drives. Several
    /// call Win32 functions through NativeMethods.
    /// </summary>
    public static class IOClass
    {
        /// <summary>
        /// Проверяет является ли файл изображением по расширению файла.
        /// </summary>
        /// <param name="file_name">Имя файла</param>
        /// <returns>True, если расширение файла в списке изображений. Иначе, false.</returns>
        public static bool IsImage(this string file_name)
        {
            // ReSharper disable once VariableLengthStringHandlerInterpolation
            if (string.IsNullOrWhiteSpace(file_name)) throw new ArgumentException($"Value cannot be null or whitespace.", nameof(file_name));

            // Path.GetExtension keeps the dot, and ToLower makes the test case-insensitive, so
            // "photo.JPG" matches. A name with no extension matches nothing. Only the name is
            // checked, never the file content.
            string file_extension = Path.GetExtension(file_name).ToLower();
            return file_extension == ".jpg" || file_extension == ".jpeg" || file_extension == ".png" || file_extension == ".bmp";
        }

        /// <summary>
        /// Проверяет является ли файл изображением по расширению файла.
        /// </summary>
        /// <param name="file_info">Информация о файле.</param>
        /// <returns>True, если расширение файла в списке изображений. Иначе, false.</returns>
        public static bool IsImage(this FileInfo file_info)
        {
            if (file_info == null) throw new ArgumentNullException(nameof(file_info));

            return IsImage(file_info.Name);
        }

        /// <summary>
        /// Проверяет является ли файл исполняемым по расширению файла.
        /// </summary>
        /// <param name="file_name">Имя файла.</param>
        /// <returns>True, если расширение файла относится к исполняемым файлам. Иначе, false.</returns>
        public static bool IsExecuteFile(this string file_name)
        {
            // ReSharper disable once VariableLengthStringHandlerInterpolation
            if (string.IsNullOrWhiteSpace(file_name)) throw new ArgumentException($"Value cannot be null or whitespace.", nameof(file_name));

            // Same rule as IsImage: case-insensitive and by name only, so "setup.EXE" matches.
            string file_extension = Path.GetExtension(file_name).ToLower();
            return file_extension == ".exe" || file_extension == ".bat" || file_extension == ".scr" ||
                   file_extension == ".com" || file_extension == ".dll" || file_extension == ".cmd";
        }

        /// <summary>
        /// Асинхронно сжимает входной поток используя <see cref="GZipStream"/>.
        /// Использует режим работы <see cref="CompressionMode"/>.Compress.
        /// </summary>
        /// <param name="in_file">Входной поток для сжатия.</param>
        /// <param name="out_file">Выходной поток для записи результата.</param>
        /// <param name="cancellation_token">Токен для отмены операции.</param>
        public static async Task CompressAsync(this Stream in_file, Stream out_file, CancellationToken cancellation_token)
        {
            // Both positions are read here, so both streams must support Position. The finally
            // restores them even after failure or cancellation.
            var in_file_position = in_file.Position;
            var out_file_position = out_file.Position;

            try
            {
                // leaveOpen is true, so disposing the GZipStream writes the gzip footer without
                // closing out_file. The dispose finishes before the finally runs, so the rewound
                // output is complete.
                using (GZipStream compress = new GZipStream(out_file, CompressionMode.Compress, true))
                {
                    // Compresses from in_file's current position, not from its start.
                    await in_file
                        .CopyToAsync(compress, 81920, cancellation_token)
                        .ConfigureAwait(false);
                }
            }
            finally
            {
                // out_file returns to where the compressed data begins, ready to be read back.
                out_file.Position = out_file_position;
                in_file.Position = in_file_position;
            }
        }

        /// <summary>
        /// Асинхронно распаковывает входной поток используя <see cref="GZipStream"/>.
        /// Использует режим работы <see cref="CompressionMode"/>.Decompress.
        /// </summary>
        /// <param name="in_stream">Входной поток для распаковки.</param>
        /// <param name="out_stream">Выходной поток для записи результата.</param>
        /// <param name="cancellation_token">Токен для отмены операции.</param>
        public static async Task DecompressAsync(this Stream in_stream, Stream out_stream, CancellationToken cancellation_token)
        {
            var in_file_position = in_stream.Position;
            var out_file_position = out_stream.Position;

            try
            {
                // Decompresses from in_stream's current position. leaveOpen keeps both caller
                // streams open.
                using (GZipStream decompress = new GZipStream(in_stream, CompressionMode.Decompress, true))
                {
                    await decompress
                        .CopyToAsync(out_stream, 81920, cancellation_token)
                        .ConfigureAwait(false);
                }
            }
            finally
            {
                in_stream.Position = in_file_position;
                out_stream.Position = out_file_position;
            }
        }

        /// <summary>
        /// Создает <see cref="FileStream"/> объект на основе переданных параметров. Если при создании объекта <see cref="FileStream"/>
        /// возникает исключение, то функция возвращает значение null.
        /// </summary>
        /// <param name="file_name">Полный путь к файлу.</param>
        /// <returns><see cref="FileStream"/> объект или null.</returns>
        public static FileStream FileOpenRead(string file_name)
        {
            try
            {
                // FileShare.ReadWrite allows opening a file that other processes are reading or
                // writing. Every failure ends in null, including an invalid handle rejected by the
                // FileStream constructor, so the caller gets no error code.
                SafeFileHandle safe_file_handler = NativeMethods.CreateFile(file_name, VFSFileAccess.ReadData, FileShare.ReadWrite, IntPtr.Zero,
                                                                              FileMode.Open, 0, IntPtr.Zero);

                var file_stream = new FileStream(safe_file_handler, FileAccess.Read);

                return file_stream;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Открывает файл низкоуровневым вызовом системы с переданными параметрами доступа.
        /// </summary>
        /// <param name="file_path">Полный путь к файлу.</param>
        /// <param name="file_mode">Режим открытия файла.</param>
        /// <param name="file_access">Параметры доступа к файлу.</param>
        /// <param name="file_share">Параметры общего доступа к файлу.</param>
        /// <returns>Возвращает <see cref="SafeFileHandle"/> на открытый файл.</returns>
        /// <exception cref="IOException">Файл не удалось открыть.</exception>
        public static SafeFileHandle CreateFile(string file_path, FileMode file_mode, VFSFileAccess file_access, FileShare file_share)
        {
            SafeFileHandle safe_file_handle = NativeMethods.CreateFile(file_path, file_access, file_share, IntPtr.Zero,
                                                                         file_mode, FileAttributes.Normal, IntPtr.Zero);
            if (!safe_file_handle.IsInvalid) return safe_file_handle;

            // The error code is read right after the native call, before other calls can overwrite
            // it.
            int win32error = Marshal.GetLastWin32Error();
            throw new IOException($"Ошибка при открытии файла win32error: {win32error}", win32error);
        }

        /// <summary>
        /// Перемещение файла по из одного места в другое.
        /// </summary>
        /// <param name="old_file_path">Полный путь к файлу в текущем состоянии.</param>
        /// <param name="new_file_path">Полный путь к файлу в новом местоположении.</param>
        /// <param name="replace">True - существующий файл в новом местоположении заменяется, False - существующий файл не заменяется.</param>
        /// <returns>False, если перемещение не удалось без кода системной ошибки.</returns>
        /// <exception cref="IOException">В случае возникновения ошибки выполнения функций, выбрасывается исключение.</exception>
        public static bool MoveFile(string old_file_path, string new_file_path, bool replace)
        {
            // MoveFileWriteThrough makes the call return only after the move is flushed to disk.
            // MoveFileCopyAllowed lets a move to another volume run as copy plus delete.
            // MoveFileReplaceExisting is added only when replace is true.
            bool is_ok = NativeMethods.MoveFileEx(old_file_path, new_file_path,
                                                   NativeMethods.MoveFileFlags.MoveFileWriteThrough |
                                                   (replace
                                                        ? NativeMethods.MoveFileFlags.MoveFileReplaceExisting | NativeMethods.MoveFileFlags.MoveFileCopyAllowed
                                                        : NativeMethods.MoveFileFlags.MoveFileCopyAllowed));

            if (!is_ok)
            {
                int win32error = Marshal.GetLastWin32Error();
                // A failure with error code 0 is reported by returning false instead of throwing.
                if (win32error != 0)
                    throw new IOException($"Ошибка при перемещении файла win32error: {win32error}", win32error);
            }

            return is_ok;
        }

        /// <summary>
        /// Создает псевдо-случайное имя файла в формате SHA512 используя для этого криптографически сильный алгоритм хеширования.
        /// </summary>
        /// <returns>Псевдо-случайное имя файла в формате SHA512</returns>
        public static string GetRandomFileNameCryptoStrong()
        {
            // The SHA512 hex digest of a fresh salt gives a 128-character name.
            string file_guid = CryptographicClass.GetSHA512Hash(CryptographicClass.GetSalt());
            return file_guid.RemoveInvalidChars();
        }

        /// <summary>
        /// Создает псевдо-случайное имя файла в формате MD5 используя для этого криптографически сильный алгоритм хеширования.
        /// </summary>
        /// <param name="len">Максимальная длина имени файла.</param>
        /// <returns>Псевдо-случайное имя файла в формате MD5 длиной <see cref="len"/>.</returns>
        public static string GetShortRandomFileNameCryptoStrong(int len = 32)
        {
            // The MD5 hex digest has 32 characters, so a len above 32 cannot make the name longer.
            string file_guid = CryptographicClass.GetMD5Hash(CryptographicClass.GetSalt());
            string random_filename = file_guid.RemoveInvalidChars().TruncateRight(len);
            return random_filename;
        }

        /// <summary>
        /// Получает первую свободную метку диска из заданного списка, начиная с 'b'.
        /// </summary>
        /// <returns>Свободная метка диска.</returns>
        /// <exception cref="InvalidOperationException">Все метки дисков заняты.</exception>
        public static char GetFreeLabelDisk()
        {
            // The list holds all 26 letters. Its order, not the alphabet, decides which free
            // letter is returned: 'b' comes first, and 'a' only after ten others.
            var possible_labels = new List<char> { 'b', 'w', 'e', 'r', 't', 'y', 'u', 'i', 'o', 'p', 'a', 's', 'd', 'f',
                                                    'g', 'h', 'j', 'k', 'l', 'z', 'x', 'c', 'v', 'q', 'n', 'm' };
            var logical_drives = Environment.GetLogicalDrives();
            // GetLogicalDrives returns roots such as "C:\". Only the first character is kept and
            // lowercased to match the list.
            var existing_labels = logical_drives.Select(label => Convert.ToChar(label.Remove(1).ToLower()));
            var can_use_drive_labels = possible_labels.Except(existing_labels).ToArray();
            if (!can_use_drive_labels.Any())
            {
                throw new InvalidOperationException("Все метки дисков уже заняты.");
            }

            return can_use_drive_labels[0];
        }

        /// <summary>
        /// Проверяет, начинается ли папка пути <see cref="look_for_path"/> с пути <see cref="parent_path"/>.
        /// </summary>
        /// <param name="parent_path">Предполагаемый родительский путь.</param>
        /// <param name="look_for_path">Проверяемый путь.</param>
        /// <returns>True, если <see cref="parent_path"/> является родительским для <see cref="look_for_path"/>. Иначе, false.</returns>
        public static bool IsParent(string parent_path, string look_for_path)
        {
            var parrent = Path.GetDirectoryName(look_for_path);
            // Only the directory part of look_for_path is compared, as a case-insensitive prefix.
            // ("C:\Data", "C:\data\sub\f.txt") gives true. A root such as "C:\" has no directory
            // name and gives false.
            var result = parrent != null && parrent.StartsWith(parent_path, StringComparison.InvariantCultureIgnoreCase);
            return result;
        }

        /// <summary>
        /// Асинхронная копирование содержимого потока в другой поток.
        /// </summary>
        /// <param name="old_file_stream">Входной поток.</param>
        /// <param name="new_file_stream">Выходной поток.</param>
        /// <param name="progress">Прогресс копирования.</param>
        /// <param name="cancellation_token">Токен для отмены операции.</param>
        public static async Task CopyToAsync(this FileStream old_file_stream, FileStream new_file_stream, IProgress<int> progress, CancellationToken cancellation_token)
        {
            // Trivial case if file is empty
            if (old_file_stream.Length == 0)
                return;

            // Copying always starts at offset 0 of the source. The destination is written from its
            // current position.
            old_file_stream.Seek(0, SeekOrigin.Begin);
            var copy_buffer = new byte[81920];
            while (old_file_stream.Position < old_file_stream.Length)
            {
                // Each chunk is at most 81920 bytes, so the cast to int cannot overflow. A
                // 200000-byte file is read as 81920, 81920 and 36160 bytes, reporting 40, 81 and
                // 100 percent.
                long count = (old_file_stream.Length - old_file_stream.Position) > 81920L ? 81920L : old_file_stream.Length - old_file_stream.Position;
                int read_bytes = await old_file_stream.ReadAsync(copy_buffer, 0, (int) count, cancellation_token).ConfigureAwait(false);
                await new_file_stream.WriteAsync(copy_buffer, 0, read_bytes, cancellation_token).ConfigureAwait(false);
                
                progress.Report((int)((double)old_file_stream.Position / old_file_stream.Length * 100));
                // Cancellation is checked after every chunk as well as inside the read and write
                // calls.
                cancellation_token.ThrowIfCancellationRequested();
            }

            // Sent even when the last chunk already reported 100. An empty source returns earlier
            // without any report.
            progress.Report(100);
        }

        /// <summary>
        /// Асинхронно копирует из одного <see cref="DirectoryInfo"/> в другую папку на файловой системе.
        /// </summary>
        /// <param name="orig_directory_info">Входная <see cref="DirectoryInfo"/></param>
        /// <param name="dest_path">Папка в которую копируется <see cref="orig_directory_info"/>.</param>
        /// <param name="cancellation_token">Токен для отмены операции.</param>
        /// <param name="progress">Прогресс копирования <see cref="orig_directory_info"/>.</param>
        /// <returns>Путь к файлу, при копировании которого возникло исключение, и само исключение, либо (null, null).</returns>
        public static async Task<(string problem_file_path, Exception excep)> CopyAsync(this DirectoryInfo orig_directory_info, string dest_path, 
                                                                                         IProgress<(int overall_percent, int current_operation_percent, string current_state)> progress, 
                                                                                         CancellationToken cancellation_token)
        {
            // Get all files of the specified directory and its subdirectories.
            var files = orig_directory_info.GetFiles("*", SearchOption.AllDirectories);

            progress.Report((0, 0, "Копирую " + orig_directory_info.FullName.TruncateLeft(50) ));
            for (var index = 0; index < files.Length; index++)
            {
                var file = files[index];
                // Overall percent counts only the files finished before the current one. With 4
                // files it reports 0, 25, 50 and 75; this method never reports 100.
                var overall_percent = index * 100 / files.Length;
                var state = "Копирую " + file.FullName.TruncateLeft(50);
                progress.Report((overall_percent, 0, state));

                // Removing the source path leaves a relative path that starts with a separator, so
                // dest_path should have no trailing separator. Example: source "C:\src", file
                // "C:\src\a\b.txt" and dest "D:\dst" give "D:\dst\a\b.txt".
                var relative_path = file.FullName.Replace(orig_directory_info.FullName, "");
                var dest_full_path = dest_path + relative_path;

                // Creates every missing intermediate directory and leaves existing ones as they
                // are.
                Directory.CreateDirectory(Path.GetDirectoryName(dest_full_path) ?? throw new InvalidOperationException());
                try
                {
                    // FileMode.CreateNew turns an existing destination file into an error, which
                    // stops the whole copy at that file. Files copied earlier remain.
                    using (FileStream file_stream = new FileStream(file.FullName, FileMode.Open, FileAccess.Read, FileShare.Read, 81920, FileOptions.Asynchronous))
                    using (FileStream dest_file_stream = new FileStream(dest_full_path, FileMode.CreateNew, FileAccess.Write, FileShare.None, 81920, FileOptions.Asynchronous))
                    {
                        // Maps the per-file percent into the second tuple item while keeping this
                        // file's overall percent and state.
                        var local_progress = new Progress<int>(i => progress.Report((overall_percent, i, state)));
                        await file_stream.CopyToAsync(dest_file_stream, local_progress, cancellation_token).ConfigureAwait(false);
                    }
                }
                catch (Exception e)
                {
                    // Errors are returned rather than thrown, including the
                    // OperationCanceledException raised by cancellation.
                    return (file.FullName, e);
                }
            }

            return (null, null);
        }

        /// <summary>
        /// Копирует из одного <see cref="DirectoryInfo"/> в другую папку на файловой системе.
        /// </summary>
        /// <param name="orig_directory_info">Входная <see cref="DirectoryInfo"/></param>
        /// <param name="dest_path">Папка в которую копируется <see cref="orig_directory_info"/>.</param>
        public static void Copy(this DirectoryInfo orig_directory_info, string dest_path)
        {
            // Get all files of the specified directory and its subdirectories.
            var files = orig_directory_info.GetFiles("*", SearchOption.AllDirectories);

            foreach (var file in files)
            {
                var relative_path = file.FullName.Replace(orig_directory_info.FullName, "");
                var dest_full_path = dest_path + relative_path;

                Directory.CreateDirectory(Path.GetDirectoryName(dest_full_path) ?? throw new InvalidOperationException());

                // Unlike CopyAsync, existing destination files are overwritten.
                File.Copy(file.FullName, dest_full_path, true);
            }
        }

        /// <summary>
        /// Сжимает <see cref="Image"/> изображение, используя для этого Jpeg-формат и качество изображения <see cref="quality"/>.
        /// Возвращает сжатое Jpeg-изображение как массив байт.
        /// </summary>
        /// <param name="bitmap_image">Сжимаемый <see cref="Image"/>.</param>
        /// <param name="quality">Качество сжатого изображения в пределах от 1 до 100, где 100 лучшее качество.</param>
        /// <returns>Сжатый Jpeg массив байт.</returns>
        public static byte[] CompressImage(this Image bitmap_image, int quality)
        {
            try
            {
                // ReSharper disable once UseObjectOrCollectionInitializer
                using (var compressor = new TJCompressor())
                {
                    // The cast requires a Bitmap. Any other Image type throws
                    // InvalidCastException, which the catches below do not wrap. quality is
                    // expected in 1..100.
                    var compressed_array = compressor.Compress((Bitmap) bitmap_image, TJSubsamplingOption.Chrominance420,
                                                                quality, TJFlags.FASTDCT);
                    return compressed_array;
                }
            }
            catch (TJException e)
            {
                // Library failures are rewrapped so callers handle a single exception type.
                throw new InvalidOperationException(e.Message, e);
            }
            catch (ObjectDisposedException e)
            {
                throw new InvalidOperationException(e.Message, e);
            }
            catch (NotSupportedException e)
            {
                throw new InvalidOperationException(e.Message, e);
            }
        }

        /// <summary>
        /// Сжимает <see cref="Stream"/> изображение, перезаписывая <see cref="Stream"/>
        /// сжатым Jpeg-изображением. Качество выходного сжатого изображения определяется
        /// свойством <see cref="quality"/>.
        /// </summary>
        /// <param name="file_stream"><see cref="Stream"/>, в котором находиться входное Jpeg-изображение и куда будет
        /// записано сжатое Jpeg-изображение.</param>
        /// <param name="quality">Качество сжатого изображения в пределах от 1 до 100, где 100 лучшее качество.</param>
        public static void CompressJpeg(this Stream file_stream, int quality)
        {
            try
            {
                // The image is decoded from the start of the stream, whatever the caller's
                // position.
                file_stream.Position = 0;
                using (Bitmap image = (Bitmap) Image.FromStream(file_stream))
                {
                    using (var compressor = new TJCompressor())
                    {
                        var compressed_array =
                            compressor.Compress(image, TJSubsamplingOption.Chrominance420, quality, TJFlags.FASTDCT);

                        file_stream.Position = 0;
                        // Truncation is needed because the compressed output may be shorter than
                        // the original. Without it, old trailing bytes would follow the new JPEG.
                        file_stream.SetLength(0);
                        file_stream.Write(compressed_array, 0, compressed_array.Length);
                    }
                }
            }
            catch (Exception e)
            {
                // Failures are logged, not rethrown. A failure before SetLength leaves the
                // original content intact.
                Log.Instance.ForMethod().Error("Перехвачено исключение:", e);
            }
            finally
            {
                // The stream always ends rewound to the start, whether compression succeeded or
                // not.
                file_stream.Position = 0;
            }
        }

        /// <summary>
        /// Маштабирует входное изображение <see cref="Image"/> в <see cref="new_size"/>.
        /// </summary>
        /// <param name="orig_image">Входное изображение</param>
        /// <param name="new_size">Требуемый размер выходного изображения</param>
        /// <returns>Маштабированное изображение в размере <see cref="new_size"/>.</returns>
        public static Image ResizeImage(this Image orig_image, Size new_size)
        {
            // The image is stretched to new_size. Aspect ratio is not preserved.
            Rectangle target_rectangle = new Rectangle(0, 0, new_size.Width, new_size.Height);
            Bitmap target_image = new Bitmap(new_size.Width, new_size.Height);
            // Keeps the source DPI on the result.
            target_image.SetResolution(orig_image.HorizontalResolution, orig_image.VerticalResolution);

            using (var graphics = Graphics.FromImage(target_image))
            {
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                // SourceCopy replaces destination pixels, alpha included, instead of blending with
                // them.
                graphics.CompositingMode = CompositingMode.SourceCopy;
                graphics.CompositingQuality = CompositingQuality.HighQuality;
                graphics.SmoothingMode = SmoothingMode.HighQuality;
                graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;

                using (var wrapMode = new ImageAttributes())
                {
                    // TileFlipXY mirrors pixels past the edge, so interpolation that samples
                    // beyond the border does not pull in a dark fringe.
                    wrapMode.SetWrapMode(WrapMode.TileFlipXY);
                    graphics.DrawImage(orig_image, target_rectangle, 0, 0, orig_image.Width, orig_image.Height,
                                        GraphicsUnit.Pixel, wrapMode);
                }
            }

            // The caller owns the returned Bitmap and must dispose it.
            return target_image;
        }

        /// <summary>
        /// Проверяет имеет ли "маска доступа к файлу" <see cref="VFSFileAccess"/> каке-либо разрешения на чтение данных с файла.
        /// </summary>
        /// <param name="vfs_file_access">Маска доступа к файлу.</param>
        /// <returns>True, если есть хотя бы одно разрешение на чтение. Иначе, false.</returns>
        public static bool IsReadAccess(this VFSFileAccess vfs_file_access)
        {
            // Execute, ReadPermissions and the generic read and execute rights all count as read
            // access here.
            return (vfs_file_access & (VFSFileAccess.ReadData | VFSFileAccess.ReadExtendedAttributes | VFSFileAccess.Execute | VFSFileAccess.ReadAttributes | VFSFileAccess.ReadPermissions | VFSFileAccess.GenericExecute | VFSFileAccess.GenericRead)) != 0;
        }

        /// <summary>
        /// Проверяет имеет ли "маска доступа к файлу" <see cref="VFSFileAccess"/> каке-либо разрешения на запись данных в файл.
        /// </summary>
        /// <param name="vfs_file_access">Маска доступа к файлу.</param>
        /// <returns>True, если есть хотя бы одно разрешение на запись. Иначе, false.</returns>
        public static bool IsWriteAccess(this VFSFileAccess vfs_file_access)
        {
            // Delete, ChangePermissions, MaximumAllowed and GenericAll all count as write access
            // here, alongside the data and attribute write rights.
            return (vfs_file_access & (VFSFileAccess.WriteData | VFSFileAccess.AppendData | VFSFileAccess.WriteExtendedAttributes | VFSFileAccess.WriteAttributes | VFSFileAccess.Delete | VFSFileAccess.ChangePermissions | VFSFileAccess.MaximumAllowed | VFSFileAccess.GenericAll | VFSFileAccess.GenericWrite)) != 0;
        }

        /// <summary>
        /// Проверяет имеет ли "маска атрибутов файла" <see cref="FileAttributes"/> атрибут скрытия файла.
        /// </summary>
        /// <param name="file_attributes">Маска атрибутов файла.</param>
        /// <returns>True, если файл скрытый. Иначе, false.</returns>
        public static bool IsHidden(this FileAttributes file_attributes)
        {
            return (file_attributes & FileAttributes.Hidden) != 0;
        }

        /// <summary>
        /// Вызывает обновление состояния диска в системе. Позволяет, к примеру, открыть диск, который не был корректно
        /// отмонтирован при последнем подключении или на который была произведена миграция.
        /// </summary>
        /// <param name="label_drive_s">Лейбл диска для обновления состояния.</param>
        /// <param name="is_remove_b">True - оповещение об отключении диска, False - о подключении.</param>
        [HandleProcessCorruptedStateExceptions, SecurityCritical]
        public static void RefreshDrive(char label_drive_s, bool is_remove_b)
        {
            NativeMethods.MessageBroadcastRecipients messageBroadcastReceivers = NativeMethods.MessageBroadcastRecipients.BSM_APPLICATIONS;

            // ReSharper disable once RedundantAssignment
            NativeMethods.DEV_BROADCAST_VOLUME dev_broadcast_volume = new NativeMethods.DEV_BROADCAST_VOLUME();
            // The structure size is set before sending because recipients use it to interpret the
            // structure.
            dev_broadcast_volume.dbch_Size = (uint)Marshal.SizeOf(dev_broadcast_volume);
            dev_broadcast_volume.dbch_Devicetype = NativeMethods.DBT_DEVTYP_VOLUME;
            dev_broadcast_volume.dbch_Reserved = 0;
            // Bit n of the unit mask selects the n-th letter from 'A'. 'c' becomes 'C', 67 - 65 =
            // 2, so the mask is 1 << 2 = 4.
            dev_broadcast_volume.dbch_Unitmask = (uint)(1 << (char.ToUpper(label_drive_s) - 65));
            dev_broadcast_volume.dbch_Flags = 0;

            try
            {
                // BSF_NOHANG and BSF_FORCEIFHUNG keep the broadcast from waiting on hung windows,
                // while BSF_NOTIMEOUTIFNOTHUNG waits on responsive ones without a timeout. Arrival
                // or removal is announced according to is_remove_b.
                NativeMethods.BroadcastSystemMessageP(NativeMethods.MessageBroadcastFlags.BSF_NOHANG | NativeMethods.MessageBroadcastFlags.BSF_FORCEIFHUNG | NativeMethods.MessageBroadcastFlags.BSF_NOTIMEOUTIFNOTHUNG,
                                                      ref messageBroadcastReceivers, NativeMethods.WM_DEVICECHANGE,
                                                      is_remove_b ? NativeMethods.DBT_DEVICEREMOVECOMPLETE : NativeMethods.DBT_DEVICEARRIVAL, dev_broadcast_volume);
            }
            catch (AccessViolationException e)
            {
                // On .NET Framework, HandleProcessCorruptedStateExceptions lets this catch receive
                // an access violation from the native call. It is logged and not rethrown.
                Log.Instance.ForMethod().Error(e);
            }
        }

        /// <summary>
        /// Вызывает присоединение к командной строке для логов программы. В том случае, если она существует.
        /// </summary>
        public static void AttachConsole()
        {
            // Attaches to the parent process console so console output appears there. The result
            // is ignored, so without a parent console the call has no effect.
            NativeMethods.AttachConsole(NativeMethods.ATTACH_PARENT_PROCESS);
        }

        /// <summary>
        /// Конвертация размера файла в строку, которая содержит его размер, но уже в Кб, Мб или Гб.
        /// </summary>
        /// <param name="file_size_byte">Размер файла в байтах.</param>
        /// <param name="number_simbols_after_comma">Количество символов после запятой.</param>
        /// <returns>Строка с размером файла в Кб, Мб или Гб.</returns>
        public static string ConvertSizeToString(long file_size_byte, int number_simbols_after_comma)
        {
            // Sizes of 1099511627776 bytes and above match no branch and return this initial
            // value. Negative sizes give "[Нет данных]".
            string file_size_text = string.Empty;
            if (file_size_byte < 0)
            {
                file_size_text = "[Нет данных]";
            }
            else if (file_size_byte < 1024)
            {
                file_size_text = $"{file_size_byte} б";
            }
            else if (file_size_byte >= 1024 && file_size_byte < 1048576)
            {
                // Math.Round on decimal rounds midpoints to even. 1536 bytes with 1 digit gives
                // 1.5 Кб, and the decimal separator follows the current culture.
                file_size_text = $"{Math.Round((decimal) file_size_byte / 1024, number_simbols_after_comma)} Кб";
            }
            else if (file_size_byte >= 1048576 && file_size_byte < 1073741824)
            {
                file_size_text = $"{Math.Round((decimal) file_size_byte / 1048576, number_simbols_after_comma)} Мб";
            }
            else if (file_size_byte >= 1073741824 && file_size_byte < 1099511627776)
            {
                file_size_text = $"{Math.Round((decimal) file_size_byte / 1073741824, number_simbols_after_comma)} Гб";
            }

            return file_size_text;
        }
    }
}
