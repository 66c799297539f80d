/*
 * Lets the user pick one of the offered ISettingValue items and stores the choice as the only
 * collection entry for this id. The options come from a ListCollectionView with an optional filter
 * and sort descriptions. Value reads back through the base id-only lookup, so the selection
 * follows edits made to the collection elsewhere.
 */
using System;
using Prism.Mvvm;
using System.Linq;
using System.Windows.Data;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Collections;
using System.Collections.Generic;
using ClientUserControls.Models.SettingsManager;

namespace ClientUserControls.ViewModels.SettingsManager
{
    /// <summary>
    /// Список.
    /// </summary>
    public class SettingValueSelectorViewModel : BaseSettingViewModel
    {
        /// <summary>
        /// Значения.
        /// </summary>
        public CollectionView Values => values;

        //===========================================================================

        private readonly CollectionView values;

        //===========================================================================

        public SettingValueSelectorViewModel(SettingsCollectionModel collection, int id, IEnumerable<ISettingValue> values,
            string description = null, IEnumerable<SortDescription> sorts = null, Predicate<object> filter = null) :
            base(collection, id, description)
        {
            // An IList input is wrapped directly and reflects that list; other sequences are
            // copied, and null yields an empty list.
            this.values = new ListCollectionView(values as IList ?? values?.Cast<ISettingValue>().ToList() ?? new List<ISettingValue>())
            { Filter = filter };

            if (sorts != null)
                foreach (var sort_descriprion in sorts)
                    this.values.SortDescriptions.Add(sort_descriprion);
        }

        //===========================================================================

        public override void ValueSetter(object value)
        {
            // Removing the previous choice first keeps at most one entry for this id.
            Collection.Remove(EqualPredicate);

            // Null deselects, leaving the id with no entry.
            if (value != null)
                Collection.Add(new Models.SettingsManager.SettingModel(Collection, Id, value));
        }
    }
}
