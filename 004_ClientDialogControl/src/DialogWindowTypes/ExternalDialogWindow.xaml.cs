/*
 * Hosts a dialog view model in its own top-level window and keeps the window's size and position
 * in step with the PrismDialogBase it is bound to. When the data context arrives, the window
 * attaches the view model's region manager and, if resizing is allowed, waits for OnSettingsLoaded
 * to apply the stored size. On load it restores or centres its position. Later size and move
 * events write ActualWidth, ActualHeight, Left and Top back to the view model, which persists
 * them. The window borrows the active window as its owner at construction, then releases it either
 * at once or on the first keyboard focus change.
 */
using System;
using System.ComponentModel;
using System.Windows;
using ClientDialogControl.Extentions;
using Prism.Services.Dialogs;
using System.Windows.Controls;
using System.Windows.Input;

namespace ClientDialogControl.DialogWindowTypes
{
    /// <summary>
    /// Interaction logic for ExternalDialogWindow.xaml
    /// </summary>
    public partial class ExternalDialogWindow : Window, IDialogWindow
    {
        /// <summary>
        /// Set only while Dialog_SettingsLoaded assigns Height and Width, so the SizeChanged events
        /// that this assignment raises are not written back into the view model.
        /// </summary>
        private bool size_update_block;

        public IDialogResult? Result { get; set; }

        public ExternalDialogWindow()
        {
            // Owner is taken before InitializeComponent from whichever application window is
            // active at construction; if no window is active, Owner stays null.
            foreach (Window window in Application.Current.Windows)
            {
                if (window.IsActive)
                {
                    Owner = window;
                    break;
                }
            }
            
            InitializeComponent();
        }

        private void ExternalDialogWindow_OnLoaded(object sender, RoutedEventArgs e)
        {
            if (DataContext is PrismDialogBase prism_dialog)
            {
                if (prism_dialog.SizeChangeAllowed)
                {
                    var (left, top) = prism_dialog.LoadStartPoint();
                    // A stored coordinate of null or 0 means there is no usable position, and
                    // LoadStartPoint also returns 0 when the stored point lies past the summed
                    // screen area. The window is then centred on the primary screen; for example,
                    // a 1920-wide screen and an 800-wide window give Left = 960 - 400 = 560.
                    if (left != null && left != 0) Left = (double)left;
                    else
                    {
                        Left = SystemParameters.PrimaryScreenWidth / 2 - Width / 2;
                    }
                    if (top != null && top != 0) Top = (double)top;
                    else
                    {
                        Top = SystemParameters.PrimaryScreenHeight / 2 - Height / 2;
                    }
                }
            }
            //Костыль
            if(Content is UserControl uc && uc.ToString().Contains("ImageViewer"))
            {
                // Content whose type name contains ImageViewer keeps its owner until the window
                // first gains or loses keyboard focus; any other content is released from its
                // owner as soon as the window loads.
                this.GotKeyboardFocus += ExternalDialogWindow_GotKeyboardFocus;
                this.LostKeyboardFocus += ExternalDialogWindow_LostKeyboardFocus;
            }
            else
            {
                Owner = null;
            }
        }

        private void ExternalDialogWindow_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Each focus handler detaches itself so it runs once; the other handler stays attached
            // and only clears Owner again if it fires.
            this.LostKeyboardFocus -= ExternalDialogWindow_LostKeyboardFocus;
            Owner = null;
        }

        private void ExternalDialogWindow_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            this.GotKeyboardFocus -= ExternalDialogWindow_GotKeyboardFocus;
            Owner = null;
        }

        private void ExternalDialogWindow_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (size_update_block) return;
            if(DataContext is PrismDialogBase prism_dialog)
            {
                if (prism_dialog.SizeChangeAllowed)
                {
                    // Sizes produced by layout before Loaded are not recorded, so the initial
                    // layout does not overwrite the view model's stored or computed size.
                    if (IsLoaded)
                    {
                        prism_dialog.Height = ActualHeight;
                        prism_dialog.Width = ActualWidth;
                    }
                }
            }
        }

        private void ExternalDialogWindow_OnLocationChanged(object sender, System.EventArgs e)
        {
            if (DataContext is PrismDialogBase prism_dialog)
            {
                if (prism_dialog.SizeChangeAllowed)
                {
                    // A position is saved only after load and only when at least one coordinate
                    // exceeds -100; for example, Left -150 with Top 40 is saved, while Left -150
                    // with Top -200 is skipped.
                    if (IsLoaded && (Left>-100 || Top>-100)) prism_dialog.SaveStartPoint(Left, Top);
                }
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            //Страшный костыль
            foreach (Window item in OwnedWindows)
            {
                // Owned windows are asked to close before base.OnClosing runs for this window.
                item.Close();
            }
            base.OnClosing(e);
        }

        private void ExternalDialogWindow_OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is null) return;
            if (e.NewValue is PrismDialogBase dialog_base_prism){
                // A detached page's regions register with its own region manager, which the
                // window carries; OnDialogOpened keeps the one made here.
                dialog_base_prism.RegionManager ??= new Prism.Regions.RegionManager();
                // Attaching the manager to the window lets regions declared inside the dialog view
                // resolve against the view model's own region manager.
                Prism.Regions.RegionManager.SetRegionManager(this, dialog_base_prism.RegionManager);
                // The subscription depends on SizeChangeAllowed at this moment;
                // Dialog_SettingsLoaded checks it again before applying anything.
                if (dialog_base_prism.SizeChangeAllowed)
                    dialog_base_prism.OnSettingsLoaded += Dialog_SettingsLoaded;          
            }
        }

        private void Dialog_SettingsLoaded(object sender, System.EventArgs e)
        {
            if (DataContext is PrismDialogBase prism_dialog)
            {
                if (prism_dialog.SizeChangeAllowed)
                {
                    // Height and Width come from LoadSettings, either a stored size or the
                    // percentage-based default, and the block keeps OnSizeChanged from echoing
                    // them back.
                    size_update_block = true;
                    Height = prism_dialog.Height;
                    Width = prism_dialog.Width;
                    size_update_block = false;
                    // Unsubscribing after the first application means later settings loads no
                    // longer resize this window.
                    prism_dialog.OnSettingsLoaded -= Dialog_SettingsLoaded;
                }
            }
        }
    }
}
