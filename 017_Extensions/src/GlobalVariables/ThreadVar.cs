using System.Threading;

namespace Extensions.GlobalVariables
{
    /// <summary>
    /// Общие для потоков значения.
    /// </summary>
    public static class ThreadVar
    {
        /// <summary>
        /// Контекст потока UI; оболочка запоминает его при запуске, события логики отправляются через него.
        /// </summary>
        public static SynchronizationContext SyncContext { get; set; }
    }
}
