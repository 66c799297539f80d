/*
 * Code-behind for the letter-content dialog view, which only builds the XAML-defined controls.
 */
using System.Windows;
using System.Windows.Controls;

namespace ClientUserControls.Views.Dialog
{
    /// <summary>
    /// Interaction logic for ElementShowLetterContentView.xaml
    /// </summary>
    public partial class ElementShowLetterContentView : UserControl
    {
        public ElementShowLetterContentView()
        {
            InitializeComponent();
        }
    }
}
