/*
 * Backs a WPF resource dictionary whose event setter marks RequestBringIntoView handled, so
 * scrolling parents ignore the element's request.
 */
using System.Windows;

namespace ClientUserControls.Styles
{
    public partial class TreeViewFileManager : ResourceDictionary
    {
        public TreeViewFileManager()
        {
            InitializeComponent();
        }
        
        private void EventSetter_OnHandler(object sender, RequestBringIntoViewEventArgs e)
        {
            e.Handled = true;
        }
    }
}
