/*
 * Code-behind for a WPF dialog control; its visuals and bindings come from the XAML, and the
 * constructor only loads that markup.
 */
namespace ClientUserControls.Views.Dialog
{
    using System.Windows.Controls;
    #region Using
    #endregion Using

    /// <summary>
    /// Логика взаимодействия для DialogImageViewerView.xaml
    /// </summary>
    public partial class DialogImageViewerView : UserControl
    {
        #region Constructors (1) 
        public DialogImageViewerView()
        {
            // Skipping this call would leave the control empty at run time.
            InitializeComponent();
        }
        #endregion Constructors 
    }
}
