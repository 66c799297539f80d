using ClientExtensions.AbstractClasses;

namespace ClientUserControls.AbstractClasses
{
    /// <summary>
    /// Base of the parts of a file manager tab (files list, address bar, history, search): while the
    /// tab navigates, IsNavigating is set so the part's view can block input.
    /// </summary>
    public abstract class FileManagerBase : BindableDisposableBase
    {
        private bool is_navigating;

        public bool IsNavigating
        {
            get => is_navigating;
            private set => SetProperty(ref is_navigating, value);
        }

        protected void Navigating(bool is_navigating)
        {
            IsNavigating = is_navigating;
        }
    }
}
