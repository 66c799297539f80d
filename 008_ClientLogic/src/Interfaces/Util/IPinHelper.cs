using ClientExtensions.Contracts;
using Extensions.Interfaces.Settings;
using System.Collections.Generic;

namespace ClientLogic.Interfaces.Util
{
    /// <summary>
    /// Pins (favorites) list items to the top of their list and keeps the pinned ids in the
    /// per-user settings TSettings.
    /// </summary>
    public interface IPinHelper
    {
        void PinFavoriteItem<T, TSettings>(IPinnable pinned_item, IList<T> pinnable_items)
            where T : IPinnable
            where TSettings : class, IPinnedItems, new();

        void SetPinsToItemsOnLoad<T, TSettings>(IList<T> pinnable_items_from_server)
            where T : IPinnable
            where TSettings : class, IPinnedItems, new();

        int GetFirstFreeIndex<T>(IList<T> pinnable_items) where T : IPinnable;
    }
}
