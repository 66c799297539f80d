/*
 * Keeps a dialog window laid over its owner, covering the owner's area and following it as it
 * moves and resizes. The constructor picks the owner and subscribes to the owner's move, resize
 * and closing events and to a left-click event of CoreLogicFactory.Instance.ShellNotifyIcon; the
 * Closed handler removes all of these. Layout goes through GetWindowRectangle. Its maximized
 * result is in physical pixels, so callers divide it by dpi_scale and widen it by the resize
 * border. When the view model allows resizing, the content is sized as a percentage of the owner.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using Prism.Services.Dialogs;
using ClientDialogControl.Extentions;
using CoreLogicC;

namespace ClientDialogControl.DialogWindowTypes
{
    [SuppressMessage("ReSharper", "RedundantExtendsListEntry")]
    public partial class InternalDialogWindow : Window, IDialogWindow
    {
        /// <summary>
        /// This scale is read once in the constructor and reused by every conversion from pixels to
        /// WPF units; it is not refreshed later.
        /// </summary>
        readonly DpiScale dpi_scale;

        public IDialogResult Result { get; set; }
        public InternalDialogWindow()
        {
            dpi_scale = VisualTreeHelper.GetDpi(this);

            foreach (Window win in Application.Current.Windows)
            {
                if (win.IsActive)
                {
                    Owner = win;
                    break;
                }
            }

            // Falls back to the main window when no window is active. The handlers below
            // dereference Owner without any further check.
            if(Owner is null)
            {
                Owner = Application.Current.MainWindow;
            }

            InitializeComponent();
            Owner.LocationChanged += Owner_LocationChanged;
            Owner.SizeChanged += Owner_SizeChanged;
            Owner.Closing += Owner_Closing;
            Closed += InternalDialogWindow_Closed;
            CoreLogicFactory.Instance.ShellNotifyIcon.LeftButtonClick += ShellNotifyIcon_LeftButtonClick;
        }

        /// <summary>
        /// Owned child windows are closed before this window closes, then focus returns to the
        /// owner.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            foreach (Window win in OwnedWindows)
            {
                win.Close();
            }
            Owner.Focus();
            base.OnClosing(e);
        }

        /// <summary>
        /// Detaches every handler attached in the constructor. After this, neither the owner nor
        /// the notify icon calls into the closed window.
        /// </summary>
        private void InternalDialogWindow_Closed(object sender, EventArgs e)
        {
            if (Owner != null)
            {
                Owner.LocationChanged -= Owner_LocationChanged;
                Owner.SizeChanged -= Owner_SizeChanged;
                Owner.Closing -= Owner_Closing;
            }
            CoreLogicFactory.Instance.ShellNotifyIcon.LeftButtonClick -= ShellNotifyIcon_LeftButtonClick;
            Closed -= InternalDialogWindow_Closed;
        }

        /// <summary>
        /// Shows the owner first, then the dialog, undoing the hide done in Owner_Closing.
        /// </summary>
        private void ShellNotifyIcon_LeftButtonClick(object sender, EventArgs e)
        {
            Owner.Show();
            Show();
        }

        /// <summary>
        /// Cancels the owner's close while this dialog is attached and hides both windows instead;
        /// the notify-icon click shows them again.
        /// </summary>
        private void Owner_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
            this.Hide();
            Owner.Hide();
        }
        private void Owner_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            var rect = GetWindowRectangle();
            if (Owner.WindowState == WindowState.Maximized)
            {
                // For a maximized owner, a working area of 2880 pixels at DpiScaleX 1.5 gives 1920
                // units. Four resize-border widths are added to match the two-border offset
                // applied to Left.
                Width = rect.Width / dpi_scale.DpiScaleX + SystemParameters.WindowResizeBorderThickness.Left * 4;
                Height = rect.Height / dpi_scale.DpiScaleY + SystemParameters.WindowResizeBorderThickness.Top * 4;
            }
            else
            {
                Width = rect.Width;
                Height = rect.Height;
            }

            var uc = (Content as UserControl);
            if(uc?.DataContext is PrismDialogBase dialog_base && dialog_base.SizeChangeAllowed)
            {
                // DesiredSizePercentage holds percentages of the owner's actual size. For example,
                // a 1000-unit-wide owner and an Item1 of 60 give content 600 units wide.
                double width = Owner.ActualWidth / 100 * dialog_base.DesiredSizePercentage.Item1;
                double height = Owner.ActualHeight / 100 * dialog_base.DesiredSizePercentage.Item2;
                uc.Height = height;
                uc.Width = width;
            }
        }

        private void Owner_LocationChanged(object sender, EventArgs e)
        {
            var rect = GetWindowRectangle();
            if (Owner.WindowState == WindowState.Maximized)
            {
                Top = rect.Top / dpi_scale.DpiScaleY - SystemParameters.WindowResizeBorderThickness.Top * 2;
                Left = rect.Left / dpi_scale.DpiScaleX - SystemParameters.WindowResizeBorderThickness.Left * 2;
            }
            else
            {
                Top = rect.Top;
                Left = rect.Left;
            }
        }

        private void InternalDialogWindow_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Ends the dialog with ButtonResult.None only when its view model allows closing on an
            // outside click.
            if ((Content as UserControl)?.DataContext is PrismDialogBase dialog_base && dialog_base.CloseOnOutsideClick)
            {
                dialog_base.End(ButtonResult.None);
            }
        }

        private void InternalDialogWindow_OnLoaded(object sender, RoutedEventArgs e)
        {
            SetSizeAndPositionOnLoaded();

            var uc = (Content as UserControl);
            if (uc?.DataContext is PrismDialogBase dialog_base && dialog_base.SizeChangeAllowed)
            {
                double width = Owner.ActualWidth / 100 * dialog_base.DesiredSizePercentage.Item1;
                double height = Owner.ActualHeight / 100 * dialog_base.DesiredSizePercentage.Item2;
                uc.Height = height;
                uc.Width = width;
            }
        }

        private void SetSizeAndPositionOnLoaded()
        {
            var rect = GetWindowRectangle();
            if (Owner.WindowState is WindowState.Maximized)
            {
                Top = rect.Top / dpi_scale.DpiScaleY - SystemParameters.WindowResizeBorderThickness.Top * 2;
                Left = rect.Left / dpi_scale.DpiScaleX - SystemParameters.WindowResizeBorderThickness.Left * 2;
                Width = rect.Width / dpi_scale.DpiScaleX + SystemParameters.WindowResizeBorderThickness.Left * 4;
                Height = rect.Height / dpi_scale.DpiScaleY + SystemParameters.WindowResizeBorderThickness.Top * 4;
            }

            // For a minimized owner, the owner's Left and Top are shifted by two border widths
            // without DPI conversion, and its size is copied unchanged.
            if (Owner.WindowState is WindowState.Minimized)
            {
                Top = rect.Top - SystemParameters.WindowResizeBorderThickness.Top * 2;
                Left = rect.Left - SystemParameters.WindowResizeBorderThickness.Left * 2;
                Width = rect.Width;
                Height = rect.Height;
            }

            if (Owner.WindowState is WindowState.Normal)
            {
                Top = rect.Top;
                Left = rect.Left;
                Width = rect.Width;
                Height = rect.Height ;
            }
        }

        /// <summary>
        /// When the owner is maximized, returns the working area of the owner's monitor in physical
        /// pixels. Otherwise returns the owner's bounds in WPF units, truncated to int. Callers
        /// tell the two apart by checking WindowState.
        /// </summary>
        private Rectangle GetWindowRectangle()
        {
            if (Owner.WindowState == WindowState.Maximized)
            {
                var ownerHandle = new WindowInteropHelper(Owner).Handle;
                var screen = System.Windows.Forms.Screen.FromHandle(ownerHandle);
                return screen.WorkingArea;
            }
            else
            {
                return new Rectangle((int)Owner.Left, (int)Owner.Top, (int)Owner.ActualWidth, (int)Owner.ActualHeight);
            }
        }

        /// <summary>
        /// Marks the press as handled so it stops bubbling and does not reach
        /// InternalDialogWindow_OnMouseLeftButtonDown as an outside click.
        /// </summary>
        private void InternalBorder_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }
        private void InternalDialogWindow_OnInitialized(object sender, EventArgs e)
        {
            //Размер окна после создания
            SetSizeAndPositionOnLoaded();
        }
    }
}
