/*
 * Remembers the selected application page, the selected main page and, for each main page, the
 * last selected item id, so views can ask whether an item is active.
 */
using ClientExtensions.Contracts.Logic.Navigation;
using Extensions.Enums.FrontEnd;
using System.Collections.Generic;

namespace ClientLogic.PublicLogic.Navigation {
	public class NavigationInfoLogic : INavigationInfoLogic {
		private readonly Dictionary<MainPageName, int> selected_items = new Dictionary<MainPageName, int>();
		private ApplicationPageName selected_application_page;
		private MainPageName selected_main_page;

		public void SetApplicationPageName(ApplicationPageName application_page_name) {
			selected_application_page = application_page_name;
		}
		public void SetMainPageName(MainPageName main_page_name) {
			selected_main_page = main_page_name;
		}
		/// <summary>
		/// One id is kept per page, so a later call for the same page overwrites the earlier id.
		/// </summary>
		public void SetSelectedItemInMainPage(MainPageName main_page_name, int item_id) {
			if(selected_items.ContainsKey(main_page_name)) selected_items[main_page_name] = item_id;
			else selected_items.Add(main_page_name, item_id);
		}
		public ApplicationPageName SelectedApplicationPageName => selected_application_page;
		public MainPageName SelectedMainPageName => selected_main_page;
		/// <summary>
		/// True only for the currently selected main page with its stored id. With Channel selected
		/// and 5 stored, (Channel, 5) is true, while (Channel, 6) and (Private, 5) are false.
		/// </summary>
		public bool IsActiveItem(MainPageName main_page_name, int item_id) {
			if(selected_main_page != main_page_name) return false;
			else if(selected_items.ContainsKey(main_page_name)) {
				return selected_items[main_page_name] == item_id;
			}
			else return false;
		}
	}
}
