/*
 * Bindable menu entry: title, page, icon, badge count and enabled flags. The icon is looked up
 * from the page name once, at construction.
 */
using Extensions.Enums.FrontEnd;
using Prism.Mvvm;
using System;
using ClientExtensions;

namespace ClientUserControls.ViewModels
{
    /// <summary>
    /// Item для элемента контрола [ElementMenuNavigation]
    /// </summary>
    public class ElementNavigationMenuItemViewModel : BindableBase
    {
        private string icon;
        private string title;
        private MainPageName page_name;
        private int event_count;
        private bool is_enabled;
        private bool is_context_menu_enabled;

        public string Icon { get => icon; set => SetProperty(ref icon, value); }
        public string Title { get => title; set => SetProperty(ref title, value); }
        public MainPageName PageName { get => page_name; set => SetProperty(ref page_name, value); }
        /// <summary>
        /// Badge count, set through SetEvent when a main-menu notification arrives for this page.
        /// </summary>
        public int EventCount { get => event_count; set => SetProperty(ref event_count, value); }
        public bool IsEnabled { get => is_enabled; set => SetProperty(ref is_enabled, value); }
        public bool IsContextMenuEnabled { get => is_context_menu_enabled; set => SetProperty(ref is_context_menu_enabled, value); }

        public ElementNavigationMenuItemViewModel(string title, MainPageName page_name)
        {
            // This flag is set before the title check, so a blank title throws after it has
            // already been assigned.
            IsContextMenuEnabled = true;

            // Empty or whitespace-only titles are rejected as well as null.
            if (string.IsNullOrWhiteSpace(title)) throw new ArgumentNullException(nameof(title));
            this.Title = title;
            IsEnabled = true;
            PageName = page_name;
            // The icon is not refreshed if PageName changes later.
            Icon = ViewName.Page.GetIcon(PageName);
        }

        public void SetEvent(int event_count)
        {
            EventCount = event_count;
        }
    }
}
