/*
 * Code-behind for a WPF dialog control that loads its XAML and supplies the filter for a
 * collection view source, hiding file edit entries whose IsVisible is false.
 */
namespace ClientUserControls.Views.Dialog
{
    using ClientUserControls.ViewModels.Dialog;
    using System.Windows.Controls;
    using System.Windows.Data;
    #region Using
    #endregion Using

    /// <summary>
    /// Логика взаимодействия для DialogRestorePreviousVersionView.xaml
    /// </summary>
    public partial class DialogRestorePreviousVersionView : UserControl
    {
        #region Constructors (1) 
        public DialogRestorePreviousVersionView()
        {
            InitializeComponent();
        }
        #endregion Constructors 
        #region Methods (1) 
        /// <summary>
        /// Called once per item whenever the view is filtered. Accepted starts as true, so items of
        /// other types stay shown; an entry with IsVisible false is dropped.
        /// </summary>
        private void ViewSource_OnFilter(object sender, FilterEventArgs e)
        {
            if (e.Item is FileEditInfoViewModel infoViewModel)
                e.Accepted = infoViewModel.IsVisible;
        }
        #endregion Methods 
    }
}
