/*
 * Code-behind for a kit history dialog; its collection view filter shows only ProjectControlKit
 * items whose IsVisible is true, and other items stay accepted.
 */
using System.Windows.Controls;
using System.Windows.Data;
using ClientProjectControl.CommonItems;

namespace ClientProjectControl.Dialogs.Views
{
    public partial class DialogKitHistoryView : UserControl
    {
        public DialogKitHistoryView()
        {
            InitializeComponent();
        }

        private void ViewSource_OnFilter(object sender, FilterEventArgs e)
        {
            if (e.Item is ProjectControlKit model)
            {
                e.Accepted = model.IsVisible;
            }
        }
    }
}
