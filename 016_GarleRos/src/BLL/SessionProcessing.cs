/*
 * Serves a mounted virtual drive whose files live on a remote file server. The Dokan mount calls
 * the IVirtualFS methods here, which resolve entries through SmartMemoryCache and keep file bodies
 * in SmartFileCache. StartProcessingAsync must run first: it starts the server proxy, checks the
 * driver, mounts the drive and starts background work, including recovery of cached files left
 * unsynced. Opening an uncached file downloads its gzip body in 1 MiB parts in parallel and
 * unpacks it into the cache. Flushing hashes the local copy, registers it with the server and,
 * when the server asks, uploads it gzip-compressed in 1 MiB parts, with open descriptors tracked
 * in open_files_dictionary until EntryClosed.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Crc32C;

using GarleRos.Caches;

using Extensions;
using Extensions.AbstractClasses;
using Extensions.Attributes;
using Extensions.Classes;
using Extensions.CommonTypes;
using Extensions.CommonTypes.FileType;
using Extensions.Enums.BackEnd;
using Extensions.Exceptions.Net;
using Extensions.Exceptions.Pipe;
using Extensions.Interfaces.Driver;
using Extensions.Logger;

using VFS;

using GarleRos.Proxy;
using GarleRos.PipeServer;

namespace GarleRos.BLL
{
	/// <summary>
	/// The logging attribute supplies the Russian markers written for method begin, return, throw
	/// and caught exception; the class owns the proxies, the mount control and the controller it
	/// creates, and releases them in SafeDispose.
	/// </summary>
	[AddingLogging(
		BeginCode = "Начало",
		ReturnCode = "Выход",
		ThrowCode = "Создаю исключение:",
		ExceptionCode = "Перехвачено исключение:")]
	sealed class SessionProcessing : SafeMultiThreadDispose, IVirtualFS
	{
		/// <summary>
		/// Размер буфера для сжатия отправляемых файлов
		/// </summary>
		const Int32 DefaultCopyBufferSize = 0x14000;
		/// <summary>
		/// Used twice: as the thread count passed to the Dokan mount, and as the number of
		/// downloaded parts that may pile up in memory before they are written to the cache file.
		/// </summary>
		const Int32 ThreadCount = 8;
		/// <summary>
		/// Caps how many 1 MiB parts are downloaded or uploaded at the same time.
		/// </summary>
		const Int32 MaxDegreeOfParallelism = 4;
		readonly Process taldanex_client_process;
		readonly List<String> stream_file_endpoint_list;
		readonly String path_cache;
		readonly Guid token;
		FileServerProxy file_proxy;
		IPipeCallback pipe_callback;
		IDokanControl dokan_control;
		Char mount_label;
		/// <summary>
		/// Keyed by the server descriptor id; each value holds the opening process id, the path and
		/// the size last recorded. Open and create add entries, FlushFile updates the size,
		/// EntryClosed removes the entry, and the same instance is handed to WorkingWithFilesBll.
		/// </summary>
		readonly ConcurrentDictionary<Int32, (Int32 IdProcess, String FullPath, Int64 FileSize)> open_files_dictionary = new ConcurrentDictionary<Int32, (int IdProcess, String FullPath, Int64 FileSize)>();
		readonly ImageViewerBll image_viewer_bll;
		readonly WorkingWithFilesBll working_with_files_bll;
		readonly RemoteWorkControllerBll remote_work_controller_bll;

		/// <summary>
		/// 1716646
		/// </summary>
		const FileAttributes KompasWrongAttributes = (FileAttributes)1716646;

		/// <summary>
		/// Only file_proxy and pipe_callback are checked for null; the other arguments are stored
		/// as given. The Dokan control is created here but mounts nothing until
		/// StartProcessingAsync.
		/// </summary>
		public SessionProcessing(FileServerProxy file_proxy, IPipeCallback pipe_callback, Process taldanex_client_process, List<String> stream_file_endpoint_list, String path_cache, Guid token)
		{
			this.taldanex_client_process = taldanex_client_process;
			this.stream_file_endpoint_list = stream_file_endpoint_list;
			this.path_cache = path_cache;
			this.token = token;
			this.file_proxy = file_proxy ?? throw new ArgumentNullException(nameof(file_proxy));
			this.pipe_callback = pipe_callback ?? throw new ArgumentNullException(nameof(pipe_callback));
			// The control is created with this instance as its file system, so every file system
			// callback from the mount arrives at the methods below.
			this.dokan_control = DokanExtension.CreateDokan(this);
			this.image_viewer_bll = new ImageViewerBll(file_proxy);
			this.working_with_files_bll = new WorkingWithFilesBll(this, this.open_files_dictionary);
			// The controller gets a five-minute TimeSpan, the same file proxy and the pipe
			// callback; it is started in StartProcessingAsync and disposed in SafeDispose.
			this.remote_work_controller_bll = new RemoteWorkControllerBll(TimeSpan.FromMinutes(5), file_proxy, pipe_callback);
		}

		/// <summary>
		/// Stays 0 until Mount returns a drive letter; SafeDispose uses 0 to skip unmounting.
		/// </summary>
		public Char MountLabel
		{
			get { return this.mount_label; }
		}

		public ImageViewerBll ImageViewerBll
		{
			get { return this.image_viewer_bll; }
		}

		public WorkingWithFilesBll WorkingWithFilesBll
		{
			get { return this.working_with_files_bll; }
		}

		/// <summary>
		/// Either returns true or throws a FaultException. The steps run in order because mounting
		/// needs a started proxy, and the recovery task writes through the mounted drive letter.
		/// </summary>
		public async Task<Boolean> StartProcessingAsync(Int64 dokan_options)
		{
			// The proxy gets 120 seconds to start; if it does not finish in time, callers receive
			// a ServerNotFoundException fault.
			if (!await GeneralClass.WithTimeoutAsync(this.file_proxy.StartAsync(CancellationToken.None), TimeSpan.FromSeconds(120)).ConfigureAwait(false))
			{
				throw new FaultException<ServerNotFoundException>(new ServerNotFoundException());
			}
			// Re-login requests raised by the proxy are passed on to the pipe callback.
			this.file_proxy.DoReLogin = () => this.pipe_callback.DoReLogin();
			// The Dokan driver file must exist in the system drivers folder before a mount is
			// attempted.
			string sys32_drivers = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), "drivers", "dokan2.sys");
			if (!File.Exists(sys32_drivers))
				throw new FaultException<DriveNotMountException>(new DriveNotMountException("Драйвер докана не найден"));
			// Mount takes a free drive letter from the pipe callback and returns the letter it
			// used, or 0 on failure.
			this.mount_label = this.dokan_control.Mount(thread_count: ThreadCount, this.pipe_callback.GetFreeLabelDisk(), dokan_options);
			if (this.mount_label == 0)
				throw new FaultException<DriveNotMountException>(new DriveNotMountException("Метка диска не присвоена"));
			// Both background tasks are started without awaiting, so the method returns as soon as
			// the drive is mounted.
			this.remote_work_controller_bll.StartAsync().ForgetSafely();
			RecoverNotSyncFilesAsync().ForgetSafely();
			return true;
		}

		/// <summary>
		/// For every cached file id the cache reports as not synced, the body is copied to a new
		/// file beside the original on the mounted drive. If that copy fails, it goes to a local
		/// Recover folder under path_cache instead. An entry is marked synced only after one of the
		/// copies succeeds.
		/// </summary>
		async Task RecoverNotSyncFilesAsync()
		{
			await Task.Run(() =>
			{
				Int32[] ids = SmartFileCache.Instance.GetNotSyncFiles();
				Log.Instance.ForMethod().Warn($"Найдено {ids.Length} файлов для восстановления.");
				foreach (Int32 id in ids)
				{
					// Files missing from the cache or unknown to the server are logged and
					// skipped.
					FileStream file_stream = SmartFileCache.Instance.GetFileOrDefault(id.ToString());
					if (file_stream == null)
					{
						Log.Instance.ForMethod().Error($"Файл не найден {id}");
						continue;
					}
					CommonFileSystemEntry open_file_system_entry = this.file_proxy.GetFileSystemEntry(id);
					if (open_file_system_entry == null)
					{
						Log.Instance.ForMethod().Error($"Восстанавливаемый файл не найден на сервере {id}");
						continue;
					}
					// The original name gets a short random suffix in parentheses before the
					// extension, so "report.docx" becomes "report (<suffix>).docx" and the
					// original server file is not overwritten.
					String new_file_name = Path.GetFileNameWithoutExtension(open_file_system_entry.FullPath) + $" ({IOClass.GetShortRandomFileNameCryptoStrong(4)})" + Path.GetExtension(open_file_system_entry.FullPath);
					// The path starts with the mount letter, so the copy is written through this
					// virtual file system and reaches the server by the normal flush path.
					String new_full_path = $"{this.mount_label}:{Path.GetDirectoryName(open_file_system_entry.FullPath)}\\{new_file_name}";
					try
					{
						// CreateNew fails when the name already exists, which sends the file to
						// the local fallback below.
						using (FileStream new_file_stream = new FileStream(path: new_full_path, mode: FileMode.CreateNew, access: FileAccess.Write, share: FileShare.None))
						{
							file_stream.CopyTo(destination: new_file_stream);
						}
						SmartFileCache.Instance.SetSync(id.ToString());
						Log.Instance.ForMethod().Warn($"Файл сохранён на сервер с новым именем: {new_full_path}");
					}
					catch (Exception ex1)
					{
						Log.Instance.ForMethod().Warn($"Не удалось сохранить на сервер восстанавливаемый файл: {new_full_path} ;{Environment.NewLine} Ошибка: {ex1.Message}");
						try
						{
							String path_recover_dir = Path.Combine(this.path_cache, "FileCache", "Recover");
							Directory.CreateDirectory(path_recover_dir);
							new_full_path = Path.Combine(path_recover_dir, new_file_name);
							// The first copy attempt may have moved the cached stream, so it is
							// rewound before the second copy.
							file_stream.Position = 0;
							using (FileStream new_file_stream = new FileStream(path: new_full_path, mode: FileMode.CreateNew, access: FileAccess.Write, share: FileShare.None))
							{
								file_stream.CopyTo(destination: new_file_stream);
							}
							SmartFileCache.Instance.SetSync(id.ToString());
							Log.Instance.ForMethod().Warn($"Файл сохранён тут: {new_full_path}");
						}
						catch (Exception ex2)
						{
							// If the local copy also fails, the entry is left as it is and the
							// loop moves on to the next id.
							Log.Instance.ForMethod().Error("Не удалось восстановить файл в локальное хранилище", ex2);
						}
					}
				}
			});
		}

		/// <summary>
		/// The volume label and file system name are fixed values, whatever the server holds.
		/// </summary>
		[AlreadyLogged]
		public (String VolumeLabel, String FileSystemName) GetVolumeInformation()
		{
			(String volume_label, String file_system_name) result = ("TALDANEX3", "NTFS");
			Log.Instance.ForMethod().Info($"Возврат инфо о диске {result}");
			return result;
		}

		[AlreadyLogged]
		public Boolean ExistEntry(String path_file)
		{
			// A lookup without children is enough here; a null entry means the path does not
			// exist.
			CommonFileSystemEntry common_file_system_entry = SmartMemoryCache.GetFileSystemEntryWithoutChild(path_file, this.file_proxy);
			Log.Instance.ForMethod().Info($"Возврат {nameof(this.ExistEntry)} для {path_file}: {common_file_system_entry != null}");
			return (common_file_system_entry != null);
		}

		[AlreadyLogged]
		public Boolean IsDirectory(String path_file)
		{
			CommonFileSystemEntry common_file_system_entry = SmartMemoryCache.GetFileSystemEntryWithoutChild(path_file, this.file_proxy);
			Log.Instance.ForMethod().Info($"Возврат {nameof(this.IsDirectory)} для {path_file}: {common_file_system_entry != null}");
			// True only when the entry exists and is a directory.
			return (common_file_system_entry != null && common_file_system_entry.IsDirectory);
		}

		/// <summary>
		/// Maps the outcome to a VFSResult: a null cache result gives PathNotFound, and
		/// access-denied, already-exists and incorrect-name faults give AccessDenied,
		/// EntryAlreadyExists and Unsuccessful. Other exceptions are not caught here.
		/// </summary>
		public VFSResult CreateDirectory(String path_file, FileAttributes file_attributes, Int32 info_process_id)
		{
			try
			{
				CommonFileSystemEntry result = SmartMemoryCache.CreateDirectory(path_file, file_attributes, this.file_proxy);
				if (result == null)
				{
					Log.Instance.ForMethod().Info($"Возврат {nameof(CreateDirectory)}: {VFSResult.PathNotFound}");
					return VFSResult.PathNotFound;
				}
				Log.Instance.ForMethod().Info($"Возврат {nameof(CreateDirectory)}: {VFSResult.Success}");
				return VFSResult.Success; // DokanNet.DOKAN_SUCCESS
			}
			catch (FaultException<AccessDeniedException> ex)
			{
				Log.Instance.ForMethod().Error("CreateDirectory: " + ex.Detail.Message, ex);
				return VFSResult.AccessDenied; // DokanNet.DOKAN_ACCESS_DENIED
			}
			catch (FaultException<EntryAlreadyExistException> ex)
			{
				Log.Instance.ForMethod().Error("CreateDirectory: " + ex.Detail.Message, ex);
				return VFSResult.EntryAlreadyExists; // DokanNet.DOKAN_FILE_EXISTS
			}
			catch (FaultException<IncorrectNameException> ex)
			{
				Log.Instance.ForMethod().Error("CreateDirectory: " + ex.Detail.Message, ex);
				return VFSResult.Unsuccessful; // DokanNet.DOKAN_ERROR
			}
		}

		public (VFSResult Result, Stream Stream, Int32? IdDescriptor) CreateFile(String path_file, VFSFileAccess file_access, FileShare share, FileAttributes file_attributes, Int32 info_process_id, FileMode file_mode)
		{
			(VFSResult Result, Stream Stream, Int32? IdDescriptor) result = SmartMemoryCache.CreateFile(path_file, file_attributes, file_share: share, vfs_file_access: file_access, file_mode: file_mode, this.file_proxy);
			// A descriptor is tracked only when creation succeeded and the server returned an id;
			// the recorded size is the stream length at creation.
			if (result.Result == VFSResult.Success && result.IdDescriptor.HasValue)
			{
				// TryAdd keeps an existing entry if the same descriptor id is already tracked.
				this.open_files_dictionary.TryAdd(result.IdDescriptor.Value, (info_process_id, path_file, result.Stream.Length));
			}
			return result;
		}

		public (VFSResult Result, Stream Stream, Int32? IdDescriptor) OpenFile(String path_file, VFSFileAccess file_access, FileShare share, Int32 info_process_id, FileMode file_mode, Func<Int32, Boolean> reset_timeout)
		{
			Log.Instance.ForMethod().Debug($"Начало {nameof(this.OpenFile)}: String path_file={path_file}; VFSFileAccess file_access={file_access}; FileShare file_share={share}; Int32 info_process_id={info_process_id};");
			(VFSResult Result, Stream Stream, Int32? IdDescriptor) open_file_internal_param = OpenFileInternal(path_file, file_access, share, is_append_file: false, file_mode, reset_timeout);
			if (open_file_internal_param.Result == VFSResult.Success && open_file_internal_param.IdDescriptor.HasValue)
			{
				this.open_files_dictionary.TryAdd(open_file_internal_param.IdDescriptor.Value, (info_process_id, path_file, open_file_internal_param.Stream.Length));
			}
			Log.Instance.ForMethod().Debug($"Выход {nameof(this.OpenFile)}: Return open_file_internal={open_file_internal_param}");
			return open_file_internal_param;
		}

		public (VFSResult Result, Stream Stream, Int32? IdDescriptor) AppendFile(String path_file, VFSFileAccess file_access, FileShare share, Int32 info_process_id, FileMode file_mode, Func<Int32, Boolean> reset_timeout)
		{
			Log.Instance.ForMethod().Debug($"Начало {nameof(this.AppendFile)}: String path_file={path_file}; VFSFileAccess file_access={file_access}; FileShare file_share={share}; Int32 info_process_id={info_process_id};");
			(VFSResult Result, Stream Stream, Int32? IdDescriptor) open_file_internal_param = OpenFileInternal(path_file, file_access, share, is_append_file: true, file_mode, reset_timeout);
			if (open_file_internal_param.Result == VFSResult.Success && open_file_internal_param.IdDescriptor.HasValue)
			{
				this.open_files_dictionary.TryAdd(open_file_internal_param.IdDescriptor.Value, (info_process_id, path_file, open_file_internal_param.Stream.Length));
			}
			Log.Instance.ForMethod().Debug($"Выход {nameof(this.AppendFile)}: Return open_file_internal={open_file_internal_param}");
			return open_file_internal_param;
		}

		/// <summary>
		/// Opens the file on the server, then serves the body from SmartFileCache, downloading and
		/// unpacking it first on a cache miss. Any unexpected exception becomes Unsuccessful with a
		/// null stream and descriptor.
		/// </summary>
		private (VFSResult Result, Stream Stream, Int32? IdDescriptor) OpenFileInternal(String path_file, VFSFileAccess file_access, FileShare share, Boolean is_append_file, FileMode file_mode, Func<Int32, Boolean> reset_timeout)
		{
			try
			{
				CommonFileSystemEntry open_file_system_entry;
				try
				{
					open_file_system_entry = this.file_proxy.OpenFile(path_file, file_access, share, file_mode);
				}
				catch (FaultException<AccessDeniedException> ex)
				{
					Log.Instance.ForMethod().Warn(ex.Detail.Message);

					// A server error code of 5 is reported as a sharing violation; any other
					// access-denied code is reported as AccessDenied.
					switch (ex.Detail.ErrorCode)
					{
						case 5:
							return (VFSResult.SharingViolation, null, null);
						default:
							return (VFSResult.AccessDenied, null, null);
					}
				}
				// An entry without an id cannot be looked up in the file cache, so it is treated
				// as not found.
				if (open_file_system_entry == null || open_file_system_entry.Id == null)
				{
					Log.Instance.ForMethod().Warn($"Файл не найден: {path_file}");
					return (VFSResult.PathNotFound, null, null);
				}
				// Cached bodies are keyed by the server file id as a string.
				FileStream cache_file_stream = SmartFileCache.Instance.GetFileOrDefault(open_file_system_entry.Id.Value.ToString());
				if (cache_file_stream == null)
				{
					Log.Instance.ForMethod().Info($"Файл в кэше не найден {path_file}");
					try
					{
						// The streaming proxy gets four minutes to start before CreateStreamProxy
						// throws.
						using (FileStreamServerProxy file_stream_server_proxy = this.CreateStreamProxy(TimeSpan.FromMinutes(4)))
						{
							using (FileStream new_cache_zip_file_stream = SmartFileCache.Instance.CreateFile())
							{
								Int64 zip_file_size = this.file_proxy.GetFileZipSize(open_file_system_entry.Id.Value);
								// The cache file is preallocated to the full compressed size, so
								// parts that finish in any order can be written straight to their
								// own offsets.
								new_cache_zip_file_stream.SetLength(zip_file_size);
								// Number of 1 MiB parts, rounded up: a 2,621,440-byte body gives 2
								// full parts plus a remainder, so 3 parts; exactly 2,097,152 bytes
								// gives 2.
								Int32 max_part_file = (Int32)((zip_file_size % 1048576 == 0) ? zip_file_size / 1048576 : (zip_file_size / 1048576) + 1);
								ConcurrentDictionary<Int32, Byte[]> parts = new ConcurrentDictionary<Int32, Byte[]>();
								Object lock_obj = new Object();
								ParallelOptions parallel_options = new ParallelOptions
								{
									CancellationToken = CancellationToken.None,
									MaxDegreeOfParallelism = MaxDegreeOfParallelism,
									TaskScheduler = null
								};
								// Each iteration downloads one part by index into memory; at most
								// MaxDegreeOfParallelism parts are fetched at once.
								Parallel.For(0, max_part_file, parallel_options, index =>
								{
									using (MemoryStream memory_stream = new MemoryStream())
									{
										using (Stream stream = file_stream_server_proxy.GetFile(open_file_system_entry.Id.Value, index, this.token))
										{
											stream.CopyTo(memory_stream);
										}
										parts[index] = memory_stream.ToArray();
									}
									// The lock serializes writes to the shared cache stream. Once
									// more than ThreadCount parts are held in memory, every
									// buffered part is written at offset index × 1 MiB, and
									// reset_timeout is told 1 MiB of progress.
									lock (lock_obj)
									{
										if (parts.Count > ThreadCount)
										{
											reset_timeout.Invoke(1024 * 1024);
											// Keys gives a snapshot, so a part added by another
											// thread during this loop stays in the dictionary for
											// a later flush or for the final loop.
											foreach (Int32 key in parts.Keys)
											{
												Byte[] bytes;
												if (parts.TryRemove(key, out bytes))
												{
													Int64 part_offset = key * 1024L * 1024L;
													new_cache_zip_file_stream.Position = part_offset;
													new_cache_zip_file_stream.Write(bytes, 0, bytes.Length);
												}
												else
												{
													throw new InvalidOperationException("Не удалось удалить элемент словаря");
												}
											}
										}
									}
								});
								// Runs after all downloads have finished and writes whatever parts
								// are still buffered; part 2 of 3, for example, goes to offset
								// 2,097,152.
								foreach (Int32 key in parts.Keys)
								{
									Byte[] bytes;
									if (parts.TryRemove(key, out bytes))
									{
										Int64 part_offset = key * 1024L * 1024L;
										new_cache_zip_file_stream.Position = part_offset;
										new_cache_zip_file_stream.Write(bytes, 0, bytes.Length);
									}
									else
									{
										throw new InvalidOperationException("Не удалось удалить элемент словаря");
									}
								}

								// The unpacked body is stored under the file id and marked synced,
								// because it matches the server copy; the server is then told,
								// without waiting, that the file was received.
								using (TempFileStream<(String IdFile, FileStream FileStream)?> temp_file_stream = SmartFileCache.Instance.CreateFile(open_file_system_entry.Id.Value.ToString()))
								{
									DecompressZip(new_cache_zip_file_stream, temp_file_stream);
									temp_file_stream.IsSync = true;
									this.file_proxy.ReceivedFileAsync(open_file_system_entry.Id.Value, open_file_system_entry.FileSize).ForgetSafely();
								}
							}
						}
					}
					catch (FaultException<FileWithoutBodyException>)
					{
						Log.Instance.ForMethod().Info("Получен файл без тела");
					}
					
					// The streams written above are disposed by now, so the cached body is looked
					// up again to get a stream to return.
					cache_file_stream = SmartFileCache.Instance.GetFileOrDefault(open_file_system_entry.Id.Value.ToString());
					if (cache_file_stream == null)
					{
						Log.Instance.ForMethod().Error("Не удалось скачать файл в кэш");
						return (VFSResult.Unsuccessful, null, null);
					}
					// An append handle is moved to the end of the stream.
					if (is_append_file)
						cache_file_stream.Seek(0, SeekOrigin.End);
					return (VFSResult.Success, cache_file_stream, open_file_system_entry.IdDescriptor);
				}
				else
				{
					Log.Instance.ForMethod().Info($"Попадание в кэш: {path_file}");
					if (is_append_file)
						cache_file_stream.Seek(0, SeekOrigin.End);
					return (VFSResult.Success, cache_file_stream, open_file_system_entry.IdDescriptor);
				}
			}
			catch (Exception ex)
			{
				Log.Instance.ForMethod().Error(ex);
				return (VFSResult.Unsuccessful, null, null);
			}
		}

		/// <summary>
		/// A missing entry yields default dates, zero length and no attributes, not an error.
		/// </summary>
		public (DateTime CreationTime, DateTime LastAccessTime, DateTime LastWriteTime, long Length, FileAttributes file_attributes) GetEntryInformation(String path_file)
		{
			CommonFileSystemEntry common_file_system_entry = SmartMemoryCache.GetFileSystemEntryWithoutChild(path_file, this.file_proxy);
			if (common_file_system_entry != null)
			{
				return (common_file_system_entry.CreationDateTimeLocal, common_file_system_entry.EditDateTimeLocal, common_file_system_entry.LastAccessTimeLocal, common_file_system_entry.FileSize, common_file_system_entry.FileAttributes);
			}
			return (default(DateTime), default(DateTime), default(DateTime), 0, default(FileAttributes));
		}

		public List<(String Name, DateTime CreationTime, DateTime LastAccessTime, DateTime LastWriteTime, Int64 Length, FileAttributes file_attributes)> FindFiles(String path_file, Int32 info_process_id)
		{
			// Unlike the lookups above, this one loads the children, which become the listing; a
			// missing path gives an empty list.
			CommonFileSystemEntry common_file_system_entry = SmartMemoryCache.GetFileSystemEntry(path_file, this.file_proxy);
			if (common_file_system_entry != null)
			{
				var result = common_file_system_entry.CommonFileSystemEntries.Select(entry => (entry.Name, entry.CreationDateTimeLocal, entry.EditDateTimeLocal, entry.LastAccessTimeLocal, entry.FileSize, entry.FileAttributes)).ToList();
				Log.Instance.ForMethod().Info($"Возврат {nameof(this.FindFiles)}: {result.ToStringExt("\r\n")}");
				return result;
			}
			else
			{
				Log.Instance.ForMethod().Info($"Возврат {nameof(this.FindFiles)}: Путь не найден");
				return new List<(String FileName, DateTime CreationTime, DateTime LastWriteTime, DateTime LastAccessTime, Int64 Length, FileAttributes FileAttributes)>(0);
			}
		}

		public VFSResult SetEntryAttributes(String path_file, FileAttributes attributes)
		{
			return this.SetEntryAttributesInternal(path_file, attributes: attributes);
		}

		public VFSResult SetEntryTime(String path_file, DateTime? creation_time, DateTime? last_access_time, DateTime? last_write_time)
		{
			return this.SetEntryAttributesInternal(path_file, creation_time: creation_time, last_access_time: last_access_time, last_write_time: last_write_time);
		}

		/// <summary>
		/// Shared by the attribute and time setters; each passes only its own values and leaves the
		/// rest null.
		/// </summary>
		private VFSResult SetEntryAttributesInternal(String path_file, DateTime? creation_time = null, DateTime? last_access_time = null, DateTime? last_write_time = null, FileAttributes? attributes = null)
		{
			// A request for exactly KompasWrongAttributes is reported as successful without going
			// to the cache or the server.
			if (attributes == KompasWrongAttributes)
			{
				Log.Instance.ForMethod().Info($"Возврат из исключительного случая {nameof(this.SetEntryAttributesInternal)}: {VFSResult.Success}");
				return VFSResult.Success;
			}

			CommonFileSystemEntry res = SmartMemoryCache.SetEntryAttributes(path_file, attributes, creation_time, last_access_time, last_write_time, this.file_proxy);
			// A null result from the cache means the entry was not found.
			if (res == null)
			{
				Log.Instance.ForMethod().Info($"Возврат {nameof(this.SetEntryAttributesInternal)}: {VFSResult.EntryNotFound}");
				return VFSResult.EntryNotFound;
			}
			Log.Instance.ForMethod().Info($"Возврат {nameof(this.SetEntryAttributesInternal)}: {VFSResult.Success}");
			return VFSResult.Success; //DokanNet.DOKAN_SUCCESS;
		}

		public void DeleteEntry(String path_file, Int32? id_descriptor)
		{
			SmartMemoryCache.DeleteEntry(path_file, this.file_proxy, id_descriptor);
			Log.Instance.ForMethod().Info($"Возврат {nameof(this.DeleteEntry)}");
		}

		public VFSResult CanDeleteEntry(String path_file, Int32? id_descriptor)
		{
			return this.file_proxy.CanDeleteEntry(path_file, id_descriptor);
		}

		public VFSResult MoveEntry(String old_path, String new_path, Boolean replace, Int32? id_descriptor)
		{
			// The move is refused with Unsuccessful whenever IOClass.IsParent reports old_path as
			// a parent of new_path.
			if (IOClass.IsParent(old_path, new_path))
			{
				Log.Instance.ForMethod().Info($"Возврат {nameof(this.MoveEntry)}: {VFSResult.Unsuccessful}");
				return VFSResult.Unsuccessful;
			}
			VFSResult res = SmartMemoryCache.MoveEntry(old_path, new_path, replace, this.file_proxy, id_descriptor);
			Log.Instance.ForMethod().Info($"Возврат {nameof(this.MoveEntry)}: {res}");
			return res;
		}

		/// <summary>
		/// Saves a cached body to the server. Unchanged content is skipped; otherwise the file is
		/// registered and, if the server asks, uploaded. On success the stream is marked synced and
		/// the tracked size updated. Upload failures fall back to Backup, a registration timeout
		/// triggers re-login and a TimeoutException, and other exceptions are logged and rethrown.
		/// </summary>
		public void FlushFile(String path_file, Stream stream, Int32 id_descriptor, Func<Int32, Boolean> reset_timeout)
		{
			try
			{
				CommonFileSystemEntry file_entry = SmartMemoryCache.GetFileSystemEntryWithoutChild(path_file, this.file_proxy);
				// A path that is unknown, or known without a server id, has no body to save, so
				// the method returns without error.
				if (file_entry?.Id == null)
				{
					Log.Instance.ForMethod().Error($"Попытка сохранить тело для несуществующего файла {path_file}");
					return;
				}
				if (stream is TempFileStream<(String IdFile, FileStream FileStream)?> temp_file_stream)
				{
					// The CRC helper leaves the stream at position 0, so the caller's position is
					// saved here and restored on every successful exit.
					Int64 stream_position = temp_file_stream.Position;
					UInt32 crc = GetCrc32C(temp_file_stream);
					// The body counts as unchanged when its CRC-32C equals the server's, or when
					// it is empty (CRC 0) and the server has no CRC; && binds tighter than ||
					// here.
					if (crc == file_entry.Crc32C || crc == 0 && file_entry.Crc32C == null)
					{
						temp_file_stream.Position = stream_position;
						temp_file_stream.IsSync = true;
						return;
					}
					// JPEG files are passed through IOClass.CompressJpeg with 50 before hashing,
					// so the MD5 and the upload cover the processed bytes.
					if (Path.GetExtension(path_file)?.ToUpper() == ".JPG" || Path.GetExtension(path_file)?.ToUpper() == ".JPEG")
					{
						IOClass.CompressJpeg(temp_file_stream, 50);
					}
					String md5_hash = CryptographicClass.GetMD5Hash(temp_file_stream);
					CommonFlushResult common_flush_result = null;
					Log.Instance.ForMethod().Info("FlushFile: " + path_file);
					reset_timeout.Invoke(500000);
					Boolean flush_error = false;
					// Registration runs with a 330-second limit. An access-denied fault with code
					// 5 sets flush_error; other access-denied codes are only logged; in both cases
					// common_flush_result stays null.
					Boolean is_complete = GeneralClass.WithTimeoutAsync(Task.Run(() =>
					{
						try
						{
							common_flush_result = SmartMemoryCache.FlushFile(path_file, temp_file_stream.Length, md5_hash, this.file_proxy, id_descriptor);
						}
						catch (FaultException<AccessDeniedException> ex)
						{
							if (ex.Detail.ErrorCode == 5)
							{
								flush_error = true;
							}
							else
							{
								Log.Instance.ForMethod().Error($"Попали в Flush ошибку с кодом {ex.Detail.ErrorCode}", ex);
							}
						}
					}), TimeSpan.FromMilliseconds(330000)).GetAwaiter().GetResult();
					// Without a result: code 5 returns quietly, a timeout triggers re-login and
					// throws, and any other cause logs and returns. A result that arrives after
					// the timeout is also handled as a timeout.
					if (common_flush_result == null)
					{
						if (flush_error)
						{
							Log.Instance.ForMethod().Info("Попали в Flush ошибку с кодом 5");
							return;
						}
						if (!is_complete)
						{
							Log.Instance.ForMethod().Error("Время ожидания запроса FlushFile истекло");
							this.pipe_callback?.DoReLogin();
							throw new TimeoutException("Время ожидания запроса FlushFile истекло");
						}
						Log.Instance.ForMethod().Error("FlushFile common_flush_result==null : " + path_file);
						return;
					}
					if (!is_complete)
					{
						Log.Instance.ForMethod().Error("Время ожидания запроса FlushFile истекло");
						this.pipe_callback?.DoReLogin();
						throw new TimeoutException("Время ожидания запроса FlushFile истекло");
					}
					Log.Instance.ForMethod().Info($"FlushFileEndInternal: {path_file} id: {common_flush_result.IdFile}");
					// The stream's user data takes the server file id returned by registration and
					// keeps its existing FileStream.
					if (temp_file_stream.UserData.HasValue)
						temp_file_stream.UserData = (common_flush_result.IdFile.ToString(), temp_file_stream.UserData.Value.FileStream);
					else
						Log.Instance.ForMethod().Warn("temp_file_stream.UserData == null");
					// The body is uploaded only when the server reports ReadyToLoad; any other
					// status goes straight to the bookkeeping block below.
					if (common_flush_result.FileServerStatus == FileServerStatus.ReadyToLoad)
					{
						// Recomputed because JPEG processing may have changed the content since
						// the first CRC.
						crc = GetCrc32C(temp_file_stream);

						reset_timeout.Invoke(500000);
						using (FileStream zip_file = SmartFileCache.Instance.CreateFile())
						{
							CompressZip(zip_file, temp_file_stream);
							// Same rounding as the download: a 1,048,577-byte zip gives 2 parts.
							Int32 max_part_file = (Int32)((zip_file.Length % 1048576 == 0) ? zip_file.Length / 1048576 : (zip_file.Length / 1048576) + 1);
							UInt32 zip_crc = GetCrc32C(zip_file);
							try
							{
								Log.Instance.ForMethod().Info($"Устанавливаю связь для отправки тела файла: {path_file} id: {common_flush_result.IdFile}");
								reset_timeout.Invoke(500000);
								using (FileStreamServerProxy file_stream_server_proxy = CreateStreamProxy(TimeSpan.FromMilliseconds(330000)))
								{
									Log.Instance.ForMethod().Info($"Связь установлена для отправки тела файла: {path_file} id: {common_flush_result.IdFile}");
									// The whole upload is repeated while the server reports a
									// corrupted body and the session is not disposed. A false from
									// SendFileFinally sends the file to Backup and skips the
									// bookkeeping.
									do
									{
										try
										{
											SendFileParts(zip_file, file_stream_server_proxy, common_flush_result, max_part_file, zip_crc, crc, temp_file_stream.Length, md5_hash, reset_timeout);
											if (!file_stream_server_proxy.SendFileFinally(common_flush_result.IdFile, this.token))
											{
												Backup(temp_file_stream);
												return;
											}
											break;
										}
										catch (FaultException<FileBodyCorruptedException>)
										{
											Log.Instance.ForMethod().Error("Файл отправлен с ошибками, повторяю попытку");
										}
									} while (!this.IsDisposed);
									// Disposal during the retries also ends in Backup, without
									// marking the stream synced.
									if (this.IsDisposed)
									{
										Backup(temp_file_stream);
										return;
									}
								}
							}
							catch (Exception ex)
							{
								// Any other upload failure, including a stream proxy that does not
								// start in time, falls back to Backup and skips the bookkeeping.
								Log.Instance.ForMethod().Error($"Ошибка при сохранении файла на сервер, пробую сохранить в кэш. {common_flush_result.IdFile}", ex);
								Backup(temp_file_stream);
								return;
							}
						}
					}
					{
						// The descriptor must already be in open_files_dictionary; a missing key
						// makes the indexer read below throw, and the outer catch logs and
						// rethrows it.
						temp_file_stream.IsSync = true;
						temp_file_stream.Position = stream_position;
						(Int32 IdProcess, String FullPath, Int64 FileSize) tuple_file_size = this.open_files_dictionary[id_descriptor];
						Int64 size = temp_file_stream.Length;
						// Only the size changes; the process id and path recorded at open are
						// kept.
						this.open_files_dictionary.AddOrUpdate(id_descriptor,
							addValue: (tuple_file_size.IdProcess, tuple_file_size.FullPath, size),
							updateValueFactory: (id, tuple) => (tuple.IdProcess, tuple.FullPath, size));
					}
				}
				else
				{
					Log.Instance.ForMethod().Error("stream is not TempFileStream");
					throw new ArgumentException(nameof(temp_file_stream));
				}
				Log.Instance.ForMethod().Info($"FlushFile для файла: {path_file}");
			}
			catch (Exception exception)
			{
				// Exceptions are logged and rethrown, so the mount sees a failed flush.
				Log.Instance.ForMethod().Error(exception);
				throw;
			}
		}

		/// <summary>
		/// The server is told the file is closed before the descriptor stops being tracked.
		/// </summary>
		public void EntryClosed(String path_file, Int32 id_descriptor)
		{
			Log.Instance.ForMethod().Info("EntryClosed для файла: " + path_file);
			this.file_proxy.CloseFile(path_file, id_descriptor);
			this.open_files_dictionary.TryRemove(id_descriptor, out _);
		}

		/// <summary>
		/// Blocks the calling thread until the proxy has started or the timeout passes; on timeout
		/// it logs and throws TimeoutException.
		/// </summary>
		private GarleRos.Proxy.FileStreamServerProxy CreateStreamProxy(TimeSpan timeout)
		{
			GarleRos.Proxy.FileStreamServerProxy file_stream_server_proxy = new GarleRos.Proxy.FileStreamServerProxy(this.stream_file_endpoint_list, "Потоковый сервер файлов");
			Boolean result = file_stream_server_proxy.StartAsync(CancellationToken.None).Wait(timeout);
			if (!result)
			{
				TimeoutException timeout_exception = new TimeoutException("Время ожидания старта FileStreamServerProxy истекло.");
				Log.Instance.ForMethod().Error(timeout_exception);
				throw timeout_exception;
			}
			return file_stream_server_proxy;
		}

		/// <summary>
		/// Needs a seekable stream because it hashes from the start and then rewinds to 0, not to
		/// the earlier position. The 4-byte hash is read back with BitConverter, so the value
		/// follows the machine's byte order.
		/// </summary>
		private static UInt32 GetCrc32C(Stream stream)
		{
			if (!stream.CanSeek)
			{
				throw new InvalidOperationException("Получение контрольной суммы повредит поток");
			}
			stream.Seek(0, SeekOrigin.Begin);
			using (Crc32CAlgorithm crc32_c_agorithm = new Crc32CAlgorithm())
			{
				Byte[] hash = crc32_c_agorithm.ComputeHash(stream);
				stream.Seek(0, SeekOrigin.Begin);
				return BitConverter.ToUInt32(hash, 0);
			}
		}

		/// <summary>
		/// Rewinds the compressed stream first. This GZipStream constructor does not leave
		/// zip_stream open, so zip_stream is closed once the copy ends.
		/// </summary>
		private static void DecompressZip(Stream zip_stream, Stream file_stream)
		{
			zip_stream.Position = 0;
			using (GZipStream gzip_stream = new GZipStream(zip_stream, CompressionMode.Decompress))
			{
				gzip_stream.CopyTo(file_stream, DefaultCopyBufferSize);
			}
		}

		/// <summary>
		/// The source is rewound and compressed at the fastest level; leaveOpen keeps zip_stream
		/// usable afterwards for the CRC and for reading the parts.
		/// </summary>
		private static void CompressZip(Stream zip_stream, Stream file_stream)
		{
			file_stream.Position = 0;
			using (GZipStream gzip_stream = new GZipStream(zip_stream, CompressionLevel.Fastest, true))
			{
				file_stream.CopyTo(gzip_stream, DefaultCopyBufferSize);
			}
		}

		/// <summary>
		/// Every part is sent with its index, the part count, the zip CRC, the CRC-32C, size and
		/// MD5 of the whole file, and the session token. A failed part does not stop the others;
		/// after all of them finish, one captured exception is rethrown, and with several failures
		/// it is whichever was stored last.
		/// </summary>
		private void SendFileParts(FileStream zip_file, FileStreamServerProxy file_stream_server_proxy, CommonFlushResult common_flush_result, Int32 max_part_file, UInt32 zip_crc, Int64 crc32_c, Int64 file_size, String md5, Func<Int32, Boolean> reset_timeout)
		{

			Exception error = null;
			Parallel.ForEach(ReadBlock(zip_file, reset_timeout), new ParallelOptions
			{
				CancellationToken = CancellationToken.None,
				MaxDegreeOfParallelism = MaxDegreeOfParallelism,
				TaskScheduler = null,
			}, tuple =>
			{
				(Byte[] bytes, Int32 index) = tuple;
				using (MemoryStream memory_stream = new MemoryStream(bytes))
				{
					try
					{
						file_stream_server_proxy.SendFile(memory_stream, common_flush_result.IdFile, index, max_part_file, zip_crc, this.token, crc32_c, file_size, md5);
					}
					catch (Exception ex)
					{
						error = ex;
					}
				}
			});
			if (error != null)
				throw error;
		}

		/// <summary>
		/// Produces the stream lazily as consecutive 1 MiB blocks from the start, with a shortened
		/// last block: a 2.5 MiB file gives blocks 0 and 1 of 1 MiB and block 2 of 0.5 MiB.
		/// reset_timeout is called before each read.
		/// </summary>
		private IEnumerable<(Byte[] bytes, Int32 index)> ReadBlock(FileStream file_stream, Func<Int32, Boolean> reset_timeout)
		{
			file_stream.Seek(0, SeekOrigin.Begin);
			Int64 curr_position_file = 0;
			Int32 index = 0;
			while (curr_position_file < file_stream.Length)
			{
				reset_timeout.Invoke(346030);
				
				Byte[] file_buffer = new Byte[1024 * 1024];
				Int32 count_read = file_stream.Read(file_buffer, 0, 1024 * 1024);
				if (count_read < 1024 * 1024)
				{
					Byte[] file_buffer_last_trim = new Byte[count_read];
					Buffer.BlockCopy(file_buffer, 0, file_buffer_last_trim, 0, count_read);
					yield return (file_buffer_last_trim, index);
				}
				else
				{
					yield return (file_buffer, index);
				}
				
				curr_position_file += 1024 * 1024;
				index++;
			}
		}

		/// <summary>
		/// Stops the controller and the proxy first, unmounts only if a drive letter was assigned,
		/// then disposes the mount control and clears the shared memory cache.
		/// </summary>
		protected override void SafeDispose()
		{
			if (this.remote_work_controller_bll != null)
				this.remote_work_controller_bll.Dispose();
			if (this.file_proxy != null)
				this.file_proxy.Dispose();
			this.file_proxy = null;
			this.pipe_callback = null;
			if (this.mount_label != 0)
			{
				this.dokan_control.Unmount();
			}
			this.dokan_control.Dispose();
			this.dokan_control = null;
			SmartMemoryCache.ClearCache();
		}

		/// <summary>
		/// The log treats a successful Close of the temporary stream as the reserve save to the
		/// cache. Re-login is requested whether or not the close succeeds.
		/// </summary>
		void Backup(Stream temp_file_stream)
		{
			Log.Instance.ForMethod().Warn("Резервное сохранение файла в кэш");
			try
			{
				temp_file_stream.Close();
				Log.Instance.ForMethod().Warn("Резервное сохранение успешно.");
			}
			catch (Exception ex)
			{
				Log.Instance.ForMethod().Error("Резервное сохранение не удалось", ex);
			}
			finally
			{
				this.pipe_callback?.DoReLogin();
			}
		}
	}
}
