using ClientExtensions.Contracts;
using Extensions.Interfaces.Settings;
using System.Collections.Generic;

namespace ClientLogic.Interfaces.Util
{
    /// <summary>
    /// Keeps the ids of expanded items in the per-user settings TSettings and restores them.
    /// </summary>
    public interface IExpanderHelper
    {
        void SaveExpandedState<TSettings>(IExpandable expandable_item) where TSettings : class, IExpandedItems, new();

        void SetExpandedStateToItemsOnLoad<T, TSettings>(IList<T> expandable_items_from_server)
            where T : IExpandable
            where TSettings : class, IExpandedItems, new();
    }
}
