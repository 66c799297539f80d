using ClientExtensions.Contracts.Logic;
using ClientLogic.PublicLogic;
using System;

namespace ClientLogic
{
    /// <summary>
    /// Singleton handing out external window logics; each logic tracks only its own windows.
    /// </summary>
    public sealed class LANROTOExternalWindow
    {
        private static readonly Lazy<LANROTOExternalWindow> instance = new Lazy<LANROTOExternalWindow>(() => new LANROTOExternalWindow());

        public static LANROTOExternalWindow Instace => instance.Value;

        private LANROTOExternalWindow()
        {
        }

        /// <summary>
        /// A new logic that allows at most max_external_windows_count open windows at a time.
        /// </summary>
        public IExternalWindowLogic GetNewLogic(int max_external_windows_count) => new ExternalWindowLogic(max_external_windows_count);
    }
}
