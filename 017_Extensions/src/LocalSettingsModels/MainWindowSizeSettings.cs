/*
 * Stores the main window's top, left, height and width, plus a nullable WindowState flag that is
 * null when never set.
 */
using System;

namespace Extensions.LocalSettingsModels
{
    public sealed class MainWindowSizeSettings
    {
        public int Id { set; get; }
        public double WindowTop { set; get; }
        public double WindowLeft { set; get; }
        public double WindowHeight { set; get; }
        public double WindowWidth { set; get; }
        public Nullable<bool> WindowState { set; get; }
    }
}
