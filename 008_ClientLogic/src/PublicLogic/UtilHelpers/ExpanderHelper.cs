/*
 * Persists which items are expanded as a list of item ids inside a TSettings object held by
 * ILocalSettingsLogic. SaveExpandedState updates that list when one item is expanded or collapsed.
 * SetExpandedStateToItemsOnLoad reads it back to expand the matching items of a freshly loaded
 * list. Both read the settings through GetState, keyed by the TSettings type.
 */
using ClientExtensions;
using ClientExtensions.Contracts;
using ClientExtensions.Contracts.Logic;
using ClientLogic.Interfaces.Util;
using Extensions;
using Extensions.Enums;
using Extensions.Interfaces.Settings;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ClientLogic.PublicLogic.UtilHelpers
{
    public sealed class ExpanderHelper : IExpanderHelper
    {
        private readonly ILocalSettingsLogic local_settings;

        public ExpanderHelper(ILocalSettingsLogic local_settings_logic)
        {
            local_settings = local_settings_logic;
        }

        #region "Методы для сохранения Expand состояний в базу данных"
        public void SaveExpandedState<TSettings>(IExpandable expandable_item) where TSettings : class, IExpandedItems, new()
        {
            if (expandable_item == null) throw new ArgumentNullException(nameof(expandable_item));

            var current_settings = local_settings.GetState<TSettings>(typeof(TSettings));

            // Settings that were never saved may carry a null list.
            if (current_settings.ExpandedItemsList == null)
                current_settings.ExpandedItemsList = new List<int>();

            if (expandable_item.IsExpanded)
            {
                // An id already stored returns early without saving; for example, with list [3, 5]
                // and item 5 expanded, nothing is written.
                if (current_settings.ExpandedItemsList.Contains(expandable_item.Id)) return;

                current_settings.ExpandedItemsList.Add(expandable_item.Id);
                local_settings.SaveState(current_settings);
            }
            else
            {
                // Collapsing always saves, even when the id was absent; for example, list [3, 5]
                // with item 7 collapsed stores [3, 5] again. List.Remove drops only the first
                // occurrence.
                current_settings.ExpandedItemsList.Remove(expandable_item.Id);
                local_settings.SaveState(current_settings);
            }

            // This check runs after the save, so a list that already held a duplicate is written
            // before the exception is thrown.
            if (current_settings.ExpandedItemsList.Count != current_settings.ExpandedItemsList.Distinct().Count())
            {
                throw new Exception("Не допускается хранение дубликатов");
            }
        }

        public void SetExpandedStateToItemsOnLoad<T, TSettings>(IList<T> expandable_items_from_server)
            where T : IExpandable
            where TSettings : class, IExpandedItems, new()
        {
            var current_settings = local_settings.GetState<TSettings>(typeof(TSettings));

            if (current_settings.ExpandedItemsList == null)
                current_settings.ExpandedItemsList = new List<int>();

            if (current_settings.ExpandedItemsList.Count > 0 && current_settings.ExpandedItemsList != null)
            {
                foreach (var expanded_item_id in current_settings.ExpandedItemsList)
                {
                    // Stored ids with no match in the loaded list are skipped and stay in the
                    // settings. Single throws if two loaded items share the id.
                    if (expandable_items_from_server.Any(i => i.Id == expanded_item_id))
                    {
                        var expanded_item = expandable_items_from_server.Single(i => i.Id == expanded_item_id);

                        // Items are only expanded here, never collapsed, so items already expanded
                        // stay as they are.
                        if (!expanded_item.IsExpanded)
                            expanded_item.IsExpanded = !expanded_item.IsExpanded;
                    }
                }
            }
        }
        #endregion
    }
}
