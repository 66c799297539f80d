/*
 * Code-behind for a project-control view whose constructor only builds its XAML layout via
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace ClientUserControls.Views.Dialog.ProjectControl
{
    public partial class ElementShowLetterContentView : UserControl
    {
        public ElementShowLetterContentView()
        {
            InitializeComponent();
        }
    }
}
