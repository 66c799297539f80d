using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace ClientUserControls.Converters
{
    /// <summary>
    /// Gives the paths of the files of a drop (DragEventArgs); none when the drop holds no files.
    /// </summary>
    public sealed class FileDropConverter : IValueConverter
    {
        public object Convert(object value, Type target_type, object parameter, CultureInfo culture)
        {
            return (value as DragEventArgs)?.Data.GetData(DataFormats.FileDrop) as string[] ?? new string[0];
        }

        public object ConvertBack(object value, Type target_type, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
