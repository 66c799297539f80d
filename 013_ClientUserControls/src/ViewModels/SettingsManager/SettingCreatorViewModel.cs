/*
 * Collects a pending value and, when CreateCommand runs, adds it as a new entry under this id, so
 * one id can accumulate several distinct values. Unlike the base class, Value here is a local
 * field that the collection does not back, so editing it changes nothing in the collection until
 * the command runs. Values wraps the offered ISettingValue items in a ListCollectionView with an
 * optional filter and sort.
 */
using System;
using System.Linq;
using System.Windows.Data;
using System.ComponentModel.DataAnnotations;
using ClientCommand;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using ClientUserControls.Models.SettingsManager;

namespace ClientUserControls.ViewModels.SettingsManager
{
    /// <summary>
    /// Создатель настроек.
    /// </summary>
    public class SettingCreatorViewModel : BaseSettingViewModel
    {
        #region Public Property

        /// <summary>
        /// Значения.
        /// </summary>
        public CollectionView Values => values;

        /// <summary>
        /// Команда создания.
        /// </summary>
        public SyncCommand CreateCommand => create_command;

        #endregion

        //===========================================================================

        private readonly CollectionView values;
        /// <summary>
        /// Built with only the execute action, ValueCreator.
        /// </summary>
        private readonly SyncCommand create_command;

        //===========================================================================

        private object value;

        //===========================================================================

        public SettingCreatorViewModel(SettingsCollectionModel collection, int id, IEnumerable<ISettingValue> values,
            string description = null, IEnumerable<SortDescription> sorts = null, Predicate<object> filter = null) :
            base(collection, id, description)
        {
            // An IList input is wrapped directly, so the view reflects that list; other sequences
            // are copied, and null yields an empty list.
            this.values = new ListCollectionView(values as IList ?? values?.ToList() ?? new List<ISettingValue>())
            { Filter = filter };

            create_command = new SyncCommand(ValueCreator);

            // Sort descriptions are added in order, so the first one is the primary key.
            if (sorts != null)
                foreach (var sort_descriprion in sorts)
                    this.values.SortDescriptions.Add(sort_descriprion);
        }

        //===========================================================================

        public override object ValueGetter() => value;

        /// <summary>
        /// The base Value setter still compares against the old field value and raises
        /// PropertyChanged on a change.
        /// </summary>
        public override void ValueSetter(object v) => value = v;

        //===========================================================================

        private void ValueCreator()
        {
            switch(value)
            {
                // Skips null and any value already stored under this id, so running create twice
                // with the same value adds one entry.
                case object _ when value != null && !Collection.Settings.Any(s => s.Id == Id && Equals(s.Value, value)):
                    Collection.Add(new Models.SettingsManager.SettingModel(Collection, Id, value));

                    break;
            }

            // Going through the Value property clears the bound editor and notifies it, even when
            // nothing was added.
            Value = null;
        }
    }
}
