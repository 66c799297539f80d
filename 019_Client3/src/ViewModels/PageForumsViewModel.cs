/*
 * Declares a member-less view model deriving from Prism's BindableBase, which supplies
 * property-change notification.
 */
using Prism.Mvvm;

namespace Client3.ViewModels
{
    public sealed class PageForumsViewModel : BindableBase
    {
        public PageForumsViewModel()
        {

            

        }
    }
}
