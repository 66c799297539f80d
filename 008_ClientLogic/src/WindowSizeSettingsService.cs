/*
 * Saves and restores the main window's position, size and state in a settings store under the key
 * MainWindowSizeSettings. Initialize must supply the store before Load or Save is called. Load
 * reads the record, creating and writing a maximized 1280 by 720 default when none exists. It then
 * clamps the values to the virtual screen and applies them to the window. Save copies the window's
 * values, clamps them the same way and writes them back. The private fields are scratch space
 * shared by both paths and by the clamping helpers.
 */
using ClientExtensions;
using Extensions.LocalSettings;
using Extensions.LocalSettingsModels;
using System;
using System.Linq;
using System.Windows;

namespace ClientLogic
{
    public sealed class WindowSizeSettingsService : IWindowSizeSettingsService
    {
        private static readonly Lazy<WindowSizeSettingsService> instance = new Lazy<WindowSizeSettingsService>
            (() => new WindowSizeSettingsService());

        private IDBSettings db_settings;

        private double window_top;

        private double window_left;

        private double window_height;

        private double window_width;

        private WindowState window_state;

        public static WindowSizeSettingsService Instance => instance.Value;

        private WindowSizeSettingsService()
        { }

        /// <summary>
        /// Only shrinks. A size larger than the whole virtual screen is cut to it; for example, a
        /// width of 4000 on a 3840-wide desktop becomes 3840. Smaller sizes are kept.
        /// </summary>
        private void SizeToFit()
        {
            if (window_height > SystemParameters.VirtualScreenHeight)
            {
                window_height = SystemParameters.VirtualScreenHeight;
            }
            if (window_width > SystemParameters.VirtualScreenWidth)
            {
                window_width = SystemParameters.VirtualScreenWidth;
            }
        }

        private void MoveIntoView()
        {
            // A window counts as off-screen once its centre passes the far edge, and it is then
            // pulled back so its far edge meets the screen edge. Example: height 600 and top 900
            // on a 1080-high screen put the centre at 1200, so top becomes 480.
            if (window_top + window_height / 2 > SystemParameters.VirtualScreenHeight)
            {
                window_top = SystemParameters.VirtualScreenHeight - window_height;
            }
            if (window_left + window_width / 2 > SystemParameters.VirtualScreenWidth)
            {
                window_left = SystemParameters.VirtualScreenWidth - window_width;
            }
            // This runs after the far-edge step, so a negative stored position, such as a left of
            // -200, ends at 0.
            if (window_top < 0)
            {
                window_top = 0;
            }
            if (window_left < 0)
            {
                window_left = 0;
            }
        }

        private MainWindowSizeSettings GetMainWindowSizeSettings()
        {
            // SingleOrDefault gives null when nothing is stored and throws if more than one record
            // is stored.
            var settings = db_settings.ReadSetting<MainWindowSizeSettings>("MainWindowSizeSettings").SingleOrDefault();

            if (settings == null)
            {
                settings = new MainWindowSizeSettings()
                {
                    WindowState = WindowStateToBoolean(WindowState.Maximized),
                    WindowHeight = 720,
                    WindowWidth = 1280
                };

                // The default is written at once, so the next read finds a record.
                db_settings.WriteSetting("MainWindowSizeSettings", settings);
            }

            return settings;
        }

        /// <summary>
        /// The stored state is a nullable bool: true means maximized, false means normal and null
        /// means minimized. This method and WindowStateToBoolean are inverses over those three
        /// states.
        /// </summary>
        private WindowState BoolToWindowState(bool? boolean)
        {
            switch (boolean)
            {
                case true:
                    return WindowState.Maximized;
                case false:
                    return WindowState.Normal;
                default:
                    return WindowState.Minimized;
            }
        }

        private bool? WindowStateToBoolean(WindowState window_state)
        {
            switch (window_state)
            {
                case WindowState.Maximized:
                    return true;
                case WindowState.Normal:
                    return false;
                case WindowState.Minimized:
                    return null;
                default:
                    // Any value outside the three WindowState members throws.
                    throw new ArgumentOutOfRangeException(nameof(window_state), window_state, null);
            }
        }

        public void Initialize(IDBSettings db_settings)
        {
            this.db_settings = db_settings;
        }

        public void Load(Window window)
        {
            if (window is null) throw new ArgumentNullException(nameof(window));

            MainWindowSizeSettings settings = GetMainWindowSizeSettings();

            window_state = BoolToWindowState(settings.WindowState);
            window_top = settings.WindowTop;
            window_left = settings.WindowLeft;
            window_height = settings.WindowHeight;
            window_width = settings.WindowWidth;

            // Clamping happens before the values reach the window, so a layout saved on a larger
            // display still opens within the current one.
            SizeToFit();
            MoveIntoView();

            window.Top = window_top;
            window.Left = window_left;
            window.Height = window_height;
            window.Width = window_width;
            window.WindowState = window_state;
        }

        public void Save(Window window)
        {
            if (window is null) throw new ArgumentNullException(nameof(window));

            // Minimized windows are skipped, which keeps the last normal or maximized layout and
            // means Save never stores the null minimized value.
            if (window.WindowState != WindowState.Minimized)
            {
                window_top = window.Top;
                window_left = window.Left;
                window_height = window.Height;
                window_width = window.Width;
                window_state = window.WindowState;

                SizeToFit();
                MoveIntoView();

                // The stored record is read again, or created as the default if missing, and then
                // written back with these five fields replaced.
                MainWindowSizeSettings setting = GetMainWindowSizeSettings();

                setting.WindowTop = window_top;
                setting.WindowLeft = window_left;
                setting.WindowHeight = window_height;
                setting.WindowWidth = window_width;
                setting.WindowState = WindowStateToBoolean(window_state);

                db_settings.WriteSetting("MainWindowSizeSettings", setting);
            }
        }
    }
}
