/*
 * Code-behind for a WPF user control whose layout and bindings are declared in its XAML; this part
 * of the class only loads that markup.
 */
namespace ClientUserControls.Views.Dialog
{
    using System.Windows.Controls;
    #region Using
    #endregion Using

    /// <summary>
    /// Логика взаимодействия для DialogFeedbackView.xaml
    /// </summary>
    public partial class DialogFeedbackView : UserControl
    {
        #region Constructors (1) 
        public DialogFeedbackView()
        {
            // InitializeComponent is generated from the XAML and builds the control's content.
            InitializeComponent();
        }
        #endregion Constructors 
    }
}
