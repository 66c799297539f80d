using System;
using System.IO;
using System.Security.AccessControl;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Win32.SafeHandles;

namespace Extensions.Classes
{
    /// <summary>
    /// Временный файловый поток
    /// Файловый поток, который автоматически удаляет свой файл при закрытии.
    /// Подходит для кэширования данных в файловом потоке, требует как можно быстрого освобождения.
    /// </summary>
    /// <typeparam name="T">
    /// Параметр пользователя
    /// (используется для передачи объекта пользователя в действие закрытия)
    /// </typeparam>
    /// <remarks> </remarks>
    public class TempFileStream<T> : FileStream
    {
        public TempFileStream(string path, FileMode mode) : base(path, mode)
        {
        }

        public TempFileStream(string path, FileMode mode, FileAccess access) : base(path, mode, access)
        {
        }

        public TempFileStream(string path, FileMode mode, FileAccess access, FileShare share) : base(path, mode,
            access, share)
        {
        }

        public TempFileStream(string path, FileMode mode, FileAccess access, FileShare share, int buffer_size) : base(
            path, mode, access, share, buffer_size)
        {
        }

        public TempFileStream(
            string path,
            FileMode mode,
            FileAccess access,
            FileShare share,
            int buffer_size,
            FileOptions options) : base(path, mode, access, share, buffer_size, options)
        {
        }

        public TempFileStream(string path, FileMode mode, FileAccess access, FileShare share, int buffer_size,
            bool use) : base(path, mode, access, share, buffer_size, use)
        {
        }

        public TempFileStream(string path, FileMode mode, FileSystemRights rights, FileShare share, int buffer_size,
            FileOptions options, FileSecurity file_security) : base(path, mode, rights, share, buffer_size, options,
            file_security)
        {
        }

        public TempFileStream(string path, FileMode mode, FileSystemRights rights, FileShare share, int buffer_size,
            FileOptions options) : base(path, mode, rights, share, buffer_size, options)
        {
        }

        public TempFileStream(IntPtr handle, FileAccess access) : base(handle, access)
        {
        }

        public TempFileStream(IntPtr handle, FileAccess access, bool owns_handle) : base(handle, access, owns_handle)
        {
        }

        public TempFileStream(IntPtr handle, FileAccess access, bool owns_handle, int buffer_size) : base(handle,
            access, owns_handle, buffer_size)
        {
        }

        public TempFileStream(IntPtr handle, FileAccess access, bool owns_handle, int buffer_size, bool isAsync) : base(
            handle, access, owns_handle, buffer_size, isAsync)
        {
        }

        public TempFileStream(SafeFileHandle handle, FileAccess access) : base(handle, access)
        {
        }

        public TempFileStream(SafeFileHandle handle, FileAccess access, int buffer_size) : base(handle, access,
            buffer_size)
        {
        }

        public TempFileStream(SafeFileHandle handle, FileAccess access, int buffer_size, bool isAsync) : base(handle,
            access, buffer_size, isAsync)
        {
        }

        #region Methods

        /// <summary>
        /// Меняет длину потока и сбрасывает признак синхронизации
        /// </summary>
        public override void SetLength(long value)
        {
            // Every write path clears IsSync, so a true value means nothing has changed since the
            // caller last set it.
            IsSync = false;
            base.SetLength(value);
        }

        /// <summary>
        /// Writes a block of bytes to the file stream and resets the sync flag.
        /// </summary>
        /// <param name="array">
        /// The buffer to write data from.
        /// </param>
        /// <param name="offset">
        /// The zero-based byte offset in buffer at which to begin copying bytes to the current stream. 
        /// </param>
        /// <param name="count">
        /// The number of bytes to write to the current stream.
        /// </param>
        public override void Write(byte[] array, int offset, int count)
        {
            IsSync = false;
            base.Write(array, offset, count);
        }
        /// <summary>
        /// Начинает асинхронную запись и сбрасывает признак синхронизации
        /// </summary>
        /// <param name="array"></param>
        /// <param name="offset"></param>
        /// <param name="num_bytes"></param>
        /// <param name="user_callback"></param>
        /// <param name="state_object"></param>
        /// <returns></returns>
        public override IAsyncResult BeginWrite(byte[] array, int offset, int num_bytes, AsyncCallback user_callback,
            Object state_object)
        {
            IsSync = false;
            return base.BeginWrite(array, offset, num_bytes, user_callback, state_object);
        }
        /// <summary>
        /// Writes a byte to the file stream and resets the sync flag.
        /// </summary>
        /// <param name="value">
        /// The byte to write to the stream. 
        /// </param>
        public override void WriteByte(byte value)
        {
            IsSync = false;
            base.WriteByte(value);
        }
        /// <summary>
        /// Перегрузка асинхронной записи в файл
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="offset"></param>
        /// <param name="count"></param>
        /// <param name="cancellation_token"></param>
        /// <returns></returns>
        public override Task WriteAsync(byte[] buffer, int offset, int count, CancellationToken cancellation_token)
        {
            IsSync = false;
            // Clearing happens when the write starts, not when it completes.
            return base.WriteAsync(buffer, offset, count, cancellation_token);
        }
        #endregion

        #region Events

        /// <summary>
        /// Вызывается при закрытии для освобождения связанных ресурсов
        /// </summary>
        public Action<T> CloseAction { private get; set; }
        /// <summary>
        /// Параметры пользователя
        /// </summary>
        public T UserData { set; get; }
        /// <summary>
        /// Признак того, что записанные данные синхронизированы
        /// </summary>
        public bool IsSync { get; set; }
        /// <summary>
        /// Признак того, что поток уже закрыт
        /// </summary>
        private bool _disposed;
        /// <summary>
        /// Метод закрытия
        /// </summary>
        /// <param name="disposing"> Вызван ли метод пользователем </param>
        protected override void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }
            _disposed = true;
            // CloseAction only runs when UserData is not null; for a value type T, UserData is
            // never null, so the action always runs.
            if ((UserData) != null)//вызывает действие закрытия только если заданы параметры пользователя
            {
                CloseAction?.Invoke(UserData);
            }
            // The base stream is closed before deleting, because the open handle would make
            // File.Delete fail. Only the first Dispose call runs this body, so CloseAction runs
            // at most once.
            base.Dispose(disposing);
            if (File.Exists(Name))
            {
                File.Delete(Name);
            }
        }

        #endregion
        /// <summary>
        /// Destructor
        /// Деструктор
        /// </summary>
        ~TempFileStream()
        {
            // The finalizer passes false, so only unmanaged cleanup is requested; CloseAction and
            // the delete still run during garbage collection, on the finalizer thread.
            Dispose(false);
        }
    }
}
