/*
 * Places a Prism dialog window over the application window that was active when it was created,
 * centred on that window. The constructor picks the active window as Owner. When the DataContext
 * becomes a PrismDialogBase that allows resizing, the handler copies that object's Width and
 * Height. It then centres the window on GetOwnerRectangle, which gives the owner's bounds, its
 * monitor's working area when the owner is maximized, or the primary work area when there is no
 * owner.
 */
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows;
using System.Windows.Interop;
using Prism.Services.Dialogs;
using ClientDialogControl.Extentions;

namespace ClientDialogControl.DialogWindowTypes
{
    [SuppressMessage("ReSharper", "RedundantExtendsListEntry")]
    [SuppressMessage("ReSharper", "RedundantOverriddenMember")]
    public partial class ExternalDialogWindowWithOwner : Window, IDialogWindow
    {
        /// <summary>
        /// Owner is the window active at construction time; when none is active, Owner stays null
        /// and GetOwnerRectangle uses the primary work area instead.
        /// </summary>
        public ExternalDialogWindowWithOwner()
        {
            foreach(Window win in Application.Current.Windows)
            {
                if (win.IsActive)
                {
                    Owner = win;
                    break;
                }
            }
            InitializeComponent();
        }

        public IDialogResult Result { get; set; }

        private void ExternalDialogWindow_OnLoaded(object sender, RoutedEventArgs e)
        {
        }

        private Rectangle GetOwnerRectangle()
        {
            if (Owner is null)
            {
                var workArea = SystemParameters.WorkArea;
                return new Rectangle((int)workArea.Left, (int)workArea.Top, (int)workArea.Width, (int)workArea.Height);
            }
            if (Owner.WindowState == WindowState.Maximized)
            {
                var ownerHandle = new WindowInteropHelper(Owner).Handle;
                var screen = System.Windows.Forms.Screen.FromHandle(ownerHandle);
                var area = screen.WorkingArea;
                // Screen.WorkingArea is in physical pixels, and TransformFromDevice scales them to
                // WPF units. For example, a 1920-pixel width at 150% scaling (M11 = 1/1.5) becomes
                // 1280. Without a presentation source, the identity matrix leaves the pixel values
                // unchanged.
                var toDip = PresentationSource.FromVisual(Owner)?.CompositionTarget?.TransformFromDevice ?? System.Windows.Media.Matrix.Identity;
                return new Rectangle((int)(area.Left * toDip.M11), (int)(area.Top * toDip.M22), (int)(area.Width * toDip.M11), (int)(area.Height * toDip.M22));
            }
            else
            {
                // A window that is not maximized already reports Left, Top and actual size in WPF
                // units, so the int casts only truncate fractions.
                return new Rectangle((int)Owner.Left, (int)Owner.Top, (int)Owner.ActualWidth, (int)Owner.ActualHeight);
            }
        }

        private void ExternalDialogWindow_OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is null)
                return;

            var dialog_base_vm = e.NewValue as PrismDialogBase;

            if (dialog_base_vm is not null && dialog_base_vm.SizeChangeAllowed)
            {
                this.Height = dialog_base_vm.Height;
                this.Width = dialog_base_vm.Width;

                var rect = GetOwnerRectangle();
                double 
                    rectWidth = rect.Width, 
                    rectHeight = rect.Height;

                // Centres the dialog on the rectangle. An owner at Left 100, Top 50, 800 by 600,
                // with a 400 by 300 dialog, gives Top = 300 − 150 + 50 = 200 and Left = 400 − 200
                // + 100 = 300.
                Top = (rectHeight / 2) - (this.Height / 2) + rect.Top;
                Left = (rectWidth / 2) - (this.Width / 2) + rect.Left;   
            }
        }
    }
}
