/*
 * Reports which application page and main page are selected, and whether an item id is active on a
 * given main page.
 */
using Extensions.Enums.FrontEnd;

namespace ClientExtensions.Contracts.Logic.Navigation
{
	public interface INavigationInfoLogic
	{
		ApplicationPageName SelectedApplicationPageName { get; }
		
		MainPageName SelectedMainPageName { get; }

		bool IsActiveItem(MainPageName main_page_name, int item_id);
	}
}
