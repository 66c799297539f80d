/*
 * Presents a filtered, optionally sorted live view over a SettingsCollectionModel's Settings. The
 * typed predicate is wrapped so the view's object-based filter hands it each item cast to
 * SettingModel. Because the view is built directly on Settings, entries that the setting view
 * models add or remove show up here.
 */
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Data;
using ClientUserControls.Models.SettingsManager;

namespace ClientUserControls.ViewModels.SettingsManager
{
    public class SettingsViewerViewModel : BindableBase
    {
        public CollectionView Items => items;

        //=======================================================================

        private readonly CollectionView items;

        //=======================================================================
        
        private Predicate<SettingModel> Predicate
        {
            get => items.Filter;
            // Items that are not SettingModel reach the wrapped predicate as null.
            set => items.Filter = p => value.Invoke(p as SettingModel);
        }

        //=======================================================================
        public SettingsViewerViewModel(SettingsCollectionModel collection, Predicate<SettingModel> predicate,
            IEnumerable<SortDescription> sorts = null)
        {
            // The predicate is required; it runs for every item when the view filters.
            items = new ListCollectionView(collection.Settings)
            { Filter = p => predicate.Invoke(p as SettingModel) };

            // Added in order, so the first description is the primary sort key.
            if (sorts != null)
                foreach (var d in sorts)
                    Items.SortDescriptions.Add(d);
        }
    }
}
