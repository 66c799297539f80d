using System;

namespace Extensions.Logger
{
    /// <summary>
    /// Объект, обеспечивающий логирование конкретного типа (см. <see cref="Log.For(Type)"/>).
    /// </summary>
    public interface ILogger
    {
        void Debug(string message);
        void Info(string message);
        void Warn(string message);
        void Error(string message);
        void Error(Exception exception);
        void Error(string message, Exception exception);
        void Fatal(string message);
        void Fatal(string message, Exception exception);
    }
}
