/*
 * Code-behind for a channel list item with a pin button. Hovering the item's border shows the
 * button, and leaving hides it again unless the item is pinned. Changing IsPinned recolours the
 * button. The mouse handlers and the IsPinned change callback both write IsPinButtonVisible, so
 * the button's visibility depends on the order of hover and pin changes. Brushes come from
 * application resources once per instance, and the pin command is a dependency property that can
 * be bound.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ClientCommand;
using ClientExtensions.Types;
using ClientUserControls.ViewModels.CommonItem;

namespace ClientUserControls.Views.CommonItem
{
    /// <summary>
    ///     Interaction logic for ChannelItemView.xaml
    /// </summary>
    public partial class ChannelItemView : UserControl
    {
        #region -   Data   -

        /// <summary>
        /// Each brush is built by converting the resource's string form, so the keys ThemeAlertBg0,
        /// ColorDefault and ThemeFg2 must exist in Application.Current.Resources before any
        /// instance is created.
        /// </summary>
        private readonly Brush orange = (Brush)new BrushConverter().ConvertFromString(Application.Current.Resources["ThemeAlertBg0"].ToString());
        private readonly Brush blue = (Brush)new BrushConverter().ConvertFromString(Application.Current.Resources["ColorDefault"].ToString());
        private readonly Brush grey = (Brush)new BrushConverter().ConvertFromString(Application.Current.Resources["ThemeFg2"].ToString());

        #endregion
        #region -   Ctors   -

        public ChannelItemView()
        {
            InitializeComponent();
            // The handlers are attached to the named border, not to the control itself. They cast
            // that border's Parent back to ChannelItemView, so the border must be the control's
            // direct content.
            ChanelItemBorder.MouseEnter += OnMouseEnter;
            ChanelItemBorder.MouseLeave += OnMouseLeave;
        }


        private void OnMouseEnter(object sender, MouseEventArgs e)
        {
            if (sender is Border border)
            {
                ChannelItemView item = (ChannelItemView)border.Parent;
                item.IsPinButtonVisible = true;
            }
        }

        private void OnMouseLeave(object sender, MouseEventArgs e)
        {
            if (sender is Border border)
            {
                ChannelItemView item = (ChannelItemView)border.Parent;
                // Leaving ties visibility back to the pin state: a pinned item keeps its button
                // shown, and an unpinned one hides it.
                item.IsPinButtonVisible = item.IsPinned;
            }
        }

        #endregion

        #region -   Properties   -

        public IconType PinIconType
        {
            get => (IconType)GetValue(PinIconTypeProperty);
            set => SetValue(PinIconTypeProperty, value);
        }
        public Brush PinIconForeground
        {
            get => (Brush)GetValue(PinIconForegroundProperty);
            set => SetValue(PinIconForegroundProperty, value);
        }

        public bool IsPinButtonVisible
        {
            get => (bool)GetValue(IsPinButtonVisibleProperty);
            set => SetValue(IsPinButtonVisibleProperty, value);
        }

        /// <summary>
        /// Change callback for IsPinned, which WPF runs only when the value actually changes, so an
        /// item that keeps the default false never gets the grey brush from here. Pinning makes the
        /// button blue and forces it visible. Unpinning makes it grey but leaves visibility alone,
        /// so a still-hovered item keeps its button until the mouse leaves.
        /// </summary>
        private static void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ChannelItemView view = d as ChannelItemView;

            if (view != null)
            {
                if ((bool)e.NewValue)
                {
                    var button = view.PART_PinButton;
                    button.IconForeground = view.blue;
                    button.Icon = IconType.PinFill;

                    view.IsPinButtonVisible = true;
                }
                else
                {
                    var button = view.PART_PinButton;
                    button.IconForeground = view.grey;
                    button.Icon = IconType.PinFill;
                }
            }
        }

        public bool IsPinned
        {
            get => (bool)GetValue(IsPinnedProperty);
            set => SetValue(IsPinnedProperty, value);
        }

        public SyncCommand<ChannelItemViewModel> PinChannelCommand
        {
            get => (SyncCommand<ChannelItemViewModel>)GetValue(PinChannelCommandProperty);
            set => SetValue(PinChannelCommandProperty, value);
        }

        #endregion

        #region -   Dependency Properties   -

        public static readonly DependencyProperty PinIconTypeProperty = DependencyProperty.Register(
            "PinIconType", typeof(IconType), typeof(ChannelItemView),
            new PropertyMetadata(default(IconType)));

        public static readonly DependencyProperty PinIconForegroundProperty = DependencyProperty.Register(
            "PinIconForeground", typeof(Brush), typeof(ChannelItemView),
            new PropertyMetadata(default(Brush)));

        public static readonly DependencyProperty IsPinButtonVisibleProperty = DependencyProperty.Register(
            "IsPinButtonVisible", typeof(bool), typeof(ChannelItemView), new PropertyMetadata(false));

        public static readonly DependencyProperty IsPinnedProperty = DependencyProperty.Register(
            "IsPinned", typeof(bool), typeof(ChannelItemView), new PropertyMetadata(false, PropertyChangedCallback));


        public static readonly DependencyProperty PinChannelCommandProperty = DependencyProperty.Register(
            "PinChannelCommand", typeof(SyncCommand<ChannelItemViewModel>), typeof(ChannelItemView),
            new PropertyMetadata(default(SyncCommand<ChannelItemViewModel>)));

        #endregion
    }
}
