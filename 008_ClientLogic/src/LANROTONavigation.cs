/*
 * Lazily created singleton holding one NavigationLogic built in the constructor and exposing that
 * object's info logic. It also offers static helpers that hand URLs and file paths to
 * Process.Start.
 */
using ClientExtensions.Contracts.Logic.Navigation;
using ClientLogic.PublicLogic.Navigation;
using System;
using System.Diagnostics;
using System.IO;

namespace ClientLogic
{
    public class LANROTONavigation
    {
        private static readonly Lazy<LANROTONavigation> instance = new Lazy<LANROTONavigation>(() => new LANROTONavigation());

        private readonly NavigationLogic navigation_logic;

        public static LANROTONavigation Instace => instance.Value;

        public INavigationLogic NavigationLogic => navigation_logic;

        public INavigationInfoLogic NavigationInfoLogic => navigation_logic.NavigationInfoLogic;

        public LANROTONavigation()
        {
            navigation_logic = new NavigationLogic();
        }

        public static void NavigateExternalUrl(Uri uri)
        {
            // AbsoluteUri passes the full escaped URI string as the name of what to start.
            _ = Process.Start(new ProcessStartInfo(uri.AbsoluteUri));
        }

        public static void NavigateExternalUrl(string url)
        {
            _ = Process.Start(url);
        }

        public static void OpenExplorerAndSelectFile(string file_path)
        {
            if (file_path is null) throw new ArgumentNullException(nameof(file_path));

            // If file if not exists - open only directory name
            if (!File.Exists(file_path))
            {
                // Covers a path that does not exist yet or was removed: explorer is given the
                // folder that would contain it. A bare file name yields an empty directory path.
                string dir_path = Path.GetDirectoryName(file_path);

                _ = Process.Start("explorer.exe", dir_path);

                return;
            }

            // If file if exists - open explorer and select file
            string arg = $"/select, \"{file_path}\"";

            _ = Process.Start("explorer.exe", arg);
        }
    }
}
