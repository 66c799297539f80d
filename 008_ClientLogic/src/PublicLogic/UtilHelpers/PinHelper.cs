/*
 * Keeps favorite items of a list pinned at its front and persists their ids, matched by
 * IdItemInfo, in a TSettings object via ILocalSettingsLogic. PinFavoriteItem toggles one item's
 * IsFavorite flag, updates and saves the stored id list, and moves the item within the list.
 * SetPinsToItemsOnLoad replays the stored ids onto a freshly loaded list. GetFirstFreeIndex
 * reports the slot just after the last favorite. Reordering goes through a Move extension on
 * IList.
 */
using ClientExtensions;
using ClientExtensions.Contracts;
using ClientExtensions.Contracts.Logic;
using ClientLogic.Interfaces.Util;
using Extensions;
using Extensions.CommonTypes;
using Extensions.Enums;
using Extensions.Interfaces.Settings;
using System.Collections.Generic;
using System.Linq;

namespace ClientLogic.PublicLogic.UtilHelpers
{
    public class PinHelper : IPinHelper
    {
        private readonly ILocalSettingsLogic local_settings;

        public PinHelper(ILocalSettingsLogic local_settings_logic)
        {
            local_settings = local_settings_logic;
        }

        #region "Методы для закрепления MenuItem"
        public void PinFavoriteItem<T, TSettings>(IPinnable pinned_item, IList<T> pinnable_items)
            where T : IPinnable
            where TSettings : class, IPinnedItems, new()
        {
            // An item not present in pinnable_items is ignored and nothing is saved. Single below
            // throws if two items share its IdItemInfo.
            if (pinnable_items.Any(i => i.IdItemInfo == pinned_item.IdItemInfo))
            {
                var current_settings = local_settings.GetState<TSettings>(typeof(TSettings));

                if (current_settings.PinnedItemsList == null)
                    current_settings.PinnedItemsList = new List<int>();

                // The flag is toggled on the list's own element, not on the passed item.
                var pined_item = pinnable_items.Single(i => i.IdItemInfo == pinned_item.IdItemInfo);
                var pin_index = pinnable_items.IndexOf(
                    pinnable_items.SingleOrDefault(i => i.IdItemInfo == pinned_item.IdItemInfo));

                if (pined_item.IsFavorite)
                {
                    pined_item.IsFavorite = !pined_item.IsFavorite;
                    current_settings.PinnedItemsList.Remove(pined_item.IdItemInfo);
                    local_settings.SaveState(current_settings);
                    // The flag is cleared before this search, so last_pinned is the last other
                    // favorite, or pin_index when none remain. For example, with favorites at
                    // indexes 0, 1 and 2, unpinning index 0 gives last_pinned 2 and Move(0, 2).
                    var last_pinned = pinnable_items.Any(ch => ch.IsFavorite)
                        ? pinnable_items.IndexOf(pinnable_items.Last(ch => ch.IsFavorite)) : pin_index;
                    // When no favorite lies after the item, the target equals pin_index and Move
                    // gets equal indexes.
                    pinnable_items.Move(pin_index, last_pinned > pin_index ? last_pinned : pin_index);
                }
                else
                {
                    pined_item.IsFavorite = !pined_item.IsFavorite;
                    current_settings.PinnedItemsList.Add(pined_item.IdItemInfo);
                    local_settings.SaveState(current_settings);

                    // A newly pinned item goes to index 0; one already at index 0 is left in
                    // place.
                    if (pin_index > 0)
                        pinnable_items.Move(pin_index, 0);
                }
            }
        }

        public void SetPinsToItemsOnLoad<T, TSettings>(IList<T> pinnable_items_from_server)
            where T : IPinnable
            where TSettings : class, IPinnedItems, new()
        {
            var current_settings = local_settings.GetState<TSettings>(typeof(TSettings));

            if (current_settings.PinnedItemsList == null)
                current_settings.PinnedItemsList = new List<int>();

            if (current_settings.PinnedItemsList.Count > 0 && current_settings.PinnedItemsList != null)
            {
                foreach (var pinned_item_id in current_settings.PinnedItemsList)
                {
                    if (pinnable_items_from_server.Any(ch => ch.IdItemInfo == pinned_item_id))
                    {
                        // Single throws if two loaded items share the stored id; ids with no match
                        // were skipped just above.
                        var pinned_item = pinnable_items_from_server.Single(ch => ch.IdItemInfo == pinned_item_id);
                        int pin_index = pinnable_items_from_server.IndexOf(pinned_item);

                        if (!pinned_item.IsFavorite)
                            pinned_item.IsFavorite = !pinned_item.IsFavorite;

                        // Each matched item is moved to index 0 in the order of PinnedItemsList,
                        // so that stored order decides the final order of the favorites.
                        pinnable_items_from_server.Move(pin_index, 0);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the index after the last favorite, or 0 when there is none. For example, with 5
        /// items and the last favorite at index 2 it returns 3. With the last favorite at index 4
        /// it returns 4, because there is no later slot.
        /// </summary>
        public int GetFirstFreeIndex<T>(IList<T> pinnable_items) where T : IPinnable
        {
            if (pinnable_items.Any(ch => ch.IsFavorite))
            {
                var last_pinned = pinnable_items.IndexOf(pinnable_items.Last(ch => ch.IsFavorite));

                if (last_pinned + 1 == pinnable_items.Count)
                {
                    return last_pinned;
                }
                else return last_pinned + 1;
            }
            else
            {
                return 0;
            }
        }
        #endregion
    }
}
