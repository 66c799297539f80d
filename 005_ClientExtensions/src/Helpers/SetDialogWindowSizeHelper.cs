/*
 * Extension on a percentage that scales the main window's actual size; 50 on a 1200x800 window
 * gives (600, 400).
 */
using System.Windows;

namespace ClientExtensions.Helpers;

public static class SetDialogWindowSizeHelper
{
    public static (double width, double height) SetDialogWindowSize(this double percentage)
    {
        Window main_window = Application.Current.MainWindow;

        double width = main_window.ActualWidth / 100 * percentage;
        double height = main_window.ActualHeight / 100 * percentage;

        return (width, height);
    }
}
