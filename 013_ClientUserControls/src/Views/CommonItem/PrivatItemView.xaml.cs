/*
 * Code-behind for a list item view whose only logic is two bindable dependency properties:
 * IsPinned, which defaults to false, and PinCommand, which defaults to null.
 */
using System.Windows;
using System.Windows.Controls;
using ClientCommand;
using ClientUserControls.ViewModels.CommonItem;

namespace ClientUserControls.Views.CommonItem
{
    /// <summary>
    ///     Interaction logic for PrivatItemView.xaml
    /// </summary>
    public partial class PrivateItemView : UserControl
    {
        #region -   Ctors   -

        public PrivateItemView()
        {
            InitializeComponent();
        }

        #endregion

        #region -   Properties   -

        public bool IsPinned
        {
            get => (bool)GetValue(IsPinnedProperty);
            set => SetValue(IsPinnedProperty, value);
        }

        public SyncCommand<PrivatItemViewModel> PinCommand
        {
            get => (SyncCommand<PrivatItemViewModel>)GetValue(PinCommandProperty);
            set => SetValue(PinCommandProperty, value);
        }

        #endregion

        #region -   Dependency Properties   -

        /// <summary>
        /// Registered without a change callback, so setting IsPinned runs no code in this class; it
        /// only updates the stored value that bindings read.
        /// </summary>
        public static readonly DependencyProperty IsPinnedProperty = DependencyProperty.Register(
            "IsPinned", typeof(bool), typeof(PrivateItemView), new PropertyMetadata(false));

        /// <summary>
        /// The property is typed to SyncCommand&lt;PrivatItemViewModel&gt;, so a bound value must
        /// be that type or a subclass of it.
        /// </summary>
        public static readonly DependencyProperty PinCommandProperty = DependencyProperty.Register(
            "PinCommand", typeof(SyncCommand<PrivatItemViewModel>), typeof(PrivateItemView),
            new PropertyMetadata(default(SyncCommand<PrivatItemViewModel>)));

        #endregion
    }
}
