using System;
using System.Diagnostics;
using System.Threading;
using Extensions.Logger;

namespace Extensions.AbstractClasses
{
    /// <summary>
    /// Безопасный конструктор - деструктор класса. <see cref="Dispose"/>
    /// Доступен защищённый <see cref="SafeDispose"/>
    /// </summary>
    public abstract class SafeMultiThreadDispose : IDisposable
    {
        /// <summary>
        /// Поле хелпер, предназначено для реализации <see cref="Interlocked"/>
        /// </summary>
        private int is_disposed_for_interlocked;

        /// <summary>
        /// проверить уничтожен или нет
        /// </summary>
        public bool IsDisposed
        {
            get => Convert.ToBoolean(is_disposed_for_interlocked);
        }

        protected abstract void SafeDispose();

        /// <summary>
        /// Interlocked.Exchange lets only the first of any concurrent calls reach SafeDispose.
        /// Later calls only log a stack trace.
        /// </summary>
        public void Dispose()
        {
            // проверяем, не было ли тут вызова Dispose
            if (Interlocked.Exchange(ref is_disposed_for_interlocked, 1) != 0)
            {
                StackTrace trace = new StackTrace(true);
                Log.Instance.For(this).Warn($"Попытка вызвать Dispose() дважды\r\nStackTrace:\r\n{trace}");
                return;
            }

            // Отменяем финализацию:
            GC.SuppressFinalize(this);

            // Finalization is suppressed before SafeDispose runs, so the finalizer will not call
            // it a second time.
            SafeDispose();
        }

        /// <summary>
        /// Финализатор вызовется только для пропущенных Dispose()
        /// </summary>
        ~SafeMultiThreadDispose()
        {
            // Without an explicit Dispose, SafeDispose runs here on the finalizer thread.
            Log.Instance.For(this).Warn("Пропущено явное удаление " + ToString() + ".");
            // На случай, если разработчик пропустил вызов Dispose
            Dispose();
        }
    }
}
