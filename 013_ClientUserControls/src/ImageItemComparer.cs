/*
 * Orders ImageItem objects by their Name in natural order, with digit runs compared by value, via
 * StrCmpLogicalW. It implements the non-generic IComparer so untyped collections and views can
 * sort with it.
 */
using ClientExtensions;
using CoreLogic;
using CoreLogic.DataInfo;
using CoreLogic.DataInfo.IniFile;
using CoreLogic.Utility;
using DocumentFormat.OpenXml.Wordprocessing;
using Microsoft.Xaml.Behaviors;
using Prism.Events;
using System.Collections.Generic;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Application = System.Windows.Application;
using Cursors = System.Windows.Input.Cursors;
using DataFormats = System.Windows.DataFormats;
using Image = System.Windows.Controls.Image;
using MessageBox = System.Windows.MessageBox;
using Point = System.Windows.Point;
using TextBox = System.Windows.Controls.TextBox;
using UserControl = System.Windows.Controls.UserControl;

namespace ClientUserControls
{
    public class ImageItemComparer : System.Collections.IComparer
    {
        public int Compare(object x, object y)
        {
            // Both arguments must be ImageItem instances; any other type casts to null.
            var x_item = x as ImageItem;
            var y_item = y as ImageItem;
            // For example, "img2" sorts before "img10", where plain ordinal comparison would put
            // it after.
            return Extensions.NativeMethods.StrCmpLogicalW(x_item.Name, y_item.Name);
        }
    }
}
